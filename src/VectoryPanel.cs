/*
 * Controls the panel shown after a level is won. It resets battle modifiers whenever it is shown,
 * can lock or unlock its buttons, and starts a restart, the next level, or a return to the main
 * screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Yishimu;
using Holoville.HOTween;
using UnityEngine.UI;

public class VectoryPanel : SingleTonMono<VectoryPanel>
{
    //升级需要经验
    private int nextLevelCost=0;
    public GameObject stPanel;
    public GameObject mask2;

    public Button[] buttons;


    private void Start()
    {
     
    }

    private void OnEnable()
    {
        // Each time the panel is shown, ExtraElimLength and ExtraStepNumber are zeroed and
        // AttackRatio goes back to 1.
        SingleTon<MovementsForm>.Instance.ExtraElimLength = 0;
        SingleTon<MovementsForm>.Instance.ExtraStepNumber = 0;
        SingleTon<MovementsForm>.Instance.AttackRatio = 1;
    }


    private void Update()
    {

    }

    public void Mask()
    {
        // Disabling the Button components blocks clicks but leaves the buttons visible; ReMask
        // turns them back on.
        foreach (Button button in buttons)
        {
            button.enabled = false;
        }
    }

    public void ReMask()
    {
        foreach (Button button in buttons)
        {
            button.enabled = true;
        }
    }

    IEnumerator Wait2()
    {
        // Shows mask2 for 1.5 seconds, then hides it again.
        mask2.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        mask2.SetActive(false);
    }

    public void Restart()
    {
        SingleTonMono<PausePanel>.Instance.levelNotice.gameObject.SetActive(true);
        // Type 1 with the current level, or type 2 with the next level in Next, tells
        // MainLevelNotice which notice to show.
        SingleTonMono<MainLevelNotice>.Instance.type = 1;
        SingleTonMono<MainLevelNotice>.Instance.ShowNotice(SingleTonMono<MissionControl>.Instance.currentLevel);
    }
    public void Next()
    {
        SingleTonMono<PausePanel>.Instance.levelNotice.gameObject.SetActive(true);
        SingleTonMono<MainLevelNotice>.Instance.type = 2;
        SingleTonMono<MainLevelNotice>.Instance.ShowNotice(SingleTonMono<MissionControl>.Instance.currentLevel+1);
    }

    public void Quit()
    {
        // Closes the level-up panel and this panel before storing the missionState flag and
        // turning guidance on.
        SingleTonMono<MissionControl>.Instance.levelUpPanel.SetActive(false);
        this.gameObject.SetActive(false);
        //记录目前战斗状态
        PlayerPrefs.SetInt("missionState", 1);

        SingleTonMono<MissionControl>.Instance.expSlider.gameObject.SetActive(false);
        //指引
        SingleTonMono<MainControl>.Instance.isGuide=true;
    }
}
