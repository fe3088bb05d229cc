// Stand-in for Mirror: NetworkAuthenticator, the base of the component that accepts or rejects a connection before OnServerConnect/OnClientConnect.
using UnityEngine;
using UnityEngine.Events;

namespace Mirror
{
    public abstract class NetworkAuthenticator : MonoBehaviour
    {
        /// <summary>Raised by ServerAccept; the NetworkManager then calls OnServerConnect.</summary>
        public UnityEvent<NetworkConnectionToClient> OnServerAuthenticated = new UnityEvent<NetworkConnectionToClient>();
        /// <summary>Raised by ClientAccept; the NetworkManager then calls OnClientConnect.</summary>
        public UnityEvent OnClientAuthenticated = new UnityEvent();

        /// <summary>The server starts: register the server's authentication message handlers here.</summary>
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        /// <summary>A client connected to the server: check it and call ServerAccept or ServerReject.</summary>
        public virtual void OnServerAuthenticate(NetworkConnectionToClient conn) { }

        /// <summary>The client starts: register the client's authentication message handlers here.</summary>
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        /// <summary>The client connected: send the credentials, then ClientAccept or ClientReject on the answer.</summary>
        public virtual void OnClientAuthenticate() { }

        protected void ServerAccept(NetworkConnectionToClient conn)
        {
            OnServerAuthenticated.Invoke(conn);
        }

        protected void ServerReject(NetworkConnectionToClient conn)
        {
            conn.Disconnect();
        }

        protected void ClientAccept()
        {
            OnClientAuthenticated.Invoke();
        }

        protected void ClientReject()
        {
            if (NetworkClient.connection != null)
            {
                NetworkClient.connection.isAuthenticated = false;
            }
            NetworkClient.Disconnect();
        }
    }
}
