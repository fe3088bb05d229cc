/*
 * Downloads every page image of an e-book object, saves each one as a PNG in the current user's
 * upload folder, and maps the textures onto the skinned meshes under a given parent object.
 * BindSinglePhotoBooth is a coroutine. It splits the object's pipe-separated allUrl into page ids
 * and requests the pages one at a time. Only after every request has finished does it assign
 * textures to renderers. IsFileDirectlyInFolder checks the file name built from each page id
 * before anything is written. Saved paths are appended to the shared BookConstants.eBookImageList,
 * so repeated calls add more entries.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using TriLibCore;
using TriLibCore.General;
using TriLibCore.Masks;
using anrl.networking;
using Cinemachine;
using DG.Tweening;
using log4net;
using Mirror;
using Mirror.Examples.Basic;
using CalriNia.Mirror;
using NAudio.Wave;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using YooAsset;
using OpenAI;
using UIShapes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class MirrorPlayer : NetworkBehaviour 
{
    /// <summary>
    /// Returns true only when the file's parent directory, after relative segments are resolved, is
    /// exactly the given folder. Trailing separators are trimmed on both sides, so "a/b/" and "a/b"
    /// compare equal. For example, a page id of "../x" gives a file whose directory resolves one
    /// level above the folder, so the check fails. The comparison is ordinal, so a difference in
    /// letter case counts as a mismatch. A null directory, as for a root path, counts as outside.
    /// </summary>
    private static bool IsFileDirectlyInFolder(string folder, string filePath)
    {
        string folderFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string fileDir = Path.GetDirectoryName(Path.GetFullPath(filePath));
        return fileDir != null && string.Equals(folderFull, fileDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.Ordinal);
    }

    /// <summary>
    /// Must be started as a coroutine. textureList holds, in page order, only the pages that
    /// downloaded and decoded without an exception. A failed page therefore moves every later page
    /// one renderer slot earlier.
    /// </summary>
    private IEnumerator BindSinglePhotoBooth(EBookObjData eBookObjData, GameObject parentObj)
    {
        List<Texture2D> textureList = new List<Texture2D>();

        // Per-user folder where page images are cached. Nothing here creates it, so if it is
        // missing WriteAllBytes throws. The catch below then logs the error, and that page's
        // texture is not kept either.
        string picturePath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;

        string allUrl = eBookObjData.allUrl;

        // An empty allUrl still splits into one empty id, so one request is made with an empty
        // pageUuid.
        string[] pageUuids = allUrl.Split('|');
        Debugger.Log("<color=red>eBookDatasTempList allUrl:" + allUrl + "++++++++++++++</color>");
        Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + pageUuids.Length + "++++++++++++++</color>");

        for (int i = 0; i < pageUuids.Length; i++)
        {
            var pageUuid = pageUuids[i];
            Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);
            string postUrls = "https://www.world-portal.example/api/v1/game/ebook/download" +
            "?userId=" + GameStart.CurrentUserId +
            "&sessionId=" + GameStart.SessionId +
            "&pageUuid=" + pageUuid;
            // Same request without the session id. It is used only for the log line, so the
            // session id stays out of the log.
            string logUrl = "https://www.world-portal.example/api/v1/game/ebook/download" +
            "?userId=" + GameStart.CurrentUserId +
            "&pageUuid=" + pageUuid;
            Debugger.Log("<color=red>eBookDatasTempList postUrls============:" + logUrl + "++++++++++++++</color>"); 
            // The using block disposes each request after its page. yield return suspends the
            // coroutine until the response arrives, so pages are fetched one after another and
            // never in parallel.
            using (var uwr = UnityWebRequest.Get(postUrls))
            {
                uwr.certificateHandler = new WebRequestCertHandle();
                uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                uwr.SetRequestHeader("content-type", "application/json");
                uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                uwr.useHttpContinue = false;
                yield return uwr.SendWebRequest();

                try
                {
                    if (uwr.result == UnityWebRequest.Result.Success)
                    {
                        var textByte = uwr.downloadHandler.data;

                        // LoadImage replaces the 100x100 placeholder size with the decoded image's
                        // own dimensions.
                        var mediaOBJ = new Texture2D(100, 100);
                        mediaOBJ.LoadImage(textByte);

                        // The file name is built from the raw pageUuid, so an id containing
                        // separators or ".." could point outside picturePath. The directory check
                        // below rejects such names and only logs them.
                        var newPictPath = picturePath +"/EBook_" + GameStart.CurrentUserId + "_" + pageUuid + ".png";
                        Debugger.Log("eBookDatasTempList newPictPath:" + newPictPath);
                        if (!IsFileDirectlyInFolder(picturePath, newPictPath))
                        {
                            Debugger.Log("eBookDatasTempList invalid pageUuid:" + pageUuid);
                        }
                        else if(!File.Exists(newPictPath))
                        {
                            // An existing file is never overwritten. Whether the file is written
                            // now or already exists, its path is recorded in the shared list; a
                            // rejected path is not recorded.
                            File.WriteAllBytes(newPictPath, mediaOBJ.EncodeToPNG());
                            BookConstants.eBookImageList.Add(newPictPath);
                        }
                        else
                        {
                            BookConstants.eBookImageList.Add(newPictPath);
                        }
                        // The texture is kept even when its path was rejected, so the mesh binding
                        // still shows every downloaded page.
                        textureList.Add(mediaOBJ);
                    }
                    else
                    {
                        Debugger.Log(" get UnityWebRequest.Result error!error:" + uwr.error);
                    }
                }
                catch (Exception e)
                {
                    Debugger.Log("eBookDatasList:"+ e.ToString());
                }
            }
        }

        // Binding runs only after all pages are done. Nothing happens when no texture survived.
        SkinnedMeshRenderer[] meshRenderers = parentObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        if(meshRenderers!=null && textureList.Count>0)
        {
            // One texture per renderer, in order: renderer i gets texture i. When there are fewer
            // textures than renderers, textureList[index] throws for the extra renderers, and the
            // empty catch leaves those renderers unchanged.
            if (textureList.Count <= meshRenderers.Length)
            {
                int index = 0;
                foreach (var itemMesh in meshRenderers)
                {
                    try
                    {
                        if (textureList[index] != null)
                        {
                            // Each texture goes into a new Standard-shader material placed in slot
                            // 0, ahead of the renderer's current materials. The result is written
                            // back through sharedMaterials, so the renderer's material count grows
                            // by one for every texture applied.
                            Material newMaterial = new Material(Shader.Find("Standard"));
                            newMaterial.name = "test1";
                            newMaterial.mainTexture = textureList[index];
                            List<Material> tempList = new List<Material>();
                            tempList.Add(newMaterial);
                            foreach (var itemMaterials in itemMesh.materials)
                            {
                                tempList.Add(itemMaterials);
                            }
                            itemMesh.sharedMaterials = tempList.ToArray();
                        }
                    }
                    catch
                    {

                    }
                    index++;
                }
            }
            else
            {
                // More textures than renderers: each renderer first gets count consecutive
                // textures, then the leftovers are handed out one per renderer. Example: 7
                // textures and 3 renderers give remainder 1 and count (7-1)/3 = 2.
                int remainder = textureList.Count % meshRenderers.Length;
                int count = 0;
                if (textureList.Count > meshRenderers.Length)
                {
                    count = (textureList.Count - remainder) / meshRenderers.Length;
                }
                else
                {
                    count = 1;
                }
                int index = 0;
                foreach (var itemMesh in meshRenderers)
                {
                    try
                    {
                        // Renderer index receives textures index*count through
                        // index*count+count-1. With 7 and 3, renderer 0 gets 0 and 1, renderer 1
                        // gets 2 and 3, and renderer 2 gets 4 and 5. Each pass prepends again, so
                        // the last texture of a group ends up in slot 0.
                        for (int j = 1; j <= count; j++)
                        {
                            if (textureList[index * count + j - 1] != null)
                            {
                                Material newMaterial = new Material(Shader.Find("Standard"));
                                newMaterial.name = "test" + (index * count + j - 1);
                                newMaterial.mainTexture = textureList[index * count + j - 1];
                                List<Material> tempList = new List<Material>();
                                tempList.Add(newMaterial);
                                foreach (var itemMaterials in itemMesh.materials)
                                {
                                    tempList.Add(itemMaterials);
                                }
                                itemMesh.sharedMaterials = tempList.ToArray();
                            }
                        }
                    }
                    catch
                    {

                    }
                    index++;
                }
                // This second pass hands out the leftover textures, starting at
                // meshRenderers.Length*count, beginning with the first renderer. With 7 and 3,
                // renderer 0 also gets texture 6. For renderer 1 the index 7 is past the end, so
                // the exception is swallowed and the loop continues; later renderers stay
                // untouched.
                index = 0;
                foreach (var itemMesh in meshRenderers)
                {
                    try
                    {
                        if (textureList[meshRenderers.Length*count + index] != null)
                        {
                            Material newMaterial = new Material(Shader.Find("Standard"));
                            newMaterial.name = "test" + meshRenderers.Length * count + index;
                            newMaterial.mainTexture = textureList[meshRenderers.Length * count + index];
                            List<Material> tempList = new List<Material>();
                            tempList.Add(newMaterial);
                            foreach (var itemMaterials in itemMesh.materials)
                            {
                                tempList.Add(itemMaterials);
                            }
                            itemMesh.sharedMaterials = tempList.ToArray();
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch
                    {

                    }
                    index++;
                }
            }
            // Only the local list is cleared; the materials still reference the textures.
            textureList.Clear();
        }
    }
}
