/*
 * Rebuilds a saved photo wall at a geographic coordinate and fills its slots with pictures,
 * videos, YouTube videos and 3D text. IEGeneratePhotoBoothObjectInWorld takes the wall prefab from
 * the shared MS.AssetMgr.Ins.assetObjsDict cache, or loads it through YooAsset and caches it. It
 * places the wall with a CesiumGlobeAnchor, registers it in GameMgr and LocalData, and walks the
 * slot entries one by one. Picture and video entries are handed to IEBindPhotoBoothArt; text
 * entries are built inline. IEBindPhotoBoothArt finds media in the local per-username cache, in
 * StreamingAssets, or by download, with IsPathWithinFolder limiting cache reads and writes to
 * their folders. Both methods are coroutines, so nothing runs until a caller iterates them, for
 * example with StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CesiumForUnity;
using ES3Types;
using FishFlow.AI;
using FishFlow;
using MS;
using Mirror;
using MirrorBasics;
using Newtonsoft.Json;
using PlayerContorl;
using TriLibCore;
using UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using YooAsset;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Video;
using System.Linq;
using FishFlow.Network;
using UnityEngine.Rendering.PostProcessing;
using FishFlow.Comparision;
using UnityEngine.Serialization;
using PortalFiction;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Builds the wall only when objInWorldId is not yet in GameMgr.Ins.objsInWorldDict; otherwise
    /// it only re-enables the existing wall's view-detection cube. coordinate must hold at least
    /// three comma-separated numbers in invariant format, read as longitude, latitude and altitude.
    /// userId goes only into the wall's SetPhotoBoothInfo call, while GlobalObjectItem is
    /// initialised with GameStart.CurrentUserId.
    /// </summary>
    IEnumerator IEGeneratePhotoBoothObjectInWorld(string objInWorldId, string userId,
                                                  SingleObjectInWorld singleObjectInWorld,
                                                  string coordinate)
    {
        // Yields once, so every step below runs on a later frame than the caller's.
        yield return new WaitForSeconds(0);

        string fileID = singleObjectInWorld.fileID;         
        string displayName = singleObjectInWorld.displayName;
        string fileName = singleObjectInWorld.fileName;
        string fileSize = singleObjectInWorld.fileSize.ToString();
        string objectType = singleObjectInWorld.objectType;
        string describe = singleObjectInWorld.describe;
        Rota Rotation = singleObjectInWorld.rotaData;
        float scale = singleObjectInWorld.scale;
        float scaleX = singleObjectInWorld.wallScaleX;
        // Slot entries in stored order; each one may be a picture, video, YouTube video or text,
        // told apart by its objectType string.
        List<PhotoBoothObjData> photoBoothObjsDataList = singleObjectInWorld.photoBoothObjsData.data;           
        bool isAllowUploadMedia = singleObjectInWorld.isAllowUploadMedia;
        // Created fresh on each call, so it only skips an entry that already appears earlier in
        // this same list.
        List<PhotoBoothObjData> PhotoLoadedList = new List<PhotoBoothObjData>();

        // Prefab cache shared by every load in this file, keyed by asset path. An entry added by
        // any coroutine is reused by all later ones.
        Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;

        // Example: "120.15,30.28,12.5" gives longitude "120.15", latitude "30.28" and altitude
        // "12.5". A string with fewer than three parts throws IndexOutOfRangeException here,
        // before anything is created.
        string[] AllPostions = coordinate.Split(',', StringSplitOptions.None);
        string longitude = AllPostions[0];
        string latitude = AllPostions[1];
        string altitude = AllPostions[2];

        string photoBoardPrefabName = displayName;
        // Only at the very end of this branch, after every slot is filled, is the wall added to
        // objsInWorldDict. Until then this check still sees the id as absent.
        if (GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId) == false)
        {
            string photoBoardObjPath = photoBoardPrefabName;
            GameObject spaceObj = null;

            // The wall prefab's asset path is its displayName. A cached entry is instantiated
            // directly, with no yield.
            if (assetObjsDict.ContainsKey(photoBoardObjPath))
            {
                // The name is reset to the asset's own name, which drops the "(Clone)" suffix that
                // Instantiate adds.
                spaceObj = GameObject.Instantiate(assetObjsDict[photoBoardObjPath] as GameObject);
                spaceObj.name = assetObjsDict[photoBoardObjPath].name;
            }
            else
            {
                // On a cache miss the asset is loaded asynchronously, and the coroutine waits
                // until the handle completes.
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(photoBoardObjPath);

                yield return handle;
                // This is checked again after the wait, because another coroutine may have cached
                // the same path in the meantime; a second Add would throw.
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(photoBoardObjPath))
                {
                    MS.AssetMgr.Ins.assetObjsDict.Add(photoBoardObjPath, handle.AssetObject);
                }

                spaceObj = GameObject.Instantiate(handle.AssetObject as GameObject);
                spaceObj.name = handle.AssetObject.name;

                handle = null;
            }

            // photoBoothObjsInWorldDict gets the wall right after it is created, well before
            // objsInWorldDict does.
            if (GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId) == false)
            {
                GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId, spaceObj);
            }

            // Parenting under the georeference comes before the anchor is set, so the
            // CesiumGlobeAnchor places the object relative to that georeference.
            Transform georeferenceTrans = PlayerCoordinates.Ins.georeference.transform;
            spaceObj.transform.parent = georeferenceTrans;
            CesiumGlobeAnchor globeAnchor = spaceObj.GetComponent<CesiumGlobeAnchor>();
            spaceObj.transform.position = Vector3.zero;
            // CesiumGlobeAnchor takes its double3 in longitude, latitude, height order.
            // InvariantCulture makes "30.28" parse the same on any system locale, and text that is
            // not a number throws FormatException.
            globeAnchor.longitudeLatitudeHeight = new Unity.Mathematics.double3(
                double.Parse(longitude, System.Globalization.CultureInfo.InvariantCulture),
                double.Parse(latitude, System.Globalization.CultureInfo.InvariantCulture),
                double.Parse(altitude, System.Globalization.CultureInfo.InvariantCulture));
            // Only yaw from the saved rotation is applied; pitch and roll stay zero.
            spaceObj.transform.localEulerAngles = new Vector3(0, Rotation.rotaY, 0);
            // The wall stays at one-thousandth of its size while its slots are filled, and takes
            // its saved scale only after the loop.
            spaceObj.transform.localScale = Vector3.one * 0.001f;

            // objectType must name an ObjectType member exactly, or Enum.Parse throws
            // ArgumentException.
            ObjectType spaceObjType = (ObjectType)Enum.Parse(typeof(ObjectType), objectType);
            ObjectCtrl spaceObjCtrl = spaceObj.GetComponent<ObjectCtrl>();
            // Walls that allow resizing are stretched along local X through child 0, the length
            // object.
            if (spaceObjCtrl.isCanSetObjLength)
            {
                Transform lengthObj = spaceObj.transform.GetChild(0);
                // Stored widths of 1 or less are raised to 1. For example, 0.6 becomes 1 and 2.5
                // stays 2.5, so a wall is never narrower than its prefab.
                if (scaleX <= 1f)
                {
                    scaleX = 1f;
                }
                lengthObj.localScale = new Vector3(scaleX, 1, 1);
            }

            Debugger.Log("SetSpaceObjInfo productPrice==============");

            spaceObjCtrl.isDeployed = true;
            spaceObjCtrl.isAllowUploadMedia = isAllowUploadMedia;
            // The empty strings fill the fields a wall has no use for; only the media and text
            // entries below pass url, seo and the two photo booth texts.
            spaceObjCtrl.SetPhotoBoothInfo(userId, objInWorldId, "", fileID, fileName, fileSize, displayName,
                describe, scale, "", "", "", "", spaceObjType);

            spaceObj.AddComponent<GlobalObjectItem>().Init(objInWorldId, GameStart.CurrentUserId);

            // The wall is cached as a model prefab under its fileID. The size is the fileSize
            // string made above, parsed back into a ulong.
            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
            model3DPrefabData.id = fileID;
            model3DPrefabData.size = ulong.Parse(fileSize);
            model3DPrefabData.creationTime = DateTime.Now;
            model3DPrefabData.prefab = spaceObj;
            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);

            // Both LocalData maps are keyed by the ObjectCtrl component, so each wall is
            // registered once. The nearby map stores the world position reached after the globe
            // anchor moved the wall.
            if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(spaceObjCtrl))
            {
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(spaceObjCtrl, ObjectInWorldType.Deployed);
            }

            if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(spaceObjCtrl))
            {
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(spaceObjCtrl, spaceObj.transform.position);
            }

            // Slot filling starts 0.3 seconds after the wall is registered.
            yield return new WaitForSeconds(0.3f);

            if (photoBoothObjsDataList.Count > 0)
            {
                Debugger.Log("photoBoothObjsDataList.Count=========" + photoBoothObjsDataList.Count);

                //生成上传的图片墙物体
                for (int i = 0; i < photoBoothObjsDataList.Count; i++)
                {
                    PhotoBoothObjData photoBoothObjData = photoBoothObjsDataList[i];
                    // Entries already handled are skipped. Each pass through the loop adds its
                    // entry to PhotoLoadedList, whatever the art type.
                    if (PhotoLoadedList.Contains(photoBoothObjData))
                    {
                        continue;
                    }

                    // An objectType that is not an ArtType name throws here and ends the whole
                    // coroutine, leaving the wall at its tiny scale and out of objsInWorldDict.
                    ArtType artType = Enum.Parse<ArtType>(photoBoothObjData.objectType);
                    if (artType == ArtType.Painting || artType == ArtType.Video ||
                        artType == ArtType.YoutubeVideo)
                    {
                        // Entries bind one at a time, because this yield waits for the nested
                        // coroutine to finish completely before the next entry starts.
                        yield return IEBindPhotoBoothArt(spaceObj, spaceObjCtrl, objInWorldId, photoBoothObjData, artType);
                    }

                    // Text entries are built inline rather than through IEBindPhotoBoothArt: a
                    // TextPrefab instance in the slot chosen by textCtrlIndex.
                    if (artType == ArtType.Text)
                    {
                        string tmpPath = "TextPrefab";

                        GameObject textSpaceObj = null;

                        // Uses the same cache-or-YooAsset loading pattern as the wall prefab,
                        // under the fixed path "TextPrefab".
                        if (assetObjsDict.ContainsKey(tmpPath))
                        {
                            textSpaceObj = GameObject.Instantiate(assetObjsDict[tmpPath] as GameObject);
                            textSpaceObj.name = assetObjsDict[tmpPath].name;
                        }
                        else
                        {
                            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(tmpPath);
                            yield return handle;
                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(tmpPath))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(tmpPath, handle.AssetObject);
                            }

                            textSpaceObj = GameObject.Instantiate(handle.AssetObject as GameObject);
                            textSpaceObj.name = handle.AssetObject.name;

                            handle = null;
                        }

                        // The text object's collider is turned off, so it takes no part in
                        // collisions or raycasts while it sits on the wall.
                        if (textSpaceObj.GetComponent<Collider>() != null)
                        {
                            textSpaceObj.GetComponent<Collider>().enabled = false;
                        }

                        // textCtrlIndex must be a valid index into the wall's textCtrlsList;
                        // otherwise ArgumentOutOfRangeException stops the coroutine.
                        int index = photoBoothObjData.textCtrlIndex;
                        spaceObjCtrl.textCtrlsList[index].targetObj = textSpaceObj;
                        spaceObjCtrl.textCtrlsList[index].describe = photoBoothObjData.describe;
                        // The slot's own placeholder and its "add text" object are hidden once
                        // real text fills the slot.
                        spaceObjCtrl.textCtrlsList[index].artObj.SetActive(false);
                        if (spaceObjCtrl.textCtrlsList[index].addTextObj != null)
                        {
                            spaceObjCtrl.textCtrlsList[index].addTextObj.SetActive(false);
                        }

                        // The text sits at the slot's art root with zero local offset and
                        // rotation, and is sized by the entry's own scale.
                        textSpaceObj.transform.parent = spaceObjCtrl.textCtrlsList[index].artRootObj.transform;
                        textSpaceObj.transform.localPosition = Vector3.zero;
                        textSpaceObj.transform.localEulerAngles = Vector3.zero;
                        textSpaceObj.transform.localScale = Vector3.one * photoBoothObjData.scale;

                        // ArtType is converted to ObjectType by member name, so ArtType.Text
                        // becomes ObjectType.Text.
                        string tp0 = artType.ToString();
                        ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), tp0);

                        // artRootPar points the text's ObjectCtrl back at the slot's TextCtrl
                        // transform.
                        ObjectCtrl objCtrl = textSpaceObj.GetComponent<ObjectCtrl>();
                        objCtrl.artRootPar = spaceObjCtrl.textCtrlsList[index].transform;

                        Debugger.Log("SetSpaceObjInfo productPrice==============" + tp0);

                        objCtrl.SetPhotoBoothInfo(
                            photoBoothObjData.userID,
                            objInWorldId,
                            "",
                            photoBoothObjData.fileID,
                            photoBoothObjData.fileName,
                            photoBoothObjData.fileSize.ToString(),
                            photoBoothObjData.fileName,
                            photoBoothObjData.describe,
                            photoBoothObjData.scale,
                            photoBoothObjData.url,
                            photoBoothObjData.seo,
                            photoBoothObjData.photoBoothDescribe,
                            photoBoothObjData.photoBoothIntroduct,
                            type);

                        // The visible string comes from the entry's describe field, set on the
                        // Modular3DText found in the prefab's children.
                        MText.Modular3DText txtObj3d = textSpaceObj.GetComponentInChildren<MText.Modular3DText>();
                        txtObj3d.Text = photoBoothObjData.describe;

                        GameObject curObj = textSpaceObj.transform.GetChild(0).gameObject;
                    }

                    PhotoLoadedList.Add(photoBoothObjData);
                }
            }

            // Now the wall takes its saved scale. Every child placed above was positioned in local
            // space, so it scales along with the wall.
            spaceObj.transform.localScale = Vector3.one * scale;

            // Registering here marks the wall as built; from now on a call with the same id takes
            // the branch below.
            if (GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId) == false)
            {
                GameMgr.Ins.objsInWorldDict.Add(objInWorldId, spaceObj);
            }
        }
        else if (GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
        {
            Debugger.Log("从存储在大世界的图片墙物体字典里显示出来======" + fileID + "    " + fileName);

            GameObject spaceObj = GameMgr.Ins.objsInWorldDict[objInWorldId];
            ObjectCtrl spaceObjCtrl = spaceObj.GetComponent<ObjectCtrl>();
            // The cube's Renderer and CamViewDetectCube component are both enabled. The cube is
            // added to deployedCamViewDetectCubesList only if it is missing, so it never appears
            // twice.
            if (spaceObjCtrl.camViewDetectCubeObj != null)
            {
                CamViewDetectCube camViewDetectCube =
                    spaceObjCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                camViewDetectCube.GetComponent<Renderer>().enabled = true;
                camViewDetectCube.enabled = true;

                if (GameMgr.Ins.deployedCamViewDetectCubesList.Contains(
                            spaceObjCtrl.camViewDetectCubeObj) == false)
                {
                    GameMgr.Ins.deployedCamViewDetectCubesList.Add(
                        spaceObjCtrl.camViewDetectCubeObj);
                }
            }
        }
    }

    /// <summary>
    /// Fills one slot of a photo wall with a picture, video or YouTube video: the art prefab under the slot's
    /// artRootObj (by artCtrlIndex, or by artCtrlPointTag for a slot that SetObjLength added), its media and frame.
    /// </summary>
    public IEnumerator IEBindPhotoBoothArt(GameObject spaceObj, ObjectCtrl spaceObjCtrl, string objInWorldId,
                                           PhotoBoothObjData photoBoothObjData, ArtType artType)
    {
        // mainTexture may stay null, for example when no sprite or download matches. Later steps
        // such as the Painting material and the video height use that null as is.
        Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;
        Texture mainTexture = null;
        string videoUrl = "";
                        // An empty fileID means built-in media: a video at
                        // StreamingAssets/DefaultVideo/<fileName>.mp4, and a texture taken from
                        // the first pictSpritesList sprite whose name equals fileName.
                        if (string.IsNullOrEmpty(photoBoothObjData.fileID))
                        {
                            videoUrl =
                                Application.streamingAssetsPath + "/DefaultVideo/" +
                                photoBoothObjData.fileName + ".mp4";
                            for (int k = 0; k < pictSpritesList.Count; k++)
                            {                                    
                                if (photoBoothObjData.fileName == pictSpritesList[k].name)
                                {
                                    mainTexture = pictSpritesList[k].texture;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            //下载视频文件                                
                            string mediaDirctoryPath = "";
                            // Three cache folders under ConstDef.DownloadTempFilePath, each named
                            // after GameStart.username: UploadedVideos, UploadedPictures and
                            // UploadedThumbnails. Each is created on first use.
                            mediaDirctoryPath = ConstDef.DownloadTempFilePath + "/UploadedVideos/" + 
                                GameStart.username;

                            if (!System.IO.Directory.Exists(mediaDirctoryPath))
                            {
                                System.IO.Directory.CreateDirectory(mediaDirctoryPath);
                            }

                            string thumbDirctoryPath0 = 
                                ConstDef.DownloadTempFilePath + "/UploadedPictures/" + 
                                GameStart.username;

                            if (!System.IO.Directory.Exists(thumbDirctoryPath0))
                            {
                                System.IO.Directory.CreateDirectory(thumbDirctoryPath0);
                            }

                            string thumbDirctoryPath1 = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" +
                                                       GameStart.username;

                            if (!System.IO.Directory.Exists(thumbDirctoryPath1))
                            {
                                System.IO.Directory.CreateDirectory(thumbDirctoryPath1);
                            }

                            // The video path is built for every art type, but only the Video case
                            // below downloads to it or plays it. Folders are per username, while
                            // file names carry GameStart.CurrentUserId and the fileID.
                            videoUrl = mediaDirctoryPath + "/Video_" + GameStart.CurrentUserId + "_" +
                                              photoBoothObjData.fileID + ".mp4";

                            // Example with CurrentUserId "u1" and fileID "f9": a painting maps to
                            // UploadedPictures/<username>/Picture_u1_f9.png, and a video to
                            // UploadedThumbnails/<username>/Video thumbnail_u1_f9.png.
                            string thumbnailPath = "";
                            if(artType == ArtType.Painting)
                            {
                                thumbnailPath = thumbDirctoryPath0 + "/Picture_" + GameStart.CurrentUserId + "_" + 
                                                photoBoothObjData.fileID + ".png";
                            }
                            if (artType == ArtType.YoutubeVideo)
                            {
                                thumbnailPath = thumbDirctoryPath1 + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" +
                                                photoBoothObjData.fileID + ".png";
                            }
                            if (artType == ArtType.Video)
                            {
                                thumbnailPath = thumbDirctoryPath1 + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + 
                                                photoBoothObjData.fileID + ".png";
                            }
                            // Paintings are cached in the pictures folder; both video kinds cache
                            // their thumbnails in the thumbnails folder.
                            string thumbBaseDirctory = artType == ArtType.Painting ? thumbDirctoryPath0 : thumbDirctoryPath1;
                            // Cached image: it is read only when the path resolves inside its
                            // folder and the file exists. Otherwise the image is downloaded below.
                            if (IsPathWithinFolder(thumbnailPath, thumbBaseDirctory) && System.IO.File.Exists(thumbnailPath))
                            {
                                var data = File.ReadAllBytes(thumbnailPath);
                                // The 100x100 size is only a starting size; LoadImage resizes the
                                // texture to the decoded image's real dimensions.
                                Texture2D texture2d = new Texture2D(100, 100);
                                texture2d.LoadImage(data);

                                mainTexture = texture2d;                                    
                            }
                            else
                            {
                                // Paintings ask the server for the full image, while both video
                                // kinds ask only for their thumbnail.
                                bool isThumbNail = false;

                                switch (artType) 
                                {				
                                    case ArtType.Painting:
                                        isThumbNail = false;
                                        break;
                                    case ArtType.Video:
                                        isThumbNail = true;
                                        break;
                                    case ArtType.YoutubeVideo:
                                        isThumbNail = true;
                                        break;
                                    default:
                                        break;
                                }	
                                
                                //显示缩略图
                                var url = "https://www.app-host.example/api/v1/game/editor/material/download?" +
                                                    "userId=" + GameStart.CurrentUserId +
                                                    "&sessionId=" + GameStart.SessionId +
                                                    "&id=" + photoBoothObjData.fileID + 
                                                    "&thumbnail=" + isThumbNail;											

                                // The request is disposed when the enclosing else block ends,
                                // after its data has been read.
                                using var webRequest = UnityWebRequest.Get(url);
                                webRequest.certificateHandler = new WebRequestCertHandle();
                                //配置跨域信息
                                webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                                webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                webRequest.SetRequestHeader("Access-Control-Allow-Headers",
                                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                webRequest.SetRequestHeader("content-type", "application/json");
                                webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                webRequest.useHttpContinue = false;
                                // Waits for the response. The block below runs on a later frame,
                                // whether the request succeeded or failed.
                                yield return webRequest.SendWebRequest();

                                // Any exception while decoding or saving is logged and swallowed,
                                // so the slot is still built, possibly with a null mainTexture.
                                try
                                {
                                    if (webRequest.result ==  UnityWebRequest.Result.Success)
                                    {
                                        // A successful download is shown straight away. Then it is
                                        // written to the cache under the same name the cache check
                                        // above looks for.
                                        var data = webRequest.downloadHandler.data;
                                        Texture2D texture2d = new Texture2D(100, 100);
                                        texture2d.LoadImage(data);

                                        mainTexture = texture2d;

                                        string savePath = "";
                                        switch (artType)
                                        {
                                            case ArtType.Painting:
                                                savePath = thumbDirctoryPath0 + "/Picture_" + GameStart.CurrentUserId + "_" +
                                                    photoBoothObjData.fileID + ".png";
                                                break;
                                            case ArtType.Video:
                                                savePath = thumbDirctoryPath1 + "/Video thumbnail_" + GameStart.CurrentUserId + "_" +
                                                    photoBoothObjData.fileID + ".png";
                                                break;
                                            case ArtType.YoutubeVideo:
                                                savePath = thumbDirctoryPath1 + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" +
                                                    photoBoothObjData.fileID + ".png";
                                                break;
                                            default:
                                                break;
                                        }        
                                        
                                        // A "{" in the path means fileID held JSON. The file is
                                        // then named by the id field of the UploadFileData parsed
                                        // from it, rather than by the raw JSON text.
                                        if (savePath.Contains("{"))
                                        {
                                            var photoData = JsonConvert.DeserializeObject<UploadFileData>(photoBoothObjData.fileID);

                                            switch (artType)
                                            {
                                                case ArtType.Painting:
                                                    savePath = thumbDirctoryPath0 + "/Picture_" + GameStart.CurrentUserId + "_" +
                                                        photoData.id + ".png";
                                                    break;
                                                case ArtType.Video:
                                                    savePath = thumbDirctoryPath1 + "/Video thumbnail_" + GameStart.CurrentUserId + "_" +
                                                        photoData.id + ".png";
                                                    break;
                                                case ArtType.YoutubeVideo:
                                                savePath = thumbDirctoryPath1 + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" +
                                                        photoData.id + ".png";
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }

                                        // A path that does not resolve inside its cache folder is
                                        // only logged. The texture is still used, just not saved.
                                        if (!IsPathWithinFolder(savePath, thumbBaseDirctory))
                                        {
                                            Debugger.Log("Thumbnail path outside cache folder: " + savePath);
                                        }
                                        else if (!System.IO.File.Exists(savePath))
                                        {
                                            // An existing cached file is never overwritten. The
                                            // image is written after re-encoding the decoded
                                            // texture to PNG, not as the raw downloaded bytes.
                                            File.WriteAllBytes(savePath, texture2d.EncodeToPNG());
                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log(webRequest.error);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Debugger.LogException(e);
                                }
                            }

                            // Video files are downloaded only when missing and when the path
                            // resolves inside the video folder. A file already present is played
                            // from disk without a request.
                            if (artType == ArtType.Video)
                            {
                                if(System.IO.File.Exists(videoUrl) == false && IsPathWithinFolder(videoUrl, mediaDirctoryPath))
                                {
                                    var url = "https://www.app-host.example/api/v1/game/editor/material/download?" + 
                                            "userId=" + GameStart.CurrentUserId + "&sessionId=" + 
                                            GameStart.SessionId + "&id=" + photoBoothObjData.fileID + "&thumbnail=" + false.ToString();
                                    using var webRequest = UnityWebRequest.Get(url);
                                    webRequest.certificateHandler = new WebRequestCertHandle();
                                    //配置跨域信息
                                    webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                    webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                                    webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                    webRequest.SetRequestHeader("Access-Control-Allow-Headers",
                                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                    webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                    webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                    webRequest.SetRequestHeader("content-type", "application/json");
                                    webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                    webRequest.useHttpContinue = false;

                                    // Same request shape as the thumbnail request, but with
                                    // thumbnail=False, so the full video is fetched.
                                    yield return webRequest.SendWebRequest();

                                    try
                                    {
                                        if (webRequest.result == UnityWebRequest.Result.Success)
                                        {
                                            var data = webRequest.downloadHandler.data;
                                            // FileMode.Create creates the file or overwrites it,
                                            // and the using block closes the stream even if Write
                                            // throws.
                                            using (FileStream fs = new FileStream(videoUrl, FileMode.Create))
                                            {
                                                fs.Write(data, 0, data.Length);
                                                fs.Close();
                                            }
                                        }
                                        else
                                        {
                                            Debugger.Log(webRequest.error);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Debugger.LogException(e);
                                    }
                                }
                            }
                        }

                        // Every media slot gets its own instance of ArtPrefab, loaded by the same
                        // cache-or-YooAsset pattern.
                        string artPrefabName = "ArtPrefab";
                        GameObject artRootPrefab = null;

                        if (assetObjsDict.ContainsKey(artPrefabName))
                        {
                            artRootPrefab = GameObject.Instantiate(assetObjsDict[artPrefabName] as GameObject);
                            artRootPrefab.name = assetObjsDict[artPrefabName].name;
                        }
                        else
                        {
                            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(artPrefabName);

                            yield return handle;
                            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(artPrefabName))
                            {
                                MS.AssetMgr.Ins.assetObjsDict.Add(artPrefabName, handle.AssetObject);
                            }

                            artRootPrefab = GameObject.Instantiate(handle.AssetObject as GameObject);
                            artRootPrefab.name = handle.AssetObject.name;

                            handle = null;
                        }

                        // The media object's collider is turned off, as is the text object's.
                        if (artRootPrefab.GetComponent<Collider>() != null)
                        {
                            artRootPrefab.GetComponent<Collider>().enabled = false;
                        }

                        ObjectCtrl objCtrl = artRootPrefab.GetComponent<ObjectCtrl>();
                        // An empty artCtrlPointTag selects a fixed slot by artCtrlIndex. A tag
                        // selects a slot that the wall's SetObjLength added and stored in
                        // createdArtCtrlsDict.
                        if (string.IsNullOrEmpty(photoBoothObjData.artCtrlPointTag))
                        {
                            int artCtrlIndex = photoBoothObjData.artCtrlIndex;
                            // Any object already in the slot is hidden, not destroyed, before the
                            // new media takes its place as targetObj.
                            if (spaceObjCtrl.artCtrlsList[artCtrlIndex].targetObj != null)
                            {
                                spaceObjCtrl.artCtrlsList[artCtrlIndex].targetObj.SetActive(false);
                            }
                            spaceObjCtrl.artCtrlsList[artCtrlIndex].targetObj = artRootPrefab;
                            spaceObjCtrl.artCtrlsList[artCtrlIndex].artObj.SetActive(false);
                            if (spaceObjCtrl.artCtrlsList[artCtrlIndex].addArtObj != null)
                            {
                                spaceObjCtrl.artCtrlsList[artCtrlIndex].addArtObj.SetActive(false);
                            }

                            // Parenting puts the media under the slot's art root. artRootPar links
                            // its ObjectCtrl back to the slot's ArtCtrl.
                            artRootPrefab.transform.parent = spaceObjCtrl.artCtrlsList[artCtrlIndex].artRootObj.transform;

                            objCtrl.artRootPar = spaceObjCtrl.artCtrlsList[artCtrlIndex].transform;
                        }

                        else
                        {
                            string artCtrlPointTag = photoBoothObjData.artCtrlPointTag;

                            SetObjLength setObjLength = spaceObj.GetComponent<SetObjLength>();

                            // The media is bound only if the tag is present in
                            // createdArtCtrlsDict.
                            if (setObjLength.createdArtCtrlsDict.Count > 0 &&
                                setObjLength.createdArtCtrlsDict.ContainsKey(artCtrlPointTag))
                            {
                                ArtCtrl curArtCtrl = setObjLength.createdArtCtrlsDict[artCtrlPointTag];
                                if (curArtCtrl.targetObj != null)
                                {
                                    curArtCtrl.targetObj.SetActive(false);
                                }
                                curArtCtrl.targetObj = artRootPrefab;
                                curArtCtrl.artObj.SetActive(false);
                                if (curArtCtrl.addArtObj != null)
                                {
                                    curArtCtrl.addArtObj.SetActive(false);
                                }

                                artRootPrefab.transform.parent = curArtCtrl.artRootObj.transform;

                                objCtrl.artRootPar = curArtCtrl.transform;
                            }
                        }

                        // Local offset and rotation are zeroed after parenting, so the media lines
                        // up with its slot's art root, sized by the entry's scale.
                        artRootPrefab.transform.localPosition = Vector3.zero;
                        artRootPrefab.transform.localEulerAngles = Vector3.zero;
                        artRootPrefab.transform.localScale = Vector3.one * photoBoothObjData.scale;

                        // The ArtType name must also be an ObjectType name; for example,
                        // ArtType.YoutubeVideo becomes ObjectType.YoutubeVideo.
                        string tp0 = artType.ToString();
                        ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), tp0);
                        // objectType is set directly as well as being passed to SetPhotoBoothInfo
                        // below.
                        objCtrl.objectType = type;

                        Debugger.Log("SetSpaceObjInfo productPrice==============" + tp0);

                        //先绑定UI显示信息
                        objCtrl.SetPhotoBoothInfo(
                            photoBoothObjData.userID,
                            objInWorldId,
                            "",
                            photoBoothObjData.fileID,
                            photoBoothObjData.fileName,
                            photoBoothObjData.fileSize.ToString(),
                            photoBoothObjData.fileName,
                            photoBoothObjData.describe,
                            photoBoothObjData.scale,
                            photoBoothObjData.url,
                            photoBoothObjData.seo,
                            photoBoothObjData.photoBoothDescribe,
                            photoBoothObjData.photoBoothIntroduct,
                            type);
                        // The slot index and tag are kept on the media's ObjectCtrl after binding.
                        objCtrl.artCtrlIndex = photoBoothObjData.artCtrlIndex;
                        objCtrl.artCtrlPointTag = photoBoothObjData.artCtrlPointTag;



                        //显示媒体物体
                        GameObject curObj = artRootPrefab.transform.GetChild(0).gameObject;

                        List<double> objSizeList = new List<double>();

                        // Child 0 of the art prefab is the surface that shows the media; each case
                        // gives it a material suited to that kind.
                        switch (artType)
                        {
                            // A new material with a white tint is made for each painting, so the
                            // texture shows in its own colours and no other slot's material
                            // changes.
                            case ArtType.Painting:
                                Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                                mat.SetColor("_MainTint", Color.white);
                                
                                curObj.GetComponent<MeshRenderer>().material = mat;
                                mat.mainTexture = mainTexture;

                                curObj.transform.localPosition = new Vector3(0, 0, 0.0f);


                                break;
                            case ArtType.ArtNFTPict:
                                artRootPrefab.tag = "ArtNFTPict";
                                artRootPrefab.layer = artRootPrefab.layer = 20;
                                objCtrl.imgURL = photoBoothObjData.url;
                                objCtrl.openSeaURL = photoBoothObjData.seo;

                                curObj.GetComponent<MeshRenderer>().material.mainTexture = mainTexture;
                                curObj.transform.localPosition = new Vector3(0, 0, 0.0f);


                                break;
                            case ArtType.Video:
                                // Video and YouTube media are started only when the art prefab is
                                // active in itself.
                                if (artRootPrefab.activeSelf)
                                {
                                    Material matVideo = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                                    curObj.GetComponent<MeshRenderer>().material = matVideo;
                                    curObj.SetActive(false);
                                    curObj.SetActive(true);
                                    // The player streams from videoUrl, the local file path built
                                    // above, with audio track 0 muted and looping on.
                                    VideoPlayer vp = curObj.GetComponentInChildren<VideoPlayer>();
                                    vp.source = VideoSource.Url;
                                    vp.url = videoUrl;
                                    vp.aspectRatio = VideoAspectRatio.FitVertically;
                                    vp.SetDirectAudioMute(0, true);
                                    vp.isLooping = true;
                                    vp.Play();

                                    int w = 1920;
                                    // The render texture height follows the thumbnail's aspect
                                    // ratio at a fixed width of 1920. For a 1280x720 thumbnail, h
                                    // = 1920*720/1280 = 1080. Integer division truncates.
                                    // Without a thumbnail it follows the screen's.
                                    int h = mainTexture != null ? w * mainTexture.height / mainTexture.width : w * Screen.height / Screen.width;
                                    // The render texture comes from the ObjectCtrl, and the
                                    // surface material shows it, so the video plays on the
                                    // surface.
                                    vp.targetTexture = objCtrl.CreateVideoRenText(w, h);
                                    curObj.GetComponent<MeshRenderer>().material.mainTexture = vp.targetTexture;

                                    objCtrl.CreateUIInfojObj();
                                }

                                break;
                            case ArtType.YoutubeVideo:
                                // For YouTube, CreateUIInfojObj runs even when the prefab is
                                // inactive. The Video case calls it only when the prefab is
                                // active.
                                objCtrl.CreateUIInfojObj();

                                if (artRootPrefab.activeSelf)
                                {
                                    Material matVideo = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                                    curObj.GetComponent<MeshRenderer>().material = matVideo;
                                    curObj.GetComponent<MeshRenderer>().material.mainTexture = mainTexture;
                                    // The thumbnail shows on the surface until SimpleYoutubeVideo
                                    // prepares the url video.
                                    // SearchPhotoBoothVideoSuccessedCallBack is passed as its
                                    // callback.
                                    curObj.GetComponent<YoutubePlayer.SimpleYoutubeVideo>().VideoPreparePlay(photoBoothObjData.url, 
                                        SearchPhotoBoothVideoSuccessedCallBack);
                                }

                                break;
                            default:
                                break;
                        }

                        // Measured after the media is in place. The frame below reads only the
                        // list's first two values.
                        objSizeList = ToolMgr.Ins.GetObjSize(curObj, mainTexture, false, 0.005f);

                        // The frame prefab is loaded by the same cache pattern. Its name is set to
                        // the asset name, which the name checks below depend on, since Instantiate
                        // would otherwise add "(Clone)".
                        string tp = "DrawBoardPrefab1";
                        GameObject drawBoardPlane = null;
                        if (assetObjsDict.ContainsKey(tp))
                        {
                            drawBoardPlane = GameObject.Instantiate(assetObjsDict[tp] as GameObject);
                            drawBoardPlane.name = assetObjsDict[tp].name;
                        }
                        else
                        {
                            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(tp);
                            yield return handle;

                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(tp))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(tp, handle.AssetObject);
                            }

                            drawBoardPlane = GameObject.Instantiate(handle.AssetObject as GameObject);
                            drawBoardPlane.name = handle.AssetObject.name;

                            handle = null;
                        }

                        // The frame becomes a child of the art prefab with no rotation. It copies
                        // Y and Z scale from child 0, the media surface, and keeps X at 1.
                        drawBoardPlane.transform.parent = artRootPrefab.transform;
                        drawBoardPlane.transform.localEulerAngles = Vector3.zero;
                        Transform parObj = artRootPrefab.gameObject.transform.GetChild(0);
                        float tmpScaley = parObj.localScale.y;
                        float tmpScalez = parObj.localScale.z;
                        drawBoardPlane.transform.localScale = new Vector3(1, tmpScaley, tmpScalez);

                        // The frame's local position depends on its prefab name: prefabs 1 and 3
                        // sit at the origin, and prefab 2 sits 0.005 back along local X.
                        if (drawBoardPlane.name == "DrawBoardPrefab1")
                        {
                            drawBoardPlane.transform.localPosition = Vector3.zero;
                        }

                        if (drawBoardPlane.name == "DrawBoardPrefab2")
                        {
                            drawBoardPlane.transform.localPosition = new Vector3(-0.005f, 0, 0);
                        }
                        
                        if (drawBoardPlane.name == "DrawBoardPrefab3")
                        {
                            drawBoardPlane.transform.localPosition = new Vector3(0, 0, 0);
                        }

                        // When the first measured value is greater than the second, for example
                        // 1.6 against 0.9, the frame's first child is turned -90 degrees about X.
                        if (objSizeList.Count > 0 && objSizeList[0] > objSizeList[1])
                        {
                            drawBoardPlane.transform.GetChild(0).transform.localEulerAngles = new Vector3(-90, 0, 0);
                        }
    }

    /// <summary>
    /// Returns true only when path, fully resolved, lies inside folder. The path is allowed to use
    /// "..", which GetFullPath resolves first.
    /// </summary>
    private static bool IsPathWithinFolder(string path, string folder)
    {
        try
        {
            // The folder's trailing separators are trimmed and exactly one is added. So
            // "/cache/u1" becomes "/cache/u1/", which matches "/cache/u1/a.png" but not
            // "/cache/u10/a.png".
            string fullFolder = Path.GetFullPath(folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Ordinal comparison is case-sensitive and ignores culture, so paths that differ only
            // in letter case do not match.
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // Paths that GetFullPath cannot resolve, such as null, empty or invalid ones, count as
            // outside the folder.
            return false;
        }
    }
}
