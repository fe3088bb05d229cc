// Stand-in for the Unity engine: Debug, Application paths, PlayerPrefs kept in a file, Resources with the
// placeholder rule, Screen, Cursor, JsonUtility and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        /// <summary>Every line logged, for the tests; the console gets them too.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static event Action<string, LogType> Logged;
        static void Write(LogType type, object message)
        {
            string line = (type == LogType.Log ? "" : type + ": ") + (message ?? "Null");
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
            Logged?.Invoke(line, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception ex) => Write(LogType.Exception, ex);
        /// <summary>
        /// The context object is ignored here; Unity uses it to point at that object from the
        /// console entry.
        /// </summary>
        public static void LogException(Exception ex, Object context) => Write(LogType.Exception, ex);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static partial class Application
    {
        /// <summary>The folder that the start sets; the other paths lie under it.</summary>
        public static string RootPath = Path.Combine(Path.GetTempPath(), "world-app");
        public static string persistentDataPath => Ensure(Path.Combine(RootPath, "Persistent"));
        public static string temporaryCachePath => Ensure(Path.Combine(RootPath, "Cache"));
        /// <summary>Set by the start to the folder of shipped data files.</summary>
        public static string StreamingAssetsRoot;
        public static string streamingAssetsPath => StreamingAssetsRoot ?? Path.Combine(RootPath, "StreamingAssets");
        /// <summary>The desktop player the program is built for (its AssetBundles come per platform: windows, macos, ...).</summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed values here; Unity reports the version and product name set for the build.
        /// </summary>
        public static string version => "1.0";
        public static string productName => "World";
        public static readonly List<string> OpenedUrls = new List<string>();
        public static event Action quitting;
        public static bool QuitRequested { get; private set; }
        /// <summary>
        /// Records and logs the URL instead of opening it in the browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Does not end the process and ignores exitCode: it sets QuitRequested, raises quitting
        /// and sends OnApplicationQuit to every MonoBehaviour, inactive ones included.
        /// </summary>
        public static void Quit(int exitCode = 0)
        {
            QuitRequested = true;
            quitting?.Invoke();
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>(true)) EngineLoop.Call(mb, "OnApplicationQuit");
        }
        static string Ensure(string p) { Directory.CreateDirectory(p); return p; }
    }

    /// <summary>Kept in a JSON file under Application.RootPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.RootPath, "PlayerPrefs.json");
        static Dictionary<string, string> V
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }
        public static void Reload() => values = null;
        /// <summary>
        /// Every change is written to the file at once, where Unity writes preferences on Save or
        /// when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { V[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") => V.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void DeleteKey(string key) { V.Remove(key); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.RootPath);
            File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(V));
        }
    }

    public partial class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text { get; internal set; } = "";
        public byte[] bytes { get; internal set; } = new byte[0];
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Loads by name: a file under the Resources data folder (TextAsset, or JSON for a ScriptableObject), else a
    /// prefab: a GameObject of that name carrying the MonoBehaviour class of the same name, if there is one.
    /// </summary>
    public static partial class Resources
    {
        /// <summary>Set by the start to the folder of shipped Resources data.</summary>
        public static string Root;
        /// <summary>Builders that the start registers for prefabs whose contents the code reads.</summary>
        public static readonly Dictionary<string, Func<GameObject>> PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o) return o;
            o = LoadNew(path, type);
            if (o != null) cache[key] = o;
            return o;
        }

        static string FindFile(string path)
        {
            if (Root == null) return null;
            string baseName = Path.Combine(Root, path);
            if (File.Exists(baseName)) return baseName;
            string dir = Path.GetDirectoryName(baseName);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(baseName) + ".*").FirstOrDefault();
        }

        static Object LoadNew(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Type t = type == typeof(ScriptableObject) ? null : type;
                if (t == null) return null;
                // Unlike Unity, which returns null for a missing asset, a named ScriptableObject
                // type is always created here, with the file's JSON laid over it when one is
                // found.
                var so = ScriptableObject.CreateInstance(t);
                so.name = name;
                if (file != null) Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(file), so, JsonUtility.Settings);
                return so;
            }
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && !PrefabBuilders.ContainsKey(path)))
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name, bytes = File.ReadAllBytes(file) };
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
            {
                // A missing prefab still gives a new GameObject here, where Unity would return
                // null.
                GameObject go = Prefab(path);
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            if (typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            return null;
        }

        /// <summary>A prefab asset by name: a registered builder, else a GameObject carrying the class of that name.</summary>
        public static GameObject Prefab(string path)
        {
            string name = Path.GetFileName(path);
            return EngineLoop.CreateAsset(() =>
            {
                if (PrefabBuilders.TryGetValue(path, out Func<GameObject> build) || PrefabBuilders.TryGetValue(name, out build)) return build();
                var go = new GameObject(name);
                Type t = Placeholders.FindBehaviour(name);
                if (t != null) go.AddComponent(t);
                return go;
            });
        }
    }

    /// <summary>Blank placeholders for serialized fields that the absent scene and prefab data would have set.</summary>
    public static class Placeholders
    {
        static Dictionary<string, Type> behaviourTypes;

        public static Type FindBehaviour(string name)
        {
            if (behaviourTypes == null)
            {
                behaviourTypes = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                        if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !behaviourTypes.ContainsKey(t.Name))
                            behaviourTypes[t.Name] = t;
                }
            }
            return behaviourTypes.TryGetValue(name, out Type type) ? type : null;
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Component, HashSet<string>> leftEmpty =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Component, HashSet<string>>();

        /// <summary>Fields that the prefab or scene leaves empty on purpose (the code fills them at run time): no placeholder.</summary>
        public static void LeaveEmpty(Component c, params string[] fields)
        {
            foreach (string f in fields) leftEmpty.GetOrCreateValue(c).Add(f);
        }

        /// <summary>A copy leaves the same fields empty as its original.</summary>
        internal static void CopyLeftEmpty(Component original, Component copy)
        {
            if (leftEmpty.TryGetValue(original, out HashSet<string> fields)) LeaveEmpty(copy, fields.ToArray());
        }

        public static void Fill(Component c, int depth)
        {
            if (c == null || c.destroyed || depth > 2) return;
            leftEmpty.TryGetValue(c, out HashSet<string> empty);
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Object.IsSerialized(f) || (empty != null && empty.Contains(f.Name))) continue;
                    object v = f.GetValue(c);
                    Type ft = f.FieldType;
                    if (ft.IsArray && v == null) { f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v == null) { f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                    if (!typeof(Object).IsAssignableFrom(ft) || (v is Object o && !ReferenceEquals(o, null))) continue;
                    f.SetValue(c, Make(c, f.Name, ft, depth));
                }
            }
        }

        static Object Make(Component owner, string fieldName, Type type, int depth)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // A networked object is spawned, never a placeholder child; the code finds it at run time.
                for (Type t = type; t != null; t = t.BaseType) if (t.FullName == "Mirror.NetworkBehaviour") return null;
                if (type.IsAbstract && type != typeof(Component)) type = ConcreteFor(type);
                if (type == null) return null;
                var child = new GameObject(fieldName);
                if (owner.transform is RectTransform) child.ReplaceTransformWithRect();
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                if (type == typeof(Transform) || type == typeof(Component)) return child.transform;
                if (type == typeof(RectTransform)) { child.ReplaceTransformWithRect(); return child.transform; }
                Component comp = child.AddComponent(type);
                Fill(comp, depth + 1);
                return comp;
            }
            if (type.IsAbstract) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = fieldName;
                return so;
            }
            if (type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = fieldName;
            return asset;
        }

        static Type ConcreteFor(Type abstractType) =>
            typeof(Object).Assembly.GetTypes().FirstOrDefault(t => abstractType.IsAssignableFrom(t) && !t.IsAbstract);
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        /// <summary>
        /// The refresh rate is ignored here; Unity passes it on to the display mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int refreshRate) => SetResolution(w, h, full);
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        /// <summary>
        /// Only stored here; Unity shows, hides, locks or confines the system cursor.
        /// </summary>
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    /// <summary>Unity's JSON: public and [SerializeField] fields, through Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        internal static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
        };
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, Settings);
        public static string ToJson(object obj, bool pretty = false) => Newtonsoft.Json.JsonConvert.SerializeObject(obj, pretty ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, Settings);

        sealed class FieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => Object.IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments; Unity's keep them as fields (RangeAttribute's min and
    /// max, for one) for the inspector to read.
    /// </summary>
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class MinAttribute : PropertyAttribute { public MinAttribute(float min) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    public sealed class DisallowMultipleComponent : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class ExecuteAlways : Attribute { }
    public sealed class HelpURLAttribute : Attribute { public HelpURLAttribute(string url) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t) => m_Type0 = t;
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// The old name is dropped, so data saved under it is not read here; Unity uses it to load a
    /// renamed field's saved value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
