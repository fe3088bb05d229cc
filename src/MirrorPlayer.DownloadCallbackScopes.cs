/*
 * Completion callbacks for downloads and asset loads, each nested class holding the state its
 * callback needs. OnModelFileDownloaded in df turns a finished download into a pooled prefab,
 * loading it either as a model file through TriLib or as an AssetBundle. It then instantiates one
 * copy, anchors it to geographic coordinates under the georeference and registers it with the
 * global-object managers. LowQualityDownloadScope first shows a low-quality AssetBundle copy of
 * the same object and leaves it in lowQuaObj, which df destroys once the full model is placed.
 * FileDownloadScope, CachedModelLoadScope and OtherCachedModelLoadScope only set flags that a
 * waiting caller reads, and LibraryModelLoadScope places a loaded library model and adds colliders
 * to its renderers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Battlehub.RTCommon;
using Battlehub.RTHandles;
using Cysharp.Threading.Tasks;
using Dorsalin;
using Mirror;
using MS;
using QK;
using Siccity.GLTFUtility;
using TriLibCore;
using TriLibCore.Dae;
using TriLibCore.Fbx;
using TriLibCore.General;
using TriLibCore.Gltf;
using UnityEngine;
using YooAsset;

public partial class MirrorPlayer : NetworkBehaviour
{
    private sealed partial class df
    {
        /// <summary>
        /// Runs when the full-quality file download ends. If the download-result flag is false it
        /// only logs; otherwise it builds a prefab according to boo.objectType_Qi, adds it to a
        /// cache pool, and instantiates and places the visible copy.
        /// </summary>
        internal async void OnModelFileDownloaded(DownloadFile file)
        {
            if (dowloadResult)
            {
                Debugger.Log("403-1   下载文件到本地磁盘成功   " + System.DateTime.Now.ToString() + "！");
                GameObject newDownloadPreafab = null;

                // The four model types are read from disk through TriLib and AssetBundle goes
                // through Unity's bundle loader. Any other type leaves newDownloadPreafab null, so
                // none of the setup below runs.
                if (boo.objectType_Qi == ObjectType.Stuff || boo.objectType_Qi == ObjectType.Furniture || boo.objectType_Qi == ObjectType.Chair || boo.objectType_Qi == ObjectType.EBook)
                {
                    var LoadingModel = true;
                    var LoadModelFromDiskResult = false;
                    // The first callback runs once the root object exists, before materials
                    // finish; it moves the root to y = 1000 at zero scale so the half-built model
                    // is not seen. The completion and error callbacks end the wait below, and no
                    // progress callback is given.
                    var assetLoaderContext = AssetLoader.LoadModelFromFile(boo.modelFilePath, assetLoaderContext =>
                    {
                        Vector3 pos = new Vector3(0, 1000, 0);
                        assetLoaderContext.RootGameObject.transform.position = pos;
                        assetLoaderContext.RootGameObject.transform.localScale = Vector3.zero;
                    }, assetLoaderContext =>
                    {
                        LoadingModel = false;
                        LoadModelFromDiskResult = true;

                    }, null, error =>
                    {
                        LoadingModel = false;
                        LoadModelFromDiskResult = false;
                        Debugger.Log($"加载缓存模型失败：{error}");
                    }, assetLoaderOptions: boo.assetLoaderOptions);
                    // Polls once per frame until the completion or the error callback clears
                    // LoadingModel; only completion leaves LoadModelFromDiskResult true.
                    while (LoadingModel)
                    {
                        await UniTask.NextFrame();
                    }

                    if (LoadModelFromDiskResult)
                    {
                        newDownloadPreafab = assetLoaderContext.RootGameObject;
                        Debugger.Log("404-1   读取模型文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
                    }
                    else
                    {
                        Debugger.Log("404-1   读取模型文件并加载到内存中生成物体失败   " + System.DateTime.Now.ToString() + "！");
                    }
                }
                else if (boo.objectType_Qi == ObjectType.AssetBundle)
                {
                    // 获取真正的资源名称
                    var ABResourceName = Path.GetFileNameWithoutExtension(boo.modelFilePath).Split('_', System.StringSplitOptions.None).Last();
                    // The asset name is the last underscore-separated piece of the file name
                    // without its extension, so "12_Chair.ab" gives "Chair".
                    var temp = boo.modelFilePath;

                    // When tempFileSuffix is set it is removed before the name is taken again.
                    // With suffix ".tmp" and path "dir/12_Chair.ab.tmp", the first pass gives
                    // "Chair.ab", and after the suffix is removed the name becomes "Chair". The
                    // bundle itself is still loaded from the unmodified path.
                    if (!string.IsNullOrEmpty(tempFileSuffix))
                    {
                        temp = temp.Replace(tempFileSuffix, "");
                        ABResourceName = Path.GetFileNameWithoutExtension(temp).Split('_', System.StringSplitOptions.None).Last();
                    }

                    // Loaded bundles are kept in GameMgr.Ins.assetBundlesDict under fileName_Qi,
                    // because Unity will not load the same bundle file twice while it is loaded; a
                    // known name reuses the cached bundle instead.
                    if (!GameMgr.Ins.assetBundlesDict.ContainsKey(boo.fileName_Qi))
                    {
                        AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(boo.modelFilePath);
                        await abcr.ToUniTask();
                        AssetBundle assetBundle = abcr.assetBundle;

                        if (assetBundle != null)
                        {
                            Debugger.Log("获取ab包成功");

                            AssetBundleRequest abr = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                            await abr.ToUniTask();
                            GameObject obj = abr.asset as GameObject;

                            if (obj != null)
                            {
                                // The bundle enters the cache only after the named GameObject has
                                // been loaded from it.
                                GameMgr.Ins.assetBundlesDict.Add(boo.fileName_Qi, assetBundle);
                                Debugger.Log("从ab包生成游戏物体成功");
                                newDownloadPreafab = obj;
                                boo.ab_Qi = assetBundle;
                                Debugger.Log("404-2   解压AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");

                                // AssetBundle文件的卸载由资源池管理模块负责
                            }
                            else
                            {
                                Debugger.Log("404-2   从内AB包中生成对应物体失败   " + System.DateTime.Now.ToString() + "！");
                            }
                        }
                        else
                        {
                            Debugger.Log("404-2   从内存流中加载AB文件失败   " + System.DateTime.Now.ToString() + "！");
                        }
                    }
                    else
                    {
                        // The cached entry may be null, which leads to the failure log below.
                        AssetBundle assetBundle = GameMgr.Ins.assetBundlesDict[boo.fileName_Qi];

                        if (assetBundle != null)
                        {
                            Debugger.Log("获取ab包成功");

                            // On reuse, the GameObject named by ABResourceName is loaded from the
                            // cached bundle.
                            AssetBundleRequest abr = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                            await abr.ToUniTask();
                            GameObject obj = abr.asset as GameObject;

                            if (obj != null)
                            {
                                Debugger.Log("从ab包生成游戏物体成功");
                                newDownloadPreafab = obj;
                                boo.ab_Qi = assetBundle;
                                Debugger.Log("404-2   解压AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");

                                // AssetBundle文件的卸载由资源池管理模块负责
                            }
                            else
                            {
                                Debugger.Log("404-2   从内AB包中生成对应物体失败   " + System.DateTime.Now.ToString() + "！");
                            }
                        }
                        else
                        {
                            Debugger.Log("404-2   从内存流中加载AB文件失败   " + System.DateTime.Now.ToString() + "！");
                        }
                    }
                }

                // Everything below runs only when one of the branches produced a prefab. That
                // prefab stays as a pool template, and a separate instance becomes the object seen
                // in the world.
                if (newDownloadPreafab != null)
                {

                    Debugger.Log("405   对即将添加到内存池的预制体做初始化工作   " + System.DateTime.Now.ToString() + "！");
                    newDownloadPreafab.name = boo.displayName_Qi;
                    // ObjectCtrl and ExposeToEditor are added to the template, so every instance
                    // made from it carries them as well.
                    var newDowlandPreafabObjectCtrlCom = newDownloadPreafab.AddComponent<ObjectCtrl>();
                    newDownloadPreafab.AddComponent<ExposeToEditor>();
                    //这是模型文件
                    if (boo.objectType_Qi == ObjectType.Stuff || boo.objectType_Qi == ObjectType.Furniture || boo.objectType_Qi == ObjectType.Chair || boo.objectType_Qi == ObjectType.EBook)
                    {
                        // Model templates are deactivated and parked under the model pool root,
                        // then reset to local origin and unit scale, which undoes the hidden
                        // position and zero scale set while loading.
                        newDownloadPreafab.SetActive(false);
                        newDownloadPreafab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                        newDownloadPreafab.transform.localPosition = Vector3.zero;
                        newDownloadPreafab.transform.localScale = Vector3.one;

                        // The pool entry records id, size and creation time together with the
                        // prefab.
                        var modelPrefabData = new Model3DPrefabData();
                        modelPrefabData.id = boo.fileID_Qi;
                        modelPrefabData.size = boo.fileSize_Qi;
                        modelPrefabData.creationTime = System.DateTime.Now;
                        modelPrefabData.prefab = newDownloadPreafab;
                        LocalData.modelPrefabsCachePool.AddModelPrefab(modelPrefabData);
                    }
                    else if (boo.objectType_Qi == ObjectType.AssetBundle)
                    {
                        // For a bundle, one FileData is built for each entry in
                        // dataInWorldMap.singleObjectsData. The objectType strings map to FileType
                        // names; a string not listed leaves fileType as FileData starts it.
                        List<FileData> fileDataList = new List<FileData>();
                        foreach (var item in boo.dataInWorldMap.singleObjectsData)
                        {
                            var fileData = new FileData();
                            fileData.id = item.fileID;
                            fileData.name = item.displayName;
                            fileData.fileName = item.fileName;
                            fileData.fileSize = item.fileSize;
                            
                            switch (item.objectType)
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

                            fileData.description = item.describe;
                            fileDataList.Add(fileData);
                        }
                        
                        
                        // The list and the file's details are stored on the template's ObjectCtrl,
                        // which is marked deployed. The pool entry keeps the bundle next to the
                        // prefab that came from it.
                        newDowlandPreafabObjectCtrlCom.isDeployed = true;
                        newDowlandPreafabObjectCtrlCom.SetSpaceObjInfo_Qi(fileDataList,"", boo.fileID_Qi, boo.displayName_Qi, boo.fileName_Qi, boo.fileSize_Qi, boo.describe_Qi, boo.url_Qi, boo.seo_Qi, boo.objectType_Qi);     

                        var assetBundlePrefabData = new AssetBundlePrefabData();
                        assetBundlePrefabData.id = boo.fileID_Qi;
                        assetBundlePrefabData.size = boo.fileSize_Qi;
                        assetBundlePrefabData.creationTime = DateTime.Now;
                        assetBundlePrefabData.prefab = newDownloadPreafab;
                        assetBundlePrefabData.AB = boo.ab_Qi;
                        LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData);
                        Debugger.Log("添加到内存池ab:" + boo.fileID_Qi);
                    }

                    // SpaceObj_Life_Qi and the enclosing box collider are added to the template
                    // before instantiation, so the instance receives copies of them.
                    newDownloadPreafab.AddComponent<SpaceObj_Life_Qi>().Init(boo.fileID_Qi, boo.objectType_Qi, false);//在这里来启动SpaceObj

                    if (boo.objectType_Qi != ObjectType.PhotoBooth)
                    {
                        ToolMgr.Ins.AddEnclosingBoxCollider(newDownloadPreafab);

                    }
                    Debugger.Log("406   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体   " + System.DateTime.Now.ToString() + "！");
                    // The instance, not the pool template, becomes spaceObject_Qi. Its ObjectCtrl
                    // is given the same fileDataList reference as the template's, and isDeployed
                    // is set again.
                    boo.spaceObject_Qi = Instantiate(newDownloadPreafab);
                    boo.spaceObject_Qi.GetComponent<ObjectCtrl>().fileDataList = newDowlandPreafabObjectCtrlCom.fileDataList;
                    boo.spaceObject_Qi.GetComponent<ObjectCtrl>().isDeployed = true;
                    boo.spaceObject_Qi.SetActive(true);

                    // Only the first AudioSource found in the instance's hierarchy is removed; any
                    // further ones remain.
                    var audioArr = boo.spaceObject_Qi.GetComponentInChildren<AudioSource>();
                    if (audioArr != null)
                    {

                        Destroy(audioArr);

                    }

                    // Removes the low-quality copy that OnLowQualityFileDownloaded instantiated
                    // and stored in lowQuaObj, now that the full model exists.
                    if (boo.lowQuaObj != null)
                    {
                        Destroy(boo.lowQuaObj);
                    }
                    Debugger.Log("destroy lowQuaObj");

                    Debugger.Log("407   实例化结束   " + System.DateTime.Now.ToString() + "！");



                    if (boo.spaceObject_Qi != null)
                    {
                        boo.spaceObject_Qi.AddComponent<ModelViewTrigger>();

                        //同步其一下变换信息，这是共享物体。同步Parent ,lla
                        var spaceObjectCom = boo.spaceObject_Qi.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
                        // The instance is parented under the georeference and placed by a
                        // CesiumGlobeAnchor. Its position is zeroed first, and the anchor then
                        // takes its place from longitudeLatitudeHeight.
                        Transform georefNodeTransform = PlayerCoordinates.Ins.georeference.transform;


                        boo.spaceObject_Qi.transform.parent = georefNodeTransform;
                        boo.spaceObject_Qi.transform.position = Vector3.zero;

                        // item.coordinate must read "longitude,latitude,height" with
                        // invariant-culture numbers, so "116.39,39.9,50" gives (116.39, 39.9, 50).
                        // Fewer than three parts throws an index error, and a malformed number
                        // throws from double.Parse.
                        var LNLaArr = boo.item.coordinate.Split(',');
                        var longitudeX = LNLaArr[0];
                        var latitudeY = LNLaArr[1];
                        var heightZ = LNLaArr[2];
                        spaceObjectCom.longitudeLatitudeHeight = new Unity.Mathematics.double3(double.Parse(longitudeX, System.Globalization.CultureInfo.InvariantCulture), double.Parse(latitudeY, System.Globalization.CultureInfo.InvariantCulture), double.Parse(heightZ, System.Globalization.CultureInfo.InvariantCulture));

                        // Only yaw comes from the saved data, so rotation about x and z is reset
                        // to zero; the saved scale is applied uniformly.
                        boo.spaceObject_Qi.transform.localEulerAngles = new Vector3(0, boo.spaceObjData_Qi.rotaData.rotaY, 0);
                        boo.spaceObject_Qi.transform.localScale = Vector3.one * boo.spaceObjData_Qi.scale;

                        boo.spaceObject_Qi.AddComponent<GlobalObjectItem>().Init(boo.item.id, boo.item.userId);//方便与物体区分开来
                        ToolMgr.Ins.ChangeLayer(boo.spaceObject_Qi, 17);

                        var globalObjCom = boo.spaceObject_Qi.GetComponent<ObjectCtrl>();
                        // The instance's ObjectCtrl is registered in three manager dictionaries:
                        // by type, by item and by item id. Dictionary.Add throws if that
                        // ObjectCtrl, item or id is already present, so each item may reach this
                        // point only once.
                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(globalObjCom, ObjectInWorldType.Deployed);//将新下载下来的物体添加到类型字段中
                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(boo.item, globalObjCom);
                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(boo.item.id, globalObjCom);

                        // For bundles, the temporary object in tempRepObj is hidden and destroyed.
                        // Other types get collider and info setup instead.
                        if (boo.objectType_Qi == ObjectType.AssetBundle)
                        {
                            if (boo.tempRepObj != null)
                            {
                                boo.tempRepObj.SetActive(false);//把中间临时物体先隐藏，然后在销毁
                                Destroy(boo.tempRepObj);
                            }
                        }
                        else
                        {

                            // Only colliders on the root object are checked. A collider whose
                            // world bounds are under 20 on all three axes is made solid; larger
                            // ones keep their isTrigger setting, so bounds of 5 x 3 x 25 are left
                            // as they are.
                            var wallColliderArr = boo.spaceObject_Qi.GetComponents<Collider>();
                            if (wallColliderArr.Length > 0)
                            {
                                for (int i = 0; i < wallColliderArr.Length; i++)
                                {
                                    if (Math.Abs(wallColliderArr[i].bounds.size.x) < 20 &&
                                       Math.Abs(wallColliderArr[i].bounds.size.y) < 20 &&
                                       Math.Abs(wallColliderArr[i].bounds.size.z) < 20)
                                    {

                                        wallColliderArr[i].isTrigger = false;

                                    }

                                }
                            }

                            globalObjCom.isDeployed = true;
                            // Non-bundle instances get their info from spaceObjData_Qi through
                            // SetSpaceObjInfo, whereas the bundle template above used
                            // SetSpaceObjInfo_Qi with boo's own fields.
                            globalObjCom.SetSpaceObjInfo(null, "", boo.spaceObjData_Qi.fileID, boo.spaceObjData_Qi.displayName, boo.spaceObjData_Qi.describe, "","", boo.objectType_Qi);
                            //添加一个碰撞体来检测相机
                            globalObjCom.CreateCamViewDetectCube();

                            // Guarded by ContainsKey, so an id that is already present keeps the
                            // object stored first.
                            if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(boo.objInWorldId))
                            {
                                MS.GameMgr.Ins.objsInWorldDict.Add(boo.objInWorldId, boo.spaceObject_Qi);
                            }

                        }

                        // Every SitPointCtrl in the hierarchy gets its Collider enabled and its
                        // layer set to 21. A SitPointCtrl without a Collider would throw here.
                        var ts = boo.spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();
                        if (ts.Length > 0)
                        {
                            for (int i = 0; i < ts.Length; i++)
                            {
                                ts[i].GetComponent<Collider>().enabled = true;
                                ts[i].gameObject.layer = 21;

                            }
                        }
                    }

                }
            }
            else
            {
                Debugger.Log($"403-2   下载文件到本地磁盘失败   " + System.DateTime.Now.ToString() + "！");
            }

        }
    }

    /// <summary>
    /// Handles the low-quality AssetBundle for the same object as downloadScope. It loads the
    /// bundle, instantiates its first asset as a temporary model at the object's coordinates and
    /// stores that instance in lowQuaObj.
    /// </summary>
    private sealed class LowQualityDownloadScope
    {
        /// <summary>
        /// Local path of the low-quality bundle. It also serves as the bundle's key in
        /// assetBundlesDict and is deleted once a prefab has been obtained.
        /// </summary>
        public string tempModelFilePath;
        /// <summary>
        /// Shared with the full-quality download, so this callback reads that scope's result flag
        /// and writes into the same boo object.
        /// </summary>
        public df downloadScope;

        internal async void OnLowQualityFileDownloaded(DownloadFile file)
        {
            // Success is read from downloadScope.dowloadResult; the file argument is not
            // consulted.
            if (downloadScope.dowloadResult)
            {
                Debugger.Log("下载低清文件到本地磁盘成功 " + System.DateTime.Now.ToString() + "！");

                if (!GameMgr.Ins.assetBundlesDict.ContainsKey(tempModelFilePath))
                {
                    AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(tempModelFilePath);
                    await abcr.ToUniTask();
                    AssetBundle assetBundle = abcr.assetBundle;

                    if (assetBundle != null)
                    {
                        Debugger.Log("获取低清ab包成功");
                        
                        // Loading all assets avoids needing an asset name; the model is taken to
                        // be the first asset. If that asset is not a GameObject, obj is null and
                        // the failure log runs.
                        AssetBundleRequest abr = assetBundle.LoadAllAssetsAsync();
                        await abr.ToUniTask();
                        GameObject obj = abr.allAssets[0] as GameObject;

                        if (obj != null)
                        {
                            // Kept under its own file's path, apart from the full model's
                            // fileName_Qi, so OnModelFileDownloaded still loads its own file.
                            GameMgr.Ins.assetBundlesDict.Add(tempModelFilePath, assetBundle);

                            Debugger.Log("从低清ab包生成游戏物体成功");
                            downloadScope.boo.prefab_Qi = obj;
                            downloadScope.boo.ab_Qi = assetBundle;
                            Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
                            // The file on disk is removed once the prefab is obtained, while the
                            // bundle object stays in assetBundlesDict under this path.
                            System.IO.File.Delete(tempModelFilePath);
                        }
                        else
                        {
                            Debugger.Log("从内低清AB包中生成对应物体失败   " + System.DateTime.Now.ToString() + "！");
                        }
                    }
                    else
                    {
                        Debugger.Log("从内存流中加载低清AB文件失败   " + System.DateTime.Now.ToString() + "！");
                    }
                }
                else
                {
                    // Cache hit: the bundle stored under this path is reused, again taking its
                    // first asset.
                    AssetBundle assetBundle = GameMgr.Ins.assetBundlesDict[tempModelFilePath];
                    if (assetBundle != null)
                    {
                        Debugger.Log("获取低清ab包成功");

                        AssetBundleRequest abr = assetBundle.LoadAllAssetsAsync();
                        await abr.ToUniTask();
                        GameObject obj = abr.allAssets[0] as GameObject;

                        if (obj != null)
                        {
                            Debugger.Log("从低清ab包生成游戏物体成功");
                            downloadScope.boo.prefab_Qi = obj;
                            downloadScope.boo.ab_Qi = assetBundle;
                            Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
                            System.IO.File.Delete(tempModelFilePath);
                        }
                        else
                        {
                            Debugger.Log("从内低清AB包中生成对应物体失败   " + System.DateTime.Now.ToString() + "！");
                        }
                    }
                    else
                    {
                        Debugger.Log("从内存流中加载低清AB文件失败   " + System.DateTime.Now.ToString() + "！");
                    }
                }

                // The prefab is renamed with a "temp" prefix, so "Chair" becomes "tempChair". Its
                // instance is then placed like the full model: same georeference parent,
                // coordinates, yaw, scale and layer.
                if (downloadScope.boo.prefab_Qi != null)
                {
                    downloadScope.boo.prefab_Qi.name = "temp" + downloadScope.boo.displayName_Qi;
                    downloadScope.boo.spaceObject_Qi = Instantiate(downloadScope.boo.prefab_Qi);
                    downloadScope.boo.spaceObject_Qi.SetActive(true);

                    Debugger.Log("407   低清物体实例化结束   " + System.DateTime.Now.ToString() + "！");

                    if (downloadScope.boo.spaceObject_Qi != null)
                    {
                        downloadScope.boo.spaceObject_Qi.AddComponent<ModelViewTrigger>();

                        //同步其一下变换信息，这是共享物体。同步Parent ,lla
                        var spaceObjectCom = downloadScope.boo.spaceObject_Qi.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
                        Transform georefNodeTransform = PlayerCoordinates.Ins.georeference.transform;

                        downloadScope.boo.spaceObject_Qi.transform.parent = georefNodeTransform;
                        downloadScope.boo.spaceObject_Qi.transform.position = Vector3.zero;

                        var LNLaArr = downloadScope.boo.item.coordinate.Split(',');
                        var longitudeX = LNLaArr[0];
                        var latitudeY = LNLaArr[1];
                        var heightZ = LNLaArr[2];
                        spaceObjectCom.longitudeLatitudeHeight = new Unity.Mathematics.double3(double.Parse(longitudeX, System.Globalization.CultureInfo.InvariantCulture), double.Parse(latitudeY, System.Globalization.CultureInfo.InvariantCulture), double.Parse(heightZ, System.Globalization.CultureInfo.InvariantCulture));

                        downloadScope.boo.spaceObject_Qi.transform.localEulerAngles = new Vector3(0, downloadScope.boo.spaceObjData_Qi.rotaData.rotaY, 0);
                        downloadScope.boo.spaceObject_Qi.transform.localScale = Vector3.one * downloadScope.boo.spaceObjData_Qi.scale;
                        ToolMgr.Ins.ChangeLayer(downloadScope.boo.spaceObject_Qi, 17);

                        // Registers the temporary instance under objInWorldId unless that key is
                        // already taken.
                        if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(downloadScope.boo.objInWorldId))
                        {
                            MS.GameMgr.Ins.objsInWorldDict.Add(downloadScope.boo.objInWorldId, downloadScope.boo.spaceObject_Qi);
                        }
                    }

                    // lowQuaObj is what OnModelFileDownloaded later destroys, and spaceObject_Qi
                    // is overwritten there by the full model's instance.
                    downloadScope.boo.lowQuaObj = downloadScope.boo.spaceObject_Qi;

                }
            }
            else
            {
                Debugger.Log($"下载低清文件到本地磁盘失败   " + System.DateTime.Now.ToString() + "！");
            }



        }
    }

    /// <summary>
    /// Callback state for a base material loaded through YooAsset. It caches the loaded object by
    /// baseMatName and applies the material to the foundation's MeshRenderer.
    /// </summary>
    private sealed class SettingBaseLoadScope
    {
        public SpaceTemplate spaceTemplate;
        public GameObject foundation;
        public string baseMatName;
        public Material baseMat;
        public AssetHandle assetHandle;

        /// <summary>
        /// The cache entry is taken from the assetHandle field, while the material comes from the
        /// value argument. An existing entry under baseMatName is kept unchanged.
        /// </summary>
        internal void OnBaseMaterialLoaded(AssetHandle value)
        {
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(baseMatName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(baseMatName, assetHandle.AssetObject);
            }

            // The as cast yields null for an asset that is not a Material, and the next line would
            // then throw.
            baseMat = value.AssetObject as Material;
            baseMat.name = value.AssetObject.name;
            // When a transparent base is allowed, the loaded material is not applied. Reading
            // .material gives the renderer its own material copy, which is tinted white at alpha
            // 30/255 (about 0.12) on this foundation only.
            if (spaceTemplate.isCanSetTransparentBase)
            {
                foundation.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 30.0f / 255f);
            }
            else
            {
                foundation.GetComponent<MeshRenderer>().material = baseMat;
            }
        }
    }

    /// <summary>
    /// Flags that a caller reads while a file downloads. Both callbacks clear downloading, and
    /// dowloadResult records the outcome.
    /// </summary>
    private sealed class FileDownloadScope
    {
        public string modelFilePath;
        public bool downloading;
        public bool dowloadResult;

        internal void OnDownloadSucceed()
        {
            downloading = false;
            dowloadResult = true;
        }

        /// <summary>
        /// On failure the partial file at modelFilePath is deleted so a later attempt does not find
        /// an incomplete file there. The error code is not used.
        /// </summary>
        internal void OnDownloadFailed(int errorcode)
        {
            downloading = false;
            dowloadResult = false;
            if (File.Exists(modelFilePath))
            {
                File.Delete(modelFilePath);
            }
        }
    }

    /// <summary>
    /// Same flag pair as the inline callbacks in OnModelFileDownloaded: either callback clears
    /// LoadingModel, and only success sets LoadModelFromDiskResult.
    /// </summary>
    private sealed class CachedModelLoadScope
    {
        public bool LoadingModel;
        public bool LoadModelFromDiskResult;

        internal void OnModelLoaded(AssetLoaderContext assetLoaderContext)
        {
            LoadingModel = false;
            LoadModelFromDiskResult = true;
        }

        internal void OnModelLoadError(IContextualizedError error)
        {
            LoadingModel = false;
            LoadModelFromDiskResult = false;
            Debugger.Log($"加载缓存模型失败：{error}");
        }
    }

    /// <summary>
    /// Behaves exactly like CachedModelLoadScope but is a separate type with its own flags.
    /// </summary>
    private sealed class OtherCachedModelLoadScope
    {
        public bool LoadingModel;
        public bool LoadModelFromDiskResult;

        internal void OnModelLoaded(AssetLoaderContext assetLoaderContext)
        {
            LoadingModel = false;
            LoadModelFromDiskResult = true;
        }

        internal void OnModelLoadError(IContextualizedError error)
        {
            LoadingModel = false;
            LoadModelFromDiskResult = false;
            Debugger.Log($"加载缓存模型失败：{error}");
        }
    }

    /// <summary>
    /// Callbacks for loading a library model under threeDLibraryObj; loadIndex makes the setup in
    /// OnProgress run once after each OnLoad.
    /// </summary>
    private sealed class LibraryModelLoadScope
    {
        public GameObject threeDLibraryObj;
        public int loadIndex;

        internal void OnLoad(AssetLoaderContext assetLoaderContext)
        {
            Debugger.Log("OnLoad   Model");
            // Resetting to 0 lets the next progress report of 1 start the setup.
            loadIndex = 0;
        }

        internal void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
        {
            Debugger.Log(string.Format("OnProgress Loading Model. Progress: {0:P}", progress));
            // Progress can reach 1 more than once. The first time after OnLoad, loadIndex goes
            // from 0 to 1 and the setup runs; a second report of 1.0 makes it 2 and is skipped.
            if (progress >= 1f)
            {
                loadIndex += 1;
                if (loadIndex == 1)
                {
                    //加载模型完成，
                    Debugger.Log("Load complate");
                    // The root is placed at threeDLibraryObj's origin with no rotation and half
                    // scale, and its first child is also moved to local origin. A root without
                    // children would throw on GetChild(0).
                    assetLoaderContext.RootGameObject.transform.parent = threeDLibraryObj.transform;
                    assetLoaderContext.RootGameObject.transform.localPosition = Vector3.zero;
                    assetLoaderContext.RootGameObject.transform.localEulerAngles = Vector3.zero;
                    float scaleValue = 0.5f;
                    assetLoaderContext.RootGameObject.transform.localScale = Vector3.one * scaleValue;
                    assetLoaderContext.RootGameObject.transform.GetChild(0).localPosition = Vector3.zero;

                    // A renderer whose object name contains one of these words, in either listed
                    // case, gets a MeshCollider that follows its exact shape, unless it already
                    // has one.
                    object[] roofTopArr = {"house", "House", "Room",
                    "room", "Door", "door", "Wall", "wall", "Plane", "plane",
                    "Stair", "stair", "Rooftop", "rooftop"};

                    // Collects renderers under all of threeDLibraryObj, not only the newly loaded
                    // model, so earlier children are processed as well.
                    var mrArr = threeDLibraryObj.GetComponentsInChildren<MeshRenderer>();
                    if (mrArr.Length > 0)
                    {
                        int k = 0;
                        for (int i = 0; i < mrArr.Length; i++)
                        {
                            for (int j = 0; j < roofTopArr.Length; j++)
                            {
                                if (mrArr[i].gameObject.name.Contains(roofTopArr[j].ToString()))
                                {
                                    if (mrArr[i].gameObject.GetComponent<MeshCollider>() != null)
                                    {
                                        break;
                                    }
                                    mrArr[i].gameObject.AddComponent<MeshCollider>();
                                    break;
                                }
                                k++;
                            }

                            // k is declared before the renderer loop and grows by one for each
                            // keyword a name fails to match. Once k reaches 14, the keyword count,
                            // a renderer with no Collider of any kind gets a BoxCollider.
                            if (k >= roofTopArr.Length)
                            {

                                if (mrArr[i].gameObject.GetComponent<Collider>()==null)
                                {
                                    mrArr[i].gameObject.AddComponent<BoxCollider>();

                                }
                            }

                        }
                    }

                    // Skinned renderers receive the same keyword check and collider rules, with a
                    // counter of their own.
                    var skinnedMeshRendererArr = threeDLibraryObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (skinnedMeshRendererArr.Length > 0)
                    {
                        int k = 0;
                        for (int i = 0; i < skinnedMeshRendererArr.Length; i++)
                        {
                            for (int j = 0; j < roofTopArr.Length; j++)
                            {
                                if (skinnedMeshRendererArr[i].gameObject.name.Contains(roofTopArr[j].ToString()))
                                {
                                    if (skinnedMeshRendererArr[i].gameObject.GetComponent<MeshCollider>() != null)
                                    {
                                        break;
                                    }
                                    skinnedMeshRendererArr[i].gameObject.AddComponent<MeshCollider>();
                                    break;
                                }
                                k++;
                            }

                            if (k >= roofTopArr.Length)
                            {
                                if (skinnedMeshRendererArr[i].gameObject.GetComponent<Collider>()==null)
                                {
                                    skinnedMeshRendererArr[i].gameObject.AddComponent<BoxCollider>();

                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
