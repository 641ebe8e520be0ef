using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Y = Yishimu;

public class StaminaTests
{
    const string Readme = "wait 3\nR\nwait 0.5\nRandomName\nBoy\nComplete\nwait 2\nEscape\nEscape\n";

    /// <summary>A saved game whose user row holds the values, last stamped secondsAway ago (0: no stamp).</summary>
    static void SavedGame(int stamina, int rewardST, int secondsAway)
    {
        Scene.Fresh();
        Scene.Start();
        StartUpHelp.SetUser("stamina", stamina);
        StartUpHelp.SetUser("rewardST", rewardST);
        if (secondsAway > 0) PlayerPrefs.SetInt("lastTimes", StartUpHelp.Now() - secondsAway);
        Scene.Restart();
    }

    [Fact]
    public void HostReadmeRunShowsStaminaCaughtUpAfterTimeAwayAndSavesIt()
    {
        Scene.Fresh();
        Assert.Contains("stamina 30/30 (saved: 30)", StartUpHelp.Host(Readme));
        StartUpHelp.SetUser("stamina", 20);
        PlayerPrefs.SetInt("lastTimes", StartUpHelp.Now() - 200);
        Scene.Restart();
        string text = StartUpHelp.Host(Readme);
        int before = text.IndexOf("stamina 20;"), after = text.IndexOf("stamina 22/30 (saved: 22)");
        Assert.True(before >= 0 && after > before, text);
        Assert.DoesNotContain("first-run panel: shown", text);
        Assert.Equal(22, StartUpHelp.Saved().stamina);
    }

    [Fact]
    public void CatchUpStopsAtLevelStaminaPlusRewardAndHidesTheCountdown()
    {
        SavedGame(10, 5, 100000);
        GameScene s = StartUpHelp.Main();
        Scene.Frames(20);
        Assert.Equal(35, GameControl.Instance.totalST);
        Assert.Equal("35/35", s.mainData.stText.text);
        Assert.Equal("00:00", GameControl.Instance.energyRemindTime);
        Assert.False(s.mainData.StNoticeText.gameObject.activeSelf);
        Assert.Equal(35, StartUpHelp.Saved().stamina);
        GameObject holder = new GameObject("Holder");
        holder.SetActive(false);
        StPanel st = Scene.Ui<StPanel>("StPanel", holder.transform);
        st.st = Scene.Ui<Text>("St"); st.st1Text = Scene.Ui<Text>("St1"); st.st2Text = Scene.Ui<Text>("St2"); st.st3Text = Scene.Ui<Text>("St3");
        holder.SetActive(true);
        Assert.Equal("35/35", st.st.text);
    }

    [Fact]
    public void WithoutAStampTheFirstTickCountsOneSecondShowsTheCountdownAndStampsTheTime()
    {
        SavedGame(20, 0, 0);
        GameScene s = StartUpHelp.Main();
        Scene.Frames(18);
        Assert.Equal("01:29", GameControl.Instance.energyRemindTime);
        Assert.Equal(20, Y.SingleTon<UserManager>.Instance.vo.stamina);
        Assert.InRange(PlayerPrefs.GetInt("lastTimes", 0), StartUpHelp.Now() - 1, StartUpHelp.Now());
        Scene.Frames(4);
        Assert.Equal("20/30", s.mainData.stText.text);
        Assert.True(s.mainData.StNoticeText.gameObject.activeSelf);
        Assert.Matches("^01:(29|28)$", s.mainData.StNoticeText.text);
    }
}
