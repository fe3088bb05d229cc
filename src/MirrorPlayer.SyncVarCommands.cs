/*
 * Holds the player's network-replicated state and the server-side commands that write it. A client
 * calls a Cmd method, Mirror runs it on the server, and the field it assigns is replicated to
 * every client when that field is a SyncVar or the SyncList. Hooks such as ProcessAvatarSkin and
 * SyncPlayerCurrState then run on the clients. Some commands only relay to a ClientRpc, so that
 * every client runs the same UI or scale change. The remaining private fields are timers, caches
 * and scratch values used by other parts of this partial class.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;
using UniFramework.Event;
using Mirror;
using AYellowpaper.SerializedCollections;
using YooAsset;

/// <summary>
/// 网络玩家控制
/// </summary>
public partial class MirrorPlayer : NetworkBehaviour
{
    private List<Collider> m_collisions = new List<Collider>();

    public float boold = 10;
    /// <summary>
    /// 玩家默认的着装
    /// </summary>
    [SyncVar(hook = nameof(ProcessAvatarSkin))]
    public string avatarSkin = string.Empty;
    /// <summary>
    /// 网址链接列表和图片精灵列表，用来进行播放控制
    /// </summary>
    public SyncList<string> playerList = new SyncList<string>();
    public List<Sprite> pictSpritesList = new List<Sprite>();
    
    private double3 location = double3.zero;

    /// <summary>
	/// 同步语音玩家列表
    /// </summary>
	public Dictionary<string, GameObject> voicePlayerItemsDict = new Dictionary<string, GameObject>();
    
    //是否继续围绕直升飞机飞行
    [SyncVar]
    public bool isRotateAroundCar = true;
    [SyncVar]
    public bool isLookAtHelicopter = true;
    [SyncVar]
    public bool isLoading = true;
    /// <summary>
    /// Written only through CmdSetLon_Lat, so a client's own change reaches the other clients only
    /// after the server has assigned it.
    /// </summary>
    [SyncVar] public double3 lonLatPos = double3.zero;
    private float currAdjustPosTimeInterv = -3;
    private float maxAdjustPosTimeInterv = 0.5f;
    private float maxShow50MetersUIAnimaTipTime = 30;
    public float farClipPlaneOffset = 650;
    public DG.Tweening.Ease easeType = DG.Tweening.Ease.OutBounce;
    float timeInterval = 0.2f;//每帧发送同步数据的时间间隔
    //经纬高位置更新时间间隔
    float currUpdateLonLatTime = 1.0f;
    float maxUpdateLonLatTime = 1.0f;
    /// <summary>
    /// 玩家当前状态.
    /// </summary>
    [SyncVar(hook = nameof(SyncPlayerCurrState))]
    public string playerCurrState = "";
    private Vector3 targetPos = Vector3.zero;
    private float flyTime = 4f;
    private Dictionary<string, AudioClip> dict = new Dictionary<string, AudioClip>();
    private float maxdropDetectTime = 0.5f;
    private Vector3 hitPointPos = Vector3.zero;
    private Vector3 distIntervalPos = Vector3.zero;
    private float distIntervalOffset = 2;
    private List<string> lastAroundSpacesIdList = new List<string>();
    private ServerCurrPlayingMusicInfo info = new ServerCurrPlayingMusicInfo();

    /// <summary>
    /// Every Cmd method below needs a client with authority over this object, and it assigns the
    /// field only in the server's copy.
    /// </summary>
    [Command]
    public void CmdSetUserId(string userId)
    {
        serverUserId = userId;
    }

    [Command]
    public void CmdSetSessionId(string sessionId)
    {
        serverSessionId = sessionId;
    }

    [Command]
    public void CmdSetEnterSpaceBool(bool isEnterSpace)
    {
        this.isEnterSpace = isEnterSpace;
        // BookConstants.isDeployedOfEBook is static, so this line sets it for the whole server
        // process and not for this player alone.
        BookConstants.isDeployedOfEBook = this.isEnterSpace;
    }

    [Command]
    public void CmdSetCanDoubleClickBool(bool isCanDoubleClick)
    {
        this.isCanDoubleClick = isCanDoubleClick;
    }

    [Command]
    public void CmdSetRotateAroundCarBool(bool isRotateAroundCar)
    {
        Debugger.Log("CmdSetRotateAroundCarBool========" + isRotateAroundCar);
        // The SyncVar isRotateAroundCar is written after the log, and clients get the new value on
        // the next sync.
        this.isRotateAroundCar = isRotateAroundCar;
    }

    [Command]
    public void CmdSetLookAtHelicopterBool(bool isLookAtHelicopter)
    {
        this.isLookAtHelicopter = isLookAtHelicopter;
    }

    [Command]
    public void CmdSetOtherInteracBool(bool isOtherInterac)
    {
        this.isOtherInterac = isOtherInterac;
    }

    [Command]
    public void CmdSetCanCtrlUserBool(bool isCanCtrlUser)
    {
        this.isCanCtrlUser = isCanCtrlUser;
        Debugger.Log("isCanCtrlUser=========" + isCanCtrlUser);
    }

    [Command]
    public void CmdSetCurrPlayerState(string currPlayerState)
    {
        // The target here is currPlayerState, a separate member from the hooked playerCurrState,
        // so this command never fires SyncPlayerCurrState.
        this.currPlayerState = currPlayerState;
    }

    [Command]
    public void CmdSetLoadingBool(bool isLoading)
    {
        this.isLoading = isLoading;
        // isCanSwitchPlayerState is kept as the inverse of isLoading. Sending true blocks state
        // switching, and sending false allows it again.
        if (isLoading)
        {
            this.isCanSwitchPlayerState = false;
            return;
        }
        this.isCanSwitchPlayerState = true;
    }

    [Command]
    public void CmdSetStartDetectPlayerPosBool(bool isStartDetectPlayerPos)
    {
        this.isStartDetectPlayerPos = isStartDetectPlayerPos;
    }

    [Command]
    public void CmdSetCanSwitchPlayerStateBool(bool isCanSwitchPlayerState)
    {
        this.isCanSwitchPlayerState = isCanSwitchPlayerState;
    }

    [Command]
    public void CmdSetEndDragSpaceBool(bool isEndDragSpace)
    {
        this.isEndDragSpace = isEndDragSpace;
    }

    [Command]
    public void CmdSetPlayDanceAnimBool(bool isPlayDanceAnim)
    {
        this.isPlayDanceAnim = isPlayDanceAnim;
    }

    [Command]
    public void CmdSetSitDownBool(bool isSitDown)
    {
        this.isSitDown = isSitDown;
    }

    [Command]
    public void CmdSetSuperheroFlyModeBool(bool isSuperheroFlyMode)
    {
        this.isSuperheroFlyMode = isSuperheroFlyMode;
    }

    [Command]
    public void CmdSetLon_Lat(double3 lonLat)
    {
        lonLatPos = lonLat;
    }

    [Command]
    public void CmdInitUIVoicePlayerListItems()
    {
        // The server only forwards this call, so that each client rebuilds the voice list from its
        // own voicePlayerItemsDict.
        RpcInitUIVoicePlayerListItems();
    }

    [ClientRpc]
    public void RpcSetLocalPlayerScale(Vector3 scale)
    {
        // Runs on every client's copy of this player. It is reached through
        // CmdSetLocalPlayerParent, which passes the scale unchanged.
        transform.localScale = scale;
    }

    [Command]
    public void AddNewPlayerLink(string urlLink)
    {
        // Adding on the server replicates the entry. UpdatePlayerList expects three
        // semicolon-separated fields: player id, skin, netId.
        playerList.Add(urlLink);
        Debugger.Log("playerList.Count=========" + playerList.Count);
    }

    [Command]
    public void ChangeSkin(string skin)
    {
        // avatarSkin is a SyncVar, so clients run ProcessAvatarSkin with the new value.
        avatarSkin = skin;
    }

    [Command]
    public void CmdInitPlayerState(string playerStateName)
    {
        // Writing playerCurrState makes clients run its SyncPlayerCurrState hook.
        playerCurrState = playerStateName;
    }
}
