/*
 * Runs the whole program through StartUpHelp.Host with typed input and checks that the log shows
 * each start-up stage in order.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void HostBeginsAtTheLogoLoadsMainShowsEachScreenOnLookOpensALevelByItsButtonAndQuitsOnSecondEscape()
    {
        Scene.Fresh();
        string text = StartUpHelp.Host("wait 3\nlook\nR\nwait 1\nlook\n0\nwait 1\nEscape\nEscape\nwait 60\n");
        Scene.InOrder(text, "logo: fading in", "loading bar: 1", "logo: closed", "saved data loaded: user 1", "in StartState", "loading screen: closed",
            "    StartScene", "in MainState", "first-run panel: shown", "      StaminaText \"30/30\"", "LevelNotice: shown \"1\"", "quit");
        // The "wait 60" comes after the quit, so a clock under 10 shows the run stopped at the
        // second Escape.
        Assert.True(UnityEngine.Time.time < 10);
        // Quitting disables GameControl, which stamps the time for the next start's catch-up.
        Assert.True(UnityEngine.PlayerPrefs.GetInt("lastTimes", 0) > 0);
    }
}
