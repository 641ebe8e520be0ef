/*
 * Drives the daily sign-in panel through the scene. Each test starts from Scene.Fresh, builds the
 * map with Daily.Map, opens the panel, taps a day card with Scene.Play, then checks the gold, the
 * saved sign-in date, the PlayerPrefs counters DATA and WEEKID, and the marks on the cards. Inside
 * Daily.Online the SignTimeManager has today's time. Without it, timeNow stays null and sign-in is
 * refused. Scene.Restart keeps the data folder, so a second Daily.Map reads the same saved row.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Daily sign-in (SignPanel, SignTimeManager).</summary>
public class SignInTests
{
    /// <summary>A part of a day card: 1 today's mark, 3 the signed mark (child 0 of the panel is its backdrop).</summary>
    static GameObject Part(GameScene s, int day, int child) { return s.signPanel.transform.GetChild(day).GetChild(child).gameObject; }

    // Until the menu bar is built, the panel is opened as its button opens it.
    static void Open(GameScene s)
    {
        // Turning the panel off first makes the next SetActive(true) a real change, so its enable
        // handling runs even when the panel is already shown.
        s.signPanel.SetActive(false);
        s.signPanel.SetActive(true);
    }

    static void SignedOn(string date)
    {
        // Writes the user row's stTime column straight into the saved database, so the next load
        // sees that day as the last sign-in.
        Daily.Save(db => db.UpdateValues("user", new string[] { "stTime" }, new string[] { date }, "id", "=", "1"));
    }

    static long Gold()
    {
        // Rereads the user row first, so the gold comes from storage and not from what a panel
        // last showed.
        Daily.UserManager.InitUserData();
        return Daily.UserManager.vo.money;
    }

    [Fact]
    public void OnlineDay1PaysItsGoldOnceShowsItAndStaysSignedAfterRestart()
    {
        Scene.Fresh();
        using (Daily.Online())
        {
            GameScene s = Daily.Map();
            Assert.Equal(Daily.Today, Yishimu.SingleTonMono<SignTimeManager>.Instance.timeNow);
            Open(s);
            Assert.True(Part(s, 1, 1).activeSelf);
            // A fresh user has 1000 gold, as the offline test shows, so day 1 pays 200: 1000 + 200
            // = 1200.
            Scene.Play("Sign1");
            Assert.Equal(1200, Gold());
            Assert.Equal("1200", s.mainControl.goldText.text);
            Assert.Equal(Daily.Today, Daily.UserManager.vo.stTime);
            Assert.Equal(1, PlayerPrefs.GetInt("DATA"));
            Assert.True(Part(s, 1, 3).activeSelf);
            Assert.True(Engine.Find("ShowReward") != null);
            Assert.Equal("X 200", Engine.Find("Reward0").transform.GetChild(0).GetComponent<Text>().text);
            Scene.Play("CloseReward");
            Assert.Null(Engine.Find("ShowReward"));
            // A second tap on the same day pays nothing: the gold stays at 1200.
            Scene.Play("Sign1");
            Assert.Equal(1200, Gold());

            Scene.Restart();
            s = Daily.Map();
            Open(s);
            Assert.True(Part(s, 1, 3).activeSelf);
            Scene.Play("Sign1");
            Assert.Equal(1200, Gold());
            Assert.Equal(1, PlayerPrefs.GetInt("DATA"));
        }
    }

    [Fact]
    public void OfflineFirstRunShowsTheWeekAndRefusesSignInWithItsMessage()
    {
        Scene.Fresh();
        GameScene s = Daily.Map();
        Assert.Null(Yishimu.SingleTonMono<SignTimeManager>.Instance.timeNow);
        // Daily.Log captures what the open prints, so a thrown error would show up as "Exception".
        string log = Daily.Log(() => Open(s));
        Assert.DoesNotContain("Exception", log);
        Assert.True(Part(s, 1, 1).activeSelf);
        Assert.False(Part(s, 1, 3).activeSelf);
        Assert.True(Part(s, 7, 6).activeSelf);
        log += Scene.Play("Sign1");
        Assert.Contains("网络不佳不可以签到", log);
        Assert.Equal(1000, Gold());
        // The refused sign-in leaves stTime empty and never creates the DATA key.
        Assert.Equal("", Daily.UserManager.vo.stTime);
        Assert.False(PlayerPrefs.HasKey("DATA"));
        Assert.Null(Engine.Find("ShowReward"));
    }

    [Fact]
    public void Day7OpenedTwicePaysRow7AndTurnsTheWeekOnceSoTheNextDay1PaysRow8()
    {
        Scene.Fresh();
        // DATA 6 means six days are signed, so day 7 is next. A past stTime leaves today unsigned.
        PlayerPrefs.SetInt("DATA", 6);
        SignedOn("2000-01-01");
        using (Daily.Online())
        {
            GameScene s = Daily.Map();
            Open(s);
            // The second open checks that the week turns only once.
            Open(s);
            Scene.Play("Sign7");
            // Day 7 pays 300 gold and skill 1: 1000 + 300 = 1300.
            Assert.Equal(1300, Gold());
            Daily.UserManager.InitSkillData();
            Assert.Equal(new[] { 1 }, Daily.UserManager.skillList);
            Assert.Equal(1, PlayerPrefs.GetInt("WEEKID"));
            Open(s);
            Assert.Equal(1, PlayerPrefs.GetInt("WEEKID"));

            // The next day: the last sign-in is no longer today's.
            Scene.Restart();
            // DATA is 7 after day 7, so this day 1 pays row 8, which is 300 more: 1300 + 300 =
            // 1600. DATA goes back to 1.
            SignedOn("2000-01-02");
            s = Daily.Map();
            Open(s);
            Assert.True(Part(s, 1, 1).activeSelf);
            Scene.Play("Sign1");
            Assert.Equal(1600, Gold());
            Assert.Equal(1, PlayerPrefs.GetInt("DATA"));
        }
    }
}
