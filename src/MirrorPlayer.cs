/*
 * Drives one networked player avatar under Mirror. The server fills the name-and-skin SyncVar from
 * the connection's authentication data. Every copy builds its lon/lat anchor in Start, and remote
 * copies rebuild their vehicle and position there from synced state. The owning client, in
 * OnStartLocalPlayer, clears the world, wires up the drone camera and physics, and sends its first
 * flags to the server through a chain of Cmd calls. Shared state lives in static holders such as
 * LocalData, GameMgr and MathCalc, so the world is cleared before the repeating invokes start
 * regenerating it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Unity.Mathematics;
using TriLibCore;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;
using CesiumForUnity;
using TMPro;
using Newtonsoft.Json;
using Google.Protobuf;
using MS;

public partial class MirrorPlayer : NetworkBehaviour
{
    #region 预制件组件
    /// <summary>
    /// The hook runs on clients when the server changes this value; SyncPlayerNameAndSkinCode shows
    /// the part before the first underscore as the label text.
    /// </summary>
    [SyncVar(hook = "SyncPlayerNameAndSkinCode")] public string playerNameAndSkinCode;
    public Transform playerNameTf;
    [SyncVar] public string playerAnimState;
    [SyncVar] public Vector3 playerSitPos;

    /// <summary>
    /// Controllers are assigned in the inspector; in this file only the superhero-fly one is
    /// applied, by DelayInitSuperheroFlyMode.
    /// </summary>
    [Header("PlayerAnimator")] [SerializeField]
    private RuntimeAnimatorController runPlayerAnimatorCtrl;
    [Header("FlyPlayerAnimator")] [SerializeField]
    private RuntimeAnimatorController flyPlayerAnimatorCtrl;

    [Header("DriveDragonAnimator")] [SerializeField]
    private RuntimeAnimatorController driveDragonAnimatorCtrl;
    [Header("ClonePlayerAnimator")] [SerializeField]
    private RuntimeAnimatorController clonePlayerAnimatorCtrl;


    [Header("HelicopterPlayerAnimator")] [SerializeField]
    private RuntimeAnimatorController helicopterPlayerAnimatorCtrl;

    [Header("SuperheroFlyAnimator")] [SerializeField]
    private RuntimeAnimatorController superheroFlyAnimatorCtrl;

    [SerializeField] private GameObject HealthObject;

    public Canvas canvas;
    public GameObject fireBall;
    public Transform castPostion;
    private RaycastHit hitinfo;
    
    public int hurtTimes;
    
    private float timeWait;



    public GameObject currentFlyPlayer;
    public GameObject currentDriveDragon;
    public GameObject currentDriveCar;
    public GameObject currentDriveWarjet;
    public GameObject currentDriveHelicopter;

    public GameObject currentRunPlayer;




    public GameObject clonePlayerObj;

    private GameObject currentFlyPlayerCamearRoot;
    private GameObject currentRunPlayerCamearRoot;

    private bool isUnderGround;



    #endregion

    public static MirrorPlayer Ins { get; set; }


    private int loadIndex;//初始化加载序号
    private int initAirplaneIndex;//开启侧滚闪避，在天上会掉落监测重置飞机
    private Vector3 lookAtOffset;

    private GameObject raySitPointObj;

    public NetPlayerControl netPlayerControl;

    private GameObject currSitPointObj;


    public Rigidbody rigidbody;
    public CapsuleCollider capsuleCollider;
    private Animator animator;

    /// <summary>
    /// The owner pushes these three brand values, and remote copies read them in Start to render
    /// the brand through Screenshot.Ins.CaptureUI.
    /// </summary>
    [SyncVar] public string serverBrandName;
    [SyncVar] public int serverBrandNameSize;
    [SyncVar] public string serverBrandNameColorHtml;

    /// <summary>
    /// OnStartLocalPlayer sets each of these synced flags once through the matching Cmd call at
    /// spawn.
    /// </summary>
    [SyncVar] public bool isCanDoubleClick;

    public GameObject currPlayerStateObj;//飞机化身 陆地化身 龙化身 等

    private bool isNowPayTicket;

    private bool isQueryuPayTicket;

    [SyncVar] public bool isOtherInterac;
    [SyncVar] public bool isCanCtrlUser;
    [SyncVar] public string currPlayerState;

    [SyncVar] public bool isStartDetectPlayerPos;
    [SyncVar] public bool isCanSwitchPlayerState;

    [SyncVar] public bool isEndDragSpace;

    [SyncVar] public bool isPlayDanceAnim;
    [SyncVar] public bool isSitDown;

    [SyncVar] public bool isSuperheroFlyMode;

    [SyncVar] public bool isFreedomCamMode;

    public PlayerVehicleController playerVehicleController;
    [HideInInspector] public WarjetController warjetController;
    [HideInInspector] public HoverThrusters hoverThrusters;

    [HideInInspector] public RCCP_CarController rCCP_CarController;

    public float currHeight;

    public Camera camPlayerFront;

    private float currShow50MetersUIAnimaTipTime;
    private bool isStart50MetersUIAnimaTip;

    #region 鼠标射线拾取的东西

    /// <summary>
    /// Seeded with realtimeSinceStartup, which is unscaled time, unlike timeWait, which uses
    /// Time.time.
    /// </summary>
    private double lastClickTime;

    private GameObject toolPointObj;//射线 鼠标 基准点
    public GameObject playerLonLatPointObj;
    
    private Camera toolCam;

    #endregion

    public GameObject droneObj;

    [SyncVar(hook = "SyncSpaceId")] public string spaceId;
    [SyncVar(hook = "SyncSpacePos")] public Vector3 currSpacePos;
    public GameObject spaceObj;

    #region 自动检测高度模式（给后续的各种机甲，飞机，汽车等载具掉落检测模式）

    private bool isStartDropDetect;
    private GameObject dropDetectObj;
    private float currdropDetectTime;

    private float startDropDetectHeight;

    #endregion

    private bool hasDestory;

    /// <summary>
    /// Runs on every copy. A missing anchor is created under the main camera with an identity local
    /// transform, so the CesiumGlobeAnchor can turn longitude, latitude and height into a Unity
    /// position.
    /// </summary>
    private void Start()
    {
        if (playerLonLatPointObj == null)
        {
            playerLonLatPointObj = new GameObject("PlayerLonLatPoint");
            playerLonLatPointObj.transform.parent = Camera.main.transform;
            playerLonLatPointObj.transform.localPosition = Vector3.zero;
            playerLonLatPointObj.transform.localEulerAngles = Vector3.zero;
            playerLonLatPointObj.transform.localScale = Vector3.one;
            playerLonLatPointObj.AddComponent<CesiumGlobeAnchor>();
        }


        if (isLocalPlayer == false)
        {
            //其他玩家的化身飞机要头朝地生成，如果当前朝地化身是飞机的话，
            //因为在连接时，flyPlayer已经生成，但是没有探测到是地面的叶片，
            //所以会朝上生成，只有再swicth一遍playerstate,才会在前面判断，朝地生成
            //解决方式就是，连接时，其他客户端的化身飞机在start里，把自己的化身状态复写一遍。 
            if (currPlayerState.Contains("Car"))
            {
                // Each Contains check is separate, so a state string naming more than one of Car,
                // Warjet or Helicopter sets up every vehicle it names.
                var currCarName = playerVehicleController.currCarName;
                InitCar(currCarName);
            }

            if (currPlayerState.Contains("Warjet"))
            {
                var currAirplaneName = playerVehicleController.currAirplaneName;
                InitAirplane(currAirplaneName);
            }

            if (currPlayerState.Contains("Helicopter"))
            {
                var currHelicopterName = playerVehicleController.currHelicopterName;
                InitHelicopter(currHelicopterName);
            }

            if (currPlayerState.Contains("Run"))
            {
                if (isSuperheroFlyMode)
                {
                    // Applied one second later rather than now, because DelayInitSuperheroFlyMode
                    // needs currentRunPlayer with its PlayerFly and Animator components.
                    Invoke("DelayInitSuperheroFlyMode", 1f);
                }
            }

            // Remote copies never render the front camera: its render texture is detached and it
            // is disabled, while the local player turns it back on at the end of
            // OnStartLocalPlayer.
            camPlayerFront.targetTexture = null;
            camPlayerFront.gameObject.SetActive(false);
            if (playerLonLatPointObj != null)
            {
                // Resetting the anchor's local position and scale before writing
                // longitudeLatitudeHeight lets the anchor place the point; that world position is
                // then copied onto this remote avatar.
                playerLonLatPointObj.transform.localPosition = Vector3.zero;
                playerLonLatPointObj.transform.localScale = Vector3.one;
                playerLonLatPointObj.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight = lonLatPos;
                this.transform.position = playerLonLatPointObj.transform.position;
            }
            

            Screenshot.Ins.CaptureUI(serverBrandName, serverBrandNameSize, serverBrandNameColorHtml, CompleteCallBack);
        }
    }

    /// <summary>
    /// Switches the run avatar to superhero flight. It enables PlayerFly, gives both the child's
    /// Animator and this object's Animator the superhero controller, and turns on root motion for
    /// the child. It moves the label's first child to layer 25, raises the label to 2.23 units, and
    /// resets the child to zero local position and rotation with unit scale.
    /// </summary>
    private void DelayInitSuperheroFlyMode()
    {
        currentRunPlayer.GetComponent<PlayerFly>().enabled = true;
        currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
        GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
        currentRunPlayer.GetComponent<Animator>().applyRootMotion = true;
        playerNameTf.GetChild(0).gameObject.layer = 25;
        playerNameTf.transform.localPosition = Vector3.up * 2.23f;
        currentRunPlayer.transform.localPosition = Vector3.zero;
        currentRunPlayer.transform.localEulerAngles = Vector3.zero;
        currentRunPlayer.transform.localScale = Vector3.one * 1f;
    }

    /// <summary>
    /// 皮肤代码变化时记录日志并更新玩家列表
    /// </summary>
    /// <param name="newValue"></param>
    public async void ProcessAvatarSkin(string oldValue, string newValue)
    {
        Debugger.Log(("SyncVar oldValue:" + oldValue + ",newValue:" + newValue));

        UpdatePlayerList(newValue);
    }

    /// <summary>
    /// Server side: the connection's authentication data is cast to string. A payload of another
    /// type throws InvalidCastException, and a null payload leaves the value null.
    /// </summary>
    public override void OnStartServer()
    {
        NetworkplayerNameAndSkinCode = (string)connectionToClient.authenticationData;
        base.OnStartServer();
    }

    /// <summary>
    /// Runs on every client, not only the owner, so remote copies also cache their WarjetController
    /// and HoverThrusters.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        warjetController = GetComponent<WarjetController>();
        hoverThrusters = GetComponent<HoverThrusters>();
    }

    /// <summary>
    /// Splits on '_' and shows element 0; for example "Pilot_3" shows "Pilot". A value with no
    /// underscore is shown whole.
    /// </summary>
    void SyncPlayerNameAndSkinCode(string oldPlayerName, string newPlayerName)
    {
        var newPlayerNameAndSkinCode = newPlayerName;
        var playerInfo = newPlayerNameAndSkinCode.Split('_');
        playerNameTf.GetComponentInChildren<TextMesh>().text = playerInfo[0];
    }

    #region 通过playerstate 的勾子操作

    void SyncPlayerState(string oldPlayerState, string newPlayerState)
    {
      
    }

    #endregion

    /// <summary>
    /// Runs only on the owning client, after OnStartClient. It marks the player as started, wipes
    /// the world, subscribes to fly-to-place and playerList changes, then orients, grounds and
    /// registers the avatar before announcing it and pushing its first state to the server.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
        MSRuntimeData.Ins.MirrorPlayerInited();
        ClearAllObjsInWorld();
        SearchGeocodeUserInput.Ins.FlyToPlaceEvent += Ins_FlyToPlaceEvent1;

        playerList.Callback += PlayerList_Callback;

        lastClickTime = Time.realtimeSinceStartup;
       

        // float.Parse uses the current culture; a non-numeric GameStart.rotat_y throws
        // FormatException and stops all setup after this line.
        transform.localEulerAngles = new Vector3(0, float.Parse(GameStart.rotat_y), 0);

        // Height is set to 0 here, but a stored last-connect position further down replaces it.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        
        PlayerRolesMaster.Ins.localPlayer = transform;

    

        // Takes the first child as the avatar-state object, so the child order in the prefab
        // matters.
        currPlayerStateObj = transform.GetChild(0).gameObject;

        // Game time, which is scaled, as opposed to the realtime clock used for lastClickTime.
        timeWait = Time.time;

        #region 添加本地玩家到全局playerList，同步到全局其他用户去

        // The link string is the skin code and net id joined by ';'; for example skin "S1" and
        // netId 7 give "S1;7".
        AddNewPlayerLink(GameStart.AvatarSkin + ";" + netId.ToString());

        #endregion

        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        MathCalc.currPlayerState = "Fly";
        MathCalc.IsFlyMode = true;
        CmdSetSuperheroFlyModeBool(false);

        #region 在服务端同步其它用户的穿越门，传送带启用状态/sync other user's p and in NetworkServer

        CmdSetOtherInteracBool(false);

        #endregion

        #region 同步其他用户的可控状态

        //本地化身化身后，本地化身就可控了，这时，其他用户都要暂时停止对其他user的控制
        CmdSetCanCtrlUserBool(true);

        #endregion

        #region 启用自己的化身飞机(在网络服务端)

        //本地化身启动时，命令自己所在的客户端在网络服务端网络预制件的playerState组件上
        CmdInitPlayerState("PlayerFly");
        // The server's state becomes "Fly" to match MathCalc.currPlayerState, which was set
        // locally above, so both sides agree at spawn.
        CmdSetCurrPlayerState("Fly");

        #endregion

        #region 设置本地双击操作的开关

        //开启自己的双击操作
        CmdSetCanDoubleClickBool(true);

        #endregion

        CmdSetEnterSpaceBool(false);
       
        // The loading flag is true only when the player-maps scene is loading for the first time.
        if (LocalData.isFirstLoadPlayerMapsScene)
        {
            CmdSetLoadingBool(true);;
        }

        else
        {
            CmdSetLoadingBool(false);
        }

        CmdSetStartDetectPlayerPosBool(true);
        CmdSetCanSwitchPlayerStateBool(true);

        CmdSetPlayDanceAnimBool(false);
        CmdSetSitDownBool(false);
        // Only the owner turns on the drone scripts; the main camera then follows this object, 3
        // units up and 3.2 units behind.
        GetComponent<DroneMovement>().enabled = true;
        GetComponent<DronePropelers>().enabled = true;
        Camera.main.GetComponent<DroneCamera>().ourDrone = this.gameObject;

        Camera.main.GetComponent<DroneCamera>().positionBehindDrone = new Vector3(0, 3, -3.2f);
        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;

        // Physics runs only for the owner here: gravity on, non-kinematic, mass 10.
        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
        rigidbody.mass = 10;

        //本地客户端所有玩家的名字列表。用作后面密聊，群聊的时候输入框的字串，点击发送聊天消息的时候，用来备选字串/chat message is sent search for the same account player, then send a closed private chart.
        SendChatMessage.localPlayerNameAndSkinCode = playerNameAndSkinCode;

        Debugger.Log("OnStartLocalPlayer");


        // Spaces data refreshes first after 3 s and then every 5 s. World objects generate first
        // after 1.5 s and then every 6 s, and the gate flag is opened first so the first pass can
        // run.
        InvokeRepeating("RealTimeGetPlayerAroundSpacesData", 3, 5);
        LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
        InvokeRepeating("RealTimeGenerateObjectsInWorld", 1.5f, 6);


        // Cached after the invokes are scheduled, but before the earliest one fires at 1.5 s;
        // NetPlayerControl must be on this object.
        netPlayerControl = GetComponent<NetPlayerControl>();
        currSitPointObj = netPlayerControl.currSitPointObj;
        animator = netPlayerControl.m_animator;
        CmdSetUserId(GameStart.CurrentUserId);
        CmdSetSessionId(GameStart.SessionId);


        // A saved connect position or rotation that is not zero puts the avatar back where it was,
        // overriding the grounded position and the GameStart rotation set above. Both being zero
        // means nothing was saved.
        if (PlayerMapsMgr.Ins.lastConnectPos != Vector3.zero || PlayerMapsMgr.Ins.lastConnectEuler != Vector3.zero)
        {
            transform.position = PlayerMapsMgr.Ins.lastConnectPos;
            transform.eulerAngles = PlayerMapsMgr.Ins.lastConnectEuler;
        }

        // The drone overlook button and the height slider are shown only if the main UI is already
        // open.
        if (UIMgr.Ins.GetUI<UIMain>() != null)
        {
            UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(true);
            UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(true);
        }

        camPlayerFront.gameObject.SetActive(true);
        // Brand sending is delayed by one second.
        Invoke("DelaySetBrandName", 1f);
    }

    /// <summary>
    /// Reads the saved brand from PlayerPrefs, using an empty name, size "1" and the given colour
    /// string as defaults. It sends the brand once through the combined command and again as three
    /// single-field commands. int.Parse throws if a saved size is not an integer.
    /// </summary>
    private void DelaySetBrandName()
    {
        var brandName = PlayerPrefs.GetString(LocalData.currBrandNamePre, "");
        var brandeNameSize = PlayerPrefs.GetString(LocalData.currBrandNameSizePre, "1");
        var brandeNameColorHtml = PlayerPrefs.GetString(LocalData.currBrandNameColorHtmlPre,"A80000");
        this.CmdSetBrandName(brandName, int.Parse(brandeNameSize),brandeNameColorHtml);
        this.CmdSetBrandNameStr(brandName);
        this.CmdSetBrandNameSize(int.Parse(brandeNameSize));
        this.CmdSetBrandNameColorHtml(brandeNameColorHtml);
    }

    #region 实时刷新可以生成下一帧物体的开关

    /// <summary>
    /// Reopens the world-object gate unless the game is loading or a battle has started. It only
    /// sets the flag; the manager does the fetch itself.
    /// </summary>
    void RealTimeUpdateGenerateObjectsInWorldBool()
    {
        if (isLoading == true) return;
        if (BattleMgr.Ins.isStartBattle == true) return;
        LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
    }

    #endregion

    /// <summary>
    /// Any fly-to-place request reopens the gate; the target coordinates in e are ignored.
    /// </summary>
    private void Ins_FlyToPlaceEvent1(object sender, double3 e)
    {
        LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
    }

    /// <summary>
    /// Destroys every GameObject held in six registries and every ObjectCtrl in the scene, then
    /// empties those registries. Each block first gathers distinct values, so an object stored
    /// under several keys is destroyed once. Destroy takes effect at the end of the frame, so the
    /// dictionaries are cleared while the objects still exist.
    /// </summary>
    public void ClearAllObjsInWorld()
    {
        if(LocalData.allAroundSpacesDict.Count > 0)
        {
            List<GameObject> gos = new();
            foreach (var s in LocalData.allAroundSpacesDict)
            {
                if (!gos.Contains(s.Value))
                {
                    gos.Add(s.Value);
                }
            }

            if (gos.Count > 0)
            {
                for (int i = 0; i < gos.Count; i++)
                {
                    Destroy(gos[i]);
                }
                gos.Clear();
            }
            LocalData.allAroundSpacesDict.Clear();
        }

        if (LocalData.currUndeployedSpacesIdDict.Count > 0)
        {
            List<GameObject> gos = new();
            foreach (var s in LocalData.currUndeployedSpacesIdDict)
            {
                if (!gos.Contains(s.Value))
                {
                    gos.Add(s.Value);
                }
            }

            if (gos.Count > 0)
            {
                for (int i = 0; i < gos.Count; i++)
                {
                    Destroy(gos[i]);
                }
                gos.Clear();
            }
            LocalData.currUndeployedSpacesIdDict.Clear();
        }

        if (LocalData.currNewDeployedSpacesIdDict.Count > 0)
        {
            List<GameObject> gos = new();
            foreach (var s in LocalData.currNewDeployedSpacesIdDict)
            {
                if (!gos.Contains(s.Value))
                {
                    gos.Add(s.Value);
                }
            }

            if (gos.Count > 0)
            {
                for (int i = 0; i < gos.Count; i++)
                {
                    Destroy(gos[i]);
                }
                gos.Clear();
            }
            LocalData.currNewDeployedSpacesIdDict.Clear();
        }

        if (GameMgr.Ins.threeDLibraryObjsInWorldDict.Count > 0)
        {
            List<GameObject> gos = new();
            foreach (var s in GameMgr.Ins.threeDLibraryObjsInWorldDict)
            {
                if (!gos.Contains(s.Value))
                {
                    gos.Add(s.Value);
                }
            }

            if (gos.Count > 0)
            {
                for (int i = 0; i < gos.Count; i++)
                {
                    Destroy(gos[i]);
                }
                gos.Clear();
            }
            GameMgr.Ins.threeDLibraryObjsInWorldDict.Clear();
        }

        if (GameMgr.Ins.photoBoothObjsInWorldDict.Count > 0)
        {
            List<GameObject> gos = new();
            foreach (var s in GameMgr.Ins.photoBoothObjsInWorldDict)
            {
                if (!gos.Contains(s.Value))
                {
                    gos.Add(s.Value);
                }
            }

            if (gos.Count > 0)
            {
                for (int i = 0; i < gos.Count; i++)
                {
                    Destroy(gos[i]);
                }
                gos.Clear();
            }
            GameMgr.Ins.photoBoothObjsInWorldDict.Clear();
        }

        if (GameMgr.Ins.objsInWorldDict.Count > 0)
        {
            List<GameObject> gos = new();
            foreach (var s in GameMgr.Ins.objsInWorldDict)
            {
                if (!gos.Contains(s.Value))
                {
                    gos.Add(s.Value);
                }
            }

            if (gos.Count > 0)
            {
                for (int i = 0; i < gos.Count; i++)
                {
                    Destroy(gos[i]);
                }
                gos.Clear();
            }
            GameMgr.Ins.objsInWorldDict.Clear();
        }

        // FindObjectsOfType returns only active objects. The global-object manager's four
        // collections are cleared only when at least one ObjectCtrl was found.
        ObjectCtrl[] tempArray = FindObjectsOfType<ObjectCtrl>();
        if(tempArray.Length != 0)
        {
            List<GameObject> gos = new();
            for (int i = 0; i < tempArray.Length; i++)
            {
                if (!gos.Contains(tempArray[i].gameObject))
                {
                    gos.Add(tempArray[i].gameObject);
                }
            }

            if (gos.Count > 0)
            {
                for (int i = 0; i < gos.Count; i++)
                {
                    Destroy(gos[i]);
                }
                gos.Clear();
            }

            LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Clear();
            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Clear();
            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Clear();
            LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Clear();

            tempArray = null;
        }

     
    }

    #region Command进出，双击激活开关，飞机飞行交互开关
    /// <summary>
    /// Each of these sets one synced brand field through its Network-prefixed property.
    /// DelaySetBrandName calls all three right after the combined CmdSetBrandName.
    /// </summary>
    public void CmdSetBrandNameStr(string brandName)
    {
        NetworkserverBrandName = brandName;
    }
    public void CmdSetBrandNameSize(int brandNameSize)
    {
        NetworkserverBrandNameSize = brandNameSize;
    }
    public void CmdSetBrandNameColorHtml(string brandNameColorHtml)
    {
        NetworkserverBrandNameColorHtml  = brandNameColorHtml;
    }

    /// <summary>
    /// Sets the synced free-camera flag through its Network-prefixed property, in the same way as
    /// the brand setters above.
    /// </summary>
    public void CamSetFreedomCamModeBool(bool isFreedomCamMode)
    {
        NetworkisFreedomCamMode = isFreedomCamMode;
    }



    #endregion
}
