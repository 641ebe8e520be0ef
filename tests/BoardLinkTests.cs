using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MissionHelp;

/// <summary>Linking tiles by a mouse drag, damaging the boss, skills charging (ElimMouseMoveControl, BossManager).</summary>
public class BoardLinkTests
{
    [Fact]
    public void DragOverFourTilesRemovesThemDamagesBossSpendsMoveChargesMatchingSkillAndRefills()
    {
        Map();
        Save("user", "skillID", "0,1,2,3");
        Play(0);
        Assert.Equal("0 /100", Game.bossManager.bossHP.text);
        Click("Boss");
        Assert.Equal("无技能", Game.bossManager.tips.text);
        Click("CloseBossTips");
        Assert.False(Shown("BossTips"));
        Paint("0011222");
        Drag(0, 0, 0, 1, 0, 2, 0, 3);
        for (int j = 0; j < 4; j++) Assert.Null(Tile(0, j));
        Assert.Equal(14, Game.bossManager.chances);
        Wait(2.5f);
        // 4 tiles of 10: the bar counts damage up to the boss's blood.
        Assert.Equal("40/100", Game.bossManager.bossHP.text);
        Assert.Equal(0.4f, Game.bossManager.bgSlider.value, 3);
        // Blue blue red red is skill 1's pattern ("0011"), in slot 1: charged; the others stay empty.
        Assert.Equal(new[] { 1f, 0f, 1f, 1f }, Enumerable.Range(0, 4).Select(Fill));
        Assert.Equal(new[] { 1 }, Game.bossManager.finishedIndex);
        for (int j = 0; j < 7; j++) Assert.Contains(Tile(0, j).name, COLOR_DEFINE.Color);
        NoThrow();
    }

    [Fact]
    public void ShortChainsAreCancelledStepsGoOnlyToFreeNeighboursAndChainsStopAtTheLengthLimit()
    {
        Map();
        Play(0);
        Paint(new string('0', 49));
        GameObject first = Tile(0, 0), dropped = Tile(4, 1), last = Tile(6, 6);
        Drag(0, 0, 0, 1);
        Assert.Equal(first, Tile(0, 0));
        Assert.Equal(Game.elimControl.colorLump[0], first.GetComponent<Image>().sprite);
        Assert.Equal(15, Game.bossManager.chances);
        // Two cells away is no step; stepping back onto the tile before drops the last one.
        Drag(3, 0, 3, 2, 3, 1, 4, 1, 3, 1, 3, 2);
        Assert.Equal(dropped, Tile(4, 1));
        Assert.Null(Tile(3, 0));
        Assert.Null(Tile(3, 1));
        Assert.Null(Tile(3, 2));
        // A level 1 player links at most 6 (Player table distance).
        Drag(6, 0, 6, 1, 6, 2, 6, 3, 6, 4, 6, 5, 6, 6);
        Assert.Equal(last, Tile(6, 6));
        Assert.Null(Tile(6, 5));
        Assert.Equal(13, Game.bossManager.chances);
        Assert.Equal(90, Hp);
    }

    [Fact]
    public void RopesBlockExactlyTheStepsTheyAreDrawnAcross()
    {
        Map();
        Play(3);
        Paint(new string('0', 49));
        // Code 5 at (1,1) draws a rope to its right, code 6 at (1,5) one below it.
        Assert.Contains(11, Ropes());
        Assert.Contains(85, Ropes());
        GameObject right = Tile(1, 2), below = Tile(2, 5);
        Drag(1, 1, 1, 2, 1, 3);
        Assert.Equal(right, Tile(1, 2));
        Assert.NotNull(Tile(1, 1));
        Drag(1, 5, 2, 5, 3, 5);
        Assert.Equal(below, Tile(2, 5));
        Assert.Equal(20, Game.bossManager.chances);
        // Along the other axis the same cells link.
        Drag(1, 1, 2, 1, 3, 1);
        Assert.Null(Tile(1, 1));
        Drag(1, 4, 1, 5, 1, 6);
        Assert.Null(Tile(1, 5));
        Assert.Equal(18, Game.bossManager.chances);
    }

    [Fact]
    public void SkillsChargeAcrossChainsAndAShortSkillInAChainAddsItsDamage()
    {
        // Slot 0: skill 1 "0011"; slot 1: skill 5 "345", short enough to add 30 damage to a chain holding it.
        Map();
        Save("user", "skillID", "1,5");
        Play(1);
        Paint("000....111....345");
        Drag(0, 0, 0, 1, 0, 2);
        Wait(1);
        Assert.Equal(0.5f, Fill(0), 3);
        Assert.Empty(Game.bossManager.finishedIndex);
        Drag(1, 0, 1, 1, 1, 2);
        Wait(1);
        Assert.Equal(0f, Fill(0));
        Assert.Contains(0, Game.bossManager.finishedIndex);
        Assert.Equal(60, Hp);
        Drag(2, 0, 2, 1, 2, 2);
        Assert.Equal(120, Hp);
    }

    [Fact]
    public void ChainsReleasedHalfASecondApartAreEachRefilled()
    {
        Map();
        Play(0);
        Paint("000....111");
        Drag(0, 0, 0, 1, 0, 2);
        Wait(0.5f);
        Drag(1, 0, 1, 1, 1, 2);
        Wait(2.5f);
        Assert.Equal(49, Snapshot().Count(t => t != null));
        NoThrow();
    }

    [Fact]
    public void AnEquippedPetsAttackBonusScalesAChainsDamage()
    {
        // Pet 4 adds 5% to attacks; its bonus is set when RefreshSkillPet starts.
        Map("fightPets=4");
        Assert.NotNull(RefreshSkillPet.Instance);
        Play(0);
        Paint("000");
        Drag(0, 0, 0, 1, 0, 2);
        Assert.Equal(31, Hp);
    }
}
