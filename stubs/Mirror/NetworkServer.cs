// Stand-in for Mirror: NetworkServer, the server side in this process (connections, spawned objects, message handlers).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        static uint nextNetId = 1;
        static int nextConnectionId = 1;
        static readonly Dictionary<Type, (Action<NetworkConnectionToClient, NetworkMessage> handler, bool requireAuthentication)> handlers =
            new Dictionary<Type, (Action<NetworkConnectionToClient, NetworkMessage>, bool)>();

        public static bool active { get; private set; }
        public static int maxConnections;
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        /// <summary>Host mode: the connection to the client in this process.</summary>
        public static LocalConnectionToClient localConnection { get; private set; }
        public static bool activeHost => active && localConnection != null;

        /// <summary>Raised for a new connection (the NetworkManager authenticates it and calls OnServerConnect).</summary>
        public static Action<NetworkConnectionToClient> OnConnectedEvent;
        /// <summary>Raised for a closed connection (the NetworkManager calls OnServerDisconnect).</summary>
        public static Action<NetworkConnectionToClient> OnDisconnectedEvent;

        /// <summary>Starts the server; it accepts up to maxConns connections.</summary>
        public static void Listen(int maxConns)
        {
            maxConnections = maxConns;
            ClientRpcAttribute.Weave();
            active = true;
        }

        // ---- connections ----

        internal static void SetLocalConnection(LocalConnectionToClient conn)
        {
            if (localConnection != null)
            {
                Debug.LogError("Local connection already exists");
                return;
            }
            localConnection = conn;
            connections[conn.connectionId] = conn;
        }

        /// <summary>A new connection has arrived; over the limit it is refused.</summary>
        internal static void OnConnected(NetworkConnectionToClient conn)
        {
            if (connections.Count >= maxConnections && !(conn is LocalConnectionToClient))
            {
                Debug.LogWarning("Server full, kicked client " + conn.connectionId);
                return;
            }
            connections[conn.connectionId] = conn;
            OnConnectedEvent?.Invoke(conn);
        }

        /// <summary>
        /// Stand-in helper for runs and tests: a client from another process joins. Nothing is behind the connection, so
        /// it counts as authenticated with the given data; OnServerConnect runs, and with addPlayer the connection sends
        /// Ready and AddPlayer as Mirror's default client does (OnServerReady, OnServerAddPlayer).
        /// </summary>
        public static NetworkConnectionToClient SimulateRemoteClient(object authenticationData = null, bool addPlayer = true)
        {
            if (!active)
            {
                Debug.LogError("SimulateRemoteClient: the server is not active.");
                return null;
            }
            var conn = new NetworkConnectionToClient(nextConnectionId++);
            conn.authenticationData = authenticationData;
            conn.isAuthenticated = true;
            OnConnected(conn);
            if (addPlayer && connections.ContainsKey(conn.connectionId))
            {
                LocalMessagePump.Post(() => Deliver(conn, new ReadyMessage()));
                LocalMessagePump.Post(() => Deliver(conn, new AddPlayerMessage()));
            }
            return conn;
        }

        /// <summary>The connection is gone: it is dropped and OnDisconnectedEvent raised (the player is destroyed there).</summary>
        internal static void OnTransportDisconnected(NetworkConnectionToClient conn)
        {
            if (!connections.TryGetValue(conn.connectionId, out NetworkConnectionToClient known) || known != conn)
            {
                return;
            }
            conn.isReady = false;
            OnDisconnectedEvent?.Invoke(conn);
            // The default OnServerDisconnect destroys the player; without a handler that happens here.
            if (OnDisconnectedEvent == null)
            {
                DestroyPlayerForConnection(conn);
            }
            connections.Remove(conn.connectionId);
            if (conn == localConnection)
            {
                localConnection = null;
            }
        }

        /// <summary>Disconnects every connection without raising OnServerDisconnect (as when the server stops).</summary>
        public static void DisconnectAll()
        {
            foreach (NetworkConnectionToClient conn in connections.Values.ToList())
            {
                conn.isReady = false;
            }
            connections.Clear();
            localConnection = null;
        }

        // ---- messages ----

        public static void RegisterHandler<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication = true)
            where T : struct, NetworkMessage
        {
            handlers[typeof(T)] = ((conn, msg) => handler(conn, (T)msg), requireAuthentication);
        }

        /// <summary>A message from a client arrives: its handler runs (refused before authentication where required).</summary>
        internal static void Deliver<T>(NetworkConnectionToClient conn, T message) where T : struct, NetworkMessage
        {
            if (!active || conn == null)
            {
                return;
            }
            if (!handlers.TryGetValue(typeof(T), out var entry))
            {
                Debug.LogWarning("NetworkServer: no handler for message " + typeof(T).Name + " from " + conn);
                return;
            }
            if (entry.requireAuthentication && !conn.isAuthenticated)
            {
                Debug.LogWarning("Disconnecting " + conn + ". Received message " + typeof(T).Name +
                    " that required authentication, but the user has not authenticated yet");
                conn.Disconnect();
                return;
            }
            try
            {
                entry.handler(conn, message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- ready, players, spawning ----

        /// <summary>Marks a client ready; the host's own client then starts every spawned object on its side.</summary>
        public static void SetClientReady(NetworkConnectionToClient conn)
        {
            conn.isReady = true;
            if (conn == localConnection && NetworkClient.active)
            {
                foreach (NetworkIdentity identity in spawned.Values.OrderBy(i => i.netId).ToList())
                {
                    if (!identity.isClient)
                    {
                        NetworkClient.HostSpawn(identity);
                    }
                }
            }
        }

        /// <summary>Makes player the connection's player object and spawns it owned by the connection.</summary>
        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            NetworkIdentity identity = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (identity == null)
            {
                Debug.LogWarning("AddPlayer: player GameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            if (conn.identity != null)
            {
                Debug.Log("AddPlayer: player object already exists");
                return false;
            }
            conn.identity = identity;
            identity.SetClientOwner(conn);
            if (!conn.isReady)
            {
                SetClientReady(conn);
            }
            Spawn(player, conn);
            return true;
        }

        /// <summary>Spawns an object: it gets a netId, OnStartServer runs, and the host's ready client starts it too.</summary>
        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (identity.netId != 0 && spawned.ContainsKey(identity.netId))
            {
                Debug.LogWarning(identity + " with netId=" + identity.netId + " was already spawned.");
                return;
            }
            if (ownerConnection is NetworkConnectionToClient owner)
            {
                identity.SetClientOwner(owner);
            }
            identity.netId = nextNetId++;
            identity.isServer = true;
            spawned[identity.netId] = identity;
            identity.InvokeAll(b => b.OnStartServer());

            if (localConnection != null && localConnection.isReady && NetworkClient.active && identity.netId != 0)
            {
                NetworkClient.HostSpawn(identity);
            }
        }

        /// <summary>Spawns every scene object that isn't spawned yet (called when the server starts).</summary>
        public static bool SpawnObjects()
        {
            if (!active)
            {
                return false;
            }
            NetworkIdentity[] identities = UnityEngine.Object.FindObjectsOfType<NetworkIdentity>(true);
            foreach (NetworkIdentity identity in identities)
            {
                if (identity.netId == 0 && identity.gameObject.transform.parent?.GetComponentInParent<NetworkIdentity>() == null)
                {
                    identity.MarkSceneObject();
                    if (!identity.gameObject.activeSelf)
                    {
                        identity.gameObject.SetActive(true);
                    }
                }
            }
            foreach (NetworkIdentity identity in identities)
            {
                if (identity.netId == 0 && identity.sceneId != 0 && identity != null)
                {
                    Spawn(identity.gameObject);
                }
            }
            return true;
        }

        /// <summary>Stops and destroys a spawned object (a scene object is only reset, as it belongs to the scene).</summary>
        public static void Destroy(GameObject obj)
        {
            NetworkIdentity identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity == null)
            {
                Debug.LogWarning("NetworkServer.Destroy: " + obj + " has no NetworkIdentity");
                return;
            }
            bool sceneObject = identity.sceneId != 0;
            StopObject(identity);
            if (!sceneObject)
            {
                UnityEngine.Object.Destroy(obj);
            }
        }

        /// <summary>Destroys the connection's player and every object it owns.</summary>
        public static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            foreach (NetworkIdentity owned in conn.owned.ToList())
            {
                if (owned != null && owned != conn.identity)
                {
                    Destroy(owned.gameObject);
                }
            }
            conn.owned.Clear();
            if (conn.identity != null)
            {
                Destroy(conn.identity.gameObject);
            }
            conn.identity = null;
        }

        static void StopObject(NetworkIdentity identity)
        {
            if (identity.isClient)
            {
                NetworkClient.HostUnspawn(identity);
            }
            if (identity.isServer)
            {
                identity.InvokeAll(b => b.OnStopServer());
            }
            spawned.Remove(identity.netId);
            NetworkConnectionToClient owner = identity.connectionToClient;
            if (owner != null && owner.identity == identity)
            {
                owner.identity = null;
            }
            identity.ResetState();
        }

        /// <summary>Owner changed on the server: the host's own client starts or stops authority.</summary>
        internal static void AuthorityChanged(NetworkIdentity identity)
        {
            if (!identity.isClient)
            {
                return;
            }
            bool owned = identity.connectionToClient != null && identity.connectionToClient == localConnection;
            if (owned == identity.isOwned)
            {
                return;
            }
            identity.isOwned = owned;
            if (owned)
            {
                identity.InvokeAll(b => b.OnStartAuthority());
            }
            else
            {
                identity.InvokeAll(b => b.OnStopAuthority());
            }
        }

        /// <summary>An identity destroyed outside NetworkServer.Destroy.</summary>
        internal static void Forget(NetworkIdentity identity)
        {
            if (spawned.TryGetValue(identity.netId, out NetworkIdentity known) && ReferenceEquals(known, identity))
            {
                spawned.Remove(identity.netId);
            }
            NetworkConnectionToClient owner = identity.connectionToClient;
            if (owner != null && ReferenceEquals(owner.identity, identity))
            {
                owner.identity = null;
            }
            owner?.RemoveOwnedObject(identity);
        }

        /// <summary>Stops the server: every spawned object is stopped (runtime ones destroyed), connections dropped, handlers cleared.</summary>
        public static void Shutdown()
        {
            if (active)
            {
                foreach (NetworkIdentity identity in spawned.Values.OrderBy(i => i.netId).ToList())
                {
                    if (identity == null)
                    {
                        continue;
                    }
                    bool sceneObject = identity.sceneId != 0;
                    GameObject go = identity.gameObject;
                    StopObject(identity);
                    if (!sceneObject)
                    {
                        UnityEngine.Object.Destroy(go);
                    }
                }
            }
            spawned.Clear();
            DisconnectAll();
            handlers.Clear();
            OnConnectedEvent = null;
            OnDisconnectedEvent = null;
            active = false;
        }
    }
}
