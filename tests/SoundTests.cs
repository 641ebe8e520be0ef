using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundTests
{
    static Slider Slider(string name) { return Engine.Find(name).GetComponent<Slider>(); }

    static void OpenSettings() { Scene.Play("OpenMenu\nOpenSet"); }

    [Fact]
    public void SliderVolumesAreAppliedSavedAndShownAfterRestart()
    {
        Map.Start();
        // [0] the music, [1] the effects.
        AudioSource[] audio = AudioManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal("gamebg", audio[0].clip.name);
        Assert.True(audio[0].isPlaying && audio[0].loop);
        Assert.Equal(0.2f, audio[0].volume, 4);

        OpenSettings();
        Assert.Equal("windowshow", audio[1].lastOneShot.name);
        Assert.Equal(1f, Slider("MusicSlider").value);
        Scene.Play("set MusicSlider 0.5\nset SoundSlider 0");
        Assert.Equal(0.1f, audio[0].volume, 4);
        Assert.Equal(0f, audio[1].volume);

        Map.Restart();
        audio = AudioManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal(0.1f, audio[0].volume, 4);
        Assert.Equal(0f, audio[1].volume);
        OpenSettings();
        Assert.Equal(0.5f, Slider("MusicSlider").value);
        Assert.Equal(0f, Slider("SoundSlider").value);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("bgmVolume", 1));
    }

    /// <summary>Held for the mission screen's part: it enters and leaves a mission.</summary>
    [Fact]
    public void MusicFollowsTheScreenAtTheSetVolume()
    {
        GameScene s = Map.Start();
        PausePanel pause = Scene.Add<PausePanel>("PausePanel");
        pause.pausePanel = new GameObject("Pause");
        pause.makeSurePanel = new GameObject("MakeSure");
        pause.noticeImage = Scene.Ui<Image>("Notice");
        pause.Notice = new Sprite[2];
        AudioSource[] audio = AudioManager.Instance.GetComponentsInChildren<AudioSource>();
        AudioManager.Instance.BGMSetVolume(0.5f);

        // Starting a level (the level notice sets stEnough) enters the mission screen: fight music.
        // The mission screen's own objects are other jobs' and not built here.
        s.mainControl.stEnough = true;
        Scene.Frames(2);
        Assert.Equal("fightbg", audio[0].clip.name);
        Assert.True(audio[0].isPlaying);
        Assert.Equal(0.1f, audio[0].volume, 4);
        pause.MakeSure(2);
        pause.Sure();
        Scene.Frames(2);
        Assert.Equal("gamebg", audio[0].clip.name);
        Assert.Equal(0.1f, audio[0].volume, 4);
    }
}
