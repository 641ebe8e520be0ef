using UnityEngine;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds the mission screen and the level notice, wired as the editor would.</summary>
public partial class GameScene
{
    void BuildMission()
    {
    }
}
