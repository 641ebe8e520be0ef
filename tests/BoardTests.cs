using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yishimu;
using static MissionHelp;

/// <summary>The board built from levelData, filled and refilled (LoadLevel, GridManager).</summary>
public class BoardTests
{
    [Fact]
    public void LevelBoardIsBuiltFromGridDataWithHolesObstaclesAndRopesAndRebuiltOnRestart()
    {
        GameScene s = Map();
        string[] data = SingleTon<JsonDataManager>.Instance.levelData[4].gridData.Split(',');
        Play(4);
        GameObject first = Tile(1, 1);
        for (int round = 0; round < 2; round++)
        {
            Assert.False(s.basicScene.interlude.activeSelf);
            for (int i = 0; i < 7; i++)
                for (int j = 0; j < 7; j++)
                {
                    int code = int.Parse(data[i * 7 + j]);
                    Transform lo = Engine.Find("LayoutRow" + (i + 1)).transform.GetChild(j);
                    Assert.Equal(code, Code(i, j));
                    // A block for each cell of code 4-7, none in holes (0) and obstacles (8, 9, 13).
                    Assert.Equal(code >= 4 && code <= 7 ? 1 : 0, Cell(i, j).transform.childCount);
                    if (code >= 4 && code <= 7) Assert.Contains(Tile(i, j).name, COLOR_DEFINE.Color);
                    Assert.Equal((i + j) % 2 == 0 ? "lumpRed" : "lumpWhite", lo.GetChild(0).GetComponent<Image>().sprite.name);
                    string obstacle = code == 8 ? "stone(Clone)" : code == 9 ? "wood(Clone)" : code == 13 ? "box(Clone)" : null;
                    Assert.Equal(obstacle == null ? 0 : 1, lo.Cast<Transform>().Count(t => t.name == obstacle));
                }
            // Code 7 at row 3, column 3: a rope to the right and one below.
            Assert.Equal(new[] { 33, 103 }, Ropes());
            // Restarted from the pause panel, for the level's stamina again.
            Click("Pause");
            Click("PauseRestart");
            Click("PauseSure");
            Click("Start");
            Scene.Frames(30);
        }
        Assert.True(first == null);
        Assert.Equal(30 - 8 * 3, Saved().vo.stamina);
        NoThrow();
    }

    [Fact]
    public void FirstLevelsStartStripedAndSnowCellsStartCoveredAndMeltOneLevelPerNeighbouringChain()
    {
        GameScene s = Map();
        Play(1);
        for (int i = 0; i < 7; i++)
            for (int j = 0; j < 7; j++)
                Assert.Equal(COLOR_DEFINE.Color[2 + j % 2], Tile(i, j).name);
        Click("Pause");
        Click("PauseHome");
        Click("PauseSure");
        Scene.Frames(2);

        Play(5);
        Assert.Equal(new[] { 22, 24, 92, 94 }, Ropes());
        Assert.Equal(new[] { 504, 504, 604, 604 }, new[] { Code(5, 1), Code(5, 5), Code(6, 2), Code(6, 4) });
        Assert.Equal("snow(Clone)", Tile(5, 1).name);
        Assert.Equal("snow2(Clone)", Tile(6, 2).name);
        Assert.Equal(1, Cell(6, 2).transform.childCount);
        Assert.Equal(4, s.gridManager.HinderRemainingNumber(GridManager.hinderType.snow));

        // A chain beside two snow cells melts only the first it meets: 504 is freed and refilled.
        Drag(4, 0, 4, 1, 4, 2, 4, 3, 4, 4);
        Wait(2.5f);
        Assert.Equal(4, Code(5, 1));
        Assert.Contains(Tile(5, 1).name, COLOR_DEFINE.Color);
        Assert.Equal(504, Code(5, 5));
        // 604 loses one level and gets the lighter snow.
        Drag(5, 2, 5, 3, 5, 4);
        Wait(1);
        Assert.Equal(504, Code(6, 2));
        Assert.Equal("snow(Clone)", Tile(6, 2).name);
        Assert.Equal(1, Cell(6, 2).transform.childCount);
        Assert.Equal(3, s.gridManager.HinderRemainingNumber(GridManager.hinderType.snow));
        NoThrow();
    }

    [Fact]
    public void ObstacleTenIsBuiltWithABlockUnderItsOverlay()
    {
        Map();
        Level(0);
        Type("Start");
        // A layout holding code 10 at row 7, column 4.
        Game.gridManager.gridData[6, 3] = 10;
        Wait(1.5f);
        Assert.Contains(Tile(6, 3).name, COLOR_DEFINE.Color);
        Assert.Equal("ice(Clone)", Cell(6, 3).transform.GetChild(1).name);
    }
}
