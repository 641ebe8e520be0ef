/*
 * Singleton defeat screen. Each time it opens, it resets extra elimination length and extra steps
 * to 0 and attack ratio to 1.
 */
using Yishimu;
using UnityEngine;

public class DefeatedPanel : SingleTonMono<DefeatedPanel>
{
    public GameObject stPanel;

    private void OnEnable()
    {
        SingleTon<MovementsForm>.Instance.ExtraElimLength = 0;
        SingleTon<MovementsForm>.Instance.ExtraStepNumber = 0;
        SingleTon<MovementsForm>.Instance.AttackRatio = 1;
    }

    public void Restart()
    {
        SingleTonMono<PausePanel>.Instance.levelNotice.gameObject.SetActive(true);
        // Type 1 is set before ShowNotice runs for the current level.
        SingleTonMono<MainLevelNotice>.Instance.type = 1;
        SingleTonMono<MainLevelNotice>.Instance.ShowNotice(SingleTonMono<MissionControl>.Instance.currentLevel);
    }

    public void Quit()
    {
        SingleTonMono<MissionControl>.Instance.levelUpPanel.SetActive(false);
        gameObject.SetActive(false);
        SingleTonMono<BossManager>.Instance.boss.SetActive(true);
        // Quit also hides the level-up panel and experience slider, reactivates the boss, and
        // stores missionState 1.
        PlayerPrefs.SetInt("missionState", 1);
        SingleTonMono<MissionControl>.Instance.expSlider.gameObject.SetActive(false);
    }
}
