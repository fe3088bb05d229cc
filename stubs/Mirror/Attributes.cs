// Stand-in for Mirror: the [Command], [ClientRpc] and [SyncVar] attributes (in one process they only mark members).
using System;

namespace Mirror
{
    /// <summary>Marks a method the client calls to run on the server; here it is a plain call on the same object.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel = 0;
        public bool requiresAuthority = true;
    }

    /// <summary>Marks a method the server calls to run on every client; here it is a plain call on the same object.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel = 0;
        public bool includeOwner = true;
    }

    /// <summary>Marks a field synced from server to clients; hook names the method the Network&lt;field&gt; setter calls on change.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }
}
