using UnityEngine;

namespace MS
{
    /// <summary>
    /// Run-time references of the client.
    /// </summary>
    public class RuntimeData
    {
        public static RuntimeData Ins => Singleton<RuntimeData>.Ins;

        /// <summary>The local player's transform.</summary>
        public Transform playerTransform => PlayerRolesMaster.Ins != null ? PlayerRolesMaster.Ins.localPlayer : null;
    }
}
