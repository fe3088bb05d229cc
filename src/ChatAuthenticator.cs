using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// Authenticates a connection by the player's "name_skin_time" string: the server refuses a string
/// already in use, otherwise keeps it in playerNamesAndSkinCodes and puts it in the connection's
/// authenticationData, where the player object reads it when it starts on the server.
/// Host mode runs both sides in this process, so the client's request is handed to the server here:
/// requests and waiting connections are paired in the order they arrive.
/// </summary>
public class ChatAuthenticator : NetworkAuthenticator
{
    static ChatAuthenticator ins;

    public static ChatAuthenticator Ins
    {
        get
        {
            if (ins == null)
            {
                ins = FindObjectOfType<ChatAuthenticator>(true);
            }
            return ins;
        }
    }

    /// <summary>Server: the strings of the players connected now.</summary>
    public static readonly HashSet<string> playerNamesAndSkinCodes = new HashSet<string>();

    [System.NonSerialized]
    public string playerNameAndSkinCode;

    private readonly Queue<NetworkConnectionToClient> waitingConnections = new Queue<NetworkConnectionToClient>();
    private readonly Queue<string> pendingRequests = new Queue<string>();

    void Awake()
    {
        ins = this;
    }

    void OnDestroy()
    {
        if (ins == this)
        {
            ins = null;
        }
    }

    public void SetPlayerNameAndSkinCode(string nameAndSkinCode)
    {
        playerNameAndSkinCode = nameAndSkinCode;
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        waitingConnections.Clear();
        playerNamesAndSkinCodes.Clear();
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
        pendingRequests.Clear();
    }

    /// <summary>Server: the connection waits for its client's request.</summary>
    public override void OnServerAuthenticate(NetworkConnectionToClient conn)
    {
        waitingConnections.Enqueue(conn);
        Pair();
    }

    /// <summary>Client: sends the player's string.</summary>
    public override void OnClientAuthenticate()
    {
        pendingRequests.Enqueue(playerNameAndSkinCode ?? "");
        Pair();
    }

    void Pair()
    {
        while (waitingConnections.Count > 0 && pendingRequests.Count > 0)
        {
            NetworkConnectionToClient conn = waitingConnections.Dequeue();
            string request = pendingRequests.Dequeue();
            if (string.IsNullOrEmpty(request) || playerNamesAndSkinCodes.Contains(request))
            {
                Debugger.Log("ChatAuthenticator rejected: " + request);
                ServerReject(conn);
                ClientReject();
                continue;
            }
            playerNamesAndSkinCodes.Add(request);
            conn.authenticationData = request;
            ServerAccept(conn);
            ClientAccept();
        }
    }
}
