// Stand-in for Mirror: the [Command], [ClientRpc] and [SyncVar] attributes (in one process they mark members; a
// ClientRpc gets the weaver's check that it runs on clients only).
using System;
using System.Linq;
using System.Reflection;
using HarmonyLib;

namespace Mirror
{
    /// <summary>Marks a method the client calls to run on the server; here it is a plain call on the same object.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public bool requiresAuthority = true;
    }

    /// <summary>
    /// Marks a method the server calls to run on every client; here it is a call on the same object, which runs
    /// where that object is a client's (in host mode the host's own client) and not on a dedicated server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        static Harmony harmony;

        /// <summary>As Mirror's weaver does at build time: each [ClientRpc] method runs only on a client's object.</summary>
        internal static void Weave()
        {
            if (harmony != null)
            {
                return;
            }
            harmony = new Harmony("Mirror.ClientRpc");
            var onClients = new HarmonyMethod(typeof(ClientRpcAttribute).GetMethod(nameof(OnClientsOnly), BindingFlags.Static | BindingFlags.NonPublic));
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Stubs")))
            {
                foreach (MethodInfo method in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(NetworkBehaviour)))
                    .SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(m => m.IsDefined(typeof(ClientRpcAttribute))))
                {
                    harmony.Patch(method, onClients);
                }
            }
        }

        static bool OnClientsOnly(NetworkBehaviour __instance) => __instance.isClient;
    }

    /// <summary>Marks a field synced from server to clients; hook names the method the Network&lt;field&gt; setter calls on change.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }
}
