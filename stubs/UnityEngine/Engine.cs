// Stand-in only, not Unity API: the frame driver that the host calls. It keeps every live
// GameObject, sends the MonoBehaviour messages in Unity's order (Awake and OnEnable on creation or
// activation, Start before the first Update, Update, coroutines, Invoke, LateUpdate, then the
// Destroy calls that are due at the end of the frame, the texts' rebuilds, then the scene loads that may activate) and runs frames with a fixed deltaTime.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds that one frame lasts.</summary>
        public const float FrameTime = 0.05f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets every object and all time, for a fresh scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Forget(go, false);
            objects.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            QuitRequested = false;
            SceneManagement.SceneManager.Reset();
            Time.time = 0;
            Time.frameCount = 0;
            Input.EndFrame();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            foreach (MonoBehaviour mb in pendingStart.ToArray())
            {
                if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                if (!mb.isActiveAndEnabled) continue;
                pendingStart.Remove(mb);
                mb.started = true;
                Call(mb, "Start", new object[0]);
            }
            Send("Update");
            foreach (Coroutine c in coroutines.ToArray()) c.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (var due in invokes.FindAll(i => i.Key <= Time.time))
            {
                invokes.Remove(due);
                if (!due.Value.Key.destroyed) Call(due.Value.Key, due.Value.Value, new object[0]);
            }
            Send("LateUpdate");
            foreach (var due in destroys.FindAll(d => d.Value <= Time.time))
            {
                destroys.Remove(due);
                DestroyNow(due.Key);
            }
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is UI.Text) ((UI.Text)c).Rebuild();
            SceneManagement.SceneManager.Activate();
            Input.EndFrame();
        }

        /// <summary>Runs frames until Application.Quit or the count runs out.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>The first active object of that name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Every live object, in the order of creation.</summary>
        public static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }

        static void Send(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy) Call(mb, message, new object[0]);
                }
            }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", new object[0]);
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", new object[0]);
            pendingStart.Add(mb);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive) { ActiveChanged(go, wasActive, false); }

        internal static void ActiveChanged(GameObject go, bool wasActive, bool created)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive && !created) return;
            Walk(go, now);
        }

        // The object itself is walked even when it was just set inactive; its inactive children are skipped.
        static void Walk(GameObject go, bool activating)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (activating)
                {
                    if (!mb.awoken) Awaken(mb);
                    else if (mb.enabled) Call(mb, "OnEnable", new object[0]);
                }
                else if (mb.awoken && mb.enabled) Call(mb, "OnDisable", new object[0]);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Walk(child.gameObject, activating);
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", new object[0]);
                    Call(mb, "OnDestroy", new object[0]);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.activeInHierarchy) Walk(go, false);
            go.transform.AttachRaw(null);
            Forget(go, true);
        }

        static void Forget(GameObject go, bool notify)
        {
            foreach (Transform child in go.transform.children.ToArray()) Forget(child.gameObject, notify);
            foreach (Component c in go.components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (notify && mb != null && mb.awoken) Call(mb, "OnDestroy", new object[0]);
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Calls a message method by name, private ones included, as Unity does.</summary>
        internal static void Call(Component target, string name, object[] args)
        {
            string key = target.GetType().FullName + "." + name + "/" + args.Length;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length == args.Length) { m = candidate; break; }
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, args);
                if (result is System.Collections.IEnumerator) ((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the frame goes on.
                Debug.LogException(e.InnerException);
            }
        }
    }
}
