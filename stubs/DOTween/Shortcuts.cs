// Stand-in for DOTween: the shortcut extensions on engine objects that the code calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        internal static Tweener Make(object target, float duration, Func<Action<float, float>> begin) => new ActionTweener(target, duration, begin);

        // ---- Transform ----------------------------------------------------------------------------
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make(t, duration, () =>
            {
                Vector3 from = t.position;
                return (k, _) => t.position = Snap(Vector3.LerpUnclamped(from, endValue, k), snapping);
            });

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                return (k, _) => t.localPosition = Snap(Vector3.LerpUnclamped(from, endValue, k), snapping);
            });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make(t, duration, () =>
            {
                float from = t.localPosition.y;
                return (k, _) =>
                {
                    float y = from + (endValue - from) * k;
                    Vector3 p = t.localPosition;
                    t.localPosition = new Vector3(p.x, snapping ? Mathf.Round(y) : y, p.z);
                };
            });

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            Make(t, duration, () =>
            {
                Vector3 from = t.localScale;
                Vector3 to = Vector3.one * endValue;
                return (k, _) => t.localScale = Vector3.LerpUnclamped(from, to, k);
            });

        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Make(t, duration, () =>
            {
                float from = t.localScale.x;
                return (k, _) =>
                {
                    Vector3 s = t.localScale;
                    t.localScale = new Vector3(from + (endValue - from) * k, s.y, s.z);
                };
            });

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                Quaternion from = t.rotation;
                Quaternion to = Quaternion.Euler(endValue);
                return (k, _) => t.rotation = Quaternion.SlerpUnclamped(from, to, k);
            });

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                Quaternion from = t.localRotation;
                Quaternion to = Quaternion.Euler(endValue);
                return (k, _) => t.localRotation = Quaternion.SlerpUnclamped(from, to, k);
            });

        /// <summary>Turns the transform to look at a point, re-aiming each update as the transform moves.</summary>
        public static Tweener DODynamicLookAt(this Transform t, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null) =>
            Make(t, duration, () =>
            {
                Quaternion from = t.rotation;
                Vector3 upAxis = up ?? Vector3.up;
                return (k, _) =>
                {
                    Vector3 dir = towards - t.position;
                    if (dir.sqrMagnitude < 1e-12f) return;
                    Quaternion to = Quaternion.LookRotation(dir, upAxis);
                    if (axisConstraint != AxisConstraint.None)
                    {
                        Vector3 a = from.eulerAngles, b = to.eulerAngles;
                        to = Quaternion.Euler(
                            (axisConstraint & AxisConstraint.X) != 0 ? b.x : a.x,
                            (axisConstraint & AxisConstraint.Y) != 0 ? b.y : a.y,
                            (axisConstraint & AxisConstraint.Z) != 0 ? b.z : a.z);
                    }
                    t.rotation = Quaternion.SlerpUnclamped(from, to, k);
                };
            });

        /// <summary>Shakes the local rotation around its start by up to strength degrees per axis, fading out, then restores it.</summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
            Make(t, duration, () =>
            {
                Quaternion from = t.localRotation;
                int segments = Math.Max(1, (int)Math.Round(vibrato * duration));
                // The seed comes from the object's instance ID, so the same object gets the same
                // swings on every run. DOTween's shake draws fresh random values each time it
                // plays.
                var rng = new System.Random(t.GetInstanceID());
                // Each swing goes to the other side, its size per axis cut by up to `randomness` degrees of turn;
                // the last one comes back to rest.
                var offsets = new Vector3[segments];
                float sign = 1f;
                float Jitter() => (float)Math.Cos((rng.NextDouble() * 2 - 1) * Math.Min(randomness, 90f) * Math.PI / 180);
                for (int i = 0; i < segments - 1; i++)
                {
                    float amp = fadeOut ? 1f - (float)i / segments : 1f;
                    offsets[i] = Vector3.Scale(strength, new Vector3(Jitter(), Jitter(), Jitter())) * (sign * amp);
                    sign = -sign;
                }
                return (_, k) =>
                {
                    if (k >= 1f) { t.localRotation = from; return; }
                    float pos = k * segments;
                    int i = Math.Min(segments - 1, (int)pos);
                    Vector3 e = Vector3.LerpUnclamped(i == 0 ? Vector3.zero : offsets[i - 1], offsets[i], pos - i);
                    t.localRotation = from * Quaternion.Euler(e);
                };
            });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // ---- Material -----------------------------------------------------------------------------
        public static Tweener DOColor(this Material m, Color endValue, float duration) =>
            Make(m, duration, () =>
            {
                Color from = m.color;
                return (k, _) => m.color = new Color(
                    from.r + (endValue.r - from.r) * k, from.g + (endValue.g - from.g) * k,
                    from.b + (endValue.b - from.b) * k, from.a + (endValue.a - from.a) * k);
            });
    }

    /// <summary>DOTween's UI module: shortcuts for UI components.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            ShortcutExtensions.Make(target, duration, () =>
            {
                float from = target.alpha;
                return (k, _) => target.alpha = from + (endValue - from) * k;
            });

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Make(target, duration, () =>
            {
                Vector2 from = target.sizeDelta;
                return (k, _) =>
                {
                    Vector2 v = from + (endValue - from) * k;
                    target.sizeDelta = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;
                };
            });
    }
}
