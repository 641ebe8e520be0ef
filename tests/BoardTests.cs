using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yishimu;

/// <summary>Job 6: the board built from levelData, filled and refilled (LoadLevel, GridManager).</summary>
public class BoardTests
{
    [Fact]
    public void LevelBoardIsBuiltFromGridDataWithHolesObstaclesAndRopesAndRebuiltOnReplay()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build();
        string[] data = SingleTon<JsonDataManager>.Instance.levelData[4].gridData.Split(',');
        GameObject first = null;
        for (int round = 0; round < 2; round++)
        {
            b.Start(4);
            Assert.False(b.interlude.activeSelf);
            for (int i = 0; i < 7; i++)
                for (int j = 0; j < 7; j++)
                {
                    int code = int.Parse(data[i * 7 + j]);
                    Transform cell = b.cells[i, j].transform, lo = b.lo[i, j].transform;
                    Assert.Equal(code, b.Code(i, j));
                    // A block for each cell of code 4-7, none in holes (0) and obstacles (8, 9, 13).
                    Assert.Equal(code >= 4 && code <= 7 ? 1 : 0, cell.childCount);
                    if (cell.childCount > 0) Assert.Contains(cell.GetChild(0).name, COLOR_DEFINE.Color);
                    Assert.Equal((i + j) % 2 == 0 ? "lumpRed" : "lumpWhite", lo.GetChild(0).GetComponent<Image>().sprite.name);
                    string obstacle = code == 8 ? "stone(Clone)" : code == 9 ? "wood(Clone)" : code == 13 ? "box(Clone)" : null;
                    Assert.Equal(obstacle == null ? 0 : 1, lo.Cast<Transform>().Count(t => t.name == obstacle));
                }
            // Code 7 at row 3, column 3: a rope to the right and one below.
            Assert.Equal(new[] { 33, 103 }, b.Ropes());
            if (round == 0) first = b.Tile(1, 1);
        }
        Assert.True(first == null);
        Assert.DoesNotContain("Exception", b.Log);
    }

    [Fact]
    public void FirstLevelsStartStripedAndSnowCellsStartCoveredAndMeltOneLevelPerNeighbouringChain()
    {
        Scene.Fresh();
        BoardScene b = BoardScene.Build();
        b.Start(1);
        for (int i = 0; i < 7; i++)
            for (int j = 0; j < 7; j++)
                Assert.Equal(COLOR_DEFINE.Color[2 + j % 2], b.Tile(i, j).name);

        b.Start(5);
        Assert.Equal(new[] { 22, 24, 92, 94 }, b.Ropes());
        Assert.Equal(new[] { 504, 504, 604, 604 }, new[] { b.Code(5, 1), b.Code(5, 5), b.Code(6, 2), b.Code(6, 4) });
        Assert.Equal("snow(Clone)", b.Tile(5, 1).name);
        Assert.Equal("snow2(Clone)", b.Tile(6, 2).name);
        Assert.Equal(1, b.cells[6, 2].transform.childCount);
        Assert.Equal(4, b.grid.HinderRemainingNumber(GridManager.hinderType.snow));

        // A chain beside two snow cells melts only the first it meets: 504 is freed and refilled.
        b.Drag(4, 0, 4, 1, 4, 2, 4, 3, 4, 4);
        b.Wait(2.5f);
        Assert.Equal(4, b.Code(5, 1));
        Assert.Contains(b.Tile(5, 1).name, COLOR_DEFINE.Color);
        Assert.Equal(504, b.Code(5, 5));
        // 604 loses one level and gets the lighter snow.
        b.Drag(5, 2, 5, 3, 5, 4);
        b.Wait(1);
        Assert.Equal(504, b.Code(6, 2));
        Assert.Equal("snow(Clone)", b.Tile(6, 2).name);
        Assert.Equal(1, b.cells[6, 2].transform.childCount);
        Assert.Equal(3, b.grid.HinderRemainingNumber(GridManager.hinderType.snow));
        Assert.DoesNotContain("Exception", b.Log);
    }
}
