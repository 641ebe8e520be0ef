using System;
using System.IO;
using System.Threading;
using Xunit;

/// <summary>String content from the game's server, reachability (NetWorkManager, TestPools).</summary>
public class NetworkTests
{
    /// <summary>Starts the game and runs frames until the log holds the line (at most 5 s of waiting); gives the log.</summary>
    static string Run(string until)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Scene.Start();
            for (int i = 0; i < 500 && !log.ToString().Contains(until); i++)
            {
                Scene.Frames(1);
                Thread.Sleep(10);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void RequestReachesTheServerThroughTheProxyAndLogsItsTextAndTestPoolsSeesWifi()
    {
        Scene.Fresh();
        using (Daily.Online())
        {
            string log = Run("string content");
            Assert.Contains("string content from the stand-in server", log);
            Assert.Contains("使用Wi-Fi！！！", log);
            Assert.DoesNotContain("没有联网", log);
        }
    }

    [Fact]
    public void WithoutProxyTheRequestLogsItsErrorAndTestPoolsSeesNoNetwork()
    {
        Scene.Fresh();
        string log = Run("no network");
        Assert.Contains("Cannot resolve destination host: no network", log);
        Assert.Contains("没有联网！！！", log);
        Assert.DoesNotContain("Wi-Fi", log);
    }
}
