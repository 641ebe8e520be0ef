/*
 * Opening the skill shade activates it and tweens in its first two children over 0.5 s. Closing
 * tweens out only those two children, so the shade needs at least two.
 */
using UnityEngine;
using Yishimu;

public class MissionPanelCon : SingleTonMono<MissionPanelCon>
{
    public GameObject skillShade;
    public void OpenSkillShadePanel()
    {
        ShadeControl.Active(skillShade);
        ShadeControl.ActiveWithTween(skillShade.transform.GetChild(0).gameObject, 0.5f);
        ShadeControl.ActiveWithTween(skillShade.transform.GetChild(1).gameObject, 0.5f);
    }

    public void CloseSkillShadePanel()
    {
        ShadeControl.UnActiveWithTween(skillShade.transform.GetChild(0).gameObject);
        ShadeControl.UnActiveWithTween(skillShade.transform.GetChild(1).gameObject);
    }
}
