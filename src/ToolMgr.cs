using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Text;
using MS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TriLibCore;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

/// <summary>
/// Shared tools: starts the web requests of ServerSpaceDataRequester (and the few it lacks) on this
/// object's coroutines, and holds the small scene and number helpers the other classes call.
/// </summary>
public class ToolMgr : SingletonMono<ToolMgr>
{
    private readonly ServerSpaceDataRequester requester = new ServerSpaceDataRequester();

    /// <summary>Background tracks; LocalData.currBGMsIndex picks one.</summary>
    public List<string> bgmNames = new List<string> { "BGM" };

    /// <summary>Client for the calls whose callers wait for the answer in the same frame.</summary>
    private static readonly HttpClient syncClient = new HttpClient(new HttpClientHandler
    {
        // Accepts any certificate, as WebRequestCertHandle does.
        ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => true
    });

    /// <summary>Loads the product listings once, so Constant.productDict holds the prices the media lists show.</summary>
    protected override void Awake()
    {
        base.Awake();
        StartCoroutine(requester.GetSpaceProductsData());
    }

    #region Requests of ServerSpaceDataRequester

    public void AddABObjMessage(string materialInfoId, string content, string parentId, Action<string, string> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.AddABObjMessage(materialInfoId, content, parentId, callBack, errorCallBack));
    }

    public void AddPhotoBoothMessage(string materialInfoId, string content, string parentId, string mediaIndexId, string fildedId,
        Action<string, string> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.AddPhotoBoothMessage(materialInfoId, content, parentId, mediaIndexId, fildedId, callBack, errorCallBack));
    }

    public void AddSpaceMessage(string spaceId, string content, string parentId, Action<string, string> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.AddSpaceMessage(spaceId, content, parentId, callBack, errorCallBack));
    }

    public void AddSpaceViews(string spaceId, Action<string> callBack)
    {
        StartCoroutine(requester.AddSpaceViews(spaceId, callBack));
    }

    public void CheckABObjMessages(string materialInfoId, Action<ABObjMessageData> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.CheckABObjMessages(materialInfoId, callBack, errorCallBack));
    }

    public void CheckPhotoBoothMessages(string materialInfoId, string mediaIndexId, string fildedId, Action<PhotoBoothMessageData> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.CheckPhotoBoothMessages(materialInfoId, mediaIndexId, fildedId, callBack, errorCallBack));
    }

    public void CheckSpaceMessages(string spaceId, Action<SpaceMessageData> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.CheckSpaceMessages(spaceId, callBack, errorCallBack));
    }

    public void CheckWhetherLikeSpace(string spaceId, Action<string, bool> callBack)
    {
        StartCoroutine(requester.CheckWhetherLikeSpace(spaceId, callBack));
    }

    public void DeleteABObjMessage(string materialInfoId, string id, Action callBack, Action errorCallBack)
    {
        StartCoroutine(requester.DeleteABObjMessage(materialInfoId, id, callBack, errorCallBack));
    }

    public void DeletePhotoBoothMessage(string materialInfoId, string id, Action callBack, Action errorCallBack)
    {
        StartCoroutine(requester.DeletePhotoBoothMessage(materialInfoId, id, callBack, errorCallBack));
    }

    public void DeleteSpaceMessage(string spaceId, string id, Action callBack, Action errorCallBack)
    {
        StartCoroutine(requester.DeleteSpaceMessage(spaceId, id, callBack, errorCallBack));
    }

    public void DetectLottery(Action<ServerLotteryData> callBack)
    {
        StartCoroutine(requester.DetectLottery(callBack));
    }

    public void DownloadSpaceFile(FileType fileType, FileData fileData, string id, bool isDownloadThumbnailFile,
        Action<FileType, FileData, string, byte[]> callBack)
    {
        StartCoroutine(requester.DownloadSpaceFile(fileType, fileData, id, isDownloadThumbnailFile, callBack));
    }

    public void GetPlayerAroundSpacesData(string lon, string lat, Action<AroundSpacesId> callBack)
    {
        StartCoroutine(requester.GetPlayerAroundSpacesData(lon, lat, callBack));
    }

    public void GetSpaceCurrMusicPlayingTimes(string spaceId, Action<string, ServerCurrPlayingMusicInfo> callBack)
    {
        StartCoroutine(requester.GetSpaceCurrMusicPlayingTimes(spaceId, callBack));
    }

    /// <summary>Without an error callback a failure is only logged.</summary>
    public void GetSpaceData(string spaceId, Action<NewSpaceData> callBack, Action errorCallBack = null)
    {
        Action onError = errorCallBack ?? (() => Debugger.Log("GetSpaceData failed: " + spaceId));
        StartCoroutine(requester.GetSpaceData(spaceId, callBack, onError));
    }

    public void GetSpaceFilesData(FileType fileType, Action<SpaceFiles> callBack)
    {
        StartCoroutine(requester.GetSpaceFilesData(fileType, callBack));
    }

    public void LikeOrNoLikeABObjMessage(string materialInfoId, string id, string likeStatus, Action<string, string> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.LikeOrNoLikeABObjMessage(materialInfoId, id, likeStatus, callBack, errorCallBack));
    }

    public void LikeOrNoLikePhotoBoothMessage(string materialInfoId, string id, string likeStatus, Action<string, string> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.LikeOrNoLikePhotoBoothMessage(materialInfoId, id, likeStatus, callBack, errorCallBack));
    }

    public void LikeOrNoLikeSpaceMessage(string spaceId, string id, string likeStatus, Action<string, string> callBack, Action errorCallBack)
    {
        StartCoroutine(requester.LikeOrNoLikeSpaceMessage(spaceId, id, likeStatus, callBack, errorCallBack));
    }

    public void PlayerIntoSpace(string spaceId, Action callBack)
    {
        StartCoroutine(requester.PlayerIntoSpace(spaceId, callBack));
    }

    public void PlayerLeftSpace(Action callBack = null)
    {
        StartCoroutine(requester.PlayerLeftSpace(callBack));
    }

    public void SpaceBindPlayList(string spaceId, string playlistId, Action callBack)
    {
        StartCoroutine(requester.SpaceBindPlayList(spaceId, playlistId, callBack));
    }

    public void SpaceLikeOrNoLike(string spaceId, Action<string> callBack)
    {
        StartCoroutine(requester.SpaceLikeOrNoLike(spaceId, callBack));
    }

    #endregion

    #region Requests ServerSpaceDataRequester lacks

    /// <summary>Likes or unlikes a world object; the callback gets the server's data.</summary>
    public void ABLikes(string objInWorldId, Action<string> callBack, Action errorCallBack)
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/like?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId + "&materialInfoId=" + objInWorldId;
        StartCoroutine(IEPost(url, "ABLikes", data => callBack?.Invoke(data), errorCallBack));
    }

    /// <summary>Counts one view of a world object; the callback gets the new count.</summary>
    public void ABViews(string objInWorldId, Action<string> callBack, Action errorCallBack)
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/view?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId + "&materialInfoId=" + objInWorldId;
        StartCoroutine(IEPost(url, "ABViews", data => callBack?.Invoke(data), errorCallBack));
    }

    /// <summary>Asks whether the user likes the world object; the callback gets its id and the answer.</summary>
    public void CheckWhetherLikeAB(string objInWorldId, Action<string, bool> callBack, Action errorCallBack)
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/like/check?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId + "&materialInfoId=" + objInWorldId;
        UnityWebRequest www = UnityWebRequest.Get(url);
        StartCoroutine(IESend(www, "CheckWhetherLikeAB", data => callBack?.Invoke(objInWorldId, bool.Parse(data)), errorCallBack));
    }

    /// <summary>Adds points to the user; the reply's points, experience, grade and ratio go to GameStart.</summary>
    public void AddIntegralValue(string value)
    {
        string url = GameStart.BaseURI + "/api/v1/game/integral/addIntegralValue?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId + "&integral=" + value;
        StartCoroutine(IEPost(url, "AddIntegralValue", data =>
        {
            JObject jo = JObject.Parse(data);
            GameStart.integral = (string)jo["integral"];
            GameStart.exp = (string)jo["exp"];
            GameStart.grade = (string)jo["grade"];
            GameStart.propportion = (string)jo["propportion"];
        }, null));
    }

    /// <summary>Makes a playlist of the tracks; the callback gets its id.</summary>
    public void CreatePlaylist(List<MusicModel> musicModels, Action<string> callBack)
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/space/createplaylist?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId;
        byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(musicModels ?? new List<MusicModel>()));
        UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
        www.SetRequestHeader("content-type", "application/json");
        StartCoroutine(IESend(www, "CreatePlaylist", data => callBack?.Invoke(data), null));
    }

    /// <summary>Saves the space's template (JSON) as its detail; the callback gets the space id.</summary>
    public void HttpUpdateSpaceDetailData(string spaceId, string detailJson, Action<string> callBack)
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/space/updatedetail?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId;
        WWWForm form = new WWWForm();
        form.AddField("spaceId", spaceId);
        form.AddField("detail", detailJson);
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        StartCoroutine(IESend(www, "HttpUpdateSpaceDetailData", data => callBack?.Invoke(spaceId), null));
    }

    /// <summary>
    /// Downloads every track of the list; the callback gets the clips by music id once all have
    /// finished (a failed track is left out).
    /// </summary>
    public void DownloadSpaceAllMusics(List<MusicModel> musicModels, string spaceId, Action<Dictionary<string, AudioClip>> callBack)
    {
        StartCoroutine(IEDownloadSpaceAllMusics(musicModels, spaceId, callBack));
    }

    private IEnumerator IEDownloadSpaceAllMusics(List<MusicModel> musicModels, string spaceId, Action<Dictionary<string, AudioClip>> callBack)
    {
        var clips = new Dictionary<string, AudioClip>();
        if (musicModels != null)
        {
            foreach (MusicModel music in musicModels)
            {
                if (string.IsNullOrEmpty(music.MusicId) || clips.ContainsKey(music.MusicId))
                {
                    continue;
                }
                yield return IEDownloadMusic(music.MusicId, spaceId, music.MusicExtensions, clip => clips[music.MusicId] = clip);
            }
        }
        callBack?.Invoke(clips);
    }

    /// <summary>
    /// Downloads one track of the space ("mp3", "wav", "ogg" by ext); the clip is kept in
    /// LocalData.currSpaceMusicAudioClipsDict and handed to the callback with the space id.
    /// </summary>
    public void DownloadBindSpaceSingleMusic(string musicId, string spaceId, string ext, Action<string, AudioClip> callBack)
    {
        StartCoroutine(IEDownloadMusic(musicId, spaceId, ext, clip =>
        {
            if (LocalData.currSpaceMusicAudioClipsDict == null)
            {
                LocalData.currSpaceMusicAudioClipsDict = new Dictionary<string, AudioClip>();
            }
            LocalData.currSpaceMusicAudioClipsDict[musicId] = clip;
            callBack?.Invoke(spaceId, clip);
        }));
    }

    private IEnumerator IEDownloadMusic(string musicId, string spaceId, string ext, Action<AudioClip> onClip)
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/space/music/download?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&id=" + musicId;
        using UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioTypeOf(ext));
        SetHeaders(www);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("DownloadMusic " + musicId + ": " + www.error);
            yield break;
        }
        AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
        if (clip == null)
        {
            Debugger.Log("DownloadMusic " + musicId + ": no clip");
            yield break;
        }
        clip.name = musicId;
        onClip(clip);
    }

    private static AudioType AudioTypeOf(string ext)
    {
        switch ((ext ?? "").Trim('.').ToLowerInvariant())
        {
            case "wav":
                return AudioType.WAV;
            case "ogg":
                return AudioType.OGGVORBIS;
            case "aif":
            case "aiff":
                return AudioType.AIFF;
            default:
                return AudioType.MPEG;
        }
    }

    /// <summary>Whether the user may enter the ticketed space (paid, or its owner). Blocks until the answer.</summary>
    public bool GetTicketPayInfo(string spaceId)
    {
        string data = GetDataSync("/api/v1/game/editor/space/ticketpayinfo", "&spaceId=" + spaceId);
        return data != null && bool.Parse(data);
    }

    /// <summary>The space's ticket prices; null when the request fails. Blocks until the answer.</summary>
    public TicketModel GetTicketData(string spaceId)
    {
        string data = GetDataSync("/api/v1/game/editor/space/ticketdata", "&spaceId=" + spaceId);
        return data == null ? null : JsonConvert.DeserializeObject<TicketModel>(data);
    }

    /// <summary>
    /// Uploads a file and its thumbnail with the form fields; returns the raw reply text, or the
    /// error text. Blocks until the answer.
    /// </summary>
    public string UploadMaterial(string filePath, string thumbnailPath, NameValueCollection fields)
    {
        try
        {
            using var content = new MultipartFormDataContent();
            if (fields != null)
            {
                foreach (string key in fields.AllKeys)
                {
                    content.Add(new StringContent(fields[key] ?? ""), key);
                }
            }
            content.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));
            if (!string.IsNullOrEmpty(thumbnailPath) && File.Exists(thumbnailPath))
            {
                content.Add(new ByteArrayContent(File.ReadAllBytes(thumbnailPath)), "thumbnail", Path.GetFileName(thumbnailPath));
            }
            var message = new HttpRequestMessage(HttpMethod.Post, GameStart.BaseURI + "/api/v1/game/editor/material/upload") { Content = content };
            return SendSync(message);
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
            return e.Message;
        }
    }

    /// <summary>GETs the path with the user's ids and returns the envelope's data as text, or null.</summary>
    private string GetDataSync(string path, string query)
    {
        try
        {
            string url = GameStart.BaseURI + path + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + query;
            string respText = SendSync(new HttpRequestMessage(HttpMethod.Get, url));
            Debugger.Log(path + " " + respText);
            if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
            {
                return DataText(JObject.Parse(respText)["data"]);
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        return null;
    }

    private static string SendSync(HttpRequestMessage message)
    {
        message.Headers.TryAddWithoutValidation("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        using HttpResponseMessage response = syncClient.Send(message);
        using var reader = new StreamReader(response.Content.ReadAsStream());
        return reader.ReadToEnd();
    }

    /// <summary>The headers every request of the game carries.</summary>
    private static void SetHeaders(UnityWebRequest www)
    {
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
    }

    /// <summary>A scalar data as its text, an object or array as JSON.</summary>
    private static string DataText(JToken data)
    {
        if (data == null || data.Type == JTokenType.Null)
        {
            return "";
        }
        return data is JValue v ? v.ToString() : data.ToString(Formatting.None);
    }

    private IEnumerator IEPost(string url, string name, Action<string> onData, Action errorCallBack)
    {
        return IESend(UnityWebRequest.PostWwwForm(url, string.Empty), name, onData, errorCallBack);
    }

    /// <summary>
    /// Sends the request; on a 200 envelope onData gets the data as text, else (or when onData
    /// throws) the error callback runs.
    /// </summary>
    private IEnumerator IESend(UnityWebRequest www, string name, Action<string> onData, Action errorCallBack)
    {
        using (www)
        {
            SetHeaders(www);
            www.useHttpContinue = false;
            yield return www.SendWebRequest();

            try
            {
                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(name + " " + www.error);
                    errorCallBack?.Invoke();
                }
                else
                {
                    string respText = www.downloadHandler.text;
                    Debugger.Log(name + " " + respText);
                    if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                    {
                        onData(DataText(JObject.Parse(respText)["data"]));
                    }
                    else
                    {
                        errorCallBack?.Invoke();
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
                errorCallBack?.Invoke();
            }
        }
    }

    #endregion

    #region Helpers

    /// <summary>Puts the object and all its children on the layer.</summary>
    public void ChangeLayer(GameObject obj, int layer)
    {
        if (obj == null)
        {
            return;
        }
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            ChangeLayer(child.gameObject, layer);
        }
    }

    /// <summary>
    /// Sizes a picture board to the texture's proportions: local y is the height, z the width,
    /// x the depth. With keepHeight the height stays 1 and the width follows; otherwise the longer
    /// side is 1. Returns [width, height].
    /// </summary>
    public List<double> GetObjSize(GameObject obj, Texture texture, bool keepHeight = true, float depth = 0.05f)
    {
        var size = new List<double>();
        if (obj == null || texture == null || texture.width <= 0 || texture.height <= 0)
        {
            return size;
        }
        double ratio = (double)texture.width / texture.height;
        double width, height;
        if (keepHeight || ratio <= 1)
        {
            height = 1;
            width = ratio;
        }
        else
        {
            width = 1;
            height = 1 / ratio;
        }
        obj.transform.localScale = new Vector3(depth, (float)height, (float)width);
        size.Add(width);
        size.Add(height);
        return size;
    }

    /// <summary>Gives the object one BoxCollider around all its renderers.</summary>
    public void AddEnclosingBoxCollider(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
        if (renderers.Length == 0)
        {
            return;
        }
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        BoxCollider box = obj.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = obj.AddComponent<BoxCollider>();
        }
        Vector3 scale = obj.transform.lossyScale;
        box.center = obj.transform.InverseTransformPoint(bounds.center);
        box.size = new Vector3(Div(bounds.size.x, scale.x), Div(bounds.size.y, scale.y), Div(bounds.size.z, scale.z));
    }

    private static float Div(float a, float b)
    {
        return Mathf.Approximately(b, 0f) ? a : Mathf.Abs(a / b);
    }

    /// <summary>Makes an input field's text parseable as a number: "," becomes ".", a bare or leading point gets a 0, a trailing point goes.</summary>
    public string SwitchPointStr(string str)
    {
        string s = (str ?? "").Trim().Replace(',', '.');
        if (s == "" || s == "." || s == "-" || s == "-.")
        {
            return "0";
        }
        if (s.StartsWith("-."))
        {
            s = "-0" + s.Substring(1);
        }
        else if (s.StartsWith("."))
        {
            s = "0" + s;
        }
        if (s.EndsWith("."))
        {
            s = s.Substring(0, s.Length - 1);
        }
        return s;
    }

    /// <summary>The texture's size scaled so its longer side is maxLength, as whole numbers [width, height].</summary>
    public int[] SetRelativeLength(float maxLength, Texture texture)
    {
        float w = texture.width;
        float h = texture.height;
        if (w <= 0 || h <= 0)
        {
            return new int[] { (int)maxLength, (int)maxLength };
        }
        if (w >= h)
        {
            return new int[] { (int)maxLength, (int)(maxLength * h / w) };
        }
        return new int[] { (int)(maxLength * w / h), (int)maxLength };
    }

    /// <summary>Great-circle distance in metres between two (longitude, latitude, height) points, by haversine.</summary>
    public double GetLonLatDistance(double3 a, double3 b)
    {
        const double earthRadius = 6371000.0;
        double lat1 = a.y * Math.PI / 180.0;
        double lat2 = b.y * Math.PI / 180.0;
        double dLat = lat2 - lat1;
        double dLon = (b.x - a.x) * Math.PI / 180.0;
        double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                   Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        return 2 * earthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
    }

    /// <summary>Pages needed for the items, rounding up.</summary>
    public int CalculateTotalPages(int totalCount, int countPerPage)
    {
        if (countPerPage <= 0 || totalCount <= 0)
        {
            return 0;
        }
        return (totalCount + countPerPage - 1) / countPerPage;
    }

    /// <summary>Whether the pointer is over UI.</summary>
    public bool WhetherSelectedUI()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>Whether any corner of the renderer's bounds lies in the camera's view.</summary>
    public bool IsModelInView(Camera camera, Renderer renderer)
    {
        if (camera == null || renderer == null)
        {
            return false;
        }
        Bounds b = renderer.bounds;
        for (int i = 0; i < 9; i++)
        {
            Vector3 p = i == 8 ? b.center : new Vector3(
                (i & 1) == 0 ? b.min.x : b.max.x,
                (i & 2) == 0 ? b.min.y : b.max.y,
                (i & 4) == 0 ? b.min.z : b.max.z);
            Vector3 v = camera.WorldToViewportPoint(p);
            if (v.z > camera.nearClipPlane && v.z < camera.farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Options for loading models at run time.</summary>
    public AssetLoaderOptions GetAssetLoaderOptions()
    {
        return AssetLoader.CreateDefaultLoaderOptions();
    }

    /// <summary>count points evenly spaced on a level circle of the radius around the centre.</summary>
    public List<Vector3> SetFullCirclePointsPos(Transform center, float radius, int count)
    {
        var points = new List<Vector3>();
        Vector3 origin = center != null ? center.position : Vector3.zero;
        count = Math.Max(1, count);
        for (int i = 0; i < count; i++)
        {
            float angle = 2f * Mathf.PI * i / count;
            points.Add(origin + new Vector3(Mathf.Cos(angle) * radius, 0f, Mathf.Sin(angle) * radius));
        }
        return points;
    }

    /// <summary>The number with leading zeros to five digits: 18 gives "00018".</summary>
    public string SetLongInt(int value)
    {
        return value.ToString("D5");
    }

    /// <summary>The icon of the skin (the part before ";"), from GameMgr's icon table; null if none.</summary>
    public Sprite GetPlayerIcon(string skinCode)
    {
        string skin = (skinCode ?? "").Split(';')[0];
        if (GameMgr.Ins != null && GameMgr.Ins.playerIconSpritesDict.TryGetValue(skin, out Sprite sprite))
        {
            return sprite;
        }
        Debugger.Log("GetPlayerIcon: no icon for " + skin);
        return null;
    }

    /// <summary>Plays the background track at LocalData.currBGMsIndex, looping.</summary>
    public void PlaySelectedBGM()
    {
        if (bgmNames.Count == 0)
        {
            return;
        }
        int index = Mathf.Clamp(LocalData.currBGMsIndex, 0, bgmNames.Count - 1);
        AudioMgr.Ins.PlayBGM(bgmNames[index], true);
    }

    #endregion
}
