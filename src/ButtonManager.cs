/*
 * Opens and closes the main menu's slide-out button bar and its popup panels with HOTween
 * animations. Each Open method plays a sound, puts the panel at its resting place with a half-dark
 * overlay on child 0, activates it, and tweens it in from off screen and from a transparent
 * overlay. Each Close method tweens the panel out to x -1200 with a clear overlay, then starts
 * DelaySomeTime2Close, which deactivates the panels once the 0.3 second tweens end. Some steps
 * also notify GuideManager with an entry of its UIArray.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using UnityEngine.UI;
using Yishimu;

public class ButtonManager : MonoBehaviour
{
    public Transform buttonPanel;
    public GameObject close;
    public GameObject open;

    [HideInInspector]
    public bool isOpen=false;
    public ScrollRect scrollRect;

    public GameObject userPanel;
    public GameObject signPanel;
    public GameObject setPanel;
    public GameObject ShowSkillPanel;
    public GameObject petPanel;
    public GameObject storePanel;
    public GameObject activityPanel;
    public GameObject robotPanel;
    public Transform activityButton;
    public Transform activitySprite;
    /// <summary>
    /// Screen position of the activity button, written by OpenActivity.
    /// </summary>
    Vector3 pos;

    private void Start()
    {

    }


    private void Update()
    {
    }


    /// <summary>
    /// Swaps the open and close buttons, then slides the bar to local x 11 over half a second.
    /// </summary>
    public void Open()
    {
        open.SetActive(false);
        close.SetActive(true);
        HOTween.To(buttonPanel, 0.5f, new TweenParms().Prop("localPosition", new Vector3(11, 0, 0)));
        isOpen = true;
        // Reports entry 4 of GuideManager's UIArray, with false as the second argument.
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[4],false);
    }
    public void Close()
    {
        // Slides the bar back to local x 929 in 0.3 seconds, quicker than it opened.
        HOTween.To(buttonPanel, 0.3f, "localPosition", new Vector3(929, 0, 0));
        open.SetActive(true);
        close.SetActive(false);
        isOpen = false;
        // Resets the bar's scroll view to its left edge, so it starts there the next time it
        // opens.
        scrollRect.horizontalNormalizedPosition = 0;
    }
    /// <summary>
    /// Opens the user panel; it follows the shared open sequence and also sends a guide notice.
    /// </summary>
    public void OpenUser()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        // HOTween.From animates from the given value back to the value the target holds when the
        // call is made. That is why the resting position and overlay color (alpha 150/255, about
        // 0.59) must be set before the From tweens start.
        userPanel.transform.localPosition = new Vector3(0, 0, 0);
        userPanel.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f/255);
        userPanel.SetActive(true);
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[9], false);

        HOTween.From(userPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.From(userPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0,0)));
    }
    public void CloseUser()
    {
        // The guide notice for closing uses UIArray entry 10 and is sent before the tweens start.
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[10], false);
        HOTween.To(userPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.To(userPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0f)));

        // LastSkill is rebuilt as a copy of the contents of usingSkill at the moment the panel
        // closes. Calling Clear first keeps old entries from piling up.
        SingleTonMono<UserPanel>.Instance.LastSkill.Clear();
        SingleTonMono<UserPanel>.Instance.LastSkill.AddRange(SingleTonMono<UserPanel>.Instance.usingSkill);
        // Deactivation waits in the coroutine until the 0.3 second slide-out has finished.
        StartCoroutine(DelaySomeTime2Close());
    }



    /// <summary>
    /// Same opening sequence as OpenUser, without a guide notice.
    /// </summary>
    public void OpenSet()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        setPanel.transform.localPosition = new Vector3(0, 0, 0);
        setPanel.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f / 255);
        setPanel.SetActive(true);

        HOTween.From(setPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.From(setPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
    }
    public void CloseSet()
    {
        // Only slides the panel out. The SetActive(false) happens later, in DelaySomeTime2Close.
        HOTween.To(setPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.To(setPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0f)));
        StartCoroutine(DelaySomeTime2Close());
    }



    /// <summary>
    /// Same opening sequence as OpenSet, applied to the sign panel.
    /// </summary>
    public void OpenSign()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        signPanel.transform.localPosition = new Vector3(0, 0, 0);
        signPanel.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f / 255);
        signPanel.SetActive(true);

        HOTween.From(signPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.From(signPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
    }
    public void CloseSign()
    {
        HOTween.To(signPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.To(signPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0f)));
        StartCoroutine(DelaySomeTime2Close());
    }



    /// <summary>
    /// Same opening sequence, applied to the pet panel.
    /// </summary>
    public void OpenPet()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        petPanel.transform.localPosition = new Vector3(0, 0, 0);
        petPanel.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f / 255);
        petPanel.SetActive(true);

        HOTween.From(petPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.From(petPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
    }
    public void ClosePet()
    {
        HOTween.To(petPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.To(petPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0f)));
        StartCoroutine(DelaySomeTime2Close());
    }



    /// <summary>
    /// Reuses setPanel: it hides setPanel's child 1, shows child 2 at the center, and replays the
    /// setPanel slide-in and overlay fade.
    /// </summary>
    public void OpenMakerList()
    {
        setPanel.gameObject.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f / 255);
        setPanel.transform.GetChild(2).transform.localPosition = new Vector3(0, 0, 0);
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        setPanel.transform.GetChild(1).gameObject.SetActive(false);
        setPanel.transform.GetChild(2).gameObject.SetActive(true);
        HOTween.From(setPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.From(setPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
    }
    public void CloseMakerList()
    {

        // Child 1 comes back and child 2 is only moved off screen, not deactivated, so setPanel
        // stays open. DelaySomeTime2Close is what later deactivates child 2.
        setPanel.transform.GetChild(1).gameObject.SetActive(true);
        HOTween.To(setPanel.gameObject.transform.GetChild(2), 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
    }

    /// <summary>
    /// Waits as long as the close tweens run, then deactivates all the panels together, not only
    /// the one that closed. As a result, closing any panel hides every panel listed here.
    /// </summary>
    IEnumerator DelaySomeTime2Close()
    {
        yield return new WaitForSeconds(0.3f);
        setPanel.SetActive(false);
        userPanel.SetActive(false);
        signPanel.SetActive(false);
        setPanel.SetActive(false);
        ShowSkillPanel.SetActive(false);
        storePanel.SetActive(false);
        petPanel.SetActive(false);
        activityPanel.SetActive(false);
        setPanel.gameObject.transform.GetChild(2).gameObject.SetActive(false);
        robotPanel.SetActive(false);
    }



    public void OpenSkill()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        ShowSkillPanel.transform.localPosition = new Vector3(0, 0, 0);
        ShowSkillPanel.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f / 255);
        ShowSkillPanel.gameObject.SetActive(true);
        // Opening the skill panel reports UIArray entry 5 to the guide; CloseSkill reports entry
        // 8.
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[5], false);

        HOTween.From(ShowSkillPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.From(ShowSkillPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
    }
    public void CloseSkill()
    {
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[8],false);

        HOTween.To(ShowSkillPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.To(ShowSkillPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0f)));
        StartCoroutine(DelaySomeTime2Close());
    }


    /// <summary>
    /// Same opening sequence as the other panels, applied to the store panel.
    /// </summary>
    public void OpenStore()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        storePanel.transform.localPosition = new Vector3(0, 0, 0);
        storePanel.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f / 255);
        storePanel.gameObject.SetActive(true);
        HOTween.From(storePanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.From(storePanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
    }
    public void CloseStore()
    {
        HOTween.To(storePanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.To(storePanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0f)));
        StartCoroutine(DelaySomeTime2Close());
    }

    /// <summary>
    /// The activity panel skips the overlay fade. Instead, its sprite rises from below the screen
    /// at the button's horizontal position.
    /// </summary>
    public void OpenActivity()
    {
        activityPanel.SetActive(true);
        pos = Camera.main.WorldToScreenPoint(activityButton.transform.position);

        // Keeps the button's screen x but sets screen y to -1100, below the bottom edge, then
        // converts back to world space to get the starting point.
        activitySprite.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, -1100, 0));
        // Tweens in world space to the button's x at world y 0.3.
        HOTween.To(activitySprite.transform, 0.3f, new TweenParms().Prop("position", new Vector3(activityButton.transform.position.x, 0.3f, 0)));
    }

    public void CloseActivity()
    {
        // Drops the sprite to world y -0.3 while the delayed deactivation waits.
        HOTween.To(activitySprite.transform, 0.3f, new TweenParms().Prop("position", new Vector3(activityButton.transform.position.x, -0.3f, 0)));
        StartCoroutine(DelaySomeTime2Close());
    }

    public void CloseRobot()
    {
        // Same close sequence as the other panels.
        HOTween.To(robotPanel.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));
        HOTween.To(robotPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0f)));
        StartCoroutine(DelaySomeTime2Close());
    }
    public void OpenRobot()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
        robotPanel.transform.localPosition = new Vector3(0, 0, 0);
        // Sets the request list's local y from its number of children, at 5 minus 105 per child.
        // For example, 3 children give 5 - 315 = -310.
        SingleTonMono<MainDataControl>.Instance.robotRequestParents.transform.localPosition = new Vector3(0, 5 - 105 * SingleTonMono<MainDataControl>.Instance.robotRequestParents.childCount, 0);
        robotPanel.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 150f / 255);
        robotPanel.gameObject.SetActive(true);
        // Here the overlay fade starts before the position tween; both are From tweens lasting 0.3
        // seconds.
        HOTween.From(robotPanel.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
        HOTween.From(robotPanel.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200, 0, 0)));

    }
}
