/*
 * Makes a skill button respond to click, hold and release. A click uses skill i only when the
 * skill's first child image has fillAmount 0 or below. Holding longer than delay calls UseSkill(i)
 * every 0.2 s while showLinkPanel is hidden, and leaving the button cancels the hold. On release
 * with showLinkPanel open, its second child shrinks and moves to the skill's position over 0.3 s,
 * then the panel is deactivated.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Yishimu;
using Holoville.HOTween;

public class SkillButtonClick : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    bool isDown = false;
    float lastIsDownTime;
    /// <summary>
    /// Index into BossManager.skills; it must be set before use.
    /// </summary>
    public int i=-1;
    float delay = 0.2f;

    void Update()
    {
        if (isDown && Time.time - lastIsDownTime > delay)
        {
            // 触发长按逻辑
            if (!SingleTonMono<BossManager>.Instance.showLinkPanel.activeSelf)
            {
                SingleTonMono<BossManager>.Instance.UseSkill(i);
            }
            // 更新最后一次触发的时间
            lastIsDownTime = Time.time;
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        //附加长按侦测
        isDown = true;
        lastIsDownTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
        if (SingleTonMono<BossManager>.Instance.showLinkPanel.activeSelf)
        {
            HOTween.To(SingleTonMono<BossManager>.Instance.showLinkPanel.transform.GetChild(1), 0.3f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
            HOTween.To(SingleTonMono<BossManager>.Instance.showLinkPanel.transform.GetChild(1), 0.3f, new TweenParms().Prop("position", SingleTonMono<BossManager>.Instance.skills[i].transform.position).OnComplete(Close));
        }
    }

    void Close()
    {
        SingleTonMono<BossManager>.Instance.showLinkPanel.SetActive(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        //解除长按侦测
        isDown = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (SingleTonMono<BossManager>.Instance.skills[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount <= 0)
        {
            SingleTonMono<BossManager>.Instance.UseSkill(i);
        }
    }
}
