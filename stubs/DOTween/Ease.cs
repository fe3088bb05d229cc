// Stand-in for DOTween: the Ease enum and the easing curves that the code names (OutQuad is the default ease).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear, OutQuad, InOutCubic, OutBounce,
    }

    internal static class EaseCurve
    {
        /// <summary>Maps linear progress t (0..1) through the ease.</summary>
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2 * t + 2, 3) / 2f;
                case Ease.OutBounce: return OutBounce(t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
