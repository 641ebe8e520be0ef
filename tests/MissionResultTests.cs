using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;
using static MissionHelp;

/// <summary>Victory, defeat, continue, pause and level up, played from the map.</summary>
public class MissionResultTests
{
    /// <summary>Beats level 1's boss (100) with two chains of six, the first holding skill 1's links, and lets the rewards count.</summary>
    static void WinFirstLevel()
    {
        Paint("00111100000000");
        Drag(0, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5);
        Wait(2.5f);
        Drag(1, 0, 1, 1, 1, 2, 1, 3, 1, 4, 1, 5);
        Wait(1.7f);
    }

    /// <summary>Spends all moves but one as earlier chains would have, then a chain of three that leaves the boss standing.</summary>
    static void LastMoveFails()
    {
        Game.bossManager.chances = 1;
        Paint("000");
        Drag(0, 0, 0, 1, 0, 2);
        Wait(0.6f);
    }

    [Fact]
    public void FirstClearSavesGoldWithLeftMoveBonusExpUnlockAndStaminaBackThenQuitReturnsToTheMap()
    {
        GameScene s = Map();
        Save("user", "skillID", "1");
        Play(0);
        WinFirstLevel();
        Assert.True(s.missionControl.VectoryPanel.activeSelf);
        Assert.Equal(0f, Fill(0));
        // The fallen boss's cover stays over the board: a chain after the win is not linked, so the rewards come once.
        Paint("000");
        Drag(0, 0, 0, 1, 0, 2);
        // The buttons wait for the rewards.
        Click("VictoryQuit");
        Assert.True(s.missionControl.VectoryPanel.activeSelf);
        Wait(5);
        Assert.Equal("x165", s.missionControl.rewardGoldText.text);
        Assert.Equal("x20", s.missionControl.rewardExpText.text);
        Assert.Equal(0, s.bossManager.chances);
        UserData saved = Saved().vo;
        Assert.Equal(1000 + 100 + 13 * 5, saved.money);
        Assert.Equal(20, saved.currentEXP);
        Assert.Equal(2, saved.missionID);
        // The furthest level cleared for the first time gives its stamina back.
        Assert.Equal(30, saved.stamina);
        Assert.False(s.mainData.locks[1].activeSelf);

        Click("VictoryQuit");
        Scene.Frames(2);
        Assert.True(s.basicScene.main.activeSelf);
        Assert.False(s.basicScene.mission.activeSelf);
        Assert.Equal("1165", s.mainControl.goldText.text);
        // A charged skill slot is reset when the mission screen closes (BossManager.OnDisable).
        Assert.Equal(1f, Fill(0));
        NoThrow();
    }

    [Fact]
    public void ExpPastThePlayerTableNeedGivesOneLevelUpAndCarriesTheRest()
    {
        GameScene s = Map();
        Save("user", "currentEXP", 75);
        Play(0);
        WinFirstLevel();
        Wait(5);
        Assert.True(s.missionControl.levelUpPanel.activeSelf);
        Assert.Equal("1-->2", LevelUpPanel.Instance.levelText.text);
        Assert.Equal("30-->32", LevelUpPanel.Instance.stText.text);
        UserData saved = Saved().vo;
        Assert.Equal(2, saved.level);
        Assert.Equal(75 + 20 - 30, saved.currentEXP);
        Assert.Equal("2", s.mainData.levelText.text);
        Tap(0, 1000);
        Assert.False(s.missionControl.levelUpPanel.activeSelf);

        // At the table's last level, enough experience levels no further.
        Click("VictoryQuit");
        Save("user", "level", 11);
        Save("user", "currentEXP", 999990);
        Play(0);
        WinFirstLevel();
        Wait(5);
        Assert.Equal(11, Saved().vo.level);
        NoThrow();
    }

    [Fact]
    public void ReplayUnlocksNothingNextPaysTheNextLevelAndTheLastLevelHasNoNext()
    {
        GameScene s = Map();
        Save("user", "missionID", 3);
        Play(0);
        WinFirstLevel();
        Wait(5);
        Assert.Equal(3, Saved().vo.missionID);
        Assert.Equal(25, Saved().vo.stamina);
        Assert.True(s.missionControl.nextLevelButton.activeSelf);

        // The notice opened over the victory holds its buttons until it is left.
        Click("VictoryNext");
        Assert.Equal("2", s.levelNoticeControl.missionText.text);
        Click("VictoryQuit");
        Assert.True(s.missionControl.VectoryPanel.activeSelf);
        Click("NoticeQuit");
        Click("VictoryNext");
        Click("Start");
        Scene.Frames(30);
        Assert.Equal(30 - 5 - 5, Saved().vo.stamina);
        Assert.Equal(1, s.missionControl.currentLevel);
        Assert.Equal(15, s.bossManager.chances);
        Assert.False(s.missionControl.VectoryPanel.activeSelf);

        Click("Pause");
        Click("PauseHome");
        Click("PauseSure");
        Scene.Frames(2);
        Play(5);
        // As BossManager ends the last level when its last boss falls.
        s.missionControl.Vectory();
        Assert.False(s.missionControl.nextLevelButton.activeSelf);
    }

    [Fact]
    public void AChainWhileTheBossChangesIsNotTakenSoTheLastBossHasToBeFought()
    {
        // A level 9 player links 10: 100 then 50 beat level 4's first boss (150); the next chain comes as the boss changes.
        GameScene s = Map("level=9");
        Play(3);
        Paint(new string('0', 49));
        Drag(0, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 1, 6, 1, 5, 1, 4);
        Wait(2.5f);
        Paint(new string('0', 49));
        Drag(6, 0, 6, 1, 6, 2, 6, 3, 6, 4);
        Wait(0.5f);
        Paint(new string('0', 49));
        Drag(5, 0, 5, 1, 5, 2);
        Wait(5);
        Assert.False(s.missionControl.VectoryPanel.activeSelf);
        Assert.Equal("0 /200", s.bossManager.bossHP.text);
        NoThrow();
    }

    [Fact]
    public void OutOfMovesOffersContinueGivingUpGivesLossRewardsUnlocksNothingAndRestartPaysAgain()
    {
        GameScene s = Map();
        Play(0);
        LastMoveFails();
        Assert.True(Shown("ContinuePanel"));
        Assert.Equal("1000", s.missionControl.continuePanel.GetComponent<ContinuePanel>().gold.text);
        Click("Abandon");
        Assert.True(Shown("DefeatPanel"));
        Wait(5);
        Assert.Equal("x20", s.missionControl.defeatedGoldText.text);
        UserData saved = Saved().vo;
        Assert.Equal(1020, saved.money);
        Assert.Equal(5, saved.currentEXP);
        Assert.Equal(25, saved.stamina);
        Assert.Equal(1, saved.missionID);

        Click("DefeatRestart");
        Assert.Equal("1", s.levelNoticeControl.missionText.text);
        // Played again as a level whose loss gives no experience, one point short of a level up.
        Yishimu.SingleTon<JsonDataManager>.Instance.levelData[0].defeatedExp = 0;
        Save("user", "currentEXP", 29);
        Click("Start");
        Scene.Frames(30);
        Assert.Equal(20, Saved().vo.stamina);
        Assert.False(Shown("DefeatPanel"));
        Assert.Equal(15, s.bossManager.chances);

        LastMoveFails();
        Click("Abandon");
        Wait(5);
        Assert.False(s.missionControl.levelUpPanel.activeSelf);
        Assert.Equal(1040, Saved().vo.money);
        Assert.Equal(29, Saved().vo.currentEXP);
        Click("DefeatQuit");
        Scene.Frames(2);
        Assert.True(s.basicScene.main.activeSelf);
        Assert.True(s.bossManager.boss.activeSelf);
        NoThrow();
    }

    [Fact]
    public void ContinueCostsFiveHundredGoldForFiveMovesOnlyOnce()
    {
        GameScene s = Map();
        Play(0);
        Save("user", "gold", 499);
        LastMoveFails();
        Assert.True(Shown("ContinuePanel"));
        // 499 is short: the gold notice, the panel stays, nothing paid.
        Click("Continue");
        Assert.True(s.goldNotice.activeSelf);
        Assert.True(Shown("ContinuePanel"));
        Assert.Equal(499, Saved().vo.money);
        Click("GoldNoticeClose");
        Save("user", "gold", 500);
        Click("Continue");
        Assert.False(Shown("ContinuePanel"));
        Assert.Equal(0, Saved().vo.money);
        Assert.Equal(5, s.bossManager.chances);

        LastMoveFails();
        Assert.False(Shown("ContinuePanel"));
        Assert.True(Shown("DefeatPanel"));
    }

    [Fact]
    public void PauseRefusedMidLinkAsksBeforeRestartOrLeavingAndContinueCloses()
    {
        GameScene s = Map();
        Play(0);
        Input.MouseDown(Cell(3, 3).transform.position);
        Scene.Frames(1);
        Click("Pause");
        Assert.False(Shown("PausePanel"));
        Input.MouseUp(Cell(3, 3).transform.position);
        Scene.Frames(1);
        Click("Pause");
        Assert.True(Shown("PausePanel"));
        Click("PauseContinue");
        Assert.False(Shown("PausePanel"));

        Click("Pause");
        Click("PauseRestart");
        Click("PauseNo");
        Assert.False(Shown("MakeSure"));
        Assert.False(s.levelNotice.activeSelf);
        Click("PauseRestart");
        Click("PauseSure");
        Assert.True(s.levelNotice.activeInHierarchy);
        Assert.Equal(1, s.levelNoticeControl.type);
        Click("NoticeQuit");

        Click("PauseHome");
        Click("PauseSure");
        Assert.False(Shown("PausePanel"));
        Scene.Frames(2);
        Assert.True(s.basicScene.main.activeSelf);
    }

    [Fact]
    public void NoChainOfThreeLeftOnTheBoardIsADefeatAndFireTilesDoNotCount()
    {
        GameScene s = Map();
        Play(0);
        for (int i = 0; i < 7; i++)
            for (int j = i == 0 ? 3 : 0; j < 7; j++) Object.DestroyImmediate(Tile(i, j));
        s.bossManager.FireDefeated();
        Assert.False(Shown("DefeatPanel"));
        Tile(0, 2).name = "fire(Clone)";
        s.bossManager.FireDefeated();
        Assert.True(Shown("DefeatPanel"));
    }
}
