// Working replacement of the HOTween tween library, written for this game: not the library itself.
// The settings of one tween, chained as the game writes them:
// new TweenParms().Prop("localPosition", v).Ease(EaseType.Linear).Delay(0.5f).OnComplete(Done),
// and the callback type that OnComplete takes.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete;

        /// <summary>Tweens the public property or field of that name to (or, with From, from) the value.</summary>
        public TweenParms Prop(string propertyName, object value) { props.Add(new KeyValuePair<string, object>(propertyName, value)); return this; }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }

        /// <summary>Seconds to wait before the tween starts.</summary>
        public TweenParms Delay(float seconds) { delay = seconds; return this; }

        /// <summary>Called once the tween has reached its end value.</summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
    }
}

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
