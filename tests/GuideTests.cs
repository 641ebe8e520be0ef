using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Y = Yishimu;

public class GuideTests
{
    /// <summary>A new save through the first-run panel, on the map.</summary>
    static GameScene FirstRunDone()
    {
        Scene.Fresh();
        GameScene s = Scene.Start();
        Scene.Play("R\nwait 0.5\ntype NameInput 小明同学\nBoy\nComplete");
        return s;
    }

    static bool Highlighted(GameScene s, int step)
    {
        Canvas c = s.guide.UIArray[step].GetComponent<Canvas>();
        return c != null && c.overrideSorting && s.guide.UIArray[step].GetComponent<GraphicRaycaster>() != null
            && s.guide.guideArray[step].activeSelf && s.guide.maskTra.gameObject.activeSelf;
    }

    [Fact]
    public void GuideStartsOnTheFirstLevelAfterTheFirstRunPanelAndResumesAtItsCheckpointAfterRestart()
    {
        GameScene s = FirstRunDone();
        Assert.True(Highlighted(s, 0));
        Assert.Same(Program.Find("Levels/0"), s.guide.UIArray[0]);
        Assert.True(s.guide.Guide.activeSelf && s.guide.GuideSprite.activeSelf);

        PlayerPrefs.SetInt(GuideManager.GUIDE_ID, 7);
        Scene.Restart();
        s = Scene.Start();
        Assert.Contains("tutorial: shown", Scene.Play("R\nwait 0.5"));
        Assert.True(Highlighted(s, 4));
        // Each step lights what the player presses next, up to the second level's button.
        string[] lit = { "OpenMenu", "OpenSkill", "SkillShopPanel", "BuySkill", "CloseSkill", "OpenUser", "CloseUser", "1" };
        string[] press = { "OpenMenu", "OpenSkill", "SkillRows/0", "BuySkill", "CloseSkill", "OpenUser", "CloseUser" };
        for (int i = 0; i < lit.Length; i++)
        {
            Assert.Contains(" " + lit[i] + " lit", Scene.Play("look"));
            if (i < press.Length) Scene.Play(press[i] + "\nwait 0.5");
        }
        // Only the current step's hint shows: each earlier one went as its step was passed.
        Assert.Equal(new[] { 11 }, Enumerable.Range(0, 21).Where(i => s.guide.guideArray[i].activeSelf));
        // The user panel opened again: its close button, pressed at its step, is lit no more.
        Assert.DoesNotContain(" CloseUser lit", Scene.Play("OpenUser\nwait 0.5\nlook"));
        Assert.Equal(new[] { 0, 0, 4, 4, 11, 11, 15, 15 }, new[] { 0, 3, 4, 10, 11, 14, 15, 20 }.Select(s.guide.SetGuideIndex));
    }

    [Fact]
    public void EachFirstFightsPictureBreaksOffItsStepAndTheThirdFinishesTheGuideGivingTheFirstPet()
    {
        GameScene s = FirstRunDone();
        // The first level by its button, started from its notice: the first fight's picture shows.
        Assert.Contains(" Start lit", Scene.Play("0\nwait 1\nlook"));
        Scene.Play("Start\nwait 3");
        Assert.True(s.basicScene.mission.activeSelf && Highlighted(s, 2));
        Assert.Contains("tutorial: closed", Scene.Play("Sprite1"));
        Assert.Equal(3, PlayerPrefs.GetInt(GuideManager.GUIDE_ID, 0));
        Assert.False(s.guide.Guide.activeSelf);
        Assert.Contains("no such key, object", Scene.Play("Sprite2"));

        // As MissionControl after the first win: resumed at the saved step, not at a checkpoint.
        s.guide.Init(-1);
        Assert.True(Highlighted(s, 3) && s.guide.Guide.activeSelf);
        for (int i = 3; i < 13; i++) s.guide.OnClick(s.guide.UIArray[i], false);
        Assert.True(Highlighted(s, 13));
        Scene.Play("Sprite2");
        Assert.Equal(14, PlayerPrefs.GetInt(GuideManager.GUIDE_ID, 0));
        Assert.False(s.guide.maskTra.gameObject.activeSelf);

        s.guide.Init(-1);
        for (int i = 14; i < 19; i++) s.guide.OnClick(s.guide.UIArray[i], false);
        s.guide.OnClick(s.guide.UIArray[19], true);
        s.guide.Init(-1);
        Assert.True(Highlighted(s, 20));
        Assert.False(Y.Utils.GetBool(GuideManager.GUIDE_ISFINISH));
        Scene.Play("Sprite3");
        Assert.True(Y.Utils.GetBool(GuideManager.GUIDE_ISFINISH));
        Assert.False(s.guide.maskTra.gameObject.activeSelf || s.guide.Guide.activeSelf || s.guide.GuideSprite.activeSelf);
        // Started again once done, the guide stays closed.
        s.guide.Init(-1);
        Assert.False(s.guide.maskTra.gameObject.activeSelf || s.guide.Guide.activeSelf || s.guide.GuideSprite.activeSelf);
        Assert.Contains(0, Y.SingleTon<UserManager>.Instance.petList);
        Scene.Play("Sprite1");
        Assert.Equal(21, PlayerPrefs.GetInt(GuideManager.GUIDE_ID, 0));

        Scene.Restart();
        s = Scene.Start();
        Scene.Play("R\nwait 0.5");
        Assert.False(s.guide.maskTra.gameObject.activeSelf);
        Assert.Contains(0, Y.SingleTon<UserManager>.Instance.petList);
    }
}
