using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static LevelWorld;

/// <summary>Job 10: victory, defeat, continue, pause and level up, driven as BossManager would.</summary>
public class MissionResultTests
{
    [Fact]
    public void VictorySavesGoldWithLeftMoveBonusExpAndUnlockThenQuitReturnsToTheMap()
    {
        using (LevelWorld w = Build())
        {
            w.Play(0);
            w.boss.chances = 3;
            w.mc.Vectory();
            Click("VQuit");
            Assert.True(w.mc.VectoryPanel.activeSelf);
            Scene.Frames(100);
            Assert.Equal("x115", w.mc.rewardGoldText.text);
            Assert.Equal("x20", w.mc.rewardExpText.text);
            Assert.Equal(0, w.boss.chances);
            UserData saved = Saved().vo;
            Assert.Equal(1000 + 100 + 3 * 5, saved.money);
            Assert.Equal(20, saved.currentEXP);
            Assert.Equal(2, saved.missionID);
            Assert.False(w.s.mainData.locks[1].activeSelf);

            // A charged skill slot is reset when the mission screen closes (BossManager.OnDisable).
            w.boss.skills[0].GetComponent<UnityEngine.UI.Button>().enabled = true;
            w.boss.skills[0].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
            Click("VQuit");
            Scene.Frames(2);
            Assert.True(w.s.basicScene.main.activeSelf);
            Assert.False(w.s.basicScene.mission.activeSelf);
            Assert.Equal("1115", w.s.mainControl.goldText.text);
            Assert.False(w.boss.skills[0].GetComponent<UnityEngine.UI.Button>().enabled);
            Assert.Equal(1f, w.boss.skills[0].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount);
        }
    }

    [Fact]
    public void ExpPastThePlayerTableNeedGivesOneLevelUpAndCarriesTheRest()
    {
        using (LevelWorld w = Build())
        {
            Save("user", "currentEXP", 75);
            w.Play(0);
            w.mc.Vectory();
            Scene.Frames(100);
            Assert.True(w.mc.levelUpPanel.activeSelf);
            Assert.Equal("1-->2", LevelUpPanel.Instance.levelText.text);
            Assert.Equal("30-->32", LevelUpPanel.Instance.stText.text);
            UserData saved = Saved().vo;
            Assert.Equal(2, saved.level);
            Assert.Equal(75 + 20 - 30, saved.currentEXP);
            Assert.Equal("2", w.s.mainData.levelText.text);
            Tap(0, 1000);
            Assert.False(w.mc.levelUpPanel.activeSelf);
        }
    }

    [Fact]
    public void ReplayUnlocksNothingNextPaysTheNextLevelAndTheLastLevelHasNoNext()
    {
        using (LevelWorld w = Build())
        {
            Save("user", "missionID", 6);
            w.Play(4);
            w.mc.Vectory();
            Scene.Frames(100);
            Assert.Equal(6, Saved().vo.missionID);
            Assert.True(w.mc.nextLevelButton.activeSelf);

            Click("VNext");
            Assert.Equal("6", w.notice.missionText.text);
            Click("Start");
            Scene.Frames(20);
            Assert.Equal(30 - 8 - 8, Saved().vo.stamina);
            Assert.Equal(5, w.mc.currentLevel);
            Assert.Equal(25, w.boss.chances);
            Assert.False(w.mc.VectoryPanel.activeSelf);

            w.mc.Vectory();
            Scene.Frames(100);
            Assert.False(w.mc.nextLevelButton.activeSelf);
            Assert.Equal(6, Saved().vo.missionID);
        }
    }

    [Fact]
    public void GivingUpGivesLossRewardsAndRestartPaysTheLevelAgain()
    {
        using (LevelWorld w = Build())
        {
            w.Play(0);
            w.boss.chances = 0;
            w.boss.Invoke("Wait", 0);
            Scene.Frames(1);
            Assert.True(Shown("Continue"));
            Assert.Equal("1000", w.mc.continuePanel.GetComponent<ContinuePanel>().gold.text);
            Click("Abandon");
            Assert.True(Shown("Defeat"));
            Scene.Frames(100);
            Assert.Equal("x20", w.mc.defeatedGoldText.text);
            UserData saved = Saved().vo;
            Assert.Equal(1020, saved.money);
            Assert.Equal(5, saved.currentEXP);
            Assert.Equal(25, saved.stamina);

            Click("DRestart");
            Assert.Equal("1", w.notice.missionText.text);
            Click("Start");
            Scene.Frames(20);
            Assert.Equal(20, Saved().vo.stamina);
            Assert.False(Shown("Defeat"));
            Assert.Equal(15, w.boss.chances);

            w.mc.Defeated();
            Scene.Frames(100);
            Click("DQuit");
            Scene.Frames(2);
            Assert.True(w.s.basicScene.main.activeSelf);
            Assert.True(w.boss.boss.activeSelf);
        }
    }

    [Fact]
    public void ContinueCostsFiveHundredGoldForFiveMovesOnlyOnce()
    {
        using (LevelWorld w = Build())
        {
            w.Play(0);
            Save("user", "gold", 499);
            w.boss.chances = 0;
            w.boss.Invoke("Wait", 0);
            Scene.Frames(1);
            Click("ContinueOk");
            Assert.True(w.goldNotice.activeSelf);
            Assert.True(Shown("Continue"));
            Assert.Equal(499, Saved().vo.money);

            Save("user", "gold", 500);
            Click("ContinueOk");
            Assert.False(Shown("Continue"));
            Assert.Equal(0, Saved().vo.money);
            Assert.Equal(5, w.boss.chances);

            w.boss.chances = 0;
            w.boss.Invoke("Wait", 0);
            Scene.Frames(1);
            Assert.False(Shown("Continue"));
            Assert.True(Shown("Defeat"));
        }
    }

    [Fact]
    public void PauseRefusedMidLinkAsksBeforeRestartOrLeavingAndContinueCloses()
    {
        using (LevelWorld w = Build())
        {
            w.Play(0);
            ElimMouseMoveControl.Instance.isTouching = true;
            Click("PauseButton");
            Assert.False(w.pausePanel.activeSelf);
            ElimMouseMoveControl.Instance.isTouching = false;
            Click("PauseButton");
            Assert.True(w.pausePanel.activeSelf);
            Click("PauseContinue");
            Assert.False(w.pausePanel.activeSelf);

            Click("PauseButton");
            Click("PauseRestart");
            Click("SureNo");
            Assert.False(Shown("MakeSure"));
            Assert.False(w.notice.gameObject.activeSelf);
            Click("PauseRestart");
            Click("SureYes");
            Assert.True(w.notice.gameObject.activeInHierarchy);
            Assert.Equal(1, w.notice.type);
            Click("NoticeQuit");

            Click("PauseHome");
            Click("SureYes");
            Assert.False(w.pausePanel.activeSelf);
            Scene.Frames(2);
            Assert.True(w.s.basicScene.main.activeSelf);
        }
    }

    [Fact]
    public void NoChainOfThreeLeftOnTheBoardIsADefeatAndFireTilesDoNotCount()
    {
        using (LevelWorld w = Build())
        {
            w.Play(0);
            var grids = GridManager.Instance.grids;
            for (int i = 0; i < 7; i++)
                for (int j = i == 0 ? 3 : 0; j < 7; j++) Object.DestroyImmediate(grids[i][j].transform.GetChild(0).gameObject);
            w.boss.FireDefeated();
            Assert.False(Shown("Defeat"));
            grids[0][2].transform.GetChild(0).name = "fire(Clone)";
            w.boss.FireDefeated();
            Assert.True(Shown("Defeat"));
        }
    }
}
