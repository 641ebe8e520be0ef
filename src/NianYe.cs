/*
 * Plays a two-part animation on each enable. nianye0 shrinks to zero over 0.5 s; after that delay,
 * nianye1 fades in from transparent over 0.2 s while nianye0 returns to full scale and fades out
 * over 0.1 s.
 */
using UnityEngine;
using UnityEngine.UI;
using Yishimu;
using Holoville.HOTween;

public class NianYe : MonoBehaviour
{
    public GameObject nianye0, nianye1;

    void OnEnable()
    {
        nianye0.SetActive(true);
        nianye1.SetActive(true);
        HOTween.To(nianye0.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
        HOTween.From(nianye1.transform.GetComponent<Image>(), 0.2f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.Linear).Delay(0.5f));
        HOTween.To(nianye0.transform ,0.1f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Delay(0.5f));
        HOTween.To(nianye0.transform.GetComponent<Image>(), 0.1f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Delay(0.5f));
    }
    void OnDisable()
    {
        // Restoring opaque white undoes the fade, so the next enable starts visible.
        nianye0.transform.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        nianye0.SetActive(false);
        nianye1.SetActive(false);
    }
}
