using UnityEngine;
using Xunit;
using Yishimu;
using static LevelWorld;

/// <summary>Job 5: level select, the level notice, boosters, and starting a level for stamina.</summary>
public class LevelNoticeTests
{
    [Fact]
    public void LevelClickOpensNoticeBoosterIsBoughtAndUsedAndStartPaysStaminaIntoTheMission()
    {
        using (LevelWorld w = Build())
        {
            Save("user", "missionID", 4);
            ClickLevel(3);
            Assert.True(w.notice.gameObject.activeInHierarchy);
            Assert.Equal("4", w.notice.missionText.text);
            Assert.Equal("-6", w.notice.stText.text);
            Assert.Equal("2", w.notice.bossText.text);

            Click("Booster0");
            Click("BuyBoosterOk0");
            Assert.Equal(100, Saved().vo.money);
            Assert.Equal(3, Saved().itemList[0].quantity);
            Assert.False(Shown("BuyBoosterOk0"));
            Click("Booster0");
            Assert.True(Shown("Check0"));
            Assert.Equal(3, SingleTon<MovementsForm>.Instance.ExtraStepNumber);

            Click("Start");
            Scene.Frames(20);
            Assert.Equal(30 - 6, Saved().vo.stamina);
            Assert.Equal(2, Saved().itemList[0].quantity);
            Assert.False(w.notice.gameObject.activeSelf);
            Assert.False(w.s.basicScene.main.activeSelf);
            Assert.True(w.s.basicScene.mission.activeSelf);
            Assert.Equal(BaseState.stateId.mission, SingleTon<BaseState>.Instance.StateId);
            Assert.Equal(3, w.mc.currentLevel);
            Assert.Equal("第4关", w.mc.MissionlevelText.text);
            Assert.Equal(20 + 3, w.boss.chances);
            Assert.Equal(0, SingleTon<MovementsForm>.Instance.ExtraStepNumber);
            // The board is laid out and filled, and the interlude closed.
            Assert.False(w.s.basicScene.interlude.activeSelf);
            Assert.All(GridManager.Instance.grids, row => Assert.All(row, c => Assert.Equal(1, c.transform.childCount)));
        }
    }

    [Fact]
    public void StartNeedsTheFullCostOtherwiseOpensPotionsAndSavesNothing()
    {
        using (LevelWorld w = Build())
        {
            Save("user", "stamina", 4);
            Save("item", "quantity", 1, 2);
            ClickLevel(0);
            Click("Booster2");
            Click("Start");
            Scene.Frames(2);
            Assert.True(w.stPanel.activeInHierarchy);
            Assert.True(w.notice.gameObject.activeSelf);
            Assert.True(w.s.basicScene.main.activeSelf);
            Assert.Equal(4, Saved().vo.stamina);
            Assert.Equal(1, Saved().itemList[2].quantity);

            Save("user", "stamina", 5);
            Click("Start");
            Scene.Frames(2);
            Assert.Equal(0, Saved().vo.stamina);
            Assert.Equal(0, Saved().itemList[2].quantity);
            Assert.True(w.s.basicScene.mission.activeSelf);
            Assert.Equal(1.05f, SingleTon<MovementsForm>.Instance.AttackRatio);
        }
    }

    [Fact]
    public void BoosterToggledOffComesBackQuitKeepsStockAndShortGoldBuysNothing()
    {
        using (LevelWorld w = Build())
        {
            Save("item", "quantity", 2, 1);
            ClickLevel(0);
            Click("Booster1");
            Assert.Equal(1, SingleTon<MovementsForm>.Instance.ExtraElimLength);
            Assert.False(w.notice.count[1].activeSelf);
            Click("Booster1");
            Assert.Equal(0, SingleTon<MovementsForm>.Instance.ExtraElimLength);
            Assert.True(w.notice.count[1].activeSelf);
            Click("Booster1");
            Click("NoticeQuit");
            Assert.False(w.notice.gameObject.activeSelf);
            Assert.Equal(2, Saved().itemList[1].quantity);
            // Opening again drops the boost left on; the price shows red when gold is short.
            Save("user", "gold", 899);
            ClickLevel(0);
            Assert.Equal(0, SingleTon<MovementsForm>.Instance.ExtraElimLength);
            Click("Booster0");
            Click("BuyBoosterOk0");
            Assert.True(w.goldNotice.activeSelf);
            Assert.Equal(899, Saved().vo.money);
            Assert.Equal(0, Saved().itemList[0].quantity);
            Assert.Equal(Color.red, w.notice.price[0].color);
        }
    }

    [Fact]
    public void OnlyLayerEightButtonsCountAndIdsPastTheLevelTableShowTheWaitingPanel()
    {
        using (LevelWorld w = Build())
        {
            GameObject rock = new GameObject("7");
            rock.AddComponent<Collider>().size = new Vector3(100, 100, 1);
            rock.transform.localPosition = new Vector3(0, 300, 0);
            Tap(0, 300);
            Assert.False(w.notice.gameObject.activeSelf);
            Assert.False(w.s.mainControl.waittingPanel.activeSelf);

            rock.layer = 8;
            Tap(0, 300);
            Assert.False(w.notice.gameObject.activeSelf);
            Assert.True(w.s.mainControl.waittingPanel.activeSelf);
            w.s.mainControl.CloseWaitting();
            Assert.False(w.s.mainControl.waittingPanel.activeSelf);
        }
    }

    [Fact]
    public void TutorialLevelThreeGrantsOneOfEachBoosterOnlyWhileTheGuideRunsAndStockIsEmpty()
    {
        using (LevelWorld w = Build())
        {
            Mission1 m1 = Scene.Add<Mission1>("Mission1");
            m1.mainLevelNotice = w.notice.gameObject;
            m1.LoadMission(2);
            Assert.Equal(0, Saved().itemList[1].quantity);
            Click("NoticeQuit");

            Utils.SetBool(GuideManager.GUIDE_ISFINISH, false);
            Save("item", "quantity", 2, 0);
            m1.LoadMission(2);
            Assert.Equal(0, Saved().itemList[1].quantity);
            Click("NoticeQuit");

            Save("item", "quantity", 0, 0);
            m1.LoadMission(2);
            for (int i = 0; i < 3; i++) Assert.Equal(1, Saved().itemList[i].quantity);
            Click("Booster2");
            Click("Start");
            Scene.Frames(20);
            Assert.Equal(2, w.mc.currentLevel);
            Assert.Equal(30 - 6, Saved().vo.stamina);
            Assert.Equal(0, Saved().itemList[2].quantity);
        }
    }
}
