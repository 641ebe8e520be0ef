using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game for each test: its own data folder, no objects, no singletons, no proxy.
/// </summary>
public static class Scene
{
    public static string Fresh()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        Environment.SetEnvironmentVariable("http_proxy", null);
        Engine.Reset();
        ForgetSingletons();
        STATE_DEFINE.State = string.Empty;
        return folder;
    }

    /// <summary>The game as it starts: the Logo scene, then frames until the Main scene is loaded and active.</summary>
    public static GameScene Start()
    {
        Program.Begin();
        for (int i = 0; i < 200 && (GameScene.Current == null || !GameScene.Current.root.activeSelf); i++) Engine.Step();
        Engine.Step();
        return GameScene.Current;
    }

    /// <summary>Lines typed into the start, each run as the start runs it; gives what the start printed meanwhile.</summary>
    public static string Play(string lines)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string line in lines.Split('\n')) Program.Play(line.Trim());
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Each part is in the text, in that order.</summary>
    public static void InOrder(string text, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            Assert.True(text.IndexOf(part, at) >= at, part + " in order in:\n" + text);
            at = text.IndexOf(part, at);
        }
    }

    /// <summary>As after a restart: the same data folder, nothing in memory.</summary>
    public static void Restart()
    {
        Engine.Reset();
        ForgetSingletons();
    }

    static void ForgetSingletons()
    {
        foreach (Type type in typeof(GameControl).Assembly.GetTypes())
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && !t.ContainsGenericParameters && t.Namespace == "Yishimu" && t.Name.StartsWith("SingleTon"))
                    t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public static void Frames(int n)
    {
        Engine.Run(n);
    }
}
