/*
 * Builds one e-book object inside a placed art frame as a coroutine. It takes the cover image from
 * a local PNG cache or downloads it, instantiates the shared EBookPrefab, textures and sizes its
 * two face children, and then downloads every page listed in the object's url field. Cover and
 * pages are cached as PNG files in a per-user folder. Page paths are gathered in the shared
 * BookConstants.eBookImageList and copied into BookConstants.eBookDictionary under the book's
 * fileID. The two branches differ in scale, null guards and the info passed to ObjectCtrl, and
 * both end by switching off the parent frame's add-art, add-text, control and collider components.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using Battlehub.RTCommon;
using UnityEngine.UI;
using YooAsset;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// 绑定单个电子书
    /// </summary>
    IEnumerator BindSingleEBook(EBookObjData eBookObjData, GameObject parentObj, string coordinate)
    {
        // tex stays null when neither the cache nor the download yields an image. It is still
        // assigned as the material's main texture later, so the face then renders with no texture.
        Texture tex = null;
        Dictionary<string, UnityEngine.Object> cacheAsset = null;
        // cacheAsset refers to the same dictionary that the first asynchronous prefab load writes
        // into, so a prefab stored by one call is found by the ContainsKey test in every later
        // call.
        cacheAsset = MS.AssetMgr.Ins.assetObjsDict;
        string objType = eBookObjData.objectType;
        Debugger.Log("<color=red>eBookDatasTempList objectType============:" + objType + "++++++++++++++</color>");
        Debugger.Log("<color=red>eBookDatasTempList fileID============:" + eBookObjData.fileID + "++++++++++++++</color>");
        // Only the ArtEBook type takes this branch. Every other objectType, including an empty
        // one, goes to the else branch, which applies the full scale and guards against an empty
        // url and fileID.
        if (objType == EBookType.ArtEBook.ToString())
        {
            // Cover and page images share one folder per user name, such as
            // DownloadTempFilePath/UploadedPictures/<username>. The directory is created before
            // any read or write, so the later WriteAllBytes calls have a target.
            string pictFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures" + "/" + GameStart.username;
            if (!Directory.Exists(pictFolderPath))//如果不存在就创建file文件夹 
            {
                Directory.CreateDirectory(pictFolderPath);
            }
            // The file name joins the user id and the fileID, so user 7 with fileID p1 gives
            // EBook_7_p1.png. The same name is rebuilt after a download, which is what lets the
            // next call find the cached file here.
            string pictPath = pictFolderPath + "/" + "EBook" + "_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
            Debugger.Log("<color=red>eBookDatasTempList EBook============:" + pictPath + "++++++++++++++</color>");
            // The logged URL replaces the session id with asterisks, while the request itself
            // carries the real GameStart.SessionId.
            Debugger.Log("<color=red>eBookDatasTempList postUrl============:" + "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=***" + "&pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");
            // A cached file skips the network entirely. The 100x100 size passed to Texture2D is
            // only a starting size, because LoadImage resizes the texture to the decoded image.
            if (File.Exists(pictPath))
            {
                byte[] bytes = File.ReadAllBytes(pictPath);//字节
                Texture2D texture2D = new Texture2D(100, 100);//创建spirte材质
                texture2D.LoadImage(bytes);
                tex = texture2D;
            }
            else
            {
                // The cover is fetched from the same download endpoint as the pages, with fileID
                // passed as the pageUuid query value.
                string postUrl1 = "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookObjData.fileID;
                Debugger.Log("<color=red>eBookDatasTempList postUrl============:" + "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=***" + "&pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");
                // The using block disposes the request and its handlers once the response has been
                // read, after the try block finishes.
                using (UnityWebRequest www = UnityWebRequest.Get(postUrl1))
                {
                    //如果是HTTPS请求必须带上 不然编辑器下测试SSl拒绝 有出现打包服务器上不是https情况不能加载图片 打包到STEAM上不需要 不然本地发布加载不出来
                    www.certificateHandler = new WebRequestCertHandle();

                    www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");

                    www.SetRequestHeader("content-type", "application/json");
                    // The auth header value comes from CommonFunction.RSAEncrypt over the NetData
                    // key pair and is computed again for every request.
                    www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    //设置是否使用http head中expect字段，预期负担缓解
                    www.useHttpContinue = false;
                    // The coroutine pauses here until the request finishes. The yield sits outside
                    // the try because C# does not allow yield return inside a try block that has a
                    // catch clause.
                    yield return www.SendWebRequest();
                    // Any exception from decoding or writing the file is logged and swallowed, so
                    // the coroutine goes on to build the object with whatever tex holds.
                    try
                    {
                        // On a failed request only the error text is logged. tex stays null and
                        // nothing is written to the cache folder.
                        if (www.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(www.error);
                        }
                        else
                        {
                            //获取www请求
                            byte[] results = www.downloadHandler.data;
                            //创建spirte材质
                            Texture2D texture2D = new Texture2D(100, 100);
                            //填充拿到的材质
                            texture2D.LoadImage(results);
                            // The decoded texture, not the raw response bytes, is encoded to PNG
                            // before caching, so the cached file is a PNG whatever image format
                            // the server sent.
                            tex = texture2D;
                            string pagePath = pictFolderPath + "/" + "EBook" + "_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
                            Debugger.Log("<color=red>eBookDatasTempList pictFolderPath============:" + pictFolderPath + "++++++++++++++</color>");
                            // This check keeps any file that already exists. The path is only
                            // reached when the file was missing at the start, so normally the
                            // write goes ahead.
                            if (!File.Exists(pagePath))//如果不存在就创建file文件夹 
                            {
                                File.WriteAllBytes(pagePath, texture2D.EncodeToPNG());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.LogException(e);
                    }
                }
            }
            // The same key serves as the YooAsset location and as the key in the shared asset
            // dictionary.
            string ebookPath = "EBookPrefab";
            GameObject tempObj = null;
            // On a cache hit, Instantiate returns a clone, and its name is reset to the prefab's
            // name so the clone carries no "(Clone)" suffix.
            if (cacheAsset.ContainsKey(ebookPath))
            {
                tempObj = Instantiate(cacheAsset[ebookPath] as GameObject);
                tempObj.name = cacheAsset[ebookPath].name;
            }
            else
            {
                // On first use the prefab is loaded asynchronously, and the coroutine resumes when
                // the handle completes.
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(ebookPath);
                yield return handle;
                // The key is tested again because another coroutine may have cached the prefab
                // during the yield, and Dictionary.Add throws on a duplicate key.
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(ebookPath))
                {
                    MS.AssetMgr.Ins.assetObjsDict.Add(ebookPath, handle.AssetObject);
                }
                tempObj = Instantiate(handle.AssetObject as GameObject);
                tempObj.name = handle.AssetObject.name;
            }
            // Both branches tag the object ArtEBook, whatever its actual type.
            tempObj.tag = "ArtEBook";
            var exposeToEditor = tempObj.GetComponent<ExposeToEditor>();
            if (exposeToEditor != null)
            {
                exposeToEditor.CanTransform = false;
            }
            // Without a parent the clone is destroyed in the else part. The page downloads below
            // still run, and the method ends at the parentObj check after them.
            if (parentObj != null)
            {
                // The book is attached under the frame's ArtRoot child, and the AddArt placeholder
                // under ArtRoot is hidden because the slot is now filled. If ArtRoot is missing,
                // the book stays at the scene root but is still positioned and rotated.
                Transform artRootTransform = parentObj.transform.Find("ArtRoot");
                if (artRootTransform != null)
                {
                    tempObj.transform.parent = artRootTransform;
                    //隐藏默认加号
                    Transform addArtTransform = artRootTransform.Find("AddArt");
                    if (addArtTransform != null)
                    {
                        addArtTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Debugger.LogError("ArtPrefab's child ArtRoot is null.");
                }
                // The position data in eBookObjData.posData is only logged. The book always sits
                // at the local origin, with the stored rotation applied.
                tempObj.transform.localPosition = Vector3.zero;
                tempObj.transform.localEulerAngles = new Vector3(eBookObjData.rotaData.rotaX, eBookObjData.rotaData.rotaY, eBookObjData.rotaData.rotaZ);
                // This variant is shown at half the stored scale, so a scale of 3 gives a uniform
                // local scale of 1.5.
                tempObj.transform.localScale = Vector3.one * eBookObjData.scale / 2f;

                Debugger.Log("localPosition:" + eBookObjData.posData.posX + ": :" + eBookObjData.posData.posY + ": :" + eBookObjData.posData.posZ + "</color>");
                Debugger.Log("localEulerAngles:" + eBookObjData.rotaData.rotaX + ": :" + eBookObjData.rotaData.rotaY
                    + ": :" + eBookObjData.rotaData.rotaZ + "</color>");
                string objTypeString = objType;
                // Enum.Parse throws when objType names no ObjectType member. Here objType equals
                // the name of EBookType.ArtEBook, so it yields ObjectType.ArtEBook, which goes to
                // SetSpaceObjInfo while the ObjectCtrl field itself is set to EBook.
                ObjectType objectType = (ObjectType)Enum.Parse(typeof(ObjectType), objTypeString);
                tempObj.GetComponent<ObjectCtrl>().objectType = ObjectType.EBook;
                tempObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("0000", eBookObjData.fileID, eBookObjData.fileName, eBookObjData.describe,
                    eBookObjData.url, eBookObjData.seo, objectType);
                tempObj.layer = 17;//Ebook 17
                //关闭所有物体自带的碰撞检测，防止物体相撞产生的物理力
                Collider[] cds = tempObj.GetComponents<Collider>();
                if (cds.Length > 0)
                {
                    for (int i = 0; i < cds.Length; i++)
                    {
                        cds[i].isTrigger = false;
                    }
                }

                // The prefab must have at least two children: child 0 is the textured face and
                // child 1 is its companion copy. photoMain is the same object as photo1, so both
                // material assignments land on one renderer.
                GameObject photo1 = tempObj.transform.GetChild(0).gameObject;
                GameObject photo1Copy = tempObj.transform.GetChild(1).gameObject;
                GameObject photoMain = tempObj.transform.GetChild(0).gameObject;
                List<double> scaleList = new List<double>();
                // A new material is made for each book, tinted white and given the cover as its
                // main texture, so every book shows its own image.
                Material m = new Material(Shader.Find("Custom/NewSurfaceShader"));
                m.SetColor("_MainTint", Color.white);
                photoMain.GetComponent<MeshRenderer>().material = m;
                m.mainTexture = tex;
                photo1.GetComponent<MeshRenderer>().material = m;
                // The scale and position math below reads photo1's transform as it stands after
                // ToolMgr.Ins.GetObjSize has run with the cover texture.
                ToolMgr.Ins.GetObjSize(photo1, tex);
                photo1Copy.transform.localEulerAngles = photo1.transform.localEulerAngles;
                // The copy takes photo1's rotation and a scale that is slightly larger in y and z
                // and much thinner in x. For example, a photo1 scale of (2, 1.5, 0.1) becomes
                // (0.00199, 1.51, 0.11).
                photo1Copy.transform.localScale = new Vector3((photo1.transform.localScale.x - 0.01f) * 0.001f, photo1.transform.localScale.y + 0.01f, photo1.transform.localScale.z + 0.01f);
                photoMain.transform.localPosition = new Vector3(0, 0, 0);
                BoxCollider collider = tempObj.GetComponent<BoxCollider>();
                // The locally parsed objectType, not the ObjectCtrl field, chooses the layout in
                // this branch.
                if (objectType == ObjectType.EBook)
                {
                    // In the EBook layout the face is lifted by half its height so its bottom edge
                    // rests on the pivot. A y scale of 1.2 puts it at y 0.6, and the BoxCollider
                    // center moves up by the same amount. The root must carry a BoxCollider.
                    photo1.transform.localPosition = Vector3.up * (float)(photo1.transform.localScale.y / 2f);
                    photo1Copy.transform.localPosition = Vector3.up * (float)(photo1Copy.transform.localScale.y / 2f);
                    // 计算调整后的 boxCollider 中心位置
                    collider.center = Vector3.up * (float)(photo1.transform.localScale.y / 2f);
                }
                // In the ArtEBook layout the face, the copy and the collider all stay centred on
                // the pivot. This is the layout reached here, since objType is ArtEBook.
                if (objectType == ObjectType.ArtEBook)
                {
                    photo1.transform.localPosition = Vector3.zero;
                    photo1Copy.transform.localPosition = Vector3.zero;
                    collider.center =  Vector3.zero;
                }
            }
            else
            {
                // Without a parent there is nowhere to put the book, so the clone is discarded.
                // yield return null waits only one frame, and the method then continues with the
                // page downloads.
                Destroy(tempObj);
                yield return null;
            }
            // The page list is shared across calls, so it is cleared first. By the time the copy
            // below is taken, it holds only this book's pages.
            BookConstants.eBookImageList.Clear();
            // url lists page ids separated by '|', so "p1|p2|p3" gives three requests. url must
            // not be null here, and an empty string still gives one request with an empty page id.
            string allUrl = eBookObjData.url;
            string[] urls = allUrl.Split('|');
            Debugger.Log("<color=red>eBookDatasTempList allUrl:" + allUrl + "++++++++++++++</color>");
            Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + urls.Length + "++++++++++++++</color>");
            for (int j = 0; j < urls.Length; j++)
            {
                string pageUuid = urls[j];
                Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);
                // Each page uses the same download endpoint and header set as the cover, with the
                // page id passed as pageUuid.
                string postUrl = "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;
                Debugger.Log("<color=red>eBookDatasTempList postUrls============:" + "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=***" + "&pageUuid=" + pageUuid + "++++++++++++++</color>");
                using (UnityWebRequest www = UnityWebRequest.Get(postUrl))
                {
                    //如果是HTTPS请求必须带上 不然编辑器下测试SSl拒绝 有出现打包服务器上不是https情况不能加载图片 打包到STEAM上不需要 不然本地发布加载不出来
                    www.certificateHandler = new WebRequestCertHandle();

                    www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");

                    www.SetRequestHeader("content-type", "application/json");
                    www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    //设置是否使用http head中expect字段，预期负担缓解
                    www.useHttpContinue = false;
                    // Pages are fetched one after another, each waiting for the previous response,
                    // so a book of n pages takes n round trips.
                    yield return www.SendWebRequest();
                    try
                    {
                        // A failed page is logged and skipped. The list can therefore end up
                        // shorter than the url list, and its order follows only the successful
                        // downloads.
                        if (www.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(" get UnityWebRequest.Result error!error:" + www.error);
                        }
                        else
                        {
                            //获取www请求
                            byte[] results = www.downloadHandler.data;
                            //创建spirte材质
                            Texture2D texture2D = new Texture2D(100, 100);
                            //填充拿到的材质
                            texture2D.LoadImage(results);
                            tex = texture2D;
                            // Page files follow the cover's naming but use the page id, so page p2
                            // for user 7 gives EBook_7_p2.png.
                            string newPictPath = pictFolderPath + "/" + "EBook" + "_" + GameStart.CurrentUserId + "_" + pageUuid + ".png";
                            Debugger.Log("eBookDatasTempList newPictPath:" + newPictPath);
                            // The path is added whether the file is new or already existed. An
                            // existing file is not rewritten, and the list still records every
                            // successful page.
                            if (!File.Exists(newPictPath))//如果不存在就创建file文件夹 
                            {
                                File.WriteAllBytes(newPictPath, texture2D.EncodeToPNG());
                                BookConstants.eBookImageList.Add(newPictPath);
                            }
                            else
                            {
                                BookConstants.eBookImageList.Add(newPictPath);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.Log("eBookDatasList:" + e);
                    }
                }
                pageUuid = null;
            }
            Debugger.Log("BookConstants.BookConstants.eBookImageList.Count:" + BookConstants.eBookImageList.Count);
            foreach (var paths in BookConstants.eBookImageList)
            {
                Debugger.Log("eBookDatasTempList[i].fileID:" + eBookObjData.fileID + "   BookConstants.eBookImageListpaths:" + paths);
            }
            // The copy separates the dictionary entry from the shared list, which the next call
            // clears.
            List<string> tempList2 = new List<string>(BookConstants.eBookImageList);
            // Only the first bind for a fileID is stored. Later binds of the same book leave the
            // earlier page list in place, even if the url has changed.
            if (!BookConstants.eBookDictionary.ContainsKey(eBookObjData.fileID))
            {
                BookConstants.eBookDictionary.Add(eBookObjData.fileID, tempList2);
            }
            pictFolderPath = null;
            ebookPath = null;
            urls = null;
        }
        else
        {
            // This branch uses the same cache folder and cover lookup as the ArtEBook branch. The
            // differences are the full scale, the extra argument to SetSpaceObjInfo, and the
            // guards for an empty url and fileID.
            string pictFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures" + "/" + GameStart.username;
            if (!Directory.Exists(pictFolderPath))//如果不存在就创建file文件夹 
            {
                Directory.CreateDirectory(pictFolderPath);
            }
            string pictPath = pictFolderPath + "/" + "EBook" + "_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
            Debugger.Log("<color=red>eBookDatasTempList EBook============:" + pictPath + "++++++++++++++</color>");
            Debugger.Log("<color=red>eBookDatasTempList postUrl============:" + "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=***" + "&pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");
            // As above, a cached PNG avoids the request, and LoadImage sizes the texture to the
            // image.
            if (File.Exists(pictPath))
            {
                byte[] bytes = File.ReadAllBytes(pictPath);//字节
                Texture2D texture2D = new Texture2D(100, 100);//创建spirte材质
                texture2D.LoadImage(bytes);
                tex = texture2D;
            }
            else
            {
                string postUrl1 = "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookObjData.fileID;
                Debugger.Log("<color=red>eBookDatasTempList postUrl============:" + "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=***" + "&pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");
                // The cover download here has the same headers, error logging and PNG caching as
                // in the ArtEBook branch.
                using (UnityWebRequest www = UnityWebRequest.Get(postUrl1))
                {
                    //如果是HTTPS请求必须带上 不然编辑器下测试SSl拒绝 有出现打包服务器上不是https情况不能加载图片 打包到STEAM上不需要 不然本地发布加载不出来
                    www.certificateHandler = new WebRequestCertHandle();

                    www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");

                    www.SetRequestHeader("content-type", "application/json");
                    www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    //设置是否使用http head中expect字段，预期负担缓解
                    www.useHttpContinue = false;
                    yield return www.SendWebRequest();
                    try
                    {
                        if (www.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(www.error);
                        }
                        else
                        {
                            //获取www请求
                            byte[] results = www.downloadHandler.data;
                            //创建spirte材质
                            Texture2D texture2D = new Texture2D(100, 100);
                            //填充拿到的材质
                            texture2D.LoadImage(results);
                            tex = texture2D;
                            string pagePath = pictFolderPath + "/" + "EBook" + "_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
                            Debugger.Log("<color=red>eBookDatasTempList pictFolderPath============:" + pictFolderPath + "++++++++++++++</color>");
                            if (!File.Exists(pagePath))//如果不存在就创建file文件夹 
                            {
                                File.WriteAllBytes(pagePath, texture2D.EncodeToPNG());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.LogException(e);
                    }
                }
            }
            string ebookPath = "EBookPrefab";

            GameObject tempObj = null;
            // The prefab cache is used the same way as above: the dictionary is checked again
            // after the asynchronous load before Add is called.
            if (cacheAsset.ContainsKey(ebookPath))
            {
                tempObj = Instantiate(cacheAsset[ebookPath] as GameObject);
                tempObj.name = cacheAsset[ebookPath].name;
            }
            else
            {
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(ebookPath);
                yield return handle;
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(ebookPath))
                {
                    MS.AssetMgr.Ins.assetObjsDict.Add(ebookPath, handle.AssetObject);
                }
                tempObj = Instantiate(handle.AssetObject as GameObject);
                tempObj.name = handle.AssetObject.name;
            }
            tempObj.tag = "ArtEBook";
            var exposeToEditor = tempObj.GetComponent<ExposeToEditor>();
            if (exposeToEditor != null)
            {
                exposeToEditor.CanTransform = false;
            }
            if (parentObj != null)
            {
                Transform artRootTransform = parentObj.transform.Find("ArtRoot");
                if (artRootTransform != null)
                {
                    tempObj.transform.parent = artRootTransform;
                    //隐藏默认加号
                    Transform addArtTransform = artRootTransform.Find("AddArt");
                    if (addArtTransform != null)
                    {
                        addArtTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // A missing ArtRoot is logged at normal level here, and the book stays at the
                    // scene root.
                    Debugger.Log("ArtPrefab's child ArtRoot is null.");
                }
                tempObj.transform.localPosition = Vector3.zero;
                tempObj.transform.localEulerAngles = new Vector3(eBookObjData.rotaData.rotaX, eBookObjData.rotaData.rotaY, eBookObjData.rotaData.rotaZ);
                // Unlike the ArtEBook branch, the stored scale is used in full, so a scale of 3
                // gives (3, 3, 3).
                tempObj.transform.localScale = new Vector3(eBookObjData.scale, eBookObjData.scale, eBookObjData.scale);
                var objectCtrl = tempObj.GetComponent<ObjectCtrl>();
                // The ObjectCtrl field is set to EBook for every type that reaches this branch,
                // and this field later picks the layout.
                objectCtrl.objectType = ObjectType.EBook;
                Debugger.Log(" pictureDatasList[i].url：" + eBookObjData.url);
                // The trailing argument repeats seo, and the type passed is always EBook.
                tempObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("0000", eBookObjData.fileID, eBookObjData.fileName, eBookObjData.describe,
                    eBookObjData.url, eBookObjData.seo, ObjectType.EBook,eBookObjData.seo); ;
                tempObj.layer = 17;//Ebook
                                   //关闭所有物体自带的碰撞检测，防止物体相撞产生的物理力
                Collider[] cds = tempObj.GetComponents<Collider>();
                if (cds.Length > 0)
                {
                    for (int i = 0; i < cds.Length; i++)
                    {
                        cds[i].isTrigger = false;
                    }
                }

                GameObject photo1 = tempObj.transform.GetChild(0).gameObject;
                GameObject photo1Copy = tempObj.transform.GetChild(1).gameObject;
                Material m = new Material(Shader.Find("Custom/NewSurfaceShader"));
                m.SetColor("_MainTint", Color.white);
                photo1.GetComponent<MeshRenderer>().material = m;
                m.mainTexture = tex;
                ToolMgr.Ins.GetObjSize(photo1, tex);
                // Here the copy also takes photo1's position before the layout step moves both
                // objects.
                photo1Copy.transform.localPosition = photo1.transform.localPosition;
                photo1Copy.transform.localEulerAngles = photo1.transform.localEulerAngles;
                photo1Copy.transform.localScale = new Vector3((photo1.transform.localScale.x - 0.01f) * 0.001f, photo1.transform.localScale.y + 0.01f, photo1.transform.localScale.z + 0.01f);

                // 获取模型的 boxCollider 组件
                var boxCollider = tempObj.GetComponent<BoxCollider>();
                // The field was set to EBook above, so the lifted layout applies unless
                // SetSpaceObjInfo changed objectType. Both layouts need a BoxCollider on the root.
                if (objectCtrl.objectType == ObjectType.EBook)
                {
                    photo1.transform.localPosition = Vector3.up * (float)(photo1.transform.localScale.y / 2f);
                    photo1Copy.transform.localPosition = Vector3.up * (float)(photo1Copy.transform.localScale.y / 2f);
                    // 计算调整后的 boxCollider 中心位置
                    boxCollider.center = Vector3.up * (float)(photo1.transform.localScale.y / 2f);
                }
                if (objectCtrl.objectType == ObjectType.ArtEBook)
                {
                    photo1.transform.localPosition = Vector3.zero;
                    photo1Copy.transform.localPosition = Vector3.zero;
                    boxCollider.center =  Vector3.zero;
                }
            }
            else
            {
                Destroy(tempObj);
                yield return null;
            }

            BookConstants.eBookImageList.Clear();
            string allUrl = eBookObjData.url;
            string[] urls = null;
            // A null or empty url skips all page requests and leaves the shared list empty, so the
            // book is recorded with zero pages.
            if (!string.IsNullOrEmpty(allUrl))
            {
                urls = allUrl.Split('|');
                Debugger.Log("<color=red>eBookDatasTempList allUrl:" + allUrl + "++++++++++++++</color>");
                Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + urls.Length + "++++++++++++++</color>");
                if (urls.Length != 0)
                {
                    for (int j = 0; j < urls.Length; j++)
                    {
                        string pageUuid = urls[j];
                        Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);
                        string postUrls = "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;
                        Debugger.Log("<color=red>eBookDatasTempList postUrls============:" + "https://www.pagevault.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=***" + "&pageUuid=" + pageUuid + "++++++++++++++</color>");
                        using (UnityWebRequest www = UnityWebRequest.Get(postUrls))
                        {
                            //如果是HTTPS请求必须带上 不然编辑器下测试SSl拒绝 有出现打包服务器上不是https情况不能加载图片 打包到STEAM上不需要 不然本地发布加载不出来
                            www.certificateHandler = new WebRequestCertHandle();

                            www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            www.SetRequestHeader("Access-Control-Max-Age", "3600");
                            www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            www.SetRequestHeader("Access-Control-Expose-Headers", "*");

                            www.SetRequestHeader("content-type", "application/json");
                            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            //设置是否使用http head中expect字段，预期负担缓解
                            www.useHttpContinue = false;
                            yield return www.SendWebRequest();
                            try
                            {
                                if (www.result != UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log(" get UnityWebRequest.Result error!error:" + www.error);
                                }
                                else
                                {
                                    //获取www请求
                                    byte[] results = www.downloadHandler.data;
                                    //创建spirte材质
                                    Texture2D texture2D = new Texture2D(100, 100);
                                    //填充拿到的材质
                                    texture2D.LoadImage(results);

                                    tex = texture2D;
                                    string newPictPath = pictFolderPath + "/" + "EBook" + "_" + GameStart.CurrentUserId + "_" + pageUuid + ".png";
                                    Debugger.Log("eBookDatasTempList newPictPath:" + newPictPath);
                                    if (!File.Exists(newPictPath))//如果不存在就创建file文件夹 
                                    {
                                        File.WriteAllBytes(newPictPath, texture2D.EncodeToPNG());
                                        BookConstants.eBookImageList.Add(newPictPath);
                                    }
                                    else
                                    {
                                        BookConstants.eBookImageList.Add(newPictPath);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debugger.Log("eBookDatasList:" + e);
                            }
                        }
                        pageUuid = null;
                    }
                }
            }
            Debugger.Log("BookConstants.BookConstants.eBookImageList.Count:" + BookConstants.eBookImageList.Count);
            foreach (var paths in BookConstants.eBookImageList)
            {
                Debugger.Log("eBookDatasTempList[i].fileID:" + eBookObjData.fileID + "   BookConstants.eBookImageListpaths:" + paths);
            }
            List<string> tempList2 = new List<string>(BookConstants.eBookImageList);
            // Books without a fileID are not recorded, and an existing entry for the same id is
            // kept.
            if (!string.IsNullOrEmpty(eBookObjData.fileID) && !BookConstants.eBookDictionary.ContainsKey(eBookObjData.fileID))
            {
                BookConstants.eBookDictionary.Add(eBookObjData.fileID, tempList2);
            }
            pictFolderPath = null;
            ebookPath = null;
            urls = null;
        }

        // Both branches reach this point. Without a parent, the method ends before touching any
        // frame components.
        if (parentObj == null)
        {
            yield break;
        }
        // Once the frame holds a book, its ArtCtrl stops creating a new art object and hides its
        // add prompt. The component is then disabled, so its per-frame updates stop.
        var tempParentObj = parentObj.GetComponent<ArtCtrl>();
        if (tempParentObj != null)
        {
            tempParentObj.isNeedCreateAddArtObj = false;
            tempParentObj.DisableAddArt();
            tempParentObj.enabled = false;
        }
        // The frame's TextCtrl is handled the same way: its add-text prompt is hidden and the
        // component is disabled.
        var tempParentObj1 = parentObj.GetComponent<TextCtrl>();
        if (tempParentObj1 != null)
        {
            tempParentObj1.DisableAddText();
            tempParentObj1.enabled = false;
        }
        // The frame's own ObjectCtrl and BoxCollider are turned off too. A disabled collider no
        // longer takes part in physics queries, so only the book's collider remains in that spot.
        var tempParentObj2 = parentObj.GetComponent<ObjectCtrl>();
        if (tempParentObj2 != null)
        {
            tempParentObj2.enabled = false;
        }
        var tempParentObj3 = parentObj.GetComponent<BoxCollider>();
        if (tempParentObj3 != null)
        {
            tempParentObj3.enabled =false;
        }
    }
    
}
