/*
 * Static entry points for player skills. Each opens the skill shade first and sets
 * ElimMouseMoveControl.skillType. Blob and multi-point set 1 and 2 and stop there, while random,
 * color and exchange set -1 and pass n to the matching GridManager call at once.
 */
using UnityEngine;
using Yishimu;

public class PlayerSkillManager
{
    public static void PlayerSkillBlobBlast()
    {
        SingleTonMono<MissionPanelCon>.Instance.OpenSkillShadePanel();
        SingleTonMono<ElimMouseMoveControl>.Instance.skillType = 1;
    }
    public static void PlayerSkillMultiPointBlast()
    {
        SingleTonMono<MissionPanelCon>.Instance.OpenSkillShadePanel();
        SingleTonMono<ElimMouseMoveControl>.Instance.skillType = 2;
    }
    public static void PlayerSkillRandomBlast(int n)
    {
        SingleTonMono<MissionPanelCon>.Instance.OpenSkillShadePanel();
        SingleTonMono<ElimMouseMoveControl>.Instance.skillType=-1;
        SingleTonMono<GridManager>.Instance.PlayerSkillRandomBlast(n);
    }
    public static void PlayerSkillColorBlast(int n, string color = null)
    {
        // Without a color, one of COLOR_DEFINE.Color entries 0 to 5 is picked, since Random.Range
        // with ints excludes the upper bound.
        if (color == null)
            color = COLOR_DEFINE.Color[Random.Range(0, 6)];
        SingleTonMono<MissionPanelCon>.Instance.OpenSkillShadePanel();
        SingleTonMono<ElimMouseMoveControl>.Instance.skillType = -1;
        SingleTonMono<GridManager>.Instance.PlayerSkillColorBlast(n, color);
    }

    public static void PlayerSkillExchangeBlast(int n, string color = null)
    {
        if (color == null)
            color = COLOR_DEFINE.Color[Random.Range(0, 6)];
        SingleTonMono<MissionPanelCon>.Instance.OpenSkillShadePanel();
        SingleTonMono<ElimMouseMoveControl>.Instance.skillType = -1;
        SingleTonMono<GridManager>.Instance.PlayerSkillExchangeBlast(n, color);
    }
}
