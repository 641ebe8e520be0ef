/*
 * Slides between panels in b_panel on left and right input, tweening the current panel out and the
 * neighbour in. InputUtils is polled only while complete is true. Each move clears complete, and
 * the incoming tween's OnComplete sets it back, so a new move waits for the previous slide to
 * finish. isActive holds the index of the shown panel.
 */
using UnityEngine;
using System.Collections;
using Yishimu;
using UnityEngine.UI;
using Holoville.HOTween;

public class BuyPanelCon : SingleTonMono<BuyPanelCon>
{
    public GameObject[] b_panel;
    public int isActive = -1;
    InputUtils intput;
    bool complete = false;
    void OnEnable()
    {
        // Reset on enable so input is accepted again after the object is reactivated, even if a
        // tween was cut short.
        complete = true;
    }
    void Start()
    {
        intput = new InputUtils(InputCallBack);

    }

    void Update()
    {
        if (complete)
        {
            intput.Update(0f);
        }

    }
    public void InputCallBack(uint state)
    {
        if (InputUtils.Check(state, (uint)InputUtils.enumInputState.InputState_left))
        {
            leftGo();
        }
        else if (InputUtils.Check(state, (uint)InputUtils.enumInputState.InputState_right))
        {
            rightGo();
        }
    }

    void leftGo()
    {
        // A left move only runs while isActive is below 1, so it only goes from 0 to 1.
        if (isActive < 1)
        {
            complete = false;
            HOTween.To(b_panel[isActive].transform, 0.3f,
                new TweenParms().Prop("localPosition", new Vector3(-1000, 0, 0)));
            // After the 0.3 s slide-out, the outgoing panel is hidden and put back at the origin.
            StartCoroutine(DelayTime(b_panel[isActive]));
            b_panel[isActive + 1].SetActive(true);
            HOTween.From(b_panel[isActive + 1].transform, 0.3f,
                new TweenParms().Prop("localPosition", new Vector3(1000, 0, 0)).OnComplete(IsComplete));
            isActive++;
        }

    }
    void rightGo()
    {
        // A right move only runs while isActive is above 0, so it only goes back toward 0.
        if (isActive > 0)
        {
            complete = false;
            HOTween.To(b_panel[isActive].transform, 0.3f,
                new TweenParms().Prop("localPosition", new Vector3(1000, 0, 0)));
            StartCoroutine(DelayTime(b_panel[isActive]));
            b_panel[isActive - 1].SetActive(true);
            HOTween.From(b_panel[isActive - 1].transform, 0.3f,
                new TweenParms().Prop("localPosition", new Vector3(-1000, 0, 0)).OnComplete(IsComplete));
            isActive--;
        }
    }

    /// <summary>
    /// The wait matches the 0.3 s tween length. Resetting localPosition leaves the panel centred
    /// for its next From tween.
    /// </summary>
    IEnumerator DelayTime(GameObject panel)
    {
        yield return new WaitForSeconds(0.3f);
        panel.SetActive(false);
        panel.transform.localPosition = new Vector3(0, 0, 0);
    }
    void IsComplete()
    {
        complete = true;
    }
}
