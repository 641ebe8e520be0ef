// Plain stand-in for the Unity engine's runtime services: Application, Time, Debug, PlayerPrefs
// (kept in a file under persistentDataPath), Resources (files shipped beside the binaries, blank
// placeholders for the missing art and sound), the editor attributes and the network state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The folder named by the GAME_DATA_PATH setting, else one under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LinkTiles");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Reachable when a proxy is set, since the stand-in sends web requests only through it.</summary>
        public static NetworkReachability internetReachability
        {
            get { return WWW.Proxy() == null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }

        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception e) { Console.WriteLine(e); }
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (file != loadedFrom)
            {
                values.Clear();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                loadedFrom = file;
            }
            return values;
        }

        /// <summary>
        /// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the player quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(loadedFrom, lines);
        }

        static string Get(string key)
        {
            string value;
            return Values().TryGetValue(key, out value) ? value : null;
        }

        public static bool HasKey(string key) { return Get(key) != null; }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }

        /// <summary>
        /// Line breaks become spaces because each pair is stored as one tab-separated line, so the
        /// string read back can differ from the one set; Unity's PlayerPrefs keeps line breaks.
        /// </summary>
        public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>A text file under Resources beside the binaries; a blank placeholder, named after the path, for art and sound.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out asset))
            {
                if (typeof(T) == typeof(TextAsset))
                {
                    string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                    string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
                    if (files.Length == 0) return null;
                    asset = new TextAsset(File.ReadAllText(files[0]));
                }
                else asset = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = Path.GetFileName(path);
                loaded[key] = asset;
            }
            return (T)asset;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    /// <summary>Blank placeholder: the game's pictures are missing.</summary>
    public class Sprite : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent in this stub never adds a class's required
        /// components; Unity adds any missing ones when the component is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
