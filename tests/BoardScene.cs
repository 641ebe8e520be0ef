using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

/// <summary>
/// The mission screen as the editor wires it for the board, the links and the skills: rows
/// "Row1".."Row7" of cells "Column1".."Column7" (the names ElimMouseMoveControl reads), 0.16 apart
/// as the water strips are, tiles on layer 9 with colliders that don't overlap.
/// </summary>
public class BoardScene
{
    public GridManager grid;
    public ElimMouseMoveControl elim;
    public BossManager boss;
    public MissionControl mission;
    public GameObject[,] cells = new GameObject[7, 7], lo = new GameObject[7, 7];
    public GameObject[][] ropes = new GameObject[13][];
    public GameObject interlude, shade;
    GameObject root, prefabs;
    StringWriter log = new StringWriter();

    /// <summary>What the scripts printed, exceptions they threw among it.</summary>
    public string Log { get { return log.ToString(); } }

    /// <summary>A saved game whose user has the skills at those positions of the skill table.</summary>
    public static BoardScene Build(string skillID = "-1", int level = 1)
    {
        BoardScene b = new BoardScene();
        Console.SetOut(b.log);
        SingleTon<DBManager>.Instance.init();
        SingleTon<DBManager>.Instance.db.UpdateValues("user", new[] { "skillID", "level" }, new[] { skillID, level.ToString() }, "id", "=", "1");
        SingleTon<JsonDataManager>.Instance.InitJsonData();
        SingleTon<UserManager>.Instance.InitUserData();
        b.root = new GameObject("Mission");
        b.root.SetActive(false);
        b.prefabs = b.Go("Prefabs", b.root);
        b.prefabs.SetActive(false);
        b.Wire();
        b.root.SetActive(true);
        Scene.Frames(1);
        return b;
    }

    void Wire()
    {
        BasicScene basic = Go("BasicScene", root).AddComponent<BasicScene>();
        interlude = basic.interlude = Go("Interlude", root);
        interlude.AddComponent<InterludeManager>();
        GameObject data = Go("MainData", root);
        data.SetActive(false);
        MainDataControl md = data.AddComponent<MainDataControl>();
        md.numSprite = Sprites("num", 10);

        mission = Go("MissionControl", root).AddComponent<MissionControl>();
        mission.VectoryPanel = Go("VectoryPanel", root);
        mission.DefeatedPanel = Go("DefeatedPanel", root);
        mission.continuePanel = Go("ContinuePanel", root);
        mission.expSlider = Ui<Slider>("ExpSlider", root);
        mission.MissionlevelText = Ui<Text>("LevelText", root);
        mission.bgUp = Ui<Image>("BgUp", root);
        mission.bgDown = Ui<Image>("BgDown", root);
        mission.skillBg = Ui<Image>("SkillBg", root);
        mission.elimateBg = Ui<Image>("ElimateBg", root);
        mission.level1 = Ui<Image>("Level1", root);
        mission.level2 = Ui<Image>("Level2", root);
        mission.level3 = Ui<Image>("Level3", root);
        WireBoard();
    }

    /// <summary>The board, the boss and the skills wired under root, their prefabs under prefabs.</summary>
    public static BoardScene Board(GameObject root, GameObject prefabs)
    {
        BoardScene b = new BoardScene();
        b.root = root;
        b.prefabs = prefabs;
        b.WireBoard();
        return b;
    }

    void WireBoard()
    {
        boss = Go("BossManager", root).AddComponent<BossManager>();
        boss.pausePanel = Go("PausePanel", root);
        boss.hpSlider = Ui<Slider>("HpSlider", root);
        for (int i = 0; i < 4; i++) Ui<Image>("HpPart" + i, boss.hpSlider.gameObject);
        boss.bgSlider = Ui<Slider>("BgSlider", root);
        boss.boss = Ui<Image>("Boss", root).gameObject;
        boss.bosses = Ui<Image>("Bosses", root);
        boss.bossHP = Ui<Text>("BossHP", root);
        boss.effects = Go("Effects", root);
        boss.nullImage = Go("NullImage", root);
        boss.half = Ui<Image>("Half", root).gameObject;
        boss.chaaces1 = Ui<Image>("Chances1", root);
        boss.chances2 = Ui<Image>("Chances2", root);
        boss.skillInstance = Go("SkillInstance", root).AddComponent<SpriteRenderer>();
        boss.boosCure = Go("Cure", prefabs);
        boss.foodChips = new GameObject[6];
        for (int i = 0; i < 6; i++) boss.foodChips[i] = Go("Chip" + i, prefabs);
        boss.skills = new GameObject[4];
        boss.SkillLights = new Transform[4];
        boss.nianYe = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject s = boss.skills[i] = Ui<Image>("Skill" + i, root).gameObject;
            s.AddComponent<Button>();
            s.AddComponent<SkillButtonClick>().i = i;
            Ui<Image>("Fill", s);
            Ui<Image>("Frame", s);
            Ui<Image>("Tip", s);
            boss.SkillLights[i] = Ui<Image>("Light" + i, root).transform;
            boss.nianYe[i] = Go("NianYe" + i, root);
            boss.nianYe[i].SetActive(false);
        }
        boss.showLinkPanel = Go("ShowLinkPanel", root);
        boss.showLinkPanel.SetActive(false);
        Ui<Image>("Mask", boss.showLinkPanel);
        Ui<Image>("Frame", Ui<Image>("Links", boss.showLinkPanel).gameObject);
        boss.movements = new Image[6];
        for (int i = 0; i < 6; i++) boss.movements[i] = Ui<Image>("Link" + i, boss.showLinkPanel);
        boss.clips = Sprites("clip", 6);
        boss.bossSkillTips = Go("BossTips", root);
        Ui<Image>("Frame", boss.bossSkillTips);
        boss.tips = Ui<Text>("Tips", root);

        elim = Go("ElimMouseMoveControl", root).AddComponent<ElimMouseMoveControl>();
        elim.lightLump = Sprites("light", 6);
        elim.colorLump = Sprites("color", 6);
        elim.lightLink = Ui<Image>("LightLink", prefabs).gameObject;
        elim.lightParent = Go("LightParent", root);

        MissionPanelCon panel = Go("MissionPanelCon", root).AddComponent<MissionPanelCon>();
        shade = panel.skillShade = Ui<Image>("SkillShade", root).gameObject;
        Ui<Image>("ShadeTop", shade);
        Ui<Image>("ShadeBottom", shade);
        shade.SetActive(false);

        grid = Go("GridManager", root).AddComponent<GridManager>();
        GameObject board = Go("Board", root), layout = Go("Layout", root), rope = Go("Ropes", root);
        for (int i = 0; i < 7; i++)
        {
            GameObject row = Go("Row" + (i + 1), board), loRow = Go("LORow" + (i + 1), layout);
            for (int j = 0; j < 7; j++)
            {
                (cells[i, j] = Go("Column" + (j + 1), row)).transform.position = Pos(i, j);
                lo[i, j] = Go("LO" + (j + 1), loRow);
            }
            Set("gridsRow" + (i + 1), Row(cells, i));
            Set("gridsLO" + (i + 1), Row(lo, i));
        }
        for (int k = 0; k < 13; k++)
        {
            ropes[k] = new GameObject[7];
            for (int j = 0; j < 7; j++) ropes[k][j] = Go("Rope" + k + "_" + j, rope);
            Set("gridsRope" + (k + 1), ropes[k]);
        }
        Set("BGLump", new[] { Prefab("BG0"), Prefab("BG1") });
        GameObject[] los = new GameObject[16];
        string[] names = { "stone", "wood", "ice", "fire", "fire2", "box", "snow", "snow2" };
        for (int k = 8; k < 16; k++) los[k] = Prefab(names[k - 8]);
        Set("LOLump", los);
        Set("waterEffect", new[] { Prefab("waterCol"), Prefab("waterRow") });
        Set("ropeLump", new[] { Prefab("ropeRight"), Prefab("ropeDown") });
        GameObject[] colors = new GameObject[6];
        for (int k = 0; k < 6; k++)
        {
            colors[k] = Prefab(COLOR_DEFINE.Color[k].Replace("(Clone)", ""));
            colors[k].layer = 9;
            colors[k].AddComponent<Collider>().size = new Vector3(0.14f, 0.14f, 1);
        }
        Set("colorLump", colors);
    }

    /// <summary>Starts the level as MainState does once the stamina is paid, and lets the board fill.</summary>
    public void Start(int level)
    {
        boss.LoadMissionData(level);
        mission.ShowSprite(level);
        mission.LoadMissionData(level);
        Scene.Frames(30);
    }

    public static Vector3 Pos(int i, int j) { return new Vector3(0.16f * j, -0.16f * i, 0); }

    /// <summary>The colour block of a cell (child 0), or null.</summary>
    public GameObject Tile(int i, int j) { return cells[i, j].transform.childCount > 0 ? cells[i, j].transform.GetChild(0).gameObject : null; }

    /// <summary>Gives the tiles known colours, row by row from the top left: a digit per cell (COLOR_DEFINE index), '.' keeps it.</summary>
    public void Paint(string colours)
    {
        for (int k = 0; k < colours.Length; k++)
            if (colours[k] != '.' && Tile(k / 7, k % 7) != null) Tile(k / 7, k % 7).name = COLOR_DEFINE.Color[colours[k] - '0'];
    }

    public int Code(int i, int j) { return grid.gridData[i, j]; }

    /// <summary>The damage the boss has taken, as its bar counts it.</summary>
    public int Hp { get { return (int)typeof(BossManager).GetField("currentHp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boss); } }

    public void Wait(float seconds) { Scene.Frames((int)(seconds / Engine.FrameTime + 0.5f)); }

    /// <summary>The rope slots holding a rope, as slot * 10 + column.</summary>
    public List<int> Ropes()
    {
        List<int> found = new List<int>();
        for (int k = 0; k < 13; k++)
            for (int j = 0; j < 7; j++)
                if (ropes[k][j].transform.childCount > 0) found.Add(k * 10 + j);
        return found;
    }

    /// <summary>Every straight line of three colour tiles that crosses no rope, as drag paths.</summary>
    public IEnumerable<int[]> Triples()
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
    public List<int> Cells(int lo, int hi)
    {
        List<int> found = new List<int>();
        for (int k = 0; k < 49; k++)
            if (Code(k / 7, k % 7) > lo && Code(k / 7, k % 7) < hi) found.Add(k);
        return found;
    }

    /// <summary>How many cells whose code lies above lo and below hi are side neighbours of the path.</summary>
    public int Near(int[] path, int lo, int hi)
    {
        int n = 0;
        foreach (int k in Cells(lo, hi))
            for (int m = 0; m < path.Length; m += 2)
                if (Math.Abs(path[m] - k / 7) + Math.Abs(path[m + 1] - k % 7) == 1) { n++; break; }
        return n;
    }

    /// <summary>The colour block of every cell, row by row.</summary>
    public GameObject[] Snapshot()
    {
        GameObject[] tiles = new GameObject[49];
        for (int k = 0; k < 49; k++) tiles[k] = Tile(k / 7, k % 7);
        return tiles;
    }

    /// <summary>A mouse drag over the cells (row, column, row, column ...), one cell a frame, released on the last.</summary>
    public void Drag(params int[] path)
    {
        Input.MouseDown(Pos(path[0], path[1]));
        Scene.Frames(1);
        for (int k = 2; k < path.Length; k += 2)
        {
            Input.MouseMove(Pos(path[k], path[k + 1]));
            Scene.Frames(1);
        }
        Input.MouseUp(Pos(path[path.Length - 2], path[path.Length - 1]));
        Scene.Frames(1);
    }

    public float Fill(int slot) { return boss.skills[slot].transform.GetChild(0).GetComponent<Image>().fillAmount; }

    void Set(string field, object value)
    {
        typeof(GridManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, value);
    }

    static GameObject[] Row(GameObject[,] a, int i)
    {
        GameObject[] r = new GameObject[7];
        for (int j = 0; j < 7; j++) r[j] = a[i, j];
        return r;
    }

    GameObject Prefab(string name) { return Ui<Image>(name, prefabs).gameObject; }

    static Sprite[] Sprites(string name, int n)
    {
        Sprite[] s = new Sprite[n];
        for (int i = 0; i < n; i++) s[i] = Resources.Load<Sprite>(name + i);
        return s;
    }

    GameObject Go(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T Ui<T>(string name, GameObject parent) where T : Component
    {
        return Scene.Ui<T>(name, parent.transform);
    }
}
