// Stand-in for UniTask: an awaitable over System.Threading.Tasks.Task whose frame waits complete through the engine loop.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Wraps a Task (none means already done). Awaiting resumes on the captured main-thread context; yielding it in
    /// a coroutine waits until it is done.
    /// </summary>
    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask : IEnumerator
    {
        readonly Task task;

        /// <summary>
        /// Any number of awaits may share one UniTask here, since it wraps a Task, while real
        /// UniTask allows a single await of most of its tasks.
        /// </summary>
        public UniTask(Task task) => this.task = task;

        public static UniTask CompletedTask => default;

        public Awaiter GetAwaiter() => new Awaiter(task);

        /// <summary>Completes on the next engine frame.</summary>
        public static UniTask NextFrame()
        {
            int frame = Time.frameCount;
            return new UniTask(FrameWaits.Until(() => Time.frameCount > frame));
        }

        // Coroutine use: keeps the coroutine waiting while the task runs.
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => task != null && !task.IsCompleted;
        void IEnumerator.Reset() { }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Task task;

            public Awaiter(Task task) => this.task = task;

            public bool IsCompleted => task == null || task.IsCompleted;

            public void GetResult()
            {
                if (task == null) return;
                FrameWaits.MarkObserved(task);
                task.GetAwaiter().GetResult();
            }

            public void OnCompleted(Action continuation)
            {
                if (task == null) { continuation(); return; }
                FrameWaits.MarkObserved(task);
                task.GetAwaiter().OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                if (task == null) { continuation(); return; }
                FrameWaits.MarkObserved(task);
                task.GetAwaiter().UnsafeOnCompleted(continuation);
            }
        }
    }

    public static class UnityAsyncExtensions
    {
        /// <summary>Completes once the engine operation is done.</summary>
        public static UniTask ToUniTask(this AsyncOperation asyncOperation)
        {
            if (asyncOperation == null) throw new ArgumentNullException(nameof(asyncOperation));
            if (asyncOperation.isDone) return UniTask.CompletedTask;
            return new UniTask(FrameWaits.Until(() => asyncOperation.isDone));
        }

        /// <summary>Lets `await operation` wait for an engine operation directly.</summary>
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation) => asyncOperation.ToUniTask().GetAwaiter();
    }

    /// <summary>Conditions checked once per engine frame; each completes its task when it holds.</summary>
    internal static class FrameWaits
    {
        static readonly object gate = new object();
        static readonly System.Collections.Generic.List<(Func<bool> done, TaskCompletionSource<bool> tcs)> waits = new System.Collections.Generic.List<(Func<bool>, TaskCompletionSource<bool>)>();
        static readonly ConditionalWeakTable<Task, object> observed = new ConditionalWeakTable<Task, object>();
        static bool hooked;

        internal static Task Until(Func<bool> done)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (gate)
            {
                if (!hooked)
                {
                    hooked = true;
                    EngineLoop.BeforeFrame += Tick;
                }
                waits.Add((done, tcs));
            }
            return tcs.Task;
        }

        static void Tick()
        {
            (Func<bool> done, TaskCompletionSource<bool> tcs)[] now;
            lock (gate) now = waits.ToArray();
            foreach (var w in now)
            {
                bool finished;
                try { finished = w.done(); }
                catch (Exception ex) { w.tcs.TrySetException(ex); finished = true; }
                if (!finished) continue;
                lock (gate) waits.Remove(w);
                w.tcs.TrySetResult(true);
            }
        }

        internal static void MarkObserved(Task t)
        {
            lock (observed) observed.AddOrUpdate(t, null);
        }

        internal static bool IsObserved(Task t)
        {
            lock (observed) return observed.TryGetValue(t, out _);
        }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    /// <summary>Builds the UniTask of an `async UniTask` method over the framework's task builder.</summary>
    public struct AsyncUniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder inner;
        SynchronizationContext context;

        public static AsyncUniTaskMethodBuilder Create() =>
            new AsyncUniTaskMethodBuilder { inner = AsyncTaskMethodBuilder.Create(), context = SynchronizationContext.Current };

        public UniTask Task => new UniTask(inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult() => inner.SetResult();

        /// <summary>Faults the task; an exception that nobody awaits is logged, as UniTask reports unobserved ones.</summary>
        public void SetException(Exception exception)
        {
            // Here an unawaited fault is logged only if no awaiter has taken the task by the time
            // the report runs, which is on the next post to the captured context, or at once when
            // there is none; real UniTask reports unobserved exceptions through
            // UniTaskScheduler.UnobservedTaskException.
            Task t = inner.Task;
            inner.SetException(exception);
            void Report(object _)
            {
                if (!FrameWaits.IsObserved(t)) Debug.LogException(exception);
            }
            if (context != null) context.Post(Report, null);
            else Report(null);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
