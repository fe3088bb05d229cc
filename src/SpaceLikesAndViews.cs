/*
 * Drives the info panel for a placed space. The panel has like and view counts, a like toggle, a
 * slide-out info window, a resume button, copy-ID, expand and hide, and enter and exit.
 * SetSpaceLikesAndViewsInfo fills the texts from NewSpaceData, stores the space and player
 * objects, and starts a callback chain through ToolMgr: check the like state, colour the button,
 * fetch the space data, then show the counts. Update hides the panel when the global info flag is
 * off or when the player is inside some other space. It docks the panel when its own space is
 * entered, and otherwise tracks the space on screen and fades by distance. A repeating call every
 * 0.2 s sets whether the editor may move the space.
 */
using DG.Tweening;
using MS;
using Battlehub.RTCommon;
using Battlehub.RTHandles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SpaceLikesAndViews : MonoBehaviour
{
    public Button btnLikeOrNoLike;

    public Button btnShowComments;
    public string spaceId;
    public string describe;

    public Text txtLikesNum;
    public Text txtViewsNum;

    public Button btnSpaceMessageBoard;

    public Button btnSpaceInfo;

    public Button btnSpaceResume;

    public Button btnEnterOrExitSpace;
    public Image imgEnterOrExitSpace;

    public RectTransform rectTf;

    public NewSpaceData newSpaceData = new NewSpaceData();

    public GameObject selfSpaceObj;
    Collider spaceCollider;

    public GameObject playerObj;

    public string likes;

    public string views;

    public bool isUpdateLikesAndViewsInfo = false;

    public GameObject spaceInfoBgObj;

    public Text txtSpaceId;

    public Button btnCopy;
    public Text txtSpaceInfo;

    /// <summary>
    /// True means the next click opens the window; it starts in the closed position.
    /// </summary>
    private bool isOpenSpaceInfoWin = true;
    /// <summary>
    /// Killed before each new slide so that two opposing tweens never run on the info window at
    /// once.
    /// </summary>
    Tween tweenSpaceInfoWin;

    /// <summary>
    /// True when the local player is inside this panel's space; BtnEnterOrExitSpace sets it through
    /// the space's SpaceTemplate.
    /// </summary>
    public bool isEnterSpace = false;

    public Sprite spriteEnterSpace;
    public Sprite spriteExitSpace;

    public Button btnExpand;
    public Button btnHide;

    public Transform contentTf;

    ExposeToEditor exposeToEditor;
    SpaceTemplate spaceTemplate;

    void Awake()
    {
        // The starting sprite follows the inspector value; entering or exiting later changes it
        // through SetBtnEnterOrExitSpaceSprite.
        if (isEnterSpace)
        {
            imgEnterOrExitSpace.sprite = spriteExitSpace;
        }
        else
        {
            imgEnterOrExitSpace.sprite = spriteEnterSpace;
        }

        btnLikeOrNoLike.onClick.AddListener(() =>
        {
            // The button stays disabled until BtnCheckWhetherLikeSpaceCallBack re-enables it,
            // which blocks repeat clicks during the request chain.
            btnLikeOrNoLike.enabled = false;
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            BtnSpaceLikeOrNoLike();
        });

        btnSpaceMessageBoard.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISpaceMessageBoard, this);
        });

        btnSpaceInfo.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            if (tweenSpaceInfoWin != null)
            {
                tweenSpaceInfoWin.Kill();
            }

            // Opening slides to local y 0; closing slides back to -260 over 0.2 s.
            if (isOpenSpaceInfoWin)
            {
                tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(0, 0.2f);
                isOpenSpaceInfoWin = false;
            }
            else
            {
                tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(-260, 0.2f);
                isOpenSpaceInfoWin = true;
            }
        });

        btnSpaceResume.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            // Only the first resume entry is checked. An empty list and an entry with an empty
            // fileID both show the same tip.
            if (newSpaceData.detail.resume.Count > 0)
            {
                ResumeData resumeData = newSpaceData.detail.resume[0];

                if (!string.IsNullOrEmpty(resumeData.fileID))
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISpaceResume, resumeData);
                }
                else
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "There is no resume in this current space.");
                }
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "There is no resume in this current space.");
            }
        });

        btnEnterOrExitSpace.onClick.AddListener(() =>
        {
            BtnEnterOrExitSpace();
        });

        btnCopy.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            // TextEditor puts spaceId on the system clipboard through SelectAll and then Copy.
            TextEditor text = new TextEditor();
            if (string.IsNullOrEmpty(spaceId))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "This space ID is empty or does not exist, unable to copy.");
                return;
            }

            text.text = spaceId;
            text.SelectAll();
            text.Copy();

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Space ID copied!");
        });

        if (btnShowComments != null)
        {
            btnShowComments.onClick.AddListener(() =>
            {
                Debugger.Log("  btnShowComments   onClick !");
                MS.AudioMgr.Ins.PlayClickAudio("Click");
                if (tweenSpaceInfoWin != null)
                {
                    tweenSpaceInfoWin.Kill();
                }

                // Shares isOpenSpaceInfoWin with btnSpaceInfo, so the two buttons toggle the same
                // window, but this one closes it to -160 instead of -260.
                if (isOpenSpaceInfoWin)
                {
                    tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(0, 0.2f);
                    isOpenSpaceInfoWin = false;
                }
                else
                {
                    tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(-160, 0.2f);
                    isOpenSpaceInfoWin = true;
                }
            });
        }

        btnExpand.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            btnExpand.gameObject.SetActive(false);
            // Scales the content's x from 0 to 1; the hide button appears only when the tween
            // completes, so neither button shows during the 0.2 s.
            contentTf.DOScaleX(1, 0.2f).OnComplete(() =>
            {
                btnHide.gameObject.SetActive(true);
            });
        });

        btnHide.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            btnHide.gameObject.SetActive(false);
            contentTf.DOScaleX(0, 0.2f).OnComplete(() =>
            {
                btnExpand.gameObject.SetActive(true);
            });
        });

        //放于OnEnabled 会导致函数多次被添加
        InvokeRepeating("RealTimeUpdateExposeToEditor", 0.1f, 0.2f);
    }

    /// <summary>
    /// Runs every 0.2 s, starting after 0.1 s, and does nothing until Update has cached both
    /// components. In Edit mode the space can be moved when it has no owner id or the owner is the
    /// current user. Other users see the gizmo but cannot move it. In Run mode nobody can move it.
    /// Other modes leave the settings unchanged.
    /// </summary>
    void RealTimeUpdateExposeToEditor()
    {
        if (spaceTemplate == null)
        {
            return;
        }

        if (exposeToEditor == null)
        {
            return;
        }

        if (LocalData.currPlayMode == PlayMapsMode.Edit)
        {
            if (string.IsNullOrEmpty(spaceTemplate.userId))
            {
                exposeToEditor.CanTransform = true;
                exposeToEditor.ShowSelectionGizmo = true;
            }
            else
            {
                if (spaceTemplate.userId.Equals(GameStart.CurrentUserId))
                {
                    exposeToEditor.CanTransform = true;
                    exposeToEditor.ShowSelectionGizmo = true;
                }
                else
                {
                    exposeToEditor.CanTransform = false;
                    exposeToEditor.ShowSelectionGizmo = true;
                }
            }
        }

        if (LocalData.currPlayMode == PlayMapsMode.Run)
        {
            exposeToEditor.CanTransform = false;
            exposeToEditor.ShowSelectionGizmo = true;
        }
    }

    /// <summary>
    /// Only the exact strings "Enter" and "Exit" change the sprite; any other value leaves it as it
    /// is.
    /// </summary>
    public void SetBtnEnterOrExitSpaceSprite(string enterOrExit)
    {
        if (enterOrExit == "Enter")
        {
            imgEnterOrExitSpace.sprite = spriteEnterSpace;
        }

        if (enterOrExit == "Exit")
        {
            imgEnterOrExitSpace.sprite = spriteExitSpace;
        }
    }

    void OnEnable()
    {
    }


    /// <summary>
    /// Each optional part becomes an empty string when its value is missing. Description and
    /// country end in two spaces and share a line; address ends the line. The collider cached here
    /// gives the fade radius in Update.
    /// </summary>
    public void SetSpaceLikesAndViewsInfo(NewSpaceData newSpaceData, GameObject space, GameObject player)
    {
        this.spaceId = newSpaceData.spaceId;
        this.describe = newSpaceData.detail.description;
        this.newSpaceData = newSpaceData;

        string description;

        if (string.IsNullOrEmpty(newSpaceData.detail.description))
        {
            description = "";
        }
        else
        {
            description = "<color=cyan>Space description:</color>" + newSpaceData.detail.description + "  ";
        }

        string country;
        if (string.IsNullOrEmpty(newSpaceData.country))
        {
            country = "";
        }
        else
        {
            country = "<color=cyan>Space country:</color>" + newSpaceData.country + "  ";
        }

        string address;

        if (string.IsNullOrEmpty(newSpaceData.address))
        {
            address = "";
        }
        else
        {
            address = "<color=cyan>Space address:</color>" + newSpaceData.address + "\n";
        }

        txtSpaceId.text = "<color=cyan>ID:</color>" + newSpaceData.spaceId;

        txtSpaceInfo.text = "<color=cyan>Owner:</color>" + newSpaceData.detail.ownerName + "\n" +
                            "<color=cyan>Space name:</color>" + newSpaceData.detail.spaceName + "\n" + description +
                            country + address +
                            "<color=cyan>Longitude:</color>" + newSpaceData.posX + "  " +
                            "<color=cyan>Latitude:</color>" + newSpaceData.posY + "\n" +
                            "<color=cyan>Height:</color>" + newSpaceData.posZ + "  " + "<color=cyan>Scale:</color>" +
                            newSpaceData.scale;

        this.likes = newSpaceData.likes;
        this.views = newSpaceData.views;

        txtLikesNum.text = newSpaceData.likes;
        txtViewsNum.text = newSpaceData.views;

        this.selfSpaceObj = space;
        this.spaceCollider = selfSpaceObj.GetComponent<Collider>();
        this.playerObj = player;

        // The resume button shows only when the first resume entry has a fileID.
        if (newSpaceData.detail.resume.Count > 0)
        {
            string fileID = newSpaceData.detail.resume[0].fileID;
            string fileName = newSpaceData.detail.resume[0].fileName;

            Debugger.Log("resume fileID=======" + fileID);
            Debugger.Log("resume fileName=======" + fileName);
            if (!string.IsNullOrEmpty(fileID))
            {
                btnSpaceResume.gameObject.SetActive(true);
            }
            else
            {
                btnSpaceResume.gameObject.SetActive(false);
            }
        }
        else
        {
            btnSpaceResume.gameObject.SetActive(false);
        }

        //查看物体是否被当前登录用户点赞
        this.UpdateSpaceLikeOrNoLike(newSpaceData.spaceId);
    }

    /// <summary>
    /// Builds the same info text but with coordinates supplied by the caller; spaceId, the counts,
    /// the objects and the resume button are left unchanged.
    /// </summary>
    public void SetSpaceInfo(NewSpaceData newSpaceData, string lon, string lat, string height, string scale)
    {
        this.describe = newSpaceData.detail.description;

        string description;

        if (string.IsNullOrEmpty(newSpaceData.detail.description))
        {
            description = "";
        }
        else
        {
            description = "<color=cyan>Space description:</color>" + newSpaceData.detail.description + "  ";
        }

        string country;
        if (string.IsNullOrEmpty(newSpaceData.country))
        {
            country = "";
        }
        else
        {
            country = "<color=cyan>Space country:</color>" + newSpaceData.country + "  ";
        }

        string address;

        if (string.IsNullOrEmpty(newSpaceData.address))
        {
            address = "";
        }
        else
        {
            address = "<color=cyan>Space address:</color>" + newSpaceData.address + "\n";
        }

        txtSpaceInfo.text = "<color=cyan>Owner:</color>" + newSpaceData.detail.ownerName + "\n" +
                            "<color=cyan>Space name:</color>" + newSpaceData.detail.spaceName + "\n" + description +
                            country + address +
                            "<color=cyan>Longitude:</color>" + lon + "  " +
                            "<color=cyan>Latitude:</color>" + lat + "\n" +
                            "<color=cyan>Height:</color>" + height + "  " + "<color=cyan>Scale:</color>" +
                            scale;
    }

    /// <summary>
    /// Chain: toggle the like, then re-check the like state, then colour the button and re-enable
    /// it, then fetch the space data and show the counts.
    /// </summary>
    public void BtnSpaceLikeOrNoLike()
    {
        ToolMgr.Ins.SpaceLikeOrNoLike(spaceId, BtnSpaceLikeOrNoLikeCallBack);
    }

    /// <summary>
    /// The toggle's callback only starts the like-state re-check; the button stays disabled until
    /// that check answers.
    /// </summary>
    private void BtnSpaceLikeOrNoLikeCallBack(string spaceId)
    {
        ToolMgr.Ins.CheckWhetherLikeSpace(spaceId, BtnCheckWhetherLikeSpaceCallBack);
    }

    private void BtnCheckWhetherLikeSpaceCallBack(string spaceId, bool isLike)
    {
        btnLikeOrNoLike.enabled = true;
        if (isLike)
        {
            Debugger.Log("Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.red;
        }
        else
        {
            Debugger.Log("No Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.white;
        }

        // The fetch comes after the like check, so the shown counts include this click.
        ToolMgr.Ins.GetSpaceData(spaceId, BtnGetSpaceDataCallBack);
    }

    private void BtnGetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        Debugger.Log("newSpaceData.likes===========" + newSpaceData.likes);
        Debugger.Log("newSpaceData.views===========" + newSpaceData.views);
        this.likes = newSpaceData.likes;
        this.views = newSpaceData.views;
        txtLikesNum.text = this.likes;
        txtViewsNum.text = this.views;
    }

    /// <summary>
    /// Sets the counts directly from the caller, with no server request.
    /// </summary>
    public void UpdateLikesAndViews(string likes, string views)
    {
        this.likes = likes;
        this.views = views;
        txtLikesNum.text = this.likes;
        txtViewsNum.text = this.views;
    }

    /// <summary>
    /// The same chain as a click, but without the toggle and without re-enabling the button.
    /// </summary>
    public void UpdateSpaceLikeOrNoLike(string spaceId)
    {
        ToolMgr.Ins.CheckWhetherLikeSpace(spaceId, UpdateGetCheckWhetherLikeSpaceCallBack);
    }

    private void UpdateGetCheckWhetherLikeSpaceCallBack(string spaceId, bool isLike)
    {
        if (isLike)
        {
            Debugger.Log("Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.red;
        }
        else
        {
            Debugger.Log("No Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.white;
        }

        ToolMgr.Ins.GetSpaceData(spaceId, UpdateGetSpaceDataCallBack);
    }

    private void UpdateGetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        this.likes = newSpaceData.likes;
        this.views = newSpaceData.views;
        txtLikesNum.text = this.likes;
        txtViewsNum.text = this.views;
    }

    private void Update()
    {
        // The global flag hides every panel through zero scale; nothing below it runs.
        if (!LocalData.isShowOrHideInfoPanel)
        {
            rectTf.transform.localScale = Vector3.one * 0;
            return;
        }

        // An entered space docks its panel at the fixed local position (-525, -330) at full alpha
        // and skips all tracking.
        if (isEnterSpace)
        {
            rectTf.GetComponent<CanvasGroup>().alpha = 1;
            rectTf.transform.localScale = Vector3.one;
            rectTf.transform.localPosition = new Vector3(-525, -330, 0);
            return;
        }

        if (playerObj != null)
        {
            // While the player is inside some space, this unentered panel is shrunk and moved
            // 10000 up out of view.
            if (playerObj.GetComponent<MirrorPlayer>().isEnterSpace)
            {
                rectTf.transform.localScale = Vector3.zero;
                rectTf.transform.localPosition = Vector3.up * 10000f;
                return;
            }
        }

        if (selfSpaceObj != null)
        {
            // The editor components are cached once they are present so that
            // RealTimeUpdateExposeToEditor can act on them.
            if (exposeToEditor == null && selfSpaceObj.GetComponent<ExposeToEditor>() != null)
            {
                exposeToEditor = selfSpaceObj.GetComponent<ExposeToEditor>();
            }

            if (spaceTemplate == null && selfSpaceObj.GetComponent<SpaceTemplate>() != null)
            {
                spaceTemplate = selfSpaceObj.GetComponent<SpaceTemplate>();
            }
        }

        if (selfSpaceObj != null && playerObj != null && rectTf != null)
        {
            if (!selfSpaceObj.activeSelf)
            {
                rectTf.transform.localScale = Vector3.one * 0;
                return;
            }

            rectTf.transform.localScale = Vector3.one;
            // Behind the camera only the alpha drops to zero; the scale stays 1 and the position
            // keeps its last value.
            if (IsInFront(selfSpaceObj.transform))
            {
                Vector3 pos = Camera.main.WorldToScreenPoint(selfSpaceObj.transform.position);
                // Places the panel 50 pixels below the space's projected centre.
                rectTf.transform.position = pos - Vector3.up * 50;
            }
            else
            {
                rectTf.GetComponent<CanvasGroup>().alpha = 0;
            }


            // The fade range is half the larger horizontal collider extent plus 500; bounds of 300
            // by 100 give 650.
            float f = 0;
            float x = spaceCollider.bounds.size.x;
            float z = spaceCollider.bounds.size.z;

            if (x >= z)
            {
                f = x / 2 + 500;
            }
            else
            {
                f = z / 2 + 500;
            }

            if (Vector3.Distance(selfSpaceObj.transform.position, playerObj.transform.position) < f)
            {
                // Starts a new 0.5 s fade tween on every frame, toward 1 inside the range and
                // toward 0 outside it.
                rectTf.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
            }
            else
            {
                rectTf.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
            }
        }
        else
        {
            rectTf.transform.localScale = Vector3.one * 0;
        }
    }

    void GetSpacePlayListCallBack()
    {
        Debugger.Log("GetSpacePlayList success");
    }

    /// <summary>
    /// The dot product is positive only when the target is less than 90 degrees from the camera's
    /// forward. A target at exactly 90 degrees, or at the camera's position, counts as not in
    /// front.
    /// </summary>
    public bool IsInFront(Transform target)
    {
        Vector3 relativePos = (target.position - Camera.main.transform.position).normalized;
        float dotProduct = Vector3.Dot(Camera.main.transform.forward, relativePos);
        if (dotProduct > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnDestroy()
    {
        // Stops the 0.2 s editor-permission poll started in Awake.
        CancelInvoke("RealTimeUpdateExposeToEditor");
    }

    /// <summary>
    /// Toggles through the space's own SpaceTemplate panel and then sets this panel's sprite as
    /// well. Leaving clears the flag, moves the player to the exit point, and resets control only
    /// when currentRunPlayer is active. Entering switches to walk mode before moving the player to
    /// the enter point, and always resets control.
    /// </summary>
    void BtnEnterOrExitSpace()
    {
        MS.AudioMgr.Ins.PlayClickAudio("Click");

        if (selfSpaceObj == null)
        {
            Debugger.LogError("selfSpaceObj  is null");
            return;
        }

        // playerObj must be set by SetSpaceLikesAndViewsInfo before this runs; only selfSpaceObj
        // is checked.
        MirrorPlayer mirrorPlayer = playerObj.GetComponent<MirrorPlayer>();
        if (isEnterSpace)
        {
            mirrorPlayer.NetworkisEnterSpace = false;
            SpaceTemplate spaceTemplate = selfSpaceObj.GetComponent<SpaceTemplate>();
            spaceTemplate.spaceLikesAndViews.isEnterSpace = false;
            spaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Enter");
            playerObj.transform.position = spaceTemplate.playerExitPointTf.transform.position;
            if (mirrorPlayer.currentRunPlayer.activeSelf)
            {
                playerObj.GetComponent<NetPlayerControl>().Reset();
            }

            SetBtnEnterOrExitSpaceSprite("Enter");
        }
        else
        {
            mirrorPlayer.NetworkisEnterSpace = true;
            SpaceTemplate spaceTemplate = selfSpaceObj.GetComponent<SpaceTemplate>();
            spaceTemplate.spaceLikesAndViews.isEnterSpace = true;
            spaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Exit");

            // Walk mode is set before the teleport and reset, so that the reset applies to the
            // walking controller.
            mirrorPlayer.SwitchToWalkMode();
            playerObj.transform.position = spaceTemplate.playerEnterPointTf.transform.position;

            playerObj.GetComponent<NetPlayerControl>().Reset();

            SetBtnEnterOrExitSpaceSprite("Exit");
        }
    }
}
