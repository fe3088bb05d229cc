// Stand-in for the Unity engine: GameObject with active state, tag, layer, components and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfFlag = true;
        Scene ownScene;

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
        /// in the project's tag list, so a misspelt tag that would fail in Unity passes silently in
        /// this stub.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }

        /// <summary>True for a prefab asset (loaded, not placed): it gets no Awake or Update until instantiated.</summary>
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isAsset = EngineLoop.CreatingAsset;
            ownScene = SceneManager.ActiveSceneForNew;
            transform = new Transform();
            AttachTransform(transform);
            live.Add(this);
            if (types != null) foreach (Type t in types) AddComponent(t);
        }

        void AttachTransform(Transform t)
        {
            t.BindTo(this);
            components.Add(t);
        }

        internal void ReplaceTransformWithRect()
        {
            if (transform is RectTransform) return;
            var rt = new RectTransform();
            rt.BindTo(this);
            rt.CopyFrom(transform);
            components[components.IndexOf(transform)] = rt;
            transform = rt;
        }

        internal static IEnumerable<GameObject> AllLive() => live.Where(g => !g.destroyed && !g.isAsset).ToList();

        public Scene scene
        {
            get => transform.parent != null ? transform.root.gameObject.scene : ownScene;
            internal set => ownScene = value;
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        [Obsolete] public bool active => activeInHierarchy;

        internal void SetActiveSilently(bool value) => activeSelfFlag = value;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now) EngineLoop.ActivationChanged(this, now);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) { ReplaceTransformWithRect(); return transform; }
            if (type == typeof(Transform)) return transform;
            if (type.IsAbstract) throw new ArgumentException("Cannot add abstract component " + type.Name);
            var c = (Component)Activator.CreateInstance(type, true);
            c.BindTo(this);
            components.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { rc.m_Type0, rc.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            EngineLoop.ComponentRemoved(c);
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyHierarchy()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyHierarchy();
            foreach (Component c in components.ToList()) if (!(c is Transform)) RemoveComponent(c);
            transform.SetParent(null);
            destroyed = true;
            transform.destroyed = true;
            live.Remove(this);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.Where(type.IsInstanceOfType));
            foreach (Transform child in go.transform.children) Collect(child.gameObject, type, includeInactive, list);
        }
        /// <summary>
        /// The includeInactive argument is ignored, and the non-generic overload walks every
        /// ancestor whatever its active state, whereas Unity skips inactive GameObjects unless
        /// includeInactive is true.
        /// </summary>
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// The options argument is ignored, so when no component has the method nothing happens,
        /// whereas Unity logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Component c in components.ToList())
            {
                var m = c.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                foreach (GameObject root in AllLive().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllLive().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => AllLive().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// Cylinder, Plane and Quad fall through to a BoxCollider here, whereas Unity gives the
        /// cylinder a CapsuleCollider and the plane and quad a MeshCollider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : type == PrimitiveType.Capsule ? typeof(CapsuleCollider) : typeof(BoxCollider));
            return go;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
