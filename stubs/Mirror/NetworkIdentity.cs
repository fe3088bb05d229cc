// Stand-in for Mirror: NetworkIdentity, the net id and server/client/owner state of a networked object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        static uint nextSceneId;

        public uint netId { get; internal set; }
        /// <summary>Non-zero for an object that was in the scene when the server started (spawned by SpawnObjects).</summary>
        public ulong sceneId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool isOwned { get; internal set; }

        /// <summary>On the server: the client connection that owns this object, or null.</summary>
        public NetworkConnectionToClient connectionToClient { get; internal set; }
        /// <summary>On the client: the connection to the server.</summary>
        public NetworkConnection connectionToServer { get; internal set; }

        /// <summary>The NetworkBehaviours on this object and its children that belong to this identity.</summary>
        public NetworkBehaviour[] NetworkBehaviours =>
            GetComponentsInChildren<NetworkBehaviour>(true).Where(b => b.netIdentity == this).ToArray();

        internal void MarkSceneObject()
        {
            if (sceneId == 0)
            {
                sceneId = ++nextSceneId;
            }
        }

        /// <summary>Gives a client connection authority over this spawned object (server only).</summary>
        public bool AssignClientAuthority(NetworkConnectionToClient conn)
        {
            if (!isServer)
            {
                Debug.LogError("AssignClientAuthority can only be called on the server for spawned objects.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " owner cannot be null. Use RemoveClientAuthority() instead.");
                return false;
            }
            if (connectionToClient != null && conn != connectionToClient)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " already has an owner. Use RemoveClientAuthority() first.");
                return false;
            }
            SetClientOwner(conn);
            NetworkServer.AuthorityChanged(this);
            return true;
        }

        /// <summary>Takes authority away from the owning client; a player object keeps its owner.</summary>
        public void RemoveClientAuthority()
        {
            if (!isServer)
            {
                Debug.LogError("RemoveClientAuthority can only be called on the server for spawned objects.");
                return;
            }
            if (connectionToClient?.identity == this)
            {
                Debug.LogError("RemoveClientAuthority cannot remove authority for a player object");
                return;
            }
            if (connectionToClient != null)
            {
                connectionToClient.RemoveOwnedObject(this);
                connectionToClient = null;
                NetworkServer.AuthorityChanged(this);
            }
        }

        internal void SetClientOwner(NetworkConnectionToClient conn)
        {
            if (connectionToClient != null && connectionToClient != conn)
            {
                connectionToClient.RemoveOwnedObject(this);
            }
            connectionToClient = conn;
            conn?.AddOwnedObject(this);
        }

        /// <summary>Clears the networked state (after destroy or shutdown); the scene id stays.</summary>
        internal void ResetState()
        {
            netId = 0;
            isServer = false;
            isClient = false;
            isLocalPlayer = false;
            isOwned = false;
            connectionToClient?.RemoveOwnedObject(this);
            connectionToClient = null;
            connectionToServer = null;
        }

        // ---- callbacks on every NetworkBehaviour; an exception in one is logged and the others still run ----
        internal void InvokeAll(Action<NetworkBehaviour> call)
        {
            foreach (NetworkBehaviour b in NetworkBehaviours)
            {
                try
                {
                    call(b);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, b);
                }
            }
        }

        void OnDestroy()
        {
            // Destroyed with Object.Destroy while still spawned: forget it everywhere.
            if (netId != 0)
            {
                NetworkServer.Forget(this);
                NetworkClient.Forget(this);
                ResetState();
            }
        }
    }
}
