using UnityEngine;
using Yishimu;

/// <summary>
/// Plays the music and the effects through two AudioSources on its own object, made on first use.
/// The two volumes (0..1, default 1) are kept in PlayerPrefs.
/// </summary>
public class AudioManager : SingleTonMono<AudioManager>
{
    const string BGM_VOLUME = "bgmVolume";
    const string AUDIO_VOLUME = "audioVolume";

    AudioSource bgmSource;      //音乐
    AudioSource audioSource;    //音效
    string bgmName;             //当前音乐
    float bgmBaseVolume = 1;    //BGMPlay给的音量
    float bgmVolume;            //音乐音量设置
    float audioVolume;          //音效音量设置

    void Init()
    {
        if (bgmSource != null)
        {
            return;
        }
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        audioSource = gameObject.AddComponent<AudioSource>();
        bgmVolume = PlayerPrefs.GetFloat(BGM_VOLUME, 1);
        audioVolume = PlayerPrefs.GetFloat(AUDIO_VOLUME, 1);
        audioSource.volume = audioVolume;
    }

    /// <summary>
    /// Plays the named music, looped, at volume scaled by the BGM setting. Called every frame:
    /// the track starts only when it is not the one already playing.
    /// </summary>
    public void BGMPlay(string name, float volume)
    {
        Init();
        bgmBaseVolume = volume;
        bgmSource.volume = bgmBaseVolume * bgmVolume;
        if (name == bgmName && bgmSource.isPlaying)
        {
            return;
        }
        bgmName = name;
        bgmSource.clip = Resources.Load<AudioClip>(AUDIO_DEFINE.AUDIO_PATH + name);
        bgmSource.Play();
    }

    /// <summary>
    /// Plays the named effect over whatever else plays. No caller passes a callback, and a clip's
    /// length is not known here to call one at its end, so it is not used.
    /// </summary>
    public void SoundPlay(string name, System.Action callback = null)
    {
        Init();
        audioSource.PlayOneShot(Resources.Load<AudioClip>(AUDIO_DEFINE.AUDIO_PATH + name), 1);
    }

    public float GetBGMVolume()
    {
        Init();
        return bgmVolume;
    }

    /// <summary>Called every frame by the slider, so it saves only a changed value.</summary>
    public void BGMSetVolume(float volume)
    {
        Init();
        volume = Mathf.Clamp01(volume);
        if (volume == bgmVolume)
        {
            return;
        }
        bgmVolume = volume;
        PlayerPrefs.SetFloat(BGM_VOLUME, bgmVolume);
        bgmSource.volume = bgmBaseVolume * bgmVolume;
    }

    public float GetAudioVolume()
    {
        Init();
        return audioVolume;
    }

    /// <summary>Called every frame by the slider, so it saves only a changed value.</summary>
    public void audioSetVolume(float volume)
    {
        Init();
        volume = Mathf.Clamp01(volume);
        if (volume == audioVolume)
        {
            return;
        }
        audioVolume = volume;
        PlayerPrefs.SetFloat(AUDIO_VOLUME, audioVolume);
        audioSource.volume = audioVolume;
    }
}
