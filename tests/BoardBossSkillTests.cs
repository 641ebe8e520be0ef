using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 8: boss skills fire, water, nose, heal, and ice (BossManager, BossSkillManager, GridManager).</summary>
public class BoardBossSkillTests
{
    /// <summary>Starts the level and links three times: the boss (skill chance p = 3) then uses its skill.</summary>
    static BoardScene ThreeChains(int level)
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build();
        b.Start(level);
        for (int n = 0; n < 3; n++)
        {
            b.Drag(b.Triples().First());
            if (n < 2) b.Wait(2.5f);
        }
        return b;
    }

    [Fact]
    public void FireBossSetsThreeBlocksBurningAChainBesideOnePutsItOutOthersIgniteThenSpread()
    {
        BoardScene b = ThreeChains(3);
        Assert.True(b.boss.nullImage.activeSelf);
        b.Wait(1.5f);
        Assert.False(b.boss.nullImage.activeSelf);
        Assert.Equal(3, b.Cells(100, 200).Count);
        Assert.All(b.Cells(100, 200), k => Assert.Equal("fire(Clone)", b.Tile(k / 7, k % 7).name));
        Assert.All(b.Cells(100, 200), k => Assert.Equal(1, b.cells[k / 7, k % 7].transform.childCount));
        // A chain beside one burning block puts it out: block code back, refilled; no fire grows this time.
        b.Drag(b.Triples().Where(p => b.Near(p, 100, 300) > 0).OrderBy(p => b.Near(p, 100, 300)).First());
        Assert.Equal(2, b.Cells(100, 200).Count);
        Assert.Empty(b.Cells(200, 300));
        b.Wait(2.5f);
        Assert.Equal(47, b.Snapshot().Count(t => t != null && COLOR_DEFINE.Color.Contains(t.name)));
        // A chain away from the fire ignites it (fire2) ...
        b.Drag(b.Triples().First(p => b.Near(p, 100, 300) == 0));
        Assert.Equal(2, b.Cells(200, 300).Count);
        Assert.All(b.Cells(200, 300), k => Assert.Equal("fire2(Clone)", b.Tile(k / 7, k % 7).name));
        Assert.Empty(b.Cells(100, 200));
        b.Wait(2.5f);
        // ... and the next one spreads each ignited block to a neighbouring block.
        b.Drag(b.Triples().First(p => b.Near(p, 100, 300) == 0));
        Assert.Equal(2, b.Cells(200, 300).Count);
        Assert.InRange(b.Cells(100, 200).Count, 1, 2);
        Assert.DoesNotContain("Exception", b.Log);
    }

    [Fact]
    public void WaterBossClearsARowOrColumnThatStaysEmptyForTwoChainsThenRefills()
    {
        BoardScene b = ThreeChains(4);
        b.Wait(1.5f);
        var washed = b.Cells(400, 500);
        Assert.InRange(washed.Count, 4, 13);
        Assert.All(washed, k => Assert.Null(b.Tile(k / 7, k % 7)));
        Assert.True(Engine.Find("waterRow(Clone)") != null || Engine.Find("waterCol(Clone)") != null);
        b.Drag(b.Triples().First());
        b.Wait(2.5f);
        Assert.Equal(washed, b.Cells(400, 500));
        Assert.All(washed, k => Assert.Null(b.Tile(k / 7, k % 7)));
        b.Drag(b.Triples().First());
        Assert.Empty(b.Cells(100, 1000));
        Assert.All(washed, k => Assert.NotNull(b.Tile(k / 7, k % 7)));
        Scene.Frames(1);
        Assert.Null(Engine.Find("waterRow(Clone)"));
        Assert.Null(Engine.Find("waterCol(Clone)"));
    }

    [Fact]
    public void HealBossEatsEveryBlockOfOneColourAndHealsTenPerBlock()
    {
        BoardScene b = ThreeChains(2);
        // The chain's cells are refilled by now; the boss acts a second after the chain.
        b.Wait(0.85f);
        b.Paint(string.Concat(Enumerable.Range(0, 49).Select(k => k % 6)));
        GameObject[] before = b.Snapshot();
        string[] names = before.Select(t => t.name).ToArray();
        Assert.Equal(90, b.Hp);
        b.Wait(1);
        var eaten = Enumerable.Range(0, 49).Where(k => before[k] == null).ToList();
        Assert.NotEmpty(eaten);
        string colour = names[eaten[0]];
        Assert.Equal(Enumerable.Range(0, 49).Where(k => names[k] == colour), eaten);
        Assert.Equal(90 - 10 * eaten.Count, b.Hp);
    }

    [Fact]
    public void NoseBossCoversTheChargedSkillWhichChargesNoMoreUntilTwoChainsLater()
    {
        Scene.Fresh();
        // A level 9 player links 10: two chains beat level 4's first boss (200).
        BoardScene b = BoardScene.Build("1", 9);
        b.Start(4);
        b.Paint(".......0011000....000");
        b.Drag(1, 0, 1, 1, 1, 2, 1, 3, 1, 4, 1, 5, 1, 6, 2, 6, 2, 5, 2, 4);
        b.Wait(2.5f);
        Assert.Equal(0f, b.Fill(0));
        b.Drag(4, 0, 4, 1, 4, 2, 4, 3, 4, 4, 4, 5, 4, 6, 5, 6, 5, 5, 5, 4);
        b.Wait(4.5f);
        Assert.Equal(1, b.boss.j);
        for (int n = 0; n < 3; n++)
        {
            b.Wait(2.5f);
            b.Drag(b.Triples().First());
        }
        b.Wait(1.5f);
        Assert.True(b.boss.nianYe[0].activeSelf);
        Assert.Equal(1f, b.Fill(0));
        Assert.Empty(b.boss.finishedIndex);
        b.Wait(2);
        b.Paint(".0011");
        b.Drag(0, 1, 0, 2, 0, 3, 0, 4);
        b.Wait(1);
        Assert.Equal(1f, b.Fill(0));
        Assert.True(b.boss.nianYe[0].activeSelf);
        b.Wait(1.5f);
        b.Drag(b.Triples().First());
        Assert.False(b.boss.nianYe[0].activeSelf);
        Assert.Equal(160, b.Hp);
    }

    [Fact]
    public void IceFromTheDebugKeyLocksThreeBlocksWhichAChainOnlyUnlocksBeforeANextOneClears()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build();
        b.Start(0);
        Input.PressKey(KeyCode.Q);
        Scene.Frames(1);
        var frozen = b.Cells(300, 400);
        Assert.Equal(3, frozen.Count);
        Assert.All(frozen, k => Assert.Equal("ice(Clone)", b.cells[k / 7, k % 7].transform.GetChild(1).name));
        int[] path = b.Triples().First(p => Enumerable.Range(0, 3).Any(m => p[2 * m] * 7 + p[2 * m + 1] == frozen[0]));
        GameObject[] before = b.Snapshot();
        b.Drag(path);
        int locked = 0;
        for (int n = 0; n < 6; n += 2)
        {
            int k = path[n] * 7 + path[n + 1];
            bool wasFrozen = frozen.Contains(k);
            if (wasFrozen) locked++;
            Assert.Equal(wasFrozen, before[k] != null);
            Assert.Equal(wasFrozen ? 1 : 0, b.cells[path[n], path[n + 1]].transform.childCount);
            Assert.Equal(4, b.Code(path[n], path[n + 1]));
        }
        // Locked blocks deal no damage.
        Assert.Equal(10 * (3 - locked), b.Hp);
        b.Wait(2.5f);
        b.Drag(path);
        Assert.Null(b.Tile(frozen[0] / 7, frozen[0] % 7));
        Assert.DoesNotContain("Exception", b.Log);
    }
}
