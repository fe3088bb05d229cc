/*
 * Network-synced player fields on the MirrorPlayer behaviour. A hook shows or hides the player's
 * renderer whenever the free-room flag changes on a client.
 */
using Mirror;
using UnityEngine;
using MS;
using DG.Tweening;
using UnityEngine.Events;
using log4net;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public partial class MirrorPlayer : NetworkBehaviour
{
    [SyncVar] public string skinCode;
    [SyncVar] public float playerHeight;
    [SyncVar(hook = nameof(OnPlayerNameChanged))]
    public string playerName;

    [SyncVar] public string serverUserId;
    [SyncVar] public string serverSessionId;
    [SyncVar] public string publicKey;

    [SyncVar] public bool isEnterSpace = false;
    [SyncVar(hook = nameof(OnIsEnterFreeRoom))] public bool isEnterFreeRoom = false;

    private void Awake()
    {
        // Every player instance gets the same GameObject name.
        name = "PlayerGameObjectMirror";
    }

    private void OnPlayerNameChanged(string oldValue, string newValue)
    {
    }

    /// <summary>
    /// The local player's renderer is reached through RuntimeData. Remote copies need a direct
    /// child named Body that carries SkinsBase.
    /// </summary>
    private void OnIsEnterFreeRoom(bool oldValue, bool newValue)
    {
        if (isLocalPlayer)
        {
            RuntimeData.Ins.playerTransform.GetComponent<PlayerController>().ren.enabled = newValue;
            return;
        }

        transform.Find("Body").GetComponent<SkinsBase>().directRenderer.enabled = newValue;
    }
}
