// Working replacement of the HOTween tween library, written for this game: not the library itself.
// The ease types that the game's scripts name, with EaseOutQuad, HOTween's default ease.
using System;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseOutQuad, EaseInOutQuad, EaseInCirc }

    static class Easing
    {
        /// <summary>The eased fraction of the way for the fraction t (0..1) of the time.</summary>
        internal static float Apply(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseOutQuad: return 1 - (1 - t) * (1 - t);
                case EaseType.EaseInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case EaseType.EaseInCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                default: return t;
            }
        }
    }
}
