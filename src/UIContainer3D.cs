/*
 * Handles left clicks on world-space buttons of object panels. Unless the click is on 2D UI, it
 * raycasts from the main camera against a layer mask. For a hit tagged ObjUIInfo, it finds the
 * ObjUIInfo two parents up and dispatches by the collider's name. The names map to delete, show
 * info, photo booth description and message board actions, to mute toggling for video targets, and
 * to opening media. Local videos and paintings open the 2D media UI, while YouTube-type videos
 * play and open their url externally.
 */
using MS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;

public class UIContainer3D : UIBase
{
    public Transform additionalUIPar;
    /// <summary>
    /// base.Update is called first, so UIBase's own per-frame work still runs on frames where a
    /// click is ignored.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(0))
        {
            // When ToolMgr reports a selected UI, the click ends here with no raycast.
            if (ToolMgr.Ins.WhetherSelectedUI())
            {
                return;
            }

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The mask restricts the ray to a fixed set of layers, and only the first collider hit
            // on those layers is examined.
            LayerMask layerMask = 131105;

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                if (hit.collider.tag == "ObjUIInfo")
                {
                    Debugger.Log("Click ObjUIInfo");
                    AudioMgr.Ins.PlayClickAudio("Click");

                    // The button collider sits two levels below the ObjUIInfo object. The
                    // hierarchy must keep that depth, or cs is null and the next line throws.
                    ObjUIInfo cs = hit.collider.transform.parent.parent.GetComponent<ObjUIInfo>();
                    GameObject targetObj = cs.targetObj;
                    ObjectType objType = cs.objectType;
                    // These name checks are separate ifs, but one collider has a single name, so
                    // at most one branch runs.
                    if (hit.collider.name == "Delete")
                    {
                        cs.OnBtnDeleteClick();
                    }
                    if (hit.collider.name == "ShowInfo")
                    {
                        cs.OnBtnShowInfoClick();
                    }
                    if (hit.collider.name == "ShowPhotoBoothDescribe")
                    {
                        cs.OnBtnShowPhotoBoothDescribeClick();
                    }

                    if (hit.collider.name == "ShowMessageBoard")
                    {
                        cs.OnBtnShowMessageBoardClick();
                    }

                    // Mute state lives in cs.isMute, not in the player. Each click flips it, sets
                    // direct audio track 0 to match, and shows the Mute sprite child only while
                    // muted. Other object types ignore this button.
                    if (hit.collider.name == "SwitchMute")
                    {
                        if (objType == ObjectType.Video)
                        {
                            VideoPlayer videoPlayer = targetObj.GetComponentInChildren<VideoPlayer>();
                            Debugger.Log("videoPlayer.position====" + videoPlayer.transform.parent.parent.position.ToString());
                            Debugger.Log("videoPlayer.GetDirectAudioMute(0)====" + videoPlayer.GetDirectAudioMute(0).ToString());
                            if (cs.isMute)
                            {
                                Debugger.Log("no mute");
                                cs.isMute = false;
                                videoPlayer.SetDirectAudioMute(0, false);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = false;
                            }
                            else
                            {
                                Debugger.Log("mute");
                                cs.isMute = true;
                                videoPlayer.SetDirectAudioMute(0, true);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = true;

                            }
                        }
                        if (objType == ObjectType.YoutubeVideo)
                        {
                            VideoPlayer videoPlayer = targetObj.GetComponentInChildren<VideoPlayer>();

                            if (cs.isMute)
                            {
                                Debugger.Log("no mute");
                                cs.isMute = false;
                                videoPlayer.SetDirectAudioMute(0, false);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = false;
                            }
                            else
                            {
                                Debugger.Log("mute");
                                cs.isMute = true;
                                videoPlayer.SetDirectAudioMute(0, true);
                                hit.collider.transform.Find("Mute").GetComponent<SpriteRenderer>().enabled = true;

                            }
                        }
                    }
                    if (hit.collider.name == "ScreenPlayMedia")
                    {
                        Texture showTex = null;
                        VideoPlayer videoPlayer = null;
                        string imgURL = "";
                        // The media object is the target's first child; for paintings, that
                        // child's VideoPlayer, or null if it has none, is passed on to the UI.
                        Transform go = targetObj.transform.GetChild(0);
                        videoPlayer = go.GetComponent<VideoPlayer>();
                        // A local video is started if idle so the UI gets a live texture, and its
                        // material is recorded in LocalData.currSelectedVideoMat.
                        if (objType == ObjectType.Video)
                        {
                            if (!videoPlayer.isPlaying)
                            {
                                videoPlayer.Play();
                            }
                            showTex = videoPlayer.texture;
                            LocalData.currSelectedVideoMat = go.GetComponent<MeshRenderer>().material;
                            UIMgr.Ins.Open2DUI(UIType.UIPlayMedia, showTex, videoPlayer, objType.ToString(), imgURL);
                        }
                        // YouTube-type targets start playback but do not open the 2D UI; a
                        // non-empty cs.url is opened with the system handler instead.
                        if (objType == ObjectType.YoutubeVideo)
                        {
                            if (!videoPlayer.isPlaying)
                            {
                                videoPlayer.Play();
                            }
                            showTex = videoPlayer.texture;

                            if (!string.IsNullOrEmpty(cs.url))
                            {
                                Application.OpenURL(cs.url);
                            }
                        }

                        // A painting shows its material's main texture.
                        if (objType == ObjectType.Painting)
                        {
                            showTex = go.GetComponent<MeshRenderer>().material.mainTexture;
                            LocalData.currSelectedVideoMat = go.GetComponent<MeshRenderer>().material;
                            UIMgr.Ins.Open2DUI(UIType.UIPlayMedia, showTex, videoPlayer, objType.ToString(), imgURL);
                        }
                    }
                }
            }
        }
    }

}
