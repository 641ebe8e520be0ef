using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yishimu;

/// <summary>Job 13: daily sign-in (SignPanel, SignTimeManager).</summary>
public class SignInTests
{
    /// <summary>The seven day cards (child 1 today, 3 claimed, 5 the sign button, 6 mask), opened once the time has come, as on the main screen.</summary>
    static SignPanel Open()
    {
        Daily.Main();
        GameObject x, y;
        Daily.Eggs(out x, out y);
        GameObject go = Daily.Go("SignPanel", null, false);
        SignPanel p = go.AddComponent<SignPanel>();
        GameObject[] day = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            day[i] = Daily.Go("Day" + (i + 1), go.transform);
            for (int c = 0; c < 7; c++)
                if (c == 5) Scene.Ui<Button>("Sign", day[i].transform);
                else Daily.Go("Part" + c, day[i].transform);
        }
        Daily.Set(p, "day", day);
        go.SetActive(true);
        return p;
    }

    static GameObject Part(SignPanel p, int day, int child)
    {
        return Daily.Get<GameObject[]>(p, "day")[day - 1].transform.GetChild(child).gameObject;
    }

    static void Click(SignPanel p, int day) { Engine.Click(Part(p, day, 5)); }

    static void SignedOn(SQLiteHelper db, string date)
    {
        db.UpdateValues("user", new string[] { "stTime" }, new string[] { date }, "id", "=", "1");
    }

    static long Gold()
    {
        Daily.U.InitUserData();
        return Daily.U.vo.money;
    }

    [Fact]
    public void OnlineTimeIsTodayAndDay1PaysItsGoldOnceEvenAfterRestart()
    {
        Scene.Fresh();
        using (Daily.Online())
        {
            Assert.Equal(Daily.Today, Daily.Start().timeNow);
            SignPanel p = Open();
            Assert.True(Part(p, 1, 1).activeSelf);
            Click(p, 1);
            Assert.Equal(1200, Gold());
            Assert.Equal(Daily.Today, Daily.U.vo.stTime);
            Assert.Equal(1, PlayerPrefs.GetInt("DATA"));
            Assert.True(Part(p, 1, 3).activeSelf);
            Assert.Equal("X 200", SingleTonMono<DrawPanel>.Instance.rewards[0].transform.GetChild(0).GetComponent<Text>().text);
            Click(p, 1);
            Assert.Equal(1200, Gold());

            Scene.Restart();
            Daily.Start();
            p = Open();
            Assert.True(Part(p, 1, 3).activeSelf);
            Click(p, 1);
            Assert.Equal(1200, Gold());
            Assert.Equal(1, PlayerPrefs.GetInt("DATA"));
        }
    }

    [Fact]
    public void OfflineTimeStaysNullAndSignInIsRefusedWithItsMessage()
    {
        Scene.Fresh();
        PlayerPrefs.SetInt("DATA", 1);
        Assert.Null(Daily.Start(db => SignedOn(db, "2000-01-01")).timeNow);
        StringWriter log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            Click(Open(), 1);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("网络不佳不可以签到", log.ToString());
        Assert.Equal(1000, Gold());
        Assert.Equal("2000-01-01", Daily.U.vo.stTime);
        Assert.Equal(1, PlayerPrefs.GetInt("DATA"));
    }

    [Fact]
    public void Day7PaysRow7AndStartsWeek2WhoseDay1PaysRow8()
    {
        Scene.Fresh();
        PlayerPrefs.SetInt("DATA", 6);
        using (Daily.Online())
        {
            Daily.Start(db => SignedOn(db, "2000-01-01"));
            SignPanel p = Open();
            Click(p, 7);
            Assert.Equal(1, PlayerPrefs.GetInt("WEEKID"));
            Assert.Equal(1300, Gold());
            Daily.U.InitSkillData();
            Assert.Equal(new[] { 1 }, Daily.U.skillList);

            // The next day: the last sign-in is no longer today's.
            SignedOn(Daily.Db, "2000-01-02");
            Daily.U.InitUserData();
            p.gameObject.SetActive(false);
            p.gameObject.SetActive(true);
            Assert.True(Part(p, 1, 1).activeSelf);
            Click(p, 1);
            Assert.Equal(1600, Gold());
            Assert.Equal(1, PlayerPrefs.GetInt("DATA"));
        }
    }
}
