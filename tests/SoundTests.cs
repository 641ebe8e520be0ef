using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundTests
{
    static ButtonManager Build(out GameScene s)
    {
        s = Scene.Start();
        ButtonManager menu = MenuTests.Menu(s.basicScene.main.transform);
        Input.PressKey(KeyCode.R);
        Scene.Frames(2);
        return menu;
    }

    static Slider Slider(ButtonManager menu, int i) { return menu.setPanel.transform.GetChild(1).GetChild(i).GetComponent<Slider>(); }

    [Fact]
    public void MusicFollowsTheScreenAndSliderVolumesAreAppliedSavedAndShownAfterRestart()
    {
        Scene.Fresh();
        GameScene s;
        ButtonManager menu = Build(out s);
        PausePanel pause = Scene.Add<PausePanel>("PausePanel");
        pause.pausePanel = new GameObject("Pause");
        pause.makeSurePanel = new GameObject("MakeSure");
        pause.noticeImage = Scene.Ui<Image>("Notice");
        pause.Notice = new Sprite[2];
        // [0] the music, [1] the effects.
        AudioSource[] audio = AudioManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal("gamebg", audio[0].clip.name);
        Assert.True(audio[0].isPlaying && audio[0].loop);
        Assert.Equal(0.2f, audio[0].volume, 4);

        menu.OpenSet();
        Assert.Equal("windowshow", audio[1].lastOneShot.name);
        Assert.Equal(1f, Slider(menu, 0).value);
        Slider(menu, 0).value = 0.5f;
        Slider(menu, 1).value = 0;
        Scene.Frames(1);
        Assert.Equal(0.1f, audio[0].volume, 4);
        Assert.Equal(0f, audio[1].volume);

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

        Scene.Restart();
        menu = Build(out s);
        audio = AudioManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal(0.1f, audio[0].volume, 4);
        Assert.Equal(0f, audio[1].volume);
        menu.OpenSet();
        Scene.Frames(1);
        Assert.Equal(0.5f, Slider(menu, 0).value);
        Assert.Equal(0f, Slider(menu, 1).value);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("bgmVolume", 1));
    }
}
