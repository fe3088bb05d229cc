// Stand-in for YooAsset: packages and the static entry points; assets come from the engine's Resources stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace YooAsset
{
    public enum EPlayMode { EditorSimulateMode, OfflinePlayMode, HostPlayMode, WebPlayMode }

    public abstract class InitializeParameters { }
    public class EditorSimulateModeParameters : InitializeParameters { public string SimulateManifestFilePath; }
    public class OfflinePlayModeParameters : InitializeParameters { }
    public class HostPlayModeParameters : InitializeParameters { }
    public class WebPlayModeParameters : InitializeParameters { }

    /// <summary>A named asset package. Loads complete on the next engine frame (sync loads at once).</summary>
    public class ResourcePackage
    {
        InitializationOperation initOp;

        internal ResourcePackage(string name) => PackageName = name;

        public string PackageName { get; }
        public EPlayMode PlayMode { get; private set; }

        public InitializationOperation InitializeAsync(InitializeParameters parameters)
        {
            if (initOp != null) return initOp;
            PlayMode = parameters is HostPlayModeParameters ? EPlayMode.HostPlayMode
                : parameters is WebPlayModeParameters ? EPlayMode.WebPlayMode
                : parameters is EditorSimulateModeParameters ? EPlayMode.EditorSimulateMode
                : EPlayMode.OfflinePlayMode;
            initOp = new InitializationOperation();
            InitializationOperation op = initOp;
            // Initialization succeeds on the next frame whatever the parameters are. YooAsset's
            // initialization does real setup work and can fail.
            EngineLoop.Delay(0f, () => op.Finish(null));
            return op;
        }

        void CheckInitialized()
        {
            if (initOp == null) throw new Exception("Package initialize not completed : " + PackageName);
        }

        public AssetHandle LoadAssetAsync<TObject>(string location) where TObject : UnityEngine.Object => LoadAssetAsync(location, typeof(TObject));
        public AssetHandle LoadAssetAsync(string location, Type type)
        {
            CheckInitialized();
            var handle = new AssetHandle(location, type);
            EngineLoop.Delay(0f, handle.Load);
            return handle;
        }

        public AssetHandle LoadAssetSync<TObject>(string location) where TObject : UnityEngine.Object => LoadAssetSync(location, typeof(TObject));
        public AssetHandle LoadAssetSync(string location, Type type)
        {
            CheckInitialized();
            var handle = new AssetHandle(location, type);
            handle.Load();
            return handle;
        }
    }

    public static class YooAssets
    {
        static readonly Dictionary<string, ResourcePackage> packages = new Dictionary<string, ResourcePackage>();
        static ResourcePackage defaultPackage;

        public static bool Initialized { get; private set; }

        public static void Initialize() => Initialized = true;

        public static ResourcePackage CreatePackage(string packageName)
        {
            // YooAsset also throws here when YooAssets.Initialize has not been called, but this
            // stub does not require it.
            if (packages.ContainsKey(packageName)) throw new Exception("Package " + packageName + " already existed !");
            var p = new ResourcePackage(packageName);
            packages[packageName] = p;
            return p;
        }

        public static ResourcePackage TryGetPackage(string packageName) => packages.TryGetValue(packageName, out ResourcePackage p) ? p : null;

        /// <summary>The default package; if the code never set one up, an offline one is made on first use.</summary>
        static ResourcePackage Default
        {
            get
            {
                // YooAsset throws when no default package was set with SetDefaultPackage. This
                // stub makes and initializes one instead.
                if (defaultPackage != null) return defaultPackage;
                Initialized = true;
                ResourcePackage p = TryGetPackage("DefaultPackage") ?? CreatePackage("DefaultPackage");
                p.InitializeAsync(new OfflinePlayModeParameters());
                defaultPackage = p;
                return p;
            }
        }

        public static AssetHandle LoadAssetAsync<TObject>(string location) where TObject : UnityEngine.Object => Default.LoadAssetAsync<TObject>(location);
        public static AssetHandle LoadAssetSync<TObject>(string location) where TObject : UnityEngine.Object => Default.LoadAssetSync<TObject>(location);
    }
}
