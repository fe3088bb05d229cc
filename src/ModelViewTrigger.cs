/*
 * Uploads video clips embedded in a model's VideoPlayers and then streams them back by URL. Start
 * finds every child VideoPlayer whose source is a clip. It renames each player to its clip name
 * and starts an upload coroutine per player. The coroutine reads the clip's source file from disk
 * and posts it as multipart form data. On success it switches the player to the returned URL and
 * plays it. DeleteUploadClipVideos reuses the players cached in Start and sends one delete request
 * per clip, using the same uuid scheme.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BestHTTP.JSON.LitJson;
using Mapbox.Map;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;

/// <summary>
/// 控制视频的播放替代代码控制
/// </summary>
public class ModelViewTrigger : MonoBehaviour
{
    /// <summary>
    /// Cached once in Start and reused by the delete path, so players added later are never
    /// uploaded or deleted.
    /// </summary>
    VideoPlayer[] videoPlayers;
    ObjectCtrl objectCtrl;

    private VideoPlayer video1;
    void Start()
    { 
        objectCtrl = gameObject.GetComponent<ObjectCtrl>();
        videoPlayers = gameObject.GetComponentsInChildren<VideoPlayer>();
        if (videoPlayers.Length != 0)
        {
            for (int i = 0; i < videoPlayers.Length; i++)
            {
                if (videoPlayers[i].source ==  VideoSource.VideoClip && videoPlayers[i].clip != null)
                {
                    // The clip name becomes the GameObject's name, and that name forms part of the
                    // uuid in both upload and delete. Renaming the object afterwards would break
                    // the match.
                    videoPlayers[i].name = videoPlayers[i].clip.name;
                    //接口修改，通过服务器的地址替换本地获取服务器的地址
                    UploadClipVideo("https://www.geoverse.example/api/v1/game/abVideo/save", videoPlayers[i].name, videoPlayers[i]);
                }
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
        }
    }


    public void UploadClipVideo(string url, string name, VideoPlayer video)
    {
        StartCoroutine(IEUploadClipVideo(url, name, video));
    }
    /// <summary>
    /// Reads the clip's originalPath from the local file system. File.ReadAllBytes throws if that
    /// file is absent, which ends the coroutine before any request is sent.
    /// </summary>
    IEnumerator IEUploadClipVideo(string url, string name, VideoPlayer video)
    { 
        Debug.LogError("clip地址为 = " + video.clip.originalPath + "     该地址是否存在 = " + System.IO.File.Exists(video.clip.originalPath));
        // The uuid combines the owning object's uuid with the clip name, which gives each player
        // within the model its own server record.
        List<IMultipartFormSection> paramters = new List<IMultipartFormSection>
        {
            new MultipartFormDataSection("id", " "),
            new MultipartFormDataSection("userId", objectCtrl.userID),
            new MultipartFormDataSection("sessionId", GameStart.SessionId),
            new MultipartFormDataSection("name", video.clip.name),
            new MultipartFormDataSection("fileType", "Video"),
            new MultipartFormDataSection("uuid", objectCtrl.uuid+"_"+name),
            new MultipartFormDataSection("fileName", "1.mp4"),
            new MultipartFormDataSection("description", "1"),
            new MultipartFormFileSection("file", System.IO.File.ReadAllBytes(video.clip.originalPath), "file.mp4", "mp4"),
        };
        using (UnityWebRequest request = UnityWebRequest.Post(url, paramters))
        {
            request.certificateHandler = new WebRequestCertHandle();
            yield return request.SendWebRequest();
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("上传视频失败 = " + request.error);
            }
            else
            {
                Debug.LogError("上传视频成功 = " + request.downloadHandler.text);
                // On success the player changes from clip to URL source. The URL is the response's
                // data.url with userId and an escaped sessionId appended, so it assumes data.url
                // already has a query string.
                video.source = VideoSource.Url; 
                JsonData jd = JsonMapper.ToObject(request.downloadHandler.text);
                video.url = jd["data"]["url"] + "&userId=" + GameStart.CurrentUserId + "&sessionId=" + System.Uri.EscapeDataString(GameStart.SessionId);
                video.Play();
            }
        }
    }

    #region 云端管理视频

    /// <summary>
    /// 再删除模型时删除云端模型,由于删除会出错(由于删除时会销毁，会导致再删除后视频还在再播放时会发生空错误)
    /// </summary>
    public async Task DeleteUploadClipVideos()
    {
        // Returns before any deletion finishes, because the coroutine is started by name and the
        // method does not await it.
        if (videoPlayers.Length == 0)
        {
            return;
        }
        StartCoroutine("IEDeleteUploadClipVideo");
    }
     
    /// <summary>
    /// Sends the deletions one at a time, waiting for each response before the next. Failures are
    /// logged and do not stop the loop.
    /// </summary>
    IEnumerator IEDeleteUploadClipVideo()
    {
        foreach (var item in videoPlayers)
        {
            if (item.clip != null)
            {
                string url = "https://www.geoverse.example/api/v1/game/abVideo/delete";
                List<IMultipartFormSection> paramters = new List<IMultipartFormSection>
                {
                    new MultipartFormDataSection("userId",   objectCtrl.userID),
                    new MultipartFormDataSection("sessionId", GameStart.SessionId),
                    new MultipartFormDataSection("uuid", objectCtrl.uuid +"_"+ item.name),
                    new MultipartFormDataSection("filePath", "https://media-relay.example:9527/api/v1/game/abVideo/download?uuid="+objectCtrl.uuid+"_"+item.name),  
                };
                 
                using (UnityWebRequest request = UnityWebRequest.Post(url, paramters))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    yield return request.SendWebRequest();
                    if (request.result != UnityWebRequest.Result.Success)
                    {
                        Debug.LogError("删除视频失败 = " + request.error);
                    }
                    else
                    {
                        Debug.LogError("删除视频成功 = " + request.downloadHandler.text);
                    } 
                }
            }
        }
       
    }
    #endregion
}
