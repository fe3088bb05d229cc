/*
 * Central scene manager on a Mirror NetworkBehaviour, reached through Singleton<GameMgr>.Ins.
 * Awake loads the emoji table and the local answer questions, and Start sends the Login scene to a
 * map scene when running as server or to the login UI otherwise. Each Update first runs the
 * callbacks of finished downloads in loadingFilesDict. In the two map scenes, once the local
 * player and its MirrorPlayer are found and loaded, it switches distant CamViewDetectCube objects
 * off every five seconds and sets LocalData.isCanUpdateAroundSpaces_Objs from how far the player
 * moved in two seconds. It also re-logs in on a timer with the stored credentials, builds player
 * UI screens on every client through a Command and ClientRpc pair, and unloads held AssetBundles
 * on destroy.
 */
using Dorsalin;
using System.Text;
using MS;
using Mirror;
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine.Networking;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Net.Cache;
using UnityEngine.SceneManagement;
using AYellowpaper.SerializedCollections;
using System.Linq;
using UnityEngine.Rendering;
using Cysharp.Threading.Tasks;
using System.Collections;
using MS.FriendList;
using LitJson = BestHTTP.JSON.LitJson;
using UnityEngine.UI;
using CesiumForUnity;
using Unity.Mathematics;

namespace MS 
{
    /// <summary>
    /// Several later steps read fields that Update fills lazily (player, mirrorPlayer), so code
    /// that runs before the map scene has its local player sees them as null and returns early.
    /// </summary>
    public class GameMgr : NetworkBehaviour 
	{
        /// <summary>
        /// Callers reach the manager only through this property, which hands back whatever the
        /// shared Singleton&lt;GameMgr&gt; holder returns instead of a field on this class.
        /// </summary>
        public static GameMgr Ins
        {
            get
            {
                return Singleton<GameMgr>.Ins;
            }
        }

        /// <summary>
        /// Holds only the part of a skin name before the first ';', because SetPlayerSkinName cuts
        /// off the rest before it stores the value.
        /// </summary>
        public string currSkinName;
        //Avatar男女模型的skinName
        [NonSerialized]
        public string[] femaleSkinNames =  {"DefaultAvatar_Female", "AthleticGirl_Female"};
        /// <summary>
        /// NonSerialized keeps Unity from saving this array and the one above with the scene, so
        /// both lists always come from their initializers and never from Inspector edits.
        /// </summary>
        [NonSerialized]
        public string[] maleSkinNames = {"DefaultAvatar_Male", "ManInT-Shirt_Male" };

        /// <summary>
        /// GetPlayerAvatar indexes this dictionary directly by trimmed skin name, so every skin
        /// name it may receive must be a key here or the lookup throws KeyNotFoundException.
        /// </summary>
        public SerializedDictionary<string,Avatar> playerAvatarsDict = new SerializedDictionary<string, Avatar>();//一些玩家Avatar模型的字典
        public SerializedDictionary<string, Sprite> playerIconSpritesDict = new SerializedDictionary<string, Sprite>();//替换Avatar后背图标的字典

        //输出当前玩家视野内的视野有效范围
        public float distance = 10000;
        

        public SerializedDictionary<string, GameObject> threeDLibraryObjsInWorldDict = new SerializedDictionary<string, GameObject>();//3D物品库里创建3D物品至世界中时的物品字典
        public SerializedDictionary<string, GameObject> photoBoothObjsInWorldDict = new SerializedDictionary<string, GameObject>();//照片亭创建3D物品至世界中时的物品字典
        //点击UIChooseMaterial里的Upload按钮就放置到世界啦
        public SerializedDictionary<string, GameObject> objsInWorldDict = new SerializedDictionary<string, GameObject>();//所有AB包和gltf模型放置在世界之后的字典,这个字典里存储所有世界内存储在场景内的物体，包括AB包里的Like和Views
        public SerializedDictionary<string, GameObject> ABObjLikesAndViewsObjsDict = new SerializedDictionary<string, GameObject>();//AB包Like和Views在场景内的物体字典

        /// <summary>
        ///每次位置变化点击，开始检测改变后可视范围内的AROrigin下的地理方块和玩家放置的所有在场景内存在的物体到底是哪些，根据这个检测的结果显示正确的场景内物体在当前可视范围内
        /// </summary>
        public Dictionary<string, SingleObjectInWorld> currAroundObjsDataDict = new Dictionary<string, SingleObjectInWorld>();//当前玩家可视范围内的物体字典
        public Dictionary<string, NewSpaceData> currAroundSpacesDataDict = new Dictionary<string, NewSpaceData>();//当前玩家可视范围内的空间字典
        public List<string> currArounObjsIdList = new List<string>();//当前id列表
        
        /// <summary>
        /// Each entry must carry a CamViewDetectCube component. Update treats this list and the
        /// deployed list the same way and reads targetObj and lonLatPos from every cube.
        /// </summary>
        public List<GameObject> undeployedCamViewDetectCubesList = new List<GameObject>();
        public List<GameObject> deployedCamViewDetectCubesList = new List<GameObject>();

        //记载在ABPIP里的AssetBundleLoadEffect的字典
        public SerializedDictionary<string, List<GameObject>> ABPoints_LoadEfectsDict = new SerializedDictionary<string, List<GameObject>>();

        //每隔maxDetectDistanceTime秒检测AROrigin下子地理块的极限可视范围
        private float maxDetectDistanceTime = 5;
        /// <summary>
        /// Grows by Time.deltaTime each map-scene frame and goes back to 0 once it reaches
        /// maxDetectDistanceTime, so the range check runs about once every 5 seconds.
        /// </summary>
        private float currDetectDistanceTime;

        public List<Sprite> emojiSpritesList = new List<Sprite>();
        /// <summary>
        /// Filled by GetEmojiConfigInfo with the first column of each emoji row (braces removed)
        /// mapped to its second column.
        /// </summary>
        public SerializedDictionary<string, string> emojiConfigDict = new SerializedDictionary<string, string>();

        /// <summary>
        /// Found in Update from PlayerRolesMaster.Ins.localPlayer; until it is set, the map-scene
        /// block and CreatePlayerUIScreen do nothing.
        /// </summary>
        public Transform player;
        /// <summary>
        /// Taken from the MirrorPlayer component on player one frame after player is found. Its
        /// isLoading and isEnterSpace flags gate Update and CreatePlayerUIScreen.
        /// </summary>
        public MirrorPlayer mirrorPlayer;

        public string id;

        //保存添加到场景里的物品ab包的SerializedDictionary字典
        public SerializedDictionary<string, AssetBundle> assetBundlesDict = new SerializedDictionary<string, AssetBundle>();

        ////正在下载的文件的字典
        public SerializedDictionary<string, DownloadFile> loadingFilesDict = new SerializedDictionary<string, DownloadFile>();

        /// <summary>
        /// Read again on every Update, so a scene change is picked up on the next frame without any
        /// event.
        /// </summary>
        private string currSceneName;

        //当前玩家的位置
        public Vector3 currPlayerPos = Vector3.zero;

        //上一个玩家的位置
        public Vector3 lastPlayerPos = Vector3.zero;

        //玩家位置移动的距离
        private float maxPlayerMoveDistance = 5.0f;

        //上一次检测玩家当前位置的时间点
        private float maxDetectMoveTimeInterval = 2;

        //玩家当前位置最大继续移动时间
        private float currDetectMoveTimeInterval;

        //是否是自动登录
        public bool isReLogin = false;

        //检测自动登录流程的时间间隔
        public float maxLoginDetectTime = 10.0f;

        /// <summary>
        /// Counts up only while isReLogin is true and goes back to 0 each time PlayerRelogin is
        /// started.
        /// </summary>
        public float currLoginDetectTime;

        /// <summary>
        /// PlayerRelogin sets this to an error tip for status 2004, 2005 or 2006, to empty on a
        /// parsed success, and to "Player Relogin succeed" once user and session ids are filled.
        /// </summary>
        public string reloginResultInfo = "";

        /// <summary>
        /// Set by PlayerRelogin: false when the request throws or returns one of the error
        /// statuses, true when the response contains status 200 but not 2001.
        /// </summary>
        public bool isLoginSuccess = false;

        /// <summary>
        /// Cuts the name at the first ';' and looks the rest up in playerAvatarsDict, so
        /// "DefaultAvatar_Female;x" finds the "DefaultAvatar_Female" entry. An empty name gives
        /// null; a null name fails at the Contains call before the empty check is reached.
        /// </summary>
        public UnityEngine.Avatar GetPlayerAvatar(string skinName)
        {
            if(skinName.Contains(";"))
                skinName = skinName.Split(";")[0];
            Debugger.Log("GetPlayerAvatar   skinName=======" + skinName);

            UnityEngine.Avatar avatar = null;

            if (!string.IsNullOrEmpty(skinName))
            {
                // Indexer lookup: a trimmed name that is not a key throws here and does not return
                // null.
                avatar = playerAvatarsDict[skinName];
                Debugger.Log("GetPlayerAvatar   skinName=======1111111" + skinName);
              
            }
            else 
            {
                avatar = null;
                Debugger.Log("GetPlayerAvatar   skinName=======3333333" + skinName);
            }
            return avatar;
        }

        /// <summary>
        /// Both tables load before Start and the first Update. The question load runs as a
        /// coroutine, so NetData.serverAnswerQuestList may be filled a few frames later.
        /// </summary>
        private void Awake()
        {
            GetAnswQuestInfo();
            GetEmojiConfigInfo();
        }

        /// <summary>
        /// Does something only in the Login scene; started in any other scene it leaves everything
        /// as it is.
        /// </summary>
        void Start () 
		{
            currSceneName = SceneMgr.Ins.GetCurrSceneName();
            if (currSceneName == "Login")
            {
                // A server build skips the login UI and loads a map scene straight away, and
                // GameStart.isMapbox chooses which of the two map scenes it loads.
                if (LocalData.isServer)
                {
                    if (GameStart.isMapbox)
                    {
                        SceneManager.LoadScene("PlayerMapsMapBox");
                    }
                    else
                    {
                        SceneManager.LoadScene("PlayerMaps");
                    }
                }
                else
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILogin, null);
                }
            }
        }

        /// <summary>
        /// The download queue is drained in every scene. The map-scene logic and the re-login timer
        /// come after it, and the early returns in the map block skip the re-login timer as well.
        /// </summary>
        void Update()
        {
            //检测下载队列
            if (loadingFilesDict.Count > 0)
            {
                try
                {
                    // Iterates a snapshot so that completion callbacks can add or remove
                    // dictionary entries without breaking the enumeration.
                    var currFiles = loadingFilesDict.ToArray();
                    foreach (var fileKvp in currFiles)
                    {
                        var downLoadFile = fileKvp.Value;
                        // Entries not yet in End stay queued for a later frame. An End entry with
                        // no completeCallback is not removed by this loop.
                        if (downLoadFile.state == DownloadFile.StateType.End)
                        {
                            if (downLoadFile.completeCallback != null)
                            {
                                try
                                {
                                    // The finally block below removes the entry even when the
                                    // callback throws. The exception then reaches the outer catch,
                                    // which ends this frame's pass, and the entries still waiting
                                    // are handled on the next frame.
                                    downLoadFile.completeCallback(downLoadFile);
                                }
                                finally
                                {
                                    if (loadingFilesDict.ContainsKey(fileKvp.Key))
                                        loadingFilesDict.Remove(fileKvp.Key);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debugger.LogError("Download complete callback error: " + e);
                }
            }

            currSceneName = SceneMgr.Ins.GetCurrSceneName();
            if (currSceneName == "PlayerMaps"|| currSceneName=="PlayerMapsMapBox")
            {
                //Line之类要用到玩家的移动事件，所以放在Update中
                if (player == null)
                {
                    // Each missing reference costs one frame, because the method returns right
                    // after the assignment and the rest of the block runs only on a later Update.
                    if(PlayerRolesMaster.Ins!=null)
                        player = PlayerRolesMaster.Ins.localPlayer;
                    return;
                }
                if (mirrorPlayer == null)
                {
                    if (player.GetComponent<MirrorPlayer>() != null)
                        mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    return;
                }

                // While the player is loading, the range checks, move detection and re-login timer
                // below all pause, because the method returns here.
                if (mirrorPlayer.isLoading)
                    return;

                currDetectDistanceTime += Time.deltaTime;
                // Both passes below compare each cube's lonLatPos with the main camera's
                // CesiumGlobeAnchor position, using ToolMgr.Ins.GetLonLatDistance against the
                // literal 10000.
                if(currDetectDistanceTime>=maxDetectDistanceTime)
                {
                    //检测场景1.3d库拖动这种方式添加到场景里的投影canvas的可视范围
                    currDetectDistanceTime = 0;
                    if (deployedCamViewDetectCubesList.Count > 0)
                    {
                        for (int i = 0; i < deployedCamViewDetectCubesList.Count; i++)
                        {
                            var camViewDetectCube = deployedCamViewDetectCubesList[i].GetComponent<CamViewDetectCube>();
                            // Cubes without a target object are skipped, so their renderer and
                            // enabled state stay as they were.
                            if (camViewDetectCube.targetObj != null)
                            {
                                var playerPos = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                                if (ToolMgr.Ins.GetLonLatDistance(camViewDetectCube.lonLatPos, playerPos) > 10000)
                                {
                                    if (camViewDetectCube.targetObj != null)
                                    {
                                        // Past the limit the target is hidden and the cube's
                                        // renderer and component are turned off. The near branch
                                        // below turns the cube back on but does not reactivate
                                        // targetObj.
                                        camViewDetectCube.targetObj.SetActive(false);
                                    }
                                    camViewDetectCube.GetComponent<Renderer>().enabled = false;
                                    camViewDetectCube.enabled = false;
                                }
                                else
                                {
                                    deployedCamViewDetectCubesList[i].gameObject.SetActive(true);
                                    camViewDetectCube.GetComponent<Renderer>().enabled = true;
                                    camViewDetectCube.enabled = true;
                                }
                            }
                        }
                    }
                    //场景2.银行类广告这类添加到场景里的投影canvas的可视范围,
                    if (undeployedCamViewDetectCubesList.Count>0)
                    {
                        // Same visibility rule as the deployed pass above, applied to cubes in
                        // undeployedCamViewDetectCubesList.
                        for (int i = 0;i< undeployedCamViewDetectCubesList.Count;i++)
                        {
                            var camViewDetectCube = undeployedCamViewDetectCubesList[i].GetComponent<CamViewDetectCube>();

                            if (camViewDetectCube.targetObj != null)
                            {
                                var playerPos = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                                if (ToolMgr.Ins.GetLonLatDistance(camViewDetectCube.lonLatPos, playerPos) > 10000)
                                {
                                    if (camViewDetectCube.targetObj != null)
                                    {
                                        camViewDetectCube.targetObj.SetActive(false);
                                    }
                                    camViewDetectCube.GetComponent<Renderer>().enabled = false;
                                    camViewDetectCube.enabled = false;
                                }
                                else
                                {
                                    undeployedCamViewDetectCubesList[i].gameObject.SetActive(true);
                                    camViewDetectCube.GetComponent<Renderer>().enabled = true;
                                    camViewDetectCube.enabled = true;
                                }
                            }
                        }
                    }
                }

                //检测玩家当前位置
                currPlayerPos = player.transform.position;
                // Move detection compares the current position with the one sampled at the end of
                // the previous 2-second window, not with the previous frame.
                currDetectMoveTimeInterval += Time.deltaTime;
                if (currDetectMoveTimeInterval >= maxDetectMoveTimeInterval)
                {
                    // A zero lastPlayerPos counts as "no sample yet" and always allows an update.
                    // A player standing exactly at the world origin is treated the same way.
                    if(lastPlayerPos!= Vector3.zero)
                    {
                        float distance = Vector3.Distance(currPlayerPos, lastPlayerPos);
                        // For example, last sample (10,0,0) and current (13,0,4) give a distance
                        // of 5, which meets maxPlayerMoveDistance, so nearby spaces and objects
                        // may be refreshed.
                        if (distance >= maxPlayerMoveDistance)
                        {
                            LocalData.isCanUpdateAroundSpaces_Objs = true;
                        }
                        else
                            LocalData.isCanUpdateAroundSpaces_Objs = false;
                    }
                    else
                    {
                        LocalData.isCanUpdateAroundSpaces_Objs = true;
                    }

                    currDetectMoveTimeInterval = 0;
                    // The current position becomes the reference for the next window, so slow
                    // drift is measured in 2-second steps and does not add up.
                    lastPlayerPos = currPlayerPos;
                }

            }

            // The first re-login happens maxLoginDetectTime (10 s) after isReLogin is set, then
            // again every 10 s. PlayerRelogin awaits its request, so the timer is reset without
            // waiting for it to finish. Nothing here clears isReLogin.
            if (isReLogin)
            {
                currLoginDetectTime += Time.deltaTime;

                if (currLoginDetectTime >= maxLoginDetectTime)
                {
                    PlayerRelogin();
                    currLoginDetectTime = 0;
                }
            }
        }

        /// <summary>
        /// An empty response is ignored. Otherwise it is parsed with BestHTTP's LitJson and four
        /// grade values are copied into GameStart statics, integral stored as a string.
        /// </summary>
        private void GetPersonalGradeCallBack(string personalGradestring)
        {
            if (!string.IsNullOrEmpty(personalGradestring))
            {
                Debugger.Log("personalGradestring：" + personalGradestring);
                PersonalGradeInfo personalGradeInfo = LitJson.JsonMapper.ToObject<PersonalGradeInfo>(personalGradestring);
                GameStart.integral = personalGradeInfo.data.integral.ToString();
                GameStart.exp = personalGradeInfo.data.exp;
                GameStart.grade = personalGradeInfo.data.grade;
                GameStart.propportion = personalGradeInfo.data.propportion;

            }
        }
        private void GetPersonalGradeErrorCallBack(string error)
        {
            Debugger.Log(error);
        }
        /// <summary>
        /// Sends userId, sessionId and the object id as form fields. This is async void, so callers
        /// cannot await it, and every failure is caught and logged inside. Success only logs; no
        /// local dictionary is changed here.
        /// </summary>
        private async void DeleteWorldObj(string id)
        {
            var url = "https://www.game-host.example/api/v1/game/editor/material/deleteInfo";

            Dictionary<string, string> formData = new Dictionary<string, string>
                {
                    { "userId", GameStart.CurrentUserId},
                    { "sessionId", GameStart.SessionId } ,
                    { "id", id },
                   
                };
            try
            {
                // The using block disposes the request after the await, whether or not the send
                // succeeded.
                using (UnityWebRequest request = UnityWebRequest.Post(url, formData))
                {
                    request.certificateHandler = new WebRequestCertHandle();//请求的证书处理
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    // X-App-Auth carries the output of CommonFunction.RSAEncrypt over
                    // NetData.rsaKey and NetData.rsaKeyValue.
                    request.SetRequestHeader("X-App-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                    await request.SendWebRequest().ToUniTask();
                    // A successful transport only means a reply arrived; whether the delete
                    // happened depends on the status string "200" in the parsed body.
                    if (request.result == UnityWebRequest.Result.Success)
                    {
                        Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);
                        var result = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                        if (result.status =="200")
                        {
                            Debugger.Log("被选中的全局物体从服务器删除成功！");
                        }
                        else
                        {
                            Debugger.LogError("被选中的全局物体从服务器删除失败！");
                        }
                    }
                    else
                    {
                        Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " + request.error);
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogError("删除一个全局游戏物体时出错: " + e.Message);
            }
        }

        /// <summary>
        /// Unload(false) frees each bundle's own data but keeps objects already loaded from it in
        /// the scene. The dictionary itself is not cleared.
        /// </summary>
        private void OnDestroy()
        {
            if (assetBundlesDict.Count > 0)
            {
                foreach (var item in assetBundlesDict)
                {
                    item.Value.Unload(false);
                }
            }
        }

        /// <summary>
        /// Deletes the per-user temp folder
        /// ConstDef.DownloadTempFilePath/DownloadRadios/&lt;username&gt; and everything in it. If
        /// the folder does not exist, nothing is done.
        /// </summary>
        private void OnApplicationQuit()
        {
            string zkpackagetemp = ConstDef.DownloadTempFilePath + "/DownloadRadios/" + GameStart.username;
            if (Directory.Exists(zkpackagetemp))
            {
                Directory.Delete(zkpackagetemp, true);
            }
        }

        /// <summary>
        /// Reads the "emoji" TextAsset from Resources, skips row 0 as a header and splits each
        /// other non-empty row on tabs. For example, "{smile}\tabc" stores key "smile" with value
        /// "abc". A duplicate key keeps its first value, and a row with no tab throws at
        /// vString[1].
        /// </summary>
        public void GetEmojiConfigInfo()
        {
            var path = Resources.Load<TextAsset>("emoji");
            string[] str = path.text.Split('\n');
            for (int i = 1; i < str.Length; i++)
            {
                if (!string.IsNullOrEmpty(str[i]))
                {
                    string[] vString = str[i].Split('\t');
                    string key = vString[0];
                    string value = vString[1];

                    if (key.Contains("{")) key = key.Replace("{", "");
                    if (key.Contains("}")) key = key.Replace("}", "");

                    if (!emojiConfigDict.ContainsKey(key))
                    {
                        emojiConfigDict.Add(key, vString[1]);
                    }
                }
            }
        }

        public void StartIEDelayCloseUIOperateWaitHint()
        {
            // The coroutine is started by its string name so that
            // StopIEDelayCloseUIOperateWaitHint can stop it by the same name. Each start runs its
            // own copy.
            StartCoroutine("IEDelayCloseUIOperateWaitHint");
        }
        public void StopIEDelayCloseUIOperateWaitHint()
        {
            StopCoroutine("IEDelayCloseUIOperateWaitHint");
        }

        /// <summary>
        /// Closes UIOperateWaitHint one second after it starts, unless it was stopped first.
        /// </summary>
        IEnumerator IEDelayCloseUIOperateWaitHint()
        {
            yield return new WaitForSeconds(1.0f);
            SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
        }

        /// <summary>
        /// DoAnswerFunction.GetQuestResByLocal runs as a coroutine on this component and passes the
        /// parsed questions to GetAnswQuestInfoCallBack when it finishes.
        /// </summary>
        private void GetAnswQuestInfo()
        {
            DoAnswerFunction doAnswerFunction = new DoAnswerFunction();
            StartCoroutine(doAnswerFunction.GetQuestResByLocal((questions) => GetAnswQuestInfoCallBack(questions)));
        }

        private void GetAnswQuestInfoCallBack(AnswerQuestions questions)
        {
            NetData.serverAnswerQuestList = questions.qas;
        }

        /// <summary>
        /// Trims the name the same way GetPlayerAvatar does, so currSkinName can be used directly
        /// as a playerAvatarsDict key.
        /// </summary>
        public void SetPlayerSkinName(string skinName)
        {
            if (skinName.Contains(";"))
                skinName = skinName.Split(";")[0];
          
            currSkinName = skinName;
        }

        /// <summary>
        /// requiresAuthority = false lets any client call this without owning the object. The
        /// server builds its own screens first and then tells every client to build theirs.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdCreatePlayerUIScreen(string playerId,string playerName)
        {
            CreatePlayerUIScreen(playerId, playerName);
            RpcCreatePlayerUIScreen(playerId, playerName);
        }

        [ClientRpc]
        public void RpcCreatePlayerUIScreen(string playerId, string playerName)
        {
            CreatePlayerUIScreen(playerId, playerName);
        }

        /// <summary>
        /// Each machine fills in its own GameStart.CurrentUserId and username, not the playerId and
        /// playerName arguments. Nothing is built unless the local player exists and has entered a
        /// space object. One screen is created for each child whose name contains
        /// "calrinia_project_screen".
        /// </summary>
        public void CreatePlayerUIScreen(string playerId, string playerName)
        {
            if (player == null)
                return;
            if (mirrorPlayer == null)
                return;
            if (!mirrorPlayer.isEnterSpace)
                return;
            if (LocalData.currEnterSpaceObj == null)
                return;
            foreach (Transform child in LocalData.currEnterSpaceObj.transform)
            {
                if (child.name.Contains("calrinia_project_screen"))
                {
                    var assetName = "PlayerUIScreen";
                    // If the PlayerUIScreen prefab is already cached, it is instantiated at once;
                    // otherwise it is loaded through YooAsset and the screen is built in the
                    // completion handler.
                    var assetObjsDict = AssetMgr.Ins.assetObjsDict;
                    GameObject screenObj = null;
                    if (assetObjsDict.ContainsKey(assetName))
                    {
                        screenObj = GameObject.Instantiate(assetObjsDict[assetName] as GameObject);
                        screenObj.name = assetName;
                        // Position and rotation are copied in world space after parenting, so the
                        // screen matches the marker child whatever the parent's transform is; the
                        // scale of one is relative to that parent.
                        screenObj.transform.parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
                        screenObj.transform.position = child.position;
                        screenObj.transform.eulerAngles = child.eulerAngles;
                        screenObj.transform.localScale = Vector3.one;
                        var playerUIScreenScript = screenObj.GetComponent<PlayerUIScreen>();
                        playerUIScreenScript.SetPlayerUIScreen(GameStart.CurrentUserId, GameStart.username,child.gameObject);
                    }
                    else
                    {
                        // Each marker child found before the first load finishes starts its own
                        // load. The ContainsKey check keeps the second callback from adding the
                        // cache entry twice.
                        YooAsset.AssetHandle handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(assetName);
                        // The lambda captures this iteration's child, so each callback places its
                        // screen on its own marker.
                        handle.Completed += (value) =>
                        {
                            if(!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                                AssetMgr.Ins.assetObjsDict.Add(assetName,value.AssetObject);
                            screenObj = value.InstantiateSync();
                            screenObj.name = assetName;
                            screenObj.transform.parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
                            screenObj.transform.position = child.position;
                            screenObj.transform.eulerAngles = child.eulerAngles;
                            screenObj.transform.localScale = Vector3.one;
                            var playerUIScreenScript = screenObj.GetComponent<PlayerUIScreen>();
                            playerUIScreenScript.SetPlayerUIScreen(GameStart.CurrentUserId, GameStart.username, child.gameObject);
                        };
                    }
                }
            }
        }

        /// <summary>
        /// This logs in again with the stored email and password through an awaited HttpWebRequest.
        /// The result is read by substring match on the status code.
        /// </summary>
        private async void PlayerRelogin()
        {
            string email = GameStart.email.Trim();
            string password = GameStart.password.Trim();
            string url = "https://www.game-host.example/app/game/login";
            string jsonParam = JsonConvert.SerializeObject(new Dictionary<string, string> { { "email", email }, { "password", password } });
            Debugger.Log("relogin  ! url:" + url);

            string requestJson = "";
            LoginInfo loginInfo = new LoginInfo();
            try
            {
                var httpPost = url;
                // ServicePointManager settings apply to the whole process, so TLS 1.2 and this
                // validation callback also cover every later HttpWebRequest in the app.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);//验证服务器证书回调自动验证
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(httpPost);
                request.Method = "POST";
                request.ContentType = "application/json";
                string paraUrlCoded = jsonParam;
                using (StreamWriter streamWriter = new StreamWriter(await request.GetRequestStreamAsync()))
                {
                    streamWriter.Write(paraUrlCoded);
                    streamWriter.Close();
                }

                using (HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync())
                {
                    // An empty Content-Encoding header falls back to UTF-8 for decoding the body.
                    string encoding = response.ContentEncoding;
                    if (encoding == null || encoding.Length < 1)
                    {
                        encoding = "UTF-8"; //默认编码  
                    }
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)))
                    {
                        requestJson = await reader.ReadToEndAsync();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // When the request throws, requestJson stays empty, so none of the status checks
                // below match and no login data is parsed.
                Debugger.Log(" reloginServer error:ex!" + ex.ToString());
                isLoginSuccess = false;
            }
            // "{\"status\":2001" also begins with "{\"status\":200", so the second test is needed
            // to keep a 2001 reply out of the success branch. Both checks only match when status
            // is the first key and has no space after the colon.
            if (requestJson.Contains("{\"status\":200") && !requestJson.Contains("{\"status\":2001"))
            {
                
                isLoginSuccess = true;
                Debugger.Log("requestJson========received");
                loginInfo = JsonConvert.DeserializeObject<LoginInfo>(requestJson);
            }


            if (requestJson.Contains("{\"status\":2004"))//邮箱不存在
            {
                isLoginSuccess = false;
                var tip = "Email does not exist ";
                reloginResultInfo = tip;
                // For a visitor login, a sibling object named "SelectLoginType" under this
                // object's parent is reactivated, so the user can choose another way to log in.
                if(ConstDef.loginType == LoginType.Visitor)
                {
                    var SelectLoginTypeTrans = this.transform.parent.Find("SelectLoginType");
                    if (SelectLoginTypeTrans != null)
                    {
                        SelectLoginTypeTrans.gameObject.SetActive(true);
                    }
                }
                Debugger.Log("relogin is  error !error:" + requestJson);
            }
            if (requestJson.Contains("{\"status\":2005"))//密码错误
            {
                isLoginSuccess = false;
                var tip = "Password is incorrect ";
                reloginResultInfo = tip;
                if (ConstDef.loginType == LoginType.Visitor)
                {
                    var SelectLoginTypeTrans = this.transform.parent.Find("SelectLoginType");
                    if (SelectLoginTypeTrans != null)
                    {
                        SelectLoginTypeTrans.gameObject.SetActive(true);
                    }
                }
                Debugger.Log("relogin is  error !error:" + requestJson);
            }
            // Status 2006 is handled the same way as 2005 and shows the same password tip.
            if (requestJson.Contains("{\"status\":2006"))//密码错误
            {
                isLoginSuccess = false;
                var tip = "Password is incorrect ";
                reloginResultInfo = tip;
                if (ConstDef.loginType == LoginType.Visitor)
                {
                    var SelectLoginTypeTrans = this.transform.parent.Find("SelectLoginType");
                    if (SelectLoginTypeTrans != null)
                    {
                        SelectLoginTypeTrans.gameObject.SetActive(true);
                    }
                }
                Debugger.Log("relogin is  error !error:" + requestJson);
            }
            if (isLoginSuccess)
            {
                if (loginInfo != null)
                {
                    Debugger.Log("loginInfo.data.username=====" + loginInfo.data.username);
                    Debugger.Log("loginInfo.data.id=====" + loginInfo.data.id.ToString());
                    reloginResultInfo = "";
                    var status = loginInfo.status;
                    var data = loginInfo.data;
                    var message = loginInfo.message;
                    var username = data.username;
                    var totalId = data.id;
                    var sessionId = data.sessionId;
                    var playerSkinName = data.skin;
                    var skinType = data.skinType;
                    var googleMapKey = data.googleMapKey;
                    var photonMeetingKey = data.photonMeetingKey;
                    var longitude = data.longitude;
                    var latitude = data.latitude;
                    var height = data.height;
                    var rotat_Y = data.rotat_y;
                    var mirror = data.mirror;
                    var chatgptKey = data.chatgptKey;
                    bool isAdmin = false;
                    // Any exception while reading admin is swallowed, and isAdmin then stays
                    // false.
                    try
                    {
                        isAdmin = data.admin;
                    }
                    catch { }
                    Debugger.Log("loginInfo :username|" + username + " id|" + totalId.ToString() + " skin|" + playerSkinName + " skinType|" + skinType.ToString() + ",isAdmin:" + isAdmin.ToString());
                    // Only the user id, session id and username are written back to GameStart. The
                    // other response fields are read into locals here and only used for logging.
                    GameStart.CurrentUserId = totalId.ToString();
                    GameStart.SessionId = sessionId;
                    GameStart.username = username;

                    // The success text is set only when both ids came back non-empty; otherwise
                    // reloginResultInfo stays empty.
                    if (!string.IsNullOrEmpty(GameStart.CurrentUserId) && !string.IsNullOrEmpty(GameStart.SessionId))
                    {
                        reloginResultInfo = "Player Relogin succeed";
                        Debugger.Log(reloginResultInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts the server certificate only when the SSL handshake reported no policy errors.
        /// </summary>
        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Both skin-upload callbacks have empty bodies, so calling them has no effect.
        /// </summary>
        public void UploadPlayerSkinNameCallBack()
        {
        }

        public void UploadPlayerSkinNameErrorCallBack()
        {
        }
    }
}
