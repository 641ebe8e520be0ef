using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static MissionHelp;

/// <summary>Boss skills fire, water, nose, heal, and ice (BossManager, BossSkillManager, GridManager).</summary>
public class BoardBossSkillTests
{
    /// <summary>Starts the level and links three times: the boss (skill chance p = 3) then uses its skill.</summary>
    static void ThreeChains(int level)
    {
        Map();
        Play(level);
        for (int n = 0; n < 3; n++)
        {
            Drag(Triples().First());
            if (n < 2) Wait(2.5f);
        }
    }

    [Fact]
    public void FireBossSetsThreeBlocksBurningAChainBesideOnePutsItOutOthersIgniteThenSpread()
    {
        ThreeChains(3);
        Assert.True(Game.bossManager.nullImage.activeSelf);
        Wait(1.5f);
        Assert.False(Game.bossManager.nullImage.activeSelf);
        Assert.Equal(3, Cells(100, 200).Count);
        Assert.All(Cells(100, 200), k => Assert.Equal("fire(Clone)", Tile(k / 7, k % 7).name));
        Assert.All(Cells(100, 200), k => Assert.Equal(1, Cell(k / 7, k % 7).transform.childCount));
        // A chain beside one burning block puts it out: block code back, refilled; no fire grows this time.
        Drag(Triples().Where(p => Near(p, 100, 300) > 0).OrderBy(p => Near(p, 100, 300)).First());
        Assert.Equal(2, Cells(100, 200).Count);
        Assert.Empty(Cells(200, 300));
        Wait(2.5f);
        Assert.Equal(47, Snapshot().Count(t => t != null && COLOR_DEFINE.Color.Contains(t.name)));
        // A chain away from the fire ignites it (fire2) ...
        Drag(Triples().First(p => Near(p, 100, 300) == 0));
        Assert.Equal(2, Cells(200, 300).Count);
        Assert.All(Cells(200, 300), k => Assert.Equal("fire2(Clone)", Tile(k / 7, k % 7).name));
        Assert.Empty(Cells(100, 200));
        // That fifth chain beat the first boss (150): the board is covered until the second has entered.
        Wait(5.5f);
        // ... and the next one spreads each ignited block to a neighbouring block.
        Drag(Triples().First(p => Near(p, 100, 300) == 0));
        Assert.Equal(2, Cells(200, 300).Count);
        Assert.InRange(Cells(100, 200).Count, 1, 2);
        NoThrow();
    }

    [Fact]
    public void WaterBossClearsARowOrColumnThatStaysEmptyForTwoChainsThenRefills()
    {
        ThreeChains(4);
        Wait(1.5f);
        var washed = Cells(400, 500);
        Assert.InRange(washed.Count, 4, 13);
        Assert.All(washed, k => Assert.Null(Tile(k / 7, k % 7)));
        Assert.True(Engine.Find("waterRow(Clone)") != null || Engine.Find("waterCol(Clone)") != null);
        Drag(Triples().First());
        Wait(2.5f);
        Assert.Equal(washed, Cells(400, 500));
        Assert.All(washed, k => Assert.Null(Tile(k / 7, k % 7)));
        Drag(Triples().First());
        Assert.Empty(Cells(100, 1000));
        Assert.All(washed, k => Assert.NotNull(Tile(k / 7, k % 7)));
        Scene.Frames(1);
        Assert.Null(Engine.Find("waterRow(Clone)"));
        Assert.Null(Engine.Find("waterCol(Clone)"));
    }

    [Fact]
    public void HealBossEatsEveryBlockOfOneColourAndHealsTenPerBlock()
    {
        ThreeChains(2);
        // The chain's cells are refilled by now; the boss acts a second after the chain.
        Wait(0.85f);
        Paint(string.Concat(Enumerable.Range(0, 49).Select(k => k % 6)));
        GameObject[] before = Snapshot();
        string[] names = before.Select(t => t.name).ToArray();
        Assert.Equal(90, Hp);
        Wait(1);
        var eaten = Enumerable.Range(0, 49).Where(k => before[k] == null).ToList();
        Assert.NotEmpty(eaten);
        string colour = names[eaten[0]];
        Assert.Equal(Enumerable.Range(0, 49).Where(k => names[k] == colour), eaten);
        Assert.Equal(90 - 10 * eaten.Count, Hp);
    }

    [Fact]
    public void AfterAHealTheBossHpTextShowsTheHealedHp()
    {
        // 90 healed by 8 or 9 blocks of a colour: 10 or 0 left.
        ThreeChains(2);
        Wait(0.85f);
        Paint(string.Concat(Enumerable.Range(0, 49).Select(k => k % 6)));
        Wait(3);
        Assert.InRange(Hp, 0, 10);
        Assert.Equal(Hp + "/200", Game.bossManager.bossHP.text);
    }

    [Fact]
    public void NoseBossCoversTheChargedSkillWhichChargesNoMoreUntilTwoChainsLater()
    {
        // A level 9 player links 10: two chains beat level 4's first boss (200).
        Map();
        Save("user", "skillID", "1");
        Save("user", "level", 9);
        Play(4);
        Paint(".......0011000....000");
        Drag(1, 0, 1, 1, 1, 2, 1, 3, 1, 4, 1, 5, 1, 6, 2, 6, 2, 5, 2, 4);
        Wait(2.5f);
        Assert.Equal(0f, Fill(0));
        Drag(4, 0, 4, 1, 4, 2, 4, 3, 4, 4, 4, 5, 4, 6, 5, 6, 5, 5, 5, 4);
        Wait(4.5f);
        Assert.Equal(1, Game.bossManager.j);
        for (int n = 0; n < 3; n++)
        {
            Wait(2.5f);
            Drag(Triples().First());
        }
        Wait(1.5f);
        Assert.True(Game.bossManager.nianYe[0].activeSelf);
        Assert.Equal(1f, Fill(0));
        Assert.Empty(Game.bossManager.finishedIndex);
        Wait(2);
        Paint(".0011");
        Drag(0, 1, 0, 2, 0, 3, 0, 4);
        Wait(1);
        Assert.Equal(1f, Fill(0));
        // Covered, it is not charged, so a board left without a chain is still a defeat.
        Assert.Empty(Game.bossManager.finishedIndex);
        Assert.True(Game.bossManager.nianYe[0].activeSelf);
        Wait(1.5f);
        Drag(Triples().First());
        Assert.False(Game.bossManager.nianYe[0].activeSelf);
        Assert.Equal(160, Hp);
        // The slot's cover is reported by itself, once shown and once closed.
        Assert.Equal(new[] { "1/SkillCover: shown", "1/SkillCover: closed" }, Regex.Matches(Log, @"\S*SkillCover: \w+").Select(m => m.Value));
    }

    [Fact]
    public void IceFromTheDebugKeyLocksThreeBlocksWhichAChainOnlyUnlocksBeforeANextOneClears()
    {
        Map();
        Play(0);
        Type("Q");
        var frozen = Cells(300, 400);
        Assert.Equal(3, frozen.Count);
        Assert.All(frozen, k => Assert.Equal("ice(Clone)", Cell(k / 7, k % 7).transform.GetChild(1).name));
        int[] path = Triples().First(p => Enumerable.Range(0, 3).Any(m => p[2 * m] * 7 + p[2 * m + 1] == frozen[0]));
        GameObject[] before = Snapshot();
        Drag(path);
        int locked = 0;
        for (int n = 0; n < 6; n += 2)
        {
            int k = path[n] * 7 + path[n + 1];
            bool wasFrozen = frozen.Contains(k);
            if (wasFrozen) locked++;
            Assert.Equal(wasFrozen, before[k] != null);
            Assert.Equal(wasFrozen ? 1 : 0, Cell(path[n], path[n + 1]).transform.childCount);
            Assert.Equal(4, Code(path[n], path[n + 1]));
        }
        // Locked blocks deal no damage.
        Assert.Equal(10 * (3 - locked), Hp);
        Wait(2.5f);
        Drag(path);
        Assert.Null(Tile(frozen[0] / 7, frozen[0] % 7));
        NoThrow();
    }

    [Fact]
    public void FireSpreadsAndIsSetOnlyWhereABlockIsSoEmptyCellsAwaitingRefillFreezeNothing()
    {
        Map();
        Play(0);
        // An ignited corner whose two neighbours wait for their refill, as a chain just left them.
        Game.gridManager.gridData[0, 0] = 204;
        Object.DestroyImmediate(Tile(0, 1));
        Object.DestroyImmediate(Tile(1, 0));
        Paint("..........................................000");
        Assert.True(Task.Run(() => Drag(6, 0, 6, 1, 6, 2)).Wait(5000), "the chain never returned");
        Assert.Equal(new[] { 0 }, Cells(200, 300));
        Assert.Empty(Cells(100, 200));

        // Fire for three blocks with two left on the board sets two.
        Wait(2.5f);
        for (int k = 1; k < 47; k++) if (Tile(k / 7, k % 7) != null) Object.DestroyImmediate(Tile(k / 7, k % 7));
        Assert.True(Task.Run(() => Type("W")).Wait(5000), "the fire never returned");
        Assert.Equal(new[] { 0, 47, 48 }, Cells(100, 300));
        // Ice with no block left sets none.
        Assert.True(Task.Run(() => Type("Q")).Wait(5000), "the ice never returned");
        Assert.Empty(Cells(300, 400));
    }
}
