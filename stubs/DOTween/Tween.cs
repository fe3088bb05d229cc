// Stand-in for DOTween: tweens, their settings and the frame runner that advances them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    /// <summary>A running tween: eases a value from its start (read on the first update) to its end.</summary>
    public abstract class Tween
    {
        public object target;
        public object id;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        bool started;

        /// <summary>True until the tween completes or is killed.</summary>
        public bool active { get; private set; } = true;

        protected Tween(object target, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            TweenRunner.Add(this);
        }

        /// <summary>Reads the start values; called on the tween's first update.</summary>
        protected abstract void Begin();
        /// <summary>Applies the eased position (0 at the start, 1 at the end; eases may overshoot).</summary>
        protected abstract void Apply(float eased, float linear);

        bool TargetGone => target is UnityEngine.Object o && !o;

        /// <summary>Advances by dt seconds; returns false once the tween is over.</summary>
        internal bool Step(float dt)
        {
            if (!active) return false;
            if (TargetGone) { active = false; return false; }
            elapsed = Math.Min(duration, elapsed + dt);
            float k = duration <= 0f ? 1f : elapsed / duration;
            try
            {
                if (!started) { started = true; Begin(); }
                Apply(EaseCurve.Evaluate(ease, k), k);
            }
            catch (Exception ex)
            {
                // DOTween's safe mode: a tween whose target fails is logged and killed.
                UnityEngine.Debug.LogException(ex);
                active = false;
                return false;
            }
            if (k < 1f) return true;
            active = false;
            onComplete?.Invoke();
            return false;
        }

        /// <summary>Stops the tween; with complete it first jumps to the end and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !TargetGone)
            {
                if (!started) { started = true; Begin(); }
                elapsed = duration;
                Apply(1f, 1f);
                active = false;
                onComplete?.Invoke();
            }
            active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(object target, float duration) : base(target, duration) { }
    }

    /// <summary>A tweener built from two closures: one reads the start and returns the applier.</summary>
    internal sealed class ActionTweener : Tweener
    {
        readonly Func<Action<float, float>> begin;
        Action<float, float> apply;

        public ActionTweener(object target, float duration, Func<Action<float, float>> begin) : base(target, duration) => this.begin = begin;
        protected override void Begin() => apply = begin();
        protected override void Apply(float eased, float linear) => apply(eased, linear);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class DOTween
    {
        /// <summary>Tweens a float through a getter and setter.</summary>
        public static Core.TweenerCore<float> To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) =>
            new Core.TweenerCore<float>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);

        /// <summary>Kills the tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => TweenRunner.Kill(targetOrId, complete);

        public static int KillAll(bool complete = false) => TweenRunner.Kill(null, complete);
    }

    /// <summary>Advances every active tween once per frame through the engine loop.</summary>
    internal static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.BeforeFrame += Update;
            }
            tweens.Add(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToList())
            {
                bool alive;
                try { alive = t.Step(dt); }
                catch (Exception ex) { Debug.LogException(ex); alive = false; t.Kill(); }
                if (!alive) tweens.Remove(t);
            }
        }

        internal static int Kill(object targetOrId, bool complete)
        {
            List<Tween> hit = tweens.Where(t => t.active && (targetOrId == null || Equals(t.target, targetOrId) || Equals(t.id, targetOrId))).ToList();
            foreach (Tween t in hit)
            {
                t.Kill(complete);
                tweens.Remove(t);
            }
            return hit.Count;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tweener over a getter and setter pair.</summary>
    public sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        T startValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) : base(null, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        protected override void Begin() => startValue = getter();
        protected override void Apply(float eased, float linear) => setter(lerp(startValue, endValue, eased));
    }
}
