/*
 * Builds the client-side visuals that follow this networked player: voice-conference list items,
 * 3D library objects placed on the globe, and remote avatar skins. Voice items are created,
 * removed or rebuilt through Command-to-ClientRpc relays. Each client clones the "VoicePlayerItem"
 * prefab from AssetMgr's shared asset cache, or loads it with YooAsset first and caches it. A
 * world object is cloned from a cached placeholder prefab and pinned with a CesiumGlobeAnchor. Its
 * model is then downloaded over HTTP and loaded by TriLib, and after that it gets colliders and is
 * registered with several managers. Skin entries arriving through playerList load the named skin
 * asset for the matching NetworkIdentity. Several per-frame entry points return early while
 * loading, inside a space, in battle, or in superhero-fly or free-camera mode.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using HighlightPlus;
using HSVPicker;
using Mirror;
using MS;
using TexasHoldemPoker;
using TriLibCore;
using UIShapes.Examples;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using CesiumForUnity;
using Unity.Mathematics;
using YooAsset;
using Mapbox.Unity.Map;


public partial class MirrorPlayer : NetworkBehaviour
{
    [ClientRpc]
    void RpcInitUIVoicePlayerListItems()
    {
        // A client with no tracked voice items does nothing, so this rebuild only duplicates lists
        // that are already populated.
        if (voicePlayerItemsDict.Count > 0)
        {
            StartCoroutine(IEInitUIVoicePlayerListItems());
        }
    }

    /// <summary>
    /// voicePlayerItemsDict is only read here. Each key produces one new item under
    /// voicePlayerParent, labelled with that key, and the new objects are not added back to the
    /// dictionary.
    /// </summary>
    IEnumerator IEInitUIVoicePlayerListItems()
    {
        if (voicePlayerItemsDict.Count > 0)
        {
            string voicePlayerItemName = "VoicePlayerItem";
            // assetObjsDict is a cache shared by asset name. The first miss loads and stores the
            // asset, and later calls clone the cached object.
            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
            Transform voicePlayerPar =  SingletonMono<UIMgr>.Ins.GetUI<UIVoiceConference>().voicePlayerParent;

            GameObject voicePlayerObj = null;
            // The loop can suspend on an asset load. voicePlayerItemsDict must not change during
            // that wait, or the foreach enumerator throws InvalidOperationException on resume.
            foreach (KeyValuePair<string, GameObject> item in voicePlayerItemsDict)
            {
                var playerId = item.Key;
                //先看是否缓存已有同名物体
                //如有同名物体则克隆
                if (dict.ContainsKey(voicePlayerItemName))
                {
                    // Only the first key can take the load branch. After it caches the prefab, the
                    // remaining keys clone from the cache.
                    voicePlayerObj = GameObject.Instantiate(dict[voicePlayerItemName] as GameObject);
                    voicePlayerObj.name = dict[voicePlayerItemName].name;
                }
                else
                //无同名物体则Load
                {
                    YooAsset.AssetHandle handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(voicePlayerItemName);
                    // Yielding the handle suspends the coroutine until YooAsset finishes the load.
                    yield return handle;
                    // The check runs again after the wait because another coroutine may have
                    // cached the same name meanwhile, and Dictionary.Add would throw on the
                    // duplicate key.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(voicePlayerItemName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(voicePlayerItemName, handle.AssetObject);
                    }

                    voicePlayerObj = GameObject.Instantiate(handle.AssetObject as GameObject);
                    voicePlayerObj.name = handle.AssetObject.name;
                }

                // Assigning transform.parent keeps the world position, so only rotation and scale
                // are reset to the parent's frame.
                voicePlayerObj.transform.parent = voicePlayerPar.transform;
                voicePlayerObj.transform.localEulerAngles = Vector3.zero;
                voicePlayerObj.transform.localScale = Vector3.one;

                VoicePlayerItem voicePlayerItemCom = voicePlayerObj.GetComponent<VoicePlayerItem>();
                string playerName = playerId;
                voicePlayerItemCom.SetVoicePlayerInfo(playerName);
            }
        }
    }

    [Command]
    public void CmdCreateUIVoicePlayerItem()
    {
        // The server only relays, so every client adds the item for this player through
        // RpcCreateUIVoicePlayerItem.
        RpcCreateUIVoicePlayerItem();
    }

    [ClientRpc]
    void RpcCreateUIVoicePlayerItem()
    {
        CreateUIVoicePlayerItem();
    }

    //创建语音对方玩家初始table物体
    private void CreateUIVoicePlayerItem()
    {
        StartCoroutine(IECreateUIVoicePlayerItem());
    }

    #region 设置Vr 人物尺寸函数
    /// <summary>
    /// 更改网络人物的尺寸大小
    /// </summary>
    /// <param name="scale"></param>
    [Command]
    public void CmdSetLocalPlayerParent(Vector3 scale)
    {
        // The scale is forwarded unchanged to RpcSetLocalPlayerScale, which sets localScale on
        // each client's copy.
        RpcSetLocalPlayerScale(scale);
    }
    #endregion
    IEnumerator IECreateUIVoicePlayerItem()
    {
        // Nothing is created unless a UIVoiceConference instance is returned, so clients without
        // that UI skip the load entirely.
        if (SingletonMono<UIMgr>.Ins.GetUI<UIVoiceConference>() != null)
        {
            Transform voicePlayerPar = SingletonMono<UIMgr>.Ins.GetUI<UIVoiceConference>().voicePlayerParent;
            string voicePlayerItemName = "VoicePlayerItem";
            //先看是否缓存已有同名物体
            //如有同名物体则克隆
            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

            GameObject voicePlayerObj = null;

            if (dict.ContainsKey(voicePlayerItemName))
            {
                voicePlayerObj = GameObject.Instantiate(dict[voicePlayerItemName] as GameObject);

                voicePlayerObj.name = dict[voicePlayerItemName].name;                
            }
            else
            //无同名物体则Load
            {
                YooAsset.AssetHandle handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(voicePlayerItemName);
                yield return handle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(voicePlayerItemName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(voicePlayerItemName, handle.AssetObject);
                }

                voicePlayerObj = GameObject.Instantiate(handle.AssetObject as GameObject);
                voicePlayerObj.name = handle.AssetObject.name;
            }

            voicePlayerObj.transform.parent = voicePlayerPar.transform;
            voicePlayerObj.transform.localEulerAngles = Vector3.zero;
            voicePlayerObj.transform.localScale = Vector3.one;

            VoicePlayerItem voicePlayerItemCom = voicePlayerObj.GetComponent<VoicePlayerItem>();
            // The display name is the text before the first underscore, for example "abc_12" gives
            // "abc". A value without an underscore is used whole.
            string playerName = playerNameAndSkinCode.Split('_')[0];
            voicePlayerItemCom.SetVoicePlayerInfo(playerName);

            //添加物体字典
            if (!voicePlayerItemsDict.ContainsKey(playerName))
            {
                // The key is the same derived name that RemoveUIVoicePlayerItem computes. If the
                // name is already registered, the new item stays in the UI but is not tracked.
                voicePlayerItemsDict.Add(playerName, voicePlayerObj.gameObject);
            }
        }
    }

    [Command]
    public void CmdRemoveUIVoicePlayerItem()
    {
        RpcRemoveUIVoicePlayerItem();
    }

    [ClientRpc]
    void RpcRemoveUIVoicePlayerItem()
    {
        RemoveUIVoicePlayerItem();
    }

    //移除语音对方玩家table物体
    private void RemoveUIVoicePlayerItem()
    {
        if (SingletonMono<UIMgr>.Ins.GetUI<UIVoiceConference>() != null)
        {
            // The name is derived exactly as at creation, so the removal finds the item this
            // player added.
            string playerName = playerNameAndSkinCode.Split('_')[0];
            //从物体字典移除
            if (voicePlayerItemsDict.ContainsKey(playerName))
            {
                // Destroy takes effect at the end of the frame, but the entry is removed at once,
                // so later lookups in this frame already miss it.
                GameObject.Destroy(voicePlayerItemsDict[playerName]);
                voicePlayerItemsDict.Remove(playerName);
            }
        }
    }

    /// <summary>
    /// 实时获取玩家周围的空间数据
    /// </summary>
    void RealTimeGetPlayerAroundSpacesData()
    {
        // Each guard returns early, so the request below is sent only while this player is in the
        // open world, on foot or flying normally, and not in battle.
        if (isLoading == true)
            return;
        if (isEnterSpace)
            return;

        if (BattleMgr.Ins != null && BattleMgr.Ins.isStartBattle)
            return;

        // At least one of the fly or run player models must be active. Otherwise there is no
        // position worth querying.
        if (currentFlyPlayer.activeSelf == false && currentRunPlayer.activeSelf == false)
            return;

        if (isSuperheroFlyMode)
            return;

        if (isFreedomCamMode)
            return;

        //Camera的经纬度其实就是主角第一人称视角的经纬度
       
        if (GameStart.isMapbox == false)
        {
            // The main camera stands in for the player's first-person position. Its
            // CesiumGlobeAnchor x and y values are passed as the first and second arguments.
            CesiumGlobeAnchor cam =  Camera.main.GetComponent<CesiumGlobeAnchor>();
            double lat = cam.longitudeLatitudeHeight.x;
            double longitude = cam.longitudeLatitudeHeight.y;

            // double.ToString here uses the current culture. The result arrives later through
            // GetPlayerAroundSpacesDataCallBack, not as a return value.
            ToolMgr.Ins.GetPlayerAroundSpacesData(lat.ToString(), longitude.ToString(), GetPlayerAroundSpacesDataCallBack);
        }
        else
        {
            // The map instance converts the player's local position to geographic coordinates
            // instead of reading a globe anchor.
            Mapbox.Utils.Vector2d v2d =  AbstractMap.Instance.WorldToGeoPosition(transform.localPosition);
             double longitude = v2d.x;
             double latitude = v2d.y;
            ToolMgr.Ins.GetPlayerAroundSpacesData(latitude.ToString(), longitude.ToString(), GetPlayerAroundSpacesDataCallBack);
        }

    }

    #region 获取大世界中的物体
    /// <summary>
    /// Shows one stored world object. On the first sighting of objInWorldId it builds a placeholder
    /// and downloads its model, and on later sightings it re-enables the cached object's
    /// view-detection cube.
    /// </summary>
    IEnumerator IEGenerate3DLibraryObjectInWorld(string objInWorldId, string userId, SingleObjectInWorld singleObjectInWorld, string coordinate)
    {
        string fileId = singleObjectInWorld.fileID;
        string fileName = "";
        string fileExtension = "";
        ulong fileSize = singleObjectInWorld.fileSize;
        string describe = singleObjectInWorld.describe;

        // Enum.Parse throws on an unknown objectType string, which ends the coroutine before any
        // object is created.
        ObjectType objectType = Enum.Parse<ObjectType>(singleObjectInWorld.objectType);

        // For example, "chair.glb" gives name "chair" and extension "glb", "chair" gives extension
        // "fbx", and an empty fileName gives an empty name and "fbx".
        if (string.IsNullOrEmpty(singleObjectInWorld.fileName))
        {
            fileExtension = "fbx";
        }
        else
        {
            string[] parts = singleObjectInWorld.fileName.Split('.');
            if (parts.Length > 0)
            {
                fileName = parts[0];
                fileExtension = parts.Length > 1 ? parts[1] : "fbx";
            }
        }

        //如果字典不存在该物体则创建
        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
        {

            // This placeholder prefab receives the downloaded model as a child once TriLib
            // finishes.
            string spaceObjAssetName = "3DLibraryPrefab";
            GameObject threeDLibraryObj = null;

            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

            //先看是否缓存已有同名物体
            //如有同名物体则克隆
            if (dict.ContainsKey(spaceObjAssetName))
            {
                threeDLibraryObj = GameObject.Instantiate(dict[spaceObjAssetName] as GameObject);
            }
            else
            //无同名物体则Load
            {
                YooAsset.AssetHandle handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(spaceObjAssetName);
                yield return handle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjAssetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(spaceObjAssetName, handle.AssetObject);
                }

                threeDLibraryObj = GameObject.Instantiate(handle.AssetObject as GameObject);
            }

            // The object is named after the file's base name, not after the prefab.
            threeDLibraryObj.name = fileName;


            // Only the first SpriteRenderer found in the hierarchy is hidden.
            SpriteRenderer spriteRendererTransparentSceneTrigger = threeDLibraryObj.GetComponentInChildren<SpriteRenderer>();
            if (spriteRendererTransparentSceneTrigger != null)
            {
                spriteRendererTransparentSceneTrigger.gameObject.SetActive(false);
            }

            GlobalObjectItem globalObjectItem = threeDLibraryObj.AddComponent<GlobalObjectItem>();
            // The GlobalObjectItem is initialised with GameStart.CurrentUserId, while the userId
            // parameter goes only to ObjectCtrl below.
            globalObjectItem.Init(fileId, GameStart.CurrentUserId);

            //加载3DLibrary的物体数据

            //先实例化3DLibrary主体物体
            threeDLibraryObj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
            // The position is zeroed before the anchor is added, and the anchor's
            // longitudeLatitudeHeight then sets the real placement.
            threeDLibraryObj.transform.position = Vector3.zero;
            CesiumGlobeAnchor clientCesiumRDFGlobeAnchor = threeDLibraryObj.AddComponent<CesiumGlobeAnchor>();

            //设置其位置，旋转值
            string[] arr = coordinate.Split(",");
            // coordinate is "longitude,latitude,height", for example "116.4,39.9,50" becomes
            // double3(116.4, 39.9, 50). Fewer than three parts throws, and InvariantCulture
            // requires '.' as the decimal separator.
            string longitude = arr[0];
            string latitude = arr[1];
            string height = arr[2];

            clientCesiumRDFGlobeAnchor.longitudeLatitudeHeight = new double3(double.Parse(longitude, CultureInfo.InvariantCulture), double.Parse(latitude, CultureInfo.InvariantCulture), double.Parse(height, CultureInfo.InvariantCulture));
            // rotaY and scale go through ToString and float.Parse with the current culture. Only
            // the Y rotation is applied, and the scale is uniform.
            threeDLibraryObj.transform.localEulerAngles = new Vector3(0, float.Parse(singleObjectInWorld.rotaData.rotaY.ToString()), 0);
            threeDLibraryObj.transform.localScale = Vector3.one * float.Parse(singleObjectInWorld.scale.ToString());
            threeDLibraryObj.layer = 17;

            //设置3DLibrary的物体数据到物体身上
            ObjectCtrl threeDLibraryInfo = threeDLibraryObj.GetComponent<ObjectCtrl>();
            // The prefab must carry an ObjectCtrl, or this line throws before anything is
            // registered.
            threeDLibraryInfo.SetThreeDLibraryInfo(objInWorldId, userId, "", fileId, singleObjectInWorld.fileName, singleObjectInWorld.fileSize.ToString(), fileName, describe, "", "", objectType);
            threeDLibraryInfo.isDeployed = true;
            // Only colliders on the root object become triggers. Colliders added to children after
            // the model loads keep their default.
            Collider[] coms = threeDLibraryObj.GetComponents<Collider>();
            if (coms.Length > 0)
            {
                for (int k = 0; k < coms.Length; k++)
                {
                    coms[k].isTrigger = true;
                }
            }


            //存储在大世界可视范围的物体
            if (!MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objInWorldId))
            {
                // The object is registered before the download, so it stays in this dictionary
                // even when the model never loads.
                MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(objInWorldId, threeDLibraryObj);
            }

            // The request sends the current user id, the session id and the file id, and asks for
            // the full file rather than a thumbnail.
            string url = $"https://www.calrinia.example/api/v1/game/editor/material/download?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&id={fileId}&thumbnail={false.ToString()}";
            // The using block keeps the request alive across the yield and disposes it after the
            // response has been read into the stream.
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                // Certificate checks for this request are handed to WebRequestCertHandle.
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                // The coroutine resumes only after the request completes, whether it succeeds or
                // fails.
                yield return request.SendWebRequest();
                // A failed download is only logged. The placeholder stays in the world and in the
                // dictionaries without a model.
                if (request.result != UnityWebRequest.Result.Success)
                {
                    // Log any errors that may happen
                    Debugger.Log(request.error);
                }
                else
                {
                    // fileName is given to TriLib as a name hint, and fileExtension selects the
                    // importer.
                    MemoryStream stream = new MemoryStream(request.downloadHandler.data);
                    // This counter is local to this call and captured by the callbacks. The setup
                    // block runs only when it first reaches 1 after a progress report of 1 or
                    // more.
                    int loadIndex = 0;



                    var assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();

                    // The callbacks are passed in TriLib's order: onLoad, a null materials
                    // callback, onProgress, and onError.
                    AssetLoader.LoadModelFromStream(stream, singleObjectInWorld.fileName, fileExtension, (AssetLoaderContext assetLoaderContext) => {
                        loadIndex = 0;
                        Debugger.Log("OnLoad   Model");
                    }, null,
            (assetLoaderContext, progress) =>
            {
                Debugger.Log(string.Format("OnProgress Loading Model. Progress: {0:P}", progress));

                if (progress >= 1f)
                {
                    loadIndex++;
                    if (loadIndex == 1)
                    {
                        Debugger.Log("Load complate");
                        // The loaded root is parented under the placeholder at the origin with
                        // half scale. GetChild(0) requires the loaded root to have at least one
                        // child.
                        assetLoaderContext.RootGameObject.transform.parent = threeDLibraryObj.transform;
                        assetLoaderContext.RootGameObject.transform.localPosition = Vector3.zero;
                        assetLoaderContext.RootGameObject.transform.localEulerAngles = Vector3.zero;
                        float goScale = 0.5f;
                        assetLoaderContext.RootGameObject.transform.localScale = Vector3.one * goScale;
                        assetLoaderContext.RootGameObject.transform.GetChild(0).localPosition = Vector3.zero;

                        // string.Contains is case-sensitive, which is why each word appears in
                        // both cases. A renderer whose object name contains one of them gets a
                        // MeshCollider, and it is never given a second one.
                        string[] singleCubeName = new string[] { "house", "House", "Room", "room", "Door", "door", "Wall", "wall", "Plane", "plane", "Stair", "stair", "Rooftop", "rooftop" };
                        // The search also covers renderers that belong to the placeholder prefab,
                        // not only the loaded model.
                        MeshRenderer[] singleMeshRenderer = threeDLibraryObj.GetComponentsInChildren<MeshRenderer>();
                        if (singleMeshRenderer.Length > 0)
                        {
                            int singleCubeNameIndex = 0;
                            for (int i = 0; i < singleMeshRenderer.Length; i++)
                            {
                                for (int j = 0; j < singleCubeName.Length; j++)
                                {
                                    if (singleMeshRenderer[i].gameObject.name.Contains(singleCubeName[j]))
                                    {
                                        if (singleMeshRenderer[i].gameObject.GetComponent<MeshCollider>() == null)
                                        {
                                            singleMeshRenderer[i].gameObject.AddComponent<MeshCollider>();
                                            break;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        singleCubeNameIndex += 1;
                                    }
                                }

                                if (singleCubeNameIndex >= singleCubeName.Length)
                                {
                                    if (singleMeshRenderer[i].gameObject.GetComponent<Collider>() == null)
                                    {
                                        singleMeshRenderer[i].gameObject.AddComponent<BoxCollider>();
                                    }
                                }
                            }
                        }

                        // Skinned renderers go through the same name rules as the plain mesh
                        // renderers above.
                        SkinnedMeshRenderer[] skinMeshRenderer = threeDLibraryObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                        if (skinMeshRenderer.Length > 0)
                        {
                            int singleCubeNameIndex = 0;
                            for (int i = 0; i < skinMeshRenderer.Length; i++)
                            {
                                for (int j = 0; j < singleCubeName.Length; j++)
                                {
                                    if (skinMeshRenderer[i].gameObject.name.Contains(singleCubeName[j]))
                                    {
                                        if (skinMeshRenderer[i].gameObject.GetComponent<MeshCollider>() == null)
                                        {
                                            skinMeshRenderer[i].gameObject.AddComponent<MeshCollider>();
                                            break;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        singleCubeNameIndex += 1;
                                    }
                                }

                                if (singleCubeNameIndex >= singleCubeName.Length)
                                {
                                    if (skinMeshRenderer[i].gameObject.GetComponent<Collider>() == null)
                                    {
                                        skinMeshRenderer[i].gameObject.AddComponent<BoxCollider>();
                                    }
                                }
                            }
                        }


                        //存储这个3DLibrary的物体
                        Model3DPrefabData modelData = new Model3DPrefabData();

                        // DateTime.Now is local time. The cache pool receives the whole
                        // placeholder object as the prefab.
                        modelData.id = fileId;
                        modelData.size = fileSize;
                        modelData.creationTime = DateTime.Now;
                        modelData.prefab = threeDLibraryObj;

                        LocalData.modelPrefabsCachePool.AddModelPrefab(modelData);


                        ObjectCtrl objCtrl = threeDLibraryObj.GetComponent<ObjectCtrl>();

                        // This cube is the camViewDetectCubeObj that the already-created branch
                        // below re-enables.
                        objCtrl.CreateCamViewDetectCube();


                        // The ContainsKey guards make these registrations one-time per ObjectCtrl.
                        // The position recorded is the one at load time.
                        if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objCtrl))
                        {
                            LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objCtrl, ObjectInWorldType.Deployed);
                        }

                        if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(objCtrl))
                        {
                            LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(objCtrl, threeDLibraryObj.transform.position);
                        }
                    }
                }
            },
            (obj) =>
            {
                // Load errors are only logged, and the placeholder remains registered.
                Debugger.LogError(string.Format("OnError   An error occurred while loading your Model: {0}", obj.GetInnerException()));
            }, null, assetLoaderOptions);
                }
            }

            // This runs after the download step. The guard avoids a duplicate-key exception when
            // another call for the same id has already registered an object.
            if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
            {
                MS.GameMgr.Ins.objsInWorldDict.Add(objInWorldId, threeDLibraryObj);
            }
        }
        else
        {
            // The object already exists, so it is neither downloaded nor instantiated again; only
            // its detection cube is switched back on.
            Debugger.Log("download ab:从存储在大世界的物体字典里显示出来======" + fileId + "    " + fileName);
            if (MS.GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
            {
                ObjectCtrl objCtrl = MS.GameMgr.Ins.objsInWorldDict[objInWorldId].GetComponent<ObjectCtrl>();
                if (objCtrl.camViewDetectCubeObj != null)
                {
                    CamViewDetectCube camViewDetectCubeScript = objCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                    camViewDetectCubeScript.GetComponent<Renderer>().enabled = true;
                    camViewDetectCubeScript.enabled = true;
                    // The cube is added to the list at most once, however many times this branch
                    // runs.
                    if (!MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objCtrl.camViewDetectCubeObj))
                    {
                        MS.GameMgr.Ins.deployedCamViewDetectCubesList.Add(objCtrl.camViewDetectCubeObj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 实时生成大世界中的物体
    /// </summary>
    void RealTimeGenerateObjectsInWorld()
    {
        // Same guards as RealTimeGetPlayerAroundSpacesData, except that battle blocks generation
        // only when both isStartBattle and syncStartBattle are true.
        if (isLoading == true)
            return;
        if (isEnterSpace)
            return;

        if (BattleMgr.Ins != null && BattleMgr.Ins.isStartBattle && BattleMgr.Ins.syncStartBattle)
            return;

        if (currentFlyPlayer.activeSelf == false && currentRunPlayer.activeSelf == false)
            return;

        if (isSuperheroFlyMode)
            return;

        if (isFreedomCamMode)
            return;

        // This starts a new run without stopping earlier ones. The string overload is used so that
        // StopCoroutine by name can find it.
        StartCoroutine("IEGenerateObjectsInWorld");

    }

    public void GenerateObjectsInWorld()
    {
        // StopCoroutine(string) stops only coroutines started with the string overload, so this
        // stop-then-start leaves exactly one run of IEGenerateObjectsInWorld.
        StopCoroutine("IEGenerateObjectsInWorld");
        StartCoroutine("IEGenerateObjectsInWorld");
    }
    #endregion

    #region 加载NFT角色

    #region 创建链接
    #endregion

    #region 创建和刷新玩家列表

    void PlayerList_Callback(SyncList<string>.Operation op, int itemIndex, string oldItem, string newItem)
    {
        switch (op)
        {
            // Only additions are handled. Sets, removals and clears of playerList are ignored
            // here.
            case SyncList<string>.Operation.OP_ADD:
                // index is where it got added in the list
                // newItem is the new item

                string newPlayerUrl = newItem;
                UpdatePlayerList(newPlayerUrl);

                break;
        }
    }

    async void UpdatePlayerList(string newPlayerUrl)
    {
        if (string.IsNullOrEmpty(newPlayerUrl))
            return;

        // For example, "p1;skinA;42" gives player id "p1", skin "skinA" and netId "42". Entries
        // with fewer than three fields are ignored.
        string[] playerUrlParts = newPlayerUrl.Split(";");
        if (playerUrlParts.Length < 3)
            return;

        string playerId = playerUrlParts[0];
        string skin = playerUrlParts[1];
        string remotenetId = playerUrlParts[2];

        Debugger.Log("UpdatePlayerList  url=======" + skin);
        Debugger.Log("remotenetId  url=======" + remotenetId);

        Debug.Log("GameStart.CurrrentPlayerModleName" + GameStart.CurrrentPlayerModleName);
        // These are static fields, so each processed entry overwrites them, and the last entry
        // handled wins.
        GameStart.AvatarUrl = "https://models.readyplayer.me/" + skin + ".glb";
        GameInfoManager.PlayerModel = GameStart.AvatarUrl;

        Debug.Log("GameStart.CurrrentPlayerModleName" + skin);
        GameInfoManager.PlayerAvatar = skin;
        GameInfoManager.PlayerJsonInfo = "https://models.readyplayer.me/" + skin + ".json";

        // All NetworkIdentity objects are scanned and matched by netId text. A match is skipped
        // when it already has a child named after the skin.
        NetworkIdentity[] identities = FindObjectsOfType<NetworkIdentity>();
        Debugger.Log("newPlayerUrl" + newPlayerUrl);
        foreach (NetworkIdentity remoteNetworkIdentity in identities)
        {
            if (remoteNetworkIdentity.netId.ToString().Equals(remotenetId) && FindChildByName(remoteNetworkIdentity.transform, skin) == null)
            {
                // An empty skin returns from the whole method, not just from this iteration.
                if (string.IsNullOrEmpty(skin))
                    return;

                // Both branches cache the asset under the skin name and pass it to
                // LoadAssetCallBack. They differ only in waiting: one awaits handle.Task, the
                // other subscribes to Completed.
                if (GameStart.isMapbox == false)
                {
                    //开启远程玩家服装模型下载           
                    Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

                    if (dict.ContainsKey(skin))
                    {
                        UnityEngine.Object obj = dict[skin];
                        LoadAssetCallBack(obj);
                    }
                    else
                    {
                        AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(skin);
                        await handle.Task;
                        // The check runs again after the await, because another call may have
                        // cached the same skin during the load.
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(skin))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(skin, handle.AssetObject);
                        }
                        LoadAssetCallBack(handle.AssetObject);
                    }
                }
                else
                {
                    //开启远程玩家服装模型下载            
                    Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

                    if (dict.ContainsKey(skin))
                    {
                        UnityEngine.Object obj = dict[skin];
                        LoadAssetCallBack(obj);
                    }
                    else
                    {
                        Debugger.LogError("LoadAssetCallBack========="+skin);
                        YooAsset.AssetHandle handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(skin);
                        // The handler runs when YooAsset completes the load, after
                        // UpdatePlayerList has already continued or returned.
                        handle.Completed += (AssetHandle handle)=>
                        {
                            Debugger.Log(skin);
                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(skin))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(skin, handle.AssetObject);
                            }
                            LoadAssetCallBack(handle.AssetObject);
                        };
                    }
                }
            }
        }
    }

    private void LoadLocalReadyPlayerMeAvatar(string skin)
    {
        // The folder is created if missing, so the File.Exists check below is the only test for a
        // previously downloaded avatar.
        string path = ConstDef.DownloadTempFilePath + "/" + "Ready Player Me" + "/" + "Avatars" + "/" + skin + "/" + "2fac66e374c947c41bc74325c6e3d934";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string avatarFullPath = path + "/" + skin + ".glb";

        //如果本地.glb路径已存在
        if (File.Exists(avatarFullPath))
        {
            Debugger.Log("avatarFullPath======" + avatarFullPath);

            MemoryStream stream = new MemoryStream(File.ReadAllBytes(avatarFullPath));

            var assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();

            // The extension is fixed as "glb". OnLoad, OnProgress and OnError are this class's
            // shared TriLib callbacks.
            AssetLoader.LoadModelFromStream(stream,
                skin, "glb",
                OnLoad, null, OnProgress, OnError, null,
                assetLoaderOptions, null, false, null, false);
        }
        else
        //否则动态加载
        {
            // When no local file exists, the fallback loads GameMgr.Ins.currSkinName, not the skin
            // argument.
            string skinAssetName = GameMgr.Ins.currSkinName;

            AssetMgr.Ins.LoadAsset<GameObject>(skinAssetName, LoadAssetCallBack);
        }
    }

    void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        Debugger.Log("OnLoad   Model loaded. Loading materials.");

        // This resets the class field loadIndex, which is a different variable from the local
        // counter captured in IEGenerate3DLibraryObjectInWorld.
        loadIndex = 0;
    }
    #endregion
    #endregion
}
