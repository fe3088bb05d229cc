/*
 * Runs the map scene: it sets up the 3D tileset, UI and voice in Awake, and then starts the
 * network roles in a startup coroutine. FixedUpdate moves the local player through staged flags
 * kept mostly in static LocalData. Load-complete leads to placing the player under the camera,
 * then IEReControlPlayer tweens the player in, gives control back and handles a pending deep-link
 * address. Clicks are latched in LateUpdate and handled in FixedUpdate. A mouse-up starts a
 * delayed selection check that opens or closes edit panels depending on the object's type, its
 * owner and the play mode. LateUpdate also reports the camera's geographic position over the
 * socket on a fixed period.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Battlehub.RTHandles;
using CesiumForUnity;
using DG.Tweening;
using Mapbox.Geocoding;
using Mapbox.Json;
using Mapbox.Map;
using Mapbox.Unity.Location;
using Mapbox.Unity.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using Mapbox.Utils.JsonConverters;
using Photon.Realtime;
using Photon.Voice.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
using JsonConvert = Mapbox.Json.JsonConvert;
using JsonReader = Mapbox.Json.JsonReader;
using Random = UnityEngine.Random;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace MS
{
    
    /// <summary>
    /// This class is a singleton class, for manage logic of the scene "PlayerMaps"
    /// </summary>
    public class PlayerMapsMgr : Entity
    {
        /// <summary>
        /// Reads the instance held by Singleton&lt;PlayerMapsMgr&gt;, so other code reaches this
        /// manager through the shared singleton rather than through a scene reference.
        /// </summary>
        public static PlayerMapsMgr Ins
        {
            get => Singleton<PlayerMapsMgr>.Ins;
        }
        /// <summary>
        /// The mapUpdateCustomUrl.
        /// </summary>
        private string mapUpdateCustomUrl = "";
        
        private Mapbox.Utils.Vector2dBounds currentBounds;

        /// <summary>
        /// Mark if the map is initialized.
        /// </summary>
        private bool IsMapInitilized = false;
        /// <summary>
        /// Mark if the onMapUpdate.
        /// </summary>
        private bool isOnUpdated = false;
        /// <summary>
        /// The maxTimeInterval.
        /// </summary>
        private float maxTimeInterval = 1f;
        /// <summary>
        /// The currTimeInterval.
        /// </summary>
        private float currTimeInterval = 0f;
        /// <summary>
        /// The maxRefreshCountdown.
        /// </summary>
        private float maxRefreshCountdown = 20f;
        /// <summary>
        /// Mark if the _isInitialized.
        /// </summary>
        private bool _isInitialized = false;

        /// <summary>
        /// Counts the tiles that _map_OnTileFinished reports while the local player is loading.
        /// _map_OnTilesStarting and every load stage in FixedUpdate set it back to zero, and it is
        /// only ever incremented, so it holds zero or a positive count.
        /// </summary>
        private int currMapTilesNum = 0;
        /// <summary>
        /// Expected tile count for the current load, copied from the list size that
        /// _map_OnTilesStarting receives while the player is loading.
        /// </summary>
        private int maxMapTilesNum = 0;


        private UnwrappedTileId oldCenterTile;

        public RuntimeSceneInput runtimeSceneInput;

        /// <summary>
        /// The spaceObj.
        /// </summary>
        private GameObject spaceObj;
        /// <summary>
        /// The assetObj.
        /// </summary>
        private GameObject assetObj;
        /// <summary>
        /// This GameObject is a parent node that manages Google's 3D map objects
        /// </summary>
        public GameObject georeferenceObj;
        /// <summary>
        /// The cesium3DTileset.
        /// </summary>
        public Cesium3DTileset cesium3DTileset;

        /// <summary>
        /// Awake writes GameStart.photonMeetingKey into this client's voice settings, so the
        /// reference must be assigned in the inspector before the scene starts.
        /// </summary>
        public VoiceConnection unityVoiceClient;
        private Mapbox.Unity.Location.ILocationProvider _locationProvider;
        /// <summary>
        /// Lazily fetches the transform-based provider from LocationProviderFactory the first time
        /// it is read, then returns the cached one; it queries the factory again only while the
        /// cache is still null.
        /// </summary>
        private Mapbox.Unity.Location.ILocationProvider LocationProvider
        {
            get
            {
                if (_locationProvider == null)
                {
                    _locationProvider = LocationProviderFactory.Instance.TransformLocationProvider;
                }
                return _locationProvider;
            }
        }
        /// <summary>
        /// The networking.
        /// </summary>
        BestHttpController networking;
        private GameObject lastSelectedZoomObject;

        /// <summary>
        /// Seconds since the last tile or map-update event. The tile callbacks and _map_OnUpdated
        /// zero it, and FixedUpdate also zeroes it each time it moves a load stage forward.
        /// </summary>
        private float currRefreshCountdown = 0f;

        /// <summary>
        /// Accumulators for LateUpdate's two timers: passedTime is compared against uptoTime (3 s)
        /// for coordinate reports, and passedTimeAddr against uptoTimeAddr (15 s) for the address
        /// step.
        /// </summary>
        private float passedTime;
        private float passedTimeAddr;
        private float currAdjustPosTimeInterv;
        /// <summary>
        /// Click latches, set in LateUpdate and consumed by the next FixedUpdate.
        /// GetMouseButtonDown/Up are true for only one rendered frame, while FixedUpdate may run
        /// zero or several times in that frame. The latch makes sure each click is handled exactly
        /// once.
        /// </summary>
        private bool isMouseDownPending;
        private bool isMouseUpPending;

        /// <summary>
        /// Periods in seconds: 3 between coordinate reports, 15 between address steps, and 2 as the
        /// limit for position adjustment.
        /// </summary>
        private float uptoTime = 3f;
        private float uptoTimeAddr = 15f;
        private float maxAdjustPosTimeInterv = 2f;

        /// <summary>
        /// Cached from PlayerRolesMaster.Ins.localPlayer by FixedUpdate. LateUpdate,
        /// IEReControlPlayer, the geocoder handler and the tile callbacks all read these fields, so
        /// they depend on FixedUpdate having seen a local player first.
        /// </summary>
        private Transform player;
        private MirrorPlayer mirrorPlayer;
        private Vector3 _targetPosition;
        private Vector2d _coordinate;

        public List<Sprite> pictSpritesList = new List<Sprite>();
        public Vector3 lastConnectPos = Vector3.zero;
        public Vector3 lastConnectEuler = Vector3.zero;

        /// <summary>
        /// True from the moment HandleGeocoderResponse stores a response until the next
        /// HandleUserInput call clears it.
        /// </summary>
        public bool HasResponse
        {
            get { return _hasResponse; }
        }

        /// <summary>
        /// The latest reverse-geocode result stored by HandleGeocoderResponse;
        /// SearchLocation_OnGeocoderResponse serialises it to look for a place name.
        /// </summary>
        public ReverseGeocodeResponse Response { get; private set; }


        /// <summary>
        /// Raised by HandleGeocoderResponse after Response is stored. Awake subscribes
        /// SearchLocation_OnGeocoderResponse to it.
        /// </summary>
        public event EventHandler<EventArgs> OnGeocoderResponse;

        /// <summary>
        /// Seconds accumulated toward the next client reconnect check. FixedUpdate compares it with
        /// maxReConnectTimeInterval (3 s) and then sets it back to zero.
        /// </summary>
        public float reConnectTimeInterval = 0;
        private float maxReConnectTimeInterval = 3f;

        protected override void Awake()
        {
            base.Awake();
            // Background music starts only when this instance runs as host or client; a
            // server-only run skips it.
            if (LocalData.isHost || LocalData.isClient)
            {
                ToolMgr.Ins.PlaySelectedBGM();
            }

            // The georeference root is activated and the tileset URL is assigned inside Awake,
            // before the first frame, so the tileset streams from the URL that carries the key
            // rather than from its serialized value.
            georeferenceObj.SetActive(true);
            cesium3DTileset.url = GameStart.googleMapKeyUrl;
            Debugger.Log("Application.platform：" + Application.platform);
            // Chat, player info and the 3D container UI are opened here, so they already exist
            // when the later FixedUpdate and selection code look them up through UIMgr.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIChat,null);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo,null);
            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D,Vector3.zero,null);

            LocalData.currBGMsIndex = 0;

            // Makes sure the main camera carries a CamDroneOverlook component, adding one when it
            // is missing, so that other code can later enable it without a null check.
            CamDroneOverlook camDroneOverlook=Camera.main.gameObject.GetComponent<CamDroneOverlook>();
            if (camDroneOverlook==null)
            {
                camDroneOverlook = Camera.main.gameObject.AddComponent<CamDroneOverlook>();
            }

            camDroneOverlook.enabled = false;//For overlook other player

            // Logs only whether the URL is "empty" or "set", so the key itself never reaches the
            // log output.
            Debugger.Log("googleMapKeyUrl=======" + (string.IsNullOrEmpty(GameStart.googleMapKeyUrl) ? "empty" : "set"));
            unityVoiceClient.Settings.AppIdVoice = GameStart.photonMeetingKey;
            networking = GameStart.getNetworkingController();

            // Wires this class's own events to their handlers: the geocoder result handler, and
            // the handler for the camera-position text that LateUpdate raises every 3 s.
            OnGeocoderResponse += SearchLocation_OnGeocoderResponse;
            ShowUserLocationXYZ += ShowUserLocationInfo_CustomBuildingLoad;

            // Arms the one-time restore of the saved player state. IEReControlPlayer reads this
            // flag after its third wait and clears it, so the restore runs once per scene load.
            LocalData.isAutoSwitchPlayerState = true;
        }
        protected override void Start()
        {
            // String-based StopCoroutine stops only coroutines that were started by name. Pairing
            // it with the same-name StartCoroutine makes sure a single startup run is active.
            StopCoroutine("IEStartupGame");
            StartCoroutine("IEStartupGame");

            // The login UI is hidden by scaling it to zero rather than closing it, so it stays in
            // UIMgr and GetUI can still find it.
            if(SingletonMono<UIMgr>.Ins.GetUI<UILogin>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UILogin>().transform.localScale = Vector3.zero;
            }
            Debugger.Log("GoogleMaps teleport====="+LocalData.isGoogleMapsTeleport);
        }

        private IEnumerator IEStartupGame()
        {
            // The 0.1 s wait puts off the network start past the first frame, so objects whose
            // Start runs in the same frame are already set up.
            yield return new WaitForSeconds(0.1f);
            // The name is built as username, skin and the local time, joined by underscores; for
            // example, username "user" and skin "2" give "user_2_" followed by the time.
            // DateTime.Now.ToString uses the current culture, so the format of the suffix depends
            // on the device locale.
            ChatAuthenticator.Ins.SetPlayerNameAndSkinCode(GameStart.username + "_" + GameStart.skin+"_"+DateTime.Now.ToString());
            Debugger.Log("username+skin====="+GameStart.username + "_" + GameStart.skin);

            INIParser ini = new INIParser();  
            //打开文件
            ini.Open(Application.streamingAssetsPath + "/config.txt");
            // Reads ServerAddress from the MirrorStarter section of config.txt in StreamingAssets.
            // When the key is missing, the current GameStart value is passed back as the default
            // and kept.
            GameStart.serverAddress = ini.ReadValue("MirrorStarter", "ServerAddress", GameStart.serverAddress);
            MyNetworkManager.Ins.SetHostname(GameStart.serverAddress);
            // Each role flag is checked on its own, so a setup with both isHost and isClient true
            // calls StartHost and StartClient. OnDisable stops the roles with the same checks.
            if (LocalData.isHost)
            {
                MyNetworkManager.Ins.StartHost();
            }

            if (LocalData.isServer)
            {
                MyNetworkManager.Ins.StartServer();
            }

            if (LocalData.isClient)
            {
                MyNetworkManager.Ins.StartClient();
            }
            
            // These flags arm the first FixedUpdate stage: isLoadComplete true together with
            // isRaySetDropPos false enters the load block on the next fixed step.
            LocalData.isLoadComplete = true;
            LocalData.isRaySetDropPos = false;
            LocalData.isFirstLoadPlayerMapsScene = true;
            currTimeInterval = 0;
            currMapTilesNum = 0;
            // Setting this to zero means any countdown above zero would count as expired.
            maxRefreshCountdown = 0;

        }

        /// <summary>
        /// Handler for ShowUserLocationXYZ: it adds CRLF to the camera-position text that
        /// LateUpdate raises, and the resulting string stays local to this method.
        /// </summary>
        void ShowUserLocationInfo_CustomBuildingLoad(object sender, InfomationEventArgs e)
        {
            string strContent = e.Information + "\r\n";
        }
        /// <summary>
        /// This method is called when being destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
        }

        public void ShowAllMapParts()
        {
        }

        /// <summary>
        /// Instantiates the loaded asset as a root object. With its parent set to null,
        /// localPosition is the world position, so the copy sits at the world origin at unit scale.
        /// </summary>
        private void LoadTestAssetsCompleteCallBack(UnityEngine.Object assetObj)
        {
            GameObject go = Instantiate(assetObj as GameObject);
            go.transform.parent = null;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Called on each physics step, it runs in order: client reconnect, the load and
        /// drop-position stages, loading-state UI, the add-image UI update, click handling and
        /// selection upkeep. An early return inside the drop-position stage skips everything after
        /// it for that step.
        /// </summary>
        protected override void FixedUpdate()
        {
            // Copies the latched click flags into locals and clears them at once, so a click seen
            // by LateUpdate is handled by exactly one fixed step, even when several steps run in
            // one frame.
            bool mouseDown = isMouseDownPending;
            bool mouseUp = isMouseUpPending;
            isMouseDownPending = false;
            isMouseUpPending = false;
            if (LocalData.isClient)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep. With 0.02 s
                // steps, 150 steps reach the 3 s limit. The counter resets whether or not a
                // reconnect was needed, so a connected client only checks once every 3 s.
                reConnectTimeInterval += Time.deltaTime;
                if (reConnectTimeInterval>=maxReConnectTimeInterval)
                {
                    if (!MyNetworkManager.Ins.isClientConnected)
                    {
                        MyNetworkManager.Ins.StartClient();
                    }

                    reConnectTimeInterval = 0;
                    
                }
            }
            // Load stage, armed by IEStartupGame with isLoadComplete true and isRaySetDropPos
            // false. Once it passes, the two flags swap, so this block runs once per load and
            // hands over to the drop-position stage below.
            if (LocalData.isLoadComplete && !LocalData.isRaySetDropPos)
            {
                if (currMapTilesNum >= 0)
                {
                    // The counter is only ever zero or positive, so this branch resets the load
                    // counters and the map-update flag, and then raises isRaySetDropPos for the
                    // next stage.
                    Debugger.Log("<color=yellow>加载完成="+currMapTilesNum+"</color>");
                    currTimeInterval = 0;
                    currRefreshCountdown = 0f;
                    currMapTilesNum = 0;
                    isOnUpdated = false;
                    LocalData.isRaySetDropPos = true;
                    LocalData.isLoadComplete = false;
                }
                else
                {
                    Debugger.Log("RefreshCountdown="+currRefreshCountdown);
                    currRefreshCountdown += Time.deltaTime;
                    if (currRefreshCountdown > maxRefreshCountdown)
                    {
                        currTimeInterval = 0;
                        currRefreshCountdown = 0f;
                        currMapTilesNum = 0;
                        isOnUpdated = false;
                        LocalData.isRaySetDropPos = true;
                        LocalData.isLoadComplete = false;
                    }
                }
            }

            // Drop-position stage: it needs both the flag from the load stage and a spawned local
            // player. It refreshes the cached player and mirrorPlayer on every step while the
            // stage is active.
            if (LocalData.isRaySetDropPos && PlayerRolesMaster.Ins.localPlayer != null)
            {
                player = PlayerRolesMaster.Ins.localPlayer;
                if (player != null)
                {
                    mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    // Until the run-mode player object exists, the method returns here. Everything
                    // later in this FixedUpdate, including click handling, waits for it.
                    if (mirrorPlayer.currentRunPlayer == null)
                    {
                        return;
                    }
                    // Hides the player at zero scale, freezes its body and detaches the drone
                    // camera on every step of this stage. IEReControlPlayer later restores the
                    // scale and physics and hands the drone back to the camera.
                    PlayerRolesMaster.Ins.localPlayer.transform.localScale = Vector3.zero;
                    PlayerRolesMaster.Ins.localPlayer.GetComponent<Rigidbody>().isKinematic = true;
                    Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                    Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                    player.GetComponent<DroneMovement>().enabled = false;
                    player.GetComponent<Rigidbody>().isKinematic = true;
                    
                    // First load waits 1 s of fixed steps, e.g. 50 steps of 0.02 s, before placing
                    // the player once. Later loads, in the else branch, move the player under the
                    // camera on every step during the same wait.
                    if (LocalData.isFirstLoadPlayerMapsScene)
                    {
                        maxTimeInterval = 1f;
                        currTimeInterval += Time.deltaTime;
                        if (currTimeInterval >= maxTimeInterval)
                        {
                            Debugger.Log("<color=yellow>用户位置初始化完成</color>="+ LocalData.isRaySetDropPos);
                            // Puts the player 2 units below the camera and levels the camera, so
                            // IEReControlPlayer starts from a known pose before it tweens the
                            // player forward.
                            player.transform.position=Camera.main.transform.position-Vector3.up*2;
                            Camera.main.transform.eulerAngles=Vector3.zero;
                            // Restarting both coroutines by name makes sure a load stage that
                            // repeats does not leave two copies of the control hand-back running.
                            StopCoroutine("IEReControlPlayer");
                            StartCoroutine("IEReControlPlayer");
                            StopCoroutine("IEResetWaterTile");
                            StartCoroutine("IEResetWaterTile");
                            currRefreshCountdown = 0f;
                            currTimeInterval = 0;
                            currMapTilesNum = 0;
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIRefreshHint);
                            // Clearing isRaySetDropPos ends this stage; clearing the first-load
                            // flag sends later loads through the else branch.
                            LocalData.isRaySetDropPos = false;
                            LocalData.isFirstLoadPlayerMapsScene = false;
                        }
                    }
                    else
                    {
                        player.transform.position=Camera.main.transform.position-Vector3.up*2;
                        maxTimeInterval = 1f;
                        currTimeInterval += Time.deltaTime;
                        if (currTimeInterval >= maxTimeInterval)
                        {
                            Debugger.Log("<color=yellow>用户位置初始化完成</color>="+ LocalData.isRaySetDropPos);
                            StopCoroutine("IEReControlPlayer");
                            StartCoroutine("IEReControlPlayer");
                            StopCoroutine("IEResetWaterTile");
                            StartCoroutine("IEResetWaterTile");
                            currRefreshCountdown = 0f;
                            currTimeInterval = 0;
                            currMapTilesNum = 0;
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIRefreshHint);
                            LocalData.isRaySetDropPos = false;
                        }
                        
                    }
                }
            }

            if (player!=null)
            {
                // While the player's MirrorPlayer reports loading, state switching is blocked,
                // tips are closed and the add-image panel is hidden. Position detection is
                // switched off both locally and through the network command, on every fixed step.
                if (player.GetComponent<MirrorPlayer>().isLoading)
                {
                    LocalData.isCanSwitchPlayerState = false;
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>() != null)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>().gameObject.activeSelf)
                        {
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIDirectTip);
                        }
                    }
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().addImgFuncUIObj.activeSelf)
                        {
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().addImgFuncUIObj.SetActive(false);
                        }
                    }
                    
                    LocalData.isStartDetectPlayerPos = false;
                    player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                    currAdjustPosTimeInterv = 0;
                }
                else
                {
                    // Once loading is over, the game is marked initialised for MathCalc and the
                    // loading screen is closed if it is still showing; this repeats harmlessly on
                    // each step.
                    MathCalc.IsGameInitilized = true;
                    if (SingletonMono<UIMgr>.Ins.GetUI<UILoading>() != null)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UILoading>().gameObject.activeSelf)
                        {
                            SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                        }
                    }
                }
            }
            
            // Sends the add-image UI either the selected frame's transform with true, or false
            // with null, on every step, so the UI follows the frame or hides without waiting for a
            // selection event.
            if (LocalData.currSelectAddImgFrame!=null)
            {
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos,true,LocalData.currSelectAddImgFrame.transform); 
            }
            else
            {
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos,false,null);
            }
            
            if (mouseDown)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The mask clears bits 8 and 16 to 19 and keeps every other layer. A click on an
                // object on one of those five layers is therefore ignored by this first ray.
                var layer = ~(1 << 8 | 1 << 16 | 1 << 17 | 1 << 18 | 1 << 19);
                RaycastHit hitE2;
                if (Physics.Raycast(ray, out hitE2, Mathf.Infinity, layer))
                {
                    // Objects tagged ArtNFTPict or ObjNFTPict open the URL stored in their
                    // ObjectCtrl when clicked.
                    if (hitE2.collider.tag == "ArtNFTPict" || hitE2.collider.tag=="ObjNFTPict")
                    {
                        Application.OpenURL(hitE2.collider.GetComponent<ObjectCtrl>().openSeaURL);
                    }
                }
                
                // When the pointer is over UI and the selected UI element is tagged SetObjectInfo,
                // isClickObject is cleared, so the selection upkeep below ignores the click on
                // that panel.
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    GameObject a= EventSystem.current.currentSelectedGameObject;
                    if (a!=null && a.tag=="SetObjectInfo")
                    {
                        LocalData.isClickObject = false;
                    }
                }
                // Inside a space, a second ray tests only layer 17, which the first ray excluded.
                // A hit tagged YoutubeVideo opens that object's url.
                if (mirrorPlayer!=null)
                {
                    if (mirrorPlayer.isEnterSpace)
                    {
                        Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
                        LayerMask layer4 = 1 << 17;
                        RaycastHit hitE4;
                        if (Physics.Raycast(ray2, out hitE4, Mathf.Infinity, layer4))
                        {
                            if (hitE4.collider.tag == "YoutubeVideo")
                            {
                                ObjectCtrl objectCtrl= hitE4.collider.GetComponent<ObjectCtrl>();
                                Debugger.Log("objectCtrl.url=============="+objectCtrl.url);
                                Application.OpenURL(objectCtrl.url);
                            }
                        }
                    }
                }
            }
            
            if (mouseUp)
            {
                // Restarted on every mouse-up, so in a burst of quick clicks only the last release
                // is judged after the 0.2 s delay.
                StopCoroutine("IEDelayJudgeWhetherClickObject");
                StartCoroutine("IEDelayJudgeWhetherClickObject");
            }

            // Keeps currSelectedObj in step with the runtime selection on every step.
            // isClickObject drops to false as soon as the selection is empty or the selected
            // object becomes inactive.
            if (LocalData.isClickObject && RuntimeSceneComponent.Ins != null)
            {
                if (((RuntimeSelectionComponent)RuntimeSceneComponent.Ins).Selection.activeTransform != null)
                {
                    LocalData.currSelectedObj = ((RuntimeSelectionComponent)RuntimeSceneComponent.Ins).Selection.activeTransform.gameObject;
                    if (!LocalData.currSelectedObj.activeSelf)
                    {
                        LocalData.isClickObject = false;
                    }
                }
                else
                {
                    LocalData.isClickObject = false;
                }
            }
            
        }

        private void DetectLotteryCallBack(ServerLotteryData serverLotteryData)
        {
            // An empty username means no winner; the method returns before any state changes.
            // Otherwise it stores the name, opens the lottery UI and closes the animated tip if
            // one exists.
            string name = serverLotteryData.data.username;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            NetData.winningLotteryPlayerName = name;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILottery,null);
            if (SingletonMono<UIMgr>.Ins.GetUI<UIAnimTip2D>() != null)
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIAnimTip2D);
            }
            Debugger.Log("Detect lottery success!");
        }

        private IEnumerator IEDelayJudgeWhetherClickObject()
        {
            // The 0.2 s delay lets the runtime selection component handle the same mouse-up first,
            // so activeGameObject already reflects the new click when it is read below.
            yield return new WaitForSeconds(0.2f);
            if (RuntimeSceneComponent.Ins!=null)
            {
                // With something selected, the previous selection is first torn down according to
                // its type. The new one is then set up, and it finally becomes lastSelectedObj.
                // With nothing selected, the else branch tears down the current selection and
                // clears all three selection values.
                if (((RuntimeSelectionComponent)RuntimeSceneComponent.Ins).Selection.activeGameObject!=null)
                {
                    LocalData.currSelectedObj = (GameObject)((RuntimeSelectionComponent)RuntimeSceneComponent.Ins).Selection.activeGameObject;
                    Debugger.Log("1LocalData.currSelectedObject.name============="+LocalData.currSelectedObj.name);
                    if (LocalData.lastSelectedObj !=null)
                    {
                        // Clean-up of the previous object runs only when the selection has really
                        // changed. Clicking the same object again skips straight to setting it up
                        // again.
                        if (LocalData.lastSelectedObj!=LocalData.currSelectedObj)
                        {
                            // Moving to a space from an object, art or text item: the object-info
                            // panel is closed. An asset bundle also hides the show/hide-player
                            // button and resets the look-at camera.
                            if (LocalData.currSelectedObj.tag=="Space")
                            {
                                if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null ||
                                    LocalData.lastSelectedObj.GetComponent<ArtCtrl>()!=null)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                        }
                                    }
                                    if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        ObjectCtrl objectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();
                                        if (objectCtrl.objectType==ObjectType.AssetBundle)
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                        }

                                        ObjectType objectType = objectCtrl.objectType;
                                        if (objectType==ObjectType.Text)
                                        {
                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                                {
                                                    SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                                }
                                            }
                                        }
                                    }

                                    if (LocalData.lastSelectedObj.GetComponent<ArtCtrl>()!=null)
                                    {
                                        Transform parent = LocalData.lastSelectedObj.transform.parent;
                                        if (parent.GetComponent<ObjectCtrl>()!=null)
                                        {
                                            ObjectType objectType = parent.GetComponent<ObjectCtrl>().objectType;
                                        }
                                    }
                                }

                                // The previous selection was a text item, so its text editing
                                // panel is closed before the space panel takes over.
                                if (LocalData.lastSelectedObj.GetComponent<TextCtrl>()!=null)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                        }
                                    }
                                    Transform parent = LocalData.lastSelectedObj.transform.parent;
                                    if (parent.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        ObjectType objectType = parent.GetComponent<ObjectCtrl>().objectType;
                                    }
                                }
                            }
                            if(LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null||
                               LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                            {
                                // Moving from a space to an object or art item: the space data
                                // panel closes, the player toggle is hidden, the look-at camera
                                // resets, and the space's auto-rotation resumes.
                                if (LocalData.lastSelectedObj.tag=="Space")
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                        }
                                    }
                                    
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                    SpaceTemplate lastSpaceTemplate = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                    // Rotation resumes only for spaces configured with
                                    // isAutoRotate, so a space that never rotated stays still
                                    // after being deselected.
                                    if (lastSpaceTemplate.isAutoRotate)
                                    {
                                        lastSpaceTemplate.isRotate = true;
                                    }
                                }
                                if (LocalData.lastSelectedObj.GetComponent<TextCtrl>()!=null)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                        }
                                    }
                                    Transform parent = LocalData.lastSelectedObj.transform.parent;
                                    if (parent.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        ObjectType objectType = parent.GetComponent<ObjectCtrl>().objectType;
                                    }
                                }
                                
                                // The previous item was a text-type ObjectCtrl, so its text panel
                                // is closed as well.
                                if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                {
                                    if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>().objectType==ObjectType.Text)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                        {
                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                            {
                                                SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                            }
                                        }
                                    }
                                    
                                }
                            }

                            // Moving to a text item: it closes whichever panel belonged to the
                            // previous selection, whether that was a space panel or an object-info
                            // panel, using the same steps as the branches above.
                            if (LocalData.currSelectedObj.GetComponent<TextCtrl>()!=null)
                            {
                                if (LocalData.lastSelectedObj.tag=="Space")
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                        }
                                    }
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                    SpaceTemplate lastSpaceTemplate = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                    if (lastSpaceTemplate.isAutoRotate)
                                    {
                                        lastSpaceTemplate.isRotate = true;
                                    }
                                }
                                else if(LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null ||
                                        LocalData.lastSelectedObj.GetComponent<ArtCtrl>()!=null)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                        }
                                    }
                                    if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        ObjectCtrl objectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();
                                        if (objectCtrl.objectType==ObjectType.AssetBundle)
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                        }

                                        ObjectType objectType = objectCtrl.objectType;
                                    }

                                    if (LocalData.lastSelectedObj.GetComponent<ArtCtrl>()!=null)
                                    {
                                        Transform parent = LocalData.lastSelectedObj.transform.parent;
                                        if (parent.GetComponent<ObjectCtrl>()!=null)
                                        {
                                            ObjectType objectType = parent.GetComponent<ObjectCtrl>().objectType;
                                        }
                                    }
                                }
                              
                            }
                            // Same clean-up for a newly selected ObjectCtrl whose type is Text,
                            // because it is edited through the text panel rather than the
                            // object-info panel.
                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null && LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType==ObjectType.Text)
                            {
                                if (LocalData.lastSelectedObj.tag=="Space")
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                        }
                                    }
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                    SpaceTemplate lastSpaceTemplate = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                    if (lastSpaceTemplate.isAutoRotate)
                                    {
                                        lastSpaceTemplate.isRotate = true;
                                    }
                                }
                                else if(LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null ||
                                        LocalData.lastSelectedObj.GetComponent<ArtCtrl>()!=null)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                        }
                                    }
                                    if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        ObjectCtrl objectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();
                                        if (objectCtrl.objectType==ObjectType.AssetBundle)
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                        }

                                        ObjectType objectType = objectCtrl.objectType;
                                    }

                                    if (LocalData.lastSelectedObj.GetComponent<ArtCtrl>()!=null)
                                    {
                                        Transform parent = LocalData.lastSelectedObj.transform.parent;
                                        if (parent.GetComponent<ObjectCtrl>()!=null)
                                        {
                                            ObjectType objectType = parent.GetComponent<ObjectCtrl>().objectType;
                                        }
                                    }
                                }
                                
                            }
                            
                            // Whatever the new selection is, the previous object gets its idle
                            // state back: auto-rotation restarts and photo-booth text helpers are
                            // hidden.
                            if (LocalData.lastSelectedObj.tag=="Space")
                            {
                                SpaceTemplate lastSpaceTemplate = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                if (lastSpaceTemplate.isAutoRotate)
                                {
                                    lastSpaceTemplate.isRotate = true;
                                }
                            }


                            if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>()!=null)
                            {
                                ObjectCtrl objectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();
                                // A photo booth resumes rotation only when isAutoRotate is set,
                                // and its added-text objects are always hidden when it is
                                // deselected.
                                if (objectCtrl.objectType==ObjectType.PhotoBooth)
                                {
                                    if (objectCtrl.isAutoRotate)
                                    {
                                        objectCtrl.isRotate = true;
                                    }
                                    objectCtrl.ShowOrHideAddTextObjs(false);
                                }
                            }
                            if (LocalData.lastSelectedObj.GetComponent<ArtCtrl>()!=null)
                            {
                                ArtCtrl artCtrl = LocalData.lastSelectedObj.GetComponent<ArtCtrl>();
                                if (artCtrl.artType==ArtType.PhotoBooth)
                                {
                                    // A photo-booth ArtCtrl is expected to sit under a parent that
                                    // carries ObjectCtrl; that parent's rotation and text helpers
                                    // are restored, and the art piece's own transform is reset.
                                    ObjectCtrl parObjectCtrl = LocalData.lastSelectedObj.transform.parent.GetComponent<ObjectCtrl>();
                                    if (parObjectCtrl.isAutoRotate)
                                    {
                                        parObjectCtrl.isRotate = true;
                                    }
                                    parObjectCtrl.ShowOrHideAddTextObjs(false);
                                    artCtrl.ResetPos_Euler_Scale();
                                }
                            }

                            if (LocalData.lastSelectedObj.GetComponent<TextCtrl>()!=null)
                            {
                                TextCtrl textCtrl = LocalData.lastSelectedObj.GetComponent<TextCtrl>();
                                // Text children reset their own transform only when the parent has
                                // an ObjectCtrl; a text item without one is left as it is.
                                if (textCtrl.artType==ArtType.Text)
                                {
                                    Transform parent = LocalData.lastSelectedObj.transform.parent;
                                    ObjectCtrl parObjectCtrl=null;
                                    if (parent.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        parObjectCtrl = parent.GetComponent<ObjectCtrl>();            
                                        if (parObjectCtrl.isAutoRotate)
                                        {
                                            parObjectCtrl.isRotate = true;
                                        }
                                        parObjectCtrl.ShowOrHideAddTextObjs(false);
                                        textCtrl.ResetPos_Euler_Scale();
                                    }
                                }
                            }
                        }
                    }
                    // Setup for the new selection runs only when the object is active. An inactive
                    // object is still stored as lastSelectedObj below.
                    if (LocalData.currSelectedObj.activeSelf)
                    {
                        // The object named AIGirl never sets isClickObject and never opens a
                        // panel.
                        if (LocalData.currSelectedObj.name != "AIGirl")
                        {
                            LocalData.isClickObject = true;
                            if (LocalData.currSelectedObj.name == "ZoomVideoMeeting")
                            {
                                // ObjectCtrl gives the type directly. For an ArtCtrl, Enum.Parse
                                // maps the ArtType name onto the ObjectType member with the same
                                // name, and throws ArgumentException if that name has no match.
                                ObjectType objectType = ObjectType.None;
                                if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                {
                                    objectType = LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType;
                                }
                                if(LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                                {
                                    string type= LocalData.currSelectedObj.GetComponent<ArtCtrl>().artType.ToString();
                                    objectType= (ObjectType)Enum.Parse(typeof(ObjectType), type);
                                }
                                
                                // Open-or-update pattern used throughout: if the panel exists and
                                // is hidden it is opened, if it is visible its target is swapped
                                // with UpdateCurrSelectedObj, and if UIMgr has none yet it is
                                // opened.
                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                {
                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                    {
                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                    }  
                                    else
                                    {
                                        SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                    }
                                }
                                else
                                {
                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType,LocalData.currSelectedObj);
                                }
                                
                            }

                            if (LocalData.currSelectedObj.tag == "Space")
                            {
                                // In Edit mode a space stops rotating while selected and opens its
                                // data panel. The player toggle is shown with the player marked
                                // hidden, and the look-at camera control is shown.
                                if (LocalData.currPlayMode == PlayMapsMode.Edit)
                                {
                                    SpaceTemplate spaceTemplate = LocalData.currSelectedObj.GetComponent<SpaceTemplate>();
                                    if (spaceTemplate.isAutoRotate)
                                    {
                                        spaceTemplate.isRotate = false;
                                    }
                                    if(SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>()!=null)
                                    {
                                        if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceGoData,LocalData.currSelectedObj);
                                        }  
                                        else
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().UpdateCurrSelectedObj(LocalData.currSelectedObj);
                                        }
                                    }
                                    else
                                    {
                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceGoData, LocalData.currSelectedObj);
                                    }
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null)
                                    {
                                        if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(true);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isShowPlayer = false;
                                            // Child 1 of the toggle button is scaled to zero, so
                                            // the button starts in its hidden-player look,
                                            // matching isShowPlayer being false.
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.transform.GetChild(1).localScale = Vector3.zero;
                                        }
                                        if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.SetActive(true);
                                            // The look-at camera control is shown at 0.6 scale
                                            // only when it was inactive; an already visible one
                                            // keeps its scale.
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.transform.localScale = Vector3.one*0.6f;
                                        }
                                    }
                                }
                                
                                // In Run mode, selecting a space closes an open data panel and
                                // hides the editing helpers instead of showing them.
                                if (LocalData.currPlayMode == PlayMapsMode.Run)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>()!=null)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                            
                                        }
                                    }
                                }
                            }
                            else //other objects
                            {

                                // Non-space objects: photo booths pause and show their text
                                // helpers, and asset bundles show the player toggle and look-at
                                // camera. After that, Edit and Run mode choose the panel.
                                ObjectCtrl objectCtrl=null;
                                ArtCtrl artCtrl=null;
                                if(LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null ||
                                   LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null 
                                  )
                                {
                                    if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                                        
                                        if (objectCtrl.objectType==ObjectType.PhotoBooth)
                                        {
                                            if (objectCtrl.isAutoRotate)
                                            {
                                                objectCtrl.isRotate = false;
                                            }
                                            objectCtrl.ShowOrHideAddTextObjs(true);
                                        }

                                        // Asset bundles get the same player toggle and look-at
                                        // camera control as spaces, set up only when they are not
                                        // already visible.
                                        if (objectCtrl.objectType==ObjectType.AssetBundle)
                                        {
                                            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null)
                                            {
                                                if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.activeSelf)
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(true);
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isShowPlayer = false;
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.transform.GetChild(1).localScale = Vector3.zero;
                                                }
                                                if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.activeSelf)
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.SetActive(true);
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.transform.localScale = Vector3.one*0.6f;
                                                }
                                            }
                                        }
                                        
                                    }
                                    
                                    if (LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                                    {
                                        artCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                                        Transform parent = LocalData.currSelectedObj.transform.parent;
                                        if (artCtrl.artType==ArtType.PhotoBooth)
                                        {
                                            objectCtrl = parent.GetComponent<ObjectCtrl>();
                                            if (objectCtrl.isAutoRotate)
                                            {
                                                objectCtrl.isRotate = false;
                                            }
                                            objectCtrl.ShowOrHideAddTextObjs(true);
                                        }
                                        
                                    }

                                    
                                    if (LocalData.currPlayMode == PlayMapsMode.Edit)
                                    {
                                        ObjectType objectType = ObjectType.None;
                                        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                        {
                                            objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                                            objectType = objectCtrl.objectType;
                                            // Edit permission for an ObjectCtrl: the info panel
                                            // opens when userID is empty, matches
                                            // GameStart.CurrentUserId, or isAllowUploadMedia is
                                            // set. In any other case the panel closes, and an
                                            // asset bundle also hides its helpers.
                                            if (string.IsNullOrEmpty(objectCtrl.userID))
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                {
                                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                    }  
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                    }
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType, LocalData.currSelectedObj);
                                                }
                                            }
                                            else if (objectCtrl.userID.Equals(GameStart.CurrentUserId))
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                {
                                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                    }  
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                    }
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType, LocalData.currSelectedObj);
                                                }
                                            }
                                            else if (objectCtrl.isAllowUploadMedia)
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                {
                                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                    }  
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                    }
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType, LocalData.currSelectedObj);
                                                }
                                            }
                                            else
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                {
                                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                                    }
                                                }
                                                if (objectCtrl.objectType==ObjectType.AssetBundle)
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                                }
                                            }
                                        }

                                        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                                        {
                                            // For an art item, the panel type is its ArtType name
                                            // parsed into ObjectType. Permission comes from the
                                            // parent ObjectCtrl when there is one, using the same
                                            // owner rules.
                                            artCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                                            Transform parent = LocalData.currSelectedObj.transform.parent;
                                            string type= artCtrl.artType.ToString();
                                            objectType= (ObjectType)Enum.Parse(typeof(ObjectType), type);
                                            
                                            if (parent.GetComponent<ObjectCtrl>()!=null)
                                            {
                                                objectCtrl = parent.GetComponent<ObjectCtrl>();
                                                if (string.IsNullOrEmpty(objectCtrl.userID))
                                                {
                                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                    {
                                                        if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                        {
                                                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                        }  
                                                        else
                                                        {
                                                            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType, LocalData.currSelectedObj);
                                                    }
                                                }
                                                else if (objectCtrl.userID.Equals(GameStart.CurrentUserId))
                                                {
                                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                    {
                                                        if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                        {
                                                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                        }  
                                                        else
                                                        {
                                                            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType,LocalData.currSelectedObj);
                                                    }
                                                }
                                                else if (objectCtrl.isAllowUploadMedia)
                                                {
                                                    Debugger.Log("objectCtrl.isAllowUploadMedia    objectType======="+objectType);
                                                    Debugger.Log("objectCtrl.isAllowUploadMedia    LocalData.currSelectedObj======="+LocalData.currSelectedObj.name);
                                                    // With upload allowed on the parent, an art item
                                                    // that has a target object is refused when that
                                                    // target's ObjectCtrl names another user. An empty
                                                    // or matching userID opens the panel, and an art
                                                    // item without a target also opens it.
                                                    if (artCtrl.targetObj!=null)
                                                    {
                                                        ObjectCtrl objectCtrl1 = artCtrl.targetObj.GetComponent<ObjectCtrl>();
                                                        if (!string.IsNullOrEmpty(objectCtrl1.userID) && !objectCtrl1.userID.Equals(GameStart.CurrentUserId))
                                                        {
                                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
                                                            {
                                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                                {
                                                                    SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                            {
                                                                if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                                {
                                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                                }  
                                                                else
                                                                {
                                                                    SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType, LocalData.currSelectedObj);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                        {
                                                            if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                            {
                                                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                            }  
                                                            else
                                                            {
                                                                SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType, LocalData.currSelectedObj);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                    {
                                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                        {
                                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An art item without a parent ObjectCtrl always
                                                // opens the panel. A photo booth is shown as
                                                // ObjectType.Art, and any other art type is parsed
                                                // by name.
                                                if (artCtrl.artType==ArtType.PhotoBooth)
                                                {
                                                    objectType = ObjectType.Art;
                                                }
                                                else
                                                {
                                                    type= artCtrl.artType.ToString();
                                                    objectType= (ObjectType)Enum.Parse(typeof(ObjectType), type);
                                                }
                                                
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                                {
                                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo,objectType,LocalData.currSelectedObj);
                                                    }  
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objectType,LocalData.currSelectedObj);
                                                    }
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objectType, LocalData.currSelectedObj);
                                                }
                                            }
                                        }
                                    }

                                    // In Run mode, objects and art never get the info panel: it is
                                    // closed, and an asset bundle's player toggle and camera are
                                    // reset.
                                    if (LocalData.currPlayMode == PlayMapsMode.Run)
                                    {
                                        if(LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null ||
                                           LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null
                                        )
                                        {
                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                {
                                                    SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                                }
                                            }

                                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null)
                                            {
                                                objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                                                if (objectCtrl.objectType==ObjectType.AssetBundle)
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                                }
                                            }

                                            if (LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                                            {
                                                Transform parent = LocalData.currSelectedObj.transform.parent;
                                                if (parent.GetComponent<ObjectCtrl>()!=null)
                                                {
                                                    objectCtrl = parent.GetComponent<ObjectCtrl>();
                                                   ObjectType objectType = objectCtrl.objectType;
                                                }
                                            }
                                        }
                                    }
                                   
                                }

                                // Text items pause the parent's rotation and show its text
                                // helpers. In Edit mode, the text panel opens with the title
                                // "Brand Name" and the stored text, but only for an unowned parent
                                // or one owned by the current user.
                                if (LocalData.currSelectedObj.GetComponent<TextCtrl>()!=null)
                                {
                                    TextCtrl textCtrl = LocalData.currSelectedObj.GetComponent<TextCtrl>();
                                    Transform parent = LocalData.currSelectedObj.transform.parent;
                                    if (parent.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        objectCtrl = parent.GetComponent<ObjectCtrl>();            
                                        if (objectCtrl.isAutoRotate)
                                        {
                                            objectCtrl.isRotate = false;
                                        }
                                        objectCtrl.ShowOrHideAddTextObjs(true);
                                    }
                                        
                                    // Unlike objects, text items have no isAllowUploadMedia
                                    // exception: a parent owned by another user always closes the
                                    // text panel.
                                    if (LocalData.currPlayMode == PlayMapsMode.Edit)
                                    {
                                        if (parent.GetComponent<ObjectCtrl>()!=null)
                                        {
                                            objectCtrl = parent.GetComponent<ObjectCtrl>();
                                            if (string.IsNullOrEmpty(objectCtrl.userID))
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                                {
                                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name",textCtrl.describe,LocalData.currSelectedObj);
                                                    }
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Brand Name",textCtrl.describe,LocalData.currSelectedObj);
                                                    }    
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name",textCtrl.describe,LocalData.currSelectedObj);
                                                }
                                            }
                                            else if (objectCtrl.userID.Equals(GameStart.CurrentUserId))
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                                {
                                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name",textCtrl.describe,LocalData.currSelectedObj);
                                                    }
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Brand Name",textCtrl.describe,LocalData.currSelectedObj);
                                                    }    
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name",textCtrl.describe,LocalData.currSelectedObj);
                                                }
                                            }
                                            else
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                                {
                                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                                    }
                                                }

                                                parent = LocalData.currSelectedObj.transform.parent;
                                                if (parent.GetComponent<ObjectCtrl>()!=null)
                                                {
                                                    objectCtrl = parent.GetComponent<ObjectCtrl>();
                                                }
                                            }
                                        }
                                    }

                                    if (LocalData.currPlayMode == PlayMapsMode.Run)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                        {
                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                            {
                                                SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                            }
                                        }
                                        parent = LocalData.currSelectedObj.transform.parent;
                                        if (parent.GetComponent<ObjectCtrl>()!=null)
                                        {
                                            objectCtrl = parent.GetComponent<ObjectCtrl>();
                                        }
                                    }
                                    
                                }
                            }

                        }
                    }
                    // The new selection becomes lastSelectedObj even when it is inactive or named
                    // AIGirl, so the next click compares against it.
                    LocalData.lastSelectedObj = LocalData.currSelectedObj;
                }
                else
                {
                    // Nothing is selected any more: the panels of the current object close and its
                    // idle state is restored. Then both selection slots and isClickObject are
                    // cleared, so the next click starts fresh.
                    if (LocalData.currSelectedObj!=null)
                    {
                        if (LocalData.currSelectedObj.tag=="Space")
                        {
                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>()!=null)
                            {
                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                                {
                                    SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                }
                            }
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                            // A deselected space resumes rotation only when configured with
                            // isAutoRotate, as in the change-of-selection path.
                            SpaceTemplate spaceTemplate = LocalData.currSelectedObj.GetComponent<SpaceTemplate>();
                            if (spaceTemplate.isAutoRotate)
                            {
                                spaceTemplate.isRotate = true;
                            }
                        }
                        else
                        {
                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null ||
                                LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                            {
                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                    }
                                }
                                if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null &&
                                    LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType == ObjectType.AssetBundle)
                                {
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                }

                                if (LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                                {
                                    Transform parent = LocalData.currSelectedObj.transform.parent;
                                    if (parent.GetComponent<ObjectCtrl>()!=null)
                                    {
                                        ObjectType objectType = parent.GetComponent<ObjectCtrl>().objectType;
                                    }
                                }
                            }
                            if (LocalData.currSelectedObj.GetComponent<TextCtrl>()!=null)
                            {
                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>()!=null)
                                {
                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                    }
                                }
                                Transform parent = LocalData.currSelectedObj.transform.parent;
                                if (parent.GetComponent<ObjectCtrl>()!=null)
                                {
                                    ObjectType objectType = parent.GetComponent<ObjectCtrl>().objectType;
                                }
                            }
                        }


                        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>()!=null)
                        {
                            ObjectCtrl objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                            if (objectCtrl.objectType==ObjectType.PhotoBooth)
                            {
                                if (objectCtrl.isAutoRotate)
                                {
                                    objectCtrl.isRotate = true;
                                }
                                objectCtrl.ShowOrHideAddTextObjs(false);
                            }
                        }
                        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
                        {
                            ArtCtrl artCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                            if (artCtrl.artType==ArtType.PhotoBooth)
                            {
                                // As above, a photo-booth ArtCtrl is expected to have an
                                // ObjectCtrl on its parent.
                                ObjectCtrl parObjectCtrl = LocalData.currSelectedObj.transform.parent.GetComponent<ObjectCtrl>();
                                if (parObjectCtrl.isAutoRotate)
                                {
                                    parObjectCtrl.isRotate = true;
                                }
                                parObjectCtrl.ShowOrHideAddTextObjs(false);
                            }
                        }
                        if (LocalData.currSelectedObj.GetComponent<TextCtrl>()!=null)
                        {
                            TextCtrl textCtrl = LocalData.currSelectedObj.GetComponent<TextCtrl>();
                            if (textCtrl.artType==ArtType.Text)
                            {
                                Transform parent = LocalData.currSelectedObj.transform.parent;
                                ObjectCtrl parObjectCtrl=null;
                                if (parent.GetComponent<ObjectCtrl>()!=null)
                                {
                                    parObjectCtrl = parent.GetComponent<ObjectCtrl>();            
                                    if (parObjectCtrl.isAutoRotate)
                                    {
                                        parObjectCtrl.isRotate = true;
                                    }
                                    parObjectCtrl.ShowOrHideAddTextObjs(false);
                                }
                            }
                        }
                    }
                    // Clearing lastSelectedObj as well means the next selection skips the clean-up
                    // branch entirely.
                    LocalData.isClickObject = false;
                    LocalData.currSelectedObj = null;
                    LocalData.lastSelectedObj = null;
                    
                }
            }
        }

        private void GetAllSpaceDataCallBack(NewServerSpacesData newServerSpacesData)
        {
        }
        
        private void DeleteSpaceDataCallBack()
        {
        }
        private void GetSpaceFilesDataCallBack(SpaceFiles spaceFiles)
        {
            // Logs the file count and downloads every listed file with thumbnails requested.
            Debugger.Log("Get space file success");
            Debugger.Log("Count"+spaceFiles.data.Count);
            DownloadSpaceFiles(spaceFiles,true);
        }
        /// <summary>
        /// Download Space Files
        /// </summary>
        /// <param name="spaceFiles"></param>
        /// <param name="isDownloadThumbnailFile"></param>
        public void DownloadSpaceFiles(SpaceFiles spaceFiles,bool isDownloadThumbnailFile)
        {
            // An empty list returns without any request. Each entry is mapped from its fileType
            // string: "Picture" and "Video" get their own FileType, and any other value is still
            // downloaded as FileType.None.
            if (spaceFiles.data.Count > 0)
            {
                List<FileData> tmpList = spaceFiles.data;
                for (int i = 0; i < tmpList.Count; i++)
                { 
                    FileType tmpFileType = FileType.None;
                    switch (tmpList[i].fileType)
                    {
                        case "Picture":
                            tmpFileType = FileType.Picture;
                            break;
                        case "Video":
                            tmpFileType = FileType.Video;
                            break;
                    }
                    
                    // Every file passes the same thumbnail callback, and the request itself is
                    // handed to ToolMgr with the file's id.
                    ToolMgr.Ins.DownloadSpaceFile(tmpFileType,tmpList[i],tmpList[i].id,isDownloadThumbnailFile,DownloadSpaceThumbnailCallBack);
                }
            }
        }

        private void DownloadSpaceThumbnailCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
        {
            // Each thumbnail that arrives creates a new scene object with a SpriteRenderer;
            // nothing here parents, positions or removes it.
            GameObject go = new GameObject("123");
            SpriteRenderer sr= go.AddComponent<SpriteRenderer>();
            // The 100 by 100 size is only a starting point: Texture2D.LoadImage resizes the
            // texture to the decoded image, so the sprite rectangle below covers the full image,
            // with its pivot at the centre.
            Texture2D texture2D= new Texture2D(100,100);
            texture2D.LoadImage(bytes);
            Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            sr.sprite = sprite;
        }

        /// <summary>
        /// Runs after Update on each rendered frame. It latches clicks for FixedUpdate and, once
        /// the player has finished loading, drives the 3 s coordinate report and the 15 s address
        /// step.
        /// </summary>
        private void LateUpdate()
        {
            // Latching here, not reading Input in FixedUpdate, is what keeps single-frame button
            // events from being missed between physics steps.
            if (Input.GetMouseButtonDown(0))
            {
                isMouseDownPending = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                isMouseUpPending = true;
            }
            
            if (player!=null)
            {
                // Both timers advance only while the player is not loading and _isInitialized is
                // true; time spent loading is not added.
                if (!player.GetComponent<MirrorPlayer>().isLoading)
                {
                    try
                    {
                        if (_isInitialized)
                        {
                            // The coordinate is reset to zero every frame and set only when the 3
                            // s timer fires. The address step therefore receives a real position
                            // only when both timers fire in the same frame, and zero otherwise.
                            var centerLatLong = Vector2d.zero;

                            var deltaTime = Time.deltaTime;
                            passedTime += deltaTime;
                            if (passedTime >= uptoTime)
                            {
                                Transform tmp_Ccamera = Camera.main.transform;
                                // The text event carries the camera's local position, while the
                                // geographic conversion below uses its world x and z.
                                InfomationEventArgs eventArgs = new InfomationEventArgs("  " + tmp_Ccamera.localPosition.x + ", " + tmp_Ccamera.localPosition.y + ", " + tmp_Ccamera.localPosition.z);
                                OnShowUserLocationXYZ(eventArgs);
                                //Calculate the GEO location.
                                centerLatLong = VectorExtensions.GetGeoPosition(new Vector2(tmp_Ccamera.position.x, tmp_Ccamera.position.z), MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                                // The coordinate message is sent only while the socket is open;
                                // when it is closed, the report for this period is skipped, not
                                // queued.
                                if (networking.IsSocketOpened)
                                {
                                    //1.Player Info
                                    CommandMessage commandMessage = new CommandMessage
                                    {
                                        cmd = PlayerCMD.RequestCoordinate,
                                        id = GameStart.CurrentUserId,
                                        val = centerLatLong.x + "," + centerLatLong.y
                                    };

                                    // The message is JsonUtility-serialised with the command, the
                                    // current user id, and the two coordinate parts joined by a
                                    // comma.
                                    string msg = JsonUtility.ToJson(commandMessage);
                                    networking.SendMsg(msg);
                                }

                                // Subtracting the period, instead of zeroing it, keeps any
                                // overshoot: a timer at 3.02 s continues from 0.02 s, so reports
                                // stay on a 3 s cadence.
                                passedTime -= uptoTime;
                            }
                            
                            var deltaTimeAddr = Time.deltaTime;
                            passedTimeAddr += deltaTimeAddr;
                            if (passedTimeAddr>=uptoTimeAddr)
                            {
                                // Every 15 s the address step runs with the coordinate from this
                                // frame; the overshoot is kept in the same way as for the 3 s
                                // timer.
                                HandleUserInput(centerLatLong);
                                passedTimeAddr -= uptoTimeAddr;
                            }
                        }
                    }
                    catch (Exception e)
                    {                
                    
                    }
                }
            }
            
        }

        public event EventHandler<InfomationEventArgs> ShowUserLocationXYZ;
        /// <summary>
        /// Raises ShowUserLocationXYZ only when a handler is attached; Awake attaches
        /// ShowUserLocationInfo_CustomBuildingLoad.
        /// </summary>
        public void OnShowUserLocationXYZ(InfomationEventArgs infoArgs)
        {
            // If there is any methods hooked onto this event (eg. InfomationDelegate)
            if (ShowUserLocationXYZ != null)
            {
                // Hand over the infomation(message) that we want to pass.
                ShowUserLocationXYZ(this, infoArgs);
            }
        }

        private void DownloadSpacePictFileCallBack(FileType fileType, string id, byte[] bytes)
        {
        }
        /// <summary>
        /// The _hasResponse flag.
        /// </summary>
        private bool _hasResponse = false;
        
        /// <summary>
        /// Handle the map when user click it.
        /// </summary>
        /// <param name="searchLatlng"></param>
        private void HandleUserInput(Vector2d searchLatlng)
        {
            // Clears the response flag, so HasResponse reads false until HandleGeocoderResponse
            // runs again.
            _hasResponse = false;
        }
        /// <summary>
        /// Set the current location.
        /// </summary>
        /// <param name="res"></param>
        private void HandleGeocoderResponse(ReverseGeocodeResponse res)
        {
            // The response is stored and the flag set before the event is raised, so handlers of
            // OnGeocoderResponse can already read Response and HasResponse.
            _hasResponse = true;
            Response = res;
            if (OnGeocoderResponse != null)
            {
                OnGeocoderResponse(this, EventArgs.Empty);
            }
        }

        private void SearchLocation_OnGeocoderResponse(object sender, EventArgs e)
        {
            // Relies on player having been set by FixedUpdate, and does nothing while that player
            // is loading.
            if (!player.GetComponent<MirrorPlayer>().isLoading)
            {
                var json = JsonConvert.SerializeObject(Response, Formatting.Indented, JsonConverters.Converters);
                
                var jsonReader = new JsonTextReader(new System.IO.StringReader(json));
                bool foundPlaceName = false;
                // The response is serialised to indented JSON and read token by token. When a
                // token's value contains "place_name", the next token's value is logged and the
                // loop stops. For example, "place_name": "Athens" logs Athens.
                while (jsonReader.Read())
                {
                    if (foundPlaceName)
                    {
                        Debugger.Log(jsonReader.Value.ToString());
                        break;
                    }
                    if (null != jsonReader.Value && jsonReader.Value.ToString().Contains("place_name"))
                    {
                        foundPlaceName = true;
                    }
                }   
            }
        }

        public IEnumerator IEReControlPlayer()
        {
            // The first second passes before anything else, so FixedUpdate's frozen, zero-scale
            // placement has settled under the camera.
            yield return new WaitForSeconds(1);
            // While searching for the NPC outside a ground hunt, a waiting tip appears, but only
            // for the five listed addresses; the same list decides at the end whether the NPC is
            // loaded.
            if (LocalData.isLookForNPC_WiseMan && !LocalData.isStartGroundTreasHunt)
            {
                if (LocalData.currLocationAddress=="Athens Greece" ||
                    LocalData.currLocationAddress=="New York America" ||
                    LocalData.currLocationAddress=="Beijing China" ||
                    LocalData.currLocationAddress=="Cape Town South Africa" ||
                    LocalData.currLocationAddress=="Dubai United Arab Emirates")
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D,"Locating NPC, please wait.");    
                }
            }

            if (LocalData.isStartGroundTreasHunt)
            {
                // During a ground treasure hunt, the no-fly-mode UI opens only when the NPC search
                // is off and the local address matches NetData.currNetAddress.
                if (!LocalData.isLookForNPC_WiseMan && LocalData.currLocationAddress==NetData.currNetAddress)
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UINoUseFlyMode, null);
                }
            }
            Camera.main.transform.eulerAngles=Vector3.zero;
            
            // When a teleport target marker is active, the player ends up 2 units below the
            // camera, facing the marker, with the camera also turned toward it.
            if (PlayerCoordinates.Ins.transmitTargetPointObj.activeSelf)
            {
                player.transform.position=Vector3.zero;
                // The fortune-wheel flag is consumed here: read once and set back to false, so
                // only this arrival uses the 1-point circle instead of the 150-radius, 72-point
                // circle.
                bool tmpIsEnterFortuneWheelSpace = ConstDef.IsEnterFortuneWheelSpace;
                if (tmpIsEnterFortuneWheelSpace)
                {
                    Debugger.Log(" isEnterFortuneWheelSpace ="+tmpIsEnterFortuneWheelSpace);
                    ConstDef.IsEnterFortuneWheelSpace = false;
                    List<Vector3> patrolPoints= ToolMgr.Ins.SetFullCirclePointsPos(player, 1,1);
                    player.position = patrolPoints[Random.Range(0,patrolPoints.Count)] + Vector3.up * 20;    
                }
                else
                {
                    List<Vector3> patrolPoints= ToolMgr.Ins.SetFullCirclePointsPos(player, 150,72);
                    player.position = patrolPoints[Random.Range(0,patrolPoints.Count)] + Vector3.up * 20;
                }
                
                player.position = Camera.main.transform.position-Vector3.up*2; 
                Camera.main.transform.LookAt(PlayerCoordinates.Ins.transmitTargetPointObj.transform.position);
                player.LookAt(PlayerCoordinates.Ins.transmitTargetPointObj.transform.position);
                // The drone controller's current and wanted yaw are set to the new facing;
                // otherwise the controller would turn the player back to its old heading.
                player.GetComponent<DroneMovement>().currentYRotation = player.localEulerAngles.y;
                player.GetComponent<DroneMovement>().wantedYRotation = player.localEulerAngles.y;
            }
            else
            {
                // Without a target, the camera takes the player's rotation instead.
                Camera.main.transform.eulerAngles=player.transform.eulerAngles;
            }
            // Pitch and roll are dropped from both camera and player, keeping only yaw, so the
            // drone starts level.
            Camera.main.transform.eulerAngles=new Vector3(0,Camera.main.transform.localEulerAngles.y,0);
            player.localEulerAngles = new Vector3(0,player.localEulerAngles.y,0);
            // Restores the unit scale that FixedUpdate set to zero while the player was being
            // placed.
            player.localScale = Vector3.one;
            
            Debugger.Log("<color=red>=============IEReControlPlayer11111111111111============</color>");
            DroneMovement playerFlyMovement = player.GetComponent<DroneMovement>();
            DroneCamera currentCamScript =Camera.main.GetComponent<DroneCamera>();
            Rigidbody playerRigi= player.GetComponent<Rigidbody>();
            // The tween target is 4 units along the player's forward axis from its current spot.
            Vector3 targetPos = player.position+player.forward*4;
            
            // Control is detached and physics frozen during the tween, so the drone script and
            // gravity cannot fight the movement.
            currentCamScript.ourDrone = null;
            currentCamScript.pickedMyDrone = false;
            playerFlyMovement.enabled = false;
            playerRigi.isKinematic = true;
            // Moves the player over 1 s, then turns the camera over 1 s toward a point 2 units
            // above the PlayerFly child, so that child must exist under the player. Each
            // completion callback snaps to the exact end values in case the tween stopped short.
            player.DOMove(targetPos, 1).OnComplete(()=>
            {
                player.position = targetPos;
                Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position+Vector3.up*2, 1).OnComplete(()=>
                {
                    player.position = targetPos;
                    Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position+Vector3.up*2);
                    // Tilt and scroll values are zeroed before control returns, so the drone does
                    // not resume with leftover motion from before the teleport.
                    playerFlyMovement.tiltAmountSideways = 0;
                    playerFlyMovement.tiltVelocitySideways = 0;
                    playerFlyMovement.tiltAmountForward = 0;
                    playerFlyMovement.tiltVelocityForward = 0;
                    currentCamScript.zScrollValue = 0;
                    currentCamScript.yScrollValue = 0;
                    // Gravity and dynamics come back with mass 10, and the drone is handed back to
                    // the camera. The control, interaction and state-switch flags are then raised
                    // together.
                    playerRigi.useGravity = true;
                    playerRigi.isKinematic = false;
                    playerRigi.mass = 10;
                    currentCamScript.ourDrone = player.gameObject;
                    currentCamScript.pickedMyDrone = true;
                    playerFlyMovement.enabled = true;
                    PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    LocalData.isCanSwitchPlayerState = true;

                    // The play-game UI opens only for online battles, once control has returned.
                    if (BattleMgr.Ins.gameBattleType == GameBattleType.Online)
                    {
                        BattleMgr.Ins.OpenPlayGameUI();
                    }
                });
            });
            // These waits run alongside the tweens. The move ends around this first wait, and the
            // camera turn around the next, so the network commands below may go out before the
            // camera turn ends.
            yield return new WaitForSeconds(1);
            LocalData.isCanUpdateAroundSpaces_Objs = true;
            if (player!=null)
            {
                if (player.GetComponent<MirrorPlayer>()!=null)
                {
                    
                    // Sends the same interaction, control and state-switch values to the network
                    // through commands, and restarts the 50-meter detection timer.
                    MirrorPlayer mirrorPlayer=player.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                    mirrorPlayer.ResetDetect50MetersTime();
                    Debugger.Log("mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);");
                }
            }
            yield return new WaitForSeconds(1);
            // Restores the state saved in PlayerPrefs, once per scene as armed in Awake. The
            // default "Fly" matches none of the names below, so without a saved value no switch
            // happens, yet the flag is still cleared.
            if (LocalData.isAutoSwitchPlayerState)
            {
                string state = PlayerPrefs.GetString(LocalData.currPlayerStatePre, "Fly");
                Debugger.Log("PlayerPrefs  currPlayerState========"+state);
                // Vehicle modes reuse the vehicle names held by PlayerVehicleController, so the
                // same helicopter, car or jet model comes back.
                PlayerVehicleController playerVehicleController =player.GetComponent<PlayerVehicleController>();
                if (state=="PlayerFly")
                {
                    mirrorPlayer.SwitchToFlyMode();
                }
                if (state=="PlayerRun")
                {
                    mirrorPlayer.SwitchToWalkMode();
                }
                if (state=="SuperheroFly")
                {
                    mirrorPlayer.SwitchToSuperheroFlyMode();
                }
                if (state=="DriveDragon")
                {
                    mirrorPlayer.SwitchToDriveDragon();
                }
                if (state=="DriveHelicopter")
                {
                    mirrorPlayer.SwitchToDriveHelicopter(playerVehicleController.currHelicopterName);
                }
                if (state=="DriveCar")
                {
                    mirrorPlayer.SwitchToDriveCar(playerVehicleController.currCarName);
                }
                if (state=="DriveWarjet")
                {
                    mirrorPlayer.SwitchToDriveWarjet(playerVehicleController.currAirplaneName);
                }
                LocalData.isAutoSwitchPlayerState = false;
            }
            yield return new WaitForSeconds(1);
            
            if (player!=null)
            {
                if (player.GetComponent<MirrorPlayer>()!=null)
                {
                    // The loading phase ends here: the treasure box reference is cleared and the
                    // loading screen closed. Input fields become active, and position detection
                    // starts both locally and on the network.
                    NetData.serverTreasureBoxObj = null;
                    SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                    SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                    Component localPlayer = PlayerRolesMaster.Ins.localPlayer;
                    LocalData.isLoading = false;
                    LocalData.isStartDetectPlayerPos = true;
                    localPlayer.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
                    localPlayer.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(true);
                }
            }

            yield return new WaitForSeconds(1);
            
            // A pending deep-link space or coordinate is handled only after control and loading
            // have been restored.
            AutoTransferAddress();
            if (LocalData.isLookForNPC_WiseMan)
            {
                if (LocalData.currLocationAddress=="Athens Greece" ||
                    LocalData.currLocationAddress=="New York America" ||
                    LocalData.currLocationAddress=="Beijing China" ||
                    LocalData.currLocationAddress=="Cape Town South Africa" ||
                    LocalData.currLocationAddress=="Dubai United Arab Emirates")
                {
                    TreasureMgr.Ins.LoadOldMan();
                }
            }
        }

        /// <summary>
        /// Handles a pending deep link held in GameStart.CurrentSpaceId; an empty value returns at
        /// once. After the prefix is removed, a six-character rest is treated as a space id and
        /// fetched through ToolMgr, and a comma-separated rest as coordinates.
        /// </summary>
        private void AutoTransferAddress()
        {
            Debugger.Log("GameStart.CurrentSpaceId======== "+GameStart.CurrentSpaceId);
            if (string.IsNullOrEmpty(GameStart.CurrentSpaceId))
            {
                return;
            }
            string messageData = GameStart.CurrentSpaceId;
            // The uppercase prefix marks the PC form, as the inline comment says. Its branch
            // rewrites messageData, and the lowercase check below then runs on the rewritten
            // string.
            if (messageData.Contains("MylandMetaverse:"))//PC
            {
                messageData = messageData.Replace("MylandMetaverse:","");
                Debugger.Log("messageData =======" + messageData);
                Debugger.Log("messageData.Length =======" + messageData.Length);
                // Length wins over content: a six-character rest such as "1.5,20" is sent as a
                // space id, not parsed as coordinates.
                if (messageData.Length == 6)
                {
                    ToolMgr.Ins.GetSpaceData(messageData,GetAutoTransSpaceDataCallBack,GetErrorAutoTransSpaceDataCallBack);
                }
                else if (messageData.Contains(","))
                {
                    string[] lnglat= messageData.Split(',');
                    string height = "";
                    // Only two or three parts are handled; two get a height of "100". With four or
                    // more parts, the height stays empty and double.Parse throws FormatException.
                    if (lnglat.Length == 2)
                    {
                        height = "100";
                    }
                    if (lnglat.Length == 3)
                    {
                        height = lnglat[2];
                    }
                    Debugger.Log("MylandMetaverse：   lnglat[0] =======" + lnglat[0]+"    lnglat[1] =======" + lnglat[1]+"    hei =======" + height);
                    // Parts are written back in swapped order with a default height:
                    // "MylandMetaverse:10.5,20.25" becomes "20.25,10.5,100", and
                    // "MylandMetaverse:10.5,20.25,300" becomes "20.25,10.5,300". double.Parse and
                    // ToString both use the invariant culture, so each part is also normalised, e.g.
                    // "020.50" turns into "20.5".
                    string newPos=double.Parse(lnglat[1], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)+","+double.Parse(lnglat[0], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)+","+double.Parse(height, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    EventMgr.Ins.ExecuteEvent(EventTypes.WebClickAutoTransferAddress,newPos);
                    // CurrentSpaceId is cleared only after the event is sent; in the space-id path
                    // the callbacks clear it instead.
                    GameStart.CurrentSpaceId = "";
                }
            }
            // The lowercase prefix marks the mobile form and follows the same length and comma
            // rules as the PC form.
            if (messageData.Contains("mylandmetaverse:"))//mobile
            {
                Debugger.Log("ToolMgr.Ins.GetSpaceData: "+messageData);
                messageData = messageData.Replace("mylandmetaverse:","");
                Debugger.Log("messageData =======" + messageData);
                Debugger.Log("messageData.Length =======" + messageData.Length);
                if (messageData.Length == 6)
                {
                    ToolMgr.Ins.GetSpaceData(messageData,GetAutoTransSpaceDataCallBack,GetErrorAutoTransSpaceDataCallBack);
                }
                else if (messageData.Contains(","))
                {
                    string[] lnglat= messageData.Split(',');
                    string height = "";
                    Debugger.Log("lnglat.Length =======" + lnglat.Length);
                    if (lnglat.Length == 2)
                    {
                        height = "100";
                    }
                    if (lnglat.Length == 3)
                    {
                        height = lnglat[2];
                    }
                    Debugger.Log("mylandmetaverse：   lnglat[0] =======" + lnglat[0]+"    lnglat[1] =======" + lnglat[1]+"    hei =======" + height);
                    // Builds the same swapped, invariant-culture string as the PC branch, with the
                    // second part first.
                    string newPos=double.Parse(lnglat[1], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)+","+double.Parse(lnglat[0], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)+","+double.Parse(height, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    EventMgr.Ins.ExecuteEvent(EventTypes.WebClickAutoTransferAddress,newPos);
                    GameStart.CurrentSpaceId = "";
                }
            }
        }
        private void GetAutoTransSpaceDataCallBack(NewSpaceData newSpaceData)
        {
            Debugger.Log("newSpaceData.status========"+newSpaceData.status);
            // An empty status logs that the space is not placed and returns, leaving
            // CurrentSpaceId as it is.
            if (string.IsNullOrEmpty(newSpaceData.status))
            {
                Debugger.Log("This Space is not deployed on Earth, please try again");
                return;
            }
            
            Debugger.Log("Search success!");
            // Builds "posY,posX,posZ" in the invariant culture, the same order as the coordinate
            // path: posX "10.5", posY "20.25" and posZ "300" give "20.25,10.5,300".
            string newPos=double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)+","+double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)+","+double.Parse(newSpaceData.posZ, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            EventMgr.Ins.ExecuteEvent(EventTypes.WebClickAutoTransferAddress,newPos);
            GameStart.CurrentSpaceId = "";

        }
        private void GetErrorAutoTransSpaceDataCallBack()
        {
            // A failed lookup only logs and clears the pending id, so the link is not retried.
            Debugger.Log("Space ID is incorrect or not exist.");
            GameStart.CurrentSpaceId = "";
        }

        public void StartCreateTreasBox()
        {
            // Restarting by name means a second request restarts the 5 s wait rather than creating
            // the chests twice.
            StopCoroutine("IEStartCreateTreasBox");
            StartCoroutine("IEStartCreateTreasBox");
        }
        
        IEnumerator IEStartCreateTreasBox()
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Generating treasure chest, please wait.");
            // The tip data is read after the wait, so chest models use whatever
            // NetData.tipTreasureBoxData holds 5 s later.
            yield return new WaitForSeconds(5);
            TreasureMgr.Ins.SetTreaureModelsByTip(NetData.tipTreasureBoxData.data);
        }
        
        /// <summary>
        /// This method is AdjustPlayerPos
        /// </summary>
        void AdjustPlayerPos()
        {
            // Returns without any change when the cached player, its MirrorPlayer, or a loading
            // state blocks it.
            if (player == null)
            {
                return;
            }
            if (mirrorPlayer == null)
            {
                return;
            }

            if (mirrorPlayer.isLoading)
            {
                return;
            }
            // Height is measured from this component's own transform, and the drone components
            // below are also taken from this object.
            Vector3 now_Pos = transform.position;
            RaycastHit hitE;
            LayerMask layer = 1 << 3;
            // Casts straight down from y 10000, testing only layer 3, so the first ground hit
            // below that height sets the reference point.
            Ray ray = new Ray(new Vector3(now_Pos.x, 10000, now_Pos.z), -Vector3.up);
            Debug.DrawRay(new Vector3(now_Pos.x, 10000, now_Pos.z), -Vector3.up * 11000, Color.red);
            if (Physics.Raycast(ray, out hitE, Mathf.Infinity, layer))
            {
                // Ground more than 2 units above the position, or the position more than 500 units
                // above ground, turns position detection on locally and through the network
                // command.
                if ((hitE.point.y - now_Pos.y) > 2 || (now_Pos.y - hitE.point.y) > 500)
                {
                    LocalData.isStartDetectPlayerPos = false;
                    LocalData.isStartDetectPlayerPos = true;
                    mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                }

                // Height is the vertical gap to the ground hit, e.g. a position at y 60 over
                // ground at y 20 gives 40.
                mirrorPlayer.currHeight = transform.position.y - hitE.point.y;
                if (LocalData.currPlayMode == PlayMapsMode.Run)
                {
                    if (((RuntimeSelectionComponent)RuntimeSceneComponent.Ins).Selection.activeTransform==null)
                    {
                        if (mirrorPlayer.currentFlyPlayer.activeSelf && mirrorPlayer.isEnterSpace == false)
                        {
                            // In Run mode with nothing selected, flying outside a space at 50 or
                            // below lifts the object to 51 above the ground hit. With ground at
                            // 20, the new y is 71. Control is detached during the jump and handed
                            // back afterwards.
                            if (mirrorPlayer.currHeight <= 50)
                            {
                                DroneCamera currCam = Camera.main.GetComponent<DroneCamera>();
                                DroneMovement mov = GetComponent<DroneMovement>();
                                Rigidbody rb = GetComponent<Rigidbody>();
                                rb.isKinematic = true;
                                mov.enabled = false;
                                //drone mode
                                currCam.ourDrone = null;
                                currCam.pickedMyDrone = false;
                                transform.position = new Vector3(transform.position.x, (hitE.point.y + 51), transform.position.z);
                                // The camera is moved to the drone camera's positionBehindDrone
                                // offset, behind and above the new position, so it does not lag
                                // behind the jump.
                                Camera.main.transform.position = transform.position + transform.forward * currCam.positionBehindDrone.z + Vector3.up * currCam.positionBehindDrone.y;
                                mov.tiltAmountSideways = 0;
                                mov.tiltVelocitySideways = 0;
                                mov.tiltAmountForward = 0;
                                mov.tiltVelocityForward = 0;
                                currCam.zScrollValue = 0;
                                currCam.yScrollValue = 0;
                                currCam.pickedMyDrone = true;
                                currCam.ourDrone = this.gameObject;
                                mov.enabled = true;
                                rb.isKinematic = false;
                                currCam.enabled = true;
                                rb.isKinematic = false;
                            }
                        }
                    }
                    
                }

                // Heights of 10000 or more are shown as 9999.99 and stored that way.
                if (mirrorPlayer.currHeight >= 10000)
                {
                    mirrorPlayer.currHeight = 9999.99f;
                }
                string heightStr =
                    "<color=cyan>Player height=====" + mirrorPlayer.currHeight.ToString("0.00") + "</color>" + "<color=white> m</color>";
                // The far clip plane grows with height: 40 gives 850 + 400 = 1250, and the cap of
                // 9999.99 gives about 100850.
                Camera.main.farClipPlane = 850 + Math.Abs(mirrorPlayer.currHeight) * 10;
                // The height reading goes to the main UI outside battles and to the play-game UI
                // during one, formatted to two decimals.
                if (!BattleMgr.Ins.isStartBattle)
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null)
                    {
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().UpdatePlayerHeight(mirrorPlayer.currHeight.ToString("0.00"));
                    }
                }
                else
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>()!=null)
                    {
                        SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>().UpdatePlayerHeight(mirrorPlayer.currHeight.ToString("0.00"));
                    }
                }
                
            }
        }

        /// <summary>
        /// Deal with the event that map is initialized.
        /// </summary>
        void _map_OnInitialized()
        {
        }

        void _map_OnTilesStarting(List<UnwrappedTileId> list)
        {
            // Only loads that happen while the player is loading reset the tile counter and record
            // the expected count; the water-tile coroutine restarts on every tile batch.
            if (player.GetComponent<MirrorPlayer>().isLoading)
            {
                currMapTilesNum = 0;
                currRefreshCountdown = 0f;
                maxMapTilesNum = list.Count;
            }
            Debugger.Log("<color=yellow>++++++++++++++++_map_OnTilesStarting++++++++++++++++</color>"+list.Count);
            StopCoroutine("IEResetWaterTile");
            StartCoroutine("IEResetWaterTile");
            
        }

        IEnumerator IEResetWaterTile()
        {
            // Waits 2 s; restarting it on each batch or arrival means only the latest run
            // continues.
            yield return new WaitForSeconds(2);
        }

        /// <summary>
        /// Deal with the event that a map tile finishes to create.
        /// </summary>
        /// <param name="obj">A specified tile type of the map</param>
        void _map_OnTileFinished(UnityTile obj)
        {
            // Finished tiles are counted only while the player is loading, and each one restarts
            // the refresh countdown.
            if (player.GetComponent<MirrorPlayer>().isLoading)
            {
                currMapTilesNum++;
                currRefreshCountdown = 0f;
                Debugger.Log("<color=orange>++++++++++++++++_map_OnTileFinished++++++++++++++++</color>"+currMapTilesNum);
            }
        }
        /// <summary>
        /// Return Map Initilized state.
        /// </summary>
        /// <returns></returns>
        private bool IsMapInited()
        {
            return IsMapInitilized;
        }
        /// <summary>
        /// Deal with the event that map update.
        /// </summary>
        void _map_OnUpdated()
        {
            // Marks that the map has updated and restarts the refresh countdown; FixedUpdate's
            // load stage clears the flag again.
            isOnUpdated = true;
            currRefreshCountdown = 0f;
            Debugger.Log("<color=cyan>++++++++++++++++_map_OnUpdated++++++++++++++++</color>");
        }
        /// <summary>
        /// This method is called when EventProtocol being set to close.
        /// <remarks>Use this method normally to cease the device work</remarks>
        /// </summary>
        protected override void OnDisable()
        {
            // Stops the same network roles that IEStartupGame started, using the same independent
            // flag checks.
            base.OnDisable();
            
            if (LocalData.isHost)
            {
                MyNetworkManager.Ins.StopHost();
            }

            if (LocalData.isServer)
            {
                MyNetworkManager.Ins.StopServer();
            }

            if (LocalData.isClient)
            {
                MyNetworkManager.Ins.StopClient();
            }
        }

    }
    
    
}
