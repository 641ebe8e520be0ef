using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Shows and hides shades, fading the alpha of their Image with HOTween. A shade's full alpha is
/// the alpha its Image has the first time it passes through here; the rgb is never changed.
/// </summary>
public static class ShadeControl
{
    /// <summary>
    /// Seconds of a fade-out.
    /// </summary>
    const float FADE_OUT_TIME = 0.3f;

    static Dictionary<Image, float> fullAlpha = new Dictionary<Image, float>();
    /// <summary>
    /// Counts the calls per shade, so that a fade-out that ends after a newer call hides nothing.
    /// </summary>
    static Dictionary<GameObject, int> calls = new Dictionary<GameObject, int>();

    /// <summary>
    /// Shows the shade at once, at its full alpha.
    /// </summary>
    public static void Active(GameObject go)
    {
        NewCall(go);
        go.SetActive(true);
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            image.color = WithAlpha(image.color, FullAlpha(image));
        }
    }

    /// <summary>
    /// Shows the shade and fades it in from alpha 0 to its full alpha over time seconds.
    /// </summary>
    public static void ActiveWithTween(GameObject go, float time)
    {
        NewCall(go);
        go.SetActive(true);
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            float alpha = FullAlpha(image);
            image.color = WithAlpha(image.color, 0);
            HOTween.To(image, time, new TweenParms().Prop("color", WithAlpha(image.color, alpha)));
        }
    }

    /// <summary>
    /// Fades the shade out over FADE_OUT_TIME seconds, then hides it, unless it was shown again
    /// meanwhile.
    /// </summary>
    public static void UnActiveWithTween(GameObject go)
    {
        int call = NewCall(go);
        Image image = go.GetComponent<Image>();
        if (image == null)
        {
            go.SetActive(false);
            return;
        }
        FullAlpha(image);
        HOTween.To(image, FADE_OUT_TIME, new TweenParms().Prop("color", WithAlpha(image.color, 0))
            .OnComplete(new TweenDelegate.TweenCallback(() =>
            {
                if (calls[go] == call)
                {
                    go.SetActive(false);
                }
            })));
    }

    static int NewCall(GameObject go)
    {
        int call;
        calls.TryGetValue(go, out call);
        calls[go] = ++call;
        return call;
    }

    static float FullAlpha(Image image)
    {
        float alpha;
        if (!fullAlpha.TryGetValue(image, out alpha))
        {
            alpha = image.color.a;
            fullAlpha[image] = alpha;
        }
        return alpha;
    }

    static Color WithAlpha(Color c, float a)
    {
        return new Color(c.r, c.g, c.b, a);
    }
}
