// Stand-in for Mirror: the connections between server and clients (local ones for host mode, remote ones with no process behind them).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public const int LocalConnectionId = 0;

        public readonly int connectionId;
        public bool isAuthenticated;
        /// <summary>What the authenticator stored for this connection (the code keeps the player name there).</summary>
        public object authenticationData;
        public bool isReady;
        /// <summary>The player object of this connection.</summary>
        public NetworkIdentity identity { get; internal set; }
        public readonly HashSet<NetworkIdentity> owned = new HashSet<NetworkIdentity>();

        protected NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
        }

        public abstract void Send<T>(T message, int channelId = 0) where T : struct, NetworkMessage;

        public abstract void Disconnect();

        internal void AddOwnedObject(NetworkIdentity obj) => owned.Add(obj);
        internal void RemoveOwnedObject(NetworkIdentity obj) => owned.Remove(obj);

        public override string ToString() => "connection(" + connectionId + ")";
    }

    /// <summary>The server's side of a client connection.</summary>
    public class NetworkConnectionToClient : NetworkConnection
    {
        public NetworkConnectionToClient(int networkConnectionId) : base(networkConnectionId)
        {
        }

        /// <summary>A message to a remote client: no process is behind it here, so it goes nowhere.</summary>
        public override void Send<T>(T message, int channelId = 0)
        {
        }

        /// <summary>Closes the connection: the server drops it and raises OnServerDisconnect for it.</summary>
        public override void Disconnect()
        {
            isReady = false;
            NetworkServer.OnTransportDisconnected(this);
        }
    }

    /// <summary>Host mode: the server's side of the client in the same process.</summary>
    public class LocalConnectionToClient : NetworkConnectionToClient
    {
        internal LocalConnectionToServer connectionToServer;

        public LocalConnectionToClient() : base(LocalConnectionId)
        {
        }

        public override void Send<T>(T message, int channelId = 0)
        {
            LocalMessagePump.Post(() => NetworkClient.Deliver(message));
        }

        /// <summary>Disconnects the host's own client: the server drops it (OnServerDisconnect), then the client stops.</summary>
        public override void Disconnect()
        {
            isReady = false;
            NetworkServer.OnTransportDisconnected(this);
            NetworkClient.OnTransportDisconnected();
        }
    }

    /// <summary>The client's side of the connection to a server.</summary>
    public class NetworkConnectionToServer : NetworkConnection
    {
        public NetworkConnectionToServer() : base(0)
        {
        }

        /// <summary>Nothing is connected behind a remote server connection here, so sending is refused.</summary>
        public override void Send<T>(T message, int channelId = 0)
        {
            Debug.LogError("NetworkClient Send " + typeof(T).Name + " when not connected to a server");
        }

        public override void Disconnect()
        {
            NetworkClient.Disconnect();
        }
    }

    /// <summary>Host mode: the client's side of the server in the same process.</summary>
    public class LocalConnectionToServer : NetworkConnectionToServer
    {
        internal LocalConnectionToClient connectionToClient;

        public override void Send<T>(T message, int channelId = 0)
        {
            LocalMessagePump.Post(() => NetworkServer.Deliver(connectionToClient, message));
        }
    }
}
