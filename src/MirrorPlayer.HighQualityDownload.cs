/*
 * Downloads an item's file from its URL into the local source directory and turns it into a placed
 * object in the globe scene. Model, furniture, chair and e-book items take the full-quality route:
 * the file is loaded with TriLib (or as an asset bundle), and the result is kept as a hidden
 * template in a prefab cache pool. That template is cloned, anchored with Cesium to the item's
 * longitude, latitude and height, and registered with the global-object manager. AssetBundle and
 * Event items take the preview route: a ".temp" bundle is downloaded, cloned and placed, then
 * stored in item.lowQuaObj, which the full-quality route destroys once its own clone exists. Both
 * routes share GameMgr.Ins.assetBundlesDict and the item's spaceObject, prefab, ab and lowQuaObj
 * fields, and they do all their work inside download callbacks.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Mirror;
using UnityEngine.Networking;
using System.IO;
using TriLibCore;
using TriLibCore.General;
using Mapbox.Unity.Map;
using Newtonsoft.Json;
using System;
using System.Globalization;
using Org.BouncyCastle.Crypto;
using UnityEngine.Animations.Rigging;
using static PlayerAssetData;
using System.Linq;
using OpenAI.Utilities;
using Newtonsoft.Json.Linq;
using Dorsalin;
using IWorld_N2;
using tormelio;
using Hazel;
using WheelController;
using Boxophobic.VFXToolkit;
using Roy_T.AStar.Graphs;
using MS;
using CesiumForUnity;
using Unity.Mathematics;
using static ObjectCtrl;
using Boxophobic.AtmosphericHeightFog.Runtime;
using UIShapesKit;
using Dorsalin.UserEvent;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Decides whether a relative file name may be appended to the source directory. Null, empty
    /// and rooted names are refused, and so is any name with a segment that is exactly "..". For
    /// example "models/chair.glb" passes, while "../chair.glb" and "models\..\x" fail; "a..b.glb"
    /// passes because its only segment is not exactly "..".
    /// </summary>
    private static bool IsFileNameWithinSourcePath(string fileName)
    {
        // Rooted names such as "/x" or "C:\x" are refused before the segment check, because
        // callers join the name to the source path by plain string concatenation.
        if (string.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName))
        {
            return false;
        }
        // Splitting on both slash kinds applies the rule to Windows-style and Unix-style names
        // alike; empty segments from doubled slashes are allowed through.
        return !fileName.Split('/', '\\').Any(segment => segment == "..");
    }
    /// <summary>
    /// 下载高清资源到本地硬盘
    /// </summary>
    /// <param name="item"></param>
    /// <param name="spaceObjData"></param>
    /// <param name="objInWorldId"></param>
    public void DownLoadHDFilesToLocal(Item item, SpaceObj spaceObjData, string objInWorldId)
    {
        {
            // The four model-like types fetch the full-quality file. AssetBundle and Event fetch a
            // preview bundle instead.
            switch (item.resType)
            {
                case ObjectType.Stuff:
                case ObjectType.Furniture:
                case ObjectType.Chair:
                case ObjectType.EBook:
                    {
                        //高清文件的写入读取都在 source_path根目录下进行
                        if (!IsFileNameWithinSourcePath(item.fileName))
                        {
                            Debugger.Log("文件名无效：" + item.fileName);
                            // This break leaves the whole switch, so an invalid name means nothing
                            // is downloaded and only the log line is written.
                            break;
                        }
                        string modelFilePath;
                        // No separator is inserted here, so GetSourcePath's result must already
                        // end with one for the file to land inside that directory; "a/b.glb"
                        // becomes the source path followed directly by "a/b.glb".
                        modelFilePath = LocalData.GetSourcePath() + item.fileName;
                        // Used only by the asset-bundle branch below, which strips this suffix
                        // from the path before deriving the asset name.
                        string tempFileSuffix = ".temp";

                        Debugger.Log("高清模型物体，从服务器下载高清文件到本地硬盘，目标文件" + item.fileName + " modelFilePath" + modelFilePath);

                        // The first callback receives the success flag once the download finishes.
                        // It is async so that it can await model and bundle loading across frames.
                        // The second callback is left empty.
                        HttpDownLoadManager.Ins.DownloadFileTest(item.downLoadURL, modelFilePath, async (dowloadResult, file) =>
                        {
                            if (dowloadResult)
                            {
                                Debugger.Log("403-1   下载文件到本地磁盘成功   " + System.DateTime.Now.ToString() + "！");

                                GameObject newDownloadPreafab = null;

                                // The type is checked again inside the callback because one
                                // handler carries both the TriLib model path and the asset-bundle
                                // path.
                                if (item.resType == ObjectType.Stuff || item.resType == ObjectType.Furniture || item.resType == ObjectType.Chair || item.resType == ObjectType.EBook)
                                {
                                    bool LoadingModel = true;
                                    bool LoadModelFromDiskResult = false;
                                    // TriLib reports through callbacks: the first runs when the
                                    // hierarchy exists, the second when materials finish, and the
                                    // error callback on failure. Only the material callback and
                                    // the error callback clear LoadingModel, so the object counts
                                    // as ready only after its materials are in.
                                    AssetLoaderContext assets = AssetLoader.LoadModelFromFile(modelFilePath, (assetLoaderContext) =>
                                    {
                                        //当物体 InstantiationPath 不给定父级节点的时候，在加载过程中就会被放在游戏世界 0,0,0点，这是不被允许的行为
                                        Vector3 randomPos = new Vector3(0, 1000, 0);

                                        assetLoaderContext.RootGameObject.transform.position = randomPos;
                                        // Zero scale hides the half-built model while it loads.
                                        // The caching step below resets the scale to one.
                                        assetLoaderContext.RootGameObject.transform.localScale = Vector3.zero;
                                    },
                                    (assetLoaderContext) =>
                                    {
                                        LoadingModel = false;
                                        LoadModelFromDiskResult = true;
                                    },
                                    null,
                                    (error) =>
                                    {
                                        LoadingModel = false;
                                        LoadModelFromDiskResult = false;

                                        Debugger.Log("加载缓存模型失败：" + error);
                                    }, null, item.assetLoaderOptions);

                                    // Polls once per frame rather than blocking the main thread.
                                    // The loop ends only after the material callback or the error
                                    // callback has cleared the flag.
                                    while (LoadingModel)
                                    {
                                        await UniTask.NextFrame();
                                    }

                                    if (LoadModelFromDiskResult)
                                    {
                                        // The loaded root becomes the template that is cached in
                                        // the pool and cloned below.
                                        newDownloadPreafab = assets.RootGameObject;
                                        Debugger.Log("404-1   读取模型文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
                                    }
                                    else
                                    {
                                        Debugger.Log("404-1   读取模型文件并加载到内存中生成物体失败   " + System.DateTime.Now.ToString() + "！");
                                    }
                                }
                                else if (item.resType == ObjectType.AssetBundle)
                                {
                                    // The asset name is the last underscore-separated piece of the
                                    // file name without its extension; the next step recomputes it
                                    // after the temp suffix is removed.
                                    string ABResourceName = Path.GetFileNameWithoutExtension(modelFilePath).Split('_', StringSplitOptions.None).Last();
                                    string path = modelFilePath;
                                    if (!string.IsNullOrEmpty(tempFileSuffix))
                                    {
                                        // Replace removes every ".temp" anywhere in the path. For
                                        // "city_tower.unity3d.temp" the first pass gave
                                        // "tower.unity3d"; after the replace the name is
                                        // "city_tower.unity3d", its extension is dropped, and the
                                        // result is "tower".
                                        path = path.Replace(tempFileSuffix, "");
                                        ABResourceName = Path.GetFileNameWithoutExtension(path).Split('_', StringSplitOptions.None).Last();
                                    }

                                    AssetBundle assetBundle;
                                    // Bundles are cached under spaceObjData.fileName, so a later
                                    // call for the same name reuses the loaded bundle instead of
                                    // reading the file again. Unity will not load a second copy of
                                    // a bundle that is still loaded.
                                    if (!GameMgr.Ins.assetBundlesDict.ContainsKey(spaceObjData.fileName))
                                    {
                                        // The load reads modelFilePath itself; the suffix-stripped
                                        // path served only to derive the asset name.
                                        AssetBundleCreateRequest AssetBundleCreateRequest = AssetBundle.LoadFromFileAsync(modelFilePath);
                                        await AssetBundleCreateRequest;
                                        assetBundle = AssetBundleCreateRequest.assetBundle;
                                        if (assetBundle != null)
                                        {
                                            Debugger.Log("获取ab包成功");
                                            AssetBundleRequest abr = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                                            await abr;
                                            GameObject abresource = abr.asset as GameObject;
                                            if (abresource != null)
                                            {
                                                // The bundle enters the dictionary only when the
                                                // named asset was found in it.
                                                GameMgr.Ins.assetBundlesDict.Add(spaceObjData.fileName, assetBundle);
                                                Debugger.Log("从ab包生成游戏物体成功");
                                                newDownloadPreafab = abresource;
                                                // item.ab keeps the bundle so that the AssetBundle
                                                // cache entry built below can store it next to the
                                                // template.
                                                item.ab = assetBundle;
                                                Debugger.Log("404-2   解压AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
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
                                        // A cached bundle is reused as it is, and the freshly
                                        // downloaded file is not read.
                                        assetBundle = GameMgr.Ins.assetBundlesDict[spaceObjData.fileName];
                                        if (assetBundle != null)
                                        {
                                            Debugger.Log("获取ab包成功");
                                            AssetBundleRequest abr = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                                            await abr;
                                            GameObject abresource = abr.asset as GameObject;
                                            if (abresource != null)
                                            {
                                                Debugger.Log("从ab包生成游戏物体成功");
                                                newDownloadPreafab = abresource;
                                                item.ab = assetBundle;
                                                Debugger.Log("404-2   解压AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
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

                                // Every failure above leaves newDownloadPreafab null, in which
                                // case nothing is cached or placed. The downloaded file still
                                // stays on disk.
                                if (newDownloadPreafab != null)
                                {
                                    Debugger.Log("405   对即将添加到内存池的预制体做初始化工作   " + System.DateTime.Now.ToString() + "！");
                                    // Components added here go on the template, so every later
                                    // clone carries ObjectCtrl, ExposeToEditor and the rest.
                                    newDownloadPreafab.name = item.displayName;
                                    ObjectCtrl objCtrl = newDownloadPreafab.AddComponent<ObjectCtrl>();
                                    objCtrl.isDeployed = true;

                                    newDownloadPreafab.AddComponent<Battlehub.RTCommon.ExposeToEditor>();

                                    //只有模型缓存到资源池 AssetBundle资源包不允许缓存到资源池
                                    if (item.resType == ObjectType.Stuff || item.resType == ObjectType.Furniture || item.resType == ObjectType.Chair || item.resType == ObjectType.EBook)
                                    {
                                        // The template is deactivated and parked under the pool
                                        // root so it stays out of view. Its zero load-time scale
                                        // is reset to one so clones start at normal size before
                                        // the placement scale is applied.
                                        newDownloadPreafab.SetActive(false);
                                        newDownloadPreafab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                                        newDownloadPreafab.transform.localPosition = Vector3.zero;
                                        newDownloadPreafab.transform.localScale = Vector3.one;

                                        // The pool entry records id, size and local creation time
                                        // next to the template itself.
                                        Model3DPrefabData model3DPrefab = new Model3DPrefabData();
                                        model3DPrefab.id = item.fileID;
                                        model3DPrefab.size = item.fileSize;
                                        model3DPrefab.creationTime = DateTime.Now;
                                        model3DPrefab.prefab = newDownloadPreafab;

                                        LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefab);
                                    }
                                    else if (item.resType == ObjectType.AssetBundle)
                                    {
                                        // Builds one FileData per entry of the item's world map,
                                        // so the bundle template records the objects it contains.
                                        List<FileData> fileDataList = new List<FileData>();
                                        foreach (SingleObjectInWorld singleObject in item.dataInWorldMap.singleObjectsData)
                                        {
                                            FileData fileData = new FileData();
                                            fileData.id = singleObject.fileID;
                                            fileData.name = singleObject.displayName;
                                            fileData.fileName = singleObject.fileName;
                                            fileData.fileSize = singleObject.fileSize;
                                            // objectType is matched as an exact string. Any other
                                            // value leaves fileType at FileData's own default.
                                            switch (singleObject.objectType)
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
                                            fileData.description = singleObject.describe;
                                            fileDataList.Add(fileData);
                                        }
                                        // Sets the info on the template's ObjectCtrl; the clone
                                        // later takes its fileDataList from this controller.
                                        objCtrl.SetSpaceObjInfo_Qi(fileDataList, "", item.fileID, item.displayName, item.fileName, item.fileSize, item.describe, item.url, item.seo, item.resType);

                                        AssetBundlePrefabData assetBundlePrefab = new AssetBundlePrefabData();
                                        assetBundlePrefab.id = item.fileID;
                                        assetBundlePrefab.size = item.fileSize;
                                        assetBundlePrefab.creationTime = DateTime.Now;
                                        assetBundlePrefab.prefab = newDownloadPreafab;
                                        assetBundlePrefab.AB = item.ab;

                                        // AssetBundle templates go to their own pool together with
                                        // the bundle, not to the model pool used above.
                                        LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefab);
                                        Debugger.Log("添加到内存池ab:" + item.fileID);
                                    }
                                    // Added to the template so every clone carries it, initialised
                                    // with the file id and resource type.
                                    SpaceObj_Life_Qi spaceObj_Life_Qi = newDownloadPreafab.AddComponent<SpaceObj_Life_Qi>();
                                    spaceObj_Life_Qi.Init(item.fileID, item.resType);

                                    // PhotoBooth items are the only type that skips the enclosing
                                    // box collider.
                                    if (item.resType != ObjectType.PhotoBooth)
                                    {
                                        //增加包围盒
                                        ToolMgr.Ins.AddEnclosingBoxCollider(newDownloadPreafab);
                                    }

                                    Debugger.Log("406   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体   " + System.DateTime.Now.ToString() + "！");
                                    // The clone, not the cached template, becomes the live object.
                                    // Its ObjectCtrl flags are set again, and it is activated
                                    // because the model template was deactivated.
                                    item.spaceObject = Instantiate(newDownloadPreafab);
                                    item.spaceObject.GetComponent<ObjectCtrl>().fileDataList = objCtrl.fileDataList;
                                    item.spaceObject.GetComponent<ObjectCtrl>().isDeployed = true;
                                    item.spaceObject.SetActive(true);

                                    // Only the first AudioSource found in the clone or its
                                    // children is removed; any others stay.
                                    var audioSouce = item.spaceObject.GetComponentInChildren<AudioSource>();
                                    if (audioSouce != null)
                                    {
                                        Destroy(audioSouce);
                                    }
                                    if (item.lowQuaObj != null)
                                    {
                                        // Removes the preview object that the AssetBundle/Event
                                        // route stores in item.lowQuaObj, so the full-quality
                                        // clone takes its place.
                                        Destroy(item.lowQuaObj);
                                    }
                                    Debugger.Log("destroy lowQuaObj");

                                    Debugger.Log("407   实例化结束   " + System.DateTime.Now.ToString() + "！");

                                    if (item.spaceObject != null)
                                    {
                                        item.spaceObject.AddComponent<ModelViewTrigger>();

                                        // The globe anchor, not the transform, carries the
                                        // geographic position that is set after parenting.
                                        CesiumForUnity.CesiumGlobeAnchor globeAnchor = item.spaceObject.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();

                                        //将位置设置到TILES容器下，或者任意下层子级节点，
                                        //否则使用PlayerCoordinates.Ins.gameObject出现额外平移问题，因为georeference到实际场景的第一个节点是TILES
                                        Transform tileRef = PlayerCoordinates.Ins.georeference.transform;
                                        item.spaceObject.transform.parent = tileRef;
                                        // The local placement is cleared before the anchor
                                        // coordinates are assigned.
                                        item.spaceObject.transform.position = Vector3.zero;

                                        // item.coordinate must read "longitude,latitude,height"
                                        // with invariant-culture numbers. For example,
                                        // "116.39,39.91,50" gives double3(116.39, 39.91, 50).
                                        // Fewer than three parts or an unparsable number throws,
                                        // and the rest of this callback does not run; parts after
                                        // the third are ignored.
                                        string[] coordinateData = item.coordinate.Split(',', StringSplitOptions.None);
                                        string longitude = coordinateData[0];
                                        string latitude = coordinateData[1];
                                        string height = coordinateData[2];
                                        globeAnchor.longitudeLatitudeHeight = new double3(double.Parse(longitude, CultureInfo.InvariantCulture), double.Parse(latitude, CultureInfo.InvariantCulture), double.Parse(height, CultureInfo.InvariantCulture));

                                        // Only yaw comes from the saved rotation; pitch and roll
                                        // are zero, relative to the georeference parent.
                                        item.spaceObject.transform.localEulerAngles = new Vector3(0, spaceObjData.rotaData.rotaY, 0);

                                        // The saved scale is applied evenly on all three axes.
                                        item.spaceObject.transform.localScale = Vector3.one * spaceObjData.scale;

                                        GlobalObjectItem goitem = item.spaceObject.AddComponent<GlobalObjectItem>();
                                        goitem.Init(item.id, item.userId);

                                        ToolMgr.Ins.ChangeLayer(item.spaceObject, 17);

                                        // The clone's own ObjectCtrl is the value the manager's
                                        // three registrations point to, keyed by controller, by
                                        // item and by item id.
                                        ObjectCtrl instanceObjCtrl = item.spaceObject.GetComponent<ObjectCtrl>();
                                        instanceObjCtrl.isDeployed = true;

                                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(instanceObjCtrl, ObjectInWorldType.Deployed);
                                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(item, instanceObjCtrl);
                                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(item.id, instanceObjCtrl);

                                        // Bundles and models finish differently. A bundle drops
                                        // its temporary representation object, while a model gets
                                        // collider changes, object info, a camera-view cube and an
                                        // objsInWorldDict entry.
                                        if (item.resType == ObjectType.AssetBundle)
                                        {
                                            if (item.tempRepObj != null)
                                            {
                                                //场景元素交互可能会涉及资源包的相对位移，所以不能将ab包整体进行位移，先将ab包放于临时容器完成核心程序定位后销毁自己
                                                item.tempRepObj.SetActive(false);
                                                Destroy(item.tempRepObj);
                                            }
                                        }
                                        else
                                        {
                                            //防止出现较大交互区域
                                            var sobC = item.spaceObject.GetComponents<Collider>();
                                            // Only colliders on the clone's root are checked, not
                                            // those on its children. A collider whose world bounds
                                            // are under 20 units on every axis becomes solid, and
                                            // larger ones keep their trigger setting; bounds of
                                            // 5×3×4 become solid, while 5×3×30 does not.
                                            if (sobC.Length > 0)
                                            {
                                                for (int i = 0; i < sobC.Length; i++)
                                                {
                                                    if (Mathf.Abs(sobC[i].bounds.size.x) < 20 && Mathf.Abs(sobC[i].bounds.size.y) < 20 && Mathf.Abs(sobC[i].bounds.size.z) < 20)
                                                    {
                                                        sobC[i].isTrigger = false;
                                                    }
                                                }
                                            }

                                            // Takes id, name and description from spaceObjData
                                            // rather than from item, with no file list.
                                            instanceObjCtrl.SetSpaceObjInfo(null, "", spaceObjData.fileID, spaceObjData.displayName, spaceObjData.describe, "", "", item.resType);

                                            instanceObjCtrl.CreateCamViewDetectCube();
                                            // Each objInWorldId is registered once; a repeated id
                                            // keeps the earlier object in objsInWorldDict.
                                            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                                                GameMgr.Ins.objsInWorldDict.Add(objInWorldId, item.spaceObject);
                                        }

                                        // For every resource type, sit points inside the placed
                                        // object get their collider enabled and are moved to layer
                                        // 21.
                                        SitPointCtrl[] childComponents = item.spaceObject.GetComponentsInChildren<SitPointCtrl>();
                                        if (childComponents.Length > 0)
                                        {
                                            for (int i = 0; i < childComponents.Length; i++)
                                            {
                                                childComponents[i].GetComponent<Collider>().enabled = true;
                                                childComponents[i].gameObject.layer = 21;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A failed download leaves the item untouched apart from this log
                                // line.
                                Debugger.Log("403-2   下载文件到本地磁盘失败   " + System.DateTime.Now.ToString() + "！");
                            }

                        },
                        file =>
                        {
                        });

                    }
                    break;
                case ObjectType.AssetBundle:
                case ObjectType.Event:

                    {
                        // The preview route fetches a lighter bundle, places it at once and keeps
                        // it until the full-quality object replaces it.
                        string tempFileName = item.fileName;
                        if (!IsFileNameWithinSourcePath(tempFileName))
                        {
                            Debugger.Log("文件名无效：" + tempFileName);
                            // As in the first route, this break leaves the switch, so nothing is
                            // downloaded.
                            break;
                        }
                        string tempModelFilePath = LocalData.GetSourcePath() + tempFileName;

                        Debugger.Log(" 高清模型物体，从服务器下载低清文件到本地硬盘，目标文件" + item.fileName + " " + tempModelFilePath);


                        // If a file already sits at this path, this call only logs and loads
                        // nothing from it.
                        if (File.Exists(tempModelFilePath))
                        {
                            Debugger.Log(" 高清模型物体，从服务器下载低清文件到本地硬盘，目标文件" + item.fileName + " 文件存在");
                        }
                        else
                        {
                            string extensionName = LocalData.GetPlatformAbExtension();

                            // The preview is fetched only for names that do not end in the
                            // platform bundle extension; for names that do, this call does
                            // nothing.
                            bool fileExists = item.fileName.EndsWith(extensionName);

                            if (!fileExists)
                            {
                                // The preview URL is the full URL with every occurrence of the
                                // extension replaced by ".temp". With an extension ".ab",
                                // ".../city.ab" becomes ".../city.temp". The preview is saved to
                                // the local path computed above.
                                string low_downLoadURL = item.downLoadURL.Replace(extensionName, ".temp");
                                HttpDownLoadManager.Ins.DownloadFileTest(low_downLoadURL, tempModelFilePath, async (dowloadResult, file) =>
                                {
                                    if (dowloadResult)
                                    {
                                        Debugger.Log("下载低清文件到本地磁盘成功 " + System.DateTime.Now.ToString() + "！");

                                        AssetBundle assetBundle;
                                        // The preview bundle is kept under its own file's path,
                                        // apart from the full-quality bundle's file name.
                                        if (!GameMgr.Ins.assetBundlesDict.ContainsKey(tempModelFilePath))
                                        {
                                            AssetBundleCreateRequest AssetBundleCreateRequest = AssetBundle.LoadFromFileAsync(tempModelFilePath);
                                            await AssetBundleCreateRequest;
                                            assetBundle = AssetBundleCreateRequest.assetBundle;
                                            if (assetBundle != null)
                                            {
                                                Debugger.Log("获取低清ab包成功");
                                                // Every asset is loaded and the first one is taken
                                                // as the preview object. If that asset is not a
                                                // GameObject, the cast yields null and the failure
                                                // log runs.
                                                AssetBundleRequest abr = assetBundle.LoadAllAssetsAsync();
                                                await abr;
                                                GameObject abresource = abr.allAssets[0] as GameObject;
                                                if (abresource != null)
                                                {
                                                    GameMgr.Ins.assetBundlesDict.Add(tempModelFilePath, assetBundle);
                                                    Debugger.Log("从低清ab包生成游戏物体成功");
                                                    item.prefab = abresource;
                                                    item.ab = assetBundle;
                                                    Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
                                                    // The file is deleted once its bundle is loaded and
                                                    // cached. A later call therefore finds no file,
                                                    // downloads again and takes the cached-bundle
                                                    // branch, which deletes the new copy as well.
                                                    File.Delete(tempModelFilePath);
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
                                            // The cached bundle is reused, so the fresh download
                                            // here only serves the deletion below.
                                            assetBundle = GameMgr.Ins.assetBundlesDict[tempModelFilePath];
                                            if (assetBundle != null)
                                            {
                                                Debugger.Log("获取低清ab包成功");
                                                AssetBundleRequest abr = assetBundle.LoadAllAssetsAsync();
                                                await abr;
                                                GameObject abresource = abr.allAssets[0] as GameObject;
                                                if (abresource != null)
                                                {
                                                    Debugger.Log("从低清ab包生成游戏物体成功");
                                                    item.prefab = abresource;
                                                    item.ab = assetBundle;
                                                    Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + System.DateTime.Now.ToString() + "！");
                                                    File.Delete(tempModelFilePath);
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


                                        // The preview is cloned and placed like the full-quality
                                        // object, but it gets no ObjectCtrl, manager registration,
                                        // collider changes or sit-point handling.
                                        if (item.prefab != null)
                                        {
                                            // This renames the bundle's asset itself, so the
                                            // clone's name also starts with "temp".
                                            item.prefab.name = "temp" + item.displayName;
                                            item.spaceObject = Instantiate(item.prefab);
                                            item.spaceObject.SetActive(true);
                                            Debugger.Log("407   低清物体实例化结束   " + System.DateTime.Now.ToString() + "！");
                                            if (item.spaceObject != null)
                                            {
                                                item.spaceObject.AddComponent<ModelViewTrigger>();

                                                CesiumForUnity.CesiumGlobeAnchor globeAnchor = item.spaceObject.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();

                                                //将位置设置到TILES容器下，或者任意下层子级节点，
                                                //否则使用PlayerCoordinates.Ins.gameObject出现额外平移问题，因为georeference到实际场景的第一个节点是TILES
                                                Transform tileRef = PlayerCoordinates.Ins.georeference.transform;
                                                item.spaceObject.transform.parent = tileRef;
                                                item.spaceObject.transform.position = Vector3.zero;

                                                // Uses the same "longitude,latitude,height" parsing
                                                // as the full-quality route, with the same
                                                // exceptions on malformed input.
                                                string[] coordinateData = item.coordinate.Split(',', StringSplitOptions.None);
                                                string longitude = coordinateData[0];
                                                string latitude = coordinateData[1];
                                                string height = coordinateData[2];
                                                globeAnchor.longitudeLatitudeHeight = new double3(double.Parse(longitude, CultureInfo.InvariantCulture), double.Parse(latitude, CultureInfo.InvariantCulture), double.Parse(height, CultureInfo.InvariantCulture));

                                                item.spaceObject.transform.localEulerAngles = new Vector3(0, spaceObjData.rotaData.rotaY, 0);

                                                item.spaceObject.transform.localScale = Vector3.one * spaceObjData.scale;

                                                // Put on the same layer as the full-quality object,
                                                // so the swap does not change which layer the object
                                                // occupies.
                                                ToolMgr.Ins.ChangeLayer(item.spaceObject, 17);

                                            }
                                            // Stored as lowQuaObj so that the full-quality route
                                            // destroys it once its own clone is placed; that route
                                            // also overwrites item.spaceObject.
                                            item.lowQuaObj = item.spaceObject;

                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log("下载低清文件到本地磁盘失败   " + System.DateTime.Now.ToString() + "！");

                                    }

                                },
                                file =>
                                {
                                });
                            }
                        }
                    }
                    break;
            }

        }
    }
}
