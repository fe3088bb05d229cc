/*
 * Mirror network manager that exposes itself as a static instance, tracks coarse client and server
 * connection flags, and cleans up on disconnects. When a connection drops on the server, it
 * releases the connection's authenticator entry and reports the player's departure over HTTP
 * through MyNetworkServer. It then removes the player from battle tracking, all before Mirror
 * destroys the player object. When the client disconnects, it closes any open vehicle controller
 * UI.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Mirror;
using UnityEngine;
using MS;
using Cysharp.Threading.Tasks;
using YooAsset;

[AddComponentMenu("")]
public class MyNetworkManager : NetworkManager
{
    public bool isClientConnected = false;
    public bool isServerConnected = false;

    /// <summary>
    /// Set in Awake. If several managers wake, the last one wins.
    /// </summary>
    public static MyNetworkManager Ins { get; private set; }

    public override void Awake()
    {
        base.Awake();
        Ins = this;
        Debugger.Log("Server Started.");
    }

    public void SetHostname(string hostname)
    {
        Debugger.Log("hostname==========" + hostname);
        // Mirror uses networkAddress as the host a starting client connects to, so call this
        // before starting the client.
        networkAddress = hostname;
    }

    public override void OnClientError(TransportError error, string reason)
    {
        base.OnClientError(error, reason);
        Debugger.LogError("conncet error = " + error.ToString() + "     " + reason);
    }

    public override void OnServerDisconnect(NetworkConnectionToClient conn)
    {
        isServerConnected = false;

        if (conn.authenticationData != null)
        {
            // The cast expects authenticationData to be the string key stored in this shared
            // table.
            ChatAuthenticator.playerNamesAndSkinCodes.Remove((string) conn.authenticationData);
        }

        if (conn.identity != null && conn.identity.GetComponent<MirrorPlayer>() != null)
        {
            bool isEnterSpace = conn.identity.GetComponent<MirrorPlayer>().isEnterSpace;
            string userId = conn.identity.GetComponent<MirrorPlayer>().serverUserId;
            string seesionId = conn.identity.GetComponent<MirrorPlayer>().serverSessionId;

            MyNetworkServer.Ins.PlayerLeftSpace(userId, seesionId);

            string playerBattleName_Camp = conn.identity.GetComponent<PlayerGameController>().battlePlayerName_Camp;

            BattleMgr.Ins.RemoveDisconnectBattlePlayerData(playerBattleName_Camp, conn.identity.gameObject);
        }

        // Mirror's base method destroys the connection's player object, so the components above
        // must be read first.
        base.OnServerDisconnect(conn);
    }

    public override void OnServerConnect(NetworkConnectionToClient conn)
    {
        base.OnServerConnect(conn);
        isServerConnected = true;
    }


    public override void OnClientDisconnect()
    {
        base.OnClientDisconnect();
        isClientConnected = false;
        Debugger.Log("OnClientDisconnect");
        // Each check tolerates a missing UI manager and closes a panel only if it is currently
        // open.
        if (UIMgr.Ins != null && UIMgr.Ins.GetUI<UICarController>() != null)
        {
            UIMgr.Ins.Close(UIType.UICarController);
        }

        if (UIMgr.Ins != null && UIMgr.Ins.GetUI<UIHelicopterController>() != null)
        {
            UIMgr.Ins.Close(UIType.UIHelicopterController);
        }

        if (UIMgr.Ins != null && UIMgr.Ins.GetUI<UIWarjetController>() != null)
        {
            UIMgr.Ins.Close(UIType.UIWarjetController);
        }
    }

    public override void OnClientConnect()
    {
        base.OnClientConnect();
        isClientConnected = true;

        if (NetworkClient.connection != null && NetworkClient.connection.identity != null &&
            NetworkClient.connection.identity.netId > 0)
        {
            Debugger.Log(NetworkClient.connection.identity.netId + ":" + NetworkClient.connection.identity.name);
        }
    }
}
