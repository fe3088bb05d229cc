// Stand-in for the Unity engine: UnityEngine.Object with instance ids, Destroy and Unity's null after Destroy,
// Instantiate that copies a GameObject hierarchy and remaps references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objName;

        public virtual string name { get => objName ?? GetType().Name; set => objName = value; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if (t > 0f) EngineLoop.Delay(t, () => Destroy(obj));
            else EngineLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type, bool includeInactive = false) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var list = new List<Object>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { list.Add(go); continue; }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) => Instantiate(original, null, false);

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var clone = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, clone, null);
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            using (EngineLoop.DeferAwake())
            {
                copy = CloneHierarchy(srcGo, map);
                copy.name = srcGo.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component src && !(src is Transform))
                    {
                        CopyFields(src, pair.Value, map);
                        Placeholders.CopyLeftEmpty(src, (Component)pair.Value);
                    }
                copy.transform.SetParent(parent, worldPositionStays);
                // The copy's local position, rotation and scale are set from the source after
                // SetParent, so worldPositionStays has no effect in this stub. Unity, when it is
                // true, keeps the copy at the original's world position instead.
                copy.transform.localPosition = srcGo.transform.localPosition;
                copy.transform.localRotation = srcGo.transform.localRotation;
                copy.transform.localScale = srcGo.transform.localScale;
            }
            if (original is Component comp) return map[comp];
            return copy;
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            if (src.transform is RectTransform) go.ReplaceTransformWithRect();
            go.SetActiveSilently(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component nc = go.AddComponent(c.GetType());
                map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).SetEnabledSilently(b.enabled);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneHierarchy(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
            }
            return go;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]) of src to dst, remapping references inside the copy.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            // An engine component (a collider, renderer, light, ...) keeps its state in properties: copied as well.
            if (src is Component && !(src is MonoBehaviour) && src.GetType().Assembly == typeof(Object).Assembly)
                for (Type t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && IsStateValue(f.FieldType)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine" && t != src.GetType()) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool IsStateValue(Type t)
        {
            if (t.IsArray) return IsStateValue(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsStateValue(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.Name.Contains("<");

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array arr)
            {
                Array na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map), i);
                return na;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (vt.IsClass && vt != typeof(string) && vt.IsDefined(typeof(SerializableAttribute), false) && vt.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(vt))
            {
                object n = Activator.CreateInstance(vt);
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }
    }
}
