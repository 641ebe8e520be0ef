using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Yishimu;

/// <summary>Jobs 5, 10, 12: the host's screens plus notice, mission screen and shop, wired as the editor would.</summary>
public sealed class LevelWorld : IDisposable
{
    public GameScene s;
    public MainLevelNotice notice;
    public MissionControl mc;
    public BossManager boss;
    public BuyPanelCon pages;
    public GameObject stPanel, goldNotice, pausePanel;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    /// <summary>A returning player (first panel seen, guide done) on the level map.</summary>
    public static LevelWorld Build()
    {
        Scene.Fresh();
        Utils.SetBool(GuideManager.GUIDE_ISFINISH, true);
        PlayerPrefs.SetInt("firstPanel", 1);
        LevelWorld w = new LevelWorld();
        Console.SetOut(w.log);
        GameScene s = w.s = GameScene.Build();
        MainControl m = s.mainControl;
        Transform top = s.basicScene.transform, mis = s.basicScene.mission.transform;
        Transform hold = Go("Prefabs", top, false).transform;
        // The stamina panel, the shop and the gold notice are the start's.
        w.goldNotice = s.goldNotice;
        Go("Draw", top, false).AddComponent<DrawPanel>().goldNotice = w.goldNotice;
        w.stPanel = s.stPanel;
        w.pages = s.shop.GetComponent<BuyPanelCon>();

        GameObject n = s.levelNotice;
        MainLevelNotice ln = w.notice = n.AddComponent<MainLevelNotice>();
        ln.missionText = Ui<Text>("MissionText", n.transform);
        ln.stText = Ui<Text>("CostText", n.transform);
        ln.bossText = Ui<Text>("BossText", n.transform);
        ln.stPanel = w.stPanel;
        ln.goldNotice = w.goldNotice;
        ln.bg = new[] { new Sprite(), new Sprite() };
        ln.numSprite = new Sprite[9];
        for (int i = 0; i < 9; i++) ln.numSprite[i] = new Sprite();
        ln.buttons = new Image[3]; ln.count = new GameObject[3]; ln.panel = new GameObject[3];
        ln.Check = new GameObject[3]; ln.price = new Text[3];
        UnityAction[] toggles = { ln.BuyChances, ln.BuyFoot, ln.BuyDamage };
        for (int i = 0; i < 3; i++)
        {
            int k = i;
            Button bt = Btn("Booster" + i, n.transform, toggles[i]);
            ln.buttons[i] = bt.gameObject.AddComponent<Image>();
            ln.count[i] = Go("Count" + i, bt.transform);
            Go("Num", ln.count[i].transform);
            Go("None", ln.count[i].transform);
            ln.Check[i] = Go("Check" + i, bt.transform, false);
            ln.price[i] = Ui<Text>("Price" + i, bt.transform);
            ln.panel[i] = Go("BuyBooster" + i, n.transform, false);
            Btn("BuyBoosterOk" + i, ln.panel[i].transform, () => ln.MakeSure(k));
        }
        Btn("Start", n.transform, ln.Sure);
        Btn("NoticeQuit", n.transform, ln.Quit);

        MissionControl mc = w.mc = Go("MissionControl", mis).AddComponent<MissionControl>();
        mc.mask = Go("Mask", mis);
        mc.MissionlevelText = Ui<Text>("Title", mis);
        Image[] im = new Image[7];
        for (int i = 0; i < 7; i++) im[i] = Ui<Image>("MissionImage" + i, mis);
        mc.bgUp = im[0]; mc.bgDown = im[1]; mc.skillBg = im[2]; mc.elimateBg = im[3];
        mc.level1 = im[4]; mc.level2 = im[5]; mc.level3 = im[6];
        mc.expSlider = Ui<Slider>("ExpSlider", mis);
        mc.levelText = Ui<Text>("ExpLevel", mis);
        GameObject v = mc.VectoryPanel = Go("Victory", mis, false);
        VectoryPanel vp = v.AddComponent<VectoryPanel>();
        mc.rewardGoldText = Ui<Text>("WinGold", v.transform);
        mc.rewardExpText = Ui<Text>("WinExp", v.transform);
        vp.buttons = mc.vectoryButtons = new[] { Btn("VRestart", v.transform, vp.Restart), Btn("VNext", v.transform, vp.Next), Btn("VQuit", v.transform, vp.Quit) };
        mc.nextLevelButton = mc.vectoryButtons[1].gameObject;
        GameObject d = mc.DefeatedPanel = Go("Defeat", mis, false);
        DefeatedPanel dp = d.AddComponent<DefeatedPanel>();
        mc.defeatedGoldText = Ui<Text>("LossGold", d.transform);
        mc.defeatedExpText = Ui<Text>("LossExp", d.transform);
        mc.defeatedButtons = new[] { Btn("DRestart", d.transform, dp.Restart), Btn("DQuit", d.transform, dp.Quit) };
        ContinuePanel cp = (mc.continuePanel = Go("Continue", mis, false)).AddComponent<ContinuePanel>();
        cp.gold = Ui<Text>("ContinueGold", cp.transform);
        Btn("ContinueOk", cp.transform, cp.Continue);
        Btn("Abandon", cp.transform, cp.Abandon);
        LevelUpPanel lu = (mc.levelUpPanel = Go("LevelUp", mis, false)).AddComponent<LevelUpPanel>();
        lu.BG = Go("LevelUpBg", lu.transform).transform;
        lu.levelText = Ui<Text>("LvText", lu.transform);
        lu.stText = Ui<Text>("LvSt", lu.transform);
        lu.footText = Ui<Text>("LvFoot", lu.transform);

        PausePanel pause = mc.gameObject.AddComponent<PausePanel>();
        pause.pausePanel = w.pausePanel = Go("Pause", mis, false);
        Go("PauseBg", pause.pausePanel.transform);
        pause.makeSurePanel = Go("MakeSure", pause.pausePanel.transform, false);
        pause.noticeImage = Ui<Image>("MakeSureText", pause.makeSurePanel.transform);
        pause.Notice = new[] { new Sprite(), new Sprite() };
        pause.levelNotice = n;
        Btn("PauseButton", mis, pause.ShowPausePanel);
        Btn("PauseContinue", pause.pausePanel.transform, pause.Continue);
        Btn("PauseRestart", pause.pausePanel.transform, () => pause.MakeSure(1));
        Btn("PauseHome", pause.pausePanel.transform, () => pause.MakeSure(2));
        Btn("SureYes", pause.makeSurePanel.transform, pause.Sure);
        Btn("SureNo", pause.makeSurePanel.transform, pause.No);

        w.boss = BoardScene.Board(mis.gameObject, hold.gameObject).boss;
        w.boss.pausePanel = pause.pausePanel;

        s.root.SetActive(true);
        Scene.Frames(1);
        Input.PressKey(KeyCode.R);
        Scene.Frames(20);
        return w;
    }

    static GameObject Go(string name, Transform parent, bool active = true)
    {
        GameObject go = Ui<Image>(name, parent).gameObject;
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, Transform parent) where T : Component { return GameScene.Ui<T>(name, parent); }

    static Button Btn(string name, Transform parent, UnityAction call)
    {
        Button b = Ui<Button>(name, parent);
        b.onClick.AddListener(call);
        return b;
    }

    public static void Click(string name) { Engine.Click(Engine.Find(name)); }

    public static bool Shown(string name) { return Engine.Find(name) != null; }

    /// <summary>A press and release at the point, a frame each.</summary>
    public static void Tap(float x, float y)
    {
        Input.MouseDown(new Vector3(x, y, 0));
        Scene.Frames(1);
        Input.MouseUp(new Vector3(x, y, 0));
        Scene.Frames(1);
    }

    /// <summary>A horizontal drag from x0 to x1 over a few frames.</summary>
    public static void Swipe(float x0, float x1)
    {
        Input.MouseDown(new Vector3(x0, 1000, 0));
        Scene.Frames(1);
        Input.MouseMove(new Vector3((x0 + x1) / 2, 1000, 0));
        Scene.Frames(1);
        Input.MouseUp(new Vector3(x1, 1000, 0));
        Scene.Frames(1);
    }

    /// <summary>Clicks level button i (the first three are buttons, the others are tapped where the host puts them, x = 150 i) and lets the notice drop in.</summary>
    public static void ClickLevel(int i)
    {
        if (i < 3) Click(i.ToString());
        else Tap(i * 150, 0);
        Scene.Frames(12);
    }

    /// <summary>Opens level i from the map and starts it.</summary>
    public void Play(int i)
    {
        ClickLevel(i);
        Click("Start");
        Scene.Frames(20);
    }

    /// <summary>Changes a saved value as earlier play would have, and reloads it.</summary>
    public static void Save(string table, string col, int value, int id = 1)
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

    /// <summary>Gives the console back; no script may have thrown meanwhile.</summary>
    public void Dispose()
    {
        Console.SetOut(console);
        Assert.False(log.ToString().Contains("Exception"), log.ToString());
    }
}
