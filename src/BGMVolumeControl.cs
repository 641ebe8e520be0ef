/*
 * Keeps a UI Slider and the background music volume in step, loading the stored value on enable
 * and writing slider changes back.
 */
using UnityEngine;

public class BGMVolumeControl : VolumnControl 
{

    void OnEnable()
    {
        gameObject.GetComponent<UnityEngine.UI.Slider>().value = AudioManager.Instance.GetBGMVolume();
    }


    public override void ChangeVolume()
    {
        AudioManager.Instance.BGMSetVolume(gameObject.GetComponent<UnityEngine.UI.Slider>().value);

    }

}
