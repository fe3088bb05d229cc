/*
 * Opens a viewer for a space object. Paintings and videos are shown as a material texture in a
 * RawImage fitted into a 1660x830 area, and text objects in a text panel. While media is shown it
 * sets LocalData flags that block other interaction and user control, and mirrors them through the
 * local MirrorPlayer's commands. OnDisable undoes both and clears the selected video material.
 * Update zooms the visible image with the mouse wheel.
 */
using MS;
using System;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class UIPlayMedia : UIBase
{
    public Button btnClose;
    public RawImage rawImgVideo;
    RectTransform rectRawImg;

    public GameObject textBGObj;
    public Text textContent;

    string videoType;
    VideoPlayer videoPlayer;

    Material videoMaterial;

    public GameObject loadingVideoObj;

    private float zoomRate = 1.5f;

    public string content;

    protected override void Awake()
    {
        base.Awake();

        rectRawImg = rawImgVideo.GetComponent<RectTransform>();

        // One material built from the built-in UI/Default shader is reused for every open; only
        // its mainTexture is swapped to the selected video material's texture.
        Shader shader = Shader.Find("UI/Default");
        videoMaterial = new Material(shader);
        rawImgVideo.material = videoMaterial;

        btnClose.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);

        // args order: Texture (read only for its width and height), VideoPlayer, object type name,
        // text content. args[2] and args[3] must be non-null because ToString is called on them.
        Texture texture = args[0] as Texture;
        videoPlayer = args[1] as VideoPlayer;
        videoType = args[2].ToString();
        content = args[3].ToString();

        // Enum.Parse throws if the type string is not an ObjectType name.
        ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), videoType);
        switch (type)
        {
            case ObjectType.Painting:
            case ObjectType.Video:
            case ObjectType.YoutubeVideo:

                rawImgVideo.gameObject.SetActive(true);
                textBGObj.SetActive(false);

                rectRawImg.localPosition = Vector3.zero;
                rectRawImg.localScale = Vector3.one;   
                rawImgVideo.texture = null;

                // Without a selected video material only the loading object shows. The size
                // fitting, interaction flags and server commands below are then skipped.
                if (LocalData.currSelectedVideoMat == null)
                {
                    loadingVideoObj.SetActive(true);                   
                    return;
                }
                else
                {
                    loadingVideoObj.SetActive(false);
                }

                switch (type)
                {
                    case ObjectType.Painting:                      
                        rawImgVideo.material = videoMaterial;
                        rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                        Debugger.Log("UIPlayMedia Painting==========");
                        break;
                    case ObjectType.Video:
                        rawImgVideo.material = videoMaterial;
                        rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                        break;
                    case ObjectType.YoutubeVideo:
                        rawImgVideo.material = videoMaterial;
                        rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                        break;
                }
                rawImgVideo.SetNativeSize();

                #region 设置视频播放器的宽高
                // The fit box is 1660x830. Landscape textures fit to 1660 wide or, if that is too
                // tall, to 830 high. Portrait textures go through SetRelativeLength with the
                // height, and square textures get a fixed 760x760.
                float width = 1660f;
                float height = 830f;
                float newWidth = 0f;

                int w = texture.width;
                int h = texture.height;
                int[] newSize = null;
                if (w / (float)h > 1)
                {
                    // Example: 1920x1080 at 1660 wide would be 1660*1080/1920 = 933.75 high, over
                    // 830. The else branch then gives width 830*1920/1080 = 1475.55, truncated to
                    // 1475, with height 830.
                    if (width * h / w <= height)
                    {
                        newSize = ToolMgr.Ins.SetRelativeLength(width, texture);
                    }
                    else
                    {
                        newWidth = height * w / h;
                        newSize = new int[] { (int)Math.Truncate(newWidth), (int)Math.Truncate(height) };
                    }
                }
                if (h / (float)w > 1)
                {
                    newSize = ToolMgr.Ins.SetRelativeLength(height, texture);
                }
                if (w == h)
                {
                    newSize = new int[] { 760, 760 };
                }
                rectRawImg.sizeDelta = new Vector2(newSize[0], newSize[1]);
                #endregion

                // The local flags and their networked copies are set together; OnDisable restores
                // all four values.
                LocalData.isOtherInterac = true;
                LocalData.isCanCtrlUser = false;

                Transform localplayer = PlayerRolesMaster.Ins.localPlayer;

                // Without a local player or its MirrorPlayer, only the local flags change.
                if (localplayer != null && localplayer.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mPlayer = localplayer.GetComponent<MirrorPlayer>();
                    mPlayer.CmdSetOtherInteracBool(true);
                    mPlayer.CmdSetCanCtrlUserBool(false);
                }
                break;           
        }

        // Text objects hide the image and show the content instead; types not handled above leave
        // the panel's objects as they were.
        if (type == ObjectType.Text)
        {
            rawImgVideo.gameObject.SetActive(false);
            textBGObj.SetActive(true);
            textContent.text = content;
        }
    }   

    protected override void Update()
    {
        base.Update();

        // Zoom applies only while the image is visible, so the text panel is never scaled; steps
        // crossing the 0.1 to 5 bound are dropped.
        if (rawImgVideo.gameObject.activeSelf)
        {
            float d = Input.GetAxis("Mouse ScrollWheel");
            d *= zoomRate;
            if (rectRawImg.localScale.x + d <= 5f && rectRawImg.localScale.x + d >= 0.1)
            {
                rectRawImg.localScale = new Vector3(rectRawImg.localScale.x + d, rectRawImg.localScale.y + d, rectRawImg.localScale.z + d);
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        rawImgVideo.texture = null;
        rawImgVideo.material = null;
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        // Clearing the selection means the next media Open shows the loading state until a
        // material is selected again.
        LocalData.currSelectedVideoMat = null;

        Transform localplayer = PlayerRolesMaster.Ins.localPlayer;
        if (localplayer != null && localplayer.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mPlayer = localplayer.GetComponent<MirrorPlayer>();
            mPlayer.CmdSetOtherInteracBool(false);
            mPlayer.CmdSetCanCtrlUserBool(true);
        }
    }
}
