using System;
using UnityEngine;

namespace MS
{
    /// <summary>
    /// One instance of T: for a component, the one in the scene; otherwise created on first use.
    /// </summary>
    public static class Singleton<T> where T : class
    {
        static T ins;

        public static T Ins
        {
            get
            {
                bool missing = ins is UnityEngine.Object o ? !o : ins == null;
                if (missing)
                {
                    if (typeof(Component).IsAssignableFrom(typeof(T)))
                        ins = UnityEngine.Object.FindObjectOfType(typeof(T), true) as T;
                    else
                        ins = Activator.CreateInstance(typeof(T), true) as T;
                }
                return ins;
            }
        }
    }

    /// <summary>
    /// A component that exists once: found in the scene, or created on its own object when first asked for.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
    {
        static T ins;

        public static T Ins
        {
            get
            {
                if (ins == null)
                {
                    ins = FindObjectOfType<T>(true);
                    if (ins == null)
                    {
                        ins = new GameObject(typeof(T).Name).AddComponent<T>();
                        DontDestroyOnLoad(ins.gameObject);
                    }
                }
                return ins;
            }
        }

        protected virtual void Awake()
        {
            if (ins == null)
            {
                ins = (T)this;
            }
        }

        protected virtual void Start() { }

        protected virtual void OnDestroy()
        {
            if (ins == this)
            {
                ins = null;
            }
        }
    }

    /// <summary>
    /// Base of the project's scene behaviours.
    /// </summary>
    public class Entity : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void Update() { }
        protected virtual void FixedUpdate() { }
        protected virtual void OnDestroy() { }

        /// <summary>Restarts the coroutine method of that name.</summary>
        public void StopAndStartCor(string methodName)
        {
            StopCoroutine(methodName);
            StartCoroutine(methodName);
        }
    }
}
