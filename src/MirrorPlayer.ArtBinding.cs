/*
 * Turns one ArtData record into a displayed art piece under a host object. BindSingleArt first
 * gets a texture: from an image URL for NFT pictures, from bundled sprites when there is no artID,
 * or otherwise from a per-user disk cache that it fills from the material download endpoint, also
 * caching uploaded video files. It then instantiates ArtPrefab, sets its transform and ObjectCtrl
 * info, applies a material for the art type, picks a frame prefab from the content's proportions,
 * and turns off the host's editing controls. IsPathInsideFolder checks every cache read and write,
 * and Debug is aliased to the global Debugger, so every log line obeys MS.Debugger.EnableLog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Mirror;
using YooAsset;
using GLTF;
using Pathfinding;
using System.Net.NetworkInformation;
using UnityEngine.Networking;
using AYellowpaper.SerializedCollections;
using UnityEngine.EventSystems;
using TriLibCore;
using static MirrorCustomNetWork;
using System.Linq;
using CesiumForUnity;
using UnityEngine.Video;
using UnityEngine.UI;
using Newtonsoft.Json;
using Debug = Debugger;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Runs as a coroutine, and every yield hands control back to the frame. The host can therefore
    /// be destroyed while a download or asset load is pending, which is why parentObj is tested
    /// only after all the loads.
    /// </summary>
    private IEnumerator BindSingleArt(ArtData artData, GameObject parentObj)
    {
        // This is the prefab cache that AssetMgr owns. Entries added here are reused by later
        // calls of this method and by the world-object loader.
        Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;
        Texture tmptexture = null;
        string url = "";
        ArtType type = artData.artType;
        if (type == ArtType.ArtNFTPict)
        {

            string imgUrl = artData.imgURL;
            Debug.Log("<color=red>imgUrl============" + imgUrl + "++++++++++++++</color>");
            using (UnityWebRequest request = UnityWebRequest.Get(imgUrl))
            {
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                request.SetRequestHeader("content-type", "application/json");
                // The auth header is added only when the URL parses as an absolute HTTPS URI whose
                // host matches the service host exactly. A relative URL, a plain http URL or any
                // other host gets the request without it.
                if (Uri.TryCreate(imgUrl, UriKind.Absolute, out Uri imgUri) && imgUri.Scheme == Uri.UriSchemeHttps && imgUri.Host == "www.artspace.example")
                {
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                }
                request.useHttpContinue = false;
                // A failed request only logs request.error and leaves tmptexture null. The art
                // object is still built below, just without a texture.
                yield return request.SendWebRequest();
                try
                {
                    if (request.result != UnityWebRequest.Result.Success)
                    {
                        Debug.Log(request.error);
                    }
                    else
                    {
                        byte[] bt = request.downloadHandler.data;
                        // The 100x100 size is a placeholder: LoadImage replaces both the size and
                        // the pixels with those of the decoded PNG or JPG bytes.
                        Texture2D texture2D = new Texture2D(100, 100);
                        texture2D.LoadImage(bt);
                        tmptexture = texture2D;
                    }

                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        if (type == ArtType.Painting || type == ArtType.Video || type == ArtType.YoutubeVideo)
        {
            // Without an artID the art is one of the built-in samples. The video path points into
            // StreamingAssets/DefaultVideo by artName, and the texture is taken from the first
            // sprite in pictSpritesList whose name equals artName; it stays null if none matches.
            if (string.IsNullOrEmpty(artData.artID))
            {
                url = Application.streamingAssetsPath + "/DefaultVideo/" + artData.artName + ".mp4";
                for (int i = 0; i < pictSpritesList.Count; i++)
                {
                    if (artData.artName == pictSpritesList[i].name)
                    {
                        tmptexture = pictSpritesList[i].texture;
                        break;
                    }
                }
            }
            else
            {
                string userName = GameStart.username;
                // Three per-user folders under DownloadTempFilePath hold videos, pictures and
                // thumbnails. They are created first so that the File.WriteAllBytes and FileStream
                // calls further down always have a directory to write into.
                string path = ConstDef.DownloadTempFilePath + "/UploadedVideos/" + userName;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string tmpPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + userName;
                if (!Directory.Exists(tmpPath))
                {
                    Directory.CreateDirectory(tmpPath);
                }
                string thumbnailsPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + userName;
                if (!Directory.Exists(thumbnailsPath))
                {
                    Directory.CreateDirectory(thumbnailsPath);
                }
                // Cached file names join the current user id and the artID. For example, user 7
                // and artID 42 give Video_7_42.mp4, so one user's cache entries never share a name
                // with another user's entries for the same art.
                url = path + "/Video_" + GameStart.CurrentUserId + "_" + artData.artID + ".mp4";
                string texPath = "";
                // Paintings cache the full picture, while both video kinds cache only a thumbnail.
                // Each kind has its own file prefix in its own folder.
                if (type == ArtType.Painting)
                {
                    texPath = tmpPath + "/Picture_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                }
                if (type == ArtType.YoutubeVideo)
                {
                    texPath = thumbnailsPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                }
                if (type == ArtType.Video)
                {
                    texPath = thumbnailsPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                }

                //加载图片
                if (IsPathInsideFolder(texPath, type == ArtType.Painting ? tmpPath : thumbnailsPath) && File.Exists(texPath))
                {
                    byte[] bt = File.ReadAllBytes(texPath);
                    Texture2D texture2D = new Texture2D(100, 100);
                    texture2D.LoadImage(bt);
                    tmptexture = texture2D;
                }
                else
                {
                    // Videos and YouTube items ask the endpoint for a thumbnail, and paintings ask
                    // for the full image. The flag goes into the query string through
                    // bool.ToString as True or False.
                    bool isThumnail = false;
                    switch (type)
                    {
                        case ArtType.Painting:
                            isThumnail = false;
                            break;
                        case ArtType.Video:
                            isThumnail = true;
                            break;
                        case ArtType.YoutubeVideo:
                            isThumnail = true;
                            break;
                    }
                    string imgUrl = "https://www.artspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + artData.artID + "&thumbnail=" + isThumnail;
                    using (UnityWebRequest request = UnityWebRequest.Get(imgUrl))
                    {
                        request.certificateHandler = new WebRequestCertHandle();
                        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        request.SetRequestHeader("Access-Control-Max-Age", "3600");
                        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        request.SetRequestHeader("content-type", "application/json");
                        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        request.useHttpContinue = false;
                        yield return request.SendWebRequest();
                        try
                        {
                            if (request.result != UnityWebRequest.Result.Success)
                            {
                                Debug.Log(request.error);
                            }
                            else
                            {
                                byte[] bt = request.downloadHandler.data;
                                Texture2D texture2D = new Texture2D(100, 100);
                                texture2D.LoadImage(bt);
                                tmptexture = texture2D;
                                string localFile = "";
                                switch (type)
                                {
                                    case ArtType.Painting:
                                        localFile = tmpPath + "/Picture_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                                        break;
                                    case ArtType.Video:
                                        localFile = thumbnailsPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                                        break;
                                    case ArtType.YoutubeVideo:
                                        localFile = thumbnailsPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                                        break;
                                }
                                // When artID holds JSON text, the name built from it contains a
                                // brace, so the id field inside that JSON is used instead. For
                                // example, an artID whose JSON carries id 42 yields
                                // Picture_7_42.png for user 7.
                                if (localFile.Contains("{"))
                                {
                                    UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(artData.artID);
                                    switch (type)
                                    {
                                        case ArtType.Painting:
                                            localFile = tmpPath + "/Picture_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                            break;
                                        case ArtType.Video:
                                            localFile = thumbnailsPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                            break;
                                        case ArtType.YoutubeVideo:
                                            localFile = thumbnailsPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                            break;
                                    }
                                }
                                // A name that resolves outside its folder, such as one built from
                                // an id containing ../ segments, is logged and not written. An
                                // existing file is left untouched, so each cached image is written
                                // once.
                                if (!IsPathInsideFolder(localFile, type == ArtType.Painting ? tmpPath : thumbnailsPath))
                                {
                                    Debug.Log("Invalid local file path: " + localFile);
                                }
                                else if (!File.Exists(localFile))
                                {
                                    // The cache stores the texture re-encoded as PNG, not the raw
                                    // response bytes, so every cached image is PNG whatever format
                                    // the server sent.
                                    File.WriteAllBytes(localFile, texture2D.EncodeToPNG());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogException(ex);
                        }
                    }
                }

                // Only uploaded videos fetch the video itself, and only when no file exists at url
                // yet. The request asks for the full file rather than a thumbnail.
                if (type == ArtType.Video)
                {
                    if (!File.Exists(url))
                    {
                        using (UnityWebRequest request = UnityWebRequest.Get("https://www.artspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + artData.artID + "&thumbnail=" + false))
                        {
                            request.certificateHandler = new WebRequestCertHandle();
                            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            request.SetRequestHeader("Access-Control-Max-Age", "3600");
                            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            request.SetRequestHeader("content-type", "application/json");
                            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            request.useHttpContinue = false;
                            yield return request.SendWebRequest();
                            try
                            {
                                if (request.result != UnityWebRequest.Result.Success)
                                {
                                    Debug.Log(request.error);
                                }
                                else
                                {
                                    byte[] bt = request.downloadHandler.data;
                                    if (!IsPathInsideFolder(url, path))
                                    {
                                        Debug.Log("Invalid local file path: " + url);
                                    }
                                    else
                                    {
                                        // The file is written only after the whole response is in
                                        // memory. FileMode.Create replaces any previous content at
                                        // that path.
                                        using (FileStream fs = new FileStream(url, FileMode.Create))
                                        {
                                            fs.Write(bt, 0, bt.Length);
                                            fs.Close();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.LogException(ex);
                            }
                        }
                    }
                }
                tmpPath = null;
                thumbnailsPath = null;
            }
        }

        string objKey = "ArtPrefab";
        GameObject artObj = null;
        // ArtPrefab comes from the shared cache when it is present. Otherwise it is loaded through
        // YooAsset, cached and then instantiated; in both cases the clone is renamed to the asset
        // name to drop the "(Clone)" suffix.
        if (assetObjsDict.ContainsKey(objKey))
        {
            artObj = Instantiate(assetObjsDict[objKey] as GameObject);
            artObj.name = assetObjsDict[objKey].name;
        }
        else
        {
            AssetHandle asset = YooAssets.LoadAssetAsync<GameObject>(objKey);
            yield return asset;
            // The key is checked again after the yield because another coroutine may have cached
            // the same key while this one waited, and Dictionary.Add would throw on the duplicate.
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(objKey))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(objKey, asset.AssetObject);
            }
            artObj = Instantiate(asset.AssetObject as GameObject);
            artObj.name = asset.AssetObject.name;
            asset = null;
        }

        // The art prefab's own collider is switched off here, and nothing later in this method
        // turns it back on.
        if (artObj.GetComponent<Collider>() != null)
            artObj.GetComponent<Collider>().enabled = false;
        // A destroyed host compares equal to null in Unity. In that case the new art object is
        // destroyed and the coroutine ends without touching any of the host's components.
        if (parentObj == null)
        {
            Destroy(artObj);
            yield return null;
            yield break;
        }

        artObj.transform.parent = parentObj.transform;
        // The art is parented to the host first and then moved under the host's ArtRoot child when
        // there is one. Without ArtRoot it stays directly under the host, and a log line records
        // that.
        Transform artChild = parentObj.transform.Find("ArtRoot");
        if (artChild != null)
        {
            artObj.transform.parent = artChild;
        }
        else
        {
            Debug.Log("ArtPrefab's child ArtRoot is null.");
        }

        artObj.transform.localPosition = Vector3.zero;
        // Rotation is copied from rotaData. The stored scale is halved, so a scale of 2 gives a
        // local scale of 1 on every axis.
        artObj.transform.localEulerAngles = new Vector3(artData.rotaData.rotaX, artData.rotaData.rotaY, artData.rotaData.rotaZ);
        artObj.transform.localScale = Vector3.one * artData.scale / 2f;

        string sType = type.ToString();
        // The ArtType name is parsed as an ObjectType, so each ArtType value used here needs an
        // ObjectType member of the same name. Enum.Parse throws for a name without one, which ends
        // the coroutine at this point.
        ObjectType objectType = (ObjectType)Enum.Parse(typeof(ObjectType), sType);
        artObj.GetComponent<ObjectCtrl>().objectType = objectType;
        Debug.Log("SetSpaceObjInfo productPrice==============");
        artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("0000", artData.artID, artData.artName, artData.describe, artData.url, artData.seo, objectType, artData.productPrice);

        // The prefab's first child is expected to carry the MeshRenderer that receives the
        // texture, the video render texture or the YouTube image.
        GameObject subObj = artObj.transform.GetChild(0).gameObject;

        List<double> sizeList = new List<double>();
        type = artData.artType;
        switch (type)
        {
            case ArtType.Painting:
                // Paintings get a fresh material with a white _MainTint, so the texture keeps its
                // own colours.
                Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                mat.SetColor("_MainTint", Color.white);

                subObj.GetComponent<MeshRenderer>().material = mat;
                mat.mainTexture = tmptexture;
                subObj.transform.localPosition = new Vector3(0f, 0f, 0);
                break;
            case ArtType.ArtNFTPict:
                artObj.tag = "ArtNFTPict";
                artObj.layer = 20;
                ObjectCtrl objectCtrll = artObj.GetComponent<ObjectCtrl>();
                objectCtrll.imgURL = artData.imgURL;
                objectCtrll.openSeaURL = artData.openSeaURL;
                subObj.GetComponent<MeshRenderer>().material.mainTexture = tmptexture;
                subObj.transform.localPosition = new Vector3(0f, 0f, 0);
                break;
            case ArtType.Video:
                // Video playback is set up only while the art instance is active. An inactive
                // instance keeps the prefab's default material.
                if (artObj.activeSelf)
                {
                    Material mat2 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                    subObj.GetComponent<MeshRenderer>().material = mat2;
                    VideoPlayer videox = subObj.GetComponentInChildren<VideoPlayer>();
                    videox.source = VideoSource.Url;
                    videox.url = url;
                    videox.aspectRatio = VideoAspectRatio.FitVertically;
                    // Audio track 0 is muted and looping is on, so the video plays silently and
                    // repeats.
                    videox.SetDirectAudioMute(0, true);
                    videox.isLooping = true;
                    videox.Play();
                    ObjectCtrl sObjectCtrl = artObj.GetComponent<ObjectCtrl>();
                    int texWidth = 1920;
                    // The render texture is fixed at 1920 wide, and its height follows the
                    // thumbnail's aspect: a 1280x720 thumbnail gives 1920*720/1280 = 1080. Without
                    // a thumbnail the screen's aspect is used. Multiplying before dividing stops
                    // integer division from rounding the ratio down to zero.
                    int texHeight = tmptexture != null ? texWidth * tmptexture.height / tmptexture.width : texWidth * Screen.height / Screen.width;
                    videox.targetTexture = sObjectCtrl.CreateVideoRenText(texWidth, texHeight);
                    subObj.GetComponent<MeshRenderer>().material.mainTexture = videox.targetTexture;
                    artObj.GetComponent<ObjectCtrl>().CreateUIInfojObj();
                }
                break;
            case ArtType.YoutubeVideo:
                if (artObj.activeSelf)
                {
                    Material mat2 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                    subObj.GetComponent<MeshRenderer>().material = mat2;
                    subObj.GetComponent<MeshRenderer>().material.mainTexture = tmptexture;
                    // The YouTube material shows the cached thumbnail while SimpleYoutubeVideo
                    // prepares the video from artData.url. Its completion callback goes on to
                    // SearchVideoSuccessedCallBack.
                    subObj.GetComponent<YoutubePlayer.SimpleYoutubeVideo>().VideoPreparePlay(artData.url, (go) =>
                    {
                        SearchVideoSuccessedCallBack(go);
                    });
                }
                break;
        }

        // GetObjSize receives the content object and its texture. A frame is added only when it
        // returns values, and its first two values are then compared as the two sides.
        sizeList = ToolMgr.Ins.GetObjSize(subObj, tmptexture);
        if (sizeList.Count > 0)
        {
            string assetName = "";
            // Chooses a frame from the aspect. With sides 3 and 1, the difference 2 exceeds the
            // short side, so DrawBoardPrefab2 is used (any ratio above 2:1). With sides 1.5 and 1,
            // the difference 0.5 does not, so DrawBoardPrefab3 is used. Equal sides give
            // DrawBoardPrefab1. The test is the same whichever side is longer.
            if (sizeList[0] > sizeList[1])
            {
                if (sizeList[0] - sizeList[1] > sizeList[1])
                {
                    assetName = "DrawBoardPrefab2";
                }
                else
                {
                    assetName = "DrawBoardPrefab3";
                }
            }
            else if (sizeList[0] < sizeList[1])
            {
                if (sizeList[1] - sizeList[0] > sizeList[0])
                {
                    assetName = "DrawBoardPrefab2";
                }
                else
                {
                    assetName = "DrawBoardPrefab3";
                }
            }
            else
            {
                assetName = "DrawBoardPrefab1";
            }
            GameObject panelItem = null;
            // Frames come through the same path as ArtPrefab: the shared cache first, then
            // YooAsset, with the same recheck after the yield.
            if (assetObjsDict.ContainsKey(assetName))
            {
                panelItem = Instantiate(assetObjsDict[assetName] as GameObject);
                panelItem.name = assetObjsDict[assetName].name;
            }
            else
            {
                AssetHandle asset = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return asset;
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    MS.AssetMgr.Ins.assetObjsDict.Add(assetName, asset.AssetObject);
                }
                panelItem = Instantiate(asset.AssetObject as GameObject);
                panelItem.name = asset.AssetObject.name;
                asset = null;
            }
            panelItem.transform.parent = artObj.transform;
            panelItem.transform.localEulerAngles = Vector3.zero;
            panelItem.transform.localScale = Vector3.one;
            // Offsets are chosen by the instance name, which was copied from the asset's name. A
            // frame asset stored under any other name keeps the position it had when it was
            // parented.
            if (panelItem.name == "DrawBoardPrefab1")
            {
                panelItem.transform.localPosition = Vector3.zero;
            }
            if (panelItem.name == "DrawBoardPrefab2")
            {
                panelItem.transform.localPosition = new Vector3(-0.005f, 0, 0);
            }
            if (panelItem.name == "DrawBoardPrefab3")
            {
                panelItem.transform.localPosition = new Vector3(0f, 0, 0);
            }
            // When the first size is the larger one, the frame's first child is turned -90 degrees
            // on X. In the equal and taller cases it stays at zero rotation.
            if (sizeList.Count > 0 && sizeList[0] > sizeList[1])
            {
                panelItem.transform.GetChild(0).transform.localEulerAngles = new Vector3(-90, 0, 0);
            }

            assetName = null;
        }

        // With the art in place, the host's ArtCtrl, TextCtrl and ObjectCtrl are disabled and its
        // BoxCollider is switched off. ArtCtrl and TextCtrl first run their DisableAdd calls. Each
        // component is optional and is skipped when the host lacks it.
        ArtCtrl artCtrl = parentObj.GetComponent<ArtCtrl>();
        if (artCtrl != null)
        {
            artCtrl.DisableAddArt();
            artCtrl.enabled = false;
        }

        TextCtrl textCtrl = parentObj.GetComponent<TextCtrl>();
        if (textCtrl != null)
        {
            textCtrl.DisableAddText();
            textCtrl.enabled = false;
        }

        ObjectCtrl objectCtrl = parentObj.GetComponent<ObjectCtrl>();
        if (objectCtrl != null)
        {
            objectCtrl.enabled = false;
        }

        BoxCollider collider = parentObj.GetComponent<BoxCollider>();
        if (collider != null)
            collider.enabled = false;
        sizeList=null;

    }

    /// <summary>
    /// Resolves both paths to full form and tests the file path against the folder plus one
    /// trailing separator. For folder /c/p, /c/p/a.png passes; /c/pic/a.png fails because of that
    /// separator; /c/p/../a.png resolves to /c/a.png and fails. The comparison is ordinal, so
    /// letter case must match. Any exception from a null or malformed path returns false.
    /// </summary>
    private static bool IsPathInsideFolder(string filePath, string folder)
    {
        try
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }
}
