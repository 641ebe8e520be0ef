/*
 * StartUpHelp gives the tests GameControl's clock, direct writes to the user row, a read-back of
 * the saved row, entry to the main screen, and a host run that captures the console. StartUpTests
 * checks the user row and tables a fresh start loads, the switch from the start screen to main,
 * and that a purchase survives a restart.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Y = Yishimu;

/// <summary>Helpers for the start-up, stamina, first-run and guide tests.</summary>
public static class StartUpHelp
{
    /// <summary>GameControl's clock: seconds since its 2017 origin.</summary>
    public static int Now()
    {
        DateTime n = DateTime.Now;
        // Each year counts 365 days and DayOfYear starts at 1. For example, 2 January 2018 at
        // 00:00:10 gives 31536000 + 172800 + 10 = 31708810.
        return 31536000 * (n.Year - 2017) + 86400 * n.DayOfYear + 3600 * n.Hour + 60 * n.Minute + n.Second;
    }

    public static void SetUser(string column, object value)
    {
        // Only the row with id 1 is updated, and the value is saved as text.
        Y.SingleTon<DBManager>.Instance.db.UpdateValues("user", new[] { column }, new[] { value.ToString() }, "id", "=", "1");
    }

    /// <summary>The user row as saved, read by a new UserManager.</summary>
    public static UserData Saved()
    {
        UserManager u = new UserManager();
        u.InitUserData();
        return u.vo;
    }

    /// <summary>Builds the scene and enters the main screen with R.</summary>
    public static GameScene Main()
    {
        GameScene s = Scene.Start();
        Input.PressKey(KeyCode.R);
        // Three frames let the R press take effect and the main screen open.
        Scene.Frames(3);
        return s;
    }

    public static string Host(string input)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        // The console is restored in finally, so a failing run does not leave later output
        // captured.
        try { Program.Run(new StringReader(input), true); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}

public class StartUpTests
{
    [Fact]
    public void FirstStartLoadsUserRowAndTablesThenAPressOnTheStartScreenSwitchesToMain()
    {
        Scene.Fresh();
        GameScene s = Scene.Start();
        Scene.Frames(2);
        UserManager u = Y.SingleTon<UserManager>.Instance;
        JsonDataManager j = Y.SingleTon<JsonDataManager>.Instance;
        // A fresh user: id 1, an empty name, sex -1, level 1, 1000 gold and 30 stamina.
        Assert.Equal("1,,-1,1,1000,30", string.Join(",", u.vo.id, u.vo.name, u.vo.sex, u.vo.level, u.vo.money, u.vo.stamina));
        Assert.Equal(j.itemList.Count, u.itemList.Count);
        Assert.True(j.levelData.Count > 0 && j.playerList.Count > 1 && j.signData.Count == 15 && j.nameData.Count > 0);
        Assert.True(s.basicScene.startScene.activeSelf && !s.basicScene.main.activeSelf);
        // Inactive Main: the singleton still finds its MainControl, under either namespace.
        Assert.Same(s.mainControl, Lanvifen.SingleTonMono<MainControl>.Instance);
        Assert.Same(s.mainControl, Y.SingleTonMono<MainControl>.Instance);

        // A press and release far off screen, two frames apart, is enough to leave the start
        // screen.
        Input.MouseDown(new Vector3(-5000, -5000, 0));
        Scene.Frames(2);
        Input.MouseUp(new Vector3(-5000, -5000, 0));
        Scene.Frames(1);
        Assert.True(s.basicScene.main.activeSelf && !s.basicScene.startScene.activeSelf);
        // Both namespaces' singletons hand back the same BaseState, which is now in the main
        // state.
        Assert.Same(Y.SingleTon<BaseState>.Instance, Lanvifen.SingleTon<BaseState>.Instance);
        Assert.Equal(BaseState.stateId.main, Lanvifen.SingleTon<BaseState>.Instance.StateId);
        Assert.Equal("", STATE_DEFINE.State);
    }

    [Fact]
    public void PurchaseSavedByUpdateValuesIsReadBackAfterRestart()
    {
        Scene.Fresh();
        StartUpHelp.Main();
        Scene.Play("StaminaPlus\nBuySt1");
        Scene.Restart();
        Scene.Start();
        Assert.Equal(500, Y.SingleTon<UserManager>.Instance.vo.money);
        // BuySt1 took 500 of the 1000 gold and added 3 stamina, 30 + 3 = 33, and both values load
        // again after the restart.
        Assert.Equal(33, Y.SingleTon<UserManager>.Instance.vo.stamina);
    }
}
