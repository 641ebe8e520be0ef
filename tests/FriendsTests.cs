using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 14: friend requests and stamina gifts (MainDataControl, RobotPanel, PetButton).</summary>
public class FriendsTests
{
    /// <summary>The main screen's three friend lists with their row prefabs; each row carries a PetButton that its buttons (children 2, 3) call.</summary>
    static MainDataControl Build(out RobotPanel robots)
    {
        GameObject prefabs = Daily.Go("Prefabs", null, false);
        GameObject main = Daily.Go("Main", null, false);
        Transform t = main.transform;
        MainDataControl m = main.AddComponent<MainDataControl>();
        m.stText = Scene.Ui<Text>("StaminaText", t);
        m.StNoticeText = Scene.Ui<Text>("StaminaTimeText", t);
        m.levelText = Scene.Ui<Text>("LevelText", t);
        m.locks = new List<GameObject>();
        m.robotRequestParents = Daily.Go("Requests", t).transform;
        m.panel1Parents = Daily.Go("Gifts", t).transform;
        m.panel2Parents = Daily.Go("Send", t).transform;
        m.requestTips = Daily.Go("RequestTips", t, false);
        m.robotRequestGrids = Row("RequestRow", prefabs, b => b.RobotRequestAgree, b => b.RobotRequestDisagree);
        m.panel1Grids = Row("GiftRow", prefabs, b => b.RecievedSTButton);
        m.panel2Grids = Row("SendRow", prefabs, b => b.SendSTButton);
        robots = Daily.Go("RobotPanel", t).AddComponent<RobotPanel>();
        robots.parents0 = m.robotRequestParents.gameObject;
        robots.parents1 = m.panel1Parents.gameObject;
        robots.parents2 = m.panel2Parents.gameObject;
        robots.panel1Tips = Daily.Labelled("Tips", t, false);
        main.SetActive(true);
        Scene.Frames(1);
        return m;
    }

    static GameObject Row(string name, GameObject prefabs, params Func<PetButton, UnityAction>[] buttons)
    {
        GameObject row = Daily.Go(name, prefabs.transform);
        PetButton b = row.AddComponent<PetButton>();
        Daily.Go("Head", row.transform);
        Scene.Ui<Text>("Message", row.transform);
        for (int i = 0; i < buttons.Length; i++) Daily.Btn("Button" + i, row.transform, buttons[i](b));
        return row;
    }

    static void Click(Transform list, int row, int button) { Engine.Click(list.GetChild(row).GetChild(button).gameObject); }

    static string Names(Transform list) { return string.Join(",", list.Cast<Transform>().Select(c => c.name)); }

    static void Add(SQLiteHelper db, string table, params int[] ids)
    {
        foreach (int id in ids) db.InsertValues(table, new string[] { "id" }, new string[] { id.ToString() });
    }

    static void Friend(SQLiteHelper db, int id, int sent, int recieved)
    {
        db.InsertValues("robot", new string[] { "id", "sent", "recieved" }, new string[] { id.ToString(), sent.ToString(), recieved.ToString() });
    }

    static void Counters(SQLiteHelper db, int receiveSt, int sendSt)
    {
        db.UpdateValues("user", new string[] { "receiveSt", "sendSt" }, new string[] { receiveSt.ToString(), sendSt.ToString() }, "id", "=", "1");
    }

    [Fact]
    public void NewDayResetsCountersAndFlagsThenARequestIsAcceptedAGiftReceivedAndStaminaSent()
    {
        Scene.Fresh();
        PlayerPrefs.SetString("lastRobot", "2000-01-01");
        using (Daily.Online())
        {
            Daily.Start(db => { Friend(db, 2, 1, 1); Friend(db, 3, 1, 1); Add(db, "untreated", 0); Add(db, "unreceived", 2); Counters(db, 5, 8); });
            int stamina = Daily.U.vo.stamina;
            RobotPanel robots;
            MainDataControl m = Build(out robots);
            Assert.Equal(Daily.Today, PlayerPrefs.GetString("lastRobot", "0"));
            Daily.U.InitUntreated();
            Daily.U.InitUnreceived();
            Assert.Equal(Daily.U.UntreateddList.Count, m.robotRequestParents.childCount);
            Assert.Equal("0", m.robotRequestParents.GetChild(0).name);
            Assert.Equal(Daily.U.UnreceivedList.Count, m.panel1Parents.childCount);
            Assert.Equal("2,3", Names(m.panel2Parents));
            Assert.All(Daily.U.robotList, r => Assert.Equal(0, r.sent));

            int requests = m.robotRequestParents.childCount;
            Click(m.robotRequestParents, 0, 2);
            Assert.Equal(requests - 1, m.robotRequestParents.childCount);
            Assert.Equal(218 * (requests - 1) - 10, ((RectTransform)m.robotRequestParents).sizeDelta.y);
            Daily.U.InitUntreated();
            Daily.U.InitRobotData();
            Assert.DoesNotContain(0, Daily.U.UntreateddList);
            Assert.Contains(0, Daily.U.robotIdList);

            int gift = int.Parse(m.panel1Parents.GetChild(0).name);
            Click(m.panel1Parents, 0, 2);
            Assert.False(robots.panel1Tips.activeSelf);
            Click(m.panel2Parents, 0, 2);
            Daily.U.InitUserData();
            Daily.U.InitUnreceived();
            Daily.U.InitRobotData();
            Assert.Equal(stamina + 1, Daily.U.vo.stamina);
            Assert.Equal(1, Daily.U.vo.receiveSt);
            Assert.Equal(1, Daily.U.vo.sendSt);
            Assert.DoesNotContain(gift, Daily.U.UnreceivedList);
            Assert.Equal(1, Daily.U.robotList.Single(r => r.id == 2).sent);
            Assert.Equal("3", Names(m.panel2Parents));
        }
    }

    [Fact]
    public void SameDayKeepsFlagsRowsActOnTheirCurrentIndexAndDailyCapsRefuseWithATip()
    {
        Scene.Fresh();
        PlayerPrefs.SetString("lastRobot", DateTime.Now.ToString("yyyy-MM-dd"));
        using (Daily.Online())
        {
            Daily.Start(db => { Friend(db, 2, 1, 1); Friend(db, 3, 0, 1); Friend(db, 4, 0, 0); Add(db, "untreated", 0, 1); Add(db, "unreceived", 2, 3); Counters(db, 4, 7); });
            RobotPanel robots;
            MainDataControl m = Build(out robots);
            Assert.Equal("0,1", Names(m.robotRequestParents));
            Assert.Equal("2,3", Names(m.panel1Parents));
            Assert.Equal("3,4", Names(m.panel2Parents));

            Click(m.robotRequestParents, 0, 3);
            Assert.Equal("1", Names(m.robotRequestParents));
            Click(m.robotRequestParents, 0, 2);
            Assert.True(m.requestTips.activeSelf);
            Daily.U.InitUntreated();
            Daily.U.InitRobotData();
            Assert.Empty(Daily.U.UntreateddList);
            Assert.Equal(new[] { 2, 3, 4, 1 }, Daily.U.robotIdList);

            int stamina = Daily.U.vo.stamina;
            Click(m.panel1Parents, 0, 2);
            Click(m.panel1Parents, 0, 2);
            Assert.Equal("3", Names(m.panel1Parents));
            Assert.Contains("上限", robots.panel1Tips.transform.GetChild(0).GetComponent<Text>().text);
            robots.ClosePanel1Tips();
            Click(m.panel2Parents, 0, 2);
            Click(m.panel2Parents, 0, 2);
            Assert.Equal("4", Names(m.panel2Parents));
            Assert.True(robots.panel1Tips.activeSelf);
            Daily.U.InitUserData();
            Daily.U.InitUnreceived();
            Daily.U.InitRobotData();
            Assert.Equal(new[] { 5, 8 }, new[] { Daily.U.vo.receiveSt, Daily.U.vo.sendSt });
            Assert.Equal(stamina + 1, Daily.U.vo.stamina);
            Assert.Equal(new[] { 3 }, Daily.U.UnreceivedList);
            Assert.Equal(new[] { 1, 1, 0, 0 }, Daily.U.robotList.Select(r => r.sent));
        }
    }

    [Fact]
    public void OfflineNoDailyResetNoSendListAndTenFriendsGetNoRequests()
    {
        Scene.Fresh();
        PlayerPrefs.SetString("lastRobot", "2000-01-01");
        Daily.Start(db => { for (int i = 0; i < 10; i++) Friend(db, i, 0, 0); Add(db, "untreated", 11); Add(db, "unreceived", 0); Counters(db, 5, 8); });
        RobotPanel robots;
        MainDataControl m = Build(out robots);
        Assert.Equal("2000-01-01", PlayerPrefs.GetString("lastRobot", "0"));
        Assert.Equal("", Names(m.robotRequestParents));
        Assert.True(m.requestTips.activeSelf);
        Assert.Equal("0", Names(m.panel1Parents));
        Assert.Equal("", Names(m.panel2Parents));
        Daily.U.InitUserData();
        Assert.Equal(new[] { 5, 8 }, new[] { Daily.U.vo.receiveSt, Daily.U.vo.sendSt });
    }
}
