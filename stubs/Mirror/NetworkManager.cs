// Stand-in for Mirror: NetworkManager, which starts and stops host, server and client in this process and calls the virtual callbacks in Mirror's order.
using kcp2k;
using UnityEngine;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }

    public class NetworkManager : MonoBehaviour
    {
        /// <summary>Keeps the manager across scene loads.</summary>
        public bool dontDestroyOnLoad = true;
        /// <summary>The server address the client connects to.</summary>
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public Transport transport;
        public NetworkAuthenticator authenticator;
        /// <summary>Instantiated for each client by the default OnServerAddPlayer.</summary>
        public GameObject playerPrefab;
        /// <summary>Whether the default OnClientConnect asks for a player.</summary>
        public bool autoCreatePlayer = true;

        public static NetworkManager singleton { get; internal set; }

        public NetworkManagerMode mode { get; private set; }

        bool stoppingClient;

        public virtual void Awake()
        {
            // The last manager to wake is the singleton.
            singleton = this;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
            if (transport == null)
            {
                transport = GetComponent<Transport>();
            }
            if (transport == null)
            {
                // Mirror adds a KcpTransport to a new NetworkManager; the scene data that held it is absent.
                transport = gameObject.AddComponent<KcpTransport>();
            }
            if (authenticator == null)
            {
                authenticator = GetComponent<NetworkAuthenticator>();
            }
            Transport.active = transport;
        }

        // ---- starting ----

        /// <summary>Starts a server with no local player: OnStartServer, then the scene objects are spawned.</summary>
        public void StartServer()
        {
            if (NetworkServer.active)
            {
                Debug.LogWarning("Server already started.");
                return;
            }
            mode = NetworkManagerMode.ServerOnly;
            SetupServer();
            OnStartServer();
            NetworkServer.SpawnObjects();
        }

        /// <summary>
        /// Starts server and client in this process: OnStartServer, scene objects spawned, OnStartHost, OnStartClient,
        /// then the local connection: OnServerConnect, and on a later update OnClientConnect (after the authenticator
        /// accepts, if any), whose default makes the client ready and adds its player (OnServerReady, OnServerAddPlayer).
        /// </summary>
        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active)
            {
                Debug.LogWarning("Server or Client already started.");
                return;
            }
            mode = NetworkManagerMode.Host;
            SetupServer();
            OnStartServer();
            NetworkServer.SpawnObjects();
            OnStartHost();
            StartHostClient();
        }

        /// <summary>
        /// Starts a client that connects to networkAddress. A server running in this process at a local address is
        /// joined as the host's client; anything else can't be reached, so the attempt fails on the next frame:
        /// OnClientError, then OnClientDisconnect.
        /// </summary>
        public void StartClient()
        {
            if (NetworkClient.active)
            {
                Debug.LogWarning("Client already started.");
                return;
            }
            if (NetworkServer.active && IsLocalAddress(networkAddress) && NetworkServer.localConnection == null)
            {
                mode = NetworkManagerMode.Host;
                StartHostClient();
                return;
            }
            mode = NetworkManagerMode.ClientOnly;
            if (transport == null)
            {
                Debug.LogError("No Transport on Network Manager...add a transport and assign it.");
                return;
            }
            Transport.active = transport;
            authenticator?.OnStartClient();
            RegisterClientMessages();
            if (string.IsNullOrWhiteSpace(networkAddress))
            {
                Debug.LogError("Must set the Network Address field in the manager");
                return;
            }
            NetworkClient.Connect(networkAddress);
            OnStartClient();
        }

        static bool IsLocalAddress(string address) =>
            string.IsNullOrEmpty(address) || address == "localhost" || address == "127.0.0.1" || address == "::1";

        void SetupServer()
        {
            singleton = this;
            if (transport != null)
            {
                Transport.active = transport;
            }
            if (authenticator != null)
            {
                authenticator.OnStartServer();
                authenticator.OnServerAuthenticated.AddListener(OnServerAuthenticated);
            }
            NetworkServer.Listen(maxConnections);
            NetworkServer.OnConnectedEvent = OnServerConnectInternal;
            NetworkServer.OnDisconnectedEvent = OnServerDisconnect;
            NetworkServer.RegisterHandler<ReadyMessage>(OnServerReadyMessageInternal);
            NetworkServer.RegisterHandler<AddPlayerMessage>(OnServerAddPlayerInternal);
        }

        void StartHostClient()
        {
            authenticator?.OnStartClient();
            RegisterClientMessages();
            NetworkClient.ConnectHost();
            OnStartClient();
            // The server side of the local connection first, then the client side on the next frame, where the
            // client gets ready and sends its add-player request through the local connection.
            NetworkServer.OnConnected(NetworkServer.localConnection);
            StartCoroutine(ConnectHostFinishNextFrame());
        }

        static System.Collections.IEnumerator ConnectHostFinishNextFrame()
        {
            yield return null;
            NetworkClient.ConnectHostFinish();
        }

        void RegisterClientMessages()
        {
            NetworkClient.OnConnectedEvent = OnClientConnectInternal;
            NetworkClient.OnDisconnectedEvent = OnClientDisconnectInternal;
            NetworkClient.OnErrorEvent = OnClientError;
            if (authenticator != null)
            {
                authenticator.OnClientAuthenticated.RemoveListener(OnClientAuthenticated);
                authenticator.OnClientAuthenticated.AddListener(OnClientAuthenticated);
            }
        }

        // ---- stopping ----

        /// <summary>Stops the host: OnStopHost, then the client (the local player leaves) and the server.</summary>
        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        /// <summary>Stops the server: OnStopServer, spawned objects stopped and the runtime ones destroyed, connections dropped.</summary>
        public void StopServer()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            if (mode == NetworkManagerMode.Host)
            {
                StopClient();
            }
            if (authenticator != null)
            {
                authenticator.OnServerAuthenticated.RemoveListener(OnServerAuthenticated);
                authenticator.OnStopServer();
            }
            OnStopServer();
            NetworkServer.Shutdown();
            mode = NetworkManagerMode.Offline;
        }

        /// <summary>
        /// Stops the client: in host mode the server sees the local connection leave (OnServerDisconnect, which destroys
        /// the player by default); then OnClientDisconnect, OnStopClient, and the client state is cleared.
        /// </summary>
        public void StopClient()
        {
            if (stoppingClient || mode == NetworkManagerMode.Offline || mode == NetworkManagerMode.ServerOnly)
            {
                return;
            }
            stoppingClient = true;
            try
            {
                NetworkClient.Disconnect();
                if (authenticator != null)
                {
                    authenticator.OnClientAuthenticated.RemoveListener(OnClientAuthenticated);
                    authenticator.OnStopClient();
                }
                OnStopClient();
                NetworkClient.Shutdown();
                if (transport != null && !NetworkServer.active)
                {
                    transport.ClientDisconnect();
                }
                mode = NetworkServer.active ? NetworkManagerMode.ServerOnly : NetworkManagerMode.Offline;
            }
            finally
            {
                stoppingClient = false;
            }
        }

        /// <summary>As Mirror does when the application quits: the client stops first, then the server.</summary>
        public virtual void OnApplicationQuit()
        {
            if (NetworkClient.isConnected)
            {
                StopClient();
            }
            if (NetworkServer.active)
            {
                StopServer();
            }
        }

        /// <summary>Stand-in helper for tests: stops whatever runs and forgets the singleton and all network state.</summary>
        public static void ResetStatics()
        {
            if (singleton != null)
            {
                if (NetworkClient.active)
                {
                    singleton.StopClient();
                }
                if (NetworkServer.active)
                {
                    singleton.StopServer();
                }
            }
            NetworkClient.Shutdown();
            NetworkServer.Shutdown();
            Transport.active = null;
            singleton = null;
        }

        // ---- server side ----

        void OnServerConnectInternal(NetworkConnectionToClient conn)
        {
            if (authenticator != null && !conn.isAuthenticated)
            {
                authenticator.OnServerAuthenticate(conn);
            }
            else
            {
                OnServerAuthenticated(conn);
            }
        }

        void OnServerAuthenticated(NetworkConnectionToClient conn)
        {
            conn.isAuthenticated = true;
            OnServerConnect(conn);
        }

        void OnServerReadyMessageInternal(NetworkConnectionToClient conn, ReadyMessage msg)
        {
            OnServerReady(conn);
        }

        void OnServerAddPlayerInternal(NetworkConnectionToClient conn, AddPlayerMessage msg)
        {
            if (autoCreatePlayer && playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (autoCreatePlayer && playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }
            if (conn.identity != null)
            {
                Debug.LogError("There is already a player for this connection.");
                return;
            }
            OnServerAddPlayer(conn);
        }

        // ---- client side ----

        void OnClientConnectInternal()
        {
            if (authenticator != null)
            {
                authenticator.OnClientAuthenticate();
            }
            else
            {
                OnClientAuthenticated();
            }
        }

        void OnClientAuthenticated()
        {
            if (NetworkClient.connection != null)
            {
                NetworkClient.connection.isAuthenticated = true;
            }
            OnClientConnect();
        }

        void OnClientDisconnectInternal()
        {
            OnClientDisconnect();
        }

        // ---- virtual callbacks ----

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }

        /// <summary>A client connected and was authenticated.</summary>
        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }

        /// <summary>A client left: by default its player and the objects it owns are destroyed.</summary>
        public virtual void OnServerDisconnect(NetworkConnectionToClient conn)
        {
            NetworkServer.DestroyPlayerForConnection(conn);
            Debug.Log("OnServerDisconnect: Client disconnected.");
        }

        /// <summary>A client is ready: by default it is marked ready and sees the spawned objects.</summary>
        public virtual void OnServerReady(NetworkConnectionToClient conn)
        {
            if (conn.identity == null)
            {
                Debug.Log("Ready with no player object");
            }
            NetworkServer.SetClientReady(conn);
        }

        /// <summary>A client asked for a player: by default playerPrefab is instantiated and made its player.</summary>
        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            GameObject player = Instantiate(playerPrefab);
            player.name = playerPrefab.name + " [connId=" + conn.connectionId + "]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        /// <summary>Connected to the server: by default the client gets ready and, with autoCreatePlayer, asks for its player.</summary>
        public virtual void OnClientConnect()
        {
            if (!NetworkClient.ready)
            {
                NetworkClient.Ready();
            }
            if (autoCreatePlayer)
            {
                NetworkClient.AddPlayer();
            }
        }

        /// <summary>Disconnected from the server (or the connect attempt failed): by default the client stops.</summary>
        public virtual void OnClientDisconnect()
        {
            if (mode == NetworkManagerMode.Offline)
            {
                return;
            }
            StopClient();
        }

        /// <summary>The transport reported an error on the client side.</summary>
        public virtual void OnClientError(TransportError error, string reason) { }
    }
}
