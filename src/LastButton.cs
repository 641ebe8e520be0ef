/*
 * Steps the pet-panel scroll view back one page when pressed. It raises NewPetPanel's mask,
 * decrements its shared currentIndex, shows the next button, and hides this button once the index
 * reaches 0. It then tweens the scroll position to the new page and calls the panel's Mask method
 * when the tween completes.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public class LastButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void OnPointerUp(PointerEventData eventData) {

    }

    public void OnPointerDown(PointerEventData eventData) {
        Yishimu.SingleTonMono<NewPetPanel>.Instance.mask.SetActive(true);
        Yishimu.SingleTonMono<NewPetPanel>.Instance.currentIndex--;
        Yishimu.SingleTonMono<NewPetPanel>.Instance.nextButton.gameObject.SetActive(true);
        if (Yishimu.SingleTonMono<NewPetPanel>.Instance.currentIndex <= 0) {
            Yishimu.SingleTonMono<NewPetPanel>.Instance.lastButton.gameObject.SetActive(false);
        }
        // The target position is currentIndex divided by count; for example, count 4 and index 1
        // gives 0.25.
        HOTween.To(Yishimu.SingleTonMono<NewPetPanel>.Instance.scroll, 0.8f, new TweenParms().Prop("horizontalNormalizedPosition", Yishimu.SingleTonMono<NewPetPanel>.Instance.currentIndex * (1f / Yishimu.SingleTonMono<NewPetPanel>.Instance.count)).OnComplete(new TweenDelegate.TweenCallback(Yishimu.SingleTonMono<NewPetPanel>.Instance.Mask)));
    }

    public void OnPointerExit(PointerEventData eventData) {

    }
}
