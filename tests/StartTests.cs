using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void HostStartsInTheStartScreenSwitchesOnRAndQuitsOnSecondEscape()
    {
        Scene.Fresh();
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            Program.Run(new StringReader("R\nEscape\nEscape\nwait 60\n"), true);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        string text = output.ToString();
        Assert.Contains("saved data loaded: user 1", text);
        Assert.True(text.IndexOf("in StartState") < text.IndexOf("in MainState"));
        Assert.Contains("first-run panel: shown", text);
        Assert.EndsWith("quit" + System.Environment.NewLine, text);
        Assert.True(UnityEngine.Time.time < 10);
        // Quitting disables GameControl, which stamps the time for the next start's catch-up.
        Assert.True(UnityEngine.PlayerPrefs.GetInt("lastTimes", 0) > 0);
    }
}
