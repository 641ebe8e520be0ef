/*
 * Fades the logo image to opaque white, then hides the logo's parent and sends "AllowActive" to
 * sc.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// 动画LOGO
/// </summary>
public class Logo : MonoBehaviour
{
    public Image logo;
    public GameObject sc;

    // Use this for initialization
    void Start()
    {
        // Load runs only after the two-second color tween completes.
        HOTween.To(logo, 2, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).OnComplete(new TweenDelegate.TweenCallback(Load)));
    }


    void Load()
    {
        logo.transform.parent.gameObject.SetActive(false);
        sc.SendMessage("AllowActive");
    }
}
