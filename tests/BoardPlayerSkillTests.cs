using System.Linq;
using UnityEngine;
using Xunit;
using static MissionHelp;

/// <summary>Player skills (BossManager.UseSkill, PlayerSkillManager, MissionPanelCon).</summary>
public class BoardPlayerSkillTests
{
    [Fact]
    public void ChargedBlobBlastIsClickedThenTheTappedBlockIsBlastedAndTheSkillHitsTheBoss()
    {
        Map();
        Save("user", "skillID", "1");
        Play(1);
        Paint("0011");
        Drag(0, 0, 0, 1, 0, 2, 0, 3);
        Wait(1);
        Assert.Equal(0f, Fill(0));
        // Not while a finger is on the board.
        Input.MouseDown(Cell(5, 5).transform.position);
        Scene.Frames(1);
        Click(Game.bossManager.skills[0].name);
        Assert.Equal(0f, Fill(0));
        Input.MouseUp(Cell(5, 5).transform.position);
        Scene.Frames(1);
        Click(Game.bossManager.skills[0].name);
        Assert.True(Shown("SkillShade"));
        Assert.Equal(1, Game.elimControl.skillType);
        Assert.Equal(1f, Fill(0));
        Assert.Empty(Game.bossManager.finishedIndex);
        GameObject hit = Tile(3, 3), other = Tile(3, 4);
        Click("Row4/Column4");
        Assert.True(hit == null);
        Wait(2);
        Assert.Equal(0, Game.elimControl.skillType);
        Assert.NotNull(Tile(3, 3));
        Assert.Equal(other, Tile(3, 4));
        Assert.False(Shown("ShadeTop"));
        // 40 from the chain, skill 1's 80; a skill spends no move.
        Assert.Equal(120, Hp);
        Assert.Equal(14, Game.bossManager.chances);
        // The click let the mouse go where it pressed, though the tap took its tile.
        Click("Pause");
        Assert.True(Shown("PausePanel"));
        NoThrow();
    }

    [Fact]
    public void HoldingAnUnchargedSkillShowsItsLinksDoneSoFarAndAClickDoesNothing()
    {
        Map();
        Save("user", "skillID", "2");
        Play(1);
        Paint("123");
        Drag(0, 0, 0, 1, 0, 2);
        Wait(1);
        // Skill 2 is "12345": 3 of 5 linked.
        Assert.Equal(0.4f, Fill(0), 3);
        Click(Game.bossManager.skills[0].name);
        Assert.False(Game.bossManager.showLinkPanel.activeSelf);
        Assert.False(Shown("SkillShade"));
        string slot = Game.bossManager.skills[0].name;
        Type("press " + slot);
        Wait(0.3f);
        Assert.True(Game.bossManager.showLinkPanel.activeSelf);
        Assert.Equal(new[] { true, true, true, true, true, false }, Game.bossManager.movements.Select(m => m.gameObject.activeSelf));
        Assert.Equal(Game.bossManager.clips.Skip(1), Game.bossManager.movements.Take(5).Select(m => m.sprite));
        Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0.5f }, Game.bossManager.movements.Take(5).Select(m => m.color.a));
        Assert.Equal(770, Game.bossManager.showLinkPanel.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta.x);
        Type("release " + slot);
        Wait(0.5f);
        Assert.False(Game.bossManager.showLinkPanel.activeSelf);
        Assert.Equal(0.4f, Fill(0), 3);
    }

    [Fact]
    public void MultiPointBlastAtACornerClearsOnlyNeighboursOnTheBoardAndRandomBlastClearsFive()
    {
        // Slot 0: skill 2 (multi-point), slot 1: skill 0 (random blast of 5). Level 3's first boss
        // is not the last, so the board effect always runs.
        Map();
        Save("user", "skillID", "2,0");
        Play(3);
        Paint("12345");
        Drag(0, 0, 0, 1, 0, 2, 0, 3, 0, 4);
        Wait(2.5f);
        Click(Game.bossManager.skills[0].name);
        Assert.Equal(2, Game.elimControl.skillType);
        GameObject[] before = Snapshot();
        TapCell(0, 6);
        Wait(1);
        Assert.Equal(new[] { 5, 6, 12, 13 }, Enumerable.Range(0, 49).Where(k => before[k] == null));
        Assert.Equal(49, Snapshot().Count(t => t != null));
        Assert.Equal(0, Game.elimControl.skillType);
        // The skill's 100 beats the first boss (150); the second comes, the board held while it enters.
        Wait(5);
        Assert.Equal(1, Game.bossManager.j);
        Assert.Equal(0, Hp);
        Paint("......................2323");
        Drag(3, 1, 3, 2, 3, 3, 3, 4);
        Wait(2.5f);
        before = Snapshot();
        Click(Game.bossManager.skills[1].name);
        Scene.Frames(1);
        Assert.Equal(5, before.Count(t => t == null));
        Wait(1);
        Assert.Equal(49, Snapshot().Count(t => t != null));
        Assert.Equal(0, Game.elimControl.skillType);
        NoThrow();
    }

    [Fact]
    public void ColourBlastClearsSixOfItsColourAndExchangeRefillsAllOfItsColourWithOneColour()
    {
        // Slot 0: skill 4 (exchange 6 red), slot 1: skill 3 (blast 6 blue).
        Map();
        Save("user", "skillID", "4,3");
        Play(3);
        Paint("001122");
        Drag(0, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5);
        Wait(2.5f);
        string reds = "2222122221222212222122222222222222222222222222222";
        Paint(reds);
        GameObject[] before = Snapshot();
        Click(Game.bossManager.skills[0].name);
        Wait(1);
        var changed = Enumerable.Range(0, 49).Where(k => before[k] == null).ToList();
        Assert.Equal(Enumerable.Range(0, 49).Where(k => reds[k] == '1'), changed);
        Assert.Single(changed.Select(k => Tile(k / 7, k % 7).name).Distinct());
        // The first boss (150) falls to the exchange's 150; against the second the blast still runs.
        Wait(5);
        Paint("......................5432");
        Drag(3, 1, 3, 2, 3, 3, 3, 4);
        Wait(2.5f);
        string blues = "1111111111111100000000111111111111111111111111111";
        Paint(blues);
        before = Snapshot();
        Click(Game.bossManager.skills[1].name);
        Scene.Frames(1);
        Assert.Equal(6, before.Count(t => t == null));
        Assert.All(Enumerable.Range(0, 49).Where(k => before[k] == null), k => Assert.Equal('0', blues[k]));
        Wait(1);
        Assert.Equal(49, Snapshot().Count(t => t != null));
    }

    [Fact]
    public void AChainChargingAnotherSkillAfterOneIsUsedCountsAsAnyChain()
    {
        // Skill 0 "2323" is used, then skill 3 "5432" is charged by a chain shorter than the links before it.
        Map("skillID=0,3");
        Play(3);
        Paint("23230");
        Drag(0, 0, 0, 1, 0, 2, 0, 3, 0, 4);
        Wait(2.5f);
        Click(Game.bossManager.skills[0].name);
        Wait(2);
        // With "0" carried over, a step back onto an iced block goes on with the drag.
        Type("Q");
        int iced = Cells(300, 400)[0];
        int[] path = Triples().First(t => Enumerable.Range(0, 3).Any(m => t[2 * m] * 7 + t[2 * m + 1] == iced));
        int neighbour = path[2] * 7 + path[3] == iced ? path[0] * 7 + path[1] : path[2] * 7 + path[3];
        Drag(iced / 7, iced % 7, neighbour / 7, neighbour % 7, iced / 7, iced % 7);
        // A row without ice or a rope across it.
        int row = new[] { 0, 2, 3, 4, 5, 6 }.First(i => Cells(300, 400).All(k => k / 7 != i));
        Paint(new string('.', 7 * row) + "5432");
        int hp = Hp, moves = Game.bossManager.chances;
        Drag(row, 0, row, 1, row, 2, row, 3);
        Assert.Null(Tile(row, 0));
        Assert.Equal(hp + 40, Hp);
        Assert.Equal(moves - 1, Game.bossManager.chances);
        Wait(1);
        Assert.Equal(0f, Fill(1));
        NoThrow();
    }

    [Fact]
    public void ASkillsHitLeavingThreeBlocksThatLinkOnlyAsAVIsNoDefeat()
    {
        Map("skillID=1");
        Play(1);
        Paint("0011");
        Drag(0, 0, 0, 1, 0, 2, 0, 3);
        Wait(1);
        Click(Game.bossManager.skills[0].name);
        // Before the skill hits, only (5,1) is left with (6,0) and (6,2) below it on both sides.
        for (int k = 0; k < 49; k++) if (k != 36 && k != 42 && k != 44 && Tile(k / 7, k % 7) != null) Object.DestroyImmediate(Tile(k / 7, k % 7));
        Wait(2);
        Assert.False(Shown("DefeatPanel"));
        Assert.Equal(120, Hp);
    }
}
