using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Yishimu;

/// <summary>Setup shared by the egg, sign-in and friend tests: data, time service, panels wired as in the editor.</summary>
static class Daily
{
    public static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }
    public static UserManager U { get { return SingleTon<UserManager>.Instance; } }
    public static SQLiteHelper Db { get { return SingleTon<DBManager>.Instance.db; } }

    /// <summary>The stand-in server on a free port, with http_proxy pointing at it.</summary>
    public static StandInServer.Server Online()
    {
        StandInServer.Server s = new StandInServer.Server(0);
        s.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + s.Port);
        return s;
    }

    /// <summary>Loads the save as GameControl.Awake does, lets the caller change it, reloads, then starts SignTimeManager and awaits its answer.</summary>
    public static SignTimeManager Start(Action<SQLiteHelper> save = null)
    {
        SingleTon<DBManager>.Instance.init();
        SingleTon<JsonDataManager>.Instance.InitJsonData();
        if (save != null) save(Db);
        U.InitUserData(); U.InitPetData(); U.InitItemData(); U.InitSkillData();
        U.InitRobotData(); U.InitUntreated(); U.InitUnreceived();
        SignTimeManager t = Scene.Add<SignTimeManager>("SignTimeManager");
        if (Environment.GetEnvironmentVariable("http_proxy") == null) Scene.Frames(2);
        else Wait(() => t.timeNow != null);
        return t;
    }

    /// <summary>Steps frames, with short sleeps while the server answers, until done (bounded).</summary>
    public static void Wait(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++) { Engine.Step(); Thread.Sleep(2); }
        Assert(done());
    }

    static void Assert(bool ok) { Xunit.Assert.True(ok, "timed out"); }

    public static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    public static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject go = Scene.Ui<Image>(name, parent).gameObject;
        go.SetActive(active);
        return go;
    }

    public static GameObject Btn(string name, Transform parent, UnityAction click)
    {
        Button b = Scene.Ui<Button>(name, parent);
        b.onClick.AddListener(click);
        return b.gameObject;
    }

    /// <summary>A UI object carrying a Text at child 0, as reward slots and tip panels have.</summary>
    public static GameObject Labelled(string name, Transform parent, bool active)
    {
        GameObject go = Go(name, parent, active);
        Scene.Ui<Text>("Label", go.transform);
        return go;
    }

    public static Sprite[] Sprites(string name, int n)
    {
        Sprite[] s = new Sprite[n];
        for (int i = 0; i < n; i++) s[i] = Resources.Load<Sprite>(name + i);
        return s;
    }

    /// <summary>The main screen's gold label owner (MainControl), held inactive.</summary>
    public static MainControl Main()
    {
        GameObject go = Go("Main", null, false);
        MainControl m = go.AddComponent<MainControl>();
        m.goldText = Scene.Ui<Text>("GoldText", go.transform);
        return m;
    }

    /// <summary>The egg shop, built inactive: each egg (Image, Button) sits first under its slot with three more children, so the glow effect becomes child 4.</summary>
    public static DrawPanel Eggs(out GameObject sure, out GameObject refreshSure)
    {
        GameObject go = Go("DrawPanel", null, false);
        DrawPanel d = go.AddComponent<DrawPanel>();
        Transform t = go.transform;
        GameObject prefabs = Go("Prefabs", null, false);
        d.effects = new GameObject[3];
        d.eggs = new GameObject[3];
        d.price = new Text[3];
        d.showReward = new GameObject[3];
        d.rewards = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            d.effects[i] = Go("Effect" + i, prefabs.transform);
            Transform parent = Go("Slot" + i, t).transform;
            d.eggs[i] = Btn("Egg", parent, () => d.Click(slot));
            d.eggs[i].AddComponent<Image>();
            d.price[i] = Scene.Ui<Text>("Price", parent);
            Go("Shadow", parent);
            Go("Frame", parent);
            d.showReward[i] = Go("Preview" + i, t);
            d.rewards[i] = Labelled("Reward" + i, t, false);
        }
        d.eggSprite = Sprites("egg", 3);
        d.clipsSprite = Sprites("eggClip", 3);
        d.tipssSprites = Sprites("tips", 2);
        d.rangeTips = Scene.Ui<Image>("RangeTips", t);
        d.tips = Scene.Ui<Text>("Tips", t);
        d.refreshButton = Btn("Refresh", t, d.OpenMakeSure);
        d.maskeSure = Go("MakeSure", t, false);
        refreshSure = Btn("Sure", d.maskeSure.transform, d.Sure);
        d.goldNotice = Go("GoldNotice", t, false);
        d.eggSurePanel = Go("EggSure", t, false);
        sure = Btn("Sure", d.eggSurePanel.transform, d.SureClick);
        d.showRewardPanel = Go("ShowReward", t, false);
        return d;
    }
}
