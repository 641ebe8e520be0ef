// Plain stand-in for the Unity engine's object model: Object, GameObject, Component and the
// lifecycle messages, run by the Engine frame driver. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name;

        public string name
        {
            get { return this is Component ? ((Component)this).gameObject._name : _name; }
            set { if (this is Component) ((Component)this).gameObject._name = value; else _name = value; }
        }

        public override string ToString() { return name; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object && this == (Object)o; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Cloner.Clone(original, parent);
            Transform t = Cloner.RootOf(copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType<T>(false); }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] bool _activeSelf = true;
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Register(this);
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            AddComponent(transformType);
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        internal void RawActive(bool value) { _activeSelf = value; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && components.Count > 0 && !(components[0] is RectTransform))
            {
                // A UI object's Transform becomes a RectTransform, as in the editor.
                Transform old = (Transform)components[0];
                RectTransform rt = new RectTransform();
                rt.gameObject = this;
                rt.TakeOver(old);
                components[0] = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return transform.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

        public T[] GetComponents<T>() { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Engine.Call(c, methodName, value == null ? new object[0] : new object[] { value });
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }

        public Transform transform { get { return _gameObject.transform; } }

        /// <summary>
        /// Each component has its own tag field, so components of one object can hold different
        /// tags and setting one leaves the rest unchanged; in Unity, Component.tag reads and writes
        /// the single tag of its GameObject.
        /// </summary>
        public string tag;

        public T GetComponent<T>()
        {
            foreach (Component c in _gameObject.components)
                if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>
        /// Collect never checks activeInHierarchy, so components on inactive children are gathered
        /// too, and GetComponentInChildren can return them; Unity's argument-free
        /// GetComponentsInChildren and GetComponentInChildren skip inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            foreach (Component c in t.gameObject.components)
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), found);
        }

        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) return;
                _enabled = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour) Engine.Call(this, value ? "OnEnable" : "OnDisable", new object[0]);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>Copies a hierarchy as Instantiate does: fields copied, references into the original point into the copy.</summary>
    static class Cloner
    {
        internal static GameObject RootOf(Object o) { return o is GameObject ? (GameObject)o : ((Component)o).gameObject; }

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject root = RootOf(original);
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CopyTree(root, map);
            copy.name = root.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map) CopyFields(pair.Key, pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (parent == null) { copy.transform.localPosition = root.transform.position; }
            Engine.ActiveChanged(copy, false, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name, src.transform.GetType());
            dst.layer = src.layer;
            if (!src.activeSelf) dst.RawActive(false);
            map[src] = dst;
            map[src.transform] = dst.transform;
            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(src.components[i].GetType(), true);
                c.gameObject = dst;
                dst.components.Add(c);
                map[src.components[i]] = c;
            }
            for (int i = 0; i < src.transform.childCount; i++)
            {
                GameObject child = CopyTree(src.transform.GetChild(i).gameObject, map);
                child.transform.AttachRaw(dst.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) copy.Add(Map(item, map));
                return copy;
            }
            if (value is Delegate)
            {
                Delegate d = (Delegate)value;
                if (d.Target != null && map.ContainsKey(d.Target)) return Delegate.CreateDelegate(d.GetType(), map[d.Target], d.Method);
                return d;
            }
            if (value.GetType().Assembly == typeof(Object).Assembly && !(value is Object) && value.GetType().IsClass)
            {
                // Engine-side data such as a Button's click event is copied with the object.
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
