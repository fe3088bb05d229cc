// Stand-in for YooAsset: operation and handle types; each can be yielded in a coroutine or awaited through Task.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace YooAsset
{
    public enum EOperationStatus { None, Processing, Succeed, Failed }

    /// <summary>Shared state of an operation or handle: status, error, completion task.</summary>
    public abstract class YooWaitable : CustomYieldInstruction
    {
        readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public EOperationStatus Status { get; private set; } = EOperationStatus.Processing;
        public bool IsDone => Status == EOperationStatus.Succeed || Status == EOperationStatus.Failed;
        /// <summary>
        /// Progress jumps from 0 to 1 on completion, whereas YooAsset reports intermediate download
        /// and load progress.
        /// </summary>
        public float Progress => IsDone ? 1f : 0f;
        public string Error { get; private set; } = "";
        public Task Task => tcs.Task;
        public override bool keepWaiting => !IsDone;

        internal void Finish(string error)
        {
            if (IsDone) return;
            Error = error ?? "";
            Status = error == null ? EOperationStatus.Succeed : EOperationStatus.Failed;
            tcs.TrySetResult(Status == EOperationStatus.Succeed);
            RaiseCompleted();
        }

        protected virtual void RaiseCompleted() { }
    }

    public abstract class AsyncOperationBase : YooWaitable { }

    public sealed class InitializationOperation : AsyncOperationBase { }

    public abstract class HandleBase : YooWaitable, IDisposable
    {
        public string Location { get; }
        public bool IsValid { get; private set; } = true;

        protected HandleBase(string location) => Location = location;

        /// <summary>Gives the handle back; the asset it holds is no longer reachable through it.</summary>
        public void Release()
        {
            IsValid = false;
            OnRelease();
        }
        public void Dispose() => Release();
        protected virtual void OnRelease() { }
    }

    public sealed class AssetHandle : HandleBase
    {
        readonly Type assetType;
        UnityEngine.Object asset;

        internal AssetHandle(string location, Type assetType) : base(location) => this.assetType = assetType;

        /// <summary>The loaded asset (null until done, after Release, or if the load failed).</summary>
        public UnityEngine.Object AssetObject => IsValid ? asset : null;

        event Action<AssetHandle> completed;
        public event Action<AssetHandle> Completed
        {
            add { if (IsDone) value(this); else completed += value; }
            remove => completed -= value;
        }
        protected override void RaiseCompleted() => completed?.Invoke(this);
        protected override void OnRelease() => asset = null;

        internal void Load()
        {
            if (IsDone) return;
            UnityEngine.Object o = null;
            // Location is used as a Resources path, and the asset type is passed as given.
            // YooAsset resolves locations through its package manifest.
            try { o = Resources.Load(Location, assetType); }
            catch (Exception ex) { Debug.LogException(ex); }
            asset = o;
            Finish(o == null ? "Failed to load asset : " + Location : null);
        }

        public GameObject InstantiateSync() => InstantiateSync(null);
        public GameObject InstantiateSync(Transform parent)
        {
            if (!(AssetObject is GameObject prefab)) return null;
            return UnityEngine.Object.Instantiate(prefab, parent);
        }
    }
}
