using UnityEngine;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds the map's menu bar and the panels it opens: the user panel, settings, the skills shop and the activity panel, wired as the editor would.</summary>
public partial class GameScene
{
    void BuildMenu()
    {
    }
}
