using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yishimu;

/// <summary>
/// The game as the start builds it, played on the map and the mission screen as a player would:
/// level buttons pressed at their place, buttons clicked, tiles dragged over.
/// </summary>
public static class MissionHelp
{
    public static GameScene Game;
    static StringWriter log;

    /// <summary>
    /// A returning player (first panel seen, guide done) on the map, the user row saved with the
    /// given "column=value" pairs before the start; what the game printed is kept for Log.
    /// </summary>
    public static GameScene Map(params string[] saved)
    {
        Scene.Fresh();
        Utils.SetBool(GuideManager.GUIDE_ISFINISH, true);
        PlayerPrefs.SetInt("firstPanel", 1);
        if (saved.Length > 0) SingleTon<DBManager>.Instance.init();
        foreach (string pair in saved)
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new[] { pair.Split('=')[0] }, new[] { pair.Split('=')[1] }, "id", "=", "1");
        log = new StringWriter();
        Console.SetOut(log);
        Game = Scene.Start();
        Type("R\nwait 0.1");
        return Game;
    }

    /// <summary>What the scripts printed since Map, exceptions they threw among it.</summary>
    public static string Log { get { return log.ToString(); } }

    /// <summary>Changes a saved value as earlier play would have, and reloads it.</summary>
    public static void Save(string table, string col, object value, int id = 1)
    {
        SingleTon<DBManager>.Instance.db.UpdateValues(table, new[] { col }, new[] { value.ToString() }, "id", "=", id.ToString());
        SingleTon<UserManager>.Instance.InitUserData();
        SingleTon<UserManager>.Instance.InitItemData();
    }

    /// <summary>The user row and item quantities as saved, read back by a fresh UserManager.</summary>
    public static UserManager Saved()
    {
        UserManager u = new UserManager();
        u.InitUserData();
        u.InitItemData();
        SingleTon<MovementsForm>.Instance.UpdateUserSkill(SingleTon<UserManager>.Instance.vo);
        return u;
    }

    /// <summary>Lines typed into the start, as a player types them; what it printed goes to Log.</summary>
    public static string Type(string lines)
    {
        string output = Scene.Play(lines);
        log.Write(output);
        return output;
    }

    /// <summary>Clicks the object of that name or path, as typing it does.</summary>
    public static void Click(string name) { Type(name); }

    public static bool Shown(string name) { return Engine.Find(name) != null; }

    public static void Wait(float seconds) { Type("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

    /// <summary>A press and release at the point.</summary>
    public static void Tap(float x, float y) { Type("drag " + x + "," + y + " " + x + "," + y); }

    /// <summary>A press and release on a cell's block.</summary>
    public static void TapCell(int i, int j) { Drag(i, j, i, j); }

    /// <summary>Presses level button i (named by its mission id) on the map and lets the notice drop in.</summary>
    public static void Level(int i)
    {
        // A level still locked is opened first, as the wins before it would have.
        if (Game.mainData.locks[i].activeSelf)
        {
            Save("user", "missionID", i + 1);
            Game.mainData.DestroyMask();
        }
        Type(i + "\nwait 0.6");
    }

    /// <summary>Opens level i from the map, starts it and lets the board fill.</summary>
    public static void Play(int i)
    {
        Level(i);
        Type("Start\nwait 1.5");
    }

    public static GameObject Cell(int i, int j) { return Game.gridManager.grids[i][j]; }

    /// <summary>The colour block of a cell (child 0), or null.</summary>
    public static GameObject Tile(int i, int j) { return Cell(i, j).transform.childCount > 0 ? Cell(i, j).transform.GetChild(0).gameObject : null; }

    public static int Code(int i, int j) { return Game.gridManager.gridData[i, j]; }

    /// <summary>A drag over the cells (row, column, row, column ...) by their paths, a frame each, released on the last.</summary>
    public static void Drag(params int[] path)
    {
        Type("drag " + string.Join(" ", Enumerable.Range(0, path.Length / 2).Select(k => "Row" + (path[2 * k] + 1) + "/Column" + (path[2 * k + 1] + 1))));
    }

    /// <summary>Gives the tiles known colours, row by row from the top left: a digit per cell (COLOR_DEFINE index), '.' keeps it.</summary>
    public static void Paint(string colours)
    {
        for (int k = 0; k < colours.Length; k++)
            if (colours[k] != '.' && Tile(k / 7, k % 7) != null) Tile(k / 7, k % 7).name = COLOR_DEFINE.Color[colours[k] - '0'];
    }

    /// <summary>The damage the boss has taken, as its bar counts it; set as earlier chains would have dealt it.</summary>
    public static int Hp
    {
        get { return (int)CurrentHp.GetValue(Game.bossManager); }
        set { CurrentHp.SetValue(Game.bossManager, value); }
    }

    static readonly FieldInfo CurrentHp = typeof(BossManager).GetField("currentHp", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>The skill slot's fill: 1 empty, 0 charged.</summary>
    public static float Fill(int slot) { return Game.bossManager.skills[slot].transform.GetChild(0).GetComponent<Image>().fillAmount; }

    /// <summary>The rope slots holding a rope, as slot * 10 + column (slots from 0).</summary>
    public static List<int> Ropes()
    {
        List<int> found = new List<int>();
        for (int k = 0; k < 13; k++)
            for (int j = 0; j < 7; j++)
                if (Engine.Find("Rope" + (k + 1) + "_" + (j + 1)).transform.childCount > 0) found.Add(k * 10 + j);
        return found;
    }

    /// <summary>Every straight line of three colour tiles that crosses no rope, as drag paths.</summary>
    public static IEnumerable<int[]> Triples()
    {
        for (int i = 0; i < 7; i++)
            for (int j = 0; j < 7; j++)
                for (int d = 0; d < 2; d++)
                {
                    int[] p = { i, j, i + d, j + 1 - d, i + 2 * d, j + 2 - 2 * d };
                    bool ok = p[4] < 7 && p[5] < 7;
                    for (int k = 0; ok && k < 6; k += 2)
                        ok = Tile(p[k], p[k + 1]) != null && Array.IndexOf(COLOR_DEFINE.Color, Tile(p[k], p[k + 1]).name) >= 0
                            && (k == 4 || Code(p[k], p[k + 1]) % 100 != (d == 0 ? 5 : 6) && Code(p[k], p[k + 1]) % 100 != 7);
                    if (ok) yield return p;
                }
    }

    /// <summary>The cells whose code lies above lo and below hi, as row * 7 + column.</summary>
    public static List<int> Cells(int lo, int hi)
    {
        return Enumerable.Range(0, 49).Where(k => Code(k / 7, k % 7) > lo && Code(k / 7, k % 7) < hi).ToList();
    }

    /// <summary>How many cells whose code lies above lo and below hi are side neighbours of the path.</summary>
    public static int Near(int[] path, int lo, int hi)
    {
        return Cells(lo, hi).Count(k => Enumerable.Range(0, path.Length / 2).Any(m => Math.Abs(path[2 * m] - k / 7) + Math.Abs(path[2 * m + 1] - k % 7) == 1));
    }

    /// <summary>The colour block of every cell, row by row.</summary>
    public static GameObject[] Snapshot()
    {
        return Enumerable.Range(0, 49).Select(k => Tile(k / 7, k % 7)).ToArray();
    }

    /// <summary>No script may have thrown since Map.</summary>
    public static void NoThrow()
    {
        Assert.DoesNotContain("Exception", Log);
    }
}
