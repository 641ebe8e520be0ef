using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void HostBeginsAtTheLogoLoadsMainShowsEachScreenOnLookOpensALevelByItsButtonAndQuitsOnSecondEscape()
    {
        Scene.Fresh();
        string text = StartUpHelp.Host("wait 3\nlook\nR\nwait 1\nlook\n3\nwait 1\nEscape\nEscape\nwait 60\n");
        string[] seen = { "logo: fading in", "loading bar: 1", "logo: closed", "saved data loaded: user 1", "in StartState", "loading screen: closed",
            "    StartScene", "in MainState", "first-run panel: shown", "      StaminaText \"30/30\"", "LevelNotice: shown \"4\"", "quit" };
        int at = 0;
        foreach (string s in seen)
        {
            Assert.True(text.IndexOf(s, at) >= at, s + " in order in:\n" + text);
            at = text.IndexOf(s, at);
        }
        Assert.True(UnityEngine.Time.time < 10);
        // Quitting disables GameControl, which stamps the time for the next start's catch-up.
        Assert.True(UnityEngine.PlayerPrefs.GetInt("lastTimes", 0) > 0);
    }
}
