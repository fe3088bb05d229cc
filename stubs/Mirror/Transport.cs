// Stand-in for Mirror: Transport, the wire under the server and client (no sockets here: the server listens in this process only) and TransportError.
using System;
using UnityEngine;

namespace Mirror
{
    public enum TransportError : byte
    {
        DnsResolve,
        Refused,
        Timeout,
        Congestion,
        InvalidReceive,
        InvalidSend,
        ConnectionClosed,
        Unexpected
    }

    public abstract class Transport : MonoBehaviour
    {
        /// <summary>The transport the NetworkManager uses.</summary>
        public static Transport active;

        public Action OnClientConnected;
        public Action OnClientDisconnected;
        public Action<TransportError, string> OnClientError;

        int connectAttempt;

        /// <summary>The port the server listens on and the client connects to.</summary>
        public abstract ushort ServerPort { get; }

        /// <summary>
        /// Tries to reach a server at address. No other process is reachable from here, and a server in this process
        /// is joined as the host's client by the NetworkManager, so the attempt fails on the next frame: the error,
        /// then the disconnect are reported.
        /// </summary>
        public virtual void ClientConnect(string address)
        {
            int attempt = ++connectAttempt;
            bool loopback = string.IsNullOrEmpty(address) || address == "localhost" || address == "127.0.0.1" || address == "::1";
            TransportError error = loopback ? TransportError.Refused : TransportError.Timeout;
            string reason = loopback
                ? "Connection refused: nothing is listening at " + address + ":" + ServerPort
                : "Connection timed out: no server reachable at " + address + ":" + ServerPort;
            EngineLoop.Delay(0f, () =>
            {
                if (attempt != connectAttempt)
                {
                    return;
                }
                OnClientError?.Invoke(error, reason);
                OnClientDisconnected?.Invoke();
            });
        }

        /// <summary>Abandons the connect attempt or connection; nothing more is reported for it.</summary>
        public virtual void ClientDisconnect()
        {
            connectAttempt++;
        }
    }
}
