using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Yishimu;

/// <summary>Shared by the egg, sign-in, friend and pet tests: the save, the stand-in server, the way onto the map.</summary>
static class Daily
{
    public static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }
    public static UserManager UserManager { get { return SingleTon<UserManager>.Instance; } }
    public static SQLiteHelper Db { get { return SingleTon<DBManager>.Instance.db; } }

    /// <summary>The stand-in server on a free port, with http_proxy pointing at it.</summary>
    public static StandInServer.Server Online()
    {
        StandInServer.Server s = new StandInServer.Server(0);
        s.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + s.Port);
        return s;
    }

    /// <summary>Changes the save before the game starts (the save is made as on a first run).</summary>
    public static void Save(Action<SQLiteHelper> change)
    {
        SingleTon<DBManager>.Instance.init();
        change(Db);
        SingleTon<DBManager>.Instance.conn.Close();
    }

    /// <summary>The game from the start onto the map, once the time service has answered when online.</summary>
    public static GameScene Map()
    {
        GameScene s = Scene.Start();
        if (Environment.GetEnvironmentVariable("http_proxy") != null) Wait(() => SingleTonMono<SignTimeManager>.Instance.timeNow != null);
        Scene.Play("R\nwait 0.1");
        return s;
    }

    /// <summary>Steps frames, with short sleeps while the server answers, until done (bounded).</summary>
    public static void Wait(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++) { Engine.Step(); Thread.Sleep(2); }
        Xunit.Assert.True(done(), "timed out");
    }

    /// <summary>What the game printed while it did the action.</summary>
    public static string Log(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    public static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }
}
