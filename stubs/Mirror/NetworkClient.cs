// Stand-in for Mirror: NetworkClient, the client side in this process (host client with a local connection, or a connect attempt through the transport).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public enum ConnectState { None, Connecting, Connected, Disconnecting, Disconnected }

    public static class NetworkClient
    {
        static readonly Dictionary<Type, (Action<NetworkMessage> handler, bool requireAuthentication)> handlers =
            new Dictionary<Type, (Action<NetworkMessage>, bool)>();

        public static ConnectState connectState { get; private set; } = ConnectState.None;
        /// <summary>True while connecting or connected.</summary>
        public static bool active => connectState == ConnectState.Connecting || connectState == ConnectState.Connected;
        public static bool isConnected => connectState == ConnectState.Connected;
        public static bool ready { get; private set; }
        public static NetworkConnection connection { get; private set; }
        public static NetworkIdentity localPlayer { get; private set; }
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        public static Action OnConnectedEvent;
        public static Action OnDisconnectedEvent;
        public static Action<TransportError, string> OnErrorEvent;

        // ---- connecting ----

        /// <summary>Starts connecting to a server at address through the active transport.</summary>
        public static void Connect(string address)
        {
            Transport transport = Transport.active;
            if (transport == null)
            {
                Debug.LogError("NetworkClient.Connect: no Transport is active.");
                return;
            }
            connectState = ConnectState.Connecting;
            connection = new NetworkConnectionToServer();
            transport.OnClientConnected = OnTransportConnected;
            transport.OnClientDisconnected = OnTransportDisconnected;
            transport.OnClientError = OnTransportError;
            transport.ClientConnect(address);
        }

        /// <summary>Host mode: connects to the server in this process through a pair of local connections.</summary>
        internal static void ConnectHost()
        {
            var toServer = new LocalConnectionToServer();
            var toClient = new LocalConnectionToClient();
            toServer.connectionToClient = toClient;
            toClient.connectionToServer = toServer;
            connection = toServer;
            connectState = ConnectState.Connecting;
            NetworkServer.SetLocalConnection(toClient);
        }

        /// <summary>Host mode: the local connection is up; OnConnectedEvent runs the manager's client side.</summary>
        internal static void ConnectHostFinish()
        {
            OnTransportConnected();
        }

        static void OnTransportConnected()
        {
            if (connection == null)
            {
                return;
            }
            connectState = ConnectState.Connected;
            OnConnectedEvent?.Invoke();
        }

        static void OnTransportError(TransportError error, string reason)
        {
            OnErrorEvent?.Invoke(error, reason);
        }

        /// <summary>The connection is gone: OnDisconnectedEvent runs once, then the client state is cleared.</summary>
        internal static void OnTransportDisconnected()
        {
            if (connectState == ConnectState.Disconnected || connectState == ConnectState.None)
            {
                return;
            }
            connectState = ConnectState.Disconnected;
            ready = false;
            OnDisconnectedEvent?.Invoke();
            ClearSpawned();
            connection = null;
        }

        /// <summary>Disconnects from the server (OnDisconnectedEvent runs).</summary>
        public static void Disconnect()
        {
            if (connectState != ConnectState.Connecting && connectState != ConnectState.Connected)
            {
                return;
            }
            if (connection is LocalConnectionToServer local)
            {
                NetworkServer.OnTransportDisconnected(local.connectionToClient);
            }
            else
            {
                Transport.active?.ClientDisconnect();
            }
            // Here the disconnect callbacks run at once, inside this call. Mirror's Disconnect
            // only sets the state to Disconnecting and waits for the transport to report the loss.
            OnTransportDisconnected();
        }

        // ---- ready and player ----

        /// <summary>Tells the server this client is ready for spawned objects.</summary>
        public static bool Ready()
        {
            if (ready)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return false;
            }
            if (connection == null)
            {
                Debug.LogError("Ready() called with invalid connection object: conn=null");
                return false;
            }
            ready = true;
            connection.isReady = true;
            connection.Send(new ReadyMessage());
            return true;
        }

        /// <summary>Asks the server to create this client's player (after Ready).</summary>
        public static bool AddPlayer()
        {
            if (connection == null)
            {
                Debug.LogError("AddPlayer requires a valid NetworkClient.connection.");
                return false;
            }
            if (!ready)
            {
                Debug.LogError("AddPlayer requires a ready NetworkClient.");
                return false;
            }
            if (connection.identity != null)
            {
                Debug.LogError("NetworkClient.AddPlayer: a PlayerController was already added. Did you call AddPlayer twice?");
                return false;
            }
            connection.Send(new AddPlayerMessage());
            return true;
        }

        // ---- messages ----

        /// <summary>A message from the server arrives at this client's handler.</summary>
        internal static void Deliver<T>(T message) where T : struct, NetworkMessage
        {
            if (connection == null)
            {
                return;
            }
            // Nothing in this stub adds entries to handlers, so every delivered message stops here
            // with a warning. In Mirror, NetworkClient.RegisterHandler fills this table.
            if (!handlers.TryGetValue(typeof(T), out var entry))
            {
                Debug.LogWarning("NetworkClient: no handler for message " + typeof(T).Name);
                return;
            }
            if (entry.requireAuthentication && !connection.isAuthenticated)
            {
                Debug.LogWarning("NetworkClient: received " + typeof(T).Name + " that requires authentication before the client authenticated");
                return;
            }
            try
            {
                entry.handler(message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- host-client spawning ----

        /// <summary>The host's client sees a spawned object: OnStartClient, OnStartAuthority, OnStartLocalPlayer as they apply.</summary>
        internal static void HostSpawn(NetworkIdentity identity)
        {
            if (identity == null || identity.isClient)
            {
                return;
            }
            LocalConnectionToClient local = NetworkServer.localConnection;
            bool owned = local != null && identity.connectionToClient == local;
            identity.isClient = true;
            identity.connectionToServer = connection;
            identity.isOwned = owned;
            identity.isLocalPlayer = owned && local.identity == identity;
            spawned[identity.netId] = identity;
            if (identity.isLocalPlayer)
            {
                localPlayer = identity;
                connection.identity = identity;
            }
            identity.InvokeAll(b => b.SnapshotSyncVarHooks());
            EngineLoop.BeforeFrame -= CheckSyncVarHooks;
            EngineLoop.BeforeFrame += CheckSyncVarHooks;
            identity.InvokeAll(b => b.OnStartClient());
            if (owned)
            {
                identity.InvokeAll(b => b.OnStartAuthority());
            }
            if (identity.isLocalPlayer)
            {
                identity.InvokeAll(b => b.OnStartLocalPlayer());
            }
        }

        /// <summary>Each frame: hooks of SyncVars that the code set by plain assignment (see NetworkBehaviour).</summary>
        static void CheckSyncVarHooks()
        {
            foreach (NetworkIdentity identity in spawned.Values.ToList())
            {
                if (identity != null && identity.isClient)
                {
                    identity.InvokeAll(b => b.CheckSyncVarHooks());
                }
            }
        }

        /// <summary>The host's client loses a spawned object: the stop callbacks run in reverse order.</summary>
        internal static void HostUnspawn(NetworkIdentity identity)
        {
            if (identity.isLocalPlayer)
            {
                identity.InvokeAll(b => b.OnStopLocalPlayer());
            }
            if (identity.isOwned)
            {
                identity.InvokeAll(b => b.OnStopAuthority());
            }
            identity.InvokeAll(b => b.OnStopClient());
            spawned.Remove(identity.netId);
            if (localPlayer == identity)
            {
                localPlayer = null;
            }
            if (connection != null && connection.identity == identity)
            {
                connection.identity = null;
            }
            identity.isClient = false;
            identity.isLocalPlayer = false;
            identity.isOwned = false;
            identity.connectionToServer = null;
        }

        static void ClearSpawned()
        {
            foreach (NetworkIdentity identity in spawned.Values.OrderByDescending(i => i.netId).ToList())
            {
                if (identity != null && identity.isClient)
                {
                    HostUnspawn(identity);
                }
            }
            spawned.Clear();
            localPlayer = null;
        }

        internal static void Forget(NetworkIdentity identity)
        {
            if (spawned.TryGetValue(identity.netId, out NetworkIdentity known) && ReferenceEquals(known, identity))
            {
                spawned.Remove(identity.netId);
            }
            if (ReferenceEquals(localPlayer, identity))
            {
                localPlayer = null;
            }
        }

        /// <summary>Stops the client: spawned objects get OnStopClient, the state and handlers are cleared.</summary>
        public static void Shutdown()
        {
            ClearSpawned();
            handlers.Clear();
            ready = false;
            connection = null;
            connectState = ConnectState.None;
            OnConnectedEvent = null;
            OnDisconnectedEvent = null;
            OnErrorEvent = null;
        }
    }
}
