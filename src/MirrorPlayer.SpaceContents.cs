/*
 * Builds every saved object of a space template inside the given space, using one coroutine that
 * walks the template's lists in a fixed order: artworks, pictures, physical objects, 3D library
 * items, lights, custom images, AI roles, texts, floors, e-books, and last the background surface.
 * For each entry it gets the image, video or model from a per-user cache folder or from the
 * project's download endpoint. It gets the prefab from the shared asset dictionary or from
 * YooAsset, then parents, poses and labels the instance under a root object of the space's
 * SpaceTemplate. IsPathInFolder checks each composed cache path before it is read, written or
 * deleted.
 */
using Battlehub.RTCommon;

using Cysharp.Threading.Tasks;

using Mirror;

using MText;

using Newtonsoft.Json;

using System;

using System.Collections;

using System.Collections.Generic;

using System.IO;

using System.Linq;

using TMPro;

using TriLibCore;

using UnityEngine;

using UnityEngine.Networking;

using UnityEngine.Video;

using YooAsset;

using YoutubePlayer;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// The space object must carry a SpaceTemplate, and every category list in data must be
    /// non-null, because each list's Count is read before its loop starts. The coroutine suspends
    /// on web requests, asset loads, downloads and model loads, so other code runs between its
    /// steps. The space can be destroyed during any of those waits, which is why most sections
    /// check space again after they create an instance.
    /// </summary>
    private IEnumerator IECreateSpaceAllObjs(GameObject space, TemplateData data)
    {
        // Waits 0.2 seconds of scaled game time before building anything. WaitForSeconds follows
        // Time.timeScale, so if the time scale is 0 the coroutine waits here until it changes.
        yield return new WaitForSeconds(0.2f);
        //1.遍历生成艺术品
        Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;

        // assetObjsDict above is the same dictionary object as MS.AssetMgr.Ins.assetObjsDict. A
        // prefab or material that one section loads through YooAsset and stores there is therefore
        // found by the ContainsKey checks of every later entry and section, with no further load
        // or yield.
        TemplateData templateData = data;
        List<ArtData> artDatasList = templateData.art;
        List<PictureData> pictureDatasList = templateData.picture;
        List<SpaceObjData> spaceObjDatasList = templateData.spaceObj;
        List<ThreeDLibraryData> threeDLibraryDatasList = templateData.threeDLibrary;
        List<SpaceLightData> spaceLightDatasList = templateData.SpaceLight;
        List<AIRoleObjData> aIRoleObjDatasList = templateData.SpaceAIRole;
        List<CustomImgData> customImgDatasList = templateData.customImg;
        List<TextData> textDatasList = templateData.Text;
        List<FloorData> floorDatasList = templateData.floor;
        List<EBookObjData> eBookDatasList = templateData.eBookData;

        // These temp lists record which entries have already been built in this call. Each loop
        // skips any entry that List.Contains finds here, using the element type's equality, so an
        // entry listed twice in the input is built once. The lists are local, so the next call
        // starts empty.
        List<ArtData> artDatasTempList = new List<ArtData>();
        List<PictureData> pictureDatasTempList = new List<PictureData>();
        List<SpaceObjData> spaceObjDatasTempList = new List<SpaceObjData>();
        List<ThreeDLibraryData> threeDLibraryDatasTempList = new List<ThreeDLibraryData>();
        List<SpaceLightData> spaceLightDatasTempList = new List<SpaceLightData>();
        List<AIRoleObjData> aIRoleObjDatasTempList = new List<AIRoleObjData>();
        List<CustomImgData> customImgDatasTempList = new List<CustomImgData>();
        List<TextData> textDatasTempList = new List<TextData>();
        List<FloorData> floorDatasTempList = new List<FloorData>();
        List<EBookObjData> eBookDatasTempList = new List<EBookObjData>();

        Debugger.Log("customImgDatasList========================" + customImgDatasList.Count);

        #region 艺术品

        // Artworks are built in four steps: find the image texture (and, for uploaded videos, a
        // local mp4 path), create an ArtPrefab under drawBoardsRootObj, set up the display plane
        // by art type, then add a DrawBoardPrefab1 backing board sized to that plane.
        if (artDatasList.Count > 0)//场景物件
        {
            // imgTex is declared once for the whole artwork loop rather than per entry. Each load
            // branch below assigns it only when its load succeeds, and the type setup and
            // GetObjSize read it after the prefab is placed.
            Texture imgTex = null;

            for (int i = 0; i < artDatasList.Count; i++)                                        //遍历艺术品
            {
                if (artDatasTempList.Contains(artDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!artDatasTempList.Contains(artDatasList[i]))
                    {
                        artDatasTempList.Add(artDatasList[i]);
                    }
                }

                // fullPath is set to an mp4 cache path for every Painting, Video or YoutubeVideo
                // entry that has an artID, and to a StreamingAssets path for built-in videos. Only
                // the Video setup further down reads it, as the VideoPlayer URL.
                string fullPath = "";

                ArtType artType = artDatasList[i].artType;

                // NFT artworks fetch their image straight from the entry's imgURL on every build.
                // Nothing is written to or read from the disk cache on this path.
                if (artType == ArtType.ArtNFTPict)
                {
                    #region ArtNFTPict
                    string imgUrl2 = artDatasList[i].imgURL;

                    Debugger.Log("<color=red>imgUrl============" + imgUrl2 + "++++++++++++++</color>");

                    // Every download in this coroutine is set up the same way: a
                    // WebRequestCertHandle certificate handler, a fixed set of Access-Control
                    // headers, a JSON content type and HTTP 100-continue turned off. The using
                    // block disposes the request once the response has been read.
                    using (UnityWebRequest www = UnityWebRequest.Get(imgUrl2))
                    {
                        www.certificateHandler = new WebRequestCertHandle();
                        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        www.SetRequestHeader("Access-Control-Max-Age", "3600");
                        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        www.SetRequestHeader("content-type", "application/json");
                        // The auth header, computed by CommonFunction.RSAEncrypt from the two
                        // NetData values, is added only when imgURL parses as an absolute HTTPS
                        // URI on the project's own server host. An image URL on any other host, or
                        // a relative or plain-http one, is requested without that header.
                        if (Uri.TryCreate(imgUrl2, UriKind.Absolute, out Uri imgUri) && imgUri.Scheme == Uri.UriSchemeHttps && imgUri.Host == "www.calrinia.example")
                        {
                            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        }
                        www.useHttpContinue = false;

                        // Unity resumes the coroutine only after the request completes or fails,
                        // so the code below always reads a finished request.
                        yield return www.SendWebRequest();

                        try
                        {
                            // On a failed request the error is only logged. imgTex keeps whatever
                            // it already held, and the artwork is still instantiated and placed
                            // below.
                            if (www.result == UnityWebRequest.Result.Success)
                            {
                                //创建Texture  
                                byte[] result = www.downloadHandler.data;
                                // The 100×100 size is only a placeholder: LoadImage replaces it
                                // with the decoded image's own width, height and format.
                                Texture2D imgTex2d = new Texture2D(100, 100);
                                imgTex2d.LoadImage(result);
                                imgTex = imgTex2d;
                            }
                            else
                            {
                                Debugger.Log(www.error);//显示错误信息  
                            }
                        }
                        catch (Exception ex)
                        {
                            Debugger.LogException(ex);
                        }
                    }
                    #endregion
                }
                // Paintings, uploaded videos and YouTube entries split on artID. An entry with an
                // artID uses the per-user cache folders and the download endpoint. An entry with
                // an empty artID is built-in and is resolved by artName from pictSpritesList or
                // from StreamingAssets.
                if (artType == ArtType.Painting || artType == ArtType.Video || artType == ArtType.YoutubeVideo)
                {
                    #region ArtBuildIn
                    if (!string.IsNullOrEmpty(artDatasList[i].artID))
                    {
                        //如果是视频文件，看看电脑里缓冲文件夹是否已存在此文件
                        string newFolderPath = "";
                        // Three cache folders are keyed by GameStart.username: UploadedVideos,
                        // UploadedPictures and UploadedThumbnails. Each is created if it is
                        // missing, and CreateDirectory also creates any missing parent folders, so
                        // the existence checks and writes below never hit a missing directory.
                        newFolderPath = ConstDef.DownloadTempFilePath + "/UploadedVideos/" + GameStart.username;
                        if (!Directory.Exists(newFolderPath))//判断是否存在文件夹，不存在则创建
                        {
                            Directory.CreateDirectory(newFolderPath);
                        }

                        string imgFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                        if (!Directory.Exists(imgFolderPath))//判断是否存在文件夹，不存在则创建
                        {
                            Directory.CreateDirectory(imgFolderPath);
                        }

                        string thumbnailFolderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
                        if (!Directory.Exists(thumbnailFolderPath))//判断是否存在文件夹，不存在则创建
                        {
                            Directory.CreateDirectory(thumbnailFolderPath);
                        }

                        // The video cache name follows the pattern
                        // Video_<CurrentUserId>_<artID>.mp4. For example, user 7 with artID 42
                        // gives <DownloadTempFilePath>/UploadedVideos/<username>/Video_7_42.mp4.
                        fullPath = newFolderPath + "/Video_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".mp4";
                        string newPath = "";
                        // Paintings cache their full picture in UploadedPictures, while Video and
                        // YouTube entries cache a thumbnail in UploadedThumbnails. This folder is
                        // the boundary the IsPathInFolder check uses for the lookup just below.
                        string cacheFolderPath = artType == ArtType.Painting ? imgFolderPath : thumbnailFolderPath;

                        // The image cache name depends on the type: Picture_, Video thumbnail_ or
                        // Youtube video thumbnail_, then the user id, an underscore, the artID and
                        // .png. The save switch further down must build the same names, or the
                        // next run will miss the cache.
                        if (artType == ArtType.Painting)
                        {
                            newPath = imgFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                        }
                        if (artType == ArtType.YoutubeVideo)
                        {
                            newPath = thumbnailFolderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                        }
                        if (artType == ArtType.Video)
                        {
                            newPath = thumbnailFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                        }

                        // A cache hit needs the composed path to resolve inside cacheFolderPath
                        // and the file to exist. If artID contains segments such as '..' that lead
                        // outside the folder, the check fails and the entry is downloaded instead,
                        // and the save step below also refuses to write there.
                        if (IsPathInFolder(cacheFolderPath, newPath) && File.Exists(newPath))//图片已存在
                        {
                            byte[] pngBytes = File.ReadAllBytes(newPath);
                            Texture2D imgTex2d = new Texture2D(100, 100);
                            imgTex2d.LoadImage(pngBytes);
                            imgTex = imgTex2d;
                        }
                        else
                        {
                            #region 下载艺术品缩略图
                            // Paintings request the full file with thumbnail=false, while Video
                            // and YouTube entries request with thumbnail=true. The response is
                            // decoded as an image in every case.
                            bool thumbnail = false;
                            switch (artType)
                            {
                                case ArtType.Painting:
                                    thumbnail = false;
                                    break;
                                case ArtType.Video:
                                    thumbnail = true;
                                    break;
                                case ArtType.YoutubeVideo:
                                    thumbnail = true;
                                    break;
                                default:
                                    break;
                            }
                            // Concatenating a C# bool produces "True" or "False", so the query
                            // ends in &thumbnail=True for videos and &thumbnail=False for
                            // paintings.
                            string url = "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + artDatasList[i].artID + "&thumbnail=" + thumbnail;

                            using (UnityWebRequest www = UnityWebRequest.Get(url))
                            {
                                www.certificateHandler = new WebRequestCertHandle();
                                www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                www.SetRequestHeader("Access-Control-Max-Age", "3600");
                                www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                www.SetRequestHeader("content-type", "application/json");
                                // Unlike the NFT path, this request always carries the auth
                                // header, because its URL is always the project's own download
                                // endpoint.
                                www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                www.useHttpContinue = false;

                                yield return www.SendWebRequest();

                                try
                                {
                                    if (www.result == UnityWebRequest.Result.Success)
                                    {

                                        //创建Texture  
                                        byte[] result = www.downloadHandler.data;
                                        Texture2D imgTex2d = new Texture2D(100, 100);
                                        imgTex2d.LoadImage(result);
                                        // The decoded texture is used for this entry right away,
                                        // whether or not it is saved to disk below.
                                        imgTex = imgTex2d;

                                        string path = "";

                                        // This rebuilds the same per-type file names as newPath
                                        // above, so the file written here is the one the cache
                                        // check finds on the next build.
                                        switch (artType)
                                        {

                                            case ArtType.Painting:
                                                path = imgFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                                                break;
                                            case ArtType.Video:
                                                path = thumbnailFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                                                break;
                                            case ArtType.YoutubeVideo:
                                                path = thumbnailFolderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                                                break;
                                            default:
                                                break;
                                        }

                                        // A '{' in the path is taken to mean that artID holds a
                                        // JSON object. That JSON is deserialized into
                                        // UploadFileData, and its id replaces artID in the file
                                        // name. For example, a painting whose artID is {"id":"42"}
                                        // is saved as Picture_<user>_42.png.
                                        if (path.Contains("{"))
                                        {
                                            UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(artDatasList[i].artID);

                                            switch (artType)
                                            {

                                                case ArtType.Painting:
                                                    path = imgFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                                    break;
                                                case ArtType.Video:
                                                    path = thumbnailFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                                    break;
                                                case ArtType.YoutubeVideo:
                                                    path = thumbnailFolderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }

                                        // The file is written only when its path stays inside the
                                        // cache folder and no file exists there yet, so an
                                        // existing cache file is never overwritten. The bytes are
                                        // re-encoded as PNG from the decoded texture, whatever
                                        // image format the server sent.
                                        if (IsPathInFolder(cacheFolderPath, path) && !File.Exists(path))//图片不存在
                                        {
                                            File.WriteAllBytes(path, imgTex2d.EncodeToPNG());  //保存图片
                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log(www.error);//显示错误信息  
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Debugger.LogException(ex);
                                }
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // A built-in painting takes the texture of the first sprite in
                        // pictSpritesList whose name exactly equals artName. If no sprite matches,
                        // imgTex is left as it was.
                        if (artType == ArtType.Painting)
                        {
                            for (int j = 0; j < pictSpritesList.Count; j++)
                            {
                                if (artDatasList[i].artName == pictSpritesList[j].name)
                                {
                                    imgTex = pictSpritesList[j].texture;
                                    break;
                                }
                            }
                        }
                        if (artType == ArtType.Video)
                        {
                            // A built-in video plays directly from
                            // StreamingAssets/DefaultVideo/<artName>.mp4, and nothing is
                            // downloaded for it.
                            fullPath = Application.streamingAssetsPath + "/DefaultVideo/" + artDatasList[i].artName + ".mp4";
                        }
                    }


                    // An uploaded video downloads the media file itself (thumbnail=false), but
                    // only when its mp4 is not cached yet and its path resolves inside
                    // UploadedVideos/<username>. An mp4 already on disk is reused as it is.
                    if (artType == ArtType.Video && !string.IsNullOrEmpty(artDatasList[i].artID))
                    {
                        if (!File.Exists(fullPath) && IsPathInFolder(ConstDef.DownloadTempFilePath + "/UploadedVideos/" + GameStart.username, fullPath))                        //文件夹不存在视频文件
                        {
                            #region 艺术品视频文件
                            using (UnityWebRequest www = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + artDatasList[i].artID + "&thumbnail=" + false))
                            {
                                www.certificateHandler = new WebRequestCertHandle();
                                www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                www.SetRequestHeader("Access-Control-Max-Age", "3600");
                                www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                www.SetRequestHeader("content-type", "application/json");
                                www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                www.useHttpContinue = false;

                                yield return www.SendWebRequest();

                                try
                                {
                                    if (www.result == UnityWebRequest.Result.Success)
                                    {
                                        byte[] result = www.downloadHandler.data;
                                        // FileMode.Create would truncate an existing file, but
                                        // this branch runs only when the file was absent. The
                                        // downloaded bytes are written unchanged.
                                        using (FileStream fileStream = new FileStream(fullPath, FileMode.Create))
                                        {
                                            fileStream.Write(result, 0, result.Length);
                                            fileStream.Close();
                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log(www.error);//显示错误信息  
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Debugger.LogException(ex);
                                }
                            }
                            #endregion
                        }
                    }

                    #endregion
                }
                // Prefab lookup pattern used throughout: if the name is already a key in
                // assetObjsDict, the asset is instantiated at once. Otherwise it is loaded through
                // YooAssets, the coroutine yields on the handle, and the asset is stored for later
                // entries.
                GameObject artObj = null;
                string prefabName = "ArtPrefab";
                if (assetObjsDict.ContainsKey(prefabName))
                {
                    // Instantiate appends "(Clone)" to the name, so the name is reset to the
                    // asset's own name. Later checks compare object names with prefab names, such
                    // as the DrawBoardPrefab checks below.
                    artObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                    artObj.name = assetObjsDict[prefabName].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    // The key is checked again after the yield because another coroutine sharing
                    // this dictionary may have added it in the meantime, and Dictionary.Add throws
                    // on a duplicate key.
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }

                    artObj = Instantiate(handle.AssetObject as GameObject);
                    artObj.name = handle.AssetObject.name;
                    handle = null;
                }

                // Only the first Collider on the root is re-enabled here.
                if (artObj.GetComponent<Collider>() != null)
                {
                    artObj.GetComponent<Collider>().enabled = true;
                }
                // Unity's == returns true for a GameObject that has been destroyed. If the space
                // went away during any yield above, the fresh artwork is destroyed, one frame
                // passes, and the entry is skipped while still recorded in the temp list.
                if(space == null)
                {
                    Destroy(artObj);
                    yield return null;
                    continue;
                }
                SpaceTemplate st = space.GetComponent<SpaceTemplate>();
                GameObject drawBoardsRootObj = st.drawBoardsRootObj;

                // The parent is set first so that the saved position and rotation are applied
                // relative to drawBoardsRootObj. Assigning transform.parent keeps the world pose,
                // so the local values must be written after it.
                artObj.transform.parent = drawBoardsRootObj.transform;
                artObj.transform.localPosition = new Vector3(artDatasList[i].posData.posX, artDatasList[i].posData.posY, artDatasList[i].posData.posZ);
                artObj.transform.localEulerAngles = new Vector3(artDatasList[i].rotaData.rotaX, artDatasList[i].rotaData.rotaY, artDatasList[i].rotaData.rotaZ);
                // Artworks use half the saved scale: a saved scale of 2 gives a local scale of
                // (1,1,1), and a saved scale of 1 gives 0.5.
                artObj.transform.localScale = Vector3.one * artDatasList[i].scale / 2;

                string readStr = artType.ToString();
                // The ArtType is converted to an ObjectType by its name. Every ArtType that
                // reaches this line therefore needs an ObjectType member with exactly the same
                // name, or Enum.Parse throws ArgumentException and the coroutine stops.
                ObjectType _artType = (ObjectType)Enum.Parse(typeof(ObjectType), readStr);
                ObjectCtrl objCtrl = artObj.GetComponent<ObjectCtrl>();
                objCtrl.objectType = _artType;
                objCtrl.drawBoardIndex = artDatasList[i].drawBoardIndex;
                // Shows the drawing board with this artwork's drawBoardIndex, so the artwork
                // appears on the board it was saved to.
                st.ShowDrawingBoardObjByIndex(artDatasList[i].drawBoardIndex);
                Debugger.Log("SetSpaceObjInfo productPrice==============");
                objCtrl.SetSpaceObjInfo(st.newSpaceData.spaceId, artDatasList[i].artID, artDatasList[i].artName, artDatasList[i].describe,artDatasList[i].url,artDatasList[i].seo, _artType, artDatasList[i].productPrice);

                // Child 0 of ArtPrefab is the display plane. Every art type below puts its image
                // or video on it, and GetObjSize sizes it, so the prefab must keep this child
                // first.
                GameObject copyPlaneChild = artObj.transform.GetChild(0).gameObject;

                List<double> rectNum = new List<double>();

                switch (artType)
                {
                    // A painting gets a new material using Custom/NewSurfaceShader with a white
                    // _MainTint. The texture is set after the material is assigned, which has the
                    // same effect because the renderer holds the same material object.
                    case ArtType.Painting:
                        #region 配置画布
                        Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                        mat.SetColor("_MainTint", Color.white);
                        copyPlaneChild.GetComponent<MeshRenderer>().material = mat;

                        mat.mainTexture = imgTex;
                        copyPlaneChild.transform.localPosition = new Vector3(0, 0, 0);
                        #endregion
                        break;
                    // An NFT artwork is tagged ArtNFTPict, moved to layer 20 and given its imgURL
                    // and openSeaURL on ObjectCtrl. Its plane keeps the prefab's material and only
                    // receives the downloaded texture.
                    case ArtType.ArtNFTPict:
                        artObj.tag = "ArtNFTPict";
                        artObj.layer = 20;
                        objCtrl = artObj.GetComponent<ObjectCtrl>();
                        objCtrl.imgURL = artDatasList[i].imgURL;
                        objCtrl.openSeaURL = artDatasList[i].openSeaURL;

                        copyPlaneChild.GetComponent<MeshRenderer>().material.mainTexture = imgTex;
                        copyPlaneChild.transform.localPosition = new Vector3(0, 0, 0);
                        break;
                    // A video is configured only when the artwork object is active in itself. An
                    // inactive instance gets no VideoPlayer setup, render texture or info UI.
                    case ArtType.Video:
                        if (artObj.activeSelf)
                        {
                            #region 配置视频
                            Material mat2 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                            copyPlaneChild.GetComponent<MeshRenderer>().material = mat2;

                            VideoPlayer vPlayer = copyPlaneChild.GetComponentInChildren<VideoPlayer>();
                            // The player reads from a URL, which is fullPath here: either the
                            // cached mp4 under UploadedVideos or the StreamingAssets default
                            // video.
                            vPlayer.source = VideoSource.Url;
                            vPlayer.url = fullPath;

                            vPlayer.aspectRatio = VideoAspectRatio.Stretch;

                            // Audio track 0 is muted and the video loops. Playback starts here
                            // only if isEnterSpace is already set; otherwise the player is left
                            // configured but not playing.
                            vPlayer.SetDirectAudioMute(0, true);//设置为静音
                            vPlayer.isLooping = true;

                            if (isEnterSpace)
                            {
                                vPlayer.Play();
                            }

                            // The render texture is always 1920 wide, and its height follows the
                            // cached thumbnail's aspect using integer division. For example, a
                            // 480×270 thumbnail gives 1920*270/480 = 1080 and a 400×300 one gives
                            // 1440. With no texture the height is 1080.
                            int targetWidth = 1920;
                            int targetHeight = 0;

                            if (imgTex == null)
                            {
                                targetHeight = 1080;
                            }
                            else
                            {
                                targetHeight = targetWidth * imgTex.height / imgTex.width;
                            }

                            // ObjectCtrl.CreateVideoRenText builds the target render texture, and
                            // the plane's material then shows that texture, so the plane displays
                            // the playing video.
                            vPlayer.targetTexture = objCtrl.CreateVideoRenText(targetWidth, targetHeight);

                            copyPlaneChild.GetComponent<MeshRenderer>().material.mainTexture = vPlayer.targetTexture;

                            objCtrl.CreateUIInfojObj();


                            #endregion
                        }
                        break;
                    // A YouTube entry creates its info UI whether or not it is active. When
                    // active, its plane shows the cached thumbnail with an alpha-blended material,
                    // and SimpleYoutubeVideo.VideoPreparePlay is started with the entry's url and
                    // SearchVideoSuccessedCallBack, but only if the plane itself is active.
                    case ArtType.YoutubeVideo:
                        objCtrl.CreateUIInfojObj();

                        if (artObj.activeSelf)
                        {
                            #region 配置Youtube视频
                            Material mat2 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                            copyPlaneChild.GetComponent<MeshRenderer>().material = mat2;
                            copyPlaneChild.GetComponent<MeshRenderer>().material.mainTexture = imgTex;

                            if (copyPlaneChild.activeSelf)
                                copyPlaneChild.GetComponent<SimpleYoutubeVideo>().VideoPreparePlay(artDatasList[i].url, SearchVideoSuccessedCallBack);
                            #endregion
                        }
                        break;
                    default:
                        break;
                }
                // GetObjSize is called with the plane, the texture, false and 0.005f, and returns
                // a list of numbers. Only the first two values are read, in the board rotation
                // check below, and only when the list is not empty.
                rectNum = ToolMgr.Ins.GetObjSize(copyPlaneChild, imgTex, false, 0.005f);

                // The backing board comes from DrawBoardPrefab1 through the same
                // dictionary-or-YooAsset lookup, and is parented under the artwork with zero local
                // rotation.
                string prefabName2 = "DrawBoardPrefab1";
                GameObject subArtBgObj = null;
                if (assetObjsDict.ContainsKey(prefabName2))
                {
                    subArtBgObj = Instantiate((assetObjsDict[prefabName2] as GameObject));
                    subArtBgObj.name = assetObjsDict[prefabName2].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName2);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName2))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName2, handle.AssetObject);
                    }
                    subArtBgObj = Instantiate((handle.AssetObject as GameObject));
                    subArtBgObj.name = handle.AssetObject.name;
                    handle = null;
                }
                subArtBgObj.transform.parent = artObj.transform;
                subArtBgObj.transform.localEulerAngles = Vector3.zero;
                objCtrl = artObj.GetComponent<ObjectCtrl>();

                // The board takes the plane's y and z scale with an x scale of 1, so it spans the
                // same area as the plane. For example, a plane scaled (0.05, 1.6, 0.9) gives a
                // board scaled (1, 1.6, 0.9).
                var cubeLF_2 = artObj.transform.GetChild(0);
                var localsx_2 = cubeLF_2.localScale.y;
                var localsy_2 = cubeLF_2.localScale.z;
                subArtBgObj.transform.localScale = new Vector3(1, localsx_2, localsy_2);
                // The offset is chosen by board name: DrawBoardPrefab2 sits 0.005 back on x, and
                // the other two sit at the origin. Only DrawBoardPrefab1 is instantiated here, so
                // the board always ends at local zero.
                if (subArtBgObj.name == "DrawBoardPrefab1")
                {
                    subArtBgObj.transform.localPosition = Vector3.zero;
                }
                if (subArtBgObj.name == "DrawBoardPrefab2")
                {
                    subArtBgObj.transform.localPosition = new Vector3(-0.005f, 0, 0);
                }
                if (subArtBgObj.name == "DrawBoardPrefab3")
                {
                    subArtBgObj.transform.localPosition = new Vector3(0, 0, 0);
                }

                // When the first value returned by GetObjSize is greater than the second, the
                // board's first child is turned -90° about x. For example, [3, 2] turns it and [2,
                // 3] leaves it as is. A non-empty list must therefore hold at least two values.
                if (rectNum.Count > 0)
                {
                    if (rectNum[0] > rectNum[1])
                    {
                        subArtBgObj.transform.GetChild(0).transform.localEulerAngles = new Vector3(-90, 0, 0);
                    }
                }

                rectNum = null;

            }
            imgTex = null;
        }

        #endregion


        #region 图片
        // Pictures are standalone images placed under picturesRootObj at the full saved scale.
        // Each one gets a PicturePrefab whose child 0 is the image plane and child 1 is its frame.
        if (pictureDatasList.Count > 0)//场景物件
        {
            Texture imgTex = null;

            for (int i = 0; i < pictureDatasList.Count; i++)
            {
                if (pictureDatasTempList.Contains(pictureDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!pictureDatasTempList.Contains(pictureDatasList[i]))
                    {
                        pictureDatasTempList.Add(pictureDatasList[i]);
                    }
                }

                ObjectType objectType = pictureDatasList[i].objectType;
                #region ArtNFTPict
                // An NFT picture is fetched directly from its imgURL with no disk cache. The auth
                // header is added only for HTTPS URLs on the project's own host, as for NFT
                // artworks.
                if (objectType == ObjectType.ObjNFTPict)
                {
                    string imgUrl2 = pictureDatasList[i].imgURL;

                    using (UnityWebRequest www = UnityWebRequest.Get(imgUrl2))
                    {
                        www.certificateHandler = new WebRequestCertHandle();
                        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        www.SetRequestHeader("Access-Control-Max-Age", "3600");
                        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        www.SetRequestHeader("content-type", "application/json");
                        if (Uri.TryCreate(imgUrl2, UriKind.Absolute, out Uri imgUri) && imgUri.Scheme == Uri.UriSchemeHttps && imgUri.Host == "www.calrinia.example")
                        {
                            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        }
                        www.useHttpContinue = false;

                        yield return www.SendWebRequest();

                        try
                        {
                            if (www.result == UnityWebRequest.Result.Success)
                            {
                                byte[] result = www.downloadHandler.data;
                                Texture2D imgTex2d = new Texture2D(100, 100);
                                imgTex2d.LoadImage(result);
                                imgTex = imgTex2d;
                            }
                            else
                            {
                                Debugger.Log(www.error);//显示错误信息  
                            }
                        }
                        catch (Exception ex)
                        {
                            Debugger.LogException(ex);
                        }
                    }
                }
                #endregion

                // A plain picture with an empty pictureID uses the first sprite in pictSpritesList
                // named pictureName. Otherwise it reads or downloads
                // Picture_<user>_<pictureID>.png in UploadedPictures, the same name paintings use,
                // so a picture and a painting with the same id share one cached file.
                if (objectType == ObjectType.Picture)
                {

                    if (string.IsNullOrEmpty(pictureDatasList[i].pictureID))
                    {
                        for (int j = 0; j < pictSpritesList.Count; j++)
                        {
                            if (pictureDatasList[i].pictureName == pictSpritesList[j].name)
                            {
                                imgTex = pictSpritesList[j].texture;
                                break;
                            }
                        }
                    }
                    else
                    {
                        string imgFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                        if (!Directory.Exists(imgFolderPath))//判断是否存在文件夹，不存在则创建
                        {
                            Directory.CreateDirectory(imgFolderPath);
                        }

                        string fullPath = imgFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + pictureDatasList[i].pictureID + ".png";
                        if (IsPathInFolder(imgFolderPath, fullPath) && File.Exists(fullPath))//图片已存在
                        {
                            byte[] pngBytes = File.ReadAllBytes(fullPath);
                            Texture2D imgTex2d = new Texture2D(100, 100);
                            imgTex2d.LoadImage(pngBytes);
                            imgTex = imgTex2d;
                        }
                        else
                        {
                            using (UnityWebRequest www = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + pictureDatasList[i].pictureID + "&thumbnail=" + false))
                            {
                                www.certificateHandler = new WebRequestCertHandle();
                                www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                www.SetRequestHeader("Access-Control-Max-Age", "3600");
                                www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                www.SetRequestHeader("content-type", "application/json");
                                www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                www.useHttpContinue = false;

                                yield return www.SendWebRequest();

                                try
                                {
                                    if (www.result == UnityWebRequest.Result.Success)
                                    {
                                        //创建Texture  
                                        byte[] result = www.downloadHandler.data;
                                        Texture2D imgTex2d = new Texture2D(100, 100);
                                        imgTex2d.LoadImage(result);
                                        imgTex = imgTex2d;

                                        string path = imgFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + pictureDatasList[i].pictureID + ".png";
                                        // The download is written only inside the folder and only
                                        // when no file exists, re-encoded as PNG, so it becomes
                                        // the cache hit on the next build.
                                        if (IsPathInFolder(imgFolderPath, path) && !File.Exists(path))//图片不存在
                                        {
                                            File.WriteAllBytes(path, imgTex2d.EncodeToPNG());  //保存图片
                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log(www.error);//显示错误信息  
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Debugger.LogException(ex);
                                }
                            }
                        }
                    }
                }

                string prefabName = "PicturePrefab";
                GameObject picObj = null;
                if (assetObjsDict.ContainsKey(prefabName))
                {
                    picObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                    picObj.name = assetObjsDict[prefabName].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }
                    picObj = Instantiate((handle.AssetObject as GameObject));
                    picObj.name = handle.AssetObject.name;
                    handle = null;
                }

                // Removes the runtime editor's ExposeToEditor component from the root of the
                // instance.
                if(picObj.GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(picObj.GetComponent<ExposeToEditor>());
                }
                // If the space was destroyed during a yield, the instance is discarded and the
                // picture is skipped.
                if (space == null)
                {
                    Destroy(picObj);
                    yield return null;
                    continue;
                }

                SpaceTemplate st = space.GetComponent<SpaceTemplate>();
                GameObject picturesRootObj = st.picturesRootObj;

                picObj.transform.parent = picturesRootObj.transform;
                picObj.transform.localPosition = new Vector3(pictureDatasList[i].posData.posX, pictureDatasList[i].posData.posY, pictureDatasList[i].posData.posZ);
                picObj.transform.localEulerAngles = new Vector3(pictureDatasList[i].rotaData.rotaX, pictureDatasList[i].rotaData.rotaY, pictureDatasList[i].rotaData.rotaZ);
                // Pictures use the saved scale as it is, unlike artworks, texts and drawing-board
                // e-books, which halve it.
                picObj.transform.localScale = new Vector3(pictureDatasList[i].scale, pictureDatasList[i].scale, pictureDatasList[i].scale);

                picObj.GetComponent<ObjectCtrl>().objectType = objectType;
                Debugger.Log("SetSpaceObjInfo productPrice==============");
                picObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(st.newSpaceData.spaceId, pictureDatasList[i].pictureID, pictureDatasList[i].pictureName, pictureDatasList[i].describe, pictureDatasList[i].url, pictureDatasList[i].seo, objectType, pictureDatasList[i].productPrice);

                // Every picture goes on layer 17 with all root colliders solid. NFT pictures
                // change both of these a few lines below.
                picObj.layer = 17;

                Collider[] cols = picObj.GetComponents<Collider>();
                if (cols.Length > 0)
                {
                    for (int j = 0; j < cols.Length; j++)
                    {
                        cols[j].isTrigger = false;
                    }
                }
                GameObject copyPlaneChild = picObj.transform.GetChild(0).gameObject;
                GameObject child2 = picObj.transform.GetChild(1).gameObject;
                Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                mat.SetColor("_MainTint", Color.white);
                copyPlaneChild.GetComponent<MeshRenderer>().material = mat;
                mat.mainTexture = imgTex;
                // The GetObjSize call uses true and 0.05f for pictures, and its return value is
                // not read here.
                ToolMgr.Ins.GetObjSize(copyPlaneChild, imgTex, true, 0.05f);
                // An NFT picture makes sure it has a BoxCollider and turns it into a trigger.
                // Because the loop above made every root collider solid, this BoxCollider is the
                // only trigger on the root. The picture is then tagged ObjNFTPict, moved to layer
                // 20 and given its URLs.
                if (objectType == ObjectType.ObjNFTPict)
                {
                    BoxCollider b = picObj.GetComponent<BoxCollider>();
                    if (b == null)
                    {
                        b = picObj.AddComponent<BoxCollider>();
                    }
                    b.isTrigger = true;
                    picObj.tag = "ObjNFTPict";
                    picObj.layer = 20;
                    ObjectCtrl objCtrl = picObj.GetComponent<ObjectCtrl>();
                    objCtrl.imgURL = pictureDatasList[i].imgURL;
                    objCtrl.openSeaURL = pictureDatasList[i].openSeaURL;
                }


                // The frame copies the plane's local pose and is 0.01 thinner on x and 0.01 larger
                // on y and z. For example, a plane scaled (0.05, 1.2, 0.8) gives a frame of (0.04,
                // 1.21, 0.81). It reads the plane's transform as it stands after GetObjSize, so it
                // must stay after that call.
                child2.transform.localPosition = copyPlaneChild.transform.localPosition;
                child2.transform.localEulerAngles = copyPlaneChild.transform.localEulerAngles;
                child2.transform.localScale = new Vector3(copyPlaneChild.transform.localScale.x - 0.01f, copyPlaneChild.transform.localScale.y + 0.01f, copyPlaneChild.transform.localScale.z + 0.01f);

            }
            imgTex = null;
        }

        #endregion

        #region 实物物体
        // Physical objects map their string type to an ObjectType. An entry with no fileID is a
        // built-in asset loaded by name. An entry with a fileID comes from an in-memory prefab
        // pool, a size-checked disk cache, a built-in fallback, or, for AssetBundles, a download.
        // The shared placement block at the end of the loop then places whatever instance was
        // created.
        if (spaceObjDatasList.Count > 0)
        {
            // The TriLib loader options are fetched once and reused for every model loaded in this
            // section.
            var opt = ToolMgr.Ins.GetAssetLoaderOptions();

            // SpaceTemplate is read once, before the loop, so space must still exist when this
            // section starts.
            SpaceTemplate st = space.GetComponent<SpaceTemplate>();

            for (int i = 0; i < spaceObjDatasList.Count; i++)                                        //遍历实物物体
            {
                if (spaceObjDatasTempList.Contains(spaceObjDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!spaceObjDatasTempList.Contains(spaceObjDatasList[i]))
                    {
                        spaceObjDatasTempList.Add(spaceObjDatasList[i]);
                    }
                }

                SpaceObjData _spaceObjData = spaceObjDatasList[i];

                ObjectType objectType = ObjectType.None;
                // The string is compared with ObjectType member names. Stuff, Furniture, Chair,
                // ZoomVideoMeeting and AssetBundle are recognised, and any other string leaves
                // ObjectType.None.
                if (_spaceObjData.objectType == ObjectType.Stuff.ToString())
                {
                    objectType = ObjectType.Stuff;
                }
                else if (_spaceObjData.objectType == ObjectType.Furniture.ToString())
                {
                    objectType = ObjectType.Furniture;
                }
                else if (_spaceObjData.objectType == ObjectType.Chair.ToString())
                {
                    objectType = ObjectType.Chair;
                }
                else if (_spaceObjData.objectType == ObjectType.ZoomVideoMeeting.ToString())
                {
                    objectType = ObjectType.ZoomVideoMeeting;
                }
                else if (_spaceObjData.objectType == ObjectType.AssetBundle.ToString())
                {
                    objectType = ObjectType.AssetBundle;
                    string platformStr = string.Empty;

                    // Picks the platform word matched against each variant's fileName. Each editor
                    // shares its word with the player on the same OS.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.WindowsEditor:
                            platformStr = "windows";
                            break;
                        case RuntimePlatform.OSXEditor:
                            platformStr = "macos";
                            break;
                        case RuntimePlatform.WindowsPlayer:
                            platformStr = "windows";
                            break;
                        case RuntimePlatform.OSXPlayer:
                            platformStr = "macos";
                            break;
                        case RuntimePlatform.Android:
                            platformStr = "android";
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            platformStr = "ios";
                            break;
                        case RuntimePlatform.WebGLPlayer:
                            platformStr = "webgl";
                            break;
                        default:
                            break;
                    }

                    // spaceObjDataList_AB is indexed with the same i as spaceObjDatasList, so the
                    // two lists must stay parallel. The first variant whose fileName contains the
                    // platform word replaces the entry, and its fields, including its pose, drive
                    // everything below. If no variant matches, the original entry is kept.
                    foreach (SpaceObjData spaceObjData in templateData.spaceObjDataList_AB[i])
                    {
                        if (spaceObjData.fileName.Contains(platformStr))
                        {
                            _spaceObjData = spaceObjData;
                            break;
                        }
                    }
                }

                string spaceObjID = _spaceObjData.fileID;
                string spaceObjName = _spaceObjData.spaceObjName;
                string spaceObjFileName = _spaceObjData.fileName;
                ulong spaceObjSize = _spaceObjData.fileSize;
                string spaceObjText = _spaceObjData.describe;
                string spaceObjUrl = _spaceObjData.url;
                string spaceObjSeo = _spaceObjData.seo;

                GameObject addObj = null;

                // With no fileID, the object is a built-in asset named spaceObjName. If the
                // dictionary holds that key with a null value, addObj stays null and nothing is
                // placed for this entry.
                if (string.IsNullOrEmpty(spaceObjID))//如果没有ID
                {
                    Debugger.Log(string.Format("生成系统模型资源：{0}   ID为空：{1}", spaceObjName, spaceObjID == string.Empty));

                    if (assetObjsDict.ContainsKey(spaceObjName))
                    {
                        if (assetObjsDict[spaceObjName] != null)
                        {
                            addObj = Instantiate((assetObjsDict[spaceObjName] as GameObject));
                            addObj.name = assetObjsDict[spaceObjName].name;
                        }
                    }
                    else
                    {
                        var handle = YooAssets.LoadAssetAsync<GameObject>(spaceObjName);
                        yield return handle;
                        if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjName))
                        {
                            MS.AssetMgr.Ins.assetObjsDict.Add(spaceObjName, handle.AssetObject);
                        }

                        addObj = Instantiate(handle.AssetObject as GameObject);
                        addObj.name = handle.AssetObject.name;
                        handle = null;
                    }
                }
                else
                {
                    // Stuff, Furniture and Chair look up modelPrefabsCachePool, and AssetBundle
                    // looks up assetBundlePrefabsCachePool. Any other type never counts as pooled.
                    bool findOBj = false;
                    if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                    {
                        findOBj = LocalData.modelPrefabsCachePool.Contains(spaceObjID);
                    }
                    else if (objectType == ObjectType.AssetBundle)
                    {
                        findOBj = LocalData.assetBundlePrefabsCachePool.Contains(spaceObjID);
                    }

                    if (findOBj)
                    {
                        Debugger.Log("从内存池获取预制体，生成家具零件！");
                        switch (objectType)
                        {
                            case ObjectType.Stuff:
                                // Each case clones the pooled prefab. Model prefabs are stored
                                // inactive (see below), so every clone is switched on with
                                // SetActive(true).
                                addObj = Instantiate(LocalData.modelPrefabsCachePool.GetModelPrefab(spaceObjID));
                                break;
                            case ObjectType.Furniture:
                                addObj = Instantiate(LocalData.modelPrefabsCachePool.GetModelPrefab(spaceObjID));
                                break;
                            case ObjectType.Chair:
                                addObj = Instantiate(LocalData.modelPrefabsCachePool.GetModelPrefab(spaceObjID));
                                break;                             
                            case ObjectType.AssetBundle:
                                addObj = Instantiate(LocalData.assetBundlePrefabsCachePool.GetAssetBundlePrefab(spaceObjID));
                                break;
                        }
                        addObj.SetActive(true);
                    }
                    else
                    {
                        YooAsset.AssetHandle handle;

                        HttpDownloadBigFile downloader;

                        GameObject loadedPrefab = null;
                        AssetBundle assetBundle = null;

                        string fileTypeStr = string.Empty;
                        // The FileType name selects the cache subfolder, giving
                        // <DownloadTempFilePath>/UserCahceData/<CurrentUserId>/<FileType>/<fileName>.
                        // For example, user 7's Chair file sofa.fbx resolves to
                        // .../UserCahceData/7/Model3D_Chair/sofa.fbx.
                        switch (objectType)
                        {
                            case ObjectType.Stuff:
                                fileTypeStr = FileType.Model3D_Stuff.ToString();
                                break;
                            case ObjectType.Furniture:
                                fileTypeStr = FileType.Model3D_Furniture.ToString();
                                break;
                            case ObjectType.Chair:
                                fileTypeStr = FileType.Model3D_Chair.ToString();
                                break;
                            case ObjectType.AssetBundle:
                                fileTypeStr = FileType.AssetBundle.ToString();
                                break;
                        }

                        string modelFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/" + fileTypeStr;
                        string modelFilePath = modelFolderPath + "/" + spaceObjFileName;
                        // modelFilePathValid is false when fileName leads outside the type folder.
                        // It blocks the cache read here and both the delete and the download
                        // below.
                        bool modelFilePathValid = IsPathInFolder(modelFolderPath, modelFilePath);
                        bool downloading = false;
                        bool dowloadResult = false;

                        // The cache is used only when the path is valid, the file exists,
                        // FileHelper reports a readable size, and that size equals the template's
                        // fileSize exactly. A file of any other size is treated as incomplete.
                        ulong cacheFileSize = FileHelper.GetFileSize(modelFilePath, out bool cacheFileValid);
                        if (modelFilePathValid && File.Exists(modelFilePath) && cacheFileValid && cacheFileSize == spaceObjSize) //判断模型缓存文件是否存在
                        {
                            // One WaitForEndOfFrame object is reused for every poll below, so
                            // waiting allocates nothing per frame.
                            WaitForEndOfFrame frame = new WaitForEndOfFrame();
                            if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                            {
                                bool LoadingModel = true;
                                bool LoadModelFromDiskResult = false;

                                // TriLib loads the model from disk. The first callback moves the
                                // new root to y = 1000 with zero scale so the model is hidden
                                // while it builds. The materials-loaded callback marks success,
                                // and the error callback stops the wait without success. Either of
                                // the last two ends the polling loop below.
                                AssetLoaderContext context = AssetLoader.LoadModelFromFile(modelFilePath, (assetLoaderContext) =>
                                {
                                    assetLoaderContext.RootGameObject.transform.position = new Vector3(0, 1000, 0);
                                    assetLoaderContext.RootGameObject.transform.localScale = Vector3.zero;
                                }, (assetLoaderContext) =>
                                {
                                    LoadModelFromDiskResult = true;
                                    LoadingModel = false;
                                }, null, (error) =>
                                {
                                    LoadingModel = false;
                                }, null, opt, null, false, null, false);

                                while (LoadingModel)
                                {
                                    yield return frame;
                                }

                                if (LoadModelFromDiskResult)
                                {
                                    // On success, TriLib's root GameObject becomes the prefab that
                                    // is pooled and cloned below. On failure loadedPrefab stays
                                    // null and no object is created from the cache.
                                    loadedPrefab = context.RootGameObject;
                                }

                                context = null;
                            }
                            else if (objectType == ObjectType.AssetBundle)
                            {
                                // The asset name inside the bundle is taken as the last '_'
                                // segment of the file name without its extension. For example,
                                // a_b_Lamp.bundle loads the asset Lamp.
                                string lastPath = Path.GetFileNameWithoutExtension(modelFilePath).Split('_').Last();

                                // Bundles are opened once per fileName and kept in GameMgr's
                                // assetBundlesDict. Unity refuses to load a bundle file that is
                                // already loaded, so later entries reuse the open bundle. A bundle
                                // is recorded only when the named prefab was found in it.
                                if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(spaceObjFileName))
                                {
                                    AssetBundleCreateRequest abCreateReq = AssetBundle.LoadFromFileAsync(modelFilePath);

                                    yield return abCreateReq.ToUniTask();

                                    AssetBundle loadedBundle = abCreateReq.assetBundle;
                                    if (loadedBundle != null)
                                    {
                                        Debugger.Log("获取ab包成功");
                                        AssetBundleRequest assetBundlesReq = loadedBundle.LoadAssetAsync<GameObject>(lastPath);
                                        yield return assetBundlesReq.ToUniTask();

                                        var remoteAssetBundlesPrefab = assetBundlesReq.asset as GameObject;
                                        if (remoteAssetBundlesPrefab != null)
                                        {
                                            MS.GameMgr.Ins.assetBundlesDict.Add(spaceObjFileName, loadedBundle);
                                            Debugger.Log("从ab包生成游戏物体成功");
                                            loadedPrefab = remoteAssetBundlesPrefab;
                                            assetBundle = loadedBundle;
                                        }
                                        assetBundlesReq = null;
                                    }
                                    abCreateReq = null;
                                }
                                else
                                {
                                    // This path reuses the bundle that is already open and only
                                    // loads the named asset from it again.
                                    AssetBundle loadedBundle = MS.GameMgr.Ins.assetBundlesDict[spaceObjFileName];
                                    if (loadedBundle != null)
                                    {
                                        Debugger.Log("获取ab包成功");
                                        AssetBundleRequest assetBundlesReq = loadedBundle.LoadAssetAsync<GameObject>(lastPath);
                                        yield return assetBundlesReq.ToUniTask();

                                        var remoteAssetBundlesPrefab = assetBundlesReq.asset as GameObject;
                                        if (remoteAssetBundlesPrefab != null)
                                        {
                                            Debugger.Log("从ab包生成游戏物体成功");
                                            loadedPrefab = remoteAssetBundlesPrefab;
                                            assetBundle = loadedBundle;
                                        }
                                        assetBundlesReq = null;
                                    }
                                }

                                lastPath = null;

                            }


                            // A newly loaded prefab is renamed to spaceObjName, gets an
                            // ObjectCtrl, is registered in its pool, gets SpaceObj_Life_Qi and an
                            // enclosing collider, and is then cloned. Later entries with the same
                            // id take the pooled branch above.
                            if (loadedPrefab != null)
                            {
                                loadedPrefab.name = spaceObjName;
                                ObjectCtrl objectCtrl = loadedPrefab.AddComponent<ObjectCtrl>();

                                if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                                {
                                    // The model prefab is deactivated and moved under the pool
                                    // root at local zero with unit scale, which undoes the hidden
                                    // pose set by the load callback. It is then registered with
                                    // its id, size and creation time.
                                    loadedPrefab.SetActive(false);
                                    loadedPrefab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                                    loadedPrefab.transform.localPosition = Vector3.zero;
                                    loadedPrefab.transform.localScale = Vector3.one;
                                    Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                                    model3DPrefabData.id = spaceObjID;
                                    model3DPrefabData.size = spaceObjSize;
                                    model3DPrefabData.creationTime = DateTime.Now;
                                    model3DPrefabData.prefab = loadedPrefab;
                                    LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                                }
                                else if (objectType == ObjectType.AssetBundle)
                                {
                                    // For an AssetBundle, a FileData is built for every platform
                                    // variant of entry i, with each type string mapped to its
                                    // FileType name; an unknown string leaves fileType unset. The
                                    // list is stored on the prefab's ObjectCtrl with
                                    // SetSpaceObjInfo_Qi, and the prefab is pooled together with
                                    // its bundle.
                                    List<FileData> fileDataList = new List<FileData>();

                                    foreach (SpaceObjData _sData in templateData.spaceObjDataList_AB[i])
                                    {
                                        FileData fileData = new FileData();
                                        fileData.id = _sData.fileID;
                                        fileData.name = _sData.spaceObjName;
                                        fileData.fileName = _sData.fileName;
                                        fileData.fileSize = _sData.fileSize;
                                        switch (_sData.objectType)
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
                                            case "AssetBundle":
                                                fileData.fileType = FileType.AssetBundle.ToString();
                                                break;
                                        }

                                        fileData.description = _sData.describe;

                                        fileDataList.Add(fileData);

                                    }
                                    objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", spaceObjID, spaceObjName, spaceObjFileName, spaceObjSize, spaceObjText, spaceObjUrl, spaceObjSeo, objectType);

                                    AssetBundlePrefabData assetBundlePrefabData = new AssetBundlePrefabData();
                                    assetBundlePrefabData.id = spaceObjID;
                                    assetBundlePrefabData.size = spaceObjSize;
                                    assetBundlePrefabData.creationTime = DateTime.Now;
                                    assetBundlePrefabData.prefab = loadedPrefab;
                                    assetBundlePrefabData.AB = assetBundle;
                                    LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData);
                                }

                                loadedPrefab.AddComponent<SpaceObj_Life_Qi>().Init(spaceObjID, objectType, false);

                                // Every type except PhotoBooth is passed to
                                // ToolMgr.AddEnclosingBoxCollider.
                                if (objectType != ObjectType.PhotoBooth)
                                {
                                    ToolMgr.Ins.AddEnclosingBoxCollider(loadedPrefab);
                                }

                                // The scene gets a clone while the prefab itself stays in the
                                // pool. fileDataList is copied onto the clone's ObjectCtrl
                                // explicitly, and the clone is then activated.
                                addObj = Instantiate(loadedPrefab);
                                addObj.GetComponent<ObjectCtrl>().fileDataList = objectCtrl.fileDataList;
                                addObj.SetActive(true);
                            }
                        }
                        else
                        {
                            // A model type without a valid cache falls back to the built-in asset
                            // named spaceObjName. It is placed right away under spaceObjsRootObj,
                            // using the same steps as the shared placement block at the end of the
                            // loop.
                            if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                            {
                                if (assetObjsDict.ContainsKey(spaceObjName))
                                {
                                    if (assetObjsDict[spaceObjName] != null)
                                    {
                                        addObj = Instantiate((assetObjsDict[spaceObjName] as GameObject));
                                        addObj.name = assetObjsDict[spaceObjName].name;
                                    }
                                }
                                else
                                {
                                    handle = YooAssets.LoadAssetAsync<GameObject>(spaceObjName);
                                    yield return handle;
                                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjName))
                                    {
                                        MS.AssetMgr.Ins.assetObjsDict.Add(spaceObjName, handle.AssetObject);
                                    }

                                    addObj = Instantiate(handle.AssetObject as GameObject);
                                    addObj.name = handle.AssetObject.name;
                                    handle = null;
                                }

                                addObj.AddComponent<ModelViewTrigger>();
                                addObj.AddComponent<SpaceObjectItem>().Init(st.spaceId, st.newSpaceData.userId.ToString());
                                GameObject spaceObjsRootObj = st.spaceObjsRootObj;

                                addObj.transform.parent = spaceObjsRootObj.transform;
                                addObj.transform.localPosition = new Vector3(_spaceObjData.posData.posX, _spaceObjData.posData.posY, _spaceObjData.posData.posZ);
                                addObj.transform.localEulerAngles = new Vector3(_spaceObjData.rotaData.rotaX, _spaceObjData.rotaData.rotaY, _spaceObjData.rotaData.rotaZ);
                                addObj.transform.localScale = Vector3.one * _spaceObjData.scale;
                                ToolMgr.Ins.ChangeLayer(addObj, 17);

                                if (objectType == ObjectType.ZoomVideoMeeting)
                                {
                                    addObj.transform.localScale = addObj.transform.localScale / 100;
                                }

                                if (objectType != ObjectType.AssetBundle)
                                {
                                    Collider[] cols = addObj.GetComponents<Collider>();
                                    if (cols.Length > 0)
                                    {
                                        for (int j = 0; j < cols.Length; j++)
                                        {
                                            Bounds bounds = cols[j].bounds;

                                            // Only colliders smaller than 20 units on every world
                                            // axis are made solid. For example, bounds of 3×2×1
                                            // become solid, while 25×1×1 keep the prefab's trigger
                                            // setting.
                                            if (Math.Abs(bounds.size.x) < 20 && Math.Abs(bounds.size.y) < 20 && Math.Abs(bounds.size.z) < 20)
                                            {
                                                cols[j].isTrigger = false;
                                            }
                                        }
                                    }

                                    ObjectCtrl objCtrl = addObj.GetComponent<ObjectCtrl>();
                                    var newSpaceData = st.newSpaceData;
                                    objCtrl.SetSpaceObjInfo(newSpaceData.spaceId, _spaceObjData.spaceObjID, "", _spaceObjData.spaceObjName, _spaceObjData.describe, _spaceObjData.url, _spaceObjData.seo, objectType);
                                }

                                // Each sit point gets its Collider enabled and moves to layer 21.
                                SitPointCtrl[] sits = addObj.GetComponentsInChildren<SitPointCtrl>(); ;
                                if (sits.Length > 0)
                                {
                                    for (int j = 0; j < sits.Length; j++)
                                    {
                                        sits[j].GetComponent<Collider>().enabled = true;
                                        sits[j].gameObject.layer = 21;
                                    }
                                }
                            }

                            //添加零件
                            if (objectType == ObjectType.AssetBundle && modelFilePathValid)
                            {
                                if (File.Exists(modelFilePath))
                                {
                                    Debugger.Log("本模型已在本地拥有缓存文件，但是不完整，错误文件！");
                                    File.Delete(modelFilePath);
                                }

                                string url = "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + spaceObjID + "&thumbnail=" + false;

                                #region 开始下载文件
                                downloading = true;
                                dowloadResult = false;

                                // Each download uses a new GameObject named "downloader" carrying
                                // HttpDownloadBigFile, and the coroutine waits until the end of
                                // the frame before starting it.
                                downloader = new GameObject("downloader").AddComponent<HttpDownloadBigFile>();

                                yield return new WaitForEndOfFrame();

                                // The completion callback stops the wait, and success here means
                                // only that the target file now exists afterwards. Its size is
                                // compared with fileSize by the cache check on a later build. The
                                // progress callback ignores the percentage.
                                downloader.StartDownloadFileFromServer(spaceObjSize, new HttpDownloadBigFileParam(url, modelFilePath), () =>
                                {
                                    downloading = false;
                                    dowloadResult = File.Exists(modelFilePath);
                                },
                                (percent) =>
                                {

                                }, null);
                                #endregion

                                WaitForEndOfFrame frame = new WaitForEndOfFrame();

                                // Polls once per frame until the completion callback clears
                                // downloading.
                                while (downloading)
                                {
                                    yield return frame;
                                }
                                // After a successful download, the file is loaded, pooled and
                                // cloned with the same steps as the cache-hit path above.
                                if (dowloadResult)
                                {
                                    if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                                    {
                                        bool LoadingModel = true;
                                        bool LoadModelFromDiskResult = false;

                                        AssetLoaderContext context = AssetLoader.LoadModelFromFile(modelFilePath, (assetLoaderContext) =>
                                        {
                                            assetLoaderContext.RootGameObject.transform.position = new Vector3(0, 1000, 0);
                                            assetLoaderContext.RootGameObject.transform.localScale = Vector3.zero;
                                        }, (assetLoaderContext) =>
                                        {
                                            LoadModelFromDiskResult = true;
                                            LoadingModel = false;
                                        }, null, (error) =>
                                        {
                                            LoadingModel = false;
                                        }, null, opt, null, false, null, false);

                                        while (LoadingModel)
                                        {
                                            yield return frame;
                                        }

                                        if (LoadModelFromDiskResult)
                                        {
                                            loadedPrefab = context.RootGameObject;
                                        }

                                        context = null;
                                    }
                                    else if (objectType == ObjectType.AssetBundle)
                                    {
                                        string lastPath = Path.GetFileNameWithoutExtension(modelFilePath).Split('_').Last();

                                        if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(spaceObjFileName))
                                        {
                                            AssetBundleCreateRequest abCreateReq = AssetBundle.LoadFromFileAsync(modelFilePath);

                                            yield return abCreateReq.ToUniTask();

                                            AssetBundle loadedBundle = abCreateReq.assetBundle;
                                            if (loadedBundle != null)
                                            {
                                                Debugger.Log("获取ab包成功");
                                                AssetBundleRequest assetBundlesReq = loadedBundle.LoadAssetAsync<GameObject>(lastPath);
                                                yield return assetBundlesReq.ToUniTask();

                                                var remoteAssetBundlesPrefab = assetBundlesReq.asset as GameObject;
                                                if (remoteAssetBundlesPrefab != null)
                                                {
                                                    MS.GameMgr.Ins.assetBundlesDict.Add(spaceObjFileName, loadedBundle);
                                                    Debugger.Log("从ab包生成游戏物体成功");
                                                    loadedPrefab = remoteAssetBundlesPrefab;
                                                    assetBundle = loadedBundle;
                                                }
                                                assetBundlesReq = null;
                                            }
                                            abCreateReq = null;
                                        }
                                        else
                                        {
                                            AssetBundle loadedBundle = MS.GameMgr.Ins.assetBundlesDict[spaceObjFileName];
                                            if (loadedBundle != null)
                                            {
                                                Debugger.Log("获取ab包成功");
                                                AssetBundleRequest assetBundlesReq = loadedBundle.LoadAssetAsync<GameObject>(lastPath);
                                                yield return assetBundlesReq.ToUniTask();

                                                var remoteAssetBundlesPrefab = assetBundlesReq.asset as GameObject;
                                                if (remoteAssetBundlesPrefab != null)
                                                {
                                                    Debugger.Log("从ab包生成游戏物体成功");
                                                    loadedPrefab = remoteAssetBundlesPrefab;
                                                    assetBundle = loadedBundle;
                                                }
                                                assetBundlesReq = null;
                                            }
                                        }

                                        lastPath = null;
                                    }


                                    if (loadedPrefab != null)
                                    {
                                        loadedPrefab.name = spaceObjName;

                                        ObjectCtrl objectCtrl = loadedPrefab.AddComponent<ObjectCtrl>();

                                        if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                                        {
                                            loadedPrefab.SetActive(false);
                                            loadedPrefab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                                            loadedPrefab.transform.localPosition = Vector3.zero;
                                            loadedPrefab.transform.localScale = Vector3.one;
                                            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                                            model3DPrefabData.id = spaceObjID;
                                            model3DPrefabData.size = spaceObjSize;
                                            model3DPrefabData.creationTime = DateTime.Now;
                                            model3DPrefabData.prefab = loadedPrefab;
                                            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                                        }
                                        else if (objectType == ObjectType.AssetBundle)
                                        {
                                            List<FileData> fileDataList = new List<FileData>();

                                            foreach (SpaceObjData _sData in templateData.spaceObjDataList_AB[i])
                                            {
                                                FileData fileData = new FileData();
                                                fileData.id = _sData.fileID;
                                                fileData.name = _sData.spaceObjName;
                                                fileData.fileName = _sData.fileName;
                                                fileData.fileSize = _sData.fileSize;
                                                switch (_sData.objectType)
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
                                                    case "AssetBundle":
                                                        fileData.fileType = FileType.AssetBundle.ToString();
                                                        break;
                                                }

                                                fileData.description = _sData.describe;

                                                fileDataList.Add(fileData);

                                            }
                                            objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", spaceObjID, spaceObjName, spaceObjFileName, spaceObjSize, spaceObjText, spaceObjUrl, spaceObjSeo, objectType);

                                            AssetBundlePrefabData assetBundlePrefabData = new AssetBundlePrefabData();
                                            assetBundlePrefabData.id = spaceObjID;
                                            assetBundlePrefabData.size = spaceObjSize;
                                            assetBundlePrefabData.creationTime = DateTime.Now;
                                            assetBundlePrefabData.prefab = loadedPrefab;
                                            assetBundlePrefabData.AB = assetBundle;
                                            LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData);
                                        }

                                        loadedPrefab.AddComponent<SpaceObj_Life_Qi>().Init(spaceObjID, objectType, false);

                                        if (objectType != ObjectType.PhotoBooth)
                                        {
                                            ToolMgr.Ins.AddEnclosingBoxCollider(loadedPrefab);
                                        }

                                        addObj = Instantiate(loadedPrefab);
                                        addObj.GetComponent<ObjectCtrl>().fileDataList = objectCtrl.fileDataList;
                                        addObj.SetActive(true);
                                    }

                                }

                                downloader = null;
                            }
                        }

                    }
                }

                // The shared placement runs only when the spaceObj member is non-null and some
                // instance was created. Built-in, pooled, cached and downloaded objects all reach
                // the scene through this block.
                if (spaceObj != null)
                {
                    if (addObj != null)
                    {
                        if (addObj.GetComponent<ExposeToEditor>() != null)
                        {
                            Destroy(addObj.GetComponent<ExposeToEditor>());
                        }
                        // If the space is gone, the instance is destroyed and the entry skipped
                        // after one frame.
                        if (space == null)
                        {
                            Destroy(addObj);
                            yield return null;
                            continue;
                        }
                        addObj.AddComponent<ModelViewTrigger>();

                        // SpaceObjectItem is initialised with the space id and the template
                        // owner's user id as a string.
                        addObj.AddComponent<SpaceObjectItem>().Init(st.spaceId, st.newSpaceData.userId.ToString());

                        GameObject spaceObjsRootObj = st.spaceObjsRootObj;

                        // The parent is set before the local pose, the scale is the saved value,
                        // and ToolMgr.ChangeLayer puts the object on layer 17.
                        addObj.transform.parent = spaceObjsRootObj.transform;
                        addObj.transform.localPosition = new Vector3(_spaceObjData.posData.posX, _spaceObjData.posData.posY, _spaceObjData.posData.posZ);
                        addObj.transform.localEulerAngles = new Vector3(_spaceObjData.rotaData.rotaX, _spaceObjData.rotaData.rotaY, _spaceObjData.rotaData.rotaZ);
                        addObj.transform.localScale = Vector3.one * _spaceObjData.scale;
                        ToolMgr.Ins.ChangeLayer(addObj, 17);

                        // Zoom meeting objects are scaled down a hundredfold, so a saved scale of
                        // 1 becomes 0.01.
                        if (objectType == ObjectType.ZoomVideoMeeting)
                        {
                            addObj.transform.localScale = addObj.transform.localScale / 100;
                        }

                        // AssetBundle objects keep the info stored by SetSpaceObjInfo_Qi. Other
                        // types get their small colliders made solid and receive SetSpaceObjInfo
                        // with an empty third argument.
                        if (objectType != ObjectType.AssetBundle)
                        {
                            Collider[] cols = addObj.GetComponents<Collider>();
                            if (cols.Length > 0)
                            {
                                for (int j = 0; j < cols.Length; j++)
                                {
                                    Bounds bounds = cols[j].bounds;

                                    if (Math.Abs(bounds.size.x) < 20 && Math.Abs(bounds.size.y) < 20 && Math.Abs(bounds.size.z) < 20)
                                    {
                                        cols[j].isTrigger = false;
                                    }
                                }
                            }

                            ObjectCtrl objCtrl = addObj.GetComponent<ObjectCtrl>();
                            var newSpaceData = st.newSpaceData;
                            objCtrl.SetSpaceObjInfo(newSpaceData.spaceId, _spaceObjData.spaceObjID, "", _spaceObjData.spaceObjName, _spaceObjData.describe, _spaceObjData.url, _spaceObjData.seo, objectType);
                        }

                        SitPointCtrl[] sits = addObj.GetComponentsInChildren<SitPointCtrl>(); ;
                        if (sits.Length > 0)
                        {
                            for (int j = 0; j < sits.Length; j++)
                            {
                                sits[j].GetComponent<Collider>().enabled = true;
                                sits[j].gameObject.layer = 21;
                            }
                        }
                    }
                }


            }
        }
        #endregion


        #region 3D库物品
        // Each 3D library entry first places a generic 3DLibraryPrefab named after spaceObjName
        // under spaceObjsRootObj. It then downloads the model file by fileID and passes it to
        // TriLib from memory.
        if (threeDLibraryDatasList.Count > 0)
        {
            SpaceTemplate st = space.GetComponent<SpaceTemplate>();

            for (int i = 0; i < threeDLibraryDatasList.Count; i++)
            {
                if (threeDLibraryDatasTempList.Contains(threeDLibraryDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!threeDLibraryDatasTempList.Contains(threeDLibraryDatasList[i]))
                    {
                        threeDLibraryDatasTempList.Add(threeDLibraryDatasList[i]);
                    }
                }

                #region
                string prefabName = "3DLibraryPrefab";
                GameObject addObj = null;

                if (assetObjsDict.ContainsKey(prefabName))
                {
                    try
                    {
                        addObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                    }
                    catch
                    {
                    }

                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }

                    addObj = Instantiate(handle.AssetObject as GameObject);
                    handle = null;
                }

                addObj.name = threeDLibraryDatasList[i].spaceObjName;


                // Hides the GameObject of the first SpriteRenderer found in the instance's
                // hierarchy.
                SpriteRenderer spRen = addObj.GetComponentInChildren<SpriteRenderer>();
                if (spRen != null)
                {
                    spRen.gameObject.SetActive(false);
                }



                // Removes every ExposeToEditor component anywhere in the instance's hierarchy, not
                // only on its root.
                ExposeToEditor[] temp_exts = addObj.GetComponentsInChildren<ExposeToEditor>();
                if (temp_exts.Length > 0)
                {
                    for (int j = 0; j < temp_exts.Length; j++)
                    {
                        Destroy(temp_exts[j]);
                    }
                }


                // When the space is gone, the placeholder is destroyed, but this section has no
                // continue, so the download and model load below still run for the entry.
                if(space == null)
                {
                    Destroy(addObj);
                    yield return null;
                }
                else
                {
                    GameObject spaceObjsRootObj = st.spaceObjsRootObj;

                    addObj.transform.parent = spaceObjsRootObj.transform;
                    addObj.layer = 17;

                    addObj.transform.localPosition = new Vector3(threeDLibraryDatasList[i].posData.posX, threeDLibraryDatasList[i].posData.posY, threeDLibraryDatasList[i].posData.posZ);
                    addObj.transform.localEulerAngles = new Vector3(threeDLibraryDatasList[i].rotaData.rotaX, threeDLibraryDatasList[i].rotaData.rotaY, threeDLibraryDatasList[i].rotaData.rotaZ);
                    Debugger.Log("spaceAIRoleDatasList[i].scale=============" + threeDLibraryDatasList[i].scale);
                    addObj.transform.localScale = Vector3.one * threeDLibraryDatasList[i].scale;

                    ObjectCtrl objCtrl = addObj.GetComponent<ObjectCtrl>();
                    if (objCtrl != null)
                    {
                        objCtrl.describe = threeDLibraryDatasList[i].describe;
                        objCtrl.spaceObjName = threeDLibraryDatasList[i].spaceObjName;
                    }

                    // Library items make all root colliders triggers, unlike pictures and lights,
                    // which make theirs solid.
                    Collider[] temp_cs = addObj.GetComponents<Collider>();
                    if (temp_cs.Length > 0)
                    {
                        for (int j = 0; j < temp_cs.Length; j++)
                        {
                            temp_cs[j].isTrigger = true;
                        }
                    }

                    SitPointCtrl[] sits = addObj.GetComponentsInChildren<SitPointCtrl>(); ;
                    if (sits.Length > 0)
                    {
                        for (int j = 0; j < sits.Length; j++)
                        {
                            sits[j].GetComponent<Collider>().enabled = true;
                            sits[j].gameObject.layer = 21;
                        }
                    }
                }
                #endregion

                string aiSpaceObjURL = "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + threeDLibraryDatasList[i].fileID + "&thumbnail=" + false;
                using (UnityWebRequest www = UnityWebRequest.Get(aiSpaceObjURL))
                {
                    www.certificateHandler = new WebRequestCertHandle();
                    www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    // This request carries the auth header but, unlike the others, sets no content
                    // type and leaves the 100-continue setting at its default.
                    www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    yield return www.SendWebRequest();
                    try
                    {
                        if (www.result == UnityWebRequest.Result.Success)
                        {
                            // The downloaded bytes are wrapped in a MemoryStream so TriLib can
                            // read the model without a file on disk.
                            MemoryStream ms = new MemoryStream(www.downloadHandler.data); //直接设置加载流

                            string exten = "";

                            // The extension tells TriLib the model format. With no fileName it
                            // defaults to fbx. Otherwise it is the text after the last dot, so
                            // chair.v2.glb gives glb, and a name without a dot leaves it empty.
                            if (string.IsNullOrEmpty(threeDLibraryDatasList[i].fileName))
                            {
                                exten = "fbx";
                            }
                            else
                            {
                                string[] modelExtens = threeDLibraryDatasList[i].fileName.Split('.');
                                if (modelExtens.Length > 1)
                                {
                                    exten = modelExtens[modelExtens.Length - 1];
                                }
                            }

                            int loadIndex = 0;

                            var opt = ToolMgr.Ins.GetAssetLoaderOptions();

                            // TriLib receives the stream, the file name and the extension. Load
                            // errors are logged by the error callback, and this coroutine moves on
                            // without waiting for the load to finish.
                            AssetLoader.LoadModelFromStream(ms, threeDLibraryDatasList[i].fileName, exten, delegate (AssetLoaderContext obj)
                            {
                                //加载成功回调
                            }, null, delegate (AssetLoaderContext obj, float progress)
                            {

                            }, delegate (IContextualizedError obj)
                            {
                                Debugger.LogError($"OnError   An error occurred while loading your Model: {obj.GetInnerException()}");
                            }, null, opt, null, false, null, false);
                        }
                        else
                        {
                            Debugger.Log(www.error);//显示错误信息   
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.LogException(ex);
                    }
                }
            }
        }
        #endregion


        #region 光
        // Lights use the prefab named by spaceLightName, placed under spaceLightRootObj on layer
        // 17, with the saved light settings applied through ObjectCtrl.spaceLight.
        if (spaceLightDatasList.Count > 0)
        {
            SpaceTemplate st = space.GetComponent<SpaceTemplate>();

            for (int i = 0; i < spaceLightDatasList.Count; i++)
            {
                if (spaceLightDatasTempList.Contains(spaceLightDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!spaceLightDatasTempList.Contains(spaceLightDatasList[i]))
                    {
                        spaceLightDatasTempList.Add(spaceLightDatasList[i]);
                    }
                }

                #region
                string prefabName = spaceLightDatasList[i].spaceLightName;

                GameObject addObj = null;

                if (assetObjsDict.ContainsKey(prefabName))
                {
                    addObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                    addObj.name = assetObjsDict[prefabName].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }

                    addObj = Instantiate(handle.AssetObject as GameObject);
                    addObj.name = handle.AssetObject.name;
                    handle = null;
                }

                if (addObj.GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(addObj.GetComponent<ExposeToEditor>());
                }

                if(space == null)
                {
                    Destroy(addObj);
                    yield return null;
                    continue;
                }

                GameObject spaceLightRootObj = st.spaceLightRootObj;

                addObj.transform.parent = spaceLightRootObj.transform;
                addObj.transform.localPosition = new Vector3(spaceLightDatasList[i].posData.posX, spaceLightDatasList[i].posData.posY, spaceLightDatasList[i].posData.posZ);
                addObj.transform.localEulerAngles = new Vector3(spaceLightDatasList[i].rotaData.rotaX, spaceLightDatasList[i].rotaData.rotaY, spaceLightDatasList[i].rotaData.rotaZ);
                addObj.transform.localScale = Vector3.one * spaceLightDatasList[i].scale;
                addObj.layer = 17;

                ObjectCtrl objCtrl = addObj.GetComponent<ObjectCtrl>();
                var newSpaceData = st.newSpaceData;
                objCtrl.spaceId = st.spaceId;
                objCtrl.spaceObjName = spaceLightDatasList[i].spaceLightName;
                // When the prefab exposes a Light, its range, intensity and colour are always set,
                // while spotAngle is applied only to spot lights.
                Light spaceLight = objCtrl.spaceLight;
                if (spaceLight != null)
                {
                    spaceLight.range = spaceLightDatasList[i].lightRange;
                    if (spaceLight.type == LightType.Spot)
                    {
                        spaceLight.spotAngle = spaceLightDatasList[i].spotAngle;
                    }
                    spaceLight.intensity = spaceLightDatasList[i].intensity;
                    // lightColorHtml is stored without '#', so FF8800 is parsed as #FF8800. The
                    // TryParse result is not checked before the colour is assigned.
                    ColorUtility.TryParseHtmlString("#" + spaceLightDatasList[i].lightColorHtml, out Color color);
                    spaceLight.color = color;
                }

                // Light colliders are made solid.
                Collider[] cols = addObj.GetComponents<Collider>();
                if (cols.Length > 0)
                {
                    for (int j = 0; j < cols.Length; j++)
                    {
                        cols[j].isTrigger = false;
                    }
                }
                #endregion
            }
        }
        #endregion


        #region 自定义图片
        // Custom images are shown as sprites under customImgRootObj. imgTex starts as a blank
        // 100×100 texture and is declared once for the loop, and Sprite.Create always builds from
        // it.
        if (customImgDatasList.Count > 0)
        {
            Texture2D imgTex = new Texture2D(100, 100); ;

            for (int i = 0; i < customImgDatasList.Count; i++)                                        //遍历图片
            {
                if (customImgDatasTempList.Contains(customImgDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!customImgDatasTempList.Contains(customImgDatasList[i]))
                    {
                        customImgDatasTempList.Add(customImgDatasList[i]);
                    }
                }

                ObjectType objectType = customImgDatasList[i].objectType;

                if (objectType == ObjectType.CustomImg)
                {

                    // An empty customImgID means a built-in sprite matched by customImgName.
                    // Otherwise the same Picture_<user>_<id>.png cache and download as pictures
                    // are used.
                    if (string.IsNullOrEmpty(customImgDatasList[i].customImgID))
                    {
                        for (int j = 0; j < pictSpritesList.Count; j++)
                        {
                            if (customImgDatasList[i].customImgName == pictSpritesList[j].name)
                            {
                                imgTex = pictSpritesList[j].texture;
                                break;
                            }
                        }
                    }
                    else
                    {
                        string imgFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                        if (!Directory.Exists(imgFolderPath))//判断是否存在文件夹，不存在则创建
                        {
                            Directory.CreateDirectory(imgFolderPath);
                        }

                        string fullPath = imgFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + customImgDatasList[i].customImgID + ".png";

                        if (IsPathInFolder(imgFolderPath, fullPath) && File.Exists(fullPath))                        //图片已存在
                        {
                            byte[] pngBytes = File.ReadAllBytes(fullPath);
                            Texture2D imgTex2d = new Texture2D(100, 100);
                            imgTex2d.LoadImage(pngBytes);
                            imgTex = imgTex2d;
                        }
                        else
                        {
                            using (UnityWebRequest www = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + customImgDatasList[i].customImgID + "&thumbnail=" + false))
                            {
                                www.certificateHandler = new WebRequestCertHandle();
                                www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                www.SetRequestHeader("Access-Control-Max-Age", "3600");
                                www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                www.SetRequestHeader("content-type", "application/json");
                                www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                www.useHttpContinue = false;

                                yield return www.SendWebRequest();

                                try
                                {
                                    if (www.result == UnityWebRequest.Result.Success)
                                    {

                                        //创建Texture  
                                        byte[] result = www.downloadHandler.data;
                                        Texture2D imgTex2d = new Texture2D(100, 100);
                                        imgTex2d.LoadImage(result);
                                        imgTex = imgTex2d;

                                        string path = imgFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + customImgDatasList[i].customImgID + ".png";

                                        // Saves the downloaded image as PNG only inside the folder
                                        // and only when no file exists yet.
                                        if (IsPathInFolder(imgFolderPath, path) && !File.Exists(path))//图片不存在
                                        {
                                            File.WriteAllBytes(path, imgTex2d.EncodeToPNG());  //保存图片
                                        }

                                    }
                                    else
                                    {
                                        Debugger.Log(www.error);//显示错误信息  
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Debugger.LogException(ex);
                                }
                            }
                        }
                    }
                }

                string prefabName = "CustomImgPrefab";
                GameObject picObj = null;
                if (assetObjsDict.ContainsKey(prefabName))
                {
                    picObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                    picObj.name = assetObjsDict[prefabName].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }
                    picObj = Instantiate((handle.AssetObject as GameObject));
                    picObj.name = handle.AssetObject.name;
                    handle = null;
                }

                if (picObj.GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(picObj.GetComponent<ExposeToEditor>());
                }
                if (space == null)
                {
                    Destroy(picObj);
                    yield return null;
                    continue;
                }

                SpaceTemplate st = space.GetComponent<SpaceTemplate>();
                GameObject customImgRootObj = st.customImgRootObj;

                picObj.transform.parent = customImgRootObj.transform;

                // The sprite covers the whole texture with its pivot at the centre.
                Sprite spr = Sprite.Create(imgTex, new Rect(0, 0, (int)imgTex.width, (int)imgTex.height), new Vector2(0.5f, 0.5f));


                GameObject picChild = picObj.transform.GetChild(0).gameObject;
                SpriteRenderer sr = picChild.GetComponent<SpriteRenderer>();

                sr.sprite = spr;
                // The sprite's bounds give its unscaled size, which is then fitted so its longer
                // side is 2 units. For example, 4×2 gives newSizeX 2, controllerX 0.5 and newSizeY
                // 1.
                var colliderSize = sr.bounds.size;
                float objX = colliderSize.x;
                float objY = colliderSize.y;

                float newSizeX = 0;
                float newSizeY = 0;
                float controllerX = 0;
                float controllerZ = 0;
                if (objX >= objY)                        //宽 > 高
                {
                    newSizeX = 2f;
                    controllerX = (float)newSizeX / objX;
                    newSizeY = (float)(objY * newSizeX / objX);
                }
                // For a square sprite both branches run and give the same answer. For example, 3×3
                // gives newSizeY 2, controllerX 2/3 and newSizeX 2.
                if (objY >= objX)
                {
                    newSizeY = 2f;
                    controllerX = (float)newSizeY / objY;
                    newSizeX = (float)(objX * newSizeY / objY);
                }


                // The child is scaled by the fit factor and raised by half its fitted height, so
                // the image's bottom edge sits at the object's pivot. For example, height 1 gives
                // a lift of 0.5.
                picChild.transform.localScale = Vector3.one * controllerX;

                picChild.transform.localPosition = Vector3.up * (float)newSizeY / 2;

                controllerZ = 0.01f;
                // The root BoxCollider matches the fitted image, 0.01 deep, with its centre raised
                // by the same half height. For example, a 4×2 sprite gives a size of (2, 1, 0.01)
                // and a centre of (0, 0.5, 0).
                picObj.GetComponent<BoxCollider>().size = new Vector3(newSizeX, newSizeY, controllerZ);
                picObj.GetComponent<BoxCollider>().center = Vector3.up * (float)newSizeY / 2;

                Debugger.Log("SetSpaceObjInfo productPrice==============");
                picObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(space.GetComponent<SpaceTemplate>().newSpaceData.spaceId, customImgDatasList[i].customImgID, customImgDatasList[i].customImgName, customImgDatasList[i].describe, customImgDatasList[i].url, customImgDatasList[i].seo, objectType, customImgDatasList[i].productPrice);

                // The saved pose is applied last. The 2-unit fit is in local space, so a saved
                // scale of 1.5 makes the longest side 3 units.
                picObj.transform.localPosition = new Vector3(customImgDatasList[i].posData.posX, customImgDatasList[i].posData.posY, customImgDatasList[i].posData.posZ);
                picObj.transform.localEulerAngles = new Vector3(customImgDatasList[i].rotaData.rotaX, customImgDatasList[i].rotaData.rotaY, customImgDatasList[i].rotaData.rotaZ);
                picObj.transform.localScale = Vector3.one * customImgDatasList[i].scale;
            }
        }

        #endregion



        #region AI角色生成
        // AI roles use the prefab named spaceObjName, placed under AIManagerRootObj with the saved
        // pose and scale, all root colliders set as triggers and sit points set up as for other
        // objects.
        if (aIRoleObjDatasList.Count > 0)
        {
            SpaceTemplate st = space.GetComponent<SpaceTemplate>();

            for (int i = 0; i < aIRoleObjDatasList.Count; i++)
            {
                if (aIRoleObjDatasTempList.Contains(aIRoleObjDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!aIRoleObjDatasTempList.Contains(aIRoleObjDatasList[i]))
                    {
                        aIRoleObjDatasTempList.Add(aIRoleObjDatasList[i]);
                    }
                }

                #region
                string prefabName = aIRoleObjDatasList[i].spaceObjName;

                GameObject addObj = null;

                if (assetObjsDict.ContainsKey(prefabName))
                {
                    try
                    {
                        // A failed Instantiate is caught silently here, which leaves addObj null.
                        addObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                        addObj.name = assetObjsDict[prefabName].name;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }

                    addObj = Instantiate(handle.AssetObject as GameObject);
                    addObj.name = handle.AssetObject.name;
                    handle = null;
                }

                ExposeToEditor[] temp_exts = addObj.GetComponentsInChildren<ExposeToEditor>();
                if (temp_exts.Length > 0)
                {
                    for (int j = 0; j < temp_exts.Length; j++)
                    {
                        Destroy(temp_exts[j]);
                    }
                }

                if(space == null)
                {
                    Destroy(addObj);
                    yield return null;
                    continue;
                }
                GameObject spaceAIManagerRootObj = st.AIManagerRootObj;

                addObj.transform.parent = spaceAIManagerRootObj.transform;
                addObj.transform.localPosition = Vector3.zero;
                addObj.transform.localEulerAngles = Vector3.zero;
                addObj.transform.localScale = Vector3.one;
                addObj.layer = 17;

                addObj.transform.localPosition = new Vector3(aIRoleObjDatasList[i].posData.posX, aIRoleObjDatasList[i].posData.posY, aIRoleObjDatasList[i].posData.posZ);
                addObj.transform.localEulerAngles = new Vector3(aIRoleObjDatasList[i].rotaData.rotaX, aIRoleObjDatasList[i].rotaData.rotaY, aIRoleObjDatasList[i].rotaData.rotaZ);
                Debugger.Log("spaceAIRoleDatasList[i].scale=============" + aIRoleObjDatasList[i].scale);
                addObj.transform.localScale = Vector3.one * aIRoleObjDatasList[i].scale;

                ObjectCtrl objCtrl = addObj.GetComponent<ObjectCtrl>();
                if (objCtrl != null)
                {
                    // On AI roles, ObjectCtrl.describe holds the agent name rather than a
                    // description.
                    objCtrl.describe = aIRoleObjDatasList[i].aiAgentName;
                    objCtrl.spaceObjName = aIRoleObjDatasList[i].spaceObjName;
                }

                Collider[] cols = addObj.GetComponents<Collider>();
                if (cols.Length > 0)
                {
                    for (int j = 0; j < cols.Length; j++)
                    {
                        cols[j].isTrigger = true;
                    }
                }

                SitPointCtrl[] sits = addObj.GetComponentsInChildren<SitPointCtrl>(); ;
                if (sits.Length > 0)
                {
                    for (int j = 0; j < sits.Length; j++)
                    {
                        sits[j].GetComponent<Collider>().enabled = true;
                        sits[j].gameObject.layer = 21;
                    }
                }
                #endregion
            }
        }

        #endregion



        #region 文本生成
        // Texts use TextPrefab under drawBoardsRootObj at half the saved scale on layer 18, then
        // fill in either a Modular3DText or a TextMeshPro child according to textType.
        if (textDatasList.Count > 0)
        {
            SpaceTemplate st = space.GetComponent<SpaceTemplate>();

            for (int i = 0; i < textDatasList.Count; i++)                                        //遍历文本
            {
                if (textDatasTempList.Contains(textDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!textDatasTempList.Contains(textDatasList[i]))
                    {
                        textDatasTempList.Add(textDatasList[i]);
                    }
                }

                string prefabName = "TextPrefab";
                GameObject addObj = null;
                if (assetObjsDict.ContainsKey(prefabName))
                {
                    addObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                    addObj.name = assetObjsDict[prefabName].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }

                    addObj = Instantiate(handle.AssetObject as GameObject);
                    addObj.name = handle.AssetObject.name;
                    handle = null;
                }

                if (addObj.GetComponent<Collider>() != null)
                {
                    addObj.GetComponent<Collider>().enabled = true;
                }

                if (addObj.GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(addObj.GetComponent<ExposeToEditor>());
                }

                if(space == null)
                {
                    Destroy(addObj);
                    yield return null;
                    continue;
                }

                GameObject drawBoardsRootObj = st.drawBoardsRootObj;

                addObj.transform.parent = drawBoardsRootObj.transform;


                addObj.transform.localPosition = new Vector3(textDatasList[i].posData.posX, textDatasList[i].posData.posY, textDatasList[i].posData.posZ);
                addObj.transform.localEulerAngles = new Vector3(textDatasList[i].rotaData.rotaX, textDatasList[i].rotaData.rotaY, textDatasList[i].rotaData.rotaZ);
                addObj.transform.localScale = Vector3.one * textDatasList[i].scale / 2;
                addObj.layer = 18;

                ObjectCtrl objCtrl = addObj.GetComponent<ObjectCtrl>();

                // textType selects the renderer: an empty value or "3DText" fills Modular3DText,
                // and "TextMeshPro" fills the TextMeshPro child. Any other value sets no text at
                // all.
                objCtrl.textType = textDatasList[i].textType;
                objCtrl.TMPWidth = textDatasList[i].TMPWidth;
                objCtrl.TMPHeight = textDatasList[i].TMPHeight;

                objCtrl.drawBoardIndex = textDatasList[i].drawBoardIndex;
                // Shows the drawing board this text belongs to, as is done for artworks.
                st.ShowDrawingBoardObjByIndex(textDatasList[i].drawBoardIndex);

                if (string.IsNullOrEmpty(objCtrl.textType) || objCtrl.textType == "3DText")
                {
                    addObj.GetComponentInChildren<Modular3DText>().Text = textDatasList[i].textContent;
                }
                if (objCtrl.textType == "TextMeshPro")
                {
                    addObj.name = "MediaObj-Text";
                    if (addObj.GetComponent<BoxCollider>() != null)
                    {
                        BoxCollider box = addObj.GetComponent<BoxCollider>();
                        // For TextMeshPro texts the root BoxCollider is set to 0.5×1×1, centred
                        // 0.1 along x.
                        box.center = new Vector3(0.1f, 0, 0);
                        box.size = new Vector3(0.5f, 1, 1);
                    }

                    // The rect size is divided by the object's x scale so the world size equals
                    // the saved TMPWidth and TMPHeight. For example, a saved scale of 1 gives a
                    // local scale of 0.5, so a TMPWidth of 4 sets the rect width to 8.
                    var viewLocalScaleWidth = (float)objCtrl.TMPWidth / addObj.transform.localScale.x;
                    var viewLocalScaleHeight = (float)objCtrl.TMPHeight / addObj.transform.localScale.x;

                    TextMeshPro tmp = addObj.GetComponentInChildren<TextMeshPro>();

                    tmp.GetComponent<RectTransform>().sizeDelta = new Vector2(viewLocalScaleWidth, viewLocalScaleHeight);

                    tmp.text = textDatasList[i].textContent;

                    // TextMeshPro texts switch off the first Light in the prefab.
                    addObj.GetComponentInChildren<Light>().enabled = false;
                }
                // Texts are registered with ObjectType.Text, with textName as the name and
                // textContent as the description.
                objCtrl.SetSpaceObjInfo(st.spaceId, "", "", textDatasList[i].textName, textDatasList[i].textContent, "", "", ObjectType.Text);

            }
        }

        #endregion

        #region 地板
        // Floors use the prefab named floorName, placed under the grid floor root with the saved
        // pose on layer 17, and then get the material named by mapsName.
        if (floorDatasList.Count > 0)
        {
            SpaceTemplate st = space.GetComponent<SpaceTemplate>();

            for (int i = 0; i < floorDatasList.Count; i++)                                        //遍历场景地板
            {
                if (floorDatasTempList.Contains(floorDatasList[i]))
                {
                    continue;
                }
                else
                {
                    if (!floorDatasTempList.Contains(floorDatasList[i]))
                    {
                        floorDatasTempList.Add(floorDatasList[i]);
                    }
                }

                string prefabName = floorDatasList[i].floorName;

                GameObject addObj = null;

                if (assetObjsDict.ContainsKey(prefabName))
                {
                    addObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                    addObj.name = assetObjsDict[prefabName].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                    }

                    addObj = Instantiate(handle.AssetObject as GameObject);
                    addObj.name = handle.AssetObject.name;
                    handle = null;
                }

                // Only the first Collider found in the floor's hierarchy is re-enabled.
                if (addObj.GetComponentInChildren<Collider>() != null)
                {
                    addObj.GetComponentInChildren<Collider>().enabled = true;
                }



                if(space == null)
                {
                    Destroy(addObj);
                    yield return null;
                    continue;
                }

                // Uses the template's gridFloorRoot if it has one. Otherwise a GridFloorRoot
                // object is created under the template at (-5, 0.015, -5) with no rotation and
                // unit scale.
                GameObject gridFloorRoot = null;
                if (st.gridFloorRoot != null)
                {
                    gridFloorRoot = st.gridFloorRoot.gameObject;
                }
                else
                {
                    gridFloorRoot = new GameObject("GridFloorRoot")
                    {
                        transform = { parent = st.transform, localPosition = new Vector3(-5f, 0.015f, -5f), localEulerAngles = Vector3.zero, localScale = Vector3.one }
                    };
                }

                addObj.transform.parent = gridFloorRoot.transform;
                addObj.transform.localPosition = new Vector3(floorDatasList[i].posData.posX, floorDatasList[i].posData.posY, floorDatasList[i].posData.posZ);
                addObj.transform.localEulerAngles = new Vector3(floorDatasList[i].rotaData.rotaX, floorDatasList[i].rotaData.rotaY, floorDatasList[i].rotaData.rotaZ);
                addObj.transform.localScale = Vector3.one * floorDatasList[i].scale;
                addObj.layer = 17;

                #region 配置地板贴图
                // mapsName may be a path ending in .mat, and only its file stem is used as the
                // asset key. For example, Floors/Wood/Oak.mat gives Oak.
                var _mapsUrl = floorDatasList[i].mapsName;
                var _mapsUrlSplit = _mapsUrl.Split('/');
                if (_mapsUrlSplit.Length > 0)
                {
                    _mapsUrl = _mapsUrlSplit[_mapsUrlSplit.Length - 1];
                }
                if (_mapsUrl.Contains(".mat"))
                {
                    _mapsUrl = _mapsUrl.Replace(".mat", "");
                }

                Material mapsObj = null;

                if (assetObjsDict.ContainsKey(_mapsUrl))
                {
                    mapsObj = (assetObjsDict[_mapsUrl] as Material);
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<Material>(_mapsUrl);
                    yield return handle;
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(_mapsUrl))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(_mapsUrl, handle.AssetObject);
                    }

                    mapsObj = handle.AssetObject as Material;
                    handle = null;
                }
                // The material goes on the first MeshRenderer in the floor's hierarchy. If the
                // asset is not a Material, the cast yields null and that renderer gets a null
                // material.
                addObj.GetComponentInChildren<MeshRenderer>().material = mapsObj;
                #endregion

            }
        }
        #endregion
        Debugger.Log("IECreateSpaceAllObjs eBookDatasList.Count:" + eBookDatasList.Count);

        // E-books split on type. ArtEBook entries go under drawBoardsRootObj at half scale, and
        // every other type goes under picturesRootObj at full scale. Both show a cover image and
        // then download each page listed in url, registering the page paths in BookConstants.
        if (eBookDatasList.Count > 0)
        {
            // texture2D starts as a blank 100×100 texture and is shared by the whole loop. Each
            // successful cover or page load replaces it.
            Texture2D texture2D = new Texture2D(100, 100);

            for (int i = 0; i < eBookDatasList.Count; i++)
            {
                // Duplicates are skipped with a single Contains check before the entry is
                // recorded.
                if (eBookDatasTempList.Contains(eBookDatasList[i]))
                {
                    continue;
                }

                eBookDatasTempList.Add(eBookDatasList[i]);

                string objectType = eBookDatasList[i].objectType;

                if (objectType == EBookType.ArtEBook.ToString())
                {
                    string folderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                    if (!Directory.Exists(folderPath))//判断是否存在文件夹，不存在则创建
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    // The cover is cached as EBook_<user>_<fileID>.png in UploadedPictures, and
                    // fileID is also the page uuid used to download it.
                    string pictPath = folderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasList[i].fileID + ".png";
                    Debugger.Log("<color=red>eBookDatasTempList EBook============:" + pictPath + "++++++++++++++</color>");

                    Debugger.Log("<color=red>eBookDatasTempList postUrl============:https://www.calrinia.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&pageUuid=" + eBookDatasList[i].fileID + "++++++++++++++</color>");

                    if (IsPathInFolder(folderPath, pictPath) && File.Exists(pictPath))//图片已存在
                    {
                        byte[] pngBytes = File.ReadAllBytes(pictPath);
                        Texture2D imgTex2d = new Texture2D(100, 100);
                        imgTex2d.LoadImage(pngBytes);
                        texture2D = imgTex2d;
                    }
                    else
                    {
                        // E-book images come from the e-book download endpoint, keyed by pageUuid
                        // instead of a material id.
                        string postUrl = "https://www.calrinia.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookDatasList[i].fileID;
                        Debugger.Log("<color=red>eBookDatasTempList postUrl============:https://www.calrinia.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&pageUuid=" + eBookDatasList[i].fileID + "++++++++++++++</color>");
                        using (UnityWebRequest www = UnityWebRequest.Get(postUrl))
                        {
                            www.certificateHandler = new WebRequestCertHandle();
                            www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            www.SetRequestHeader("Access-Control-Max-Age", "3600");
                            www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            www.SetRequestHeader("content-type", "application/json");
                            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            www.useHttpContinue = false;

                            yield return www.SendWebRequest();

                            try
                            {
                                if (www.result == UnityWebRequest.Result.Success)
                                {

                                    //创建Texture  
                                    byte[] result = www.downloadHandler.data;
                                    Texture2D imgTex2d = new Texture2D(100, 100);
                                    imgTex2d.LoadImage(result);
                                    texture2D = imgTex2d;

                                    string path = folderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasList[i].fileID + ".png";
                                    Debugger.Log("<color=red>eBookDatasTempList pictFolderPath============:" + folderPath + "++++++++++++++</color>");

                                    if (IsPathInFolder(folderPath, path) && !File.Exists(path))//图片不存在
                                    {
                                        File.WriteAllBytes(path, imgTex2d.EncodeToPNG());  //保存图片
                                    }
                                }
                                else
                                {
                                    Debugger.Log(www.error);//显示错误信息  
                                }
                            }
                            catch (Exception ex)
                            {
                                Debugger.LogException(ex);
                            }
                        }

                    }

                    // Both e-book branches use EBookPrefab with the ArtEBook tag. The
                    // ExposeToEditor component is kept, but CanTransform is switched off.
                    string prefabName = "EBookPrefab";
                    GameObject addObj = null;
                    if (assetObjsDict.ContainsKey(prefabName))
                    {
                        addObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                        addObj.name = assetObjsDict[prefabName].name;
                    }
                    else
                    {
                        var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                        yield return handle;
                        if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                        {
                            MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                        }

                        addObj = Instantiate(handle.AssetObject as GameObject);
                        addObj.name = handle.AssetObject.name;
                        handle = null;
                    }

                    addObj.tag = "ArtEBook";

                    ExposeToEditor rt = addObj.GetComponent<ExposeToEditor>();
                    if (rt != null)
                    {
                        rt.CanTransform = false;
                    }

                    if(space == null)
                    {
                        Destroy(addObj);
                        yield return null;
                    }
                    else
                    {
                        SpaceTemplate st = space.GetComponent<SpaceTemplate>();
                        GameObject drawBoardsRootObj = st.drawBoardsRootObj;


                        addObj.transform.parent = drawBoardsRootObj.transform;

                        addObj.transform.localPosition = new Vector3(eBookDatasList[i].posData.posX, eBookDatasList[i].posData.posY, eBookDatasList[i].posData.posZ);
                        addObj.transform.localEulerAngles = new Vector3(eBookDatasList[i].rotaData.rotaX, eBookDatasList[i].rotaData.rotaY, eBookDatasList[i].rotaData.rotaZ);
                        // Drawing-board e-books use half the saved scale, as artworks do.
                        addObj.transform.localScale = Vector3.one * eBookDatasList[i].scale / 2;

                        Debugger.Log("localPosition:" + eBookDatasList[i].posData.posX + ": :" + eBookDatasList[i].posData.posY + ": :" + eBookDatasList[i].posData.posZ + "</color>");
                        Debugger.Log("localEulerAngles:" + eBookDatasList[i].rotaData.rotaX + ": :" + eBookDatasList[i].rotaData.rotaY + ": :" + eBookDatasList[i].rotaData.rotaZ + "</color>");

                        string readStr = objectType;
                        // The type string is parsed into ObjectType, so "ArtEBook" gives
                        // ObjectType.ArtEBook. ObjectCtrl.objectType is set to EBook, while
                        // SetSpaceObjInfo receives the parsed value with an empty last argument.
                        ObjectType _artType = (ObjectType)Enum.Parse(typeof(ObjectType), readStr);
                        addObj.GetComponent<ObjectCtrl>().objectType = ObjectType.EBook;
                        addObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(st.newSpaceData.spaceId, eBookDatasList[i].fileID, eBookDatasList[i].fileName, eBookDatasList[i].describe, eBookDatasList[i].url, eBookDatasList[i].seo, _artType, "");

                        addObj.layer = 17;

                        Collider[] cols = addObj.GetComponents<Collider>();
                        if (cols.Length > 0)
                        {
                            for (int j = 0; j < cols.Length; j++)
                            {
                                cols[j].isTrigger = false;
                            }
                        }
                        // copyPlaneChild and child0 are both child 0, so the same plane gets the
                        // cover material twice.
                        GameObject copyPlaneChild = addObj.transform.GetChild(0).gameObject;
                        GameObject child2 = addObj.transform.GetChild(1).gameObject;
                        GameObject child0 = addObj.transform.GetChild(0).gameObject;
                        List<double> rectNum = new List<double>();
                        Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                        mat.SetColor("_MainTint", Color.white);
                        child0.GetComponent<MeshRenderer>().material = mat;
                        mat.mainTexture = texture2D;
                        copyPlaneChild.GetComponent<MeshRenderer>().material = mat;

                        rectNum = ToolMgr.Ins.GetObjSize(copyPlaneChild, texture2D, true, 0.05f);

                        #region
                        child2.transform.localEulerAngles = copyPlaneChild.transform.localEulerAngles;
                        // The backing child2 is made very thin on x: (plane x − 0.01) × 0.001, so
                        // a plane x of 0.05 gives 0.00004. On y and z it is 0.01 larger than the
                        // plane.
                        child2.transform.localScale = new Vector3((copyPlaneChild.transform.localScale.x - 0.01f) * 0.001f, copyPlaneChild.transform.localScale.y + 0.01f, copyPlaneChild.transform.localScale.z + 0.01f);
                        child0.transform.localPosition = new Vector3(0, 0, 0);

                        BoxCollider _boxCollider = addObj.GetComponent<BoxCollider>();
                        // The placement depends on _artType. An EBook lifts the plane, the backing
                        // and the collider centre by half the plane's height so the bottom rests
                        // on the pivot, while an ArtEBook centres them all at zero.
                        if (_artType == ObjectType.EBook)
                        {
                            copyPlaneChild.transform.localPosition = Vector3.up * (float)(copyPlaneChild.transform.localScale.y / 2);
                            child2.transform.localPosition = Vector3.up * (float)(child2.transform.localScale.y / 2);

                            _boxCollider.center = Vector3.up * (float)(copyPlaneChild.transform.localScale.y / 2);
                        }
                        if (_artType == ObjectType.ArtEBook)
                        {
                            copyPlaneChild.transform.localPosition = Vector3.zero;
                            child2.transform.localPosition = Vector3.zero;

                            _boxCollider.center = Vector3.zero;
                        }
                        #endregion
                    }

                    // eBookImageList is a static list shared by every book, so it is cleared
                    // before this book's pages are collected.
                    BookConstants.eBookImageList.Clear();

                    string allUrl = eBookDatasList[i].url;
                    // url holds the page uuids separated by '|'. For example, "p1|p2|p3" makes
                    // three requests in that order. A page is listed only when it downloads and
                    // its path resolves inside the folder, so the list can be shorter than the
                    // number of uuids.
                    var pageUuids = allUrl.Split('|');
                    Debugger.Log("<color=red>eBookDatasTempList allUrl:" + allUrl + "++++++++++++++</color>");
                    Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + pageUuids.Length + "++++++++++++++</color>");
                    foreach (var pageUuid in pageUuids)
                    {
                        Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);
                        string postUrls = "https://www.calrinia.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;
                        Debugger.Log("<color=red>eBookDatasTempList postUrls============:https://www.calrinia.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&pageUuid=" + pageUuid + "++++++++++++++</color>");

                        using (UnityWebRequest www = UnityWebRequest.Get(postUrls))
                        {
                            www.certificateHandler = new WebRequestCertHandle();
                            www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            www.SetRequestHeader("Access-Control-Max-Age", "3600");
                            www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            www.SetRequestHeader("content-type", "application/json");
                            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            www.useHttpContinue = false;

                            yield return www.SendWebRequest();

                            try
                            {
                                if (www.result == UnityWebRequest.Result.Success)
                                {
                                    byte[] result = www.downloadHandler.data;
                                    Texture2D imgTex2d = new Texture2D(100, 100);
                                    imgTex2d.LoadImage(result);
                                    // Reassigning texture2D here does not change the cover
                                    // material, which keeps the texture object it was given above.
                                    texture2D = imgTex2d;

                                    string path = folderPath + "/EBook_" + GameStart.CurrentUserId + "_" + pageUuid + ".png";
                                    Debugger.Log("eBookDatasTempList newPictPath:" + path);

                                    // A page uuid that leads outside the folder is logged and left
                                    // out of the list.
                                    if (!IsPathInFolder(folderPath, path))
                                    {
                                        Debugger.Log("eBookDatasTempList pageUuid outside folder:" + pageUuid);
                                    }
                                    else if (!File.Exists(path))//图片不存在
                                    {
                                        File.WriteAllBytes(path, imgTex2d.EncodeToPNG());  //保存图片
                                        BookConstants.eBookImageList.Add(path);
                                    }
                                    else
                                    {
                                        BookConstants.eBookImageList.Add(path);
                                    }
                                }
                                else
                                {
                                    Debugger.Log(" get UnityWebRequest.Result error!error:" + www.error);//显示错误信息  
                                }
                            }
                            catch (Exception ex)
                            {
                                Debugger.Log("eBookDatasList:" + ex.ToString());
                            }
                        }
                    }

                    // The list is copied because the shared list is cleared for the next book.
                    // eBookDictionary keeps the first list registered for each fileID, so a later
                    // entry with the same fileID does not replace it.
                    List<string> imgUrls_1 = new List<string>(BookConstants.eBookImageList);//imgUrls_1是一个新列表，里面的数据和BookConstants.eBookImageList一样
                    if (!BookConstants.eBookDictionary.ContainsKey(eBookDatasList[i].fileID))
                    {
                        BookConstants.eBookDictionary.Add(eBookDatasList[i].fileID, imgUrls_1);
                    }
                }
                else
                {
                    // Non-drawing-board e-books use the same cover cache name and endpoint as the
                    // branch above.
                    string pictFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                    if (!Directory.Exists(pictFolderPath))//判断是否存在文件夹，不存在则创建
                    {
                        Directory.CreateDirectory(pictFolderPath);
                    }

                    string pictPath = pictFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasList[i].fileID + ".png";

                    if (IsPathInFolder(pictFolderPath, pictPath) && File.Exists(pictPath))                        //图片已存在
                    {
                        byte[] pngBytes = File.ReadAllBytes(pictPath);
                        Texture2D imgTex2d = new Texture2D(100, 100);
                        imgTex2d.LoadImage(pngBytes);
                        texture2D = imgTex2d;
                    }
                    else
                    {
                        string postUrl = "https://www.calrinia.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookDatasList[i].fileID;

                        using (UnityWebRequest www = UnityWebRequest.Get(postUrl))
                        {
                            www.certificateHandler = new WebRequestCertHandle();
                            www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            www.SetRequestHeader("Access-Control-Max-Age", "3600");
                            www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            www.SetRequestHeader("content-type", "application/json");
                            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            www.useHttpContinue = false;

                            yield return www.SendWebRequest();

                            try
                            {
                                if (www.result == UnityWebRequest.Result.Success)
                                {

                                    //创建Texture  
                                    byte[] result = www.downloadHandler.data;
                                    Texture2D imgTex2d = new Texture2D(100, 100);
                                    imgTex2d.LoadImage(result);
                                    texture2D = imgTex2d;

                                    string path = pictFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasList[i].fileID + ".png";

                                    if (IsPathInFolder(pictFolderPath, path) && !File.Exists(path))//图片不存在
                                    {
                                        File.WriteAllBytes(path, imgTex2d.EncodeToPNG());  //保存图片
                                    }

                                }
                                else
                                {
                                    Debugger.Log(www.error);//显示错误信息  
                                }
                            }
                            catch (Exception ex)
                            {
                                Debugger.LogException(ex);
                            }
                        }
                    }

                    string prefabName = "EBookPrefab";
                    GameObject addObj = null;
                    if (assetObjsDict.ContainsKey(prefabName))
                    {
                        addObj = Instantiate((assetObjsDict[prefabName] as GameObject));
                        addObj.name = assetObjsDict[prefabName].name;
                    }
                    else
                    {
                        var handle = YooAssets.LoadAssetAsync<GameObject>(prefabName);
                        yield return handle;
                        if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(prefabName))
                        {
                            MS.AssetMgr.Ins.assetObjsDict.Add(prefabName, handle.AssetObject);
                        }

                        addObj = Instantiate(handle.AssetObject as GameObject);
                        addObj.name = handle.AssetObject.name;
                        handle = null;
                    }
                    addObj.tag = "ArtEBook";

                    ExposeToEditor rt = addObj.GetComponent<ExposeToEditor>();
                    if (rt != null)
                    {
                        rt.CanTransform = false;
                    }

                    if(space == null)
                    {
                        Destroy(addObj);
                        yield return null;
                    }
                    else
                    {
                        SpaceTemplate st = space.GetComponent<SpaceTemplate>();
                        GameObject picturesRootObj = st.picturesRootObj;


                        // These e-books go under picturesRootObj at the full saved scale.
                        addObj.transform.parent = picturesRootObj.transform;
                        addObj.transform.localPosition = new Vector3(eBookDatasList[i].posData.posX, eBookDatasList[i].posData.posY, eBookDatasList[i].posData.posZ);
                        addObj.transform.localEulerAngles = new Vector3(eBookDatasList[i].rotaData.rotaX, eBookDatasList[i].rotaData.rotaY, eBookDatasList[i].rotaData.rotaZ);
                        addObj.transform.localScale = new Vector3(eBookDatasList[i].scale, eBookDatasList[i].scale, eBookDatasList[i].scale);

                        var objCtrl = addObj.GetComponent<ObjectCtrl>();
                        objCtrl.objectType = ObjectType.EBook;
                        // Registered as ObjectType.EBook, with seo passed both in its usual
                        // position and as the last argument.
                        addObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(st.newSpaceData.spaceId, eBookDatasList[i].fileID, eBookDatasList[i].fileName, eBookDatasList[i].describe, eBookDatasList[i].url, eBookDatasList[i].seo, ObjectType.EBook, eBookDatasList[i].seo);

                        addObj.layer = 17;

                        Collider[] cols = addObj.GetComponents<Collider>();
                        if (cols.Length > 0)
                        {
                            for (int j = 0; j < cols.Length; j++)
                            {
                                cols[j].isTrigger = false;
                            }
                        }
                        GameObject copyPlaneChild = addObj.transform.GetChild(0).gameObject;
                        GameObject child2 = addObj.transform.GetChild(1).gameObject;
                        Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                        mat.SetColor("_MainTint", Color.white);
                        copyPlaneChild.GetComponent<MeshRenderer>().material = mat;
                        mat.mainTexture = texture2D;

                        // The plane is sized with GetObjSize, and the frame then copies the
                        // plane's pose with the same thin x scale as the drawing-board branch.
                        ToolMgr.Ins.GetObjSize(copyPlaneChild, texture2D, true, 0.05f);
                        child2.transform.localPosition = copyPlaneChild.transform.localPosition;
                        child2.transform.localEulerAngles = copyPlaneChild.transform.localEulerAngles;
                        child2.transform.localScale = new Vector3((copyPlaneChild.transform.localScale.x - 0.01f) * 0.001f, copyPlaneChild.transform.localScale.y + 0.01f, copyPlaneChild.transform.localScale.z + 0.01f);
                        BoxCollider _boxCollider = addObj.GetComponent<BoxCollider>();
                        // objectType was just set to EBook, so the plane, the backing and the
                        // collider centre are raised by half the plane's height.
                        if (objCtrl.objectType == ObjectType.EBook)
                        {
                            copyPlaneChild.transform.localPosition = Vector3.up * (float)(copyPlaneChild.transform.localScale.y / 2);
                            child2.transform.localPosition = Vector3.up * (float)(child2.transform.localScale.y / 2);

                            _boxCollider.center = Vector3.up * (float)(copyPlaneChild.transform.localScale.y / 2);
                        }
                        if (objCtrl.objectType == ObjectType.ArtEBook)
                        {
                            copyPlaneChild.transform.localPosition = Vector3.zero;
                            child2.transform.localPosition = Vector3.zero;

                            _boxCollider.center = Vector3.zero;
                        }
                    }

                    // Clears the shared page list before this book's pages are fetched, as in the
                    // branch above.
                    BookConstants.eBookImageList.Clear();

                    // Each '|'-separated uuid is downloaded and saved as EBook_<user>_<uid>.png.
                    // Only pages whose path stays inside the folder are listed.
                    var uids = eBookDatasList[i].url.Split('|');
                    foreach (var uid in uids)
                    {
                        Debugger.Log("eBookDatasTempList pageUuid:" + uid);

                        string postUrls = "https://www.calrinia.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + uid;

                        using (UnityWebRequest www = UnityWebRequest.Get(postUrls))
                        {
                            www.certificateHandler = new WebRequestCertHandle();
                            www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            www.SetRequestHeader("Access-Control-Max-Age", "3600");
                            www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            www.SetRequestHeader("content-type", "application/json");
                            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            www.useHttpContinue = false;

                            yield return www.SendWebRequest();

                            try
                            {
                                if (www.result == UnityWebRequest.Result.Success)
                                {

                                    //创建Texture  
                                    byte[] result = www.downloadHandler.data;
                                    Texture2D imgTex2d = new Texture2D(100, 100);
                                    imgTex2d.LoadImage(result);
                                    texture2D = imgTex2d;

                                    string path = pictFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + uid + ".png";
                                    Debugger.Log("eBookDatasTempList newPictPath:" + path);

                                    if (!IsPathInFolder(pictFolderPath, path))
                                    {
                                        Debugger.Log("eBookDatasTempList pageUuid outside folder:" + uid);
                                    }
                                    else if (!File.Exists(path))//图片不存在
                                    {
                                        File.WriteAllBytes(path, imgTex2d.EncodeToPNG());  //保存图片
                                        BookConstants.eBookImageList.Add(path);
                                    }
                                    else
                                    {
                                        BookConstants.eBookImageList.Add(path);
                                    }
                                }
                                else
                                {

                                    Debugger.Log(" get UnityWebRequest.Result error!error:" + www.error);//显示错误信息  

                                }
                            }
                            catch (Exception ex)
                            {
                                Debugger.Log("eBookDatasList:" + ex.ToString());
                            }
                        }


                    }

                    Debugger.Log("BookConstants.BookConstants.eBookImageList.Count:" + BookConstants.eBookImageList.Count);
                    foreach (var item2 in BookConstants.eBookImageList)
                    {
                        Debugger.Log("eBookDatasTempList[i].fileID:" + eBookDatasList[i].fileID + "   BookConstants.eBookImageListpaths:" + item2);
                    }
                    // The copy is stored under fileID only if that key is not registered yet.
                    List<string> imgUrls_1 = new List<string>(BookConstants.eBookImageList);//imgUrls_1是一个新列表，里面的数据和BookConstants.eBookImageList一样
                    if (!BookConstants.eBookDictionary.ContainsKey(eBookDatasList[i].fileID))
                    {
                        BookConstants.eBookDictionary.Add(eBookDatasList[i].fileID, imgUrls_1);
                    }
                }

            }
            texture2D = null;
        }

        #region 加载背景
        // After every category, the background surface is added through MathCalc.AddSurfaceToSpace
        // when the template has a SurfaceImageID. This step reads space without a null check, so
        // space must still exist here.
        SpaceTemplate temSpace = space.GetComponent<SpaceTemplate>();
        if (!string.IsNullOrEmpty(temSpace.SurfaceImageID))
        {
            MathCalc.AddSurfaceToSpace(temSpace.spaceId, space, false, temSpace.SurfaceImageID);
        }
        #endregion
    }

    /// <summary>
    /// Returns true only when filePath, once resolved, lies inside folderPath. Both paths go
    /// through Path.GetFullPath, so '.' and '..' segments are resolved before comparing.
    /// </summary>
    private static bool IsPathInFolder(string folderPath, string filePath)
    {
        try
        {
            // Trailing separators are trimmed and exactly one DirectorySeparatorChar is appended.
            // Because of that separator, a sibling folder that only shares a prefix fails: with
            // folder /c/Pics, the file /c/PicsOld/a.png is rejected while /c/Pics/a.png passes.
            string folder = Path.GetFullPath(folderPath).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            // The comparison is ordinal and case-sensitive, so a path that differs from the folder
            // only in letter case is rejected. For example, /c/Pics/../x.png resolves to /c/x.png
            // and also fails.
            return Path.GetFullPath(filePath).StartsWith(folder, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // Any exception from path resolution, such as invalid characters, is treated as "not
            // inside", so callers skip the read, write or delete.
            return false;
        }
    }
}
