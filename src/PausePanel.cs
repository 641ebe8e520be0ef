/*
 * Pause menu flow. ShowPausePanel slides the panel in. MakeSure(1 or 2) stores the pending choice
 * and shows the confirm panel with the matching notice sprite. Sure acts on it: 1 opens the level
 * notice with type 1 for the current stage, and 2 closes both panels and saves missionState 1 in
 * PlayerPrefs. No only closes the confirm panel.
 */
using UnityEngine;
using Yishimu;
using Holoville.HOTween;
using UnityEngine.UI;

public class PausePanel : SingleTonMono<PausePanel>
{
    public GameObject pausePanel;
    public GameObject makeSurePanel;
    public GameObject stPanel;
    /// <summary>
    /// Values other than 1 or 2 leave the confirm panel hidden, and Sure then does nothing.
    /// </summary>
    int pendingConfirm;
    public Image noticeImage;
    public Sprite[] Notice;
    public GameObject levelNotice;
    public void Continue()
    {
      pausePanel.SetActive(false);
    }
    public void Restart()
    {

    }
    public void ShowPausePanel()
    {
        // Returns without opening while ElimMouseMoveControl reports a touch in progress.
        if(SingleTonMono<ElimMouseMoveControl>.Instance.isTouching)
        {
            return;
        }
        pausePanel.SetActive(true);
        // The panel enters from y -1600, rises to y 100 over 0.3 s, then settles at 0 over 0.2 s;
        // its first child's image fades in over 0.5 s.
        HOTween.From(pausePanel.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -1600, 0)).Ease(EaseType.EaseInCirc));
        HOTween.To(pausePanel.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, 100, 0)).Ease(EaseType.EaseInCirc));
        HOTween.To(pausePanel.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Delay(0.3f).Ease(EaseType.EaseInOutQuad)); 
        HOTween.From(pausePanel.transform.GetChild(0).GetComponent<Image>(), 0.5f, new TweenParms().Prop("color",new Color(0,0,0,0)));
    }
    public void MakeSure(int i)
    {
        pendingConfirm = i;
        if (i == 1)
        {
            noticeImage.sprite = Notice[0];
            makeSurePanel.SetActive(true);
        }
        else if (i == 2)
        {
            noticeImage.sprite = Notice[1];
            makeSurePanel.SetActive(true);
        }
    }

    public void Sure()
    {
        if (pendingConfirm == 1)
        {
            makeSurePanel.SetActive(false);
            levelNotice.gameObject.SetActive(true);
            SingleTonMono<MainLevelNotice>.Instance.type = 1;
            SingleTonMono<MainLevelNotice>.Instance.ShowNotice(SingleTonMono<MissionControl>.Instance.currentLevel);
        }
        if (pendingConfirm == 2)
        {
            makeSurePanel.gameObject.SetActive(false);
            pausePanel.SetActive(false);
            PlayerPrefs.SetInt("missionState", 1);
        }
    }

    public void No()
    {
        makeSurePanel.gameObject.SetActive(false);
    }
}
