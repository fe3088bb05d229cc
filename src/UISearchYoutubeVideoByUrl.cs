/*
 * Lets the user paste a YouTube URL, preview the video, and upload a captured thumbnail together
 * with the URL as a video item. The search button hands the URL to the SimpleYoutubeVideo
 * component. Its callback switches the preview to the render texture, starts playback and, one
 * second later, copies the current frame into text2DThumbnail. Saving needs both
 * LocalData.isSearchVideoSuccessed and that thumbnail. It then writes the PNG to a per-user folder
 * and posts it with form fields through ToolMgr.UploadMaterial. On a success response it adds an
 * item to the open space-info list and closes. Editing the URL, starting a new search or disabling
 * the panel clears that search state, so the save check fails until a new search completes.
 */
using System;
using System.Collections;
using YoutubePlayer;
using System.Collections.Specialized;
using System.IO;
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class UISearchYoutubeVideoByUrl : UIBase
{
    /// <summary>
    /// Shown in the preview once a search succeeds, and released on each new search and on disable,
    /// which frees its GPU memory.
    /// </summary>
    public RenderTexture videoRenderTexture;
    public Sprite spriteYoutubeLogo;
    public RawImage rawImgYoutubeVideo;
    public InputField inputYoutubeUrl;

    public Button btnClose;
    public Button btnSearch;
    public Button btnSave;

    /// <summary>
    /// Both this and simpleYoutubeVideo are fetched from the preview image's GameObject in Awake,
    /// so that object must carry a VideoPlayer and a SimpleYoutubeVideo.
    /// </summary>
    private VideoPlayer videoPlayer;
    private SimpleYoutubeVideo simpleYoutubeVideo;

    /// <summary>
    /// Shows each captured thumbnail at its native size.
    /// </summary>
    public Image imgTest;
    /// <summary>
    /// Frame captured one second after playback starts; null means there is nothing to save yet.
    /// </summary>
    private Texture2D text2DThumbnail;

    /// <summary>
    /// Each opening starts unsearched, with the logo in place of any earlier preview.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        LocalData.isSearchVideoSuccessed = false;
        rawImgYoutubeVideo.texture = spriteYoutubeLogo.texture;
    }

    /// <summary>
    /// Stops playback and frees the render texture, then sets isOtherInterac off and isCanCtrlUser
    /// on, both locally and through the local MirrorPlayer's commands.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        videoPlayer.Stop();
        videoRenderTexture.Release();
        text2DThumbnail = null;

        //使用空气墙和玩家交互
        LocalData.isOtherInterac = false;
        //能否记录和控制播放器玩家
        LocalData.isCanCtrlUser = true;

        // The command calls run only when a local player exists and carries a MirrorPlayer.
        Transform script = PlayerRolesMaster.Ins.localPlayer;
        if (script != null && script.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer = script.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);

            mirrorPlayer.CmdSetCanCtrlUserBool(true);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        videoPlayer = rawImgYoutubeVideo.GetComponent<VideoPlayer>();
        simpleYoutubeVideo = rawImgYoutubeVideo.GetComponent<SimpleYoutubeVideo>();

        // Any edit invalidates the earlier search, since the upload reads the current field text
        // and would otherwise pair a new URL with the old video's thumbnail.
        inputYoutubeUrl.onValueChanged.AddListener(_ =>
        {
            LocalData.isSearchVideoSuccessed = false;
            text2DThumbnail = null;
        });

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
        btnSearch.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (string.IsNullOrEmpty(inputYoutubeUrl.text))
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The YouTube URL is empty. Please enter it and try again.");
            }
            else
            {
                // Resets all preview state before the new request; the wait hint opened below is
                // closed only by SearchVideoSuccessedCallBack.
                LocalData.isSearchVideoSuccessed = false;
                text2DThumbnail = null;
                videoPlayer.Stop();
                videoRenderTexture.Release();
                rawImgYoutubeVideo.texture = spriteYoutubeLogo.texture;
                simpleYoutubeVideo.VideoPreparePlay(inputYoutubeUrl.text, SearchVideoSuccessedCallBack);
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Searching video, please wait......");
            }
        });

        btnSave.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Both checks are needed: the callback sets the success flag a second before
            // text2DThumbnail is captured, so a save in that gap is refused.
            if (LocalData.isSearchVideoSuccessed == false || text2DThumbnail == null)
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You haven't found the YouTube video yet, so you can't upload it.");
            }
            else
            {
                StartCoroutine(IEUploadYoutubeVideoInfo());
            }
        });
    }


    /// <summary>
    /// Plays the found video into the render texture shown by the preview, then schedules the
    /// thumbnail capture.
    /// </summary>
    private void SearchVideoSuccessedCallBack(GameObject obj)
    {
        LocalData.isSearchVideoSuccessed = true;
        rawImgYoutubeVideo.texture = videoRenderTexture;
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully searched for YouTube video!");
        obj.GetComponent<VideoPlayer>().Play();

        StartCoroutine(WaitForFirstFrame());
    }


    /// <summary>
    /// Waits one second after playback starts, then captures whatever frame videoPlayer.texture
    /// holds at that moment.
    /// </summary>
    private IEnumerator WaitForFirstFrame()
    {
        yield return new WaitForSeconds(1);
        TextureToTexture2D(videoPlayer.texture);
    }


    /// <summary>
    /// Scales the frame to the size from ToolMgr.SetRelativeLength(120, texture), copies it through
    /// a temporary RenderTexture into text2DThumbnail, and previews it in imgTest.
    /// </summary>
    private void TextureToTexture2D(Texture texture)
    {
        // Width and height are the first two entries of the returned array.
        int width = ToolMgr.Ins.SetRelativeLength(120, texture)[0];
        int height = ToolMgr.Ins.SetRelativeLength(120, texture)[1];

        Texture2D texture2D = new Texture2D(width, height, TextureFormat.RGBA32, false);
        Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));

        texture2D.filterMode = FilterMode.Point;
        RenderTexture currentRT = RenderTexture.GetTemporary(width, height);

        // Blit scales the source into the temporary target, and ReadPixels reads from
        // RenderTexture.active, so the target must be made active before the read.
        Graphics.Blit(texture, currentRT);
        RenderTexture.active = currentRT;

        //转换为texture2d
        text2DThumbnail = new Texture2D(width, height);
        text2DThumbnail.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply uploads the read pixels so the sprite built below shows them.
        text2DThumbnail.Apply();

        RenderTexture.ReleaseTemporary(currentRT);
        currentRT.Release();
        sprite = Sprite.Create(text2DThumbnail, new Rect(0, 0, text2DThumbnail.width, text2DThumbnail.height), new Vector2(0.5f, 0.5f));

        imgTest.sprite = sprite;
        imgTest.SetNativeSize();
    }


    /// <summary>
    /// Saves the thumbnail as a timestamped PNG, uploads it with the URL, and on success adds the
    /// item to the space-info list and closes; any other result is only logged and the panel stays
    /// open.
    /// </summary>
    private IEnumerator IEUploadYoutubeVideoInfo()
    {
        //提取时间
        DateTime dateTime = DateTime.Now;
        int year = dateTime.Year;
        int month = dateTime.Month;
        int day = dateTime.Day;
        int hour = dateTime.Hour;
        int minute = dateTime.Minute;
        int second = dateTime.Second;
        // Parts are joined without zero padding, so a minute of 5 adds "5" rather than "05".
        string timeStr = "_" + year.ToString() + month.ToString() + day.ToString() + hour.ToString() + minute.ToString() + second.ToString();

        string folderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        string thumbnailPath = folderPath + "/Youtube video thumbnail_" + timeStr + ".png";
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        // Names have one-second resolution; an existing file with the same name is reused rather
        // than overwritten.
        if (!File.Exists(thumbnailPath))
        {
            File.WriteAllBytes(thumbnailPath, text2DThumbnail.EncodeToPNG());
        }

        yield return new WaitForSeconds(1);

        // The try covers the synchronous upload and parsing; an exception, such as ulong.Parse on
        // a non-numeric user id, is only logged.
        try
        {
            UploadFileInfo fileInfo = new UploadFileInfo();
            fileInfo.texture2D = text2DThumbnail;
            fileInfo.uploadFileType = UploadFileType.Art;
            fileInfo.filePath = thumbnailPath;
            fileInfo.fileType = FileType.YoutubeVideo;
            fileInfo.thumbnailPath = thumbnailPath;

            string description = "";
            string youtubeUrl = inputYoutubeUrl.text;
            //上传数据
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("userId", GameStart.CurrentUserId);
            nvc.Add("sessionId", GameStart.SessionId);
            nvc.Add("name", thumbnailPath);
            nvc.Add("fileType", fileInfo.fileType.ToString());
            nvc.Add("description", description);
            nvc.Add("url", youtubeUrl);

            // Local copy of the same fields, completed with seo and unitPrice from the reply
            // before it is handed to the list item.
            FileData youtubeVideoData = new FileData();
            youtubeVideoData.userId = ulong.Parse(GameStart.CurrentUserId);
            youtubeVideoData.name = thumbnailPath;
            youtubeVideoData.fileType = fileInfo.fileType.ToString();
            youtubeVideoData.description = description;
            youtubeVideoData.url = youtubeUrl;
              

            //(url path sessionId)
            string result = ToolMgr.Ins.UploadMaterial(fileInfo.thumbnailPath, fileInfo.thumbnailPath, nvc);
            Debugger.Log("result===========" + result);
            // Status codes are matched as substrings, and "{"status":200" is a prefix of
            // "{"status":2001", so 2001 has to be excluded explicitly; 1003, 1004 and 1006 also
            // count as failures.
            if (result.Contains("{\"status\":200") && !result.Contains("{\"status\":2001") && !result.Contains("{\"status\":1003") && !result.Contains("{\"status\":1004") && !result.Contains("{\"status\":1006"))
            {
                JObject jsonObj = JObject.Parse(result);
                if (jsonObj != null)
                {
                    object dataObj = jsonObj["data"];
                    string dataValue = dataObj.ToString();
                    Debugger.Log("dataValue===" + dataValue);
                    if (!string.IsNullOrEmpty(dataValue))
                    {
                        UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(dataValue);

                        youtubeVideoData.seo = uploadFileData.seo;
                        youtubeVideoData.unitPrice = uploadFileData.unitPrice;

                        Debugger.Log("Upload file success");
                        // A second copy named with the user id and the server-assigned id, kept
                        // beside the timestamped one.
                        string thumbnailpath = folderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                        if (!File.Exists(thumbnailpath))
                        {
                            File.WriteAllBytes(thumbnailpath, text2DThumbnail.EncodeToPNG());
                        }

                        // The item is added only when UISetSpaceInfo exists, is active and shows
                        // its YouTube list; otherwise only the tip and the close happen.
                        if (fileInfo.uploadFileType == UploadFileType.Art)
                        {
                            if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                            {
                                if (UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                {
                                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>().uIYoutubeVideoContent.gameObject.activeSelf)
                                    {
                                        UIMgr.Ins.GetUI<UISetSpaceInfo>().uIYoutubeVideoContent.CreateUIArtItem(fileInfo.fileType, youtubeVideoData, uploadFileData.id, fileInfo.texture2D);
                                    }
                                }
                            }
                        }
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload youtube video completed!");
                        Close();

                        // Only this path closes the panel; every failure falls through to the end
                        // with it still open.
                        yield break;
                    }
                }
            }
            else
            {
                Debugger.Log(result);
            }
        }
        catch (Exception e)
        {
            Debugger.Log("SavePicture  error ! error:" + e.ToString());
        }
    }
}
