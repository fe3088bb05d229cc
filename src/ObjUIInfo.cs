/*
 * Drives a world-space info panel tied to one placed object (targetObj). Each frame it places,
 * turns, scales and fades the panel container in front of that object as seen from the main
 * camera. It also decides whether the delete button is shown, based on the scene, the play mode
 * and who owns the object's parent. When enabled it can fetch product data for fileId from the
 * game server and switch the info button between a description icon and a priced buy icon.
 * SetUIInfo sets the type and texts that pick the buttons, and the button handlers open 2D windows
 * through UIMgr, toggle video mute or delete the object.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Mirror;
using Newtonsoft.Json.Linq;

/// <summary>
/// One instance follows one targetObj. When the info window opens, its text fields are copied into
/// LocalData.currPictDescribeAndUrlData.
/// </summary>
public class ObjUIInfo : MonoBehaviour
{
    #region Field
    /// <summary>
    /// Non-empty when the object belongs to a space. In player maps it hides the delete button, and
    /// Update skips positioning unless the entered space has this same id.
    /// </summary>
    public string spaceId;
    public bool isDeployed;
    public ObjectType objectType;
    /// <summary>
    /// The panel root that Update moves and scales; shrinking it to 0.00001 is how the panel is
    /// hidden while its objects stay active.
    /// </summary>
    public RectTransform rectContainerTf;
    public GameObject deleteObj;
    public GameObject showInfoObj;
    public GameObject buyTextObj;
    public GameObject switchMuteObj;
    public GameObject screenPlayMediaObj;
    public GameObject showPhotoBoothDescribeObj;
    public GameObject showMessageBoardObj;
    public GameObject muteTxtObj;
    /// <summary>
    /// The placed object the panel follows; its ObjectCtrl is cached in targetObjCtrl on the first
    /// Update that finds it.
    /// </summary>
    public GameObject targetObj;
    /// <summary>
    /// The local player's object, taken from PlayerRolesMaster, used for the 1000-unit fade
    /// distance.
    /// </summary>
    public GameObject playerObj;

    public string describe;
    public string url;
    public string seo;
    public string uuid;
    /// <summary>
    /// Empty means no product: the info button then shows productIcons[0] without buy text;
    /// otherwise it shows productIcons[1] with buy text.
    /// </summary>
    public string productPrice;
    /// <summary>
    /// Material id sent to the product lookup; SetInfoBtnIcon replaces it with the server's
    /// materialId when the product has a price.
    /// </summary>
    public string fileId;
    /// <summary>
    /// Needs at least two entries: index 0 is the description icon and index 1 the priced one.
    /// </summary>
    public Sprite[] productIcons;
    public Image imaProductIcon;
    public SpriteRenderer SprRendProductIcon;

    /// <summary>
    /// Cached ObjectCtrl of targetObj; Update and the delete handler read its artRootPar, userID
    /// and ids.
    /// </summary>
    private ObjectCtrl targetObjCtrl;
    private bool isShowPhotoBoothDescribeWin = true;
    public Sprite spritePlayVideo;
    public Sprite spriteViewPicture;
    public bool isMute = true;
    /// <summary>
    /// Stays true until SetInfoBtnIcon has run to its end; while true, each OnEnable schedules
    /// another server lookup.
    /// </summary>
    public bool isSetInfoBtnIcon = true;
    #endregion

    #region Unity回调
    void Awake()
    {
    }

    /// <summary>
    /// Either schedules the server lookup or, once it has run, redraws the info icon from the
    /// cached price and description.
    /// </summary>
    void OnEnable()
    {
        if (isSetInfoBtnIcon)
        {
            // Called by name after 0.3 s; OnDisable cancels it if the panel is disabled before it
            // fires.
            Invoke("SetInfoBtnIcon", 0.3f);
        }
        else
        {
            if (string.IsNullOrEmpty(productPrice))
            {
                Debugger.Log("productPrice is null     " + fileId);
                if (string.IsNullOrEmpty(describe))
                {
                    //不是EBOOK等类型，如果没有描述，则隐藏介绍窗口
                    showInfoObj.SetActive(false);
                }
                else
                {
                    showInfoObj.SetActive(true);
                    SprRendProductIcon.sprite = productIcons[0];
                    buyTextObj.SetActive(false);
                    // The negative x mirrors the sprite horizontally. The description icon uses
                    // about 30.6 and the price icon 13, so switching sprites also switches scale.
                    SprRendProductIcon.gameObject.transform.localScale = new Vector3(-30.60111f, 30.60111f, 30.60111f);
                }
            }
            else
            {
                showInfoObj.SetActive(true);
                SprRendProductIcon.sprite = productIcons[1];
                buyTextObj.SetActive(true);
                SprRendProductIcon.gameObject.transform.localScale = new Vector3(-13, 13, 13);
            }
        }
    }
    /// <summary>
    /// Makes the same icon choice as the end of SetInfoBtnIcon, but leaves the icon's scale as it
    /// is.
    /// </summary>
    private void DelaySetInfoBtnIcon()
    {
        if (string.IsNullOrEmpty(productPrice))
        {
            if (string.IsNullOrEmpty(describe))
            {
                //不是EBOOK等类型，如果没有描述，则隐藏介绍窗口
                showInfoObj.SetActive(false);
            }
            else
            {
                showInfoObj.SetActive(true);
                SprRendProductIcon.sprite = productIcons[0];
                buyTextObj.SetActive(false);
            }
        }
        else
        {
            showInfoObj.SetActive(true);
            SprRendProductIcon.sprite = productIcons[1];
            buyTextObj.SetActive(true);
        }
    }
    /// <summary>
    /// Asks the server for the product linked to fileId, derives productPrice from the reply, then
    /// picks the info button icon.
    /// </summary>
    private async Task SetInfoBtnIcon()
    {
        // Returning here leaves isSetInfoBtnIcon true and the icon untouched, so the next OnEnable
        // schedules the lookup again.
        if (string.IsNullOrEmpty(fileId) || fileId.Equals("0000") || fileId.Equals("00000"))
        {
            return;
        }
        // All parameters go in the query string; the POST carries no body.
        string serverUrl = GameStart.BaseURI + "/api/v1/game/product/getProductInfo?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialId=" + fileId;

        Debugger.Log("SetPictObjInfo  materialId :" + fileId);
        string requestJson = "";
        try
        {
            string posturl = serverUrl;
            // ServicePointManager settings are process-wide, so TLS 1.2 and the certificate
            // callback also apply to every later HttpWebRequest.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;//验证服务器证书回调自动验证
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(posturl);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";
            HttpWebResponse s = (HttpWebResponse)await webRequest.GetResponseAsync();
            string encode = s.ContentEncoding;
            // Without a Content-Encoding header the body is decoded as UTF-8.
            if (encode == null || encode.Length < 1)
            {
                encode = "UTF-8"; //默认编码
            }
            StreamReader reader = new StreamReader(s.GetResponseStream(), Encoding.GetEncoding(encode));
            requestJson = await reader.ReadToEndAsync();
        }
        catch (Exception ex)
        {
            // A failed request is only logged, and requestJson keeps its empty string.
            Debugger.Log(" SetPictObjInfo error:ex!" + ex.ToString());
        }


        Debugger.Log(" SetPictObjInfo requestJson:" + requestJson);
        // The reply wraps the product in a data field, whose text is parsed again as its own
        // object below.
        JObject jo = JObject.Parse(requestJson);

        string pdData = jo["data"].ToString();

        try
        {
            if (!string.IsNullOrEmpty(pdData))
            {
                Debugger.Log(" SetPictObjInfo 3.0 pdData:" + pdData);
                JObject joPd = JObject.Parse(pdData);
                Debugger.Log(" SetPictObjInfo  3.11  unitPrice:" + joPd["unitPrice"].ToString());

                // Only a product with a non-empty unitPrice changes uuid, fileId and productPrice;
                // otherwise these fields keep their earlier values.
                if (!string.IsNullOrEmpty(joPd["unitPrice"].ToString()))
                {
                    uuid = joPd["uuid"].ToString();
                    describe = describe;
                    url = url;
                    seo = seo;
                    fileId = joPd["materialId"].ToString();
                    string productName = joPd["productName"].ToString();
                    string unitPrice = joPd["unitPrice"].ToString();
                    string discount = joPd["discount"].ToString();
                    string virtualProd = joPd["virtualProd"].ToString();

                    Debugger.Log(" SetPictObjInfo  3.0.1  unitPrice:" + unitPrice);
                    string userid = joPd["userId"].ToString();
                    Debugger.Log(" SetPictObjInfo  3.0.2 userid:" + userid + " GameStart.CurrentUserId:" + GameStart.CurrentUserId);
                        // The undiscounted price is stored first and replaced only when a positive
                        // discount applies.
                        productPrice = unitPrice;
                        // The discount is applied only when the product carries a userId.
                        if (!string.IsNullOrEmpty(userid))
                        {
                            Debugger.Log(" SetPictObjInfo 3.1 userid===:" + userid);
                            if (!string.IsNullOrEmpty(unitPrice) && !string.IsNullOrEmpty(discount))
                            {
                                // discount is on a scale of ten: discount 8 with unitPrice 100
                                // gives 8 * 100 / 10 = 80, while a discount of 0 or less keeps
                                // 100. A non-numeric value throws, and the catch below swallows
                                // it, keeping the unitPrice already stored.
                                if (double.Parse(discount) > 0)
                                {
                                    Debugger.Log(" SetPictObjInfo 3.1.1 discount===:" + discount);
                                    double dDiscount = double.Parse(discount);
                                    double dUnitPrice = double.Parse(unitPrice);
                                    double dPrice =( dDiscount * dUnitPrice)  / 10;
                                    productPrice = dPrice.ToString();
                                }
                                else
                                {
                                    Debugger.Log(" SetPictObjInfo 3.1.2 discount===:" + discount);
                                    Debugger.Log(" SetPictObjInfo productPrice---:" + unitPrice);
                                    Debugger.Log(" SetPictObjInfo discount---:" + discount);
                                }
                            }
                            Debugger.Log(" SetPictObjInfo 3.2 userid===:" + userid + " GameStart.CurrentUserId:" + GameStart.CurrentUserId);
                            Debugger.Log(" SetPictObjInfo 3.2.2 this.describe:" + describe + " describe:" + describe);
                        }
                }
            }
        }
        catch (Exception e)
        {
        }

        // Runs whether or not the lookup succeeded, so the icon reflects whatever productPrice and
        // describe now hold.
        if (string.IsNullOrEmpty(productPrice))
        {
            if (string.IsNullOrEmpty(describe))
            {
                //不是EBOOK等类型，如果没有描述，则隐藏介绍窗口
                showInfoObj.SetActive(false);
            }
            else
            {
                showInfoObj.SetActive(true);
                SprRendProductIcon.sprite = productIcons[0];
                buyTextObj.SetActive(false);
                SprRendProductIcon.gameObject.transform.localScale = new Vector3(-30.60111f, 30.60111f, 30.60111f);
            }
        }
        else {
            showInfoObj.SetActive(true);
            SprRendProductIcon.sprite = productIcons[1];
            buyTextObj.SetActive(true);
            SprRendProductIcon.gameObject.transform.localScale = new Vector3(-13, 13, 13);
        }
        // Later OnEnable calls use these cached values instead of querying again.
        isSetInfoBtnIcon = false;
    }

    /// <summary>
    /// Certificate callback: accepts the server only when there were no SSL policy errors.
    /// </summary>
    private  bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Success callback of ToolMgr.GetSpaceData: copies this panel's fields and the space's deploy
    /// state into LocalData for the description window, then opens it.
    /// </summary>
    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        LocalData.currPictDescribeAndUrlData = new PictDescribeAndUrlData()
        {
            spaceId = spaceId,
            isDeployed = newSpaceData.spaceDeploy,
            describe = describe,
            url = url,
            seo = seo,
            productPrice = productPrice,
            fileID = fileId
        };
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIShowPictDescribeAndUrl, spaceId);
    }

    private void GetErrorSpaceDataCallBack()
    {

    }

    /// <summary>
    /// Works in two phases: it first sets the delete button's visibility by scene and mode, then
    /// places the panel in front of targetObj. An early return leaves the panel where the previous
    /// frame put it, except when not in a space or when the target is inactive; those cases hide
    /// it.
    /// </summary>
    void Update()
    {
        if (targetObjCtrl == null && targetObj != null)
        {
            targetObjCtrl = targetObj.GetComponent<ObjectCtrl>();
        }
        // Player-map scenes decide the delete button from the local player and the play mode;
        // every other scene shows it once a space has been entered.
        string sceneName = SceneMgr.Ins.GetCurrSceneName();
        if (sceneName == "PlayerMaps" || sceneName == "PlayerMapsMapBox")
        {
            if (PlayerRolesMaster.Ins.localPlayer == null)
            {
                return;
            }
            playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;
            if (playerObj != null)
            {
                bool isEnterSpace = playerObj.GetComponent<MirrorPlayer>().isEnterSpace;
                // Objects that belong to a space never get a delete button in player maps.
                if (!string.IsNullOrEmpty(spaceId))
                {
                    if (deleteObj.gameObject.activeSelf == true)
                    {
                        deleteObj.gameObject.SetActive(false);
                    }
                }
                else if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                {
                    // In map building the result follows the ObjectCtrl of the art root's parent.
                    // The button is shown if that parent has no ObjectCtrl, has no userID, or is
                    // owned by the current user. For another owner it is shown only if the parent
                    // allows media uploads and the target's own userID is empty or the current
                    // user's. Targets without an art root always show it.
                    if (LocalData.currPlayMode == PlayMapsMode.Mapbuilding && targetObj != null)
                    {

                        if (targetObjCtrl.artRootPar != null)
                        {
                            if (targetObjCtrl.artRootPar.parent.GetComponent<ObjectCtrl>() != null)
                            {
                                ObjectCtrl objectCtrl = targetObjCtrl.artRootPar.parent.GetComponent<ObjectCtrl>();
                                if (string.IsNullOrEmpty(objectCtrl.userID))
                                {
                                    if (deleteObj.gameObject.activeSelf == false)
                                    {
                                        deleteObj.gameObject.SetActive(true);
                                    }
                                }
                                else
                                {
                                    if (objectCtrl.userID.Equals(GameStart.CurrentUserId))
                                    {
                                        if (deleteObj.gameObject.activeSelf == false)
                                        {
                                            deleteObj.gameObject.SetActive(true);
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(objectCtrl.userID))
                                        {
                                            if (deleteObj.gameObject.activeSelf == false)
                                            {
                                                deleteObj.gameObject.SetActive(true);
                                            }
                                        }
                                        else
                                        {
                                            if (objectCtrl.userID.Equals(GameStart.CurrentUserId))
                                            {
                                                if (deleteObj.gameObject.activeSelf == false)
                                                {
                                                    deleteObj.gameObject.SetActive(true);
                                                }
                                            }
                                            else
                                            {
                                                if (objectCtrl.isAllowUploadMedia)//allow
                                                {
                                                    if (!string.IsNullOrEmpty(targetObjCtrl.userID) && !targetObjCtrl.userID.Equals(GameStart.CurrentUserId))
                                                    {
                                                        if (deleteObj.gameObject.activeSelf == true)
                                                        {
                                                            deleteObj.gameObject.SetActive(false);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (deleteObj.gameObject.activeSelf == false)
                                                        {
                                                            deleteObj.gameObject.SetActive(true);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (deleteObj.gameObject.activeSelf == true)
                                                    {
                                                        deleteObj.gameObject.SetActive(false);
                                                    }
                                                }
                                            }

                                        }
                                    }

                                }
                            }
                            else
                            {
                                if (deleteObj.gameObject.activeSelf == false)
                                {
                                    deleteObj.gameObject.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            if (deleteObj.gameObject.activeSelf == false)
                            {
                                deleteObj.gameObject.SetActive(true);
                            }
                        }
                    }
                    // Checked after the building rules, so Run mode hides the button whatever they
                    // decided.
                    if (LocalData.currPlayMode == PlayMapsMode.Run)
                    {
                        if (deleteObj.gameObject.activeSelf == true)
                        {
                            deleteObj.gameObject.SetActive(false);
                        }
                    }

                }
                else
                {
                    if (deleteObj.gameObject.activeSelf == false)
                    {
                        deleteObj.gameObject.SetActive(true);
                    }
                }
            }
        }
        else
        {
            // Outside a space the panel is shrunk to near zero and moved 10000 units up, and
            // nothing else runs this frame.
            if(!LocalData.isEnterSpace)
            {
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
                rectContainerTf.transform.position = Vector3.up * 10000;
                return;
            }
            if (deleteObj.gameObject.activeSelf == false)
            {
                deleteObj.gameObject.SetActive(true);
            }
        }

        // If the entered space's data carries a different spaceId, the panel is left untouched for
        // this frame.
        if (!string.IsNullOrEmpty(spaceId))
        {

            if (LocalData.currEnterSpaceObj != null && LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>() != null)
            {
                SpaceTemplate spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
                if (spaceTemplate.newSpaceData != null)
                {
                    if (spaceTemplate.newSpaceData.spaceId != spaceId)
                    {
                        return;
                    }
                }
            }
        }


        // Outside player maps playerObj may still be null here, so it is filled in now.
        if (playerObj == null){
            if (PlayerRolesMaster.Ins.localPlayer != null)
            {
                playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject ;
            }
        }
        if (targetObj != null && playerObj != null && rectContainerTf != null)
        {
            // An inactive target hides the panel by scale only; its alpha is not changed.
            if(targetObj.activeSelf == false)
            {
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
                return;
            }
            // The x scale of the target's root drives both the panel's offset and its size.
            float s = targetObj.transform.localScale.x;//用CLONEOBJECT根节点的缩放
            // Targets under an art root whose parent has an ObjectCtrl get the photo-booth button.
            // They also get the message-board button when they have a world id and a fileID other
            // than 0000. Every other case hides both buttons, and every branch copies the target's
            // rotation onto the panel.
            if (targetObjCtrl.artRootPar != null)
            {
                ArtCtrl ActrlTemp = targetObjCtrl.artRootPar.GetComponent<ArtCtrl>();
                if (targetObjCtrl.artRootPar.parent.GetComponent<ObjectCtrl>() != null)
                {
                    rectContainerTf.transform.rotation = targetObjCtrl.transform.rotation;
                    showPhotoBoothDescribeObj.SetActive(true);
                    if (!string.IsNullOrEmpty(targetObjCtrl.objInWorldId) && !string.IsNullOrEmpty(targetObjCtrl.fileID) && !targetObjCtrl.fileID.Equals("0000"))
                    {
                        showMessageBoardObj.SetActive(true);
                    }
                }
                else
                {
                    if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
                    {
                        rectContainerTf.transform.rotation = targetObjCtrl.transform.rotation;
                    }
                    else
                    {
                        rectContainerTf.transform.rotation = targetObjCtrl.transform.rotation;
                    }
                    showPhotoBoothDescribeObj.SetActive(false);
                    showMessageBoardObj.SetActive(false);
                }

            }
            else
            {
                //新编辑器修改旋转方式，此处一样修改
                rectContainerTf.transform.rotation = targetObjCtrl.transform.rotation;
                showPhotoBoothDescribeObj.SetActive(false);
                showMessageBoardObj.SetActive(false);
            }


            // The panel is placed only while the target is within 90 degrees of the camera's view
            // direction.
            if (IsInFront(targetObj.transform))
            {
                Vector3 tpos = targetObj.transform.position;
                if (targetObjCtrl.artRootPar != null)
                {
                    Transform parTf = targetObjCtrl.artRootPar;
                    float scale2 = parTf.transform.localScale.x;
                    float scale3 = targetObjCtrl.artRootPar.parent.transform.localScale.x;
                    // Pushes the panel along the target's forward axis by half its scale plus
                    // 0.03, times the art root and parent scales, and 0.2 to its right. With s =
                    // 2, scale2 = 1 and scale3 = 1 this gives 1.03 forward.
                    rectContainerTf.position = tpos + targetObj.transform.forward * scale2 * scale3 * ((s / 2) + 0.03f) + targetObj.transform.right * 0.2f;
                    ArtCtrl ActrlTemp = targetObjCtrl.artRootPar.GetComponent<ArtCtrl>();
                    if (targetObjCtrl.artRootPar.parent.GetComponent<ObjectCtrl>() != null)
                    {
                        //临时兼容
                        rectContainerTf.transform.localScale = Vector3.one * 0.01f * s * scale2 * 0.7f * scale3 / 2;
                    }
                    else
                    {
                        // With s = 1 and an art root x scale of 1 this gives 0.003.
                        rectContainerTf.transform.localScale = Vector3.one * 0.01f*parTf.localScale.x * 0.3f * s;
                    }

                }
                else
                {
                    // With s = 2 the panel sits 1.3 forward and 0.1 right of the target, and the
                    // scale below becomes 0.006.
                    rectContainerTf.position = tpos + targetObj.transform.forward * ((s / 2) + 0.3f) + targetObj.transform.right * 0.1f;
                    Transform parTf = targetObjCtrl.artRootPar;
                    rectContainerTf.transform.localScale = Vector3.one * 0.003f * s;

                }
            }
            else
            {
                // Behind the camera the panel is shrunk and made transparent. The distance fade
                // that follows may raise alpha again, but the tiny scale keeps the panel
                // invisible.
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
                rectContainerTf.GetComponent<CanvasGroup>().alpha = 0;
            }
            // Within 1000 units the CanvasGroup fades in over 0.5 s. Farther away it fades out and
            // is shrunk at once, and a new tween starts every frame either way.
            if (Vector3.Distance(targetObj.transform.position, playerObj.transform.position) < 1000)
            {
               DOTweenModuleUI.DOFade(rectContainerTf.GetComponent<CanvasGroup>(), 1, 0.5f);
            }
            else
            {
                DOTweenModuleUI.DOFade(rectContainerTf.GetComponent<CanvasGroup>(), 0, 0.5f);
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
            }
        }
        else
        {
            // With no target or no player the panel is hidden by scale.
            rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
        }
    }


    #endregion

    #region 按鈕功能
    /// <summary>
    /// Without a space id the window opens at once with isDeployed false. With one, the space data
    /// is fetched first and GetSpaceDataCallBack opens the window.
    /// </summary>
    public void OnBtnShowInfoClick()
    {
        Debugger.Log("Click UIInfoObj");
        if (string.IsNullOrEmpty(spaceId))
        {
            LocalData.currPictDescribeAndUrlData = new PictDescribeAndUrlData()
            {
                spaceId = spaceId,
                isDeployed = false,
                describe = describe,
                url = url,
                seo = seo,
                productPrice = productPrice,
                fileID = fileId
            };

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIShowPictDescribeAndUrl, spaceId);
        }
        else
        {
            ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack, GetErrorSpaceDataCallBack);
        }
    }

    public void OnBtnShowPhotoBoothDescribeClick()
    {
        if (targetObj == null)
        {
            return;
        }
        ObjectCtrl tc = targetObj.GetComponent<ObjectCtrl>();
        // Opens the photo-booth description window for the target's ObjectCtrl, only while the
        // main UI exists, and passes the current play mode.
        if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
        {
            isShowPhotoBoothDescribeWin = true;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPhotoBoothDescribe, tc, LocalData.currPlayMode);
        }

    }

    public void OnBtnShowMessageBoardClick()
    {
        if(targetObj==null)
        {
            return;
        }
        if (targetObj.GetComponent<ObjectCtrl>() == null)
        {
            return;
        }
        ObjectCtrl tc = targetObj.GetComponent<ObjectCtrl>();
        // Nothing opens for an empty fileID or for 0000.
        if (string.IsNullOrEmpty(tc.fileID) || tc.fileID.Equals("0000"))
        {
            return;
        }
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPhotoBoothMessageBoard, tc);
    }

    /// <summary>
    /// Toggles mute on audio track 0 of the first VideoPlayer under the target. muteTxtObj is
    /// hidden by zero scale when sound is on and shown at about 0.41 when muted. Video and
    /// YoutubeVideo follow the same steps.
    /// </summary>
    public void OnBtnSwitchMuteClick()
    {
        if (objectType == ObjectType.Video)
        {
            VideoPlayer videoPlayer = targetObj.GetComponentInChildren<VideoPlayer>();
            Debugger.Log("videoPlayer.name===="+ videoPlayer.gameObject.name);
            Debugger.Log("videoPlayer.GetDirectAudioMute(0)===="+ videoPlayer.GetDirectAudioMute(0));
            if (videoPlayer.GetDirectAudioMute(0))
            {
                Debugger.Log("no mute");
                videoPlayer.SetDirectAudioMute(0, false);
                muteTxtObj.transform.localScale = Vector3.zero;
            }
            else
            {
                Debugger.Log("mute");
                videoPlayer.SetDirectAudioMute(0, true);
                muteTxtObj.transform.localScale = Vector3.one * 0.4064504f;
            }

        }
        if (objectType == ObjectType.YoutubeVideo)
        {
            VideoPlayer videoPlayer = targetObj.GetComponentInChildren<VideoPlayer>();
            if (videoPlayer.GetDirectAudioMute(0))
            {
                Debugger.Log("no mute");
                videoPlayer.SetDirectAudioMute(0, false);
                muteTxtObj.transform.localScale = Vector3.zero;
            }
            else
            {
                Debugger.Log("mute");
                videoPlayer.SetDirectAudioMute(0, true);
                muteTxtObj.transform.localScale = Vector3.one * 0.4064504f;
            }
        }


    }

    /// <summary>
    /// Stores the material of the first child's MeshRenderer as the selected video material; other
    /// object types leave it unchanged.
    /// </summary>
    public void OnBtnScreenPlayMediaClick()
    {
        if (objectType == ObjectType.Video)
        {
            LocalData.currSelectedVideoMat = targetObj.transform.GetChild(0).GetComponent<MeshRenderer>().material;

        }

        if (objectType == ObjectType.YoutubeVideo)
        {
            LocalData.currSelectedVideoMat = targetObj.transform.GetChild(0).GetComponent<MeshRenderer>().material;

        }

    }

    /// <summary>
    /// The target is deactivated rather than destroyed, and then this panel is destroyed.
    /// </summary>
    public void OnBtnDeleteClick()
    {
        if (targetObj != null)
        {
            if (targetObj.GetComponent<ObjectCtrl>() != null)
            {
                targetObjCtrl = targetObj.GetComponent<ObjectCtrl>();
                // For a target not bound to a touch art controller, an ArtCtrl two levels up gets
                // its slot reset: its current target is hidden and cleared, and its art and
                // add-art objects are shown again. This step needs the target to have a
                // grandparent.
                if (targetObjCtrl.touchArtCtrlObj == null)
                {
                    if (targetObj.transform.parent.parent.GetComponent<ArtCtrl>() != null)
                    {
                        ArtCtrl artCtrl = targetObj.transform.parent.parent.GetComponent<ArtCtrl>();

                        if (artCtrl.targetObj != null)
                        {
                            artCtrl.targetObj.SetActive(false);
                        }
                        artCtrl.targetObj = null;
                        if (artCtrl.artObj != null)
                        {
                            artCtrl.artObj.SetActive(true);
                        }
                        if (artCtrl.addArtObj != null)
                        {
                            artCtrl.addArtObj.SetActive(true);
                        }
                    }
                }

            }
            targetObj.SetActive(false);
        }
        targetObj = null;
        playerObj = null;
        Destroy(gameObject);

    }

    #endregion
    #region 供外部调用
    /// <summary>
    /// Sets the type and texts and picks which buttons exist. Order matters: the empty-text hide
    /// runs first, so YoutubeVideo turns the info button back on even with all three texts empty.
    /// The EBook hide runs last and wins.
    /// </summary>
    public void SetUIInfo(string spaceId, ObjectType objectType, string describe, string url, string seo)
    {
        if (string.IsNullOrEmpty(describe) && string.IsNullOrEmpty(url) && string.IsNullOrEmpty(seo))
        {
            showInfoObj.gameObject.SetActive(false);
        }
        this.spaceId = spaceId;
        this.objectType = objectType;
        // Requires a child named BtnScreenPlayMedia with a SpriteRenderer under
        // screenPlayMediaObj.
        SpriteRenderer sr = screenPlayMediaObj.transform.Find("BtnScreenPlayMedia").GetComponent<SpriteRenderer>();
        if (objectType == ObjectType.Video)
        {
            showInfoObj.gameObject.SetActive(false);
            sr.sprite = spritePlayVideo;
        }
        else if (objectType == ObjectType.YoutubeVideo)
        {
            showInfoObj.gameObject.SetActive(true);
            sr.sprite = spritePlayVideo;
        }
        else
        {
            // Only the two video types keep the mute button; only Painting keeps the screen-play
            // button, with the view-picture sprite.
            switchMuteObj.gameObject.SetActive(false);
            if (objectType == ObjectType.Painting)
            {
                screenPlayMediaObj.gameObject.SetActive(true);

                sr.sprite = spriteViewPicture;
            }
            else
            {
                screenPlayMediaObj.gameObject.SetActive(false);
            }
        }
        this.describe = describe;
        this.url = url;
        this.seo = seo;

        if (objectType == ObjectType.EBook || objectType == ObjectType.ArtEBook)
        {
            showInfoObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does the same button setup as the five-argument overload, plus more document types without
    /// an info button, an album check and the price icon. The price block runs last and sets
    /// showInfoObj again, so it decides the final visibility: an EBook with a non-empty describe
    /// ends up shown.
    /// </summary>
    public void SetUIInfo(string spaceId, ObjectType objectType, string describe, string url, string seo, string productPrice, string fileID)
    {
        Debugger.Log("SetUIInfo productPrice==============" + productPrice);
        if (string.IsNullOrEmpty(describe) && string.IsNullOrEmpty(url) && string.IsNullOrEmpty(seo))
        {
            showInfoObj.gameObject.SetActive(false);
        }
        this.spaceId = spaceId;
        this.objectType = objectType;
        SpriteRenderer sr = screenPlayMediaObj.transform.Find("BtnScreenPlayMedia").GetComponent<SpriteRenderer>();
        if (objectType == ObjectType.Video)
        {
            showInfoObj.gameObject.SetActive(false);
            sr.sprite = spritePlayVideo;
        }
        else if (objectType == ObjectType.YoutubeVideo)
        {
            showInfoObj.gameObject.SetActive(true);
            sr.sprite = spritePlayVideo;
        }
        else
        {
            switchMuteObj.gameObject.SetActive(false);
            if (objectType == ObjectType.Painting)
            {
                screenPlayMediaObj.gameObject.SetActive(true);

                sr.sprite = spriteViewPicture;
            }
            else
            {
                screenPlayMediaObj.gameObject.SetActive(false);
            }
        }

        switch (objectType)
        {
            case ObjectType.EBook:
            case ObjectType.EDescription:
            case ObjectType.EPPT:
            case ObjectType.ArtEBook:
                showInfoObj.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        fileId = fileID;
        // The price checks below read the productPrice field, which SetInfoBtnIcon fills from the
        // server.
        Debugger.Log("SetUIInfo setImaProductIcon !productPrice:"+this.productPrice);

        //如果是相册子对象则不显示设置信息按钮，不能设置
        if (targetObj != null && targetObj.GetComponent<ObjectCtrl>().artRootPar != null)
        {
            Transform parentTf = targetObj.GetComponent<ObjectCtrl>().artRootPar;
            if (parentTf.parent != null && parentTf.parent.GetComponent<ObjectCtrl>() != null && parentTf.parent.GetComponent<ObjectCtrl>().objectType == ObjectType.PhotoBooth)
            {
                showInfoObj.gameObject.SetActive(false);
            }
        }

        ///给icon 添加购买ICON
        //显示产品价格
        if (string.IsNullOrEmpty(this.productPrice))
        {
            Debugger.Log("productPrice is null");
            if (string.IsNullOrEmpty(describe))
            {
                //不是EBOOK等类型，如果没有描述，则隐藏介绍窗口
                showInfoObj.SetActive(false);
            }
            else
            {
                showInfoObj.SetActive(true);
                SprRendProductIcon.sprite = productIcons[0];
                buyTextObj.SetActive(false);
                SprRendProductIcon.gameObject.transform.localScale = new Vector3(-30.60111f, 30.60111f, 30.60111f);
            }

        }
        else
        {
            Debugger.Log("productPrice is========" + this.productPrice);
            showInfoObj.SetActive(true);
            SprRendProductIcon.sprite = productIcons[1];
            buyTextObj.SetActive(true);
            SprRendProductIcon.gameObject.transform.localScale = new Vector3(-13, 13, 13);
        }
    }

    /// <summary>
    /// Puts the priced icon on both the UI Image and the SpriteRenderer, at the price icon's scale.
    /// </summary>
    void setImaProductIcon()
    {
        Sprite sp = productIcons[1];
        imaProductIcon.sprite = sp;
        SprRendProductIcon.sprite = sp;
        SprRendProductIcon.gameObject.transform.localScale = new Vector3(-13, 13, 13);
    }

    /// <summary>
    /// The dot of the camera's forward and the unit direction to the target is the cosine of the
    /// angle between them. Directly ahead gives 1, directly behind gives -1, and exactly to the
    /// side gives 0, which counts as not in front. Needs a camera tagged MainCamera.
    /// </summary>
    public bool IsInFront(Transform target)
    {
        Vector3 dirToTarget = (target.position - Camera.main.transform.position).normalized;
        //计算夹角
        if (Vector3.Dot(Camera.main.transform.forward, dirToTarget) > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows a wait hint, pauses 1 s, then loads the URL. Without an error it opens the
    /// risk-warning window with the URL; with one it shows a failure tip. The hint closes in both
    /// cases.
    /// </summary>
    IEnumerator IEDetectUrl(string url)
    {
        Debugger.Log("url======" + url);
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, "Detecting URL, please wait......");
        yield return new WaitForSeconds(1);
        bool isOpened = false;
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                isOpened = true;
            }
        }
        SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHint);

        if (isOpened)
        {
            Debugger.Log("Open url success");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIUrlRiskWarning, url);
        }
        else
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "URL opening failed, please make sure the URL is correct and try again.");
            Debugger.Log("Open url error");
        }

    }


    #endregion

    /// <summary>
    /// Cancels a pending lookup so it does not fire while disabled; OnEnable schedules it again
    /// while isSetInfoBtnIcon is true.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke("SetInfoBtnIcon");
    }

}
