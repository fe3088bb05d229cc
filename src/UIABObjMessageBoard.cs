/*
 * Drives a two-level comment board for an object in the world. Open takes the object's id and
 * description, clears the top-level list and asks ToolMgr for its messages, and the fetch callback
 * lays out one MessageBoardItem per message in a growing scroll content. A second panel shows the
 * replies of one top-level item, held in currReplyTargetMessageBoardItem, and is rebuilt from that
 * item's cached reply list rather than refetched. Sending posts the input text with currCommentId;
 * on success a new item is built locally on whichever panel is visible. A spinning refresh overlay
 * and the send button's enabled flag mark requests in flight, and each success or error path turns
 * them back.
 */
#pragma warning disable 0219, 0169
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using MS;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using AYellowpaper.SerializedCollections;
using YooAsset;

public class UIABObjMessageBoard : UIBase
{
    /// <summary>
    /// Passed unchanged to every MessageBoardItem this board sets up.
    /// </summary>
    public MessageBoardType messageBoardType = MessageBoardType.AssetBundle;
    /// <summary>
    /// Vertical gap added below each item when the content height grows; an item 100 high makes the
    /// content grow by 102.
    /// </summary>
    private float interval = 2f;
    /// <summary>
    /// Id of the object whose messages are shown; Open sets it from objInWorldId, and every fetch
    /// and post sends it.
    /// </summary>
    public string materialInfoId;
    /// <summary>
    /// Whether this reply panel is active decides which list receives items in the first-level and
    /// new-message coroutines.
    /// </summary>
    public GameObject secondLevelMessBoardObj;

    public Button btnRefresh;
    public Button btnCloseMessageBoardWin;
    public Button btnCloseSecondLevelWin;

    public Text txtDescribe;

    public SerializedDictionary<string, ABObjMessageData> firstLevelABObjMessagesDict = new SerializedDictionary<string, ABObjMessageData>();
    public Transform firstLevelMessBoardContentTf;
    /// <summary>
    /// Its sizeDelta.y serves both as the list's total height and as the y offset for the next item
    /// placed.
    /// </summary>
    private RectTransform firstLevelContentRect;
    public Scrollbar firstLevelScrollbar;

    public Transform secondLevelMessBoardContentTf;
    private RectTransform secondLevelContentRect;
    public Scrollbar secondLevelScrollbar;

    public InputField inputFieldABObjMessage;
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
    /// Sent with each post; Open and both close buttons reset it to "0", and other code sets it
    /// through SetCommentId.
    /// </summary>
    public string currCommentId;

    /// <summary>
    /// The top-level item whose replies the reply panel shows; the refresh button rebuilds from its
    /// secondLevelABObjMessageList, and new replies are appended to that list.
    /// </summary>
    public MessageBoardItem currReplyTargetMessageBoardItem;

    public Button btnEmoji;
    public GameObject emojiWinObj;
    public Transform emojiContent;
    /// <summary>
    /// Keyed by sprite name, so an emoji whose name is already present is not built again.
    /// </summary>
    public SerializedDictionary<string, GameObject> emojiItemsDict = new SerializedDictionary<string, GameObject>();

    protected override void Awake()
    {
        base.Awake();

        // The rects are cached once here; the layout coroutines read and write them directly.
        firstLevelContentRect = firstLevelMessBoardContentTf.GetComponent<RectTransform>();
        secondLevelContentRect = secondLevelMessBoardContentTf.GetComponent<RectTransform>();
        targetMessageRect = txtTargetMessage.GetComponent<RectTransform>();
        copyTargetMessageRect = txtCopyTargetMessage.GetComponent<RectTransform>();

        // Shows the overlay on top of its siblings and starts the button spinning; the branch on
        // the reply panel picks what to rebuild, and the coroutines or callbacks stop the spin
        // when done.
        btnRefresh.onClick.AddListener(() =>
        {

            MS.AudioMgr.Ins.PlayClickAudio("Click");
            refreshObj.SetActive(true);
            refreshObj.transform.SetAsLastSibling();
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = true;

            if (secondLevelMessBoardObj.activeSelf == false)
            {

                // Destroy is deferred to the end of the frame, so childCount stays fixed while
                // this loop walks every child by index.
                if (firstLevelMessBoardContentTf.childCount > 0)
                {
                    for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                    {
                        GameObject.Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                    }
                }

                // Zero height makes the next item land at y 0; scrollbar value 1 is the top of the
                // list.
                firstLevelContentRect.sizeDelta = new Vector2(0, 0);
                firstLevelScrollbar.value = 1;

                // Top-level messages are fetched again from the server; the result arrives in
                // CheckABObjMessageCallBack or CheckABObjMessagesErrorCallBack.
                ToolMgr.Ins.CheckABObjMessages(materialInfoId, CheckABObjMessageCallBack, CheckABObjMessagesErrorCallBack);
            }
            else if (secondLevelMessBoardObj.activeSelf == true)
            {
                if (secondLevelMessBoardContentTf.childCount > 0)
                {
                    for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
                    {
                        GameObject.Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
                    }
                }
                secondLevelContentRect.sizeDelta = new Vector2(0, 0);
                secondLevelScrollbar.value = 1;
                // Replies are not fetched here: the list cached on the target item is laid out
                // again by the coroutine.
                if (currReplyTargetMessageBoardItem != null)
                {
                    List<SubABObjMessage> secondLevelABObjMessageList = currReplyTargetMessageBoardItem.secondLevelABObjMessageList;
                    if (secondLevelABObjMessageList.Count > 0)
                    {
                        CreateSecondLevelAllUIItems(secondLevelABObjMessageList);
                    }
                    else
                    {
                        // An empty reply list has nothing to lay out, so the spinner and overlay
                        // are stopped here instead of at the end of the coroutine.
                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                        refreshObj.SetActive(false);
                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                    }
                }
            }
        });

        // Clears the reply state, both texts and both lists, so the next Open starts from an empty
        // board.
        btnCloseMessageBoardWin.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            SetCommentId("0");
            SetReplyTargetMessageBoardItem(null);
            secondLevelMessBoardObj.SetActive(false);
            txtTargetMessage.text = "";
            txtCopyTargetMessage.text = "";

            if (firstLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                {
                    GameObject.Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }

            if (secondLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
                {
                    GameObject.Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }

            Close();
        });

        // Leaves the reply panel; with the comment id back at "0" and no target, the next send
        // goes out with id "0" and is placed on the top-level list.
        btnCloseSecondLevelWin.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            SetCommentId("0");
            SetReplyTargetMessageBoardItem(null);
            secondLevelMessBoardObj.SetActive(false);

        });

        btnSendMessage.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            // Disabled until the post ends so a second click cannot send the same text again;
            // AddABObjMessageErrorCallBack or IECreateMessageBoardItem turns it back on.
            btnSendMessage.enabled = false;
            if (string.IsNullOrEmpty(inputFieldABObjMessage.text))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The message input field is empty, please re-enter");
                btnSendMessage.enabled = true;
                return;
            }

            // Text over 10000 characters is cut to its first 10000 before sending, and the field
            // then shows the cut text.
            if (inputFieldABObjMessage.text.Length > 10000)
            {
                inputFieldABObjMessage.text = inputFieldABObjMessage.text.Substring(0, 10000);
            }
            // The success callback receives the new message's id and comment time from the server.
            ToolMgr.Ins.AddABObjMessage(materialInfoId, inputFieldABObjMessage.text, currCommentId, AddABObjMessageCallBack, AddABObjMessageErrorCallBack);
        });

        btnEmoji.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            if (emojiWinObj.activeSelf == false)
            {
                emojiWinObj.SetActive(true);
            }
            else
            {
                emojiWinObj.SetActive(false);
            }
        });

        // Emoji items are built once per instance here, not on each Open.
        CreateEmojiItemsUI();
    }

    /// <summary>
    /// 打开处理UI的时候 会返回参数
    /// </summary>
    /// <param name="args">参数</param>
    public override void Open(params object[] args)
    {
        base.Open(args);

        // Only one message board is shown at a time: the space and photo booth boards are closed
        // if they are open.
        if (SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>() != null && SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>().gameObject.activeSelf == true)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UISpaceMessageBoard);
        }

        if (SingletonMono<UIMgr>.Ins.GetUI<UIPhotoBoothMessageBoard>() != null && SingletonMono<UIMgr>.Ins.GetUI<UIPhotoBoothMessageBoard>().gameObject.activeSelf == true)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIPhotoBoothMessageBoard);
        }

        // args[0] must be an ABObjLikesAndViews; the lines below read it without a null check.
        ABObjLikesAndViews abObjLikesAndViews = args[0] as ABObjLikesAndViews;

        Debugger.Log("OnBtnShowMessageBoardClick  ABObjLikesAndViews.describe====" + abObjLikesAndViews.describe);
        string describe = "";
        describe = abObjLikesAndViews.describe;

        materialInfoId = abObjLikesAndViews.objInWorldId;
        txtDescribe.text = describe;

        // Moves the overlay to the end of its siblings so it draws above them.
        refreshObj.transform.SetAsLastSibling();

        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;

        // Only the top-level list is cleared here; the reply panel's items are left as they are.
        if (firstLevelMessBoardContentTf.childCount > 0)
        {
            for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
            {
                GameObject.Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
            }
        }

        SetCommentId("0");
        SetReplyTargetMessageBoardItem(null);

        firstLevelContentRect.sizeDelta = new Vector2(0, 0);
        firstLevelScrollbar.value = 1;

        ToolMgr.Ins.CheckABObjMessages(materialInfoId, CheckABObjMessageCallBack, CheckABObjMessagesErrorCallBack);
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Both delete callbacks only log the outcome and change no UI.
    /// </summary>
    private void DeleteABObjMessageCallBack()
    {
        Debugger.Log("Delete success");
    }

    private void DeleteABObjMessageErrorCallBack()
    {
        Debugger.Log("Delete error");
    }

    /// <summary>
    /// Returns early when GameMgr holds no emoji sprites; otherwise the items are built in a
    /// coroutine started by its name.
    /// </summary>
    private void CreateEmojiItemsUI()
    {
        List<Sprite> emojiSpritesList = GameMgr.Ins.emojiSpritesList;
        if (emojiSpritesList.Count == 0)
        {
            return;
        }

        StartCoroutine("IECreateEmojiItemsUI");
    }

    private IEnumerator IECreateEmojiItemsUI()
    {
        // Waits 0.01 s before reading the sprite list and building items.
        yield return new WaitForSeconds(0.01f);
        List<Sprite> emojiSpritesList = GameMgr.Ins.emojiSpritesList;

        string assetName = "EmojiItem";
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

        for (int i = 0; i < emojiSpritesList.Count; i++)
        {
            if (emojiItemsDict.ContainsKey(emojiSpritesList[i].name) == false)
            {
                GameObject emojiItem = null;
                // The prefab is loaded through YooAssets only the first time and then kept in
                // AssetMgr's dictionary, so later items and other coroutines instantiate it
                // without waiting.
                if (dict.ContainsKey(assetName))
                {
                    emojiItem = Instantiate(dict[assetName] as GameObject);
                    emojiItem.name = assetName;
                }
                else
                {
                    AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    yield return assetHandle;
                    // Checked again because another coroutine may have cached the same prefab
                    // while this one waited on the load.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                    }
                    emojiItem = Instantiate(assetHandle.AssetObject as GameObject);
                    emojiItem.name = assetHandle.AssetObject.name;
                }
                emojiItem.transform.SetParent(emojiContent.transform, false);
                emojiItem.transform.localScale = Vector3.one;

                EmojiItem emolitItem = emojiItem.GetComponent<EmojiItem>();
                string description = "";
                // A sprite with no config entry gets an empty description.
                if (GameMgr.Ins.emojiConfigDict.ContainsKey(emojiSpritesList[i].name))
                {
                    description = GameMgr.Ins.emojiConfigDict[emojiSpritesList[i].name];
                }
                emolitItem.SetEmojiItemInfo(emojiSpritesList[i], emojiSpritesList[i].name, description, inputFieldABObjMessage);
                emojiItemsDict.Add(emojiSpritesList[i].name, emojiItem);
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
    /// Null or empty data only stops the spinner and hides the overlay; the list stays empty.
    /// </summary>
    private void CheckABObjMessageCallBack(ABObjMessageData ABObjMessageData)
    {
        if (ABObjMessageData == null || ABObjMessageData.data.Count == 0)
        {
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = false;
            refreshObj.SetActive(false);
            return;
        }

        StartCoroutine(IECreateFirstLevelAllUIItems(ABObjMessageData));
    }

    /// <summary>
    /// A failed post only re-enables sending; the text stays in the field for another try.
    /// </summary>
    private void AddABObjMessageErrorCallBack()
    {
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Re-enables refresh and close and stops the spinner so the user can retry with the refresh
    /// button.
    /// </summary>
    private void CheckABObjMessagesErrorCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Network data transmission error, Please click refresh to try again.");
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        refreshObj.SetActive(false);
    }

    private IEnumerator IECreateFirstLevelAllUIItems(ABObjMessageData ABObjMessageData)
    {
        // Yields before building, so children the caller destroyed in the same frame are gone
        // before the new items are laid out.
        yield return new WaitForSeconds(0);
        string assetName = "MessageBoardItem";
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;

        RectTransform currContentRect;
        Scrollbar currScrollbar;
        // The target list follows the panel that is visible when the coroutine runs, not the one
        // at request time.
        if (secondLevelMessBoardObj.activeSelf == false)
        {
            messageBoardLevelType = MessageBoardLevelType.FirstLevel;
            currContentRect = firstLevelContentRect;
            currScrollbar = firstLevelScrollbar;
        }
        else
        {
            messageBoardLevelType = MessageBoardLevelType.SecondLevel;
            currContentRect = secondLevelContentRect;
            currScrollbar = secondLevelScrollbar;
        }

        for (int i = 0; i < ABObjMessageData.data.Count; i++)
        {
            GameObject UIABObjMessageBoardItemObj = null;
            if (dict.ContainsKey(assetName))
            {
                UIABObjMessageBoardItemObj = Instantiate(dict[assetName] as GameObject);
                UIABObjMessageBoardItemObj.name = dict[assetName].name;
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                }
                UIABObjMessageBoardItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                UIABObjMessageBoardItemObj.name = assetHandle.AssetObject.name;
            }
            // Parented with worldPositionStays false so the prefab keeps its local layout values.
            UIABObjMessageBoardItemObj.transform.SetParent(currContentRect, false);
            UIABObjMessageBoardItemObj.transform.localScale = Vector3.one;
            var pos = currContentRect.localPosition;  //取放置UI的Image的当前localPosition  
            var sizeDelta = currContentRect.sizeDelta;//取放置UI的Image的当前sizeDelta  
            float contentHeight = currContentRect.sizeDelta.y; //取放置UI的Image的当前长度，设置第一个放置的UI为0，从第二个开始每个的Y位置应该是在前一个物品高度的负距离上  
            var Yp = currContentRect.rect.y;

            // Items stack downward at minus the current content height. Example: content 0 and a
            // first item 120 high put the item at y 0 and the content at 0+120+2 = 122; the second
            // item then goes at y -122.
            UIABObjMessageBoardItemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -contentHeight);
            MessageBoardItem anotherscreenshotItem = UIABObjMessageBoardItemObj.GetComponent<MessageBoardItem>();


            ABObjMessage abobjMessage = ABObjMessageData.data[i];
            List<SubABObjMessage> secondLevelABObjMessageList = ABObjMessageData.data[i].gameMaterialInfoSubCommentList;
            // The item is set up before its height is read below, so the content grows by the
            // item's height after its text is filled in.
            anotherscreenshotItem.SetFirstLevelABObjMessageBoardItemInfo(messageBoardType, messageBoardLevelType, abobjMessage, secondLevelABObjMessageList, currContentRect);
            float addContentHeight = currContentRect.rect.height;
            float addTargetContentHeight = UIABObjMessageBoardItemObj.GetComponent<RectTransform>().rect.height;
            currContentRect.sizeDelta = new Vector2(0, addContentHeight + addTargetContentHeight + interval);

            // Scrollbar value 0 is the bottom, so the view follows the newest item.
            currScrollbar.value = 0;

            inputFieldABObjMessage.text = "";
        }

        // Reached only after every item is built; it stops the spinner and re-enables refresh and
        // close.
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Lays a reply list into the reply panel without clearing it first, so callers clear the panel
    /// beforehand, as the refresh button does.
    /// </summary>
    public void CreateSecondLevelAllUIItems(List<SubABObjMessage> secondLevelPhotBooMess)
    {
        StartCoroutine(IECreateSecondLevelAllUIItems(secondLevelPhotBooMess));
    }

    private IEnumerator IECreateSecondLevelAllUIItems(List<SubABObjMessage> secondLevelPhotBooMess)
    {
        yield return new WaitForSeconds(0);
        string assetName = "MessageBoardItem";
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;


        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.SecondLevel;
        // Always targets the reply panel, whichever panel is visible.
        RectTransform currContentRect = secondLevelContentRect;
        Scrollbar currScrollbar = secondLevelScrollbar;


        for (int i = 0; i < secondLevelPhotBooMess.Count; i++)
        {
            GameObject UIABObjMessageBoardItemObj = null;
            if (dict.ContainsKey(assetName))
            {
                UIABObjMessageBoardItemObj = Instantiate(dict[assetName] as GameObject);
                UIABObjMessageBoardItemObj.name = dict[assetName].name;
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                }
                UIABObjMessageBoardItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                UIABObjMessageBoardItemObj.name = assetHandle.AssetObject.name;
            }
            UIABObjMessageBoardItemObj.transform.SetParent(currContentRect, false);
            UIABObjMessageBoardItemObj.transform.localScale = Vector3.one;
            var pos = currContentRect.localPosition;  //取放置UI的Image的当前localPosition  
            var sizeDelta = currContentRect.sizeDelta;//取放置UI的Image的当前sizeDelta  
            float contentHeight = currContentRect.sizeDelta.y; //取放置UI的Image的当前长度，设置第一个放置的UI为0，从第二个开始每个的Y位置应该是在前一个物品高度的负距离上  
            var Yp = currContentRect.rect.y;

            UIABObjMessageBoardItemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -contentHeight);
            MessageBoardItem anotherscreenshotItem = UIABObjMessageBoardItemObj.GetComponent<MessageBoardItem>();


            SubABObjMessage abobjMessage = secondLevelPhotBooMess[i];
            anotherscreenshotItem.SetSecondLevelABObjMessageBoardItemInfo(messageBoardType, messageBoardLevelType, abobjMessage, currContentRect);
            float addContentHeight = currContentRect.rect.height;
            float addTargetContentHeight = UIABObjMessageBoardItemObj.GetComponent<RectTransform>().rect.height;
            currContentRect.sizeDelta = new Vector2(0, addContentHeight + addTargetContentHeight + interval);

            currScrollbar.value = 0;

            inputFieldABObjMessage.text = "";
        }


        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        refreshObj.SetActive(false);

    }

    /// <summary>
    /// Clears the reply panel and scrolls it to the top; the target item's cached reply list is
    /// left unchanged.
    /// </summary>
    public void DestroySecondLevelAllUIItems()
    {
        if (secondLevelMessBoardContentTf.childCount > 0)
        {
            for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
            {
                GameObject.Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
            }
        }
        secondLevelContentRect.sizeDelta = new Vector2(0, 0);
        secondLevelScrollbar.value = 1;
    }

    /// <summary>
    /// Fills the reply panel's header with the message being replied to.
    /// </summary>
    public void SetTargetMessageInfo(Sprite sprite, string playerName, string message, string commentTime)
    {
        // Both texts return to y 0 and height 0 at width 802 before the new text is set, so sizes
        // from a previous message are not kept.
        targetMessageRect.localPosition = new Vector2(targetMessageRect.localPosition.x, 0);
        copyTargetMessageRect.localPosition = new Vector2(copyTargetMessageRect.localPosition.x, 0);

        txtTargetMessage.text = "";
        txtCopyTargetMessage.text = "";
        targetMessageRect.sizeDelta = new Vector2(802, 0);
        copyTargetMessageRect.sizeDelta = new Vector2(802, 0);

        imgTargetMessagePlayerIcon.sprite = sprite;
        // Opaque white, so the sprite shows in its own colors at 40 by 40.
        imgTargetMessagePlayerIcon.color = new Color(1, 1, 1, 1);
        imgTargetMessagePlayerIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        txtTargetMessagePlayerName.text = playerName;
        txtTargetMessage.text = message;
        txtCopyTargetMessage.text = message;
        txtTargetMessageCommentTime.text = commentTime;
    }


    /// <summary>
    /// Called after a successful post with the server's id and time; the item is built locally
    /// instead of fetching the list again.
    /// </summary>
    private void AddABObjMessageCallBack(string id, string commentTime)
    {
        StartCoroutine(IECreateMessageBoardItem(id, commentTime));
    }

    private IEnumerator IECreateMessageBoardItem(string id, string commentTime)
    {

        // With the prefab cached this coroutine runs to its end inside the callback; only the
        // first load waits on YooAssets.
        string assetName = "MessageBoardItem";
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
        GameObject UIABObjMessageBoardItemObj = null;
        if (dict.ContainsKey(assetName))
        {
            UIABObjMessageBoardItemObj = Instantiate(dict[assetName] as GameObject);
            UIABObjMessageBoardItemObj.name = dict[assetName].name;
        }
        else
        {
            AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
            }
            UIABObjMessageBoardItemObj = Instantiate(assetHandle.AssetObject as GameObject);
            UIABObjMessageBoardItemObj.name = assetHandle.AssetObject.name;
        }

        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;

        RectTransform currContentRect = null;
        Scrollbar currScrollbar;
        // The level comes from the visible panel: a post made while the reply panel is open
        // becomes a reply.
        if (secondLevelMessBoardObj.activeSelf == false)
        {
            messageBoardLevelType = MessageBoardLevelType.FirstLevel;
            currContentRect = firstLevelContentRect;
            currScrollbar = firstLevelScrollbar;
        }
        else
        {
            messageBoardLevelType = MessageBoardLevelType.SecondLevel;
            currContentRect = secondLevelContentRect;
            currScrollbar = secondLevelScrollbar;
        }

        UIABObjMessageBoardItemObj.transform.SetParent(currContentRect, false);
        UIABObjMessageBoardItemObj.transform.localScale = Vector3.one;
        var pos = currContentRect.localPosition;  //取放置UI的Image的当前localPosition  
        var sizeDelta = currContentRect.sizeDelta;//取放置UI的Image的当前sizeDelta  
        float contentHeight = currContentRect.sizeDelta.y; //取放置UI的Image的当前长度，设置第一个放置的UI为0，从第二个开始每个的Y位置应该是在前一个物品高度的负距离上  
        var Yp = currContentRect.rect.y;

        UIABObjMessageBoardItemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -contentHeight);
        MessageBoardItem anotherscreenshotItem = UIABObjMessageBoardItemObj.GetComponent<MessageBoardItem>();

        if (messageBoardLevelType == MessageBoardLevelType.FirstLevel)
        {
            // Content is read from the input field here, so the field must still hold the sent
            // text; it is cleared only near the end. Counts and like status start at "0" for a new
            // message.
            ABObjMessage abobjMessage = new ABObjMessage();
            abobjMessage.id = id;
            abobjMessage.userId = GameStart.CurrentUserId;
            abobjMessage.materialInfoId = materialInfoId;
            abobjMessage.content = inputFieldABObjMessage.text;
            abobjMessage.skinCode = GameStart.skin;
            abobjMessage.playerName = GameStart.username;
            abobjMessage.commentTime = commentTime;
            abobjMessage.likeCount = "0";
            abobjMessage.notLikeCount = "0";
            abobjMessage.likeStatus = "0";
            anotherscreenshotItem.SetFirstLevelABObjMessageBoardItemInfo(messageBoardType, messageBoardLevelType, abobjMessage, null, currContentRect);
        }

        if (messageBoardLevelType == MessageBoardLevelType.SecondLevel)
        {
            SubABObjMessage abobjMessage = new SubABObjMessage();
            abobjMessage.id = id;
            abobjMessage.userId = GameStart.CurrentUserId;
            abobjMessage.materialInfoId = materialInfoId;
            abobjMessage.content = inputFieldABObjMessage.text;
            abobjMessage.skinCode = GameStart.skin;
            abobjMessage.playerName = GameStart.username;
            abobjMessage.commentTime = commentTime;
            abobjMessage.likeCount = "0";
            abobjMessage.notLikeCount = "0";
            abobjMessage.likeStatus = "0";

            anotherscreenshotItem.SetSecondLevelABObjMessageBoardItemInfo(messageBoardType, messageBoardLevelType, abobjMessage, currContentRect);
            //需要同时更新评论多少人回复于评论板
            UpdateTargetMessageRepliesCount(1);
            // Appending to the target's cached list lets a later refresh of the reply panel, which
            // rebuilds from that list, show this reply.
            AddTargetMessageSubABObjMessage(abobjMessage);
        }

        float addContentHeight = currContentRect.rect.height;
        float addTargetContentHeight = UIABObjMessageBoardItemObj.GetComponent<RectTransform>().rect.height;
        currContentRect.sizeDelta = new Vector2(0, addContentHeight + addTargetContentHeight + interval);

        currScrollbar.value = 0;

        inputFieldABObjMessage.text = "";

        // Send is re-enabled only here or in AddABObjMessageErrorCallBack.
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// 更新当前评论的回复数量
    /// </summary>
    public void UpdateTargetMessageRepliesCount(int num)
    {
        // Each of these three helpers does nothing when no reply target is set, which is the state
        // after Open and after either close button.
        if (currReplyTargetMessageBoardItem == null)
        {
            return;
        }

        currReplyTargetMessageBoardItem.UpdateRepliesCount(num);
    }

    /// <summary>
    /// 为当前第一层二级评论添加回复
    /// </summary>
    public void AddTargetMessageSubABObjMessage(SubABObjMessage subABObjMessage)
    {
        if (currReplyTargetMessageBoardItem == null)
        {
            return;
        }

        currReplyTargetMessageBoardItem.AddSubABObjMessage(subABObjMessage);
    }

    /// <summary>
    /// 为当前第一层二级评论移除回复
    /// </summary>
    public void RemoveTargetMessageSubABObjMessage(SubABObjMessage subABObjMessage)
    {
        // Removes a reply from the target's cached list, so a later refresh of the reply panel no
        // longer shows it.
        if (currReplyTargetMessageBoardItem == null)
        {
            return;
        }

        currReplyTargetMessageBoardItem.RemoveSubABObjMessage(subABObjMessage);
    }


}
