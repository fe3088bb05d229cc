/*
 * Drives a world-space info panel attached to a placed object. The panel shows the object's like
 * and view counts and a collapsible details block, plus buttons for liking, a message board,
 * muting the object's audio, playing a ride or ski animation with the player, and expanding a file
 * list. SetABObjLikesAndViewsInfo must run first: it stores the object and player, fills the
 * texts, queries the current like state and sets up the animation and audio controls. Each frame,
 * Update hides the panel or places it over the object on screen, and sends one view request when
 * the player first comes within range. Like and view replies adjust the local counts and copy them
 * back onto the object's ObjectCtrl, which Update reads again when a new view starts.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Mirror;
using MS;
using OpenAI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// AB对象喜欢量与浏览量
/// </summary>
public class ABObjLikesAndViews : MonoBehaviour {
    /// <summary>
    /// Identifier sent with like and view requests; when it is empty, the like button does nothing
    /// and setup queries no like state.
    /// </summary>
    [Header("在场景中的ID（有的没有）")]
    public string objInWorldId;

    [Header("ID")]
    public string fileId;

    [Header("描述")]
    public string describe;

    [Header("喜欢按钮")]
    public Button btnABLikes;

    [Header("观看量文本")]
    public Text txtABViewsCount;

    [Header("喜欢量文本")]
    public Text txtABLikesCount;

    /// <summary>
    /// Local like count, set at setup or from ObjectCtrl when a view starts, then moved by one per
    /// like toggle reply.
    /// </summary>
    [Header("喜欢量")]
    public int ABLikesCount;

    /// <summary>
    /// Local view count, raised by one on each successful view request.
    /// </summary>
    [Header("浏览量")]
    public int ABViewsCount;

    [Header("展开收缩AB对象信息面板按钮")]
    public Button btnABObjInfo;

    [Header("AB对象留言板按钮")]
    public Button btnABObjMessageBoard;

    [Header("是否静音按钮")]
    public Button btnSetMute;

    [Header("是否播放指定动画按钮")]
    public Button btnPlaySpecifyAnim;
    /// <summary>
    /// Image on the play-animation button's first child, found in Awake and given the sprite that
    /// matches animName.
    /// </summary>
    Image imgPlaySpecifyAnim;
    /// <summary>
    /// Candidate icons; any whose name contains animName is put on the play-animation button.
    /// </summary>
    public List<Sprite> animSpritesList = new List<Sprite>();
    /// <summary>
    /// Starts true, so the first click of the info button moves the details block to the closed
    /// position.
    /// </summary>
    bool isOpenABObjInfoWin = true;

    [Header("矩形变换")]
    public RectTransform rectTf;

    [Header("AB对象信息面板")]
    public GameObject ABObjInfoBgObj;

    [Header("物体ID文本")]
    public Text txtABObjId;

    [Header("物体信息文本")]
    public Text txtABObjInfo;

    /// <summary>
    /// Object the panel describes; its ObjectCtrl holds the likes and views this panel reads and
    /// writes back.
    /// </summary>
    [Header("AB对象")]
    public GameObject selfABObj;
    Collider ABObjCollider;

    [Header("玩家")]
    public GameObject playerObj;
    /// <summary>
    /// Taken from playerObj at setup; its flags gate both the ride/ski switch and the panel's
    /// visibility.
    /// </summary>
    public MirrorPlayer mirrorPlayer;

    [Header("动画对象")]
    public GameObject animObj;
    /// <summary>
    /// Set at setup to "Ride" or "Ski" when a matching Animator is found; it picks the branch in
    /// the play-animation handler and the button icon.
    /// </summary>
    public string animName;

    /// <summary>
    /// Follows the muted state of the sources in ABObjAudSourcesList; setup mutes them all and sets
    /// this true.
    /// </summary>
    [Header("是否静音")]
    public bool isMute = true;
    public List<AudioSource> ABObjAudSourcesList = new List<AudioSource>();

    /// <summary>
    /// The current open or close tween of the details block, killed before a new one starts so two
    /// moves never run at once.
    /// </summary>
    private Tween tweenABObjInfoWin;
    /// <summary>
    /// Frames counted since the player came within view range; a view is sent only when this is 1.
    /// </summary>
    public int executeCount;
    /// <summary>
    /// Cleared once a view is sent, and set again when the player leaves range, the object goes
    /// behind the camera or the panel hides, so each approach counts one view.
    /// </summary>
    public bool isCanExecuABViewFunct = true;

    [Header("展开文件列表按钮")]
    public Button btnExpand;

    [Header("收缩文件列表按钮")]
    public Button btnHide;

    /// <summary>
    /// Content whose X scale the expand and hide buttons tween between 0 and 1.
    /// </summary>
    public Transform contentTf;

    private void Awake() {
        // Assumes the play-animation button has at least one child holding an Image.
        imgPlaySpecifyAnim = btnPlaySpecifyAnim.transform.GetChild(0).GetComponent<Image>();

        btnABLikes.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (!string.IsNullOrEmpty(objInWorldId)) {
                // The button stays disabled until the toggle and its follow-up state query both
                // answer, or one fails, so a second click cannot send an overlapping request.
                btnABLikes.enabled = false;
                ToolMgr.Ins.ABLikes(objInWorldId, ABLikesCallBack, ABLikesErrorCallBack);
            }
        });

        btnABObjInfo.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Killing the running tween lets a quick second click reverse the move from wherever
            // the block currently is.
            if (tweenABObjInfoWin != null) {
                tweenABObjInfoWin.Kill();
            }
            if (isOpenABObjInfoWin) {
                //关闭
                tweenABObjInfoWin = ABObjInfoBgObj.transform.DOLocalMoveY(0f, 0.2f);
                isOpenABObjInfoWin = false;
            } else {
                //打开
                tweenABObjInfoWin = ABObjInfoBgObj.transform.DOLocalMoveY(-260f, 0.2f);
                isOpenABObjInfoWin = true;
            }
        });

        btnABObjMessageBoard.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            //打开AB对象留言板
            UIMgr.Ins.Open2DUI(UIType.UIABObjMessageBoard, this);
        });

        btnSetMute.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            // With no audio sources collected, the button hides itself instead of toggling.
            if (ABObjAudSourcesList.Count == 0 || ABObjAudSourcesList == null) {
                btnSetMute.gameObject.SetActive(false);
                return;
            }
            if (isMute) {
                AudioMgr.Ins.PlayClickAudio("Click");
                for (int i = 0; i < ABObjAudSourcesList.Count; i++) {
                    ABObjAudSourcesList[i].mute = false;
                }
                // Zero scale hides the Mute child to show the unmuted state; the other branch
                // restores the same scale that setup uses.
                btnSetMute.transform.Find("Mute").transform.localScale = Vector3.one * 0f;
                isMute = false;
            } else {
                AudioMgr.Ins.PlayClickAudio("Close");
                for (int i = 0; i < ABObjAudSourcesList.Count; i++) {
                    ABObjAudSourcesList[i].mute = true;
                }
                btnSetMute.transform.Find("Mute").transform.localScale = Vector3.one * 0.2816679f;
                isMute = true;
            }
        });

        btnPlaySpecifyAnim.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Nothing happens unless setup found a Horse or SkiLady animator.
            if (animObj != null) {
                if (animName == "Ride") {
                    // For a ride, renderers whose name contains the given text are destroyed, and
                    // the first renderer's third child receives the follow target.
                    SkinnedMeshRenderer[] smrList = animObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (smrList.Length != 0) {
                        for (int i = 0; i < smrList.Length; i++) {
                            if (smrList[i].name.Contains("Object_5.004")) {
                                Destroy(smrList[i].gameObject);
                            }
                            if (i == 0) {
                                // Proceeds only when no other interaction is running and the user
                                // may control the player; the return leaves the whole handler and
                                // skips any later renderers.
                                if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser) {
                                    // Goes on when the current state object is active or is the
                                    // clone object; otherwise the switch is refused.
                                    if (!mirrorPlayer.currPlayerStateObj.activeSelf && mirrorPlayer.currPlayerStateObj != mirrorPlayer.clonePlayerObj) {
                                        //不是这两种情况就不让切换动画
                                        return;
                                    }
                                    Transform target = null;
                                    Transform smrTf = smrList[i].transform.GetChild(2);
                                    // An existing FollowTarget is reused, so repeated clicks do
                                    // not pile up extra children.
                                    if (smrTf.Find("FollowTarget") == null) {
                                        target = new GameObject("FollowTarget").transform;
                                        target.SetParent(smrTf, false);
                                    } else {
                                        target = smrTf.Find("FollowTarget");
                                    }
                                    //局部位置
                                    target.transform.localPosition = new Vector3(0.017f, -0.008f, -0.144f);
                                    //局部欧拉角
                                    target.transform.localEulerAngles = new Vector3(87.74f, -32.798f, -26.391f);
                                    //局部缩放
                                    target.transform.localScale = Vector3.one;
                                    //玩家模型局部位置
                                    Vector3 playerModelLocalPosition = new Vector3(1.76f, 1.66f, 1.82f);
                                    //玩家模型局部欧拉角
                                    Vector3 playerModelLocalEulerAngle = Vector3.zero;
                                    //玩家模型局部缩放
                                    Vector3 playerModelLocalScale = Vector3.zero;
                                    // Hands the follow target and the fixed offsets above to
                                    // MirrorPlayer, which performs the switch to the animation
                                    // named by animName.
                                    mirrorPlayer.SwitchToPlaySpecifyAnimByName(target, target, playerModelLocalPosition, playerModelLocalEulerAngle, playerModelLocalScale, animName);
                                }
                            }
                        }
                    }
                }
                if (animName == "Ski") {
                    SkinnedMeshRenderer[] smrList = animObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (smrList.Length != 0) {
                        for (int i = 0; i < smrList.Length; i++) {
                        }
                    }
                    if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser) {
                        if (!mirrorPlayer.currPlayerStateObj.activeSelf && mirrorPlayer.currPlayerStateObj != mirrorPlayer.clonePlayerObj) {
                            //不是这两种情况就不让切换动画
                            return;
                        }
                        Transform target = null;
                        // Ski uses a fixed path of five first children under the animated object;
                        // the hierarchy must have that depth, or GetChild throws.
                        Transform smrTf = animObj.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0);
                        if (smrTf.Find("FollowTarget") == null) {
                            target = new GameObject("FollowTarget").transform;
                            target.SetParent(smrTf, false);
                        } else {
                            target = smrTf.Find("FollowTarget");
                        }
                        //局部位置
                        target.transform.localPosition = Vector3.zero;
                        //局部欧拉角
                        target.transform.localEulerAngles = Vector3.zero;
                        //局部缩放
                        target.transform.localScale = Vector3.one;
                        //玩家模型局部位置
                        Vector3 playerModelLocalPosition = Vector3.zero;
                        //玩家模型局部欧拉角
                        Vector3 playerModelLocalEulerAngle = Vector3.zero;
                        //玩家模型局部缩放
                        Vector3 playerModelLocalScale = Vector3.zero;
                        mirrorPlayer.SwitchToPlaySpecifyAnimByName(target, target, playerModelLocalPosition, playerModelLocalEulerAngle, playerModelLocalScale, animName);
                    }
                }
            }
        });

        btnExpand.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            btnExpand.gameObject.SetActive(false);
            // The opposite button appears only when the tween completes, so the list cannot be
            // toggled again mid-animation.
            contentTf.DOScaleX(1f, 0.2f).OnComplete(delegate {
                btnHide.gameObject.SetActive(true);
            });
        });

        btnHide.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Close");
            btnHide.gameObject.SetActive(false);
            contentTf.DOScaleX(0f, 0.2f).OnComplete(delegate {
                btnExpand.gameObject.SetActive(true);
            });
        });
    }

    private void OnEnable() {
        //是否按钮可使用
        btnABLikes.enabled = true;
    }

    private void ABLikesCallBack(string data) {
        // The toggle reply is only logged; the follow-up state query decides whether the count
        // goes up or down.
        Debugger.Log("AB likes success!" + data);
        ToolMgr.Ins.CheckWhetherLikeAB(objInWorldId, CheckWhetherLikeABCallBack, CheckWhetherLikeABErrorCallBack);
    }

    private void ABLikesErrorCallBack() {
        btnABLikes.enabled = true;
        Debugger.Log("AB likes error!");
    }

    /// <summary>
    /// Applies a toggle. A liked reply turns the button red and adds one; a not-liked reply turns
    /// it white and subtracts one. For example, 5 likes and a liked reply gives 6. The count is
    /// written back to ObjectCtrl so the refresh in Update does not restore the old value.
    /// </summary>
    private void CheckWhetherLikeABCallBack(string id, bool isLike) {
        btnABLikes.enabled = true;
        Image imgLikes = btnABLikes.GetComponent<Image>();
        if (isLike) {
            imgLikes.color = Color.red;
            ABLikesCount++;
        } else {
            imgLikes.color = Color.white;
            ABLikesCount--;
        }
        if(selfABObj != null) {
            selfABObj.GetComponent<ObjectCtrl>().likes = ABLikesCount;
        }
        txtABLikesCount.text = ABLikesCount.ToString();
        Debugger.Log("AB check likes success!");
    }

    private void CheckWhetherLikeABErrorCallBack() {
        btnABLikes.enabled = true;
        Debugger.Log("AB check likes error!");
    }

    /// <summary>
    /// Initial state query from setup: it only colors the button, because the count already comes
    /// from the likes passed to setup.
    /// </summary>
    private void Init_CheckWhetherLikeABCallBack(string id, bool isLike) {
        btnABLikes.enabled = true;
        Image imgLikes = btnABLikes.GetComponent<Image>();
        if (isLike) {
            imgLikes.color = Color.red;
        } else {
            imgLikes.color = Color.white;
        }
        Debugger.Log("AB check likes success!");
    }

    private void Init_CheckWhetherLikeABErrorCallBack() {
        btnABLikes.enabled = true;
        Debugger.Log("AB check likes error!");
    }

    /// <summary>
    /// Adds one locally instead of reading a total from the reply, and writes the result back to
    /// ObjectCtrl just as the like count is.
    /// </summary>
    private void ABViewsCallBack(string data) {
        ABViewsCount++;
        txtABViewsCount.text = ABViewsCount.ToString();
        if(selfABObj != null) {
            selfABObj.GetComponent<ObjectCtrl>().views = ABViewsCount;
        }
        Debugger.Log("AB views success!" + data);
    }

    private void ABViewsErrorCallBack() {
        Debugger.Log("AB views error!");
    }

    /// <summary>
    /// ABObj must have at least one Collider among its children, or the indexing below throws.
    /// </summary>
    public void SetABObjLikesAndViewsInfo(GameObject ABObj, GameObject player, string objInWorldId, string fileId, string spaceObjName, string describe, string url, string seo, string lon, string lat, string height, string scale, int likes, int views) {
        selfABObj = ABObj;
        playerObj = player;
        this.objInWorldId = objInWorldId;
        this.fileId = fileId;
        this.describe = describe;
        // The like state query answers later; until it does, the like button stays disabled.
        if (!string.IsNullOrEmpty(this.objInWorldId)) {
            btnABLikes.enabled = false;
            ToolMgr.Ins.CheckWhetherLikeAB(this.objInWorldId, Init_CheckWhetherLikeABCallBack, Init_CheckWhetherLikeABErrorCallBack);
        }

        ABLikesCount = likes;
        ABViewsCount = views;
        txtABLikesCount.text = likes.ToString();
        txtABViewsCount.text = views.ToString();

        if (string.IsNullOrEmpty(objInWorldId)) {
            txtABObjId.text = "";
        } else {
            txtABObjId.text = "<color=cyan>ID:</color>" + objInWorldId;
        }
        // An empty description, url or seo drops its whole line, while name, coordinates, height
        // and scale always appear. With only a description set, the text has four lines: name,
        // description, longitude with latitude, height with scale.
        string strDescribe = "";
        if (string.IsNullOrEmpty(describe)) {
            strDescribe = "";
        } else {
            strDescribe = "<color=cyan>Object description:</color>" + describe + "\n";
        }
        string strUrl = "";
        if (string.IsNullOrEmpty(url)) {
            strUrl = "";
        } else {
            strUrl = "<color=cyan>Object url:</color>" + url + "\n";
        }
        string strSeo = "";
        if (string.IsNullOrEmpty(seo)) {
            strSeo = "";
        } else {
            strSeo = "<color=cyan>Object seo:</color>" + seo + "\n";
        }
        txtABObjInfo.text = "<color=cyan>Object name:</color>" + spaceObjName + "\n" + strDescribe + strUrl + strSeo + "<color=cyan>Longitude:</color>" + lon + "  <color=cyan>Latitude:</color>" + lat
                                       + "\n<color=cyan>Height:</color>" + height + "  <color=cyan>Scale:</color>" + scale;

        mirrorPlayer = playerObj.GetComponent<MirrorPlayer>();
        ABObjCollider = ABObj.GetComponentsInChildren<Collider>()[0];

        //检测内容类型
        if (selfABObj.GetComponent<ObjectCtrl>() != null) {
            ObjectCtrl obj = selfABObj.GetComponent<ObjectCtrl>();
            if (obj.objectType == ObjectType.AssetBundle) {
                //控制动画状态
                Animator[] anims = obj.GetComponentsInChildren<Animator>();
                if (anims.Length != 0) {
                    for (int i = 0; i < anims.Length; i++) {
                        // The first Animator whose name contains Horse or SkiLady wins, and the
                        // break stops any further matching.
                        if (anims[i].name.Contains("Horse")) {
                            animObj = anims[i].gameObject;
                            animName = "Ride";
                            break;
                        } else if (anims[i].name.Contains("SkiLady")) {
                            animObj = anims[i].gameObject;
                            animName = "Ski";
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(animName)) {
                        // Each sprite whose name contains animName is applied in turn, so with
                        // several matches the last one is shown.
                        for (int i = 0; i < animSpritesList.Count; i++) {
                            if (animSpritesList[i].name.Contains(animName)) {
                                btnPlaySpecifyAnim.gameObject.SetActive(true);
                                imgPlaySpecifyAnim.sprite = animSpritesList[i];
                                imgPlaySpecifyAnim.SetNativeSize();
                            }
                        }
                    }
                } else {
                    btnPlaySpecifyAnim.gameObject.SetActive(false);
                }
                //控制声音状态
                AudioSource[] audios = obj.GetComponentsInChildren<AudioSource>();
                if (audios.Length != 0) {
                    for (int i = 0; i < audios.Length; i++) {
                        // Every source starts muted and is recorded only once, so a repeated setup
                        // on the same object adds no duplicates.
                        audios[i].mute = true;
                        if (!ABObjAudSourcesList.Contains(audios[i])) {
                            ABObjAudSourcesList.Add(audios[i]);
                        }
                    }
                    btnSetMute.gameObject.SetActive(true);
                    btnSetMute.transform.Find("Mute").transform.localScale = Vector3.one * 0.2816679f;
                    isMute = true;
                } else {
                    btnSetMute.gameObject.SetActive(false);
                }
                //销毁音频监听器
                AudioListener[] listeners = obj.GetComponentsInChildren<AudioListener>();
                if (listeners.Length != 0) {
                    for (int i = 0; i < listeners.Length; i++) {
                        // Listeners inside the loaded object are removed so the scene keeps its
                        // own single AudioListener.
                        Destroy(listeners[i]);
                    }
                }
            }
            else {
                btnPlaySpecifyAnim.gameObject.SetActive(false);
                btnSetMute.gameObject.SetActive(false);
            }
        } else {
            btnPlaySpecifyAnim.gameObject.SetActive(false);
            btnSetMute.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Changes only the stored id and its label; the like state is not queried again here.
    /// </summary>
    public void UpdateUIABObjId(string objInWorldId) {
        this.objInWorldId = objInWorldId;
        if (string.IsNullOrEmpty(objInWorldId)) {
            txtABObjId.text = "";
        } else {
            txtABObjId.text = "<color=cyan>ID:</color>" + objInWorldId;
        }
    }

    private void Update() {
        // A global flag hides every such panel at once by shrinking it to zero scale.
        if (!LocalData.isShowOrHideInfoPanel) {
            rectTf.transform.localScale = Vector3.one * 0f;
        } else {
            if (selfABObj != null && playerObj != null && rectTf != null) {
                if (selfABObj.activeSelf) {
                    rectTf.transform.localScale = Vector3.one * 1f;
                    if (IsInFront(selfABObj.transform)) {
                        if (mirrorPlayer != null) {
                            // Inside a space, the panel is scaled to zero even though the object
                            // is in front of the camera.
                            if (mirrorPlayer.isEnterSpace) {
                                rectTf.transform.localScale = Vector3.one * 0f;
                            } else {
                                rectTf.transform.localScale = Vector3.one * 1f;
                            }
                        }
                        //把世界坐标转换为屏幕坐标
                        Vector3 pos = Camera.main.WorldToScreenPoint(selfABObj.transform.position);
                        // Placed 50 pixels below the object's screen point.
                        rectTf.position = pos - Vector3.up * 50f;
                        float minDistance = 0f;
                        //添加可视距离
                        minDistance = 800f;
                        // Within 800 units of the player the panel fades in. Beyond that it fades
                        // out and the view gate resets, so walking away and back counts another
                        // view.
                        if (Vector3.Distance(selfABObj.transform.position, playerObj.transform.position) < minDistance) {
                            rectTf.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
                            executeCount++;
                            // executeCount grows every frame in range, so this runs only on the
                            // first in-range frame after a reset. For example, frames 1, 2 and 3
                            // give counts 1, 2 and 3, and only frame 1 sends a view.
                            if (isCanExecuABViewFunct && executeCount <= 1) {
                                isCanExecuABViewFunct = false;
                                //更新喜欢量和浏览量
                                ObjectCtrl obj = selfABObj.GetComponent<ObjectCtrl>();
                                // Counts are reloaded from ObjectCtrl, which the like and view
                                // callbacks keep in step with this panel.
                                ABLikesCount = obj.likes;
                                ABViewsCount = obj.views;
                                txtABLikesCount.text = ABLikesCount.ToString();
                                txtABViewsCount.text = ABViewsCount.ToString();
                                //浏览量+1
                                ToolMgr.Ins.ABViews(objInWorldId, ABViewsCallBack, ABViewsErrorCallBack);
                            }
                        } else {
                            isCanExecuABViewFunct = true;
                            executeCount = 0;
                            rectTf.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
                        }
                    } else {
                        // Behind the camera, the panel turns fully transparent at once instead of
                        // fading, and the view gate resets.
                        rectTf.GetComponent<CanvasGroup>().alpha = 0f;
                        isCanExecuABViewFunct = true;
                        executeCount = 0;
                    }
                } else {
                    rectTf.transform.localScale = Vector3.one * 0f;
                    isCanExecuABViewFunct = true;
                    executeCount = 0;
                }
            } else {
                rectTf.transform.localScale = Vector3.one * 0f;
                isCanExecuABViewFunct = true;
                executeCount = 0;
            }
        }
    }

    /// <summary>
    /// The dot product of the camera's forward and the unit direction to the target is the cosine
    /// of the angle between them, so a result above zero means within 90 degrees ahead. A target
    /// straight behind gives -1 and one exactly to the side gives 0, and both return false.
    /// </summary>
    public bool IsInFront(Transform target) {
        Vector3 dirToTarget = (target.position - Camera.main.transform.position).normalized;//方向
        //判断点乘的结果是否大于0
        float dotResult = Vector3.Dot(Camera.main.transform.forward, dirToTarget);
        if (dotResult > 0) {
            return true;
        }
        return false;
    }
}
