// Stand-in for the Unity engine: SceneManager with the scenes that the start registers (a scene is a builder
// that creates its objects), and UnityEvent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.AllLive().Where(g => g.transform.parent == null && g.scene.handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static partial class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> order = new List<string>();
        static readonly List<Scene> loaded = new List<Scene>();
        static int nextHandle = 1;
        static Scene active;
        internal static readonly Scene DontDestroyScene = new Scene { handle = -1, name = "DontDestroyOnLoad", isLoaded = true, buildIndex = -1 };
        internal static Scene ActiveSceneForNew => active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>The start registers each scene by name with a builder that creates its objects.</summary>
        public static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) order.Add(name);
            builders[name] = build;
        }
        public static void ClearRegistrations() { builders.Clear(); order.Clear(); loaded.Clear(); active = default; }

        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);

        /// <summary>
        /// Loads at once: the builder runs and sceneLoaded fires before this returns, unlike Unity,
        /// where a scene loaded this way is finished only in the next frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene s in loaded.ToList()) Unload(s);
            }
            var scene = new Scene { handle = nextHandle++, name = name, isLoaded = true, buildIndex = order.IndexOf(name) };
            loaded.Add(scene);
            Scene previous = active;
            if (mode == LoadSceneMode.Single || !previous.IsValid()) active = scene;
            Scene keep = active;
            active = scene;
            Debug.Log("Loading scene " + name);
            using (EngineLoop.DeferAwake(true)) build();
            active = mode == LoadSceneMode.Single ? scene : keep;
            Time.LevelLoaded();
            sceneLoaded?.Invoke(scene, mode);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            EngineLoop.Delay(0f, () => { LoadScene(name, mode); op.Complete(); });
            return op;
        }

        /// <summary>
        /// The scene is unloaded and the operation marked complete before this returns, unlike
        /// Unity, where unloading runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            Scene s = GetSceneByName(name);
            if (s.IsValid()) Unload(s);
            op.Complete();
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene s) => UnloadSceneAsync(s.name);

        static void Unload(Scene s)
        {
            foreach (GameObject go in s.GetRootGameObjects()) Object.DestroyNow(go);
            loaded.RemoveAll(x => x.handle == s.handle);
            if (active.handle == s.handle) active = loaded.LastOrDefault();
            sceneUnloaded?.Invoke(s);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public override void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction c in calls.ToList()) c(); }
        public int ListenerCount => calls.Count;
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public override void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 a) { foreach (UnityAction<T0> c in calls.ToList()) c(a); }
        public int ListenerCount => calls.Count;
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => calls.Remove(call);
        /// <summary>
        /// This stub has no Invoke, so listeners added here can't be called through the event,
        /// unlike Unity's UnityEvent&lt;T0, T1&gt;, which has Invoke(T0, T1).
        /// </summary>
        public override void RemoveAllListeners() => calls.Clear();
    }
}
