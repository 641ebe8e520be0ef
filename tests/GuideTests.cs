using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Y = Yishimu;

public class GuideTests
{
    static GameScene FirstRunDone()
    {
        Scene.Fresh();
        GameScene s = StartUpHelp.Main();
        s.firstPanel.nameText.transform.parent.GetComponent<InputField>().text = "小明同学";
        s.firstPanel.BoyButton();
        s.firstPanel.OnComplete();
        return s;
    }

    static bool Highlighted(GameScene s, int step)
    {
        Canvas c = s.guide.UIArray[step].GetComponent<Canvas>();
        return c != null && c.overrideSorting && s.guide.UIArray[step].GetComponent<GraphicRaycaster>() != null
            && s.guide.guideArray[step].activeSelf && s.guide.maskTra.gameObject.activeSelf;
    }

    [Fact]
    public void GuideStartsAfterFirstPanelAdvancesOnALevelTapAndResumesAtItsCheckpointAfterRestart()
    {
        GameScene s = FirstRunDone();
        Assert.True(Highlighted(s, 0));
        Assert.True(s.guide.Guide.activeSelf && s.guide.GuideSprite.activeSelf);
        // The level notice that the tap opens.
        GameObject holder = new GameObject("Holder");
        holder.SetActive(false);
        MainLevelNotice notice = Scene.Ui<MainLevelNotice>("Notice", holder.transform);
        notice.missionText = Scene.Ui<Text>("M"); notice.stText = Scene.Ui<Text>("S"); notice.bossText = Scene.Ui<Text>("B");
        Input.MouseDown(Vector3.zero);
        Scene.Frames(1);
        Input.MouseUp(Vector3.zero);
        Scene.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt(GuideManager.GUIDE_ID, 0));
        Assert.True(Highlighted(s, 1));
        Assert.Null(s.guide.UIArray[0].GetComponent<Canvas>());

        PlayerPrefs.SetInt(GuideManager.GUIDE_ID, 7);
        Scene.Restart();
        s = StartUpHelp.Main();
        Assert.True(Highlighted(s, 4));
    }

    [Fact]
    public void SetGuideIndexSnapsBackToTheLastCheckpointReached()
    {
        Scene.Fresh();
        GuideManager g = new GameObject("G").AddComponent<GuideManager>();
        Assert.Equal(new[] { 0, 0, 4, 4, 11, 11, 15, 15 }, new[] { 0, 3, 4, 10, 11, 14, 15, 20 }.Select(g.SetGuideIndex));
    }

    [Fact]
    public void BrokenStepClosesTheGuideUnfinishedUntilInitAndTheLastStepFinishesIt()
    {
        GameScene s = FirstRunDone();
        Mission1 m = Scene.Add<Mission1>("Mission1");
        // The level tap and the notice's confirm take steps 0 and 1; the first fight's sprite breaks off at 2.
        s.guide.OnClick(s.guide.UIArray[0], false);
        s.guide.OnClick(s.guide.UIArray[1], false);
        m.Sprite1();
        Assert.Equal(3, PlayerPrefs.GetInt(GuideManager.GUIDE_ID, 0));
        Assert.False(s.guide.maskTra.gameObject.activeSelf || s.guide.Guide.activeSelf);
        m.Sprite2();
        Assert.Equal(3, PlayerPrefs.GetInt(GuideManager.GUIDE_ID, 0));
        // As MissionControl after the first win: resumed at the saved step, not at a checkpoint.
        s.guide.Init(-1);
        Assert.True(Highlighted(s, 3) && s.guide.Guide.activeSelf);
        for (int i = 3; i < 20; i++) s.guide.OnClick(s.guide.UIArray[i], false);
        Assert.True(Highlighted(s, 20));
        Assert.False(Y.Utils.GetBool(GuideManager.GUIDE_ISFINISH));
        m.Sprite3();
        Scene.Frames(1);
        Assert.True(Y.Utils.GetBool(GuideManager.GUIDE_ISFINISH));
        Assert.False(s.guide.maskTra.gameObject.activeSelf || s.guide.Guide.activeSelf || s.guide.GuideSprite.activeSelf);
        Assert.Contains(0, Y.SingleTon<UserManager>.Instance.upDB);
        s.guide.OnClick(s.guide.UIArray[0], false);
        Assert.Equal(21, PlayerPrefs.GetInt(GuideManager.GUIDE_ID, 0));

        Scene.Restart();
        s = StartUpHelp.Main();
        Assert.False(s.guide.maskTra.gameObject.activeSelf);
        Assert.Contains(0, Y.SingleTon<UserManager>.Instance.upDB);
    }
}
