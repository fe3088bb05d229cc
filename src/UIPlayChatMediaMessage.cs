/*
 * Shows a chat attachment in a zoomable viewer. Open takes a file type, a path and a texture. A
 * picture's texture is displayed directly, while a video's path is streamed through a VideoPlayer
 * into a temporary RenderTexture. Update shows a loading object while the video is not playing and
 * lets the mouse wheel zoom the view. OnDisable returns the temporary RenderTexture.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class UIPlayChatMediaMessage : UIBase
{
    public Button btnClose;
    public RawImage rawImgVideoPlayer;
    public GameObject loadingVideoObj;

    VideoPlayer videoPlayer;
    RectTransform rectRawImg;
    RenderTexture rendTextPlayerAppear;

    /// <summary>
    /// Multiplier on the scroll-wheel axis: a wheel reading of 0.1 becomes a 0.15 scale step.
    /// </summary>
    private float zoomRate = 1.5f;

    FileType fileType;
    string fullPath;
    Texture texture;

    protected override void Awake()
    {
        base.Awake();

        videoPlayer = rawImgVideoPlayer.GetComponent<VideoPlayer>();
        rectRawImg = rawImgVideoPlayer.GetComponent<RectTransform>();

        btnClose.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);

        loadingVideoObj.SetActive(false);

        // args must be ordered as FileType, full path, Texture; videos also need the texture,
        // because its size sets the render target size.
        fileType = (FileType)args[0];
        fullPath = (string)args[1];
        texture = args[2] as Texture;

        if (fileType == FileType.Picture) 
        {
            rawImgVideoPlayer.texture = texture;
            rawImgVideoPlayer.SetNativeSize();
        }

        if (fileType == FileType.Video)
        {
            // Releases any target left from an earlier Open before allocating a new one sized from
            // the passed texture, e.g. a 1280x720 texture gives a 1280x720 target.
            if (rendTextPlayerAppear != null)
            {
                RenderTexture.ReleaseTemporary(rendTextPlayerAppear);
            }
            rendTextPlayerAppear = RenderTexture.GetTemporary(texture.width, texture.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);

            videoPlayer.targetTexture = rendTextPlayerAppear;
            videoPlayer.source = VideoSource.Url;
            videoPlayer.url = fullPath;
            videoPlayer.aspectRatio = VideoAspectRatio.FitInside;
            videoPlayer.SetDirectAudioMute(0, false);
            // Looping keeps the video running until the panel is disabled, where the target is
            // released.
            videoPlayer.isLooping = true;
            videoPlayer.Play();

            rawImgVideoPlayer.texture = rendTextPlayerAppear;
            rawImgVideoPlayer.SetNativeSize();
        }

        // Every open resets pan and zoom so the previous wheel zoom does not carry over.
        rectRawImg.localPosition = Vector3.zero;
        rectRawImg.localScale = Vector3.one;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (rendTextPlayerAppear != null)
        {
            // The player is detached before the release so it no longer renders into the returned
            // texture.
            videoPlayer.targetTexture = null;
            RenderTexture.ReleaseTemporary(rendTextPlayerAppear);
            rendTextPlayerAppear = null;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (fileType == FileType.Video)
        {
            // isPlaying stays false while the URL is still preparing, so the loading object shows
            // until playback actually starts.
            if (!videoPlayer.isPlaying)
            {
                if (!loadingVideoObj.activeSelf)
                {
                    loadingVideoObj.SetActive(true);
                }
            }
            else
            {
                if (loadingVideoObj.activeSelf)
                {
                    loadingVideoObj.SetActive(false);
                }
            }
        }
            
        Input.GetMouseButtonDown(0);

        float d = Input.GetAxis("Mouse ScrollWheel");
        d *= zoomRate;
        // The step is applied only if the resulting x scale stays within 0.1 to 5. A step that
        // would cross a bound is dropped rather than clamped, so at scale 4.9 a +0.15 step leaves
        // it at 4.9.
        if (rectRawImg.localScale.x + d <= 5f && rectRawImg.localScale.x + d >= 0.1)
        {
            rectRawImg.localScale = new Vector3(rectRawImg.localScale.x + d, rectRawImg.localScale.y + d, rectRawImg.localScale.z + d);
        }
    }
}
