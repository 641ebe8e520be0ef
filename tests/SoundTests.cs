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

    [Fact]
    public void MusicFollowsTheScreenAtTheSetVolume()
    {
        MissionHelp.Map();
        AudioSource[] audio = AudioManager.Instance.GetComponentsInChildren<AudioSource>();
        OpenSettings();
        Scene.Play("set MusicSlider 0.5\nCloseSet\nwait 0.3");

        // Starting a level enters the mission screen: fight music; leaving by the pause panel brings the map's back.
        MissionHelp.Play(0);
        Assert.Equal("fightbg", audio[0].clip.name);
        Assert.True(audio[0].isPlaying);
        Assert.Equal(0.1f, audio[0].volume, 4);
        Scene.Play("Pause\nPauseHome\nPauseSure\nwait 0.1");
        Assert.True(GameScene.Current.basicScene.main.activeSelf);
        Assert.Equal("gamebg", audio[0].clip.name);
        Assert.True(audio[0].isPlaying);
        Assert.Equal(0.1f, audio[0].volume, 4);
    }
}
