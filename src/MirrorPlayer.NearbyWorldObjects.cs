/*
 * Fetches the globally placed objects around the player from the server and brings the scene in
 * line with that list. IEGenerateObjectsInWorld fetches only when a refresh is requested or the
 * player has moved past checkDistance_GlobalObjects. It routes 3D-library and photo-booth items to
 * their own coroutines, destroys far objects the reply no longer lists, and builds or reshows
 * every other item from the asset cache, a size-checked file on disk or a new download.
 * GameMgr.Ins and LocalData.GlobalObjectInWorldManagerCom hold the shared registries, keyed by
 * item id, that every branch reads and writes. HideSessionInUrl keeps the session id out of logged
 * URLs.
 */
using UnityEngine;
using Mirror;
using System;
using Pridaren.ECF;
using UnityEngine.Networking;

using Dorsalin;
using System.Collections.Generic;
using TriLibCore;
using System.Collections;
using System.IO;
using System.Linq;
using System.Globalization;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mapbox.Utils;
using Mapbox.Unity.Map;
using Mapbox.Unity.Utilities;
using YooAsset;
using Battlehub.RTHandles.Kit;
using Battlehub.RTHandles;
using Battlehub.RTCommon;
using Unity.Mathematics;
using MS;

public partial class MirrorPlayer : NetworkBehaviour
{
    // 日志中隐藏会话ID
    static string HideSessionInUrl(string url)
    {
        // Returns the URL unchanged when either the URL or the session id is empty, because
        // string.Replace throws on an empty search value. Otherwise every occurrence of the id is
        // masked, so ...&sessionId=abc123&... is logged as ...&sessionId=***&....
        if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(GameStart.SessionId))
        {
            return url;
        }
        return url.Replace(GameStart.SessionId, "***");
    }

    // 生成附近物体
    IEnumerator IEGenerateObjectsInWorld()
    {
        // Yields once before doing any work, so the caller's StartCoroutine returns immediately
        // and everything below runs on a later frame.
        yield return new WaitForSeconds(0f);

        // This is the shared prefab cache, also filled by BindSingleArt. Built-in models and the
        // load effect are looked up here before YooAsset is asked.
        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;

        // 获取上传的ab包数据

        Debugger.Log("开始获取上传的ab包数据");

        // The player's position is read once, so every distance test and saved reference below
        // uses the same value, even though the coroutine yields later.
        Vector3 playerPos_V3 = transform.position;
        bool moveTooFar = false;

        // The distance test works in different spaces. With Mapbox, the player's world position
        // becomes a geo position and then projected metres, compared with the metres stored at the
        // last fetch. Otherwise it is plain Unity world distance to the last fetch position. Both
        // use the same checkDistance_GlobalObjects threshold.
        if (GameStart.isMapbox)
        {
            Vector2d objPosition = Conversions.LatLonToMeters(AbstractMap.Instance.WorldToGeoPosition(playerPos_V3));
            Debugger.Log("位置距离为 = " + Vector2d.Distance(objPosition, LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataMapboxPos_Player));
            moveTooFar = Vector2d.Distance(objPosition, LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataMapboxPos_Player) > LocalData.GlobalObjectInWorldManagerCom.checkDistance_GlobalObjects;
        }
        else
        {
            // With a threshold of 500 and the player 600 units from the last fetch point,
            // moveTooFar is true and a new fetch runs. At 400 units a fetch happens only if
            // isCanGetGlobalObjectsInWorld is already set.
            moveTooFar = Vector3.Distance(playerPos_V3, LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataPos_Player) > LocalData.GlobalObjectInWorldManagerCom.checkDistance_GlobalObjects;
        }

        if (LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld || moveTooFar)
        {

            Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息");

            // The current position becomes the new reference point, in metres for Mapbox and in
            // world units otherwise, so the next distance check measures from this fetch.
            LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
            if (!GameStart.isMapbox)
            {
                LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataPos_Player = playerPos_V3;
            }
            else
            {
                LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataMapboxPos_Player = Conversions.LatLonToMeters(AbstractMap.Instance.WorldToGeoPosition(playerPos_V3));
            }

            double latitude = 0;
            double longitude = 0;
            double height = 0;

            // In Cesium mode the values come from the player's globe anchor. Its
            // longitudeLatitudeHeight holds longitude, latitude and height in x, y and z, and they
            // are sent as the coordinate in that same order.
            if (!GameStart.isMapbox)
            {
                latitude = LocalData.GlobalObjectInWorldManagerCom.PlayerCesiumGlobeAnchorProperty.longitudeLatitudeHeight.x;
                longitude = LocalData.GlobalObjectInWorldManagerCom.PlayerCesiumGlobeAnchorProperty.longitudeLatitudeHeight.y;
                height = LocalData.GlobalObjectInWorldManagerCom.PlayerCesiumGlobeAnchorProperty.longitudeLatitudeHeight.z;

                // A zero in either of the first two values is treated as meaning the player anchor
                // has no position yet, so the main camera's globe anchor is read instead.
                if (latitude == 0 || longitude == 0)
                {
                    latitude = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight.x;
                    longitude = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight.y;
                    height = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight.z;
                }

            }
            else
            {
                // With Mapbox the map centre is used instead of the player. Mapbox keeps latitude
                // in x and longitude in y, so longitude is still sent first, and height is sent as
                // 0.
                latitude = AbstractMap.Instance.CenterLatitudeLongitude.y;
                longitude = AbstractMap.Instance.CenterLatitudeLongitude.x;
                height = 0;
            }

            // InvariantCulture keeps the decimal point a dot whatever the device locale. For
            // example, 113.95,22.54,0 is sent rather than 113,95,22,54,0 on a system that uses
            // decimal commas, which would split the coordinate into the wrong number of fields.
            string getMyObjectsInWorld_URL = string.Format(CultureInfo.InvariantCulture, "{0}?userId={1}&sessionId={2}&coordinate={3},{4},{5}", "https://www.worldhub.example/api/v1/game/editor/material/searchInfo", GameStart.CurrentUserId, GameStart.SessionId, latitude, longitude, height);
            // Only the masked URL is written to the log; the request itself uses the real one.
            Debugger.Log("目标链接：" + HideSessionInUrl(getMyObjectsInWorld_URL));

            // Disposing the request at the end of the using block frees its native buffers on
            // every path, including after a failed response.
            using (UnityWebRequest www = UnityWebRequest.Get(getMyObjectsInWorld_URL))
            {

                www.certificateHandler = new WebRequestCertHandle();

                www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                www.SetRequestHeader("Access-Control-Max-Age", "3600");
                www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                www.SetRequestHeader("Access-Control-Allow-Credentials", "true"); // Only add this header for requests requiring credentials. 
                www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // A fresh auth value is computed from NetData's key fields for each request. No
                // content-type is set because this is a plain GET.
                www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                // The coroutine waits here for the whole response. Nothing in the scene changes
                // until the reply has been checked below.
                yield return www.SendWebRequest();

                if (www.result == UnityWebRequest.Result.Success)
                {
                    Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息成功：" + www.downloadHandler.text);

                    // The body is deserialized as GetMyObjectsInWorldNetData. Its status is a
                    // string and must equal 200 exactly; any other value only logs a line, and the
                    // scene and registries stay as they were.
                    GetMyObjectsInWorldNetData data = JsonConvert.DeserializeObject<GetMyObjectsInWorldNetData>(www.downloadHandler.text);

                    if (data.status == "200")
                    {
                        Debugger.Log("开始生成对应的单个物体在大世界！");

                        // The list holds one GameEditorMaterialInfo per placed object: its item
                        // id, owner, coordinate text, likes, views and a json field that describes
                        // the object's files.
                        List<GameEditorMaterialInfo> list = data.data;

                        // Collects the items this coroutine builds itself. 3D-library and
                        // photo-booth items are left out because other coroutines build them.
                        List<GameEditorMaterialInfo> serverData = new List<GameEditorMaterialInfo>();

                        Debugger.Log(string.Format("服务器返回的全局物体数量：{0}", list.Count));

                        // Both per-fetch registries are cleared so that they describe only this
                        // reply. Objects already in the scene are left alone until the unload and
                        // hiding passes below.
                        GameMgr.Ins.currArounObjsIdList.Clear();
                        GameMgr.Ins.currAroundObjsDataDict.Clear();
                        // 数量大于0
                        if (list.Count > 0)
                        {

                            for (int i = 0; i < list.Count; i++)
                            {
                                // The json field of each item is parsed, and its singleObjectsData
                                // member is read back out as text. The tests and trimming below
                                // all work on that text.
                                string json_0 = JObject.Parse(list[i].json)["singleObjectsData"].ToString();

                                // Each non-empty id is recorded once. The hiding pass after the
                                // main loop keeps an object visible only if its id is in this
                                // list.
                                if (!string.IsNullOrEmpty(list[i].id) && !GameMgr.Ins.currArounObjsIdList.Contains(list[i].id))
                                {
                                    GameMgr.Ins.currArounObjsIdList.Add(list[i].id);
                                }


                                // Items whose text mentions both AssetBundle and .ab go straight
                                // to the build list without being parsed. Every other item is
                                // parsed so that its type can choose a route.
                                if (json_0.Contains("AssetBundle") && json_0.Contains(".ab"))
                                {
                                    serverData.Add(list[i]);
                                }
                                else
                                {
                                    // Removes the first and last character, which turns array text
                                    // such as [{...}] into the single object {...}. Only a
                                    // one-element array therefore produces text that deserializes
                                    // as one SingleObjectInWorld.
                                    json_0 = json_0.Substring(1);
                                    json_0 = json_0.Substring(0, json_0.Length - 1);

                                    Debugger.Log("json=====" + i.ToString() + "   " + json_0);

                                    string coordinateStr = list[i].coordinate;

                                    // coordinateStr and this parsed object feed the id_coordinate
                                    // registry below. The build loop later re-parses the full json
                                    // for every item it handles.
                                    SingleObjectInWorld singleObjectInWorld_Temp = JsonConvert.DeserializeObject<SingleObjectInWorld>(json_0);

                                    Debugger.Log("singleObjectInWorld.fileID=====" + i.ToString() + "   " + singleObjectInWorld_Temp.fileID);

                                    Debugger.Log("singleObjectInWorld.displayName=====" + i.ToString() + "   " + singleObjectInWorld_Temp.displayName);

                                    ObjectType currObjectType = ObjectType.None;

                                    // objectType must be an exact ObjectType name. Enum.Parse
                                    // throws on any other text, which ends the coroutine and
                                    // leaves the rest of the reply unprocessed.
                                    currObjectType = (ObjectType)Enum.Parse(typeof(ObjectType), singleObjectInWorld_Temp.objectType);
                                    Debugger.Log("singleObjectInWorld.objectType=====" + i.ToString() + "   " + singleObjectInWorld_Temp.objectType);

                                    // 3d library物体
                                    if (currObjectType == ObjectType.ThreeDLibrary)
                                    {
                                        // A 3D-library coroutine starts only if its id is not yet
                                        // in threeDLibraryObjsInWorldDict, so repeated fetches do
                                        // not build the same item twice. The id is passed for both
                                        // of the first two arguments.
                                        if (!GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(list[i].id))
                                        {
                                            StartCoroutine(IEGenerate3DLibraryObjectInWorld(list[i].id, list[i].id, singleObjectInWorld_Temp, coordinateStr));
                                        }
                                    }
                                    // 照相馆电子相册
                                    else if (currObjectType == ObjectType.PhotoBooth)
                                    {
                                        Debugger.Log("objectType == ObjectType.PhotoBooth");
                                        // Photo-booth items follow the same rule with
                                        // photoBoothObjsInWorldDict, but their second argument is
                                        // the owner's userId instead of the id.
                                        if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(list[i].id))
                                        {
                                            StartCoroutine(IEGeneratePhotoBoothObjectInWorld(list[i].id, list[i].userId, singleObjectInWorld_Temp, coordinateStr));
                                        }
                                    }
                                    else
                                    {
                                        // Any other parsed type goes on to the build loop, where
                                        // only model and AssetBundle types produce an object.
                                        serverData.Add(list[i]);
                                    }


                                    // The key combines id and coordinate; for example, id 15 at
                                    // 113.9,22.5,0 gives 15_113.9,22.5,0. The same id at two
                                    // positions therefore gets two entries.
                                    string str_0 = list[i].id + "_" + list[i].coordinate;

                                    if (!GameMgr.Ins.currAroundObjsDataDict.ContainsKey(str_0))
                                    {
                                        GameMgr.Ins.currAroundObjsDataDict.Add(str_0, singleObjectInWorld_Temp);
                                    }
                                }

                            }

                        }

                        // The previous set is taken from the keys of SrvPlayerNearbyGlobals. Items
                        // are matched by id, not by reference, because every reply deserializes
                        // new GameEditorMaterialInfo objects.
                        List<GameEditorMaterialInfo> lastServerData = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Keys.ToList();

                        List<GameEditorMaterialInfo> selectObjectList_new = serverData
                                    .Where(x => !lastServerData.Any(y => x.id == y.id))
                                    .ToList();

                        // Items from the previous fetch that are absent from this reply become
                        // unload candidates. A reply that lists nothing makes every previous item
                        // a candidate.
                        List<GameEditorMaterialInfo> unLoadObjectList = lastServerData
                        .Where(x => !serverData.Any(y => x.id == y.id))
                        .ToList();


                        // 过滤实际不再扫描范围内的本地的单个游戏物体
                        LocalData.GlobalObjectInWorldManagerCom.FilterOutOfScanRangeLocalGlobals();



                        Debugger.Log(string.Format("需要卸载的服务器全局物体数量：{0}", unLoadObjectList.Count));

                        // Looping over the separate unLoadObjectList is what allows entries to be
                        // removed from SrvPlayerNearbyGlobals inside this loop without breaking
                        // enumeration.
                        foreach (var item in unLoadObjectList)
                        {
                            ObjectCtrl objectCtrl_temp = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals[item];
                            // An object is removed only if it is more than 10000 away, either by
                            // Unity distance or by MathCalc's ECF distance. A nearer object
                            // missing from the reply stays registered and is only hidden by the
                            // pass after the main loop.
                            if (Vector3.Distance(objectCtrl_temp.gameObject.transform.position, PlayerRolesMaster.Ins.localPlayer.position) > 10000f ||
                                MathCalc.CalcECFDistanceBetweenTwoObjects(objectCtrl_temp.gameObject.transform, PlayerRolesMaster.Ins.localPlayer) > 10000f)
                            {
                                // Every registry that refers to the object is cleared before
                                // Destroy, so none of them keeps a reference to the destroyed
                                // GameObject. The dictionaries keyed by id use item.id;
                                // TypeOfAllGlobalObjects uses the ObjectCtrl itself.
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(item);
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(item.id);
                                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Remove(objectCtrl_temp);

                                // 原3d library物体
                                if (GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(item.id))
                                {
                                    GameMgr.Ins.threeDLibraryObjsInWorldDict.Remove(item.id);
                                }

                                // 照相馆电子相册
                                if (GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(item.id))
                                {
                                    GameMgr.Ins.photoBoothObjsInWorldDict.Remove(item.id);
                                }

                                if (GameMgr.Ins.objsInWorldDict.ContainsKey(item.id))
                                {
                                    GameMgr.Ins.objsInWorldDict.Remove(item.id);
                                }
                                // Destroy takes effect at the end of the frame, and the object is
                                // already out of objsInWorldDict, so a later fetch that lists this
                                // id builds it again from scratch.
                                Destroy(objectCtrl_temp.gameObject);
                            }
                        }

                        Debugger.Log(string.Format("需要加载的全局物体数量：{0}", serverData.Count));

                        int count = serverData.Count;

                        List<string> tempOtherObjIdList = new List<string>();
                        List<string> semanticBodyIdList = new List<string>();

                        // These two counters only feed log lines. Model items and AssetBundle
                        // items are counted separately as each block is entered.
                        int loadABObjCount = 0;
                        int loadOtherObjCount = 0;

                        // Each item is handled in turn. The loop yields on asset and file loads,
                        // so one slow item delays the ones after it but never overlaps with them.
                        foreach (GameEditorMaterialInfo item in serverData)
                        {
                            // A fresh LocalObjectData carries all per-item state across the yields
                            // below. Assigning currDate before each numbered log line stamps when
                            // that step was reached.
                            LocalObjectData newLocalObjectData = new LocalObjectData();
                            newLocalObjectData.item = item;
                            string tempStr = "01   进入生成一个新的全局物体的工作流程   ";
                            newLocalObjectData.currDate = DateTime.Now;
                            Debugger.Log(tempStr + newLocalObjectData.currDate + "！");


                            Debugger.Log("item.json==================" + newLocalObjectData.item.json);
                            // The full item json is deserialized as a template. Its first
                            // singleObjectsData entry sets the type, names and file for the model
                            // path, while the AssetBundle block later searches all entries for the
                            // one built for this platform.
                            newLocalObjectData.dataInWorldMap = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(newLocalObjectData.item.json);

                            // Loader options come from ToolMgr once per item and are handed to the
                            // model loader if a cached file is read.
                            newLocalObjectData.assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();

                            string tempStr1 = "02   解析要生成的全局物体的信息   ";
                            newLocalObjectData.currDate = DateTime.Now;
                            Debugger.Log(tempStr1 + newLocalObjectData.currDate + "！");

                            newLocalObjectData.spaceObjData_Qi = newLocalObjectData.dataInWorldMap.singleObjectsData[0];

                            string currCoordinate = newLocalObjectData.item.coordinate;

                            newLocalObjectData.objectType_Qi = ObjectType.None;

                            Debugger.Log("spaceObjData_Qi==================" + newLocalObjectData.spaceObjData_Qi.objectType);

                            // Only Stuff, Furniture, Chair, EBook and AssetBundle are matched, by
                            // comparing against the enum names as strings. Any other type leaves
                            // objectType_Qi at None, and this loop builds nothing for it.
                            if (newLocalObjectData.spaceObjData_Qi.objectType == ObjectType.Stuff.ToString())
                            {
                                newLocalObjectData.objectType_Qi = ObjectType.Stuff;
                            }
                            else if (newLocalObjectData.spaceObjData_Qi.objectType == ObjectType.Furniture.ToString())
                            {
                                newLocalObjectData.objectType_Qi = ObjectType.Furniture;
                            }
                            else if (newLocalObjectData.spaceObjData_Qi.objectType == ObjectType.Chair.ToString())
                            {
                                newLocalObjectData.objectType_Qi = ObjectType.Chair;
                            }
                            else if (newLocalObjectData.spaceObjData_Qi.objectType == ObjectType.EBook.ToString())
                            {
                                newLocalObjectData.objectType_Qi = ObjectType.EBook;
                            }
                            else if (newLocalObjectData.spaceObjData_Qi.objectType == ObjectType.AssetBundle.ToString())
                            {
                                newLocalObjectData.objectType_Qi = ObjectType.AssetBundle;
                            }

                            // Model-file types take this block. AssetBundle items skip it and are
                            // handled in the block that follows.
                            if (
                                newLocalObjectData.objectType_Qi == ObjectType.Stuff ||
                                newLocalObjectData.objectType_Qi == ObjectType.Furniture ||
                                newLocalObjectData.objectType_Qi == ObjectType.Chair ||
                                newLocalObjectData.objectType_Qi == ObjectType.EBook
                            )
                            {
                                loadOtherObjCount++;
                                Debugger.Log("load other obj count==================" + loadOtherObjCount);


                                // objInWorldId is the server item id, which differs from fileID:
                                // two placements of one file share a fileID but have different
                                // item ids.
                                newLocalObjectData.objInWorldId = newLocalObjectData.item.id;


                                string creator_Qi = newLocalObjectData.item.userId;

                                newLocalObjectData.fileID_Qi = newLocalObjectData.spaceObjData_Qi.fileID;
                                newLocalObjectData.displayName_Qi = newLocalObjectData.spaceObjData_Qi.displayName;
                                newLocalObjectData.fileName_Qi = newLocalObjectData.spaceObjData_Qi.fileName;
                                newLocalObjectData.fileSize_Qi = newLocalObjectData.spaceObjData_Qi.fileSize;
                                newLocalObjectData.describe_Qi = newLocalObjectData.spaceObjData_Qi.describe;
                                // Nearby objects get no URL or SEO text, so both are passed on as
                                // empty strings.
                                newLocalObjectData.url_Qi = string.Empty;
                                newLocalObjectData.seo_Qi = string.Empty;

                                // Likes and views are copied before any yield, so the values
                                // applied to the object are the ones from this reply.
                                int objLikesVal = newLocalObjectData.item.likes;
                                int objViewsVal = newLocalObjectData.item.views;

                                Debugger.Log("objectType_Qi==================" + newLocalObjectData.objectType_Qi);

                                // 附近的所有物体字典
                                string str_0 = newLocalObjectData.objInWorldId + "_" + currCoordinate;

                                // Records the object under the same id_coordinate key used in the
                                // first pass. ContainsKey prevents a second Add from throwing when
                                // the first pass already stored this key.
                                if (!GameMgr.Ins.currAroundObjsDataDict.ContainsKey(str_0))
                                {
                                    GameMgr.Ins.currAroundObjsDataDict.Add(str_0, newLocalObjectData.spaceObjData_Qi);
                                }

                                string tempStr2 = "03   信息解析完毕，加载资源开始   ";
                                newLocalObjectData.currDate = DateTime.Now;
                                Debugger.Log(tempStr2 + newLocalObjectData.currDate + "！");


                                // The object reference starts empty for each item. Building below
                                // runs only when objsInWorldDict has no object for this id;
                                // otherwise the final else of this block refreshes the existing
                                // object.
                                newLocalObjectData.spaceObject_Qi = null;
                                // 单个游戏物体加载
                                if (!GameMgr.Ins.objsInWorldDict.ContainsKey(newLocalObjectData.objInWorldId))
                                {

                                    // 系统模型
                                    if (string.IsNullOrEmpty(newLocalObjectData.fileID_Qi) || (newLocalObjectData.fileID_Qi == "00000"))
                                    {

                                        // An empty fileID, or the value 00000, marks a built-in
                                        // model. Its prefab is loaded by displayName from the
                                        // asset cache or YooAsset, not from a user file.
                                        string tempStr11 = "11   物体是系统资源   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr11 + newLocalObjectData.currDate + "！");

                                        Debugger.Log(string.Format("生成系统模型资源：{0}   ID为空：{1}", newLocalObjectData.displayName_Qi, newLocalObjectData.fileID_Qi == string.Empty));

                                        // A prefab that is already cached is cloned at once,
                                        // without yielding.
                                        if (assetObjsDict.ContainsKey(newLocalObjectData.displayName_Qi))
                                        {
                                            newLocalObjectData.spaceObject_Qi = Instantiate(assetObjsDict[newLocalObjectData.displayName_Qi] as GameObject);
                                            newLocalObjectData.spaceObject_Qi.name = assetObjsDict[newLocalObjectData.displayName_Qi].name;

                                            string tempStr12 = "12-1   系统资源缓存池已有，直接生成   ";
                                            newLocalObjectData.currDate = DateTime.Now;
                                            Debugger.Log(tempStr12 + newLocalObjectData.currDate + "！");
                                        }
                                        else
                                        {
                                            newLocalObjectData.prefab_Yoo = YooAssets.LoadAssetAsync<GameObject>(newLocalObjectData.displayName_Qi);

                                            // The handle is kept on newLocalObjectData across the
                                            // yield. The cache is checked again afterwards because
                                            // another coroutine may have cached the same name in
                                            // the meantime.
                                            yield return newLocalObjectData.prefab_Yoo;

                                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(newLocalObjectData.displayName_Qi))
                                            {
                                                AssetMgr.Ins.assetObjsDict.Add(newLocalObjectData.displayName_Qi, newLocalObjectData.prefab_Yoo.AssetObject);
                                            }
                                            newLocalObjectData.spaceObject_Qi = Instantiate(newLocalObjectData.prefab_Yoo.AssetObject as GameObject);
                                            newLocalObjectData.spaceObject_Qi.name = newLocalObjectData.prefab_Yoo.AssetObject.name;

                                            string tempStr12 = "12-2   系统资源缓存池没有，先加载再生成   ";
                                            newLocalObjectData.currDate = DateTime.Now;
                                            Debugger.Log(tempStr12 + newLocalObjectData.currDate + "！");

                                            newLocalObjectData.prefab_Yoo = null;
                                        }

                                        string tempStr13 = "13   系统资源成功生成并初始化信息   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr13 + newLocalObjectData.currDate + "！" + newLocalObjectData.spaceObjData_Qi.displayName);
                                        if (newLocalObjectData.spaceObject_Qi != null)
                                        {
                                            // ObjectCtrl is expected on every built-in prefab. Its
                                            // info, likes and views are set here and set again
                                            // further down with the same values.
                                            ObjectCtrl objectCtrl = newLocalObjectData.spaceObject_Qi.GetComponent<ObjectCtrl>();
                                            objectCtrl.isDeployed = true;
                                            objectCtrl.SetSpaceObjInfo(newLocalObjectData.objInWorldId, newLocalObjectData.fileID_Qi, creator_Qi, newLocalObjectData.displayName_Qi, newLocalObjectData.describe_Qi, newLocalObjectData.url_Qi, newLocalObjectData.seo_Qi, newLocalObjectData.objectType_Qi);
                                            objectCtrl.likes = objLikesVal;
                                            objectCtrl.views = objViewsVal;


                                            newLocalObjectData.spaceObject_Qi.AddComponent<ModelViewTrigger>();

                                            // The object is parented under the Cesium
                                            // georeference. Its globe anchor is set from the
                                            // item's coordinate text in longitude,latitude,height
                                            // order, so 113.9,22.5,10 becomes double3(113.9, 22.5,
                                            // 10) and the anchor moves the object there.
                                            CesiumForUnity.CesiumGlobeAnchor globeAnchor_1 = newLocalObjectData.spaceObject_Qi.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
                                            Transform georeferenceObjTrans = PlayerCoordinates.Ins.georeference.transform;
                                            newLocalObjectData.spaceObject_Qi.transform.parent = georeferenceObjTrans;
                                            newLocalObjectData.spaceObject_Qi.transform.position = Vector3.zero;

                                            // The coordinate must hold at least three
                                            // comma-separated numbers in invariant format. Fewer
                                            // fields, or text that does not parse, throws and ends
                                            // the coroutine.
                                            string[] coordinateArray = newLocalObjectData.item.coordinate.Split(',');

                                            string x = coordinateArray[0];
                                            string y = coordinateArray[1];
                                            string z = coordinateArray[2];
                                            globeAnchor_1.longitudeLatitudeHeight = new double3(double.Parse(x, CultureInfo.InvariantCulture), double.Parse(y, CultureInfo.InvariantCulture), double.Parse(z, CultureInfo.InvariantCulture));

                                            // Only the Y rotation from rotaData is applied, so
                                            // placed objects turn only about their vertical axis.
                                            // Scale is uniform.
                                            newLocalObjectData.spaceObject_Qi.transform.localEulerAngles = new Vector3(0f, newLocalObjectData.spaceObjData_Qi.rotaData.rotaY, 0f);
                                            newLocalObjectData.spaceObject_Qi.transform.localScale = Vector3.one * newLocalObjectData.spaceObjData_Qi.scale;


                                            // GlobalObjectItem records the item id and the owner's
                                            // userId on the object itself.
                                            GlobalObjectItem globalObjectItem_Qi = newLocalObjectData.spaceObject_Qi.AddComponent<GlobalObjectItem>();
                                            globalObjectItem_Qi.Init(newLocalObjectData.item.id, newLocalObjectData.item.userId);

                                            // The whole object hierarchy goes to layer 17 through
                                            // ToolMgr. Every type except photo booths also gets an
                                            // enclosing box collider.
                                            ToolMgr.Ins.ChangeLayer(newLocalObjectData.spaceObject_Qi, 17);
                                            if (newLocalObjectData.objectType_Qi != ObjectType.PhotoBooth)
                                            {
                                                ToolMgr.Ins.AddEnclosingBoxCollider(newLocalObjectData.spaceObject_Qi);
                                            }

                                            // Registers the ObjectCtrl in the three manager
                                            // registries read by the unload pass: by deployed
                                            // type, by server item and by item id. The ContainsKey
                                            // guards keep a repeat from throwing.
                                            if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objectCtrl, ObjectInWorldType.Deployed);
                                            }

                                            if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.ContainsKey(newLocalObjectData.item))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(newLocalObjectData.item, objectCtrl);
                                            }

                                            if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(newLocalObjectData.item.id))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(newLocalObjectData.item.id, objectCtrl);
                                            }

                                            // 添加特征点
                                            var colliders = newLocalObjectData.spaceObject_Qi.GetComponents<Collider>();
                                            // Colliders that are smaller than 20 units on all
                                            // three axes become solid, while larger ones keep
                                            // their isTrigger setting. Bounds sizes are never
                                            // negative, so Abs does not change the test.
                                            if (colliders.Length > 0)
                                            {
                                                for (int i = 0; i < colliders.Length; i++)
                                                {
                                                    if (System.Math.Abs(colliders[i].bounds.size.x) < 20f)
                                                    {
                                                        if (System.Math.Abs(colliders[i].bounds.size.y) < 20f)
                                                        {
                                                            if (System.Math.Abs(colliders[i].bounds.size.z) < 20f)
                                                            {
                                                                colliders[i].isTrigger = false;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            objectCtrl.isDeployed = true;
                                            objectCtrl.SetSpaceObjInfo(newLocalObjectData.objInWorldId, newLocalObjectData.spaceObjData_Qi.fileID, creator_Qi, newLocalObjectData.spaceObjData_Qi.displayName, newLocalObjectData.spaceObjData_Qi.describe, newLocalObjectData.url_Qi, newLocalObjectData.seo_Qi, newLocalObjectData.objectType_Qi);
                                            objectCtrl.likes = objLikesVal;
                                            objectCtrl.views = objViewsVal;

                                            // The camera-view detect cube is created after the
                                            // info is set. The reshow and hiding passes later
                                            // toggle this cube through camViewDetectCubeObj.
                                            objectCtrl.CreateCamViewDetectCube();

                                            // The objsInWorldDict entry marks this id as built.
                                            // The check at the top of this block relies on it to
                                            // skip a rebuild on the next fetch.
                                            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(newLocalObjectData.objInWorldId))
                                            {
                                                GameMgr.Ins.objsInWorldDict.Add(newLocalObjectData.objInWorldId, newLocalObjectData.spaceObject_Qi);
                                            }


                                            // Sit points get their colliders enabled and are moved
                                            // to layer 21, which overrides the layer 17 that
                                            // ChangeLayer just gave the whole hierarchy.
                                            var sitPointCtrls = newLocalObjectData.spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();

                                            if (sitPointCtrls.Length > 0)
                                            {
                                                for (int i = 0; i < sitPointCtrls.Length; i++)
                                                {
                                                    sitPointCtrls[i].GetComponent<Collider>().enabled = true;
                                                    sitPointCtrls[i].gameObject.layer = 21;
                                                }
                                            }


                                            // 艺术品绑定
                                            if (newLocalObjectData.spaceObjData_Qi.artData != null)
                                            {
                                                // Art content is bound by its own coroutine once the
                                                // object exists, so the object appears before its
                                                // picture or video finishes loading.
                                                StartCoroutine(BindSingleArt(newLocalObjectData.spaceObjData_Qi.artData, newLocalObjectData.spaceObject_Qi));
                                            }
                                            // 电子书绑定
                                            if (newLocalObjectData.spaceObjData_Qi.eBookObjData != null)
                                            {
                                                // E-book data on a photo-booth object goes to
                                                // BindSinglePhotoBooth. Any other object passes it
                                                // to BindSingleEBook along with its coordinate text.
                                                if (newLocalObjectData.spaceObjData_Qi.objectType == ObjectType.PhotoBooth.ToString())
                                                {
                                                    StartCoroutine(BindSinglePhotoBooth(newLocalObjectData.spaceObjData_Qi.eBookObjData, newLocalObjectData.spaceObject_Qi));
                                                }
                                                else
                                                {
                                                    StartCoroutine(BindSingleEBook(newLocalObjectData.spaceObjData_Qi.eBookObjData, newLocalObjectData.spaceObject_Qi, newLocalObjectData.item.coordinate));
                                                }
                                            }


                                        }
                                    }
                                    // 自定义模型
                                    else
                                    {
                                        // User models are looked up as files in a per-user,
                                        // per-type disk cache. If no complete file is found, a
                                        // download is started and the object is not built in this
                                        // pass.
                                        string tempStr21 = "21   物体是自定义资源   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr21 + newLocalObjectData.currDate + "！");

                                        bool isContianInModelPrefabCachePool = false;

                                        if (newLocalObjectData.objectType_Qi == ObjectType.Stuff ||
                                           newLocalObjectData.objectType_Qi == ObjectType.Furniture ||
                                           newLocalObjectData.objectType_Qi == ObjectType.Chair ||
                                           newLocalObjectData.objectType_Qi == ObjectType.EBook
                                            )
                                        {
                                            isContianInModelPrefabCachePool = LocalData.modelPrefabsCachePool.Contains(newLocalObjectData.fileID_Qi);

                                        }
                                        else if (newLocalObjectData.objectType_Qi == ObjectType.AssetBundle)
                                        {
                                            isContianInModelPrefabCachePool = LocalData.assetBundlePrefabsCachePool.Contains(newLocalObjectData.fileID_Qi);

                                            Debugger.Log(newLocalObjectData.fileID_Qi + "get cached ab resource " + isContianInModelPrefabCachePool);
                                        }

                                        // 准备进入缓存池
                                        string tempStr22 = "22   缓存池判断结束   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr22 + newLocalObjectData.currDate + "！");

                                        string tempStr23_2 = "23-2   缓存池拥没有对应资源，继续下行   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr23_2 + newLocalObjectData.currDate + "！");

                                        // Both references start empty for each item. prefab_Qi
                                        // staying null is what later sends the item to the
                                        // download branch.
                                        newLocalObjectData.prefab_Qi = null;
                                        newLocalObjectData.ab_Qi = null;

                                        string modelFilePathPrefix = string.Empty;

                                        // The FileType name is the cache subfolder for this type;
                                        // for example, a Chair is cached under UserCahceData/<user
                                        // id>/Model3D_Chair.
                                        switch (newLocalObjectData.objectType_Qi)
                                        {
                                            case ObjectType.Stuff: modelFilePathPrefix = FileType.Model3D_Stuff.ToString(); break;
                                            case ObjectType.Furniture: modelFilePathPrefix = FileType.Model3D_Furniture.ToString(); break;
                                            case ObjectType.AssetBundle: modelFilePathPrefix = FileType.AssetBundle.ToString(); break;
                                            case ObjectType.Chair: modelFilePathPrefix = FileType.Model3D_Chair.ToString(); break;
                                            case ObjectType.EBook: modelFilePathPrefix = FileType.EBook.ToString(); break;
                                        }

                                        // The folder is created before any file checks so that a
                                        // later download has somewhere to write.
                                        string savedWidgetFolder = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/" + modelFilePathPrefix;

                                        if (!Directory.Exists(savedWidgetFolder))
                                        {
                                            Directory.CreateDirectory(savedWidgetFolder);
                                        }


                                        if (string.IsNullOrEmpty(newLocalObjectData.fileName_Qi))
                                        {
                                            newLocalObjectData.fileName_Qi = (DateTime.Now.Minute + DateTime.Now.Hour).ToString() + ".ab";
                                        }

                                        // Path.GetFileName keeps only the last segment of the
                                        // server file name, so a name such as a/b/m.fbx is cached
                                        // as m.fbx directly in the type folder.
                                        string objFilePath_0 = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/" + modelFilePathPrefix + "/" + Path.GetFileName(newLocalObjectData.fileName_Qi);
                                        newLocalObjectData.modelFilePath = objFilePath_0;

                                        Debugger.Log("9999999" + newLocalObjectData.modelFilePath);

                                        bool getFileResult = false;
                                        // The cached file counts as complete only if it exists,
                                        // its size could be read, and that size equals fileSize
                                        // from the server. A 4,000,000-byte partial copy of a
                                        // 6,000,000-byte file therefore falls through to the
                                        // download branch.
                                        ulong size = FileHelper.GetFileSize(newLocalObjectData.modelFilePath, out getFileResult);

                                        string tempStr24 = "24   计算本地磁盘是否具有对应的缓存文件及其文件大小是否与服务器一致   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr24 + newLocalObjectData.currDate + "！");

                                        newLocalObjectData.lowQuaObj = null;

                                        newLocalObjectData.tempRepObj = null;

                                        // 缓存文件存在 并且 文件大小正确
                                        if (
                                            (File.Exists(newLocalObjectData.modelFilePath) && getFileResult) &&
                                            (size == newLocalObjectData.fileSize_Qi)
                                            )
                                        {

                                            // The waiting hint is closed as soon as a complete
                                            // cached file is found, before the model is read.
                                            if (MS.UIMgr.Ins.GetUI<UIOperateWaitHint>() != null)
                                            {
                                                MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
                                            }

                                            Debugger.Log("301   本地有缓存文件且文件完整   " + DateTime.Now + "！");

                                            // Only these three types read a cached model file
                                            // here. prefab_Qi stays null for any other type
                                            // reaching this point.
                                            if (newLocalObjectData.objectType_Qi == ObjectType.Stuff ||
                                                   newLocalObjectData.objectType_Qi == ObjectType.Furniture ||
                                                   newLocalObjectData.objectType_Qi == ObjectType.Chair
                                                   )
                                            {

                                                // The state object starts with LoadingModel true and
                                                // LoadModelFromDiskResult false. Only the callbacks
                                                // handed to the loader below change these flags.
                                                IEAModelFileInReadingObjData iEAModelFileInReadingObjData_0 = new IEAModelFileInReadingObjData();

                                                iEAModelFileInReadingObjData_0.LoadingModel = true;
                                                iEAModelFileInReadingObjData_0.LoadModelFromDiskResult = false;
                                                // TriLib's first callback here is an empty lambda.
                                                // The state object's OnLoad is passed in the
                                                // materials-loaded slot and OnError in the error
                                                // slot, so the wait below also covers textures and
                                                // materials.
                                                newLocalObjectData.assetLoaderContext = AssetLoader.LoadModelFromFile(newLocalObjectData.modelFilePath, (obj) => { }, iEAModelFileInReadingObjData_0.OnLoad,
                                                    null, iEAModelFileInReadingObjData_0.OnError, null, newLocalObjectData.assetLoaderOptions, null);
                                                // Polls once per frame until a callback clears
                                                // LoadingModel. UniTask.NextFrame is yielded as an
                                                // ordinary object, which a Unity coroutine treats as
                                                // a one-frame wait.
                                                while (iEAModelFileInReadingObjData_0.LoadingModel)
                                                {
                                                    yield return UniTask.NextFrame();
                                                }

                                                // On success, the loaded RootGameObject becomes the
                                                // prefab. On failure prefab_Qi stays null and the
                                                // download branch below runs, deleting the file that
                                                // failed to load.
                                                if (iEAModelFileInReadingObjData_0.LoadModelFromDiskResult)
                                                {
                                                    newLocalObjectData.prefab_Qi = newLocalObjectData.assetLoaderContext.RootGameObject;

                                                    string tempStr23 = "302-1   读取模型文件并加载到内存中生成物体成功   ";
                                                    newLocalObjectData.currDate = DateTime.Now;
                                                    Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");


                                                }
                                                else
                                                {
                                                    string tempStr23 = "302-1   读取模型文件并加载到内存中生成物体失败   ";
                                                    newLocalObjectData.currDate = DateTime.Now;
                                                    Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");
                                                }

                                                // Both references are dropped once the result has
                                                // been read; the loaded hierarchy stays reachable
                                                // through prefab_Qi.
                                                iEAModelFileInReadingObjData_0 = null;

                                                newLocalObjectData.assetLoaderContext = null;
                                            }
                                            else if (newLocalObjectData.objectType_Qi == ObjectType.AssetBundle)
                                            {
                                                Debugger.Log("开始加载ab包");

                                                string subABFilePrefixPath = Path.GetFileNameWithoutExtension(newLocalObjectData.modelFilePath).Split('_').Last();
                                                Debugger.Log("开始加载ab包名称 = " + subABFilePrefixPath);

                                                if (!GameMgr.Ins.assetBundlesDict.ContainsKey(newLocalObjectData.fileName_Qi))
                                                {
                                                    // ab
                                                    AssetBundleCreateRequest assetBundleCreateRequest = AssetBundle.LoadFromFileAsync(newLocalObjectData.modelFilePath);

                                                    yield return assetBundleCreateRequest;

                                                    AssetBundle assetBundle = assetBundleCreateRequest.assetBundle;
                                                    if (assetBundle != null)
                                                    {
                                                        Debugger.Log("获取ab包成功");

                                                        AssetBundleRequest objectAssetBundleRequest = assetBundle.LoadAssetAsync<GameObject>(subABFilePrefixPath);
                                                        // 协程
                                                        yield return objectAssetBundleRequest;

                                                        GameObject prefab = (GameObject)objectAssetBundleRequest.asset;
                                                        if (prefab != null)
                                                        {
                                                            GameMgr.Ins.assetBundlesDict.Add(newLocalObjectData.fileName_Qi, assetBundle);
                                                            Debugger.Log("从ab包生成游戏物体成功");
                                                            newLocalObjectData.prefab_Qi = prefab;
                                                            newLocalObjectData.ab_Qi = assetBundle;

                                                            string tempStr23 = "302-2   解压AB文件并加载到内存中生成物体成功   ";
                                                            newLocalObjectData.currDate = DateTime.Now;
                                                            Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");

                                                        }
                                                        else
                                                        {
                                                            string tempStr23 = "302-2   从内AB包中生成对应物体失败   ";
                                                            newLocalObjectData.currDate = DateTime.Now;
                                                            Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");
                                                        }
                                                        objectAssetBundleRequest = null;

                                                    }
                                                    else
                                                    {
                                                        string tempStr23 = "302-2   从内存流中加载AB文件失败   ";
                                                        newLocalObjectData.currDate = DateTime.Now;
                                                        Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");
                                                    }

                                                    assetBundleCreateRequest = null;
                                                    assetBundle = null;
                                                }
                                                else
                                                {
                                                    AssetBundle assetBundle = GameMgr.Ins.assetBundlesDict[newLocalObjectData.fileName_Qi];

                                                    if (assetBundle != null)
                                                    {
                                                        Debugger.Log("获取ab包成功");

                                                        AssetBundleRequest objectAssetBundleRequest = assetBundle.LoadAssetAsync<GameObject>(subABFilePrefixPath);
                                                        // 协程
                                                        yield return objectAssetBundleRequest;

                                                        GameObject prefab = (GameObject)objectAssetBundleRequest.asset;
                                                        if (prefab != null)
                                                        {
                                                            Debugger.Log("从ab包生成游戏物体成功");
                                                            newLocalObjectData.prefab_Qi = prefab;
                                                            newLocalObjectData.ab_Qi = assetBundle;

                                                            string tempStr23 = "302-2   解压AB文件并加载到内存中生成物体成功   ";
                                                            newLocalObjectData.currDate = DateTime.Now;
                                                            Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");

                                                        }
                                                        else
                                                        {
                                                            string tempStr23 = "302-2   从内AB包中生成对应物体失败   ";
                                                            newLocalObjectData.currDate = DateTime.Now;
                                                            Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");
                                                        }
                                                        objectAssetBundleRequest = null;

                                                    }
                                                    else
                                                    {
                                                        string tempStr23 = "302-2   从内存流中加载AB文件失败   ";
                                                        newLocalObjectData.currDate = DateTime.Now;
                                                        Debugger.Log(tempStr23 + newLocalObjectData.currDate + "！");
                                                    }

                                                    assetBundle = null;
                                                }

                                                subABFilePrefixPath = null;

                                            }


                                            if (newLocalObjectData.prefab_Qi != null)
                                            {
                                                string tempStr31 = "303   对即将添加到内存池的预制体做初始化工作   ";
                                                newLocalObjectData.currDate = DateTime.Now;
                                                Debugger.Log(tempStr31 + newLocalObjectData.currDate + "！");

                                                // The prefab is named after displayName and given an
                                                // ObjectCtrl and ExposeToEditor before it is cached,
                                                // so every clone made from it carries them.
                                                newLocalObjectData.prefab_Qi.name = newLocalObjectData.displayName_Qi;

                                                ObjectCtrl prefabObjectCtrl = newLocalObjectData.prefab_Qi.AddComponent<ObjectCtrl>();
                                                // 预制体已经是被部署过的物体了
                                                prefabObjectCtrl.isDeployed = true;

                                                // 让UnityEditor更容易编辑物体的参数
                                                newLocalObjectData.prefab_Qi.AddComponent<ExposeToEditor>();

                                                if (newLocalObjectData.objectType_Qi == ObjectType.Stuff || newLocalObjectData.objectType_Qi == ObjectType.Furniture || newLocalObjectData.objectType_Qi == ObjectType.Chair)
                                                {
                                                    // Model prefabs are deactivated and parked under the
                                                    // model cache pool's root, then registered by fileID
                                                    // with their size and creation time. The inactive
                                                    // prefab is never shown; only its clones are.
                                                    newLocalObjectData.prefab_Qi.SetActive(false);
                                                    newLocalObjectData.prefab_Qi.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                                                    newLocalObjectData.prefab_Qi.transform.localPosition = Vector3.zero;
                                                    newLocalObjectData.prefab_Qi.transform.localScale = Vector3.one;

                                                    Model3DPrefabData newModelPrefabData = new Model3DPrefabData();
                                                    newModelPrefabData.id = newLocalObjectData.fileID_Qi;
                                                    newModelPrefabData.size = newLocalObjectData.fileSize_Qi;
                                                    newModelPrefabData.creationTime = DateTime.Now;
                                                    newModelPrefabData.prefab = newLocalObjectData.prefab_Qi;
                                                    LocalData.modelPrefabsCachePool.AddModelPrefab(newModelPrefabData);

                                                    Debugger.Log("添加到内存池:" + newLocalObjectData.fileID_Qi);

                                                }
                                                else if (newLocalObjectData.objectType_Qi == ObjectType.AssetBundle)
                                                {
                                                    List<FileData> fileDataList = new List<FileData>();

                                                    foreach (SingleObjectInWorld singleObjectData in newLocalObjectData.dataInWorldMap.singleObjectsData)
                                                    {
                                                        FileData fileData = new FileData();

                                                        fileData.id = singleObjectData.fileID;
                                                        fileData.name = singleObjectData.displayName;
                                                        fileData.fileName = singleObjectData.fileName;
                                                        fileData.fileSize = singleObjectData.fileSize;

                                                        switch (singleObjectData.objectType)
                                                        {
                                                            case "Stuff":
                                                                fileData.fileType = FileType.Model3D_Stuff.ToString();
                                                                break;
                                                            case "Furniture":
                                                                fileData.fileType = FileType.Model3D_Furniture.ToString();
                                                                break;
                                                            case "Chair":
                                                                fileData.fileType = FileType.Model3D_Chair.ToString();
                                                                break;
                                                            case "EBook":
                                                                fileData.fileType = FileType.EBook.ToString();
                                                                break;
                                                            case "AssetBundle":
                                                                fileData.fileType = FileType.AssetBundle.ToString();
                                                                break;
                                                        }

                                                        fileData.description = singleObjectData.describe;

                                                        fileDataList.Add(fileData);
                                                    }

                                                    prefabObjectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", newLocalObjectData.fileID_Qi, newLocalObjectData.displayName_Qi, newLocalObjectData.fileName_Qi, newLocalObjectData.fileSize_Qi, newLocalObjectData.describe_Qi, newLocalObjectData.url_Qi, newLocalObjectData.seo_Qi, newLocalObjectData.objectType_Qi);

                                                    AssetBundlePrefabData newAssetBundlePrefabData = new AssetBundlePrefabData();
                                                    newAssetBundlePrefabData.id = newLocalObjectData.fileID_Qi;
                                                    newAssetBundlePrefabData.size = newLocalObjectData.fileSize_Qi;
                                                    newAssetBundlePrefabData.creationTime = DateTime.Now;
                                                    newAssetBundlePrefabData.prefab = newLocalObjectData.prefab_Qi;
                                                    newAssetBundlePrefabData.AB = newLocalObjectData.ab_Qi;

                                                    LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(newAssetBundlePrefabData);

                                                    Debugger.Log("添加到内存池ab:" + newLocalObjectData.fileID_Qi);

                                                    newLocalObjectData.prefab_Qi.AddComponent<SpaceObj_Life_Qi>().Init(newLocalObjectData.fileID_Qi, newLocalObjectData.objectType_Qi, false);

                                                    if (newLocalObjectData.objectType_Qi != ObjectType.PhotoBooth)
                                                    {
                                                        ToolMgr.Ins.AddEnclosingBoxCollider(newLocalObjectData.prefab_Qi);
                                                    }
                                                }

                                                string tempStr32 = "304   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体   ";
                                                newLocalObjectData.currDate = DateTime.Now;
                                                Debugger.Log(tempStr32 + newLocalObjectData.currDate + "！");

                                                // Cloning the inactive prefab produces an inactive
                                                // clone, which is activated explicitly once
                                                // fileDataList and isDeployed are set.
                                                newLocalObjectData.spaceObject_Qi = Instantiate(newLocalObjectData.prefab_Qi);

                                                newLocalObjectData.spaceObject_Qi.GetComponent<ObjectCtrl>().fileDataList = prefabObjectCtrl.fileDataList;

                                                newLocalObjectData.spaceObject_Qi.GetComponent<ObjectCtrl>().isDeployed = true;
                                                newLocalObjectData.spaceObject_Qi.SetActive(true);

                                                newLocalObjectData.tempRepObj = newLocalObjectData.spaceObject_Qi;

                                                string tempStr34 = "305   实例化结束   ";
                                                newLocalObjectData.currDate = DateTime.Now;
                                                Debugger.Log(tempStr34 + newLocalObjectData.currDate + "！");

                                                if (newLocalObjectData.spaceObject_Qi != null)
                                                {
                                                    newLocalObjectData.spaceObject_Qi.AddComponent<ModelViewTrigger>();
                                                    // SpaceMapPosPage is added in both map modes, but
                                                    // only the Mapbox branch passes it the coordinate
                                                    // text.
                                                    SpaceMapPosPage spaceMapPosPage = newLocalObjectData.spaceObject_Qi.AddComponent<SpaceMapPosPage>();

                                                    // Placement depends on the map. Cesium mode parents
                                                    // the clone under the georeference and sets a globe
                                                    // anchor from longitude, latitude and height. Mapbox
                                                    // mode places it with
                                                    // AbstractMap.GeoToWorldPosition, using the second
                                                    // value as latitude and the first as longitude, and
                                                    // the true argument makes the map supply the height
                                                    // instead of the third value.
                                                    if (!GameStart.isMapbox)
                                                    {
                                                        CesiumForUnity.CesiumGlobeAnchor globeAnchor_1 = newLocalObjectData.spaceObject_Qi.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();

                                                        Transform georeferenceObjTrans = PlayerCoordinates.Ins.georeference.transform;
                                                        newLocalObjectData.spaceObject_Qi.transform.parent = georeferenceObjTrans;
                                                        newLocalObjectData.spaceObject_Qi.transform.position = Vector3.zero;

                                                        string[] coordinateArray = newLocalObjectData.item.coordinate.Split(',');

                                                        string x = coordinateArray[0];
                                                        string y = coordinateArray[1];
                                                        string z = coordinateArray[2];
                                                        globeAnchor_1.longitudeLatitudeHeight = new double3(double.Parse(x, CultureInfo.InvariantCulture), double.Parse(y, CultureInfo.InvariantCulture), double.Parse(z, CultureInfo.InvariantCulture));

                                                        newLocalObjectData.spaceObject_Qi.transform.localEulerAngles = new Vector3(0f, newLocalObjectData.spaceObjData_Qi.rotaData.rotaY, 0f);
                                                        newLocalObjectData.spaceObject_Qi.transform.localScale = Vector3.one * newLocalObjectData.spaceObjData_Qi.scale;
                                                    }
                                                    else
                                                    {
                                                        newLocalObjectData.spaceObject_Qi.transform.position = Vector3.zero;

                                                        string[] coordinateArray = newLocalObjectData.item.coordinate.Split(',');

                                                        string x = coordinateArray[0];
                                                        string y = coordinateArray[1];
                                                        string z = coordinateArray[2];
                                                        spaceMapPosPage.SetLonLat(y, x);

                                                        // GeoToWorldPosition takes latitude first, which is
                                                        // why y, the second field, is parsed ahead of x.
                                                        newLocalObjectData.spaceObject_Qi.transform.position = AbstractMap.Instance.GeoToWorldPosition(new(double.Parse(y, CultureInfo.InvariantCulture), double.Parse(x, CultureInfo.InvariantCulture)), true);
                                                        newLocalObjectData.spaceObject_Qi.transform.localEulerAngles = new Vector3(0f, newLocalObjectData.spaceObjData_Qi.rotaData.rotaY, 0f);
                                                        newLocalObjectData.spaceObject_Qi.transform.localScale = Vector3.one * newLocalObjectData.spaceObjData_Qi.scale;
                                                    }

                                                    ObjectCtrl objectCtrl = newLocalObjectData.spaceObject_Qi.GetComponent<ObjectCtrl>();
                                                    objectCtrl.isDeployed = true;

                                                    // Each clone gets its own GlobalObjectItem with this
                                                    // item's id and owner, even when several items share
                                                    // one cached prefab.
                                                    GlobalObjectItem globalObjectItem_Qi = newLocalObjectData.spaceObject_Qi.AddComponent<GlobalObjectItem>();
                                                    globalObjectItem_Qi.Init(newLocalObjectData.item.id, newLocalObjectData.item.userId);

                                                    ToolMgr.Ins.ChangeLayer(newLocalObjectData.spaceObject_Qi, 17);
                                                    if (newLocalObjectData.objectType_Qi != ObjectType.PhotoBooth)
                                                    {
                                                        ToolMgr.Ins.AddEnclosingBoxCollider(newLocalObjectData.spaceObject_Qi);
                                                    }

                                                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objectCtrl, ObjectInWorldType.Deployed);
                                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(newLocalObjectData.item, objectCtrl);
                                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(newLocalObjectData.item.id, objectCtrl);



                                                    if (newLocalObjectData.objectType_Qi == ObjectType.AssetBundle)
                                                    {
                                                        objectCtrl.SetSpaceObjInfo(string.Empty, newLocalObjectData.spaceObjData_Qi.fileID, creator_Qi, newLocalObjectData.spaceObjData_Qi.displayName, newLocalObjectData.spaceObjData_Qi.describe, string.Empty, string.Empty, newLocalObjectData.objectType_Qi);

                                                        objectCtrl.likes = newLocalObjectData.item.likes;
                                                        objectCtrl.views = newLocalObjectData.item.views;

                                                        objectCtrl.CreateCamViewDetectCube();
                                                    }
                                                    else
                                                    {

                                                        // 添加特征点
                                                        var colliders = newLocalObjectData.spaceObject_Qi.GetComponents<Collider>();
                                                        if (colliders.Length > 0)
                                                        {
                                                            for (int i = 0; i < colliders.Length; i++)
                                                            {
                                                                if (System.Math.Abs(colliders[i].bounds.size.x) < 20f)
                                                                {
                                                                    if (System.Math.Abs(colliders[i].bounds.size.y) < 20f)
                                                                    {
                                                                        if (System.Math.Abs(colliders[i].bounds.size.z) < 20f)
                                                                        {
                                                                            colliders[i].isTrigger = false;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        objectCtrl.SetSpaceObjInfo(string.Empty, newLocalObjectData.spaceObjData_Qi.fileID, creator_Qi, newLocalObjectData.spaceObjData_Qi.displayName, newLocalObjectData.spaceObjData_Qi.describe, string.Empty, string.Empty, newLocalObjectData.objectType_Qi);
                                                        // Model clones get info and a camera-view cube but
                                                        // no likes or views in this path, and are then
                                                        // recorded in objsInWorldDict by item id.
                                                        objectCtrl.CreateCamViewDetectCube();


                                                        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(newLocalObjectData.objInWorldId))
                                                        {
                                                            GameMgr.Ins.objsInWorldDict.Add(newLocalObjectData.objInWorldId, newLocalObjectData.spaceObject_Qi);
                                                        }
                                                    }

                                                    var sitPointCtrls = newLocalObjectData.spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();
                                                    if (sitPointCtrls.Length > 0)
                                                    {

                                                        for (int i = 0; i < sitPointCtrls.Length; i++)
                                                        {
                                                            sitPointCtrls[i].GetComponent<Collider>().enabled = true;
                                                            sitPointCtrls[i].gameObject.layer = 21;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // 本地没有可用的模型，从服务器下载
                                        if (newLocalObjectData.prefab_Qi == null)
                                        {
                                            // Reached when no cached file was usable or reading it
                                            // failed. A download is started, and the object is
                                            // built on a later pass.
                                            string tempStr401 = "401   本地无缓存文件或者文件不完整   ";
                                            newLocalObjectData.currDate = DateTime.Now;
                                            Debugger.Log(tempStr401 + newLocalObjectData.currDate + "！");

                                            // 低清文件
                                            if (!string.IsNullOrEmpty(newLocalObjectData.item.lowClearJson) && newLocalObjectData.objectType_Qi == ObjectType.AssetBundle)
                                            {
                                                string tempStrLow = "AssetBundle存在低清文件   ";
                                                newLocalObjectData.currDate = DateTime.Now;
                                                Debugger.Log(tempStrLow + newLocalObjectData.currDate + "！");

                                                string tempModelFilePath = string.Empty;

                                                SingleObjectTemplateDataInWorldMap lowClearDataInWorldMap = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(newLocalObjectData.item.lowClearJson);

                                                string tempStrLow1 = "解析要生成的低清物体的信息   ";
                                                newLocalObjectData.currDate = DateTime.Now;
                                                Debugger.Log(tempStrLow1 + newLocalObjectData.currDate + "！");

                                                SingleObjectInWorld lowClearObjData = lowClearDataInWorldMap.singleObjectsData[0];

                                                tempModelFilePath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/" + modelFilePathPrefix + "/temp" + Path.GetFileName(lowClearObjData.fileName);

                                                string lowClearUrl = "https://www.worldhub.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + lowClearObjData.fileID + "&thumbnail=" + false;

                                                Debugger.Log("888 低清存储地址 " + tempModelFilePath + "  " + DateTime.Now + "！");
                                                Debugger.Log("999 低清下载地址 " + HideSessionInUrl(lowClearUrl) + "  " + DateTime.Now + "！");

                                                DownloadFile lowClearDownloadFile = new DownloadFile(lowClearUrl, tempModelFilePath);
                                                lowClearDownloadFile.Load();

                                                if (!GameMgr.Ins.loadingFilesDict.ContainsKey(lowClearObjData.fileName))
                                                {
                                                    GameMgr.Ins.loadingFilesDict.Add(lowClearObjData.fileName, lowClearDownloadFile);
                                                }
                                            }

                                            string tempFileSuffix = string.Empty;
                                            // A file still at this path failed the checks above,
                                            // so it is deleted before the new download. If the
                                            // delete throws, a Guid plus .ab is appended to the
                                            // path, so m.fbx becomes m.fbx<guid>.ab and the
                                            // download goes to a new file.
                                            if (File.Exists(newLocalObjectData.modelFilePath))
                                            {
                                                Debugger.Log("本模型已在本地拥有缓存文件，但是不完整，错误文件！" + newLocalObjectData.modelFilePath + "," + newLocalObjectData.spaceObjData_Qi.displayName);
                                                try
                                                {
                                                    File.Delete(newLocalObjectData.modelFilePath);
                                                }
                                                catch (Exception e)
                                                {
                                                    Debugger.LogError("delete " + newLocalObjectData.modelFilePath + " error:" + e.Message + "," + newLocalObjectData.spaceObjData_Qi.displayName);
                                                    tempFileSuffix = Guid.NewGuid().ToString() + ".ab";
                                                    newLocalObjectData.modelFilePath = newLocalObjectData.modelFilePath + tempFileSuffix;
                                                }
                                            }

                                            string tempStr402 = "402   开始下载文件到本地磁盘   ";
                                            newLocalObjectData.currDate = DateTime.Now;
                                            Debugger.Log(tempStr402 + newLocalObjectData.currDate + "！");

                                            // The download URL asks for the full file, not a
                                            // thumbnail, and uses the fileID rather than the item
                                            // id.
                                            string downloadUrl = "https://www.worldhub.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + newLocalObjectData.fileID_Qi + "&thumbnail=" + false;
                                            Debugger.Log("当前下载地址为 = " + HideSessionInUrl(downloadUrl));

                                            // Load starts the DownloadFile, and the download is
                                            // kept in loadingFilesDict under the file name.
                                            // Nothing else in this method waits for it to finish.
                                            DownloadFile downloadFile = new DownloadFile(downloadUrl, newLocalObjectData.modelFilePath);
                                            downloadFile.Load();

                                            if (!GameMgr.Ins.loadingFilesDict.ContainsKey(newLocalObjectData.fileName_Qi))
                                            {
                                                GameMgr.Ins.loadingFilesDict.Add(newLocalObjectData.fileName_Qi, downloadFile);
                                            }
                                        }
                                    }


                                }
                                else
                                {
                                    // For an object that is already built, only the info is
                                    // refreshed, and its camera-view cube is shown, enabled and
                                    // put back in deployedCamViewDetectCubesList, undoing what the
                                    // hiding pass did if the object had left the list.
                                    if (GameMgr.Ins.objsInWorldDict.ContainsKey(newLocalObjectData.objInWorldId))
                                    {
                                        ObjectCtrl objCtr = GameMgr.Ins.objsInWorldDict[newLocalObjectData.objInWorldId].GetComponent<ObjectCtrl>();
                                        objCtr.isDeployed = true;
                                        objCtr.SetSpaceObjInfo(string.Empty, newLocalObjectData.spaceObjData_Qi.fileID, creator_Qi, newLocalObjectData.spaceObjData_Qi.displayName, newLocalObjectData.spaceObjData_Qi.describe, string.Empty, string.Empty, newLocalObjectData.objectType_Qi);
                                        if (objCtr.camViewDetectCubeObj != null)
                                        {
                                            CamViewDetectCube camViewDetectCubeObj = objCtr.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                            camViewDetectCubeObj.GetComponent<Renderer>().enabled = true;
                                            camViewDetectCubeObj.enabled = true;

                                            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objCtr.camViewDetectCubeObj))
                                            {
                                                GameMgr.Ins.deployedCamViewDetectCubesList.Add(objCtr.camViewDetectCubeObj);
                                            }
                                        }
                                    }
                                }
                            }

                            // AssetBundle物体
                            if (newLocalObjectData.objectType_Qi == ObjectType.AssetBundle)
                            {
                                // AssetBundle items arrive here after skipping the model block. A
                                // bundle object is built from the entry made for the running
                                // platform, not from the first entry.
                                loadABObjCount++;
                                Debugger.Log("load ab obj count==================" + loadABObjCount);

                                string platformStr = string.Empty;

                                // PC
                                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                                {
                                    // Each platform maps to a marker looked for in file names;
                                    // both editors count as their desktop platform, so the Windows
                                    // editor picks entries whose fileName contains windows.
                                    platformStr = "windows";
                                }
                                // MacOS
                                else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
                                {
                                    platformStr = "macos";
                                }
                                // Android
                                else if (Application.platform == RuntimePlatform.Android)
                                {
                                    platformStr = "android";
                                }
                                // IOS
                                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                                {
                                    platformStr = "ios";
                                }
                                // WebGL
                                else if (Application.platform == RuntimePlatform.WebGLPlayer)
                                {
                                    platformStr = "webgl";
                                }

                                Debugger.Log("platform==================" + platformStr);

                                // Takes the first entry whose fileName contains the marker. If
                                // none does, spaceObjData_Qi keeps the first entry that was picked
                                // earlier.
                                foreach (SingleObjectInWorld singleObjectData in newLocalObjectData.dataInWorldMap.singleObjectsData)
                                {
                                    if (singleObjectData.fileName.Contains(platformStr))
                                    {
                                        newLocalObjectData.spaceObjData_Qi = singleObjectData;
                                        break;
                                    }
                                }
                                // Copied into locals from the chosen platform entry; every later
                                // step in this block uses these rather than newLocalObjectData's
                                // fields.
                                string objInWorldId_Qi = newLocalObjectData.item.id;
                                string creator_Qi = newLocalObjectData.item.userId;

                                string fileID_Qi = newLocalObjectData.spaceObjData_Qi.fileID;
                                string displayName_Qi = newLocalObjectData.spaceObjData_Qi.displayName;
                                string fileName_Qi = newLocalObjectData.spaceObjData_Qi.fileName;
                                ulong fileSize_Qi = newLocalObjectData.spaceObjData_Qi.fileSize;

                                int objLikesVal = newLocalObjectData.item.likes;
                                int objViewsVal = newLocalObjectData.item.views;

                                Debugger.Log("assetBundleFilePath==================likes" + objLikesVal);
                                Debugger.Log("assetBundleFilePath==================views" + objViewsVal);

                                // 附近的所有物体字典
                                string str_0 = objInWorldId_Qi + "_" + currCoordinate;
                                // Records the chosen platform entry under the id_coordinate key,
                                // unless the first pass or another item already stored that key.
                                if (!GameMgr.Ins.currAroundObjsDataDict.ContainsKey(str_0))
                                {
                                    GameMgr.Ins.currAroundObjsDataDict.Add(str_0, newLocalObjectData.spaceObjData_Qi);
                                }

                                // The bundle URL asks for the full file by fileID; it is used only
                                // if the local copy is missing or has the wrong size.
                                string arUrl = "https://www.worldhub.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileID_Qi + "&thumbnail=" + false;

                                // 本地下载
                                string savedWidgetFolder_1 = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/AssetBundle";
                                // Bundles are cached per user under UserCahceData/<user
                                // id>/AssetBundle, with only the last segment of the server file
                                // name kept.
                                string assetBundleFilePath = savedWidgetFolder_1 + "/" + Path.GetFileName(fileName_Qi);

                                // 分地点的字典
                                if (!GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(newLocalObjectData.item.id))
                                {
                                    // 加载点
                                    GameObject ABObjPoint = new GameObject("ABObjPoint_" + newLocalObjectData.item.id);
                                    // The load point is an empty object under the georeference
                                    // whose globe anchor is set from the item's coordinate, so the
                                    // load effect can be placed where the object will appear.
                                    ABObjPoint.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                                    ABObjPoint.transform.position = Vector3.zero;
                                    ABObjPoint.transform.eulerAngles = Vector3.zero;
                                    ABObjPoint.transform.localScale = Vector3.one;
                                    CesiumForUnity.CesiumGlobeAnchor globeAnchor_1 = ABObjPoint.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();

                                    string[] coordinateArray = newLocalObjectData.item.coordinate.Split(',');

                                    string x = coordinateArray[0];
                                    string y = coordinateArray[1];
                                    string z = coordinateArray[2];
                                    globeAnchor_1.longitudeLatitudeHeight = new double3(double.Parse(x, CultureInfo.InvariantCulture), double.Parse(y, CultureInfo.InvariantCulture), double.Parse(z, CultureInfo.InvariantCulture));

                                    // 加载动画
                                    Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

                                    string prefabName = "ObjLoadEffect";

                                    GameObject ABObjLoadEffect = null;

                                    // The effect prefab is cloned from the shared cache, or loaded
                                    // through YooAsset and cached. Its name gets the item id
                                    // appended, so each point's effect has a unique name.
                                    if (dict.ContainsKey(prefabName))
                                    {
                                        ABObjLoadEffect = GameObject.Instantiate(dict[prefabName] as GameObject);
                                        ABObjLoadEffect.name = dict[prefabName].name + "_" + newLocalObjectData.item.id;
                                    }
                                    else
                                    {
                                        var prefab_0 = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                                        yield return prefab_0;

                                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                                        {
                                            AssetMgr.Ins.assetObjsDict.Add(prefabName, prefab_0.AssetObject);
                                        }
                                        ABObjLoadEffect = Instantiate(prefab_0.AssetObject as GameObject);
                                        ABObjLoadEffect.name = prefab_0.AssetObject.name + "_" + newLocalObjectData.item.id;
                                    }

                                    // The effect is parented to the 3D UI container with
                                    // worldPositionStays false, shrunk to a quarter of its size
                                    // and moved to the point's world position. ObjLoadEffect
                                    // receives the id, file name, local path and size.
                                    Transform linksTran = MS.UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
                                    ABObjLoadEffect.transform.SetParent(linksTran, false);
                                    ABObjLoadEffect.transform.localScale = Vector3.one / 4f;
                                    ABObjLoadEffect.transform.position = ABObjPoint.transform.position;
                                    ABObjLoadEffect.GetComponent<ObjLoadEffect>().SetObjLoadEffectInfo(objInWorldId_Qi, fileName_Qi, assetBundleFilePath, fileSize_Qi);

                                    // The list holds the point first and the effect second, and
                                    // every later show or hide toggles both together.
                                    List<GameObject> tempLoadEfectsList = new List<GameObject>();

                                    if (!tempLoadEfectsList.Contains(ABObjPoint))
                                    {
                                        tempLoadEfectsList.Add(ABObjPoint);
                                    }
                                    if (!tempLoadEfectsList.Contains(ABObjLoadEffect))
                                    {
                                        tempLoadEfectsList.Add(ABObjLoadEffect);
                                    }

                                    // Created once per item id. Later fetches go to the else
                                    // branch and only reactivate the stored objects.
                                    GameMgr.Ins.ABPoints_LoadEfectsDict.Add(newLocalObjectData.item.id, tempLoadEfectsList);

                                    ABObjPoint = null;
                                    prefabName = null;
                                }
                                else
                                {

                                    // Reactivating the stored point and effect shows the loading
                                    // marker again until this pass builds or reshows the object.
                                    List<GameObject> loadEffectList = GameMgr.Ins.ABPoints_LoadEfectsDict[newLocalObjectData.item.id];

                                    if (loadEffectList.Count > 0)
                                    {
                                        for (int i = 0; i < loadEffectList.Count; i++)
                                        {
                                            loadEffectList[i].SetActive(true);
                                        }
                                    }
                                }

                                if (!tempOtherObjIdList.Contains(objInWorldId_Qi))
                                {
                                    tempOtherObjIdList.Add(objInWorldId_Qi);
                                }

                                // An id already in objsInWorldDict is only shown again. Otherwise
                                // the prefab comes from the open-bundle dictionary, a size-checked
                                // local file or a download, tried in that order.
                                if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId_Qi))
                                {
                                    Debugger.Log("assetBundleFilePath==================" + assetBundleFilePath);
                                    // The asset inside a bundle is named by the part of the file
                                    // name after its last underscore; house_windows_lamp.ab gives
                                    // lamp, and a name with no underscore is used whole.
                                    string assetName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();

                                    bool getABFileResult = false;
                                    GameObject prefab_Qi = null;
                                    AssetBundle assetBundle = null;

                                    // assetBundlesDict holds one open bundle per file name. Unity
                                    // does not load the same bundle file twice at once, so a
                                    // bundle that is already open is reused from the dictionary.
                                    if (!GameMgr.Ins.assetBundlesDict.ContainsKey(fileName_Qi))
                                    {
                                        // AssetBundle内有
                                        if (File.Exists(assetBundleFilePath))
                                        {
                                            ulong assetBundleFileSize = FileHelper.GetFileSize(assetBundleFilePath, out getABFileResult);

                                            Debugger.Log("local file size====="
                                                + assetBundleFileSize + "    server file size====="
                                                + fileSize_Qi + "    " + fileID_Qi + "    " + fileName_Qi);

                                            // Only an exact byte match counts as a complete file.
                                            // A 3,000,000-byte local copy of a 3,200,000-byte
                                            // bundle is downloaded again.
                                            if (assetBundleFileSize == fileSize_Qi)
                                            {
                                                Debugger.Log("download ab:从本地下载=====" + fileID_Qi + "    " + fileName_Qi);

                                                AssetBundleCreateRequest assetBundleCreateRequest = AssetBundle.LoadFromFileAsync(assetBundleFilePath);

                                                // Loading the bundle and then the named prefab each
                                                // take a yield, so other coroutines run while they
                                                // load.
                                                yield return assetBundleCreateRequest;

                                                AssetBundle loadedAssetBundle = assetBundleCreateRequest.assetBundle;
                                                if (loadedAssetBundle != null)
                                                {
                                                    Debugger.Log("download ab:获取ab包成功");

                                                    AssetBundleRequest objectAssetBundleRequest = loadedAssetBundle.LoadAssetAsync<GameObject>(assetName);
                                                    // 协程
                                                    yield return objectAssetBundleRequest;
                                                    GameObject prefab = objectAssetBundleRequest.asset as GameObject;
                                                    if (prefab != null)
                                                    {
                                                        // The bundle is recorded only once a prefab has been
                                                        // found in it, so later items reuse it straight from
                                                        // the dictionary.
                                                        GameMgr.Ins.assetBundlesDict.Add(fileName_Qi, loadedAssetBundle);
                                                        Debugger.Log("download ab:从本地下载成功");
                                                        prefab_Qi = prefab;
                                                        assetBundle = loadedAssetBundle;

                                                        Debugger.Log("download ab:解压AB文件并加载到内存中生成物体成功   " + DateTime.Now + "！");
                                                    }
                                                    else
                                                    {
                                                        Debugger.Log("download ab:从本地下载失败   " + DateTime.Now + "！");
                                                    }
                                                    objectAssetBundleRequest = null;
                                                }
                                                else
                                                {
                                                    Debugger.Log("download ab:从本地下载失败   " + DateTime.Now + "！");
                                                }
                                                assetBundleCreateRequest = null;
                                                loadedAssetBundle = null;
                                            }
                                            else
                                            {
                                                // AssetBundle下载
                                                Debugger.Log("download ab:本地文件大小不符，从服务器下载=====" + fileID_Qi + "    " + fileName_Qi);

                                                try
                                                {
                                                    // A download starts only if none is recorded for
                                                    // this file name, so two items sharing a bundle file
                                                    // start just one. Any exception from starting it is
                                                    // logged.
                                                    if (!GameMgr.Ins.loadingFilesDict.ContainsKey(fileName_Qi))
                                                    {
                                                        DownloadFile downloadFile = new DownloadFile(arUrl, assetBundleFilePath);
                                                        downloadFile.Load();

                                                        if (!GameMgr.Ins.loadingFilesDict.ContainsKey(fileName_Qi))
                                                        {
                                                            GameMgr.Ins.loadingFilesDict.Add(fileName_Qi, downloadFile);
                                                        }
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now + "！" + e);
                                                }

                                                // continue moves on to the next item, so this one
                                                // gets no object in this pass. Its load point and
                                                // effect, shown above, stay visible.
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // AssetBundle下载
                                            Debugger.Log("download ab:从服务器下载=======" + fileID_Qi + "    " + fileName_Qi);

                                            try
                                            {
                                                if (!GameMgr.Ins.loadingFilesDict.ContainsKey(fileName_Qi))
                                                {
                                                    DownloadFile downloadFile = new DownloadFile(arUrl, assetBundleFilePath);
                                                    downloadFile.Load();

                                                    if (!GameMgr.Ins.loadingFilesDict.ContainsKey(fileName_Qi))
                                                    {
                                                        GameMgr.Ins.loadingFilesDict.Add(fileName_Qi, downloadFile);
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now + "！" + e);
                                            }

                                            // A missing local file is handled the same way: a
                                            // download is scheduled, the load effect stays, and
                                            // the item is skipped for now.
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log("download ab:从ab包字典里下载=======" + fileID_Qi + "    " + fileName_Qi);
                                        // A bundle found in the dictionary still needs its named
                                        // prefab loaded asynchronously before a clone can be made.
                                        AssetBundle loadedAssetBundle = GameMgr.Ins.assetBundlesDict[fileName_Qi];

                                        if (loadedAssetBundle != null)
                                        {
                                            Debugger.Log("获取ab包成功");
                                            AssetBundleRequest objectAssetBundleRequest = loadedAssetBundle.LoadAssetAsync<GameObject>(assetName);
                                            // 协程
                                            yield return objectAssetBundleRequest;

                                            GameObject prefab = objectAssetBundleRequest.asset as GameObject;
                                            if (prefab != null)
                                            {
                                                Debugger.Log("download ab:从ab包字典里下载成功");
                                                prefab_Qi = prefab;
                                                assetBundle = loadedAssetBundle;

                                                Debugger.Log("解压AB文件并加载到内存中生成物体成功   " + DateTime.Now + "！");
                                            }
                                            else
                                            {
                                                Debugger.Log("download ab:从ab包字典里下载失败   " + DateTime.Now + "！");
                                            }
                                            objectAssetBundleRequest = null;
                                        }
                                        else
                                        {
                                            Debugger.Log("download ab:从ab包字典里下载失败   " + DateTime.Now + "！");
                                        }
                                        loadedAssetBundle = null;
                                    }

                                    GameObject spaceObject = null;
                                    // A null prefab leaves spaceObject null and nothing is built.
                                    // The load effect stays visible, and the next fetch tries the
                                    // item again.
                                    if (prefab_Qi != null)
                                    {
                                        string tempStr31 = "303   对即将添加到内存池的预制体做初始化工作   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr31 + newLocalObjectData.currDate + "！");

                                        prefab_Qi.name = displayName_Qi;

                                        // 让UnityEditor更容易编辑物体的参数
                                        prefab_Qi.AddComponent<ExposeToEditor>();

                                        // fileDataList describes every entry of the template, all
                                        // platforms included. Each objectType string is mapped to
                                        // a FileType name, and an unknown type leaves fileType
                                        // unset.
                                        List<FileData> fileDataList = new List<FileData>();

                                        foreach (SingleObjectInWorld singleObjectData in newLocalObjectData.dataInWorldMap.singleObjectsData)
                                        {
                                            FileData fileData = new FileData();

                                            fileData.id = singleObjectData.fileID;
                                            fileData.name = singleObjectData.displayName;
                                            fileData.fileName = singleObjectData.fileName;
                                            fileData.fileSize = singleObjectData.fileSize;

                                            switch (singleObjectData.objectType)
                                            {
                                                case "Stuff":
                                                    fileData.fileType = FileType.Model3D_Stuff.ToString();
                                                    break;
                                                case "Furniture":
                                                    fileData.fileType = FileType.Model3D_Furniture.ToString();
                                                    break;
                                                case "Chair":
                                                    fileData.fileType = FileType.Model3D_Chair.ToString();
                                                    break;
                                                case "EBook":
                                                    fileData.fileType = FileType.EBook.ToString();
                                                    break;
                                                case "AssetBundle":
                                                    fileData.fileType = FileType.AssetBundle.ToString();
                                                    break;
                                            }

                                            fileData.description = singleObjectData.describe;

                                            fileDataList.Add(fileData);
                                        }

                                        // The prefab and its bundle are registered by fileID in
                                        // the asset-bundle cache pool before the clone is made.
                                        AssetBundlePrefabData assetBundlePrefabData_0 = new AssetBundlePrefabData();
                                        assetBundlePrefabData_0.id = fileID_Qi;
                                        assetBundlePrefabData_0.size = fileSize_Qi;
                                        assetBundlePrefabData_0.creationTime = DateTime.Now;
                                        assetBundlePrefabData_0.prefab = prefab_Qi;
                                        assetBundlePrefabData_0.AB = assetBundle;
                                        LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData_0);

                                        Debugger.Log("添加到内存池ab:" + fileID_Qi);

                                        string tempStr32 = "304   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr32 + newLocalObjectData.currDate + "！");

                                        // The clone is activated explicitly whatever the prefab's
                                        // active state.
                                        spaceObject = Instantiate(prefab_Qi);
                                        spaceObject.SetActive(true);

                                        string tempStr34 = "305   实例化结束   ";
                                        newLocalObjectData.currDate = DateTime.Now;
                                        Debugger.Log(tempStr34 + newLocalObjectData.currDate + "！");

                                        if (spaceObject != null)
                                        {
                                            spaceObject.AddComponent<ModelViewTrigger>();
                                            SpaceMapPosPage spaceMapPosPage = spaceObject.AddComponent<SpaceMapPosPage>();

                                            // Placement follows the same rules as for model
                                            // clones: a Cesium globe anchor under the
                                            // georeference, or Mapbox GeoToWorldPosition with the
                                            // map supplying the height.
                                            if (!GameStart.isMapbox)
                                            {
                                                CesiumForUnity.CesiumGlobeAnchor globeAnchor_1 = spaceObject.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();

                                                Transform georeferenceObjTrans = PlayerCoordinates.Ins.georeference.transform;
                                                spaceObject.transform.parent = georeferenceObjTrans;
                                                spaceObject.transform.position = Vector3.zero;

                                                string[] coordinateArray = newLocalObjectData.item.coordinate.Split(',');

                                                string x = coordinateArray[0];
                                                string y = coordinateArray[1];
                                                string z = coordinateArray[2];
                                                globeAnchor_1.longitudeLatitudeHeight = new double3(double.Parse(x, CultureInfo.InvariantCulture), double.Parse(y, CultureInfo.InvariantCulture), double.Parse(z, CultureInfo.InvariantCulture));

                                                spaceObject.transform.localEulerAngles = new Vector3(0f, newLocalObjectData.spaceObjData_Qi.rotaData.rotaY, 0f);
                                                spaceObject.transform.localScale = Vector3.one * newLocalObjectData.spaceObjData_Qi.scale;
                                            }
                                            else
                                            {

                                                spaceObject.transform.position = Vector3.zero;

                                                string[] coordinateArray = newLocalObjectData.item.coordinate.Split(',');

                                                string x = coordinateArray[0];
                                                string y = coordinateArray[1];
                                                string z = coordinateArray[2];
                                                spaceMapPosPage.SetLonLat(y, x);

                                                spaceObject.transform.position = AbstractMap.Instance.GeoToWorldPosition(new(double.Parse(y, CultureInfo.InvariantCulture), double.Parse(x, CultureInfo.InvariantCulture)), true);
                                                spaceObject.transform.localEulerAngles = new Vector3(0f, newLocalObjectData.spaceObjData_Qi.rotaData.rotaY, 0f);
                                                spaceObject.transform.localScale = Vector3.one * newLocalObjectData.spaceObjData_Qi.scale;

                                            }

                                            // Each component is reused when the bundle prefab
                                            // already has it and added otherwise, so a clone never
                                            // ends up with a second SpaceObj_Life_Qi, ObjectCtrl
                                            // or GlobalObjectItem.
                                            SpaceObj_Life_Qi spaceObjLife = null;
                                            if (spaceObject.GetComponent<SpaceObj_Life_Qi>() == null)
                                            {
                                                spaceObjLife = spaceObject.AddComponent<SpaceObj_Life_Qi>();
                                            }
                                            else
                                            {
                                                spaceObjLife = spaceObject.GetComponent<SpaceObj_Life_Qi>();
                                            }

                                            ObjectCtrl objectCtrl = null;
                                            if (spaceObject.GetComponent<ObjectCtrl>() == null)
                                            {
                                                objectCtrl = spaceObject.AddComponent<ObjectCtrl>();
                                            }
                                            else
                                            {
                                                objectCtrl = spaceObject.GetComponent<ObjectCtrl>();
                                            }

                                            GlobalObjectItem globalObjectItem = null;
                                            if (spaceObject.GetComponent<GlobalObjectItem>() == null)
                                            {
                                                globalObjectItem = spaceObject.AddComponent<GlobalObjectItem>();
                                            }
                                            else
                                            {
                                                globalObjectItem = spaceObject.GetComponent<GlobalObjectItem>();
                                            }

                                            ToolMgr.Ins.ChangeLayer(spaceObject, 17);
                                            if (newLocalObjectData.objectType_Qi != ObjectType.PhotoBooth)
                                            {
                                                ToolMgr.Ins.AddEnclosingBoxCollider(spaceObject);
                                            }

                                            // The same three registries used by the unload pass
                                            // are filled here, each behind a ContainsKey guard.
                                            if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objectCtrl, ObjectInWorldType.Deployed);
                                            }

                                            if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.ContainsKey(newLocalObjectData.item))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(newLocalObjectData.item, objectCtrl);
                                            }

                                            if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(newLocalObjectData.item.id))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(newLocalObjectData.item.id, objectCtrl);
                                            }

                                            // 开始把该物体放到内存池子中
                                            spaceObjLife.Init(fileID_Qi, newLocalObjectData.objectType_Qi, false);

                                            // objInWorldId is set on the controller so the hiding
                                            // pass can tell which object it hides.
                                            objectCtrl.objInWorldId = objInWorldId_Qi;
                                            objectCtrl.isDeployed = true;
                                            objectCtrl.SetSpaceObjInfo(string.Empty, newLocalObjectData.spaceObjData_Qi.fileID, creator_Qi, newLocalObjectData.spaceObjData_Qi.displayName, newLocalObjectData.spaceObjData_Qi.describe, string.Empty, string.Empty, newLocalObjectData.objectType_Qi);
                                            // fileDataList is assigned after SetSpaceObjInfo, so
                                            // the list built above is what the controller keeps.
                                            objectCtrl.fileDataList = fileDataList;

                                            objectCtrl.likes = objLikesVal;
                                            objectCtrl.views = objViewsVal;

                                            objectCtrl.CreateCamViewDetectCube();

                                            globalObjectItem.Init(newLocalObjectData.item.id, newLocalObjectData.item.userId);

                                            // 特征点
                                            var sitPointCtrls = spaceObject.GetComponentsInChildren<SitPointCtrl>();

                                            if (sitPointCtrls.Length > 0)
                                            {
                                                for (int i = 0; i < sitPointCtrls.Length; i++)
                                                {
                                                    sitPointCtrls[i].GetComponent<Collider>().enabled = true;
                                                    sitPointCtrls[i].gameObject.layer = 21;
                                                }
                                            }

                                            // The objsInWorldDict entry marks the id as built, so
                                            // the next fetch only reshows this object instead of
                                            // loading the bundle again.
                                            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId_Qi))
                                            {
                                                GameMgr.Ins.objsInWorldDict.Add(objInWorldId_Qi, spaceObject);
                                            }

                                            if (semanticBodyIdList.Contains(objInWorldId_Qi))
                                            {
                                                semanticBodyIdList.Add(objInWorldId_Qi);
                                            }

                                            //**************************加载点
                                            if (GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(newLocalObjectData.item.id))
                                            {
                                                // Once the object exists, its load point and effect
                                                // are hidden.
                                                List<GameObject> loadEffectList = GameMgr.Ins.ABPoints_LoadEfectsDict[newLocalObjectData.item.id];

                                                if (loadEffectList.Count > 0)
                                                {
                                                    for (int i = 0; i < loadEffectList.Count; i++)
                                                    {
                                                        loadEffectList[i].SetActive(false);
                                                    }
                                                }
                                                string tempStr41 = "dABPoints_LoadEfectsDict  list[i].SetActive(false); =====   ";
                                                newLocalObjectData.currDate = DateTime.Now;
                                                Debugger.Log(tempStr41 + newLocalObjectData.currDate + "！     " + newLocalObjectData.item.id);
                                            }

                                            //刷新模型
                                            if (!string.IsNullOrEmpty(LocalData.currUpdateABId) && LocalData.currUpdateABId.Equals(objInWorldId_Qi))
                                            {
                                                // If this item is the one waiting for an update, an
                                                // open UIUpdateABObj panel is given the new
                                                // ObjectCtrl. The request id is then cleared, so the
                                                // update is applied only once.
                                                if (MS.UIMgr.Ins.GetUI<UIUpdateABObj>() != null && MS.UIMgr.Ins.GetUI<UIUpdateABObj>().gameObject.activeSelf)
                                                {
                                                    MS.UIMgr.Ins.GetUI<UIUpdateABObj>().InitCurrObjectCtrl(objectCtrl);
                                                }

                                                LocalData.currUpdateABId = "";
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Reshow path: the stored object is activated, its camera-view
                                    // cube is shown and registered again, likes and views are
                                    // refreshed, the likes-and-views object is created if missing,
                                    // and the load effect is hidden.
                                    Debugger.Log("download ab:从存储在大世界的物体字典里显示出来======" + fileID_Qi + "    " + fileName_Qi);

                                    if (GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId_Qi))
                                    {
                                        GameObject currObj = GameMgr.Ins.objsInWorldDict[objInWorldId_Qi];
                                        currObj.SetActive(true);

                                        ObjectCtrl objCtr = currObj.GetComponent<ObjectCtrl>();
                                        objCtr.isDeployed = true;
                                        if (objCtr.camViewDetectCubeObj != null)
                                        {
                                            CamViewDetectCube camViewDetectCubeObj = objCtr.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                            camViewDetectCubeObj.GetComponent<Renderer>().enabled = true;
                                            camViewDetectCubeObj.enabled = true;

                                            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objCtr.camViewDetectCubeObj))
                                            {
                                                GameMgr.Ins.deployedCamViewDetectCubesList.Add(objCtr.camViewDetectCubeObj);
                                            }
                                        }

                                        objCtr.likes = objLikesVal;
                                        objCtr.views = objViewsVal;

                                        if (objCtr.ABObjLikesAndViewsObj == null)
                                        {
                                            objCtr.CreateABObjLikesAndViewsObj();
                                        }

                                        //**************************加载点
                                        if (GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(newLocalObjectData.item.id))
                                        {
                                            List<GameObject> loadEffectList = GameMgr.Ins.ABPoints_LoadEfectsDict[newLocalObjectData.item.id];

                                            if (loadEffectList.Count > 0)
                                            {
                                                for (int i = 0; i < loadEffectList.Count; i++)
                                                {
                                                    loadEffectList[i].SetActive(false);
                                                }
                                            }
                                            string tempStr41 = "dABPoints_LoadEfectsDict  list[i].SetActive(false); =====   ";
                                            newLocalObjectData.currDate = DateTime.Now;
                                            Debugger.Log(tempStr41 + newLocalObjectData.currDate + "！     " + newLocalObjectData.item.id);
                                        }
                                    }
                                }
                            }
                        }

                        // Hides every built object whose id is not in this reply, together with
                        // its camera-view cube, which also leaves deployedCamViewDetectCubesList.
                        // The objects stay in objsInWorldDict, so a later fetch can reshow them
                        // without reloading.
                        if (GameMgr.Ins.objsInWorldDict.Count > 0)
                        {
                            foreach (var item in GameMgr.Ins.objsInWorldDict)
                            {
                                string str_0 = item.Key;
                                GameObject obj = item.Value;

                                // When the reply listed no ids, currArounObjsIdList is empty and
                                // nothing is hidden. A null entry, such as an object destroyed
                                // elsewhere, is also skipped.
                                if (GameMgr.Ins.currArounObjsIdList.Count > 0 && !GameMgr.Ins.currArounObjsIdList.Contains(str_0) && obj != null)
                                {
                                    ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
                                    objectCtrl.isDeployed = true;
                                    if (objectCtrl.camViewDetectCubeObj != null)
                                    {
                                        Debugger.Log("objectCtrl.objInWorldId========="
                                            + objectCtrl.objInWorldId);
                                        if (GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objectCtrl.camViewDetectCubeObj))
                                        {
                                            GameMgr.Ins.deployedCamViewDetectCubesList.Remove(objectCtrl.camViewDetectCubeObj);
                                        }

                                        CamViewDetectCube camViewDetectCubeObj = objectCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                        camViewDetectCubeObj.GetComponent<Renderer>().enabled = false;
                                        camViewDetectCubeObj.enabled = false;
                                    }

                                    // Deactivating keeps the object and all its registry entries,
                                    // so the reshow branches above only need to call
                                    // SetActive(true).
                                    obj.SetActive(false);
                                }

                            }
                        }

                        // 隐藏不在附近的全局物体下载提示标记
                        if (GameMgr.Ins.ABPoints_LoadEfectsDict.Count > 0)
                        {
                            // Load points and effects of items missing from this reply are hidden
                            // by the same rule, including those whose download is still running.
                            foreach (var item in GameMgr.Ins.ABPoints_LoadEfectsDict)
                            {
                                string str_0 = item.Key;
                                List<GameObject> loadEffectList = item.Value;

                                if (GameMgr.Ins.currArounObjsIdList.Count > 0 && !GameMgr.Ins.currArounObjsIdList.Contains(str_0) && loadEffectList.Count > 0)
                                {
                                    for (int i = 0; i < loadEffectList.Count; i++)
                                    {
                                        loadEffectList[i].SetActive(false);
                                    }
                                }
                            }
                        }

                        tempOtherObjIdList = null;
                        semanticBodyIdList = null;
                    }
                    else
                    {
                        Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息服务器返回信息不正确！");
                    }
                }
                else
                {
                    Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息出错: " + www.error);
                }
            }
        }

        // These last steps run on every call, even when no fetch was needed. The nearby-objects
        // panel is refreshed only while its content is visible.
        if (UIMgr.Ins.GetUI<UIMySpaces>() != null)
        {
            UIMySpaces uIMySpaces = UIMgr.Ins.GetUI<UIMySpaces>();
            if (uIMySpaces.nearbyObjectsContent.gameObject.activeSelf)
            {
                uIMySpaces.nearbyObjectsContent.RefreshNearbyObjectsInWorldPanel();
            }
        }

        // The waiting hint is closed on every path, including when the fetch failed or was
        // skipped.
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);

    }
}
