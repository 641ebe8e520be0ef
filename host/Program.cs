using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yishimu;

/// <summary>
/// The start: builds the Logo scene (which loads the Main scene), then runs frames until
/// Application.Quit. Each line on standard input is one frame's input: a key name presses that key;
/// an object's name or path (Row2/Column3) clicks it; "drag A B C" presses on A, moves over each next
/// one (an object or an x,y point) a frame each and releases on the last; "press NAME" and
/// "release NAME" hold a pointer down and let it go; "type NAME TEXT" fills an input field;
/// "set NAME VALUE" moves a slider; "wait N" lets N seconds pass; "look" prints the screen. The end of
/// input quits. With --fast the frames run as fast as they can instead of in real time.
/// </summary>
public static class Program
{
    static readonly Queue<Action> frames = new Queue<Action>();
    static Watch watch;
    static bool realTime;
    /// <summary>Where a click or press pressed the mouse, until it is released.</summary>
    static Vector3? mouseAt;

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

        LogoScene logo = Begin();
        realTime = !fast;
        while (!Engine.QuitRequested)
        {
            string line;
            if (frames.Count > 0) { }
            else if (fast ? lines.TryTake(out line, Timeout.Infinite) : lines.TryTake(out line)) Apply(line);
            else if (lines.IsCompleted) Application.Quit();
            Frame();
            if (!fast) Thread.Sleep((int)(Engine.FrameTime * 1000));
        }
        // As the engine does on quit: every object is disabled and destroyed.
        UnityEngine.Object.DestroyImmediate(logo.root);
        if (GameScene.Current != null) UnityEngine.Object.DestroyImmediate(GameScene.Current.root);
        Console.WriteLine("quit");
        return 0;
    }

    /// <summary>Builds the Logo scene, where the game begins, and starts reporting what changes.</summary>
    public static LogoScene Begin()
    {
        frames.Clear();
        realTime = false;
        mouseAt = null;
        LogoScene logo = LogoScene.Build();
        watch = new Watch(logo);
        return logo;
    }

    /// <summary>Applies one line of input as the start does and runs the frames it takes.</summary>
    public static void Play(string line)
    {
        Apply(line);
        do Frame(); while (frames.Count > 0 && !Engine.QuitRequested);
    }

    static void Frame()
    {
        // Frames that don't keep to real time wait for the answers of the web requests sent, as a
        // frame in real time would get them.
        for (int i = 0; !realTime && i < 1100 && WWW.Pending > 0; i++) Thread.Sleep(10);
        if (frames.Count > 0) frames.Dequeue()();
        Engine.Step();
        watch.Report();
    }

    /// <summary>Turns one line of input into the actions of the frames it takes, the first one's included.</summary>
    static void Apply(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ')).Trim() : "";
        KeyCode key;
        GameObject go = words.Length > 1 ? Find(words[1]) : null;
        if (verb == "wait")
        {
            for (int i = (int)(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.FrameTime); i > 0; i--) frames.Enqueue(() => { });
        }
        else if (verb == "look") Console.Write(Look());
        else if (verb == "drag" && words.Length > 2) Drag(words.Skip(1).ToArray());
        else if ((verb == "press" || verb == "release") && go != null)
        {
            if (verb == "press") frames.Enqueue(() => Down(go));
            else frames.Enqueue(() => Up(go, true));
        }
        else if (verb == "type" && go != null && go.GetComponent<InputField>() != null && words.Length > 2)
        {
            // Typed, then the keyboard closed: the field ends its editing.
            InputField field = go.GetComponent<InputField>();
            field.text = rest.Substring(words[1].Length).Trim();
            field.onEndEdit.Invoke(field.text);
        }
        else if (verb == "set" && go != null && go.GetComponent<Slider>() != null && words.Length > 2)
            go.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
        else if (words.Length == 1 && !char.IsDigit(line[0]) && Enum.TryParse(line, true, out key)) frames.Enqueue(() => Input.PressKey(key));
        else if (Find(line) != null)
        {
            GameObject target = Find(line);
            frames.Enqueue(() => Down(target));
            frames.Enqueue(() => Up(target, true));
        }
        else if (line.Length > 0) Console.WriteLine("nothing to do with \"" + line + "\": no such key, object or command");
    }

    /// <summary>A pointer press on the object: its pointer-down handler, and the mouse at its position when it or a child has a collider (a board cell and its tile).</summary>
    static void Down(GameObject go)
    {
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(Data()));
        if (go.transform.GetComponentInChildren<Collider>() == null) return;
        mouseAt = go.transform.position;
        Input.MouseDown(mouseAt.Value);
    }

    /// <summary>The pointer let go over the object it pressed: pointer up, then the click, as the engine
    /// sends them, and the mouse released where it was pressed (the press may have destroyed the tile).</summary>
    static void Up(GameObject go, bool click)
    {
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(Data()));
        if (click) Send<IPointerClickHandler>(go, h => h.OnPointerClick(Data()));
        if (mouseAt != null) Input.MouseUp(mouseAt.Value);
        mouseAt = null;
    }

    static void Drag(string[] points)
    {
        GameObject pressed = Find(points[0]);
        Vector3 start = Point(points[0]);
        frames.Enqueue(() =>
        {
            Input.MouseDown(start);
            if (pressed == null) return;
            Send<IPointerDownHandler>(pressed, h => h.OnPointerDown(Data()));
            Send<IBeginDragHandler>(pressed, h => h.OnBeginDrag(Data()));
        });
        for (int i = 1; i < points.Length; i++)
        {
            Vector3 p = Point(points[i]);
            frames.Enqueue(() =>
            {
                Input.MouseMove(p);
                if (pressed != null) Send<IDragHandler>(pressed, h => h.OnDrag(Data()));
            });
        }
        Vector3 end = Point(points[points.Length - 1]);
        frames.Enqueue(() =>
        {
            Input.MouseUp(end);
            if (pressed == null) return;
            Send<IEndDragHandler>(pressed, h => h.OnEndDrag(Data()));
            Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(Data()));
        });
    }

    /// <summary>An object's position, or a point written x,y.</summary>
    static Vector3 Point(string where)
    {
        GameObject go = Find(where);
        if (go != null) return go.transform.position;
        string[] xy = where.Split(',');
        return new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
    }

    static PointerEventData Data() { return new PointerEventData(EventSystem.current); }

    /// <summary>As the engine's event system: the event goes to the nearest object, the given one or a parent, with a handler for it.</summary>
    static void Send<T>(GameObject go, Action<T> handle) where T : class
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            List<T> handlers = t.gameObject.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToList();
            if (handlers.Count == 0) continue;
            foreach (T h in handlers)
            {
                // As the engine's event system: an exception in a handler is logged and the frame goes on.
                try { handle(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return;
        }
    }

    /// <summary>The first active object with that name, or whose path ends with the given one (Row2/Column3).</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject go in Engine.AllObjects())
        {
            if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
            Transform t = go.transform;
            int i = parts.Length - 2;
            for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
            if (i < 0) return go;
        }
        return null;
    }

    /// <summary>Every active object, indented by depth, with what a player sees of it.</summary>
    public static string Look()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject go in Engine.AllObjects())
            if (go.transform.parent == null && go.activeSelf) Look(go, 0, text);
        return text.ToString();
    }

    static void Look(GameObject go, int depth, StringBuilder text)
    {
        text.Append(' ', depth * 2).Append(go.name);
        Text label = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        Slider slider = go.GetComponent<Slider>();
        InputField field = go.GetComponent<InputField>();
        ScrollRect scroll = go.GetComponent<ScrollRect>();
        Graphic graphic = label != null ? (Graphic)label : image;
        RectTransform rect = go.transform as RectTransform;
        Canvas canvas = go.GetComponent<Canvas>();
        if (label != null && !string.IsNullOrEmpty(label.text)) text.Append(" \"").Append(label.text.Replace("\n", " ")).Append('"');
        if (image != null && image.sprite != null) text.Append(" [").Append(image.sprite.name).Append(']');
        if (image != null && image.fillAmount < 1) text.Append(" fill ").Append(Number(image.fillAmount));
        if (slider != null) text.Append(" value ").Append(Number(slider.value));
        if (field != null) text.Append(" input \"").Append(field.text).Append('"');
        if (scroll != null) text.Append(" scroll ").Append(Number(scroll.horizontalNormalizedPosition));
        if (graphic != null && graphic.color.a < 1) text.Append(" alpha ").Append(Number(graphic.color.a));
        float turn = go.transform.localRotation.eulerAngles.z;
        if (Number(turn) != "0" && Number(turn) != "360") text.Append(" turn ").Append(Number(turn));
        Vector3 scale = go.transform.localScale;
        if (scale.x != 1 || scale.y != 1) text.Append(" scale ").Append(Number(scale.x)).Append(scale.y != scale.x ? "x" + Number(scale.y) : "");
        if (rect != null && (rect.sizeDelta.x != 0 || rect.sizeDelta.y != 0)) text.Append(" size ").Append(Number(rect.sizeDelta.x)).Append('x').Append(Number(rect.sizeDelta.y));
        // The colours of the top and bottom vertices, where a mesh effect set them.
        if (label != null && label.vertices.Length > 0 && go.GetComponents<BaseMeshEffect>().Any(e => e.isActiveAndEnabled))
            text.Append(" colours ").Append(Hex(label.vertices.OrderBy(v => -v.position.y).First().color))
                .Append("..").Append(Hex(label.vertices.OrderBy(v => v.position.y).First().color));
        // A tutorial step's target, lifted above the mask.
        if (canvas != null && canvas.overrideSorting) text.Append(" lit");
        text.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
            if (go.transform.GetChild(i).gameObject.activeSelf) Look(go.transform.GetChild(i).gameObject, depth + 1, text);
    }

    static string Number(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

    static string Hex(Color32 c) { return "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2"); }

    /// <summary>Prints what a player would see change: the logo and loading, the stamina shown, panels shown and closed, messages, music and sounds.</summary>
    class Watch
    {
        readonly LogoScene logo;
        AudioManager audio;
        AudioSource effects;
        int effectsHeard;
        readonly Dictionary<string, string> last = new Dictionary<string, string>(), printed = new Dictionary<string, string>();
        readonly Dictionary<string, KeyValuePair<string, int>> seen = new Dictionary<string, KeyValuePair<string, int>>();
        bool loaded;

        public Watch(LogoScene logo) { this.logo = logo; }

        public void Report()
        {
            Say("logo", logo.logoPanel.activeInHierarchy ? (logo.logo.color.a < 1 ? "fading in" : "shown") : "closed");
            Say("loading bar", Number(logo.slider.value));
            Say("loading screen", logo.loading.activeInHierarchy ? "shown" : "closed");
            GameScene scene = GameScene.Current;
            if (scene == null || !scene.root.activeInHierarchy) return;
            if (!loaded) Loaded();
            loaded = true;
            string st = scene.mainData.stText.text;
            if (st.Length > 0 && Say("stamina", st, false)) Console.WriteLine("stamina " + st + " (saved: " + SavedStamina() + ")");
            if (scene.mainControl.goldText.text.Length > 0) Say("gold", scene.mainControl.goldText.text);
            if (scene.firstPanel.nameText.text.Length > 0) Say("name", scene.firstPanel.nameText.text);
            if (scene.firstPanel.errorPanel.activeInHierarchy) Say("message", scene.firstPanel.errorText.text);
            if (scene.mainControl.headImage.sprite != null) Say("head picture", scene.mainControl.headImage.sprite.name);
            if (scene.basicScene.mission.activeInHierarchy) Settled("boss HP", scene.bossManager.bossHP.text, 1, "boss HP: ");
            Hear();
            ILookup<string, GameObject> byName = scene.panels.ToLookup(p => p.name);
            foreach (GameObject panel in scene.panels)
            {
                string label = panel == scene.firstPanel.gameObject ? "first-run panel" : panel == scene.guide.maskTra.gameObject ? "tutorial" : Label(panel, byName[panel.name]);
                if (!panel.activeInHierarchy) Say(label, "closed");
                // A panel shown says what it reads, and again when that has changed and settled.
                else if (Say(label, "shown", false)) Console.WriteLine(label + ": shown" + Settled(label, Reads(panel), 0, null));
                else Settled(label, Reads(panel), 10, label + ":");
            }
        }

        /// <summary>The music when its track or volume changes, and each effect as it is played, from the AudioManager's two sources.</summary>
        void Hear()
        {
            if (audio == null) audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
            AudioSource[] sources = audio == null ? new AudioSource[0] : audio.gameObject.GetComponents<AudioSource>();
            if (sources.Length < 2) return;
            if (sources[0].isPlaying) Say("music", sources[0].clip.name + " (volume " + Number(sources[0].volume) + ")");
            if (effects != sources[1]) effectsHeard = 0;
            effects = sources[1];
            for (; effectsHeard < effects.oneShots.Count; effectsHeard++)
                Console.WriteLine("sound: " + effects.oneShots[effectsHeard].Key.name + " (volume " + Number(effects.oneShots[effectsHeard].Value) + ")");
        }

        /// <summary>A panel's name or, where other panels share it (named: the panels of that name), its path up to the parent that tells it apart (0/SkillCover).</summary>
        static string Label(GameObject panel, IEnumerable<GameObject> named)
        {
            string label = panel.name;
            List<Transform> others = named.Where(p => p != panel).Select(p => p.transform).ToList();
            for (Transform t = panel.transform.parent; others.Count > 0 && t != null; t = t.parent)
            {
                label = t.name + "/" + label;
                others = others.Select(o => o.parent).Where(o => o != null && o.name == t.name).ToList();
            }
            return label;
        }

        /// <summary>Gives now; prints the prefix and it once it has stayed the same for that many frames and differs from what was printed.</summary>
        string Settled(string what, string now, int frames, string prefix)
        {
            KeyValuePair<string, int> was;
            if (!seen.TryGetValue(what, out was) || was.Key != now) seen[what] = was = new KeyValuePair<string, int>(now, Time.frameCount);
            string shown;
            if (Time.frameCount - was.Value >= frames && (!printed.TryGetValue(what, out shown) || shown != now))
            {
                printed[what] = now;
                if (prefix != null) Console.WriteLine(prefix + now);
            }
            return now;
        }

        /// <summary>What the object shows, in order: texts, pictures and slider values.</summary>
        static string Reads(GameObject go)
        {
            StringBuilder text = new StringBuilder();
            foreach (Component c in go.GetComponentsInChildren<Component>())
            {
                if (!c.gameObject.activeInHierarchy) continue;
                if (c is Text && !string.IsNullOrEmpty(((Text)c).text)) text.Append(" \"").Append(((Text)c).text.Replace("\n", " ")).Append('"');
                if (c is Image && ((Image)c).sprite != null) text.Append(" [").Append(((Image)c).sprite.name).Append(']');
                if (c is Slider) text.Append(' ').Append(c.gameObject.name).Append(' ').Append(Number(((Slider)c).value));
            }
            return text.ToString();
        }

        static void Loaded()
        {
            UserData vo = SingleTon<UserManager>.Instance.vo;
            Console.WriteLine("saved data loaded: user " + vo.id + " \"" + vo.name + "\", level " + vo.level + ", gold " + vo.money + ", stamina " + vo.stamina
                + "; tables loaded: " + SingleTon<JsonDataManager>.Instance.levelData.Count + " levels, " + SingleTon<JsonDataManager>.Instance.itemList.Count + " items, "
                + SingleTon<JsonDataManager>.Instance.petData.Count + " pets, " + SingleTon<JsonDataManager>.Instance.skillList.Count + " skills");
        }

        static int SavedStamina()
        {
            // Closed at once, so that the read holds no lock on the file.
            using (Mono.Data.Sqlite.SqliteDataReader reader = SingleTon<DBManager>.Instance.db.ReadTable("user", new string[] { "stamina" }, new string[] { "id" }, new string[] { "=" }, new string[] { "1" }))
                return reader.Read() ? reader.GetInt32(0) : -1;
        }

        /// <summary>Prints "what: now" when it differs from the last time; true when it did. What is
        /// first seen closed, or gold first seen, is taken as it is.</summary>
        bool Say(string what, string now, bool print = true)
        {
            string was;
            if (last.TryGetValue(what, out was) && was == now) return false;
            bool first = was == null;
            last[what] = now;
            if (first && (now == "closed" || what == "gold")) return false;
            if (print) Console.WriteLine(what + ": " + now);
            return true;
        }
    }
}
