// Stand-in for the Unity engine: the player loop. Calls Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable and OnDestroy as Unity does, runs coroutines and Invoke timers, pumps a main-thread
// SynchronizationContext, and offers the start and the tests a way to run frames, seconds or until a condition.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class State { public bool awoken, started, enableCalled; }

        static readonly ConditionalWeakTable<MonoBehaviour, State> states = new ConditionalWeakTable<MonoBehaviour, State>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float next, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(float at, Action action)> timers = new List<(float, Action)>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static int deferDepth;
        static bool deferFill;
        static MainThreadContext context = new MainThreadContext();
        static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>When true, frames are paced to the wall clock (the start); tests run as fast as they can.</summary>
        public static bool Realtime;
        internal static bool CreatingAsset;
        /// <summary>Called once per frame after Update, before coroutines (the start's input script hooks in here).</summary>
        public static event Action BeforeFrame;
        public static int PendingAsyncWork;

        internal static double RealSeconds => clock.Elapsed.TotalSeconds;

        static State S(MonoBehaviour mb) => states.GetOrCreateValue(mb);

        public static void Install() => SynchronizationContext.SetSynchronizationContext(context);

        // ---- lifecycle -------------------------------------------------------------------------------
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            if (deferDepth > 0) { deferred.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            State s = S(mb);
            if (!s.awoken)
            {
                s.awoken = true;
                behaviours.Add(mb);
                Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !s.enableCalled)
            {
                s.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active) { if (deferDepth > 0) deferred.Add(mb); else Wake(mb); }
                else
                {
                    State s = S(mb);
                    if (s.enableCalled) { s.enableCalled = false; Call(mb, "OnDisable"); }
                    coroutines.RemoveAll(co => co.owner == mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b, bool now)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject.isAsset) return;
            State s = S(mb);
            // Enabling a behaviour that never woke calls Awake here even when its GameObject is
            // inactive, unlike Unity, which waits until the object becomes active. OnEnable is
            // still held back by the activeInHierarchy check in Wake.
            if (now) { if (!s.awoken) Wake(mb); else if (!s.enableCalled) { s.enableCalled = true; Call(mb, "OnEnable"); } }
            else if (s.enableCalled) { s.enableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void ComponentRemoved(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            State s = S(mb);
            if (s.enableCalled) { s.enableCalled = false; Call(mb, "OnDisable"); }
            if (s.awoken) Call(mb, "OnDestroy");
            behaviours.Remove(mb);
            coroutines.RemoveAll(co => co.owner == mb);
            invokes.RemoveAll(i => i.mb == mb);
        }

        /// <summary>While the returned scope is open, Awake/OnEnable wait; on close they run in creation order.</summary>
        public static IDisposable DeferAwake(bool fillPlaceholders = false)
        {
            deferDepth++;
            deferFill |= fillPlaceholders;
            return new Scope(() =>
            {
                if (--deferDepth > 0) return;
                List<Component> list = deferred.ToList();
                deferred.Clear();
                if (deferFill) foreach (Component c in list) Placeholders.Fill(c, 0);
                deferFill = false;
                foreach (Component c in list)
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
            });
        }

        /// <summary>Builds a prefab asset: no lifecycle calls until it is instantiated; blank placeholders filled.</summary>
        public static GameObject CreateAsset(Func<GameObject> build)
        {
            bool was = CreatingAsset;
            CreatingAsset = true;
            try
            {
                GameObject go = build();
                foreach (Component c in go.GetComponentsInChildren<Component>(true)) Placeholders.Fill(c, 0);
                return go;
            }
            finally { CreatingAsset = was; }
        }

        sealed class Scope : IDisposable
        {
            readonly Action onDispose; bool done;
            public Scope(Action a) => onDispose = a;
            public void Dispose() { if (!done) { done = true; onDispose(); } }
        }

        static MethodInfo Find(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) break;
            }
            return methodCache[(t, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e && !mb.destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        // ---- coroutines, Invoke, timers ----------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co, false);
            return co;
        }
        internal static void StopCoroutine(Coroutine co) { if (co != null) { co.done = true; coroutines.Remove(co); } }
        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator e) { foreach (Coroutine co in coroutines.Where(c => c.owner == mb && c.Root == e).ToList()) StopCoroutine(co); }
        internal static void StopCoroutine(MonoBehaviour mb, string name) { foreach (Coroutine co in coroutines.Where(c => c.owner == mb && c.methodName == name).ToList()) StopCoroutine(co); }
        internal static void StopAllCoroutines(MonoBehaviour mb) { foreach (Coroutine co in coroutines.Where(c => c.owner == mb).ToList()) StopCoroutine(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            switch (w)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds s: return !endOfFrame && Time.time >= s.until;
                case WaitForSecondsRealtime r: return !endOfFrame && !r.keepWaiting;
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                // Yielding a Task waits here until the task completes. Unity does not wait on
                // Tasks; it resumes such a coroutine on the next frame, as for any object it does
                // not recognise.
                case System.Threading.Tasks.Task t: return !endOfFrame && t.IsCompleted;
                // WaitForFixedUpdate falls through to this case, so it resumes after Update like a
                // null yield, unlike Unity, which resumes it after FixedUpdate in the physics
                // step.
                default: return !endOfFrame;
            }
        }

        static void Step(Coroutine co, bool endOfFrame)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { StopCoroutine(co); return; }
                if (co.started && !Ready(co, endOfFrame)) return;
                co.started = true;
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); StopCoroutine(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    co.waitFor = null; co.started = false;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); co.waitFor = null; co.started = false; continue; }
                if (y is WaitForSeconds ws) ws.until = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) wr.Begin();
                co.waitFor = y;
                if (y is Coroutine other && other.done || y is AsyncOperation op && op.isDone) continue;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) => invokes.Add((mb, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == mb && (method == null || i.method == method));
        internal static void Delay(float seconds, Action a) => timers.Add((Time.time + seconds, a));
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        // ---- the frame ---------------------------------------------------------------------------------
        public static void Frame()
        {
            if (SynchronizationContext.Current != context) Install();
            double start = RealSeconds;
            Time.Advance(FrameTime);
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                State s = S(mb);
                if (!s.started && !mb.destroyed && mb.isActiveAndEnabled) { s.started = true; Call(mb, "Start"); }
            }
            // FixedUpdate runs exactly once per frame with the frame's deltaTime, and
            // Time.fixedDeltaTime is never read. Unity runs it zero or more times per frame to
            // keep a fixed step of fixedDeltaTime.
            Each("FixedUpdate");
            Physics.SendContacts();
            Each("Update");
            BeforeFrame?.Invoke();
            foreach (Coroutine co in coroutines.ToList()) if (!co.done) Step(co, false);
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (Time.time < inv.next || inv.mb.destroyed || !inv.mb.gameObject.activeInHierarchy) continue;
                if (inv.repeat > 0f) invokes[i] = (inv.mb, inv.method, inv.next + inv.repeat, inv.repeat);
                else { invokes.RemoveAt(i); i--; }
                MethodInfo m = Find(inv.mb.GetType(), inv.method);
                // A name with no matching parameterless method is skipped without a message, where
                // Unity logs an error that the method could not be called.
                try { m?.Invoke(inv.mb, null); } catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
            foreach (var t in timers.Where(t => Time.time >= t.at).ToList())
            {
                timers.Remove(t);
                try { t.action(); } catch (Exception ex) { Debug.LogException(ex); }
            }
            Each("LateUpdate");
            foreach (Coroutine co in coroutines.ToList()) if (!co.done && co.waitFor is WaitForEndOfFrame) Step(co, true);
            context.Pump();
            foreach (Object o in destroyQueue.ToList()) Object.DestroyNow(o);
            destroyQueue.Clear();
            if (Realtime)
            {
                double wait = FrameTime - (RealSeconds - start);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            else if (PendingAsyncWork > 0) Thread.Sleep(1);
        }

        static void Each(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled || !S(mb).started) continue;
                Call(mb, name);
            }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) { float end = Time.time + seconds; while (Time.time < end - 1e-4f) Frame(); }
        /// <summary>
        /// Runs frames until the condition holds; false if it didn't within maxSeconds of game time (while web
        /// requests are in flight that limit waits for them, up to the wall-clock limit).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            float end = Time.time + maxSeconds;
            double realEnd = RealSeconds + Math.Max(maxSeconds, 10f);
            while (!condition())
            {
                if (Time.time >= end && PendingAsyncWork <= 0) return false;
                if (RealSeconds > realEnd) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Destroys every object and forgets all timers (tests start from a clean engine).</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.AllLive().Where(g => g.transform.parent == null).ToList()) Object.DestroyNow(go);
            coroutines.Clear(); invokes.Clear(); timers.Clear(); destroyQueue.Clear(); deferred.Clear(); behaviours.Clear();
            deferDepth = 0;
            Physics.ResetContacts();
            context.Pump();
            // Async work still pending (a Task.Delay's continuation, a socket's event) would run in the next start's
            // scene: it goes to this context, which is no longer pumped.
            context = new MainThreadContext();
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            /// <summary>
            /// Send runs the callback inline on whatever thread calls it. Unity's main-thread
            /// context, when Send comes from another thread, blocks until the callback has run on
            /// the main thread.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            public void Pump()
            {
                int n = queue.Count;
                while (n-- > 0 && queue.TryDequeue(out var item))
                {
                    try { item.Item1(item.Item2); } catch (Exception ex) { Debug.LogException(ex); }
                }
            }
        }
    }

    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)EngineLoop.RealSeconds;
        static float levelLoadTime;
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void Advance(float dt)
        {
            // Game time moves by exactly dt per frame, whatever the wall clock did. In Unity,
            // deltaTime is the measured frame time, capped by maximumDeltaTime.
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal bool started, done;
        internal string methodName;
        internal IEnumerator Root { get; }
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; Root = routine; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        double until = -1;
        public WaitForSecondsRealtime(float time) => waitTime = time;
        internal void Begin() => until = EngineLoop.RealSeconds + waitTime;
        public override bool keepWaiting { get { if (until < 0) Begin(); return EngineLoop.RealSeconds < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public partial class AsyncOperation : YieldInstruction
    {
        bool doneFlag;
        public virtual bool isDone { get => doneFlag; internal set { doneFlag = value; if (value) completed?.Invoke(this); } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the operation completes, where Unity reports
        /// intermediate values while the operation runs.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
        event Action<AsyncOperation> completed;
        public event Action<AsyncOperation> Completed
        {
            add { if (isDone) value(this); else completed += value; }
            remove => completed -= value;
        }
        internal void Complete() => isDone = true;
    }
}
