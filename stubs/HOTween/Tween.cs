// Working replacement of the HOTween tween library, written for this game: not the library itself.
// One running tween: its properties, found by name through reflection (public property or field),
// and the interpolation that the value's type decides (float, Vector2, Vector3 and Color, each
// component on its own).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    class Tween
    {
        const float Epsilon = 1e-4f;   // frame times summed in float may fall just short of a bound

        class Prop
        {
            internal PropertyInfo property;
            internal FieldInfo field;
            internal object start, end;
        }

        readonly object target;
        readonly float duration, delay;
        readonly EaseType ease;
        readonly bool isFrom;
        readonly List<Prop> props = new List<Prop>();
        internal readonly TweenDelegate.TweenCallback onComplete;
        internal readonly int createdFrame = Time.frameCount;
        float elapsed;
        bool started;

        internal Tween(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target;
            this.duration = duration;
            this.isFrom = isFrom;
            delay = parms.delay;
            ease = parms.ease;
            onComplete = parms.onComplete;
            foreach (KeyValuePair<string, object> pair in parms.props)
            {
                Prop p = Find(pair.Key);
                object value = p == null ? null : ToMemberType(pair.Value, p.property != null ? p.property.PropertyType : p.field.FieldType);
                if (value == null)
                {
                    Debug.Log("HOTween: " + target.GetType().Name + " has no public float, Vector2, Vector3 or Color \"" + pair.Key + "\" to take " + pair.Value);
                    continue;
                }
                p.end = value;
                if (isFrom)
                {
                    // From: the current value is the end, and the given one is set at once, even under a delay.
                    p.end = Get(p);
                    p.start = value;
                    Set(p, value);
                }
                props.Add(p);
            }
        }

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object && (UnityEngine.Object)target == null; }
        }

        /// <summary>Moves the tween on by dt seconds and writes its values; true once it has ended.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay - Epsilon) return false;
            if (!started)
            {
                // A To starts from whatever value the property holds when its delay is over.
                started = true;
                if (!isFrom) foreach (Prop p in props) p.start = Get(p);
            }
            float time = elapsed - delay < Epsilon ? 0 : elapsed - delay;
            bool end = time >= duration - Epsilon;
            float t = end ? 1 : Easing.Apply(ease, time / duration);
            foreach (Prop p in props) Set(p, end ? p.end : Lerp(p.start, p.end, t));
            return end;
        }

        Prop Find(string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, flags);
                if (property != null && property.CanRead && property.CanWrite) return new Prop { property = property };
                FieldInfo field = t.GetField(name, flags);
                if (field != null) return new Prop { field = field };
            }
            return null;
        }

        object Get(Prop p) { return p.property != null ? p.property.GetValue(target) : p.field.GetValue(target); }

        void Set(Prop p, object value)
        {
            if (p.property != null) p.property.SetValue(target, value);
            else p.field.SetValue(target, value);
        }

        /// <summary>The value as the member's type, or null when that type can't be tweened or take it.</summary>
        static object ToMemberType(object value, Type type)
        {
            if (type == typeof(float)) return value is IConvertible ? (object)Convert.ToSingle(value) : null;
            if (type != typeof(Vector2) && type != typeof(Vector3) && type != typeof(Color)) return null;
            return type.IsInstanceOfType(value) ? value : null;
        }

        static object Lerp(object a, object b, float t)
        {
            if (a is float) return (float)a + ((float)b - (float)a) * t;
            if (a is Vector2) return (Vector2)Vector3.LerpUnclamped((Vector2)a, (Vector2)b, t);
            if (a is Vector3) return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t);
            return Color.LerpUnclamped((Color)a, (Color)b, t);
        }
    }
}
