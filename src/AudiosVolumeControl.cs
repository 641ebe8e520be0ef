/*
 * Syncs a UI Slider with the audio manager's effects volume, showing the stored value on enable
 * and pushing slider changes back each frame.
 */
using UnityEngine;

public class AudiosVolumeControl : VolumnControl
{
    void OnEnable()
    {
        gameObject.GetComponent<UnityEngine.UI.Slider>().value = AudioManager.Instance.GetAudioVolume();
    }

    public override void ChangeVolume()
    {
        AudioManager.Instance.audioSetVolume(gameObject.GetComponent<UnityEngine.UI.Slider>().value);

    }

}
