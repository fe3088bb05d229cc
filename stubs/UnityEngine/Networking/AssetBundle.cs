// Stand-in for the Unity engine: AssetBundle. A bundle's assets are not unpacked: a bundle file that is plain
// text lists its asset names one per line, any other file holds one asset named after the file. Loading an
// asset by name gives a placeholder (a GameObject prefab of that name via Resources.Prefab, or a blank asset of
// the asked type), the same object each time for the same bundle, name and type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

        readonly string key;
        readonly List<string> assetNames;
        readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();

        AssetBundle(string key, string name, List<string> assetNames)
        {
            this.key = key;
            this.name = name;
            this.assetNames = assetNames;
        }

        // ---- loading bundles -------------------------------------------------------------------------
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            // crc and offset are ignored here: the whole file is read from its start and never
            // checked, while Unity checks a non-zero crc and starts reading at offset.
            return Open("file:" + Path.GetFullPath(path), Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => LoadFromFileAsync(path, 0u, 0ul);
        /// <summary>
        /// The bundle is loaded synchronously and the request is already done when it is returned.
        /// In Unity it finishes in a later frame.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) => Done(LoadFromFile(path, crc, offset));

        static AssetBundleCreateRequest Done(AssetBundle b)
        {
            var r = new AssetBundleCreateRequest { assetBundle = b };
            r.Complete();
            return r;
        }

        /// <summary>As in Unity, the same bundle can't be loaded twice while it is loaded.</summary>
        static AssetBundle Open(string key, string name, byte[] data)
        {
            if (loaded.TryGetValue(key, out AssetBundle existing) && existing)
            {
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var b = new AssetBundle(key, name, NamesIn(data, name));
            loaded[key] = b;
            return b;
        }

        static List<string> NamesIn(byte[] data, string bundleName)
        {
            bool text = data.Length > 0 && Array.IndexOf(data, (byte)0) < 0;
            if (text)
            {
                try
                {
                    string s = new UTF8Encoding(false, true).GetString(data);
                    var names = s.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
                    if (names.Count > 0) return names;
                }
                catch (DecoderFallbackException) { }
            }
            return new List<string> { bundleName };
        }

        // ---- assets ----------------------------------------------------------------------------------
        static bool Matches(string stored, string asked) =>
            string.Equals(stored, asked, StringComparison.OrdinalIgnoreCase)
            || string.Equals(Path.GetFileNameWithoutExtension(stored), asked, StringComparison.OrdinalIgnoreCase);

        public Object LoadAsset(string assetName) => LoadAsset(assetName, typeof(Object));
        public Object LoadAsset(string assetName, Type type)
        {
            if (this.destroyed) return null;
            if (string.IsNullOrEmpty(assetName)) throw new ArgumentException("The input asset name cannot be null or empty.");
            // A name the bundle doesn't list still yields a placeholder here, while Unity returns
            // null.
            string stored = assetNames.FirstOrDefault(n => Matches(n, assetName)) ?? assetName;
            string shortName = Path.GetFileNameWithoutExtension(stored);
            // A request for Object is answered with a GameObject placeholder here, while Unity
            // returns whatever asset bears that name.
            if (type == typeof(Object)) type = typeof(GameObject);
            if (assets.TryGetValue((stored.ToLowerInvariant(), type), out Object cached) && cached) return cached;
            Object made = Make(shortName, type);
            if (made != null) assets[(stored.ToLowerInvariant(), type)] = made;
            return made;
        }

        static Object Make(string name, Type type)
        {
            if (type == typeof(GameObject)) return Resources.Prefab(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Resources.Prefab(name);
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var o = (Object)Activator.CreateInstance(type);
                o.name = name;
                return o;
            }
            return null;
        }

        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type) => assetNames.Select(n => LoadAsset(n, type)).Where(o => o != null).ToArray();

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object o = LoadAsset(name, type);
            var r = new AssetBundleRequest { asset = o, allAssets = o == null ? new Object[0] : new[] { o } };
            r.Complete();
            return r;
        }
        public AssetBundleRequest LoadAllAssetsAsync() => LoadAllAssetsAsync(typeof(Object));
        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            Object[] all = LoadAllAssets(type);
            var r = new AssetBundleRequest { asset = all.FirstOrDefault(), allAssets = all };
            r.Complete();
            return r;
        }

        /// <summary>Frees the bundle; with unloadAllLoadedObjects its loaded assets are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (loaded.TryGetValue(key, out AssetBundle b) && ReferenceEquals(b, this)) loaded.Remove(key);
            if (unloadAllLoadedObjects)
                foreach (Object o in assets.Values) if (o) DestroyImmediate(o);
            assets.Clear();
            DestroyImmediate(this);
        }
    }
}
