/*
 * Runs a two-level photo booth message board panel. Open reads ids and texts from an ObjectCtrl,
 * clears the first-level list and asks ToolMgr for stored messages; the success callback then
 * builds one MessageBoardItem per message inside a coroutine. A second-level panel shows the
 * replies of one first-level item, held in currReplyTargetMessageBoardItem. While that panel is
 * visible, refresh and send work on it instead of the first level. Both levels are stacked by
 * hand: each item is placed below the current content height, and the content then grows by the
 * item height plus interval. Item prefabs come from AssetMgr's shared cache, or are loaded once
 * through YooAsset and then cached.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityEngine.UI;
using AYellowpaper.SerializedCollections;
using YooAsset;

public class UIPhotoBoothMessageBoard : UIBase
{
    /// <summary>
    /// Passed unchanged to every item this panel builds.
    /// </summary>
    public MessageBoardType messageBoardType = MessageBoardType.PhotoBooth;
    /// <summary>
    /// Gap added below each item when the content height is grown during stacking.
    /// </summary>
    private float interval = 2;
    public SerializedDictionary<string, PhotoBoothMessageData> firstLevelPhotoBoothMessagesDict = new SerializedDictionary<string, PhotoBoothMessageData>();
    /// <summary>
    /// Emoji buttons keyed by sprite name. IECreateEmojiItemsUI checks this, so each sprite gets at
    /// most one button even if creation runs again.
    /// </summary>
    public SerializedDictionary<string, GameObject> emojiItemsDict = new SerializedDictionary<string, GameObject>();

    /// <summary>
    /// Set in Open and sent with every query and new message. materialInfoId and fildedId both take
    /// the object's fileID; mediaIndexId takes the point tag or, when that is empty, the index as
    /// text.
    /// </summary>
    public string materialInfoId;
    public string mediaIndexId;
    public string fildedId;

    public GameObject secondLevelMessBoardObj;

    public Button btnRefresh;
    public Button btnCloseMessageBoardWin;
    public Button btnCloseSecondLevelWin;

    public Text txtDescribe;
    public Text txtIntroduct;

    public Transform firstLevelMessBoardContentTf;
    private RectTransform firstLevelContentRect;
    public Scrollbar firstLevelScrollbar;

    public Transform secondLevelMessBoardContentTf;
    private RectTransform secondLevelContentRect;
    public Scrollbar secondLevelScrollbar;

    public InputField inputFieldPhotoBoothMessage;
    public Button btnSendMessage;
    public GameObject refreshObj;

    public Image imgTargetMessagePlayerIcon;
    public Text txtTargetMessagePlayerName;
    public Text txtTargetMessage;
    private RectTransform targetMessageRect;

    public Text txtCopyTargetMessage;
    private RectTransform copyTargetMessageRect;

    public Text txtTargetMessageCommentTime;
    /// <summary>
    /// Sent with each new message through AddPhotoBoothMessage. Every reset path sets it to "0" at
    /// the same time as it clears the reply target.
    /// </summary>
    public string currCommentId;

    /// <summary>
    /// The first-level item whose replies the second-level panel shows. Refresh rebuilds that panel
    /// from this item's cached reply list, and a sent reply is added to that list and to its count.
    /// Null means no reply target.
    /// </summary>
    public MessageBoardItem currReplyTargetMessageBoardItem;

    public Button btnEmoji;
    public GameObject emojiWinObj;
    public Transform emojiContent;

    protected override void Awake()
    {
        base.Awake();

        // Caches the RectTransforms that the stacking and header code later resize and reposition.
        firstLevelContentRect = firstLevelMessBoardContentTf.GetComponent<RectTransform>();
        secondLevelContentRect = secondLevelMessBoardContentTf.GetComponent<RectTransform>();
        targetMessageRect = txtTargetMessage.GetComponent<RectTransform>();
        copyTargetMessageRect = txtCopyTargetMessage.GetComponent<RectTransform>();

        // Refresh starts the spinner, then rebuilds whichever level is visible. The first level is
        // cleared and queried from the server again. The second level is rebuilt only from the
        // reply list already held by currReplyTargetMessageBoardItem, with no request.
        btnRefresh.onClick.AddListener(()=> {
            AudioMgr.Ins.PlayClickAudio("Click", false);

            refreshObj.SetActive(true);
            refreshObj.transform.SetAsLastSibling();
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = true;

            if (!secondLevelMessBoardObj.activeSelf)
            {
                //第一层
                if (firstLevelMessBoardContentTf.childCount > 0)
                {
                    // Destroy is deferred to the end of the frame, so childCount does not shrink
                    // while this loop runs and every child index is visited.
                    for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                    {
                        Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                    }
                }

                // Zero height and scrollbar value 1 restore the empty state the builders grow
                // from, so the first new item is placed at y 0.
                firstLevelContentRect.sizeDelta = new Vector2(0, 0);
                firstLevelScrollbar.value = 1;

                ToolMgr.Ins.CheckPhotoBoothMessages(materialInfoId, mediaIndexId, fildedId, CheckPhotoBoothMessageCallBack, CheckPhotoBoothMessagesErrorCallBack);
            }
            else
            {
                //第二层
                if (secondLevelMessBoardContentTf.childCount > 0)
                {
                    for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
                    {
                        Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
                    }
                }

                secondLevelContentRect.sizeDelta = new Vector2(0, 0);
                secondLevelScrollbar.value = 1;

                if (currReplyTargetMessageBoardItem != null)
                {
                    List<SubPhotoBoothMessage> subPhotoBoothMessageList = currReplyTargetMessageBoardItem.secondLevelPhotoBoothMessageList;
                    // An empty reply list builds nothing, so the spinner is stopped here instead
                    // of by the builder coroutine.
                    if (subPhotoBoothMessageList.Count > 0)
                    {
                        CreateSecondLevelAllUIItems(subPhotoBoothMessageList);
                    }
                    else
                    {
                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                        refreshObj.SetActive(false);

                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                    }
                }
            }
        });

        // Clears the reply state, hides the second level, empties both header texts and destroys
        // the items of both levels before Close, so the next Open starts with empty lists.
        btnCloseMessageBoardWin.onClick.AddListener(()=> {
            AudioMgr.Ins.PlayClickAudio("Close", false);

            SetCommentId("0");
            SetReplyTargetMessageBoardItem(null);

            secondLevelMessBoardObj.SetActive(false);
            txtTargetMessage.text = "";
            txtCopyTargetMessage.text = "";

            //第一层覆盖销毁
            if (firstLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                {
                    Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }

            //第二层覆盖销毁
            if (secondLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
                {
                    Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }

            Close();
        });

        // Closing only the second level drops the reply target and resets the comment id, so later
        // sends go to the first level with "0". Its items stay until the next second-level refresh
        // or DestroySecondLevelAllUIItems.
        btnCloseSecondLevelWin.onClick.AddListener(()=> {
            AudioMgr.Ins.PlayClickAudio("Close", false);

            SetCommentId("0");
            SetReplyTargetMessageBoardItem(null);

            secondLevelMessBoardObj.SetActive(false);
        });

        // The send button is disabled while a send is pending. It is enabled again by the
        // empty-input check, by the error callback, or by IECreateMessageBoardItem once the new
        // item is shown, which blocks repeated sends of one message.
        btnSendMessage.onClick.AddListener(()=> {
            AudioMgr.Ins.PlayClickAudio("Click", false);

            btnSendMessage.enabled = false;

            //消息发布人的Id、消息内容、所属于的位置Id、所属位置类别
            if (string.IsNullOrEmpty(inputFieldPhotoBoothMessage.text))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The message input field is empty, please re-enter");
                btnSendMessage.enabled = true;
                return;
            }

            string sendMessage = inputFieldPhotoBoothMessage.text;
            // Text longer than 10000 characters is cut to its first 10000 before sending; for
            // example, 12000 typed characters send only the first 10000.
            if (inputFieldPhotoBoothMessage.text.Length > 10000)
            {
                sendMessage = inputFieldPhotoBoothMessage.text.Substring(0, 10000);
            }

            ToolMgr.Ins.AddPhotoBoothMessage(materialInfoId, sendMessage, currCommentId, mediaIndexId, fildedId, AddPhotoBoothMessageCallBack, AddPhotoBoothMessageErrorCallBack);
        });

        btnEmoji.onClick.AddListener(()=> {
            AudioMgr.Ins.PlayClickAudio("Click", false);

            if (!emojiWinObj.activeSelf)
            {
                emojiWinObj.SetActive(true);
            }
            else
            {
                emojiWinObj.SetActive(false);
            }
        });

        // Emoji buttons are built once per panel instance here, not on each Open.
        CreateEmojiItemsUI();
    }

    /// <summary>
    /// Requires args[0] to be an ObjectCtrl; any other value makes the as-cast give null, and the
    /// first member access then throws.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);
        
        //子物体信息面板
        if (SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>()!=null && SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>().gameObject.activeSelf)
        {
            // Only one board is shown at a time: an active space message board, and below an
            // active object message board, is closed before this one fills.
            SingletonMono<UIMgr>.Ins.Close(UIType.UISpaceMessageBoard);
        }

        //空间物体留言板
        if (SingletonMono<UIMgr>.Ins.GetUI<UIABObjMessageBoard>()!=null && SingletonMono<UIMgr>.Ins.GetUI<UIABObjMessageBoard>().gameObject.activeSelf)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIABObjMessageBoard);
        }

        ObjectCtrl objectCtrl = args[0] as ObjectCtrl;

        Debugger.Log("OnBtnShowMessageBoardClick  objectCtrl.photoBoothDescribe====" + objectCtrl.photoBoothDescribe);
        Debugger.Log("OnBtnShowMessageBoardClick  objectCtrl.photoBoothIntroduct====" + objectCtrl.photoBoothIntroduct);
        string describe = "";
        // A non-empty photoBoothDescribe wins; otherwise the object's general describe is shown.
        // For example, an empty photoBoothDescribe with describe "Lobby" shows "Lobby".
        if (string.IsNullOrEmpty(objectCtrl.photoBoothDescribe))
        {
            describe = objectCtrl.describe;
        }
        else
        {
            describe = objectCtrl.photoBoothDescribe;
        }
        materialInfoId = objectCtrl.fileID;//服务器那边记录的
        // Prefers the point tag; with an empty tag and artCtrlIndex 3, mediaIndexId becomes "3".
        if (string.IsNullOrEmpty(objectCtrl.artCtrlPointTag))
        {
            mediaIndexId = objectCtrl.artCtrlIndex.ToString();
        }
        else
        {
            mediaIndexId = objectCtrl.artCtrlPointTag;
        }
        fildedId = objectCtrl.fileID;
        txtDescribe.text = describe;
        txtIntroduct.text = objectCtrl.photoBoothIntroduct;

        // Moves the spinner last among its siblings so it draws above the list, then resets and
        // stops the refresh button's rotation.
        refreshObj.transform.SetAsLastSibling();
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;

        if (firstLevelMessBoardContentTf.childCount > 0)
        {
            //第一层覆盖销毁
            for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
            {
                Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
            }
        }

        // Reply state is cleared on every Open, so sends made after opening carry comment id "0"
        // until a reply target is set again.
        SetCommentId("0");
        SetReplyTargetMessageBoardItem(null);

        firstLevelContentRect.sizeDelta = new Vector2(0, 0);//修复UI留言布局不正确
        firstLevelScrollbar.value = 1;

        // The result arrives through CheckPhotoBoothMessageCallBack, or through
        // CheckPhotoBoothMessagesErrorCallBack on failure.
        ToolMgr.Ins.CheckPhotoBoothMessages(materialInfoId, mediaIndexId, fildedId, CheckPhotoBoothMessageCallBack, CheckPhotoBoothMessagesErrorCallBack);
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Both delete callbacks only log the outcome.
    /// </summary>
    private void DeletePhotoBoothMessageCallBack()
    {
        Debugger.Log("Delete success");
    }

    private void DeletePhotoBoothMessageErrorCallBack()
    {
        Debugger.Log("Delete error");
    }

    /// <summary>
    /// Does nothing when GameMgr holds no emoji sprites; otherwise starts the builder coroutine by
    /// name.
    /// </summary>
    private void CreateEmojiItemsUI()
    {
        if (GameMgr.Ins.emojiSpritesList.Count == 0)
        {
            return;
        }

        StartCoroutine("IECreateEmojiItemsUI");
    }

    private IEnumerator IECreateEmojiItemsUI()
    {
        // Waits 0.01 seconds before building any button.
        yield return new WaitForSeconds(.01f);

        List<Sprite> emojiSpritesList = GameMgr.Ins.emojiSpritesList;

        string assetName = "EmojiItem";
        Dictionary<string, Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
        for (int i = 0; i < emojiSpritesList.Count; i++)
        {
            // A sprite whose name already has a button is skipped.
            if (!emojiItemsDict.ContainsKey(emojiSpritesList[i].name))
            {
                GameObject emojiItemObj = null;
                // Uses the prefab from AssetMgr's shared cache when it is there. Otherwise it is
                // loaded through YooAsset and cached, so later iterations and the message builders
                // instantiate it without loading again.
                if (assetObjsDict.ContainsKey(assetName))
                {
                    emojiItemObj = Instantiate(assetObjsDict[assetName] as GameObject);
                    emojiItemObj.name = assetName;
                }
                else
                {
                    AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    yield return assetHandle;
                    // Checked again after the yield because another coroutine may have cached the
                    // same asset in the meantime, and Dictionary.Add would throw on a duplicate
                    // key.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                    }
                    emojiItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                    emojiItemObj.name = assetHandle.AssetObject.name;
                }

                emojiItemObj.transform.SetParent(emojiContent.transform, false);
                emojiItemObj.transform.localScale = Vector3.one;

                EmojiItem emojiItem = emojiItemObj.GetComponent<EmojiItem>();
                string unicode = "";
                // A sprite with no entry in emojiConfigDict gets an empty unicode string. Each
                // item is also handed the message input field.
                if (GameMgr.Ins.emojiConfigDict.ContainsKey(emojiSpritesList[i].name))
                {
                    unicode = GameMgr.Ins.emojiConfigDict[emojiSpritesList[i].name];
                }
                emojiItem.SetEmojiItemInfo(emojiSpritesList[i], emojiSpritesList[i].name, unicode, inputFieldPhotoBoothMessage);

                emojiItemsDict.Add(emojiSpritesList[i].name, emojiItemObj);
            }
        }
    }

    public void SetReplyTargetMessageBoardItem(MessageBoardItem messageBoardItem)
    {
        currReplyTargetMessageBoardItem = messageBoardItem;
    }

    public void SetCommentId(string commentId)
    {
        currCommentId = commentId;
    }

    /// <summary>
    /// Null or empty server data stops the spinner and builds nothing, so the list cleared before
    /// the request stays empty.
    /// </summary>
    private void CheckPhotoBoothMessageCallBack(PhotoBoothMessageData photoBoothMessageData)
    {
        if (photoBoothMessageData == null || photoBoothMessageData.data.Count == 0)
        {
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = false;
            refreshObj.SetActive(false);
            return;
        }

        StartCoroutine(IECreateFirstLevelAllUIItems(photoBoothMessageData));
    }

    /// <summary>
    /// Re-enables sending so the user can retry; the typed text stays in the input field.
    /// </summary>
    private void AddPhotoBoothMessageErrorCallBack()
    {
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Shows a tip, re-enables the refresh and close buttons and stops the spinner, so the user can
    /// retry with refresh.
    /// </summary>
    private void CheckPhotoBoothMessagesErrorCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Network data transmission error, Please click refresh to try again.");
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;

        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Builds one item per server message into whichever level is visible when the coroutine runs,
    /// passing each message its reply list. It then re-enables refresh and close and hides the
    /// spinner.
    /// </summary>
    IEnumerator IECreateFirstLevelAllUIItems(PhotoBoothMessageData photoBoothMessageData)
    {
        // Yields once before creating any item.
        yield return new WaitForSeconds(0f);

        string assetName = "MessageBoardItem";
        Dictionary<string, Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;

        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;
        RectTransform currContentRect;
        Scrollbar currScrollbar;
        if (!secondLevelMessBoardObj.activeSelf)
        {
            //第一层
            messageBoardLevelType = MessageBoardLevelType.FirstLevel;
            currContentRect = firstLevelContentRect;
            currScrollbar = firstLevelScrollbar;
        }
        else
        {
            //第二层
            messageBoardLevelType = MessageBoardLevelType.SecondLevel;
            currContentRect = secondLevelContentRect;
            currScrollbar = secondLevelScrollbar;
        }
        for (int i = 0; i < photoBoothMessageData.data.Count; i++)
        {
            GameObject messageBoardItemObj = null;
            if (assetObjsDict.ContainsKey(assetName))
            {
                messageBoardItemObj = Instantiate(assetObjsDict[assetName] as GameObject);
                messageBoardItemObj.name = assetObjsDict[assetName].name;
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                }
                messageBoardItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                messageBoardItemObj.name = assetHandle.AssetObject.name;
            }

            messageBoardItemObj.transform.SetParent(currContentRect, false);
            messageBoardItemObj.transform.localScale = Vector3.one;

            // Manual stacking: each item goes at minus the current content height, then the
            // content grows by item height plus interval. With interval 2 and items 80 and 60
            // high, the first sits at y 0 and the content becomes 82; the second sits at y -82 and
            // the content becomes 144.
            float perviousHeight = currContentRect.sizeDelta.y;
            messageBoardItemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -perviousHeight);

            MessageBoardItem messageBoardItem = messageBoardItemObj.GetComponent<MessageBoardItem>();
            PhotoBoothMessage photoBoothMessage = photoBoothMessageData.data[i];
            List<SubPhotoBoothMessage> secondLevelPhotoBoothMessagesList = photoBoothMessageData.data[i].gameMaterialInfoSubCommentList;
            messageBoardItem.SetFirstLevelPhotoBoothMessageBoardItemInfo(messageBoardType, messageBoardLevelType, photoBoothMessage, secondLevelPhotoBoothMessagesList, currContentRect);

            float content_Height = currContentRect.rect.height;
            float item_height = messageBoardItemObj.GetComponent<RectTransform>().rect.height;
            currContentRect.sizeDelta = new Vector2(0, (content_Height + item_height) + interval);
            // Set to 0 after every item, the end opposite the reset value 1.
            currScrollbar.value = 0;

            // Cleared once per built item, so the field ends empty whenever at least one item is
            // built.
            inputFieldPhotoBoothMessage.text = "";
        }

        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;

        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Refresh calls this after clearing the second-level content, to rebuild it from a cached
    /// reply list.
    /// </summary>
    public void CreateSecondLevelAllUIItems(List<SubPhotoBoothMessage> secondLevelPhotBooMess)
    {
        StartCoroutine(IECreateSecondLevelAllUIItems(secondLevelPhotBooMess));
    }

    /// <summary>
    /// Uses the same stacking as the first level, but always into the second-level content, and
    /// fills each reply with the second-level setter.
    /// </summary>
    IEnumerator IECreateSecondLevelAllUIItems(List<SubPhotoBoothMessage> secondLevelPhotBooMess)
    {
        yield return new WaitForSeconds(0f);

        string assetName = "MessageBoardItem";
        Dictionary<string, Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;

        //第二层
        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.SecondLevel;
        RectTransform currContentRect = secondLevelContentRect;
        Scrollbar currScrollbar = secondLevelScrollbar;
        for (int i = 0; i < secondLevelPhotBooMess.Count; i++)
        {
            GameObject messageBoardItemObj = null;
            if (assetObjsDict.ContainsKey(assetName))
            {
                messageBoardItemObj = Instantiate(assetObjsDict[assetName] as GameObject);
                messageBoardItemObj.name = assetObjsDict[assetName].name;
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                }
                messageBoardItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                messageBoardItemObj.name = assetHandle.AssetObject.name;
            }

            messageBoardItemObj.transform.SetParent(currContentRect, false);
            messageBoardItemObj.transform.localScale = Vector3.one;

            float perviousHeight = currContentRect.sizeDelta.y;
            messageBoardItemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -perviousHeight);

            MessageBoardItem messageBoardItem = messageBoardItemObj.GetComponent<MessageBoardItem>();
            SubPhotoBoothMessage secondLevelPhotMess = secondLevelPhotBooMess[i];
            messageBoardItem.SetSecondLevelPhotoBoothMessageBoardItemInfo(messageBoardType, messageBoardLevelType, secondLevelPhotMess, currContentRect);
            
            float content_Height = currContentRect.rect.height;
            float item_height = messageBoardItemObj.GetComponent<RectTransform>().rect.height;
            currContentRect.sizeDelta = new Vector2(0, (content_Height + item_height) + interval);
            currScrollbar.value = 0;

            inputFieldPhotoBoothMessage.text = "";
        }

        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;

        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Destroys every second-level item and resets that content to zero height with the scrollbar
    /// at 1, ready to be rebuilt.
    /// </summary>
    public void DestroySecondLevelAllUIItems()
    {
        if (secondLevelMessBoardContentTf.childCount > 0)
        {
            for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
            {
                Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
            }
        }

        secondLevelContentRect.sizeDelta = new Vector2(0, 0);
        secondLevelScrollbar.value = 1;
    }

    /// <summary>
    /// Fills the second-level header with the replied-to message.
    /// </summary>
    public void SetTargetMessageInfo(Sprite sprite, string playerName, string message, string commentTime)
    {
        // Both text rects are moved to y 0, emptied and collapsed to height 0 at width 802 before
        // the new text is set, so this method carries over no offset or height from the previous
        // message.
        targetMessageRect.localPosition = new Vector2(targetMessageRect.localPosition.x, 0);
        copyTargetMessageRect.localPosition = new Vector2(copyTargetMessageRect.localPosition.x, 0);

        txtTargetMessage.text = "";
        txtCopyTargetMessage.text = "";
        targetMessageRect.sizeDelta = new Vector2(802, 0);
        copyTargetMessageRect.sizeDelta = new Vector2(802, 0);

        imgTargetMessagePlayerIcon.sprite = sprite;
        // The icon is forced to opaque white at 40 by 40.
        imgTargetMessagePlayerIcon.color = new Color(1,1,1,1);
        imgTargetMessagePlayerIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        txtTargetMessagePlayerName.text = playerName;
        txtTargetMessage.text = message;
        // The same message is also written into the copy text.
        txtCopyTargetMessage.text = message;
        txtTargetMessageCommentTime.text = commentTime;
    }

    /// <summary>
    /// Success callback of AddPhotoBoothMessage; receives the server's id and comment time for the
    /// new message.
    /// </summary>
    void AddPhotoBoothMessageCallBack(string id, string commentTime)
    {
        StartCoroutine(IECreateMessageBoardItem(id, commentTime));
    }

    /// <summary>
    /// Shows a just-sent message locally, without querying the server. The item is built from the
    /// returned id and time, the current user's data and the input field text.
    /// </summary>
    private IEnumerator IECreateMessageBoardItem(string id, string commentTime)
    {
        string assetName = "MessageBoardItem";
        Dictionary<string, Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
        GameObject messageBoardItemObj = null;
        if (assetObjsDict.ContainsKey(assetName))
        {
            messageBoardItemObj = Instantiate(assetObjsDict[assetName] as GameObject);
            messageBoardItemObj.name = assetObjsDict[assetName].name;
        }
        else
        {
            AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
            }
            messageBoardItemObj = Instantiate(assetHandle.AssetObject as GameObject);
            messageBoardItemObj.name = assetHandle.AssetObject.name;
        }

        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;
        RectTransform currContentRect = null;
        Scrollbar currScrollbar;
        // The level is chosen from the second-level panel's visibility when the coroutine reaches
        // this point, not when the message was sent.
        if (!secondLevelMessBoardObj.activeSelf)
        {
            //第一层
            messageBoardLevelType = MessageBoardLevelType.FirstLevel;
            currContentRect = firstLevelContentRect;
            currScrollbar = firstLevelScrollbar;
        }
        else
        {
            //第二层
            messageBoardLevelType = MessageBoardLevelType.SecondLevel;
            currContentRect = secondLevelContentRect;
            currScrollbar = secondLevelScrollbar;
        }

        messageBoardItemObj.transform.SetParent(currContentRect, false);
        messageBoardItemObj.transform.localScale = Vector3.one;

        float perviousHeight = currContentRect.sizeDelta.y;
        messageBoardItemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -perviousHeight);

        MessageBoardItem messageBoardItem = messageBoardItemObj.GetComponent<MessageBoardItem>();
        if (messageBoardLevelType == MessageBoardLevelType.FirstLevel)
        {
            // A new first-level message starts with like count, dislike count and like status all
            // "0", and no reply list.
            PhotoBoothMessage photoBoothMessage = new PhotoBoothMessage();
            photoBoothMessage.id = id;
            photoBoothMessage.userId = GameStart.CurrentUserId;
            photoBoothMessage.materialInfoId = materialInfoId;
            photoBoothMessage.content = inputFieldPhotoBoothMessage.text;
            photoBoothMessage.skinCode = GameStart.skin;
            photoBoothMessage.playerName = GameStart.username;
            photoBoothMessage.commentTime = commentTime;
            photoBoothMessage.likeCount = "0";
            photoBoothMessage.notLikeCount = "0";
            photoBoothMessage.likeStatus = "0";

            messageBoardItem.SetFirstLevelPhotoBoothMessageBoardItemInfo(messageBoardType, messageBoardLevelType, photoBoothMessage, null, currContentRect);
        }

        if (messageBoardLevelType == MessageBoardLevelType.SecondLevel)
        {
            SubPhotoBoothMessage subPhotoBoothMessage = new SubPhotoBoothMessage();
            subPhotoBoothMessage.id = id;
            subPhotoBoothMessage.userId = GameStart.CurrentUserId;
            subPhotoBoothMessage.materialInfoId = materialInfoId;
            subPhotoBoothMessage.content = inputFieldPhotoBoothMessage.text;
            subPhotoBoothMessage.skinCode = GameStart.skin;
            subPhotoBoothMessage.playerName = GameStart.username;
            subPhotoBoothMessage.commentTime = commentTime;
            subPhotoBoothMessage.likeCount = "0";
            subPhotoBoothMessage.notLikeCount = "0";
            subPhotoBoothMessage.likeStatus = "0";

            messageBoardItem.SetSecondLevelPhotoBoothMessageBoardItemInfo(messageBoardType, messageBoardLevelType, subPhotoBoothMessage, currContentRect);

            // A reply also updates the replied-to item's count and cached list, so a later
            // second-level refresh includes it. Both calls do nothing when no reply target is set.
            UpdateTargetMessageRepliesCount(1);//更新被回复的留言的回复数量
            AddTargetMessageSubPhotoBoothMessage(subPhotoBoothMessage);//增加被回复的一级留言下的二级留言列表数据
        }
        
        float content_Height = currContentRect.rect.height;
        float item_height = messageBoardItemObj.GetComponent<RectTransform>().rect.height;
        // Same stacking step as the bulk builders: the content grows by the item height plus
        // interval.
        currContentRect.sizeDelta = new Vector2(0, (content_Height + item_height) + interval);
        currScrollbar.value = 0;

        // Cleared only after the message content above was read from the field.
        inputFieldPhotoBoothMessage.text = "";

        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Forwards to the reply target, or does nothing when none is set.
    /// </summary>
    public void UpdateTargetMessageRepliesCount(int num)
    {
        if (currReplyTargetMessageBoardItem == null)
        {
            return;
        }
        currReplyTargetMessageBoardItem.UpdateRepliesCount(num);
    }

    public void AddTargetMessageSubPhotoBoothMessage(SubPhotoBoothMessage subPhotoBoothMessage)
    {
        if (currReplyTargetMessageBoardItem == null)
        {
            return;
        }
        currReplyTargetMessageBoardItem.AddSubPhotoBoothMessage(subPhotoBoothMessage);
    }

    /// <summary>
    /// Removes a reply from the target's cached list; also does nothing without a target.
    /// </summary>
    public void RemoveTargetMessageSubPhotoBoothMessage(SubPhotoBoothMessage subPhotoBoothMessage)
    {
        if (currReplyTargetMessageBoardItem == null)
        {
            return;
        }
        currReplyTargetMessageBoardItem.RemoveSubPhotoBoothMessage(subPhotoBoothMessage);
    }
}
