/*
 * Checks the level notice opened from a level button: the numbers it shows, and buying and
 * toggling boosters. It also covers starting, which charges stamina, spends the selected boosters
 * and switches to the mission state with the board filled. Helpers from MissionHelp open the map
 * and levels, press buttons by name, and write or re-read saved columns. As the reads show, Save
 * with item, quantity, v, i puts v on item i.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Yishimu;
using static MissionHelp;

/// <summary>Level select, the level notice, boosters, and starting a level for stamina.</summary>
public class LevelNoticeTests
{
    [Fact]
    public void LevelButtonOpensNoticeBoosterIsBoughtAndUsedAndStartPaysStaminaIntoTheMission()
    {
        GameScene s = Map();
        // missionID 4 opens level index 3, shown as level 4 with a stamina cost of 6.
        Save("user", "missionID", 4);
        Level(3);
        Assert.True(s.levelNotice.activeInHierarchy);
        Assert.Equal("4", s.levelNoticeControl.missionText.text);
        Assert.Equal("-6", s.levelNoticeControl.stText.text);
        Assert.Equal("2", s.levelNoticeControl.bossText.text);

        Click("Booster0");
        // Buying booster 0 leaves 100 gold and a stock of 3; pressing it again selects it, adding
        // 3 extra steps.
        Click("BuyBoosterOk0");
        Assert.Equal(100, Saved().vo.money);
        Assert.Equal(3, Saved().itemList[0].quantity);
        Assert.False(Shown("BuyBoosterOk0"));
        Click("Booster0");
        Assert.True(Shown("Check0"));
        Assert.Equal(3, SingleTon<MovementsForm>.Instance.ExtraStepNumber);

        Click("Start");
        Scene.Frames(30);
        Assert.Equal(30 - 6, Saved().vo.stamina);
        Assert.Equal(2, Saved().itemList[0].quantity);
        Assert.False(s.levelNotice.activeSelf);
        Assert.False(s.basicScene.main.activeSelf);
        Assert.True(s.basicScene.mission.activeSelf);
        Assert.Equal(BaseState.stateId.mission, SingleTon<BaseState>.Instance.StateId);
        Assert.Equal(3, s.missionControl.currentLevel);
        Assert.Equal("第4关", s.missionControl.MissionlevelText.text);
        // Chances are the level's 20 plus the 3 extra steps, which are then cleared.
        Assert.Equal(20 + 3, s.bossManager.chances);
        Assert.Equal(0, SingleTon<MovementsForm>.Instance.ExtraStepNumber);
        // The board is laid out and filled, and the interlude closed.
        Assert.False(s.basicScene.interlude.activeSelf);
        Assert.All(s.gridManager.grids, row => Assert.All(row, c => Assert.Equal(1, c.transform.childCount)));
        NoThrow();
    }

    [Fact]
    public void StartNeedsTheFullCostOtherwiseOpensPotionsAndSavesNothing()
    {
        GameScene s = Map();
        // Level 0 costs 5 stamina, as the second start shows, so 4 is refused: the potion panel
        // opens and neither stamina nor booster 2 is spent.
        Save("user", "stamina", 4);
        Save("item", "quantity", 1, 2);
        Level(0);
        Click("Booster2");
        Click("Start");
        Scene.Frames(2);
        Assert.True(s.stPanel.activeInHierarchy);
        Assert.True(s.levelNotice.activeSelf);
        Assert.True(s.basicScene.main.activeSelf);
        Assert.Equal(4, Saved().vo.stamina);
        Assert.Equal(1, Saved().itemList[2].quantity);

        Save("user", "stamina", 5);
        Click("Start");
        Scene.Frames(2);
        Assert.Equal(0, Saved().vo.stamina);
        Assert.Equal(0, Saved().itemList[2].quantity);
        Assert.True(s.basicScene.mission.activeSelf);
        // Spending booster 2 set the attack ratio to 1.05.
        Assert.Equal(1.05f, SingleTon<MovementsForm>.Instance.AttackRatio);
    }

    [Fact]
    public void BoosterToggledOffComesBackQuitKeepsStockAndShortGoldBuysNothing()
    {
        GameScene s = Map();
        Save("item", "quantity", 2, 1);
        Level(0);
        Click("Booster1");
        // Booster 1 toggles one extra elimination length and hides its count badge while on.
        Assert.Equal(1, SingleTon<MovementsForm>.Instance.ExtraElimLength);
        Assert.False(s.levelNoticeControl.count[1].activeSelf);
        Click("Booster1");
        Assert.Equal(0, SingleTon<MovementsForm>.Instance.ExtraElimLength);
        Assert.True(s.levelNoticeControl.count[1].activeSelf);
        Click("Booster1");
        // It is left on when the notice is quit, yet the stock stays at 2.
        Click("NoticeQuit");
        Assert.False(s.levelNotice.activeSelf);
        Assert.Equal(2, Saved().itemList[1].quantity);
        // Opening again drops the boost left on; the price shows red when gold is short.
        Save("user", "gold", 899);
        Level(0);
        Assert.Equal(0, SingleTon<MovementsForm>.Instance.ExtraElimLength);
        Click("Booster0");
        Click("BuyBoosterOk0");
        Assert.True(s.goldNotice.activeSelf);
        Assert.Equal(899, Saved().vo.money);
        Assert.Equal(0, Saved().itemList[0].quantity);
        // 899 gold is short of booster 0's price, so the gold notice shows, nothing is bought and
        // the price turns red.
        Assert.Equal(Color.red, s.levelNoticeControl.price[0].color);
        Click("BuyBoosterClose0");
        Assert.False(Shown("BuyBooster0"));
    }

    [Fact]
    public void ALockedLevelsLockTakesThePressUntilTheLevelBeforeItIsWon()
    {
        // missionID 3 leaves level index 3 locked: pressing its button opens no notice.
        GameScene s = Map("missionID=3");
        Type("3\nwait 0.6");
        Assert.False(s.levelNotice.activeSelf);
        // Level 3's boss, all but beaten by earlier chains, falls to one more.
        Play(2);
        Hp = 199;
        Drag(Triples().First());
        // After the win, quitting the victory screen and pressing 3 again opens its notice as
        // level 4.
        Type("wait 5\nVictoryQuit\nwait 0.5\n3\nwait 0.6");
        Assert.True(s.levelNotice.activeSelf);
        Assert.Equal("4", s.levelNoticeControl.missionText.text);
    }
}
