/*
 * Pointer-down handler for the gallery's next button that performs NewPetPanel's page advance
 * directly. It raises the mask, moves currentIndex forward one page and tweens the scroll to
 * currentIndex / count, clearing the mask when done.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine.EventSystems;
using Lanvifen;

public class NextButton : MonoBehaviour , IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SingleTonMono<NewPetPanel>.Instance.mask.SetActive(true);
        SingleTonMono<NewPetPanel>.Instance.currentIndex++;

        // At page count the scroll is at its end, so the button hides itself and cannot advance
        // further.
        if (SingleTonMono<NewPetPanel>.Instance.currentIndex >= SingleTonMono<NewPetPanel>.Instance.count)
        {
            SingleTonMono<NewPetPanel>.Instance.nextButton.gameObject.SetActive(false);
        }
        SingleTonMono<NewPetPanel>.Instance.lastButton.gameObject.SetActive(true);

        HOTween.To(SingleTonMono<NewPetPanel>.Instance.scroll, 0.8f, new TweenParms().Prop("horizontalNormalizedPosition", SingleTonMono<NewPetPanel>.Instance.currentIndex *  (1f / SingleTonMono<NewPetPanel>.Instance.count)).OnComplete(new TweenDelegate.TweenCallback(SingleTonMono<NewPetPanel>.Instance.Mask)));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
