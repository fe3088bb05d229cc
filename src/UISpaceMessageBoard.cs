/*
 * Drives a two-level message board window for one space: a list of top-level messages, and a reply
 * panel for one chosen message. Open and refresh clear the top-level list and request messages
 * through ToolMgr.CheckSpaceMessages. The fetch callback instantiates MessageBoardItem prefabs
 * stacked downward while the content rect grows. Sending posts the input text with currCommentId
 * through ToolMgr.AddSpaceMessage, and the success callback builds the new item locally from that
 * text and the current user's details. Whether the reply panel is active decides which list
 * fetched and sent messages go to, and a refresh overlay plus a disabled send button mark a
 * request in flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AYellowpaper.SerializedCollections;
using YooAsset;
using MS;

/// <summary>
/// Most handlers branch on secondLevelMessBoardObj.activeSelf instead of a stored mode, so that
/// object's active state is the single switch between the two panels.
/// </summary>
public class UISpaceMessageBoard : UIBase
{
    /// <summary>
    /// Passed unchanged to every MessageBoardItem this window fills.
    /// </summary>
    public MessageBoardType messageBoardType;
    /// <summary>
    /// Set from the SpaceLikesAndViews argument in Open and sent with every fetch and post.
    /// </summary>
    public string spaceId;

    public GameObject secondLevelMessBoardObj;
    public Button btnRefresh;
    public Button btnCloseMessageBoardWin;
    public Button btnCloseSecondLevelWin;

    public Text txtDescribe;

    public Transform firstLevelMessBoardContentTf;
    RectTransform firstLevelContentRect;
    public Scrollbar firstLevelScrollbar;

    public Transform secondLevelMessBoardContentTf;
    RectTransform secondLevelContentRect;
    public Scrollbar secondLevelScrollbar;

    public InputField inputFieldSpaceMessage;
    public Button btnSendMessage;
    public GameObject refreshObj;

    public Image imgTargetMessagePlayerIcon;
    public Text txtTargetMessagePlayerName;
    public Text txtTargetMessage;
    RectTransform targetMessageRect;

    public Text txtCopyTargetMessage;
    RectTransform copyTargetMessageRect;

    public Text txtTargetMessageCommentTime;

    /// <summary>
    /// Vertical gap added below each item when the content height grows.
    /// </summary>
    private float interval = 2;

    /// <summary>
    /// Holds "0" whenever no reply target is set. It is passed as-is with every post.
    /// </summary>
    public string currCommentId;
    /// <summary>
    /// The top-level item whose replies the reply panel shows. Refresh rebuilds that panel from
    /// this item's secondLevelSpaceMessageList instead of fetching again.
    /// </summary>
    public MessageBoardItem currReplyTargetMessageBoardItem;

    public SerializedDictionary<string, SpaceMessage> firstLevelSpaceMessagesDict = new SerializedDictionary<string, SpaceMessage>();

    public Button btnEmoji;
    public GameObject emojiWinObj;
    public Transform emojiContent;
    /// <summary>
    /// Keyed by sprite name, so the emoji build skips sprites already turned into items.
    /// </summary>
    public SerializedDictionary<string, GameObject> emojiItemsDict = new SerializedDictionary<string, GameObject>();

    protected override void Awake()
    {
        base.Awake();
        // The rects are cached once here; every list build reads and resizes these rather than the
        // Transforms.
        firstLevelContentRect = firstLevelMessBoardContentTf.GetComponent<RectTransform>();
        secondLevelContentRect = secondLevelMessBoardContentTf.GetComponent<RectTransform>();

        targetMessageRect = txtTargetMessage.GetComponent<RectTransform>();
        copyTargetMessageRect = txtCopyTargetMessage.GetComponent<RectTransform>();
        // Shows the overlay, locks sending and starts the spinner, then reloads whichever panel is
        // visible. The fetch and build callbacks stop the spinner and re-enable sending.
        btnRefresh.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click", false);
            refreshObj.SetActive(true);
            btnSendMessage.enabled = false;
            // Making the overlay the last sibling draws it above the list items.
            refreshObj.transform.SetAsLastSibling();
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = true;

            // For the top-level panel, clear it and fetch from the server. The reply panel instead
            // rebuilds from the replies already held by the target item.
            if (!secondLevelMessBoardObj.activeSelf)
            {
                if (firstLevelMessBoardContentTf.childCount > 0)
                {
                    // Destroy takes effect only after the current frame's update, so childCount
                    // stays constant during the loop and counting upward reaches every child.
                    for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                    {
                        Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                    }
                }
                // A zero height and a scrollbar value of 1 restart the stacking from the top,
                // because the build places each item at the content's current height.
                firstLevelContentRect.sizeDelta = new Vector2(0, 0);
                firstLevelScrollbar.value = 1;
                ToolMgr.Ins.CheckSpaceMessages(spaceId, CheckSpaceMessageCallBack, CheckSpaceMessagesErrorCallBack);
            }
            else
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

                if (currReplyTargetMessageBoardItem != null)
                {
                    List<SubSpaceMessage> subSpaceMessageList = currReplyTargetMessageBoardItem.secondLevelSpaceMessageList;
                    // An empty reply list has nothing to build. The spinner, overlay and send
                    // button are therefore reset here instead of at the end of the build
                    // coroutine.
                    if (subSpaceMessageList.Count > 0)
                    {
                        CreateSecondLevelAllUIItems(subSpaceMessageList);
                    }
                    else
                    {
                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                        refreshObj.SetActive(false);
                        btnSendMessage.enabled = true;
                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                    }
                }
            }
        });

        // Clears the reply state and both lists before Close, so the window reopens empty.
        btnCloseMessageBoardWin.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Close", false);
            SetCommentId("0");
            SetReplyTargetMessageBoardItem(null);
            secondLevelMessBoardObj.SetActive(false);
            txtTargetMessage.text = "";
            txtCopyTargetMessage.text = "";

            if (firstLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                {
                    Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }
            if (secondLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
                {
                    Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }
            Close();
        });

        // Only hides the reply panel and drops the target. The panel's items stay until the next
        // rebuild or DestroySecondLevelAllUIItems.
        btnCloseSecondLevelWin.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Close", false);
            SetCommentId("0");
            SetReplyTargetMessageBoardItem(null);
            secondLevelMessBoardObj.SetActive(false);
        });

        btnSendMessage.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click", false);
            // Disabled at once so a second click cannot post the same text twice. The empty check,
            // the error callback and the end of the item build each re-enable it.
            btnSendMessage.enabled = false;
            if (string.IsNullOrEmpty(inputFieldSpaceMessage.text))
            {
                MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, $"The message input field is empty, please re-enter");
                btnSendMessage.enabled = true;
                return;
            }
            // Text over 10000 characters is cut back in the field itself; for example, 10500
            // characters become the first 10000. The local item built after success reads this
            // field, so it shows the truncated text that was sent.
            if (inputFieldSpaceMessage.text.Length > 10000)
            {
                inputFieldSpaceMessage.text = inputFieldSpaceMessage.text.Substring(0, 10000);
            }
            // On success, AddSpaceMessageCallBack receives the new message id and comment time.
            ToolMgr.Ins.AddSpaceMessage(spaceId, inputFieldSpaceMessage.text, currCommentId, AddSpaceMessageCallBack, AddSpaceMessageErrorCallBack);
        });

        // Toggles the emoji panel; its items were built once from Awake.
        btnEmoji.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click", false);
            if (!emojiWinObj.activeSelf)
            {
                emojiWinObj.SetActive(true);
            }
            else
            {
                emojiWinObj.SetActive(false);
            }
        });
        CreateEmojiItemsUI();
    }

    /// <summary>
    /// args[0] must be a SpaceLikesAndViews. With anything else the as-cast yields null and reading
    /// spaceId throws.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);

        // Closes the photo booth and object message board windows if they are showing, so only
        // this board stays open.
        if (MS.UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>() != null)
        {
            if (MS.UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>().gameObject.activeSelf == true)
            {
                MS.UIMgr.Ins.Close(UIType.UIPhotoBoothMessageBoard);
            }
        }
        if (MS.UIMgr.Ins.GetUI<UIABObjMessageBoard>() != null)
        {
            if (MS.UIMgr.Ins.GetUI<UIABObjMessageBoard>().gameObject.activeSelf == true)
            {
                MS.UIMgr.Ins.Close(UIType.UIABObjMessageBoard);
            }
        }

        SpaceLikesAndViews spaceLikesAndViews = args[0] as SpaceLikesAndViews;
        spaceId = spaceLikesAndViews.spaceId;
        txtDescribe.text = spaceLikesAndViews.describe;
        // The overlay stays up and sending stays locked until the fetch callback or its error
        // callback releases them.
        refreshObj.SetActive(true);
        btnSendMessage.enabled = false;
        refreshObj.transform.SetAsLastSibling();
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        if (firstLevelMessBoardContentTf.childCount > 0)
        {
            for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
            {
                Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
            }
        }
        //#2# When opening the message board, SetCommentId is set to 0 and SetReplyTargetMessageBoardItem is set to null
        SetCommentId("0");
        SetReplyTargetMessageBoardItem(null);
        firstLevelContentRect.sizeDelta = new Vector2(0, 0);
        firstLevelScrollbar.value = 1;
        ToolMgr.Ins.CheckSpaceMessages(spaceId, CheckSpaceMessageCallBack, CheckSpaceMessagesErrorCallBack);
    }

    protected override void Update()
    {
        base.Update();
    }

    private void DeleteSpaceMessageCallBack()
    {
        Debugger.Log("Delete success");
    }

    private void DeleteSpaceMessageErrorCallBack()
    {
        Debugger.Log("Delete error");
    }

    /// <summary>
    /// Returns without building anything when GameMgr has no emoji sprites. Awake is the only
    /// caller shown.
    /// </summary>
    private void CreateEmojiItemsUI()
    {
        if(GameMgr.Ins.emojiSpritesList.Count == 0)
        {
            return;
        }
        StartCoroutine("IECreateEmojiItemsUI");
    }

    IEnumerator IECreateEmojiItemsUI()
    {
        // Waits briefly before GameMgr's sprite list is read.
        yield return new WaitForSeconds(0.01f);
        List<Sprite> emojiSpritesList = GameMgr.Ins.emojiSpritesList;
        string assetName = "EmojiItem";
        for (int i = 0; i < emojiSpritesList.Count; i++)
        {
            // Sprite names are the keys, so two sprites that share a name yield a single item.
            if (!emojiItemsDict.ContainsKey(emojiSpritesList[i].name))
            {
                GameObject emojiItemObj = null;
                // Uses the prefab AssetMgr has already cached; otherwise loads it through YooAsset
                // and caches it.
                if (AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    emojiItemObj = Instantiate(AssetMgr.Ins.assetObjsDict[assetName] as GameObject);
                    emojiItemObj.name = assetName;
                }
                else
                {
                    var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    yield return assetHandle;
                    // Checked again after the yield because another coroutine may have cached the
                    // same asset meanwhile, and Add would throw on a duplicate key.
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
                // The config text stays empty when GameMgr has no entry for this sprite name.
                string emojiConfigInfo = "";
                if(GameMgr.Ins.emojiConfigDict.ContainsKey(emojiSpritesList[i].name))
                {
                    emojiConfigInfo = GameMgr.Ins.emojiConfigDict[emojiSpritesList[i].name];
                }
                // Each item receives the message input field along with the sprite, its name and
                // its config text.
                emojiItem.SetEmojiItemInfo(emojiSpritesList[i], emojiSpritesList[i].name, emojiConfigInfo, inputFieldSpaceMessage);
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
    /// A null result or an empty list ends the load here with an empty board. Otherwise the build
    /// coroutine resets the controls when it finishes.
    /// </summary>
    private void CheckSpaceMessageCallBack(SpaceMessageData spaceMessageData)
    {
        if (spaceMessageData == null || spaceMessageData.data.Count == 0)
        {
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = false;
            refreshObj.SetActive(false);
            btnSendMessage.enabled = true;
            return;
        }
        StartCoroutine(IECreateFirstLevelAllUIItems(spaceMessageData));
    }

    private void AddSpaceMessageErrorCallBack()
    {
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Shows a retry tip and restores the controls. The list cleared before the fetch stays empty.
    /// </summary>
    private void CheckSpaceMessagesErrorCallBack()
    {
        MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, $"Network data transmission error, Please click refresh to try again.");
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        refreshObj.SetActive(false);
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Despite the method's name, the target panel is chosen from the reply panel's active state at
    /// the moment the coroutine resumes.
    /// </summary>
    IEnumerator IECreateFirstLevelAllUIItems(SpaceMessageData spaceMessageData)
    {
        // A zero-second wait defers the build to a later frame.
        yield return new WaitForSeconds(0f);
        string assetName = "MessageBoardItem";

        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;
        RectTransform currContentRect = null;
        Scrollbar currScrollbar = null;
        if (!secondLevelMessBoardObj.activeSelf)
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

        // Items stack downward: each goes at minus the content's sizeDelta.y, then the content
        // grows to rect.height plus the item height plus interval. With rect.height equal to
        // sizeDelta.y and 100-unit items, the first item goes at 0 and the content becomes 102;
        // the second goes at -102 and the content becomes 204.
        for (int i = 0; i < spaceMessageData.data.Count; i++)
        {
            GameObject itemObj = null;
            if (AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                itemObj = Instantiate(AssetMgr.Ins.assetObjsDict[assetName] as GameObject);
                itemObj.name = AssetMgr.Ins.assetObjsDict[assetName].name;
            }
            else
            {
                var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                }
                itemObj = Instantiate(assetHandle.AssetObject as GameObject);
                itemObj.name = assetHandle.AssetObject.name;
            }
            itemObj.transform.SetParent(currContentRect, false);
            itemObj.transform.localScale = Vector3.one;
            var pos1 = currContentRect.localPosition;
            var size1 = currContentRect.sizeDelta;
            var height1 = size1.y;
            var posY1 = currContentRect.rect.y;
            itemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -height1);
            MessageBoardItem messageBoardItem = itemObj.GetComponent<MessageBoardItem>();
            SpaceMessage spaceMessage = spaceMessageData.data[i];
            // Each message is handed to its item together with its own reply list.
            List<SubSpaceMessage> secondLevelSpaceMessageList = spaceMessageData.data[i].gameSpaceSubCommentList;
            messageBoardItem.SetFirstLevelSpaceMessageBoardItemInfo(messageBoardType, messageBoardLevelType, spaceMessage, secondLevelSpaceMessageList, currContentRect);
            var currHeight = currContentRect.rect.height;
            // The item height is read after the item has been filled with its message.
            var currItemHeight = itemObj.GetComponent<RectTransform>().rect.height;
            currContentRect.sizeDelta = new Vector2(0, currHeight + currItemHeight + interval);
            // Scrollbar 0 moves to the end of the list where the newest item sits. Clearing the
            // input here also discards any draft typed before the load.
            currScrollbar.value = 0;
            inputFieldSpaceMessage.text = "";
        }

        // The spinner, overlay and buttons are restored only after every item has been placed.
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        refreshObj.SetActive(false);
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Public entry point that builds the reply panel from a list, run as a coroutine on this
    /// window.
    /// </summary>
    public void CreateSecondLevelAllUIItems(List<SubSpaceMessage> secondLevelSpacMess)
    {
        StartCoroutine(IECreateSecondLevelAllUIItems(secondLevelSpacMess));
    }

    IEnumerator IECreateSecondLevelAllUIItems(List<SubSpaceMessage> secondLevelSpacMess)
    {
        // Unlike the top-level build, this always targets the reply panel.
        yield return new WaitForSeconds(0f);
        string assetName = "MessageBoardItem";

        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.SecondLevel;
        RectTransform currContentRect = secondLevelContentRect;
        Scrollbar currScrollbar = secondLevelScrollbar;

        for (int i = 0; i < secondLevelSpacMess.Count; i++)
        {
            GameObject itemObj = null;
            if (AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                itemObj = Instantiate(AssetMgr.Ins.assetObjsDict[assetName] as GameObject);
                itemObj.name = AssetMgr.Ins.assetObjsDict[assetName].name;
            }
            else
            {
                var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                }
                itemObj = Instantiate(assetHandle.AssetObject as GameObject);
                itemObj.name = assetHandle.AssetObject.name;
            }
            itemObj.transform.SetParent(currContentRect, false);
            itemObj.transform.localScale = Vector3.one;
            var pos1 = currContentRect.localPosition;
            var size1 = currContentRect.sizeDelta;
            var height1 = size1.y;
            var posY1 = currContentRect.rect.y;
            itemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -height1);
            MessageBoardItem messageBoardItem = itemObj.GetComponent<MessageBoardItem>();
            SubSpaceMessage spaceMessage = secondLevelSpacMess[i];
            messageBoardItem.SetSecondLevelSpaceMessageBoardItemInfo(messageBoardType, messageBoardLevelType, spaceMessage, currContentRect);
            var currHeight = currContentRect.rect.height;
            var currItemHeight = itemObj.GetComponent<RectTransform>().rect.height;
            currContentRect.sizeDelta = new Vector2(0, currHeight + currItemHeight + interval);
            currScrollbar.value = 0;
            inputFieldSpaceMessage.text = "";
        }

        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        refreshObj.SetActive(false);
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Clears the reply panel and resets its height and scroll, so the next build stacks from the
    /// top.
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
    /// Fills the reply panel's header with the message being replied to. The same text goes into
    /// both txtTargetMessage and txtCopyTargetMessage.
    /// </summary>
    public void SetTargetMessageInfo(Sprite sprite, string playerName, string message, string commentTime)
    {
        // Both rects go back to y 0, width 802 and height 0, and their text is emptied first, so
        // no size or offset from the previous target remains.
        targetMessageRect.localPosition = new Vector2(targetMessageRect.localPosition.x, 0);
        copyTargetMessageRect.localPosition = new Vector2(copyTargetMessageRect.localPosition.x, 0);

        txtTargetMessage.text = "";
        txtCopyTargetMessage.text = "";

        targetMessageRect.sizeDelta = new Vector2(802, 0);
        copyTargetMessageRect.sizeDelta = new Vector2(802, 0);

        imgTargetMessagePlayerIcon.sprite = sprite;
        // Opaque white shows the sprite in its own colours, sized 40 by 40.
        imgTargetMessagePlayerIcon.color = new Color(1f, 1f, 1f, 1f);
        imgTargetMessagePlayerIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);

        txtTargetMessagePlayerName.text = playerName;
        txtTargetMessage.text = message;
        txtCopyTargetMessage.text = message;

        txtTargetMessageCommentTime.text = commentTime;
    }

    /// <summary>
    /// Runs after a successful post, with the server's id and comment time.
    /// </summary>
    private void AddSpaceMessageCallBack(string id, string commentTime)
    {
        StartCoroutine(IECreateMessageBoardItem(id, commentTime));
    }

    /// <summary>
    /// Builds the sent message locally instead of refetching. The content comes from the input
    /// field, which is cleared only at the end, after the item has been filled.
    /// </summary>
    IEnumerator IECreateMessageBoardItem(string id, string commentTime)
    {
        string assetName = "MessageBoardItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        GameObject itemObj = null;

        if (dict.ContainsKey(assetName))
        {
            itemObj = Instantiate(dict[assetName] as GameObject);
            itemObj.name = dict[assetName].name;
        }
        else
        {
            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
            }
            itemObj = Instantiate(assetHandle.AssetObject as GameObject);
            itemObj.name = assetHandle.AssetObject.name;
        }

        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;
        RectTransform currContentRect = null;
        Scrollbar currScrollbar;
        // The reply panel's active state at this moment decides the level, so the message joins
        // the panel currently shown.
        if (!secondLevelMessBoardObj.activeSelf)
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

        itemObj.transform.SetParent(currContentRect, false);
        itemObj.transform.localScale = Vector3.one;
        var pos1 = currContentRect.localPosition;
        var size1 = currContentRect.sizeDelta;
        // Uses the same stacking as the list builds: the item goes at minus the current height,
        // then the content grows.
        var height1 = size1.y;
        var posY1 = currContentRect.rect.y;
        itemObj.GetComponent<RectTransform>().localPosition = new Vector2(0, -height1);
        MessageBoardItem messageBoardItem = itemObj.GetComponent<MessageBoardItem>();

        if (messageBoardLevelType == MessageBoardLevelType.FirstLevel)
        {
            SpaceMessage spaceMessage = new SpaceMessage();
            spaceMessage.id = id;
            spaceMessage.userId = GameStart.CurrentUserId;
            spaceMessage.spaceId = spaceId;
            spaceMessage.content = inputFieldSpaceMessage.text;
            spaceMessage.skinCode = GameStart.skin;
            spaceMessage.playerName = GameStart.username;
            spaceMessage.commentTime = commentTime;
            // A new message starts with zero likes and dislikes and a like status of "0", all
            // stored as strings.
            spaceMessage.likeCount = "0";
            spaceMessage.notLikeCount = "0";
            spaceMessage.likeStatus = "0";
            // A brand-new top-level message is given no reply list.
            messageBoardItem.SetFirstLevelSpaceMessageBoardItemInfo(messageBoardType, messageBoardLevelType, spaceMessage, null, currContentRect);
        }
        if (messageBoardLevelType == MessageBoardLevelType.SecondLevel)
        {
            SubSpaceMessage spaceMessage = new SubSpaceMessage();
            spaceMessage.id = id;
            spaceMessage.userId = GameStart.CurrentUserId;
            spaceMessage.spaceId = spaceId;
            spaceMessage.content = inputFieldSpaceMessage.text;
            spaceMessage.skinCode = GameStart.skin;
            spaceMessage.playerName = GameStart.username;
            spaceMessage.commentTime = commentTime;
            spaceMessage.likeCount = "0";
            spaceMessage.notLikeCount = "0";
            spaceMessage.likeStatus = "0";
            messageBoardItem.SetSecondLevelSpaceMessageBoardItemInfo(messageBoardType, messageBoardLevelType, spaceMessage, currContentRect);
            // A reply also raises the target's reply count by one and is passed to the target
            // item's AddSubSpaceMessage. The reply panel's refresh rebuilds from that item's
            // secondLevelSpaceMessageList.
            UpdateTargetMessageRepliesCount(1);
            AddTargetMessageSubSpaceMessage(spaceMessage);
        }

        var currHeight = currContentRect.rect.height;
        var currItemHeight = itemObj.GetComponent<RectTransform>().rect.height;
        currContentRect.sizeDelta = new Vector2(0, currHeight + currItemHeight + interval);
        // Scrolls to the end where the new item sits, then clears the input and unlocks sending.
        currScrollbar.value = 0;
        inputFieldSpaceMessage.text = "";
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Does nothing when there is no reply target. Otherwise num goes straight to the item; the
    /// send path passes 1.
    /// </summary>
    public void UpdateTargetMessageRepliesCount(int num)
    {
        if (currReplyTargetMessageBoardItem == null)
        {
            return;
        }

        currReplyTargetMessageBoardItem.UpdateRepliesCount(num);
    }

    public void AddTargetMessageSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        // Without a target or a message nothing is added, and sending is unlocked so the button
        // does not stay disabled.
        if (currReplyTargetMessageBoardItem == null || subSpaceMessage == null)
        {
            btnSendMessage.enabled = true;
            return;
        }
        currReplyTargetMessageBoardItem.AddSubSpaceMessage(subSpaceMessage);
    }

    /// <summary>
    /// Forwards a removed reply to the target item. With no target it only unlocks sending.
    /// </summary>
    public void RemoveTargetMessageSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        if (currReplyTargetMessageBoardItem == null)
        {
            btnSendMessage.enabled = true;
            return;
        }
        currReplyTargetMessageBoardItem.RemoveSubSpaceMessage(subSpaceMessage);
    }
}
