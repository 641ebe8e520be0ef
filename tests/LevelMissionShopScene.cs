using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Yishimu;

/// <summary>Job 12: the host's screens plus the stamina panel and shop, wired as the editor would.</summary>
public sealed class LevelWorld : IDisposable
{
    public GameScene s;
    public BuyPanelCon pages;
    public GameObject stPanel, goldNotice;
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
        Transform top = s.basicScene.transform;
        w.goldNotice = s.goldNotice;
        Go("Draw", top, false).AddComponent<DrawPanel>().goldNotice = w.goldNotice;
        Btn("OpenSt", s.basicScene.main.transform, () => w.stPanel.SetActive(true));

        StPanel st = (w.stPanel = s.stPanel).AddComponent<StPanel>();
        st.st = Ui<Text>("St", st.transform);
        st.st1Text = Ui<Text>("St1", st.transform);
        st.st2Text = Ui<Text>("St2", st.transform);
        st.st3Text = Ui<Text>("St3", st.transform);
        UnityAction[] uses = { st.UseST1, st.UseST2, st.UseST3 };
        for (int i = 0; i < 3; i++) Btn("UseST" + (i + 1), st.transform, uses[i]);
        Btn("StQuit", st.transform, st.Quit);

        // The shop: child 1 the stamina page, child 2 the gold page, as StPanel and BuyStPanel.Quit read them.
        GameObject bp = st.buyStPanel = m.bPanel = Go("Shop", top, false);
        Go("ShopBg", bp.transform);
        m.stbPanel = Go("StShop", bp.transform, false);
        m.gobPanel = Go("GoldShop", bp.transform, false);
        m.dibPanel = Go("DiaShop", bp.transform, false);
        w.pages = bp.AddComponent<BuyPanelCon>();
        w.pages.b_panel = new[] { m.stbPanel, m.gobPanel };
        BuyStPanel buy = bp.AddComponent<BuyStPanel>();
        buy.stPanel = w.stPanel;
        UnityAction[] buys = { buy.BuySt1, buy.BuySt2, buy.BuySt3 };
        for (int i = 0; i < 3; i++) Btn("BuySt" + (i + 1), m.stbPanel.transform, buys[i]);
        Btn("ShopClose", bp.transform, m.CloseBuyPanel);
        Btn("GoldNoticeOk", w.goldNotice.transform, buy.CloseNotice);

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

    /// <summary>Taps level button i (the host puts it at x = 150 i) and lets the notice drop in.</summary>
    public static void ClickLevel(int i)
    {
        Tap(i * 150, 0);
        Scene.Frames(12);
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
