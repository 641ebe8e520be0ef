using UnityEngine;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds sign-in, the store with its eggs and the friends' panel, wired as the editor would.</summary>
public partial class GameScene
{
    void BuildDaily()
    {
    }
}
