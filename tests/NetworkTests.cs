using System;
using System.IO;
using System.Threading;
using Xunit;

public class NetworkTests
{
    /// <summary>Adds NetWorkManager and TestPools and runs frames until the log holds the line (at most 5 s of waiting); gives the log.</summary>
    static string Run(string until)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Scene.Add<NetWorkManager>("NetWorkManager");
            Scene.Add<TestPools>("TestPools");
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
        StandInServer.Server server = new StandInServer.Server(0);
        server.Start();
        try
        {
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
            string log = Run("string content");
            Assert.Contains("string content from the stand-in server", log);
            Assert.Contains("使用Wi-Fi！！！", log);
            Assert.DoesNotContain("没有联网", log);
        }
        finally
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
            server.Stop();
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
