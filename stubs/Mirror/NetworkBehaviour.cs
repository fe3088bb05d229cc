// Stand-in for Mirror: NetworkBehaviour, the base of networked components (state from its NetworkIdentity, start/stop callbacks, SyncVar helpers).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identityCache;
        ulong syncVarHookGuard;

        /// <summary>The NetworkIdentity on this object or its nearest parent.</summary>
        public NetworkIdentity netIdentity
        {
            get
            {
                if (identityCache == null && gameObject != null)
                {
                    identityCache = GetComponent<NetworkIdentity>() ?? GetComponentInParent<NetworkIdentity>(true);
                }
                return identityCache;
            }
        }

        public bool isServer => netIdentity != null && netIdentity.isServer;
        public bool isClient => netIdentity != null && netIdentity.isClient;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public uint netId => netIdentity != null ? netIdentity.netId : 0;
        public NetworkConnectionToClient connectionToClient => netIdentity?.connectionToClient;

        // ---- callbacks, called by NetworkServer/NetworkClient in Mirror's order ----
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStopLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }

        // ---- SyncVars: what the weaver's generated members call ----

        /// <summary>Reads this class's SyncVars. The base has none.</summary>
        public virtual void DeserializeSyncVars(NetworkReader reader, bool initialState)
        {
        }

        public static bool SyncVarEqual<T>(T value, ref T fieldValue) => EqualityComparer<T>.Default.Equals(value, fieldValue);

        /// <summary>
        /// Sets a SyncVar field: when the value differs it is stored, its dirty bit set and the hook called with
        /// (old, new). The hook doesn't run on a dedicated server (Mirror runs server-side hooks in host mode only), nor
        /// again while it is already running for the same bit.
        /// </summary>
        public void GeneratedSyncVarSetter<T>(T value, ref T field, ulong dirtyBit, Action<T, T> OnChanged)
        {
            if (SyncVarEqual(value, ref field))
            {
                return;
            }
            T oldValue = field;
            field = value;
            if (OnChanged != null)
            {
                SawHookedValue(OnChanged.Method.Name, value);
            }
            bool dedicatedServer = NetworkServer.active && !NetworkServer.activeHost;
            if (OnChanged != null && !dedicatedServer && (syncVarHookGuard & dirtyBit) == 0)
            {
                syncVarHookGuard |= dirtyBit;
                try
                {
                    OnChanged(oldValue, value);
                }
                finally
                {
                    syncVarHookGuard &= ~dirtyBit;
                }
            }
        }

        // ---- hooks after a plain assignment: the weaver would have turned it into the setter ----

        static readonly Dictionary<Type, (FieldInfo field, MethodInfo hook)[]> hookedFields = new Dictionary<Type, (FieldInfo, MethodInfo)[]>();
        Dictionary<FieldInfo, object> hookSeen;

        static (FieldInfo field, MethodInfo hook)[] HookedFields(Type type)
        {
            if (hookedFields.TryGetValue(type, out var list)) return list;
            var found = new List<(FieldInfo, MethodInfo)>();
            for (Type t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    string hook = f.GetCustomAttribute<SyncVarAttribute>()?.hook;
                    if (string.IsNullOrEmpty(hook)) continue;
                    MethodInfo m = type.GetMethod(hook, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { f.FieldType, f.FieldType }, null);
                    if (m != null) found.Add((f, m));
                }
            }
            return hookedFields[type] = found.ToArray();
        }

        /// <summary>The values the hooks have seen, taken when the host's client sees the object spawn.</summary>
        internal void SnapshotSyncVarHooks()
        {
            hookSeen = new Dictionary<FieldInfo, object>();
            foreach (var (field, _) in HookedFields(GetType())) hookSeen[field] = field.GetValue(this);
        }

        void SawHookedValue(string hook, object value)
        {
            if (hookSeen == null) return;
            foreach (var (field, m) in HookedFields(GetType()))
                if (m.Name == hook) hookSeen[field] = value;
        }

        /// <summary>Once a frame on the host's client: a hooked SyncVar changed by plain assignment gets its hook (old, new).</summary>
        internal void CheckSyncVarHooks()
        {
            if (hookSeen == null || destroyed) return;
            foreach (var (field, hook) in HookedFields(GetType()))
            {
                object now = field.GetValue(this);
                hookSeen.TryGetValue(field, out object old);
                if (Equals(old, now)) continue;
                hookSeen[field] = now;
                try
                {
                    hook.Invoke(this, new[] { old, now });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException, this);
                }
            }
        }

        /// <summary>Stores a value read from the stream; the hook runs when it differs from the current one.</summary>
        public void GeneratedSyncVarDeserialize<T>(ref T field, Action<T, T> OnChanged, T value)
        {
            T previous = field;
            field = value;
            if (OnChanged != null && !SyncVarEqual(previous, ref field))
            {
                OnChanged(previous, field);
            }
        }
    }
}
