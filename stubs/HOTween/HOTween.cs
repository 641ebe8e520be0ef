// Working replacement of the HOTween tween library, written for this game: not the library itself.
// HOTween.To and HOTween.From start tweens; a small runner object, made on first use, advances
// them once per frame with Time.deltaTime, in the order they were made, so that of several tweens
// on one property the latest made writes last and wins the frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        /// <summary>Tweens the target's properties from their values when the tween starts to the given ones.</summary>
        public static void To(object target, float duration, TweenParms parms) { Add(target, duration, parms, false); }

        public static void To(object target, float duration, string propertyName, object value)
        {
            To(target, duration, new TweenParms().Prop(propertyName, value));
        }

        /// <summary>Sets the given values at once and tweens back to the values the properties have now.</summary>
        public static void From(object target, float duration, TweenParms parms) { Add(target, duration, parms, true); }

        static void Add(object target, float duration, TweenParms parms, bool isFrom)
        {
            if (target == null) throw new ArgumentNullException("target");
            if (runner == null)
            {
                // First use, or the engine was reset and its objects, the runner among them, are gone.
                tweens.Clear();
                runner = new GameObject("HOTween").AddComponent<TweenRunner>();
            }
            tweens.Add(new Tween(target, duration, parms, isFrom));
        }

        internal static void Advance()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                // A tween made during this frame first moves on the next one, whatever the update order.
                if (tween.createdFrame == Time.frameCount) continue;
                if (tween.TargetDestroyed) { tweens.Remove(tween); continue; }
                if (!tween.Advance(Time.deltaTime)) continue;
                tweens.Remove(tween);
                if (tween.onComplete == null) continue;
                try { tween.onComplete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>The component on the runner object whose Update advances the running tweens.</summary>
    class TweenRunner : MonoBehaviour
    {
        void Update() { HOTween.Advance(); }
    }

    /// <summary>The game only declares a field of this type and never builds a sequence, so it holds nothing.</summary>
    public class Sequence { }
}
