using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

/// <summary>
/// The start: builds the game's objects, then runs frames until Application.Quit. Each line on
/// standard input is one frame's input: a key name presses that key, an object's name clicks its
/// Button, "wait N" lets N seconds pass; the end of input quits. With --fast the frames run as fast
/// as they can instead of in real time.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        return Run(Console.In, Array.IndexOf(args, "--fast") >= 0);
    }

    public static int Run(TextReader input, bool fast)
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            for (string line = input.ReadLine(); line != null; line = input.ReadLine()) lines.Add(line.Trim());
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        LogoScene logo = LogoScene.Build();
        while (GameScene.Current == null || !GameScene.Current.root.activeSelf) Engine.Step();
        GameScene scene = GameScene.Current;
        UserData vo = SingleTon<UserManager>.Instance.vo;
        Console.WriteLine("saved data loaded: user " + vo.id + " \"" + vo.name + "\", level " + vo.level + ", gold " + vo.money + ", stamina " + vo.stamina
            + "; tables loaded: " + SingleTon<JsonDataManager>.Instance.levelData.Count + " levels, " + SingleTon<JsonDataManager>.Instance.itemList.Count + " items, "
            + SingleTon<JsonDataManager>.Instance.petData.Count + " pets, " + SingleTon<JsonDataManager>.Instance.skillList.Count + " skills");
        Watch watch = new Watch(scene);
        int idle = 0;
        while (!Engine.QuitRequested)
        {
            string line;
            if (idle > 0) idle--;
            else if (fast ? lines.TryTake(out line, Timeout.Infinite) : lines.TryTake(out line)) idle = Apply(line);
            else if (lines.IsCompleted) Application.Quit();
            Engine.Step();
            watch.Report();
            if (!fast) Thread.Sleep((int)(Engine.FrameTime * 1000));
        }
        // As the engine does on quit: every object is disabled and destroyed.
        UnityEngine.Object.DestroyImmediate(scene.root);
        Console.WriteLine("quit");
        return 0;
    }

    /// <summary>Applies one line of input; gives the count of frames to run before the next line.</summary>
    static int Apply(string line)
    {
        KeyCode key;
        if (line.StartsWith("wait ")) return (int)(float.Parse(line.Substring(5)) / Engine.FrameTime);
        if (Enum.TryParse(line, true, out key)) Input.PressKey(key);
        else if (Engine.Find(line) != null && Engine.Find(line).GetComponent<Button>() != null) Engine.Click(Engine.Find(line));
        else if (line.Length > 0) Console.WriteLine("no key or button named " + line);
        return 0;
    }

    /// <summary>Prints what a player would see change: the stamina shown, the panels and messages of the first screens.</summary>
    class Watch
    {
        readonly GameScene scene;
        string stamina, error, name;
        bool firstPanel, guide;

        public Watch(GameScene scene) { this.scene = scene; }

        public void Report()
        {
            string st = scene.mainData.stText.text;
            if (st != stamina && st.Length > 0) Console.WriteLine("stamina " + st + " (saved: " + SavedStamina() + ")");
            stamina = st;
            Say("first-run panel: " + (scene.firstPanel.gameObject.activeInHierarchy ? "shown" : "closed"), ref firstPanel, scene.firstPanel.gameObject.activeInHierarchy);
            Say("name: " + scene.firstPanel.nameText.text, ref name, scene.firstPanel.nameText.text.Length > 0 ? scene.firstPanel.nameText.text : null);
            Say("message: " + scene.firstPanel.errorText.text, ref error, scene.firstPanel.errorPanel.activeInHierarchy ? scene.firstPanel.errorText.text : null);
            Say("tutorial: " + (scene.guide.maskTra.gameObject.activeInHierarchy ? "shown" : "closed"), ref guide, scene.guide.maskTra.gameObject.activeInHierarchy);
        }

        static int SavedStamina()
        {
            // Closed at once, so that the read holds no lock on the file.
            using (Mono.Data.Sqlite.SqliteDataReader reader = SingleTon<DBManager>.Instance.db.ReadTable("user", new string[] { "stamina" }, new string[] { "id" }, new string[] { "=" }, new string[] { "1" }))
                return reader.Read() ? reader.GetInt32(0) : -1;
        }

        static void Say(string message, ref string last, string now)
        {
            if (now != last && now != null) Console.WriteLine(message);
            last = now;
        }

        static void Say(string message, ref bool last, bool now)
        {
            if (now != last) Console.WriteLine(message);
            last = now;
        }
    }
}
