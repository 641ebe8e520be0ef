using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 9: player skills (BossManager.UseSkill, PlayerSkillManager, MissionPanelCon).</summary>
public class BoardPlayerSkillTests
{
    [Fact]
    public void ChargedBlobBlastIsClickedThenTheTappedBlockIsBlastedAndTheSkillHitsTheBoss()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build("1");
        b.Start(1);
        b.Paint("0011");
        b.Drag(0, 0, 0, 1, 0, 2, 0, 3);
        b.Wait(1);
        Assert.Equal(0f, b.Fill(0));
        // Not while a finger is on the board.
        Input.MouseDown(BoardScene.Pos(5, 5));
        Scene.Frames(1);
        Engine.Click(b.boss.skills[0]);
        Assert.Equal(0f, b.Fill(0));
        Input.MouseUp(BoardScene.Pos(5, 5));
        Scene.Frames(1);
        Engine.Click(b.boss.skills[0]);
        Assert.True(b.shade.activeSelf);
        Assert.Equal(1, b.elim.skillType);
        Assert.Equal(1f, b.Fill(0));
        Assert.Empty(b.boss.finishedIndex);
        GameObject hit = b.Tile(3, 3), other = b.Tile(3, 4);
        Input.MouseDown(BoardScene.Pos(3, 3));
        Scene.Frames(1);
        Input.MouseUp(BoardScene.Pos(3, 3));
        Scene.Frames(1);
        Assert.True(hit == null);
        b.Wait(2);
        Assert.Equal(0, b.elim.skillType);
        Assert.NotNull(b.Tile(3, 3));
        Assert.Equal(other, b.Tile(3, 4));
        Assert.False(b.shade.transform.GetChild(0).gameObject.activeSelf);
        // 40 from the chain, skill 1's 80; a skill spends no move.
        Assert.Equal(120, b.Hp);
        Assert.Equal(14, b.boss.chances);
        Assert.DoesNotContain("Exception", b.Log);
    }

    [Fact]
    public void HoldingAnUnchargedSkillShowsItsLinksDoneSoFarAndAClickDoesNothing()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build("2");
        b.Start(1);
        b.Paint("123");
        b.Drag(0, 0, 0, 1, 0, 2);
        b.Wait(1);
        // Skill 2 is "12345": 3 of 5 linked.
        Assert.Equal(0.4f, b.Fill(0), 3);
        Engine.Click(b.boss.skills[0]);
        Assert.False(b.boss.showLinkPanel.activeSelf);
        Assert.False(b.shade.activeSelf);
        SkillButtonClick button = b.boss.skills[0].GetComponent<SkillButtonClick>();
        button.OnPointerDown(null);
        b.Wait(0.3f);
        Assert.True(b.boss.showLinkPanel.activeSelf);
        Assert.Equal(new[] { true, true, true, true, true, false }, b.boss.movements.Select(m => m.gameObject.activeSelf));
        Assert.Equal(b.boss.clips.Skip(1), b.boss.movements.Take(5).Select(m => m.sprite));
        Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0.5f }, b.boss.movements.Take(5).Select(m => m.color.a));
        Assert.Equal(770, b.boss.showLinkPanel.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta.x);
        button.OnPointerUp(null);
        b.Wait(0.5f);
        Assert.False(b.boss.showLinkPanel.activeSelf);
        Assert.Equal(0.4f, b.Fill(0), 3);
    }

    [Fact]
    public void MultiPointBlastAtACornerClearsOnlyNeighboursOnTheBoardAndRandomBlastClearsFive()
    {
        Scene.Fresh();
        // Slot 0: skill 2 (multi-point), slot 1: skill 0 (random blast of 5). Level 3's first boss
        // is not the last, so the board effect always runs.
        BoardScene b = BoardScene.Build("2,0");
        b.Start(3);
        b.Paint("12345");
        b.Drag(0, 0, 0, 1, 0, 2, 0, 3, 0, 4);
        b.Wait(2.5f);
        Engine.Click(b.boss.skills[0]);
        Assert.Equal(2, b.elim.skillType);
        GameObject[] before = b.Snapshot();
        Input.MouseDown(BoardScene.Pos(0, 6));
        Scene.Frames(1);
        Input.MouseUp(BoardScene.Pos(0, 6));
        b.Wait(1);
        Assert.Equal(new[] { 5, 6, 12, 13 }, Enumerable.Range(0, 49).Where(k => before[k] == null));
        Assert.Equal(49, b.Snapshot().Count(t => t != null));
        Assert.Equal(0, b.elim.skillType);
        // The skill's 100 beats the first boss (150); the second comes.
        b.Wait(4);
        Assert.Equal(1, b.boss.j);
        Assert.Equal(0, b.Hp);
        b.Paint("......................2323");
        b.Drag(3, 1, 3, 2, 3, 3, 3, 4);
        b.Wait(2.5f);
        before = b.Snapshot();
        Engine.Click(b.boss.skills[1]);
        Scene.Frames(1);
        Assert.Equal(5, before.Count(t => t == null));
        b.Wait(1);
        Assert.Equal(49, b.Snapshot().Count(t => t != null));
        Assert.Equal(0, b.elim.skillType);
        Assert.DoesNotContain("Exception", b.Log);
    }

    [Fact]
    public void ColourBlastClearsSixOfItsColourAndExchangeRefillsAllOfItsColourWithOneColour()
    {
        Scene.Fresh();
        // Slot 0: skill 4 (exchange 6 red), slot 1: skill 3 (blast 6 blue).
        BoardScene b = BoardScene.Build("4,3");
        b.Start(3);
        b.Paint("001122");
        b.Drag(0, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5);
        b.Wait(2.5f);
        string reds = "2222122221222212222122222222222222222222222222222";
        b.Paint(reds);
        GameObject[] before = b.Snapshot();
        Engine.Click(b.boss.skills[0]);
        b.Wait(1);
        var changed = Enumerable.Range(0, 49).Where(k => before[k] == null).ToList();
        Assert.Equal(Enumerable.Range(0, 49).Where(k => reds[k] == '1'), changed);
        Assert.Single(changed.Select(k => b.Tile(k / 7, k % 7).name).Distinct());
        // The first boss (150) falls to the exchange's 150; against the second the blast still runs.
        b.Wait(4);
        b.Paint("......................5432");
        b.Drag(3, 1, 3, 2, 3, 3, 3, 4);
        b.Wait(2.5f);
        string blues = "1111111111111100000000111111111111111111111111111";
        b.Paint(blues);
        before = b.Snapshot();
        Engine.Click(b.boss.skills[1]);
        Scene.Frames(1);
        Assert.Equal(6, before.Count(t => t == null));
        Assert.All(Enumerable.Range(0, 49).Where(k => before[k] == null), k => Assert.Equal('0', blues[k]));
        b.Wait(1);
        Assert.Equal(49, b.Snapshot().Count(t => t != null));
    }
}
