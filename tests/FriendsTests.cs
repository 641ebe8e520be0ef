/*
 * Checks the friends panel as loaded from the save: pending requests, gifts waiting to be
 * received, and friends that stamina can be sent to. Each test writes robot, untreated and
 * unreceived rows and the user's daily counters before the game starts. It may go online, then
 * opens the panel by activating it and clicks rows by index. A new day, meaning lastRobot differs
 * from today while the server answers, resets the counters and sent flags. Results are confirmed
 * by reloading through UserManager.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Friend requests and stamina gifts (MainDataControl, RobotPanel, PetButton).</summary>
public class FriendsTests
{
    // Until the menu bar is built, the panel is opened as its button opens it.
    static RobotPanel Open(GameScene s)
    {
        s.robotPanel.SetActive(true);
        return s.robotPanel.GetComponent<RobotPanel>();
    }

    /// <summary>Clicks the button of the list's row at that index (a row is named by the friend's id).</summary>
    static void Click(Transform list, int row, string button) { Scene.Play(list.name + "/" + list.GetChild(row).name + "/" + button); }

    /// <summary>
    /// Row names in child order, comma-joined; an empty list gives an empty string.
    /// </summary>
    static string Names(Transform list) { return string.Join(",", list.Cast<Transform>().Select(c => c.name)); }

    static void Add(SQLiteHelper db, string table, params int[] ids)
    {
        foreach (int id in ids) db.InsertValues(table, new string[] { "id" }, new string[] { id.ToString() });
    }

    /// <summary>
    /// Inserts a friend row with its sent and recieved flags.
    /// </summary>
    static void Friend(SQLiteHelper db, int id, int sent, int recieved)
    {
        db.InsertValues("robot", new string[] { "id", "sent", "recieved" }, new string[] { id.ToString(), sent.ToString(), recieved.ToString() });
    }

    /// <summary>
    /// Sets the day's receive and send counts on user row 1; the tests find the caps at 5 received
    /// and 8 sent.
    /// </summary>
    static void Counters(SQLiteHelper db, int receiveSt, int sendSt)
    {
        db.UpdateValues("user", new string[] { "receiveSt", "sendSt" }, new string[] { receiveSt.ToString(), sendSt.ToString() }, "id", "=", "1");
    }

    [Fact]
    public void NewDayResetsCountersAndFlagsThenARequestIsAcceptedAGiftReceivedAndStaminaSent()
    {
        Scene.Fresh();
        PlayerPrefs.SetString("lastRobot", "2000-01-01");
        // An old lastRobot date with the server running makes this a new day; both friends start
        // with sent = 1.
        Daily.Save(db => { Friend(db, 2, 1, 1); Friend(db, 3, 1, 1); Add(db, "untreated", 0); Add(db, "unreceived", 2); Counters(db, 5, 8); });
        using (Daily.Online())
        {
            GameScene s = Daily.Map();
            MainDataControl m = s.mainData;
            int stamina = Daily.UserManager.vo.stamina;
            Open(s);
            Assert.Equal(Daily.Today, PlayerPrefs.GetString("lastRobot", "0"));
            Daily.UserManager.InitUntreated();
            Daily.UserManager.InitUnreceived();
            Assert.Equal(Daily.UserManager.UntreateddList.Count, m.robotRequestParents.childCount);
            Assert.Equal("0", m.robotRequestParents.GetChild(0).name);
            Assert.Equal(Daily.UserManager.UnreceivedList.Count, m.panel1Parents.childCount);
            Assert.Equal("2,3", Names(m.panel2Parents));
            // The reset cleared every sent flag, so friends 2 and 3 are both listed for sending.
            Assert.All(Daily.UserManager.robotList, r => Assert.Equal(0, r.sent));

            int requests = m.robotRequestParents.childCount;
            Click(m.robotRequestParents, 0, "Agree");
            Assert.Equal(requests - 1, m.robotRequestParents.childCount);
            // Each remaining request row is 218 high, less 10 overall: with 3 requests, 2 rows
            // remain and the list is 426.
            Assert.Equal(218 * (requests - 1) - 10, ((RectTransform)m.robotRequestParents).sizeDelta.y);
            Daily.UserManager.InitUntreated();
            Daily.UserManager.InitRobotData();
            Assert.DoesNotContain(0, Daily.UserManager.UntreateddList);
            Assert.Contains(0, Daily.UserManager.robotIdList);

            // A tab shows its list and hides the others.
            Scene.Play("GiftsTab");
            Assert.Null(Engine.Find("RequestsPanel"));
            int gift = int.Parse(m.panel1Parents.GetChild(0).name);
            Click(m.panel1Parents, 0, "Receive");
            Assert.Null(Engine.Find("RobotTips"));
            Scene.Play("SendGiftsTab");
            Assert.Null(Engine.Find("GiftsPanel"));
            Click(m.panel2Parents, 0, "Send");
            // A gift received and one sent each add one to the stamina shown.
            Assert.Equal(stamina + 2, Daily.UserManager.vo.stamina);
            Daily.UserManager.InitUserData();
            Daily.UserManager.InitUnreceived();
            Daily.UserManager.InitRobotData();
            // Both are saved at once: a reload keeps them.
            Assert.Equal(stamina + 2, Daily.UserManager.vo.stamina);
            // Counters saved as 5 and 8 were reset by the new day, then one receive and one send
            // made each 1.
            Assert.Equal(1, Daily.UserManager.vo.receiveSt);
            Assert.Equal(1, Daily.UserManager.vo.sendSt);
            Assert.DoesNotContain(gift, Daily.UserManager.UnreceivedList);
            Assert.Equal(1, Daily.UserManager.robotList.Single(r => r.id == 2).sent);
            Assert.Equal("3", Names(m.panel2Parents));
        }
    }

    [Fact]
    public void SameDayKeepsFlagsRowsActOnTheirCurrentIndexAndDailyCapsRefuseWithATip()
    {
        Scene.Fresh();
        PlayerPrefs.SetString("lastRobot", DateTime.Now.ToString("yyyy-MM-dd"));
        // Same day: friend 2 keeps sent = 1, so only 3 and 4 are listed for sending, and counts of
        // 4 and 7 are each one below their caps.
        Daily.Save(db => { Friend(db, 2, 1, 1); Friend(db, 3, 0, 1); Friend(db, 4, 0, 0); Add(db, "untreated", 0, 1); Add(db, "unreceived", 2, 3); Counters(db, 4, 7); });
        using (Daily.Online())
        {
            GameScene s = Daily.Map();
            MainDataControl m = s.mainData;
            RobotPanel robots = Open(s);
            Assert.Equal("0,1", Names(m.robotRequestParents));
            Assert.Equal("2,3", Names(m.panel1Parents));
            Assert.Equal("3,4", Names(m.panel2Parents));

            // Declining row 0 (id 0) leaves id 1 at index 0, which is then accepted; the emptied
            // list shows requestTips.
            Click(m.robotRequestParents, 0, "Disagree");
            Assert.Equal("1", Names(m.robotRequestParents));
            Click(m.robotRequestParents, 0, "Agree");
            Assert.True(m.requestTips.activeSelf);
            Daily.UserManager.InitUntreated();
            Daily.UserManager.InitRobotData();
            Assert.Empty(Daily.UserManager.UntreateddList);
            // The accepted id is appended after the existing friends.
            Assert.Equal(new[] { 2, 3, 4, 1 }, Daily.UserManager.robotIdList);

            int stamina = Daily.UserManager.vo.stamina;
            Scene.Play("GiftsTab");
            Click(m.panel1Parents, 0, "Receive");
            // The first receive raises the count to the cap of 5; the second is refused with a tip
            // and leaves gift 3 listed.
            Click(m.panel1Parents, 0, "Receive");
            Assert.Equal("3", Names(m.panel1Parents));
            Assert.Contains("上限", robots.panel1Tips.transform.GetChild(0).GetComponent<Text>().text);
            Scene.Play("CloseRobotTips");
            Assert.False(robots.panel1Tips.activeSelf);
            Scene.Play("SendGiftsTab");
            Click(m.panel2Parents, 0, "Send");
            // Likewise, the first send reaches 8 and the second is refused, so stamina rose by 2
            // in all.
            Click(m.panel2Parents, 0, "Send");
            Assert.Equal("4", Names(m.panel2Parents));
            Assert.True(robots.panel1Tips.activeSelf);
            Assert.Equal(stamina + 2, Daily.UserManager.vo.stamina);
            Daily.UserManager.InitUserData();
            Daily.UserManager.InitUnreceived();
            Daily.UserManager.InitRobotData();
            Assert.Equal(new[] { 5, 8 }, new[] { Daily.UserManager.vo.receiveSt, Daily.UserManager.vo.sendSt });
            Assert.Equal(new[] { 3 }, Daily.UserManager.UnreceivedList);
            // Sent flags in robotList order 2, 3, 4, 1: only friend 3 gained one.
            Assert.Equal(new[] { 1, 1, 0, 0 }, Daily.UserManager.robotList.Select(r => r.sent));
        }
    }

    [Fact]
    public void OfflineNoDailyResetNoSendListAndTenFriendsGetNoRequests()
    {
        Scene.Fresh();
        PlayerPrefs.SetString("lastRobot", "2000-01-01");
        // Ten friends and counters at their caps; no server runs.
        Daily.Save(db => { for (int i = 0; i < 10; i++) Friend(db, i, 0, 0); Add(db, "untreated", 11); Add(db, "unreceived", 0); Counters(db, 5, 8); });
        GameScene s = Daily.Map();
        MainDataControl m = s.mainData;
        Open(s);
        Assert.Equal("2000-01-01", PlayerPrefs.GetString("lastRobot", "0"));
        // With ten friends, request 11 is not listed and the tips show instead.
        Assert.Equal("", Names(m.robotRequestParents));
        Assert.True(m.requestTips.activeInHierarchy);
        // Gift 0 is still listed, but no friend appears for sending, and the saved counters keep 5
        // and 8.
        Assert.Equal("0", Names(m.panel1Parents));
        Assert.Equal("", Names(m.panel2Parents));
        Daily.UserManager.InitUserData();
        Assert.Equal(new[] { 5, 8 }, new[] { Daily.UserManager.vo.receiveSt, Daily.UserManager.vo.sendSt });
    }
}
