using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 7: linking tiles by a mouse drag, damaging the boss, skills charging (ElimMouseMoveControl, BossManager).</summary>
public class BoardLinkTests
{
    [Fact]
    public void DragOverFourTilesRemovesThemDamagesBossSpendsMoveChargesMatchingSkillAndRefills()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build("0,1,2,3");
        b.Start(0);
        Assert.Equal("0 /100", b.boss.bossHP.text);
        b.Paint("0011222");
        b.Drag(0, 0, 0, 1, 0, 2, 0, 3);
        for (int j = 0; j < 4; j++) Assert.Null(b.Tile(0, j));
        Assert.Equal(14, b.boss.chances);
        b.Wait(2.5f);
        // 4 tiles of 10: the bar counts damage up to the boss's blood.
        Assert.Equal("40/100", b.boss.bossHP.text);
        Assert.Equal(0.4f, b.boss.bgSlider.value, 3);
        // Blue blue red red is skill 1's pattern ("0011"), in slot 1: charged; the others stay empty.
        Assert.Equal(new[] { 1f, 0f, 1f, 1f }, Enumerable.Range(0, 4).Select(b.Fill));
        Assert.Equal(new[] { 1 }, b.boss.finishedIndex);
        for (int j = 0; j < 7; j++) Assert.Contains(b.Tile(0, j).name, COLOR_DEFINE.Color);
        Assert.DoesNotContain("Exception", b.Log);
    }

    [Fact]
    public void ShortChainsAreCancelledStepsGoOnlyToFreeNeighboursAndChainsStopAtTheLengthLimit()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build();
        b.Start(0);
        b.Paint(new string('0', 49));
        GameObject a = b.Tile(0, 0), c = b.Tile(4, 1), last = b.Tile(6, 6);
        b.Drag(0, 0, 0, 1);
        Assert.Equal(a, b.Tile(0, 0));
        Assert.Equal(b.elim.colorLump[0], a.GetComponent<Image>().sprite);
        Assert.Equal(15, b.boss.chances);
        // Two cells away is no step; stepping back onto the tile before drops the last one.
        b.Drag(3, 0, 3, 2, 3, 1, 4, 1, 3, 1, 3, 2);
        Assert.Equal(c, b.Tile(4, 1));
        Assert.Null(b.Tile(3, 0));
        Assert.Null(b.Tile(3, 1));
        Assert.Null(b.Tile(3, 2));
        // A level 1 player links at most 6 (Player table distance).
        b.Drag(6, 0, 6, 1, 6, 2, 6, 3, 6, 4, 6, 5, 6, 6);
        Assert.Equal(last, b.Tile(6, 6));
        Assert.Null(b.Tile(6, 5));
        Assert.Equal(13, b.boss.chances);
        Assert.Equal(90, b.Hp);
    }

    [Fact]
    public void RopesBlockExactlyTheStepsTheyAreDrawnAcross()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build();
        b.Start(3);
        b.Paint(new string('0', 49));
        // Code 5 at (1,1) draws a rope to its right, code 6 at (1,5) one below it.
        Assert.Contains(11, b.Ropes());
        Assert.Contains(85, b.Ropes());
        GameObject right = b.Tile(1, 2), below = b.Tile(2, 5);
        b.Drag(1, 1, 1, 2, 1, 3);
        Assert.Equal(right, b.Tile(1, 2));
        Assert.NotNull(b.Tile(1, 1));
        b.Drag(1, 5, 2, 5, 3, 5);
        Assert.Equal(below, b.Tile(2, 5));
        Assert.Equal(20, b.boss.chances);
        // Along the other axis the same cells link.
        b.Drag(1, 1, 2, 1, 3, 1);
        Assert.Null(b.Tile(1, 1));
        b.Drag(1, 4, 1, 5, 1, 6);
        Assert.Null(b.Tile(1, 5));
        Assert.Equal(18, b.boss.chances);
    }

    [Fact]
    public void SkillsChargeAcrossChainsAndAShortSkillInAChainAddsItsDamage()
    {
        Scene.Fresh();
        // Slot 0: skill 1 "0011"; slot 1: skill 5 "345", short enough to add 30 damage to a chain holding it.
        BoardScene b = BoardScene.Build("1,5");
        b.Start(1);
        b.Paint("000....111....345");
        b.Drag(0, 0, 0, 1, 0, 2);
        b.Wait(1);
        Assert.Equal(0.5f, b.Fill(0), 3);
        Assert.Empty(b.boss.finishedIndex);
        b.Drag(1, 0, 1, 1, 1, 2);
        b.Wait(1);
        Assert.Equal(0f, b.Fill(0));
        Assert.Contains(0, b.boss.finishedIndex);
        Assert.Equal(60, b.Hp);
        b.Drag(2, 0, 2, 1, 2, 2);
        Assert.Equal(120, b.Hp);
    }
}
