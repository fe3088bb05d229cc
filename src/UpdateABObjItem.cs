/*
 * Turns a list entry into a save control for one placed scene object. SetABInfo fills the icon,
 * label and file data and binds the ObjectCtrl. Update caches the local player and its
 * MirrorPlayer, and turning the toggle on for a deployed object runs UpdateAB. UpdateAB converts
 * the object's position to longitude, latitude and height, packs per-file records with its
 * rotation and scale, and posts them as an update of an existing server entry or as a new entry.
 * On a "200" status it re-registers the object in the shared global-object lookups and detect-cube
 * lists, destroys the scene copy and asks MirrorPlayer to regenerate world objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using MS;
using Mapbox.Unity;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using Battlehub.RTHandles;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;
using Newtonsoft.Json;
using AYellowpaper.SerializedCollections;

public class UpdateABObjItem : MonoBehaviour
{
    /// <summary>
    /// Its value-changed listener is attached in Awake. SetABInfo puts it in a ToggleGroup, so only
    /// one entry in that group is on at a time.
    /// </summary>
    public Toggle toggle;

    public Image imgObjectIcon;
    public Text txtFileName;
    public string objectName;
    public ObjectType objectType;

    public GameObject obj;
    public string fileId;
    public string describe;
    public string url;
    public string seo;
    public string productPrice;
    public FileData fileData = new FileData();

    ObjectContent objectContent;

    /// <summary>
    /// Size limit passed to ToolMgr.SetRelativeLength together with the icon texture; the returned
    /// pair becomes the icon's width and height.
    /// </summary>
    private float maxLength = 90;

    public string imgURL = "";
    public string openSeaURL = "";

    public string localModelFilePath = string.Empty;

    private void Awake()
    {
        // Every change plays the click sound. Only a switch to on, with a bound and already
        // deployed ObjectCtrl, starts the upload; turning the toggle off does nothing more.
        toggle.onValueChanged.AddListener((isOn) =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (currObjectCtrl == null)
            {
                return;
            }

            if (isOn)
            {
                if (currObjectCtrl.isDeployed)
                {
                    UpdateAB();
                    return;
                }
            }
        });
    }

    public string fileName;
    public Transform player;
    public MirrorPlayer mirrorPlayer;
    private GameObject objLoadEffectObj;
    public bool isStartLoadAB;
    public bool isLoadedABObj;

    public float currLoadABTimeInterval = 1;
    public float maxLoadABTimeInterval = 2;

    /// <summary>
    /// Polls every frame until PlayerRolesMaster has a local player, then fetches MirrorPlayer each
    /// frame. UpdateAB does nothing while either field is still null.
    /// </summary>
    void Update()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }

        if (player != null)
        {
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
        }

    }

    public GameObject abPrefab;
    public AYellowpaper.SerializedCollections.SerializedDictionary<string, string> allPlatformABIds = new AYellowpaper.SerializedCollections.SerializedDictionary<string, string>();

    public List<FileData> fileDataList = new List<FileData>();
    public int hasABCache = 1;
    public GameObject ABPrefab
    {
        get
        {
            return abPrefab;
        }
    }
    public ObjectCtrl currObjectCtrl;
    /// <summary>
    /// Must run before the toggle is used, since it binds currObjectCtrl, the file list UpdateAB
    /// sends and the toggle group. A null fileData keeps the earlier fileData, describe, url and
    /// seo, but still sets fileName to null.
    /// </summary>
    public void SetABInfo(Sprite sprite, string objectName, ObjectType objectType, FileData fileData, string id, GameObject abPrefab, int hasABCache, SerializedDictionary<string, string> allPlatformABIds, List<FileData> fileDataList, ToggleGroup toggleGroup, ObjectCtrl objectCtrl)
    {
        imgObjectIcon.sprite = sprite;
        imgObjectIcon.SetNativeSize();

        // The icon is first set to the sprite's native size, then resized to the width and height
        // ToolMgr returns for its texture and maxLength.
        Texture txt = imgObjectIcon.sprite.texture;
        int[] unitySizeArr = ToolMgr.Ins.SetRelativeLength(maxLength, txt);
        imgObjectIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(unitySizeArr[0], unitySizeArr[1]);

        this.objectName = objectName;
        this.objectType = objectType;
        this.fileId = id;

        fileName = fileData?.fileName;

        if (fileData != null)
        {
            this.fileData = fileData;
            describe = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
        }

        if (this.fileData == null)
        {
            txtFileName.text = objectName;
        }
        else
        {
            // The label shows the file's display name and falls back to objectName when that name
            // is null or empty.
            if (string.IsNullOrEmpty(this.fileData.name))
            {
                txtFileName.text = objectName;
            }
            else
            {
                txtFileName.text = this.fileData.name;
            }
        }
        this.hasABCache = hasABCache;
        this.abPrefab = abPrefab;
        // The dictionary and list are stored by reference, so UpdateAB later sends whatever the
        // caller's list holds at that time.
        this.allPlatformABIds = allPlatformABIds;

        this.fileDataList = fileDataList;

        toggle.group = toggleGroup;
        this.currObjectCtrl = objectCtrl;
    }

    /// <summary>
    /// Runs as async void from the toggle listener, so the caller neither waits for it nor sees its
    /// exceptions; each network path catches its own errors. The wait hint opened below is closed
    /// at the end after either path.
    /// </summary>
    private async void UpdateAB()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        if (player == null)
        {
            return;
        }

        if (mirrorPlayer == null)
        {
            return;
        }

        if (currObjectCtrl != null)
        {
            UIMgr.Ins.Close(UIType.UIAnimTip2D);
            // Any open tip is closed first. The outcome later reopens UIAnimTip2D with a success
            // or failure text.
            UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading data .....");

            bool isUpdate = false;
            string objInWorldId = "";

            Debugger.Log("当前选中物体：" + currObjectCtrl.gameObject.name);

            //更新一个全局游戏物体
            double longitude = 0;
            double latitude = 0;
            double meters = 0;
            // Cesium scenes read longitude, latitude and height from the object's
            // CesiumGlobeAnchor. Mapbox scenes convert the world position, with x as longitude and
            // y as latitude, and always send a height of 0.
            if (!GameStart.isMapbox)
            {
                var cesiumGlobeAnchor = currObjectCtrl.gameObject.GetComponent<CesiumForUnity.CesiumGlobeAnchor>();
                longitude = cesiumGlobeAnchor.longitudeLatitudeHeight.x;
                latitude = cesiumGlobeAnchor.longitudeLatitudeHeight.y;
                meters = cesiumGlobeAnchor.longitudeLatitudeHeight.z;
            }
            else
            {
                Vector2d vector2d = AbstractMap.Instance.WorldToGeoPosition(currObjectCtrl.transform.position);
                latitude = vector2d.y;
                longitude = vector2d.x;
                meters = 0;
            }

            // The ObjectCtrl takes this entry's file list, which then drives the records built
            // below.
            currObjectCtrl.fileDataList = fileDataList;
            SingleObjectTemplateDataInWorldMap newData = new SingleObjectTemplateDataInWorldMap();

            Debugger.Log(string.Format("获取物体控制器组件为空：{0}", currObjectCtrl == null));
            // Per-file records are built only for AssetBundle objects. With no records,
            // singleObjectsData is empty, the First() call that fills materialId throws inside the
            // try, and the attempt ends in the failure tip.
            if (currObjectCtrl.objectType == ObjectType.AssetBundle)
            {
                Debugger.Log(string.Format("物体控制器组件的数据为空：{0}", currObjectCtrl.fileDataList.Count));
                foreach (var item in currObjectCtrl.fileDataList)
                {

                    //添加一个全局游戏单个物体
                    SingleObjectInWorld singleData = new SingleObjectInWorld();
                    singleData.fileID = item.id;
                    singleData.fileName = item.fileName;
                    singleData.displayName = item.name;
                    singleData.fileSize = item.fileSize;
                    singleData.objectType = currObjectCtrl.objectType.ToString();
                    singleData.describe = item.description;
                    // Every record gets the same rotation, and scale keeps only the x axis, so a
                    // local scale of (2, 3, 2) is saved as 2.
                    singleData.rotaData.rotaX = currObjectCtrl.transform.localEulerAngles.x;
                    singleData.rotaData.rotaY = currObjectCtrl.transform.localEulerAngles.y;
                    singleData.rotaData.rotaZ = currObjectCtrl.transform.localEulerAngles.z;
                    singleData.scale = currObjectCtrl.transform.localScale.x;

                    newData.singleObjectsData.Add(singleData);
                }
            }

            // Joined in longitude, latitude, height order; for example 116.4, 39.9 and 0 become
            // "116.4,39.9,0".
            string positionStr = string.Format("{0},{1},{2}", longitude, latitude, meters);
            GlobalObjectsInWorldNetData globalObjectsInWorldNetData = null;

            UnityWebRequest request;
            // A null type map or a Deployed mark selects the update request, which needs an
            // existing server record. Any other mark selects the add request.
            if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects == null || LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[currObjectCtrl] == ObjectInWorldType.Deployed)
            {
                try
                {
                    //更新一个全局游戏物体
                    GameEditorMaterialInfo tmp = null;
                    // Reverse lookup of the server record whose value is this ObjectCtrl. If none
                    // matches, tmp stays null, and reading tmp.id throws into the catch below.
                    foreach (var item in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                    {
                        if (currObjectCtrl == item.Value)
                        {
                            tmp = item.Key;
                            break;
                        }
                    }

                    string url1 = "https://www.world-map.example/api/v1/game/editor/material/updateInfo";
                    string userId = "";

                    // The object's own userID wins; an empty one falls back to the signed-in user.
                    if (!string.IsNullOrEmpty(currObjectCtrl.userID))
                    {
                        userId = currObjectCtrl.userID;
                    }
                    else
                    {
                        userId = GameStart.CurrentUserId;
                    }

                    Debugger.Log("update  userId1======" + userId);
                    Debugger.Log("update  url1======" + url1);
                    Debugger.Log("update  json1======" + JsonConvert.SerializeObject(newData));
                    Dictionary<string, string> postData = new Dictionary<string, string>()
                            {
                                 { "id",tmp.id},
                                { "userId",userId},
                                { "sessionId",GameStart.SessionId},
                                { "materialId",newData.singleObjectsData.First().fileID},
                                { "json",JsonConvert.SerializeObject(newData)},
                                { "coordinate",positionStr},
                            };

                    request = UnityWebRequest.Post(url1, postData);
                    // The using block disposes the request once the response has been read, on
                    // success and on error alike.
                    using (request)
                    {
                        //请求头设置
                        //设置请求内容是否允许跨域
                        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        request.SetRequestHeader("Access-Control-Max-Age", "3600");
                        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

                        // The auth header is computed for each request by
                        // CommonFunction.RSAEncrypt from the two NetData values.
                        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        //请求连接服务器
                        await request.SendWebRequest().ToUniTask();
                        //请求连接服务器的请求状态返回
                        if (request.result == UnityWebRequest.Result.Success)
                        {
                            Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);
                            globalObjectsInWorldNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                            // Success needs both a completed transfer and a "200" status in the
                            // response body; anything else leaves isUpdate false.
                            if (globalObjectsInWorldNetData.status == "200")
                            {
                                isUpdate = true;
                                objInWorldId = globalObjectsInWorldNetData.data.id;
                                // The old record is dropped from both lookups so the returned
                                // record can be added under its new key after the try.
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(tmp);
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(tmp.id);
                                Debugger.Log("解析返回信息成功成功！");
                            }
                        }
                        else
                        {
                            Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " + request.error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debugger.LogError("更新一个全局游戏物体的信息到服务器出错: " + ex.Message);
                }

                if (isUpdate)
                {
                    // Re-registers the object as Deployed under the returned record, in both the
                    // record lookup and the id lookup.
                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[currObjectCtrl] = ObjectInWorldType.Deployed;
                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(globalObjectsInWorldNetData.data, currObjectCtrl);
                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(globalObjectsInWorldNetData.data.id, currObjectCtrl);
                    currObjectCtrl.isDeployed = true;

                    if (GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                    {
                        GameMgr.Ins.objsInWorldDict.Remove(objInWorldId);
                    }

                    // The object's view-detect cube moves from the undeployed list to the deployed
                    // one. The checks keep each list free of duplicates.
                    if (currObjectCtrl.camViewDetectCubeObj != null)
                    {
                        GameObject camViewDetectCubeObjTmp = currObjectCtrl.camViewDetectCubeObj;

                        if (GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObjTmp))
                        {
                            GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(camViewDetectCubeObjTmp);
                        }

                        if (GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObjTmp) == false)
                        {
                            GameMgr.Ins.deployedCamViewDetectCubesList.Add(camViewDetectCubeObjTmp);
                        }
                    }

                    // Clears the click flag and closes the space info panel before the object is
                    // removed.
                    LocalData.isClickObject = false;
                    UIMgr.Ins.Close(UIType.UISetSpaceInfo);

                    Debugger.Log("更新一个全局游戏物体的信息到服务器成功！");
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Successfully !");

                    // Unity's Destroy takes effect at the end of the frame, so currObjectCtrl is
                    // still readable on the next line. This path reuses the object's stored
                    // objInWorldId, while the add path uses the id the server returned.
                    Destroy(currObjectCtrl.gameObject);

                    //创建一个已经被更新后的ab预制体
                    LocalData.currUpdateABId = currObjectCtrl.objInWorldId;

                    //更新一个全局游戏物体时，需要马上加载一下物体
                    mirrorPlayer.GenerateObjectsInWorld();
                }
                else
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Failed !");
                }
            }
            else
            {
                // Same request body as the update path minus the id field, sent to the addInfo
                // address.
                try
                {
                    //添加一个全局游戏ab物体
                    string url3 = "https://www.world-map.example/api/v1/game/editor/material/addInfo";
                    string userId = "";


                    if (!string.IsNullOrEmpty(currObjectCtrl.userID))
                    {
                        userId = currObjectCtrl.userID;
                    }
                    else
                    {
                        userId = GameStart.CurrentUserId;
                    }
                    Dictionary<string, string> postData = new Dictionary<string, string>()
                            {
                                { "userId",userId },
                                { "sessionId",GameStart.SessionId},
                                { "materialId",newData.singleObjectsData.First().fileID},
                                { "json",JsonConvert.SerializeObject(newData)},
                                { "coordinate",positionStr},
                            };
                    request = UnityWebRequest.Post(url3, postData);
                    using (request)
                    {
                        //请求头设置
                        //设置请求内容是否允许跨域
                        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        request.SetRequestHeader("Access-Control-Max-Age", "3600");
                        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        request.SetRequestHeader("Access-Control-Expose-Headers", "*");


                        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                        //请求连接服务器
                        await request.SendWebRequest().ToUniTask();
                        //请求连接服务器的请求状态返回
                        if (request.result == UnityWebRequest.Result.Success)
                        {
                            Debugger.Log("添加一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);
                            globalObjectsInWorldNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                            // Only the id is taken here. All lookup and object changes wait until
                            // after the try, so a thrown error leaves them untouched.
                            if (globalObjectsInWorldNetData.status == "200")
                            {
                                isUpdate = true;
                                objInWorldId = globalObjectsInWorldNetData.data.id;

                                Debugger.Log("解析返回信息成功成功！");
                            }
                        }
                        else
                        {
                            Debugger.LogError("添加一个全局游戏物体的信息到服务器网络出错: " + request.error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debugger.LogError("添加一个全局游戏物体的信息到服务器出错: " + ex.Message);
                }

                if (isUpdate)
                {
                    //设置该全局物体需要上传的ab物体的id
                    currObjectCtrl.GetComponent<GlobalObjectItem>().Init(globalObjectsInWorldNetData.data.id, globalObjectsInWorldNetData.data.userId);

                    //该物体已经上传到服务器成功
                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[currObjectCtrl] = ObjectInWorldType.Deployed;

                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(globalObjectsInWorldNetData.data, currObjectCtrl);
                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(globalObjectsInWorldNetData.data.id, currObjectCtrl);
                    // The object leaves the local-only set and joins both server lookups, keyed by
                    // the returned record and by its id.
                    LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(currObjectCtrl);

                    currObjectCtrl.objInWorldId = objInWorldId;
                    currObjectCtrl.isDeployed = true;

                    //如果当前ab物体是本地创建，需要为其设置用户id
                    if (string.IsNullOrEmpty(currObjectCtrl.userID))
                    {
                        currObjectCtrl.userID = GameStart.CurrentUserId;
                    }

                    if (currObjectCtrl.uIInfoObj != null)
                    {
                        // The message board is shown only when the object has a world id and a
                        // file id other than "0000".
                        if (!string.IsNullOrEmpty(currObjectCtrl.objInWorldId) && !string.IsNullOrEmpty(currObjectCtrl.fileID) && !currObjectCtrl.fileID.Equals("0000"))
                        {
                            ObjUIInfo objUIInfo = currObjectCtrl.uIInfoObj.GetComponent<ObjUIInfo>();
                            objUIInfo.showMessageBoardObj.SetActive(true);
                        }
                    }

                    if (currObjectCtrl.objectItem != null)
                    {
                        // Detaches the list item's reference to this scene object before the
                        // object is destroyed below.
                        currObjectCtrl.objectItem.obj = null;
                    }

                    // For AssetBundle objects the likes-and-views UI is created if absent, or
                    // otherwise pointed at the new world id.
                    if (currObjectCtrl.objectType == ObjectType.AssetBundle)
                    {
                        if (currObjectCtrl.ABObjLikesAndViewsObj == null)
                        {
                            //创建ab物体的点赞等UI
                            currObjectCtrl.CreateABObjLikesAndViewsObj();
                        }
                        else
                        {
                            currObjectCtrl.ABObjLikesAndViewsObj.GetComponent<ABObjLikesAndViews>().UpdateUIABObjId(objInWorldId);
                        }
                    }



                    // As in the update branch, the id is left free for the object that is reloaded
                    // below.
                    if (GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                    {
                        GameMgr.Ins.objsInWorldDict.Remove(objInWorldId);
                    }

                    if (currObjectCtrl.camViewDetectCubeObj != null)
                    {
                        GameObject camViewDetectCubeObjTmp = currObjectCtrl.camViewDetectCubeObj;
                        if (GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObjTmp))
                        {
                            GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(camViewDetectCubeObjTmp);
                        }

                        if (GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObjTmp) == false)
                        {
                            GameMgr.Ins.deployedCamViewDetectCubesList.Add(camViewDetectCubeObjTmp);
                        }
                    }

                    LocalData.isClickObject = false;
                    UIMgr.Ins.Close(UIType.UISetSpaceInfo);

                    // Hands control from ArtCtrl, when present, to the ObjectCtrl itself.
                    if (currObjectCtrl.GetComponent<ArtCtrl>() != null)
                    {
                        currObjectCtrl.GetComponent<ArtCtrl>().enabled = false;
                    }
                    currObjectCtrl.enabled = true;

                    //将runtimeHanlder中选择的物体设置为空
                    RuntimeSceneComponent.Ins.Selection.activeGameObject = null;

                    // The editor selection is cleared just before this so it holds no reference to
                    // the destroyed object, which is then rebuilt from server data as in the update
                    // branch.
                    Destroy(currObjectCtrl.gameObject);
                    // currUpdateABId takes the server-returned id before GenerateObjectsInWorld
                    // rebuilds the world objects.
                    LocalData.currUpdateABId = objInWorldId;
                    mirrorPlayer.GenerateObjectsInWorld();

                    Debugger.Log("添加一个全局游戏物体的信息到服务器成功！");
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Successfully !");
                }
                else
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Failed !");
                }
            }


            // Closes the wait hint on both paths, whether or not the request succeeded.
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        }
    }

    private void ReCreateAB()
    {
    }
}
