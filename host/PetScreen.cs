using UnityEngine;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds the pet screen, wired as the editor would.</summary>
public partial class GameScene
{
    void BuildPet()
    {
    }
}
