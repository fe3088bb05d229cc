/*
 * Shows one comment or reply on a message board for one of three targets (space, photo booth,
 * asset-bundle object) and runs its reply, like, dislike and delete buttons. A board script
 * creates the item, Awake wires the buttons, and one of the six Set...Info methods fills the text,
 * icon, vote state and replies label, then sizes the item from its measured text. Clicks go to
 * ToolMgr request methods, whose success and error callbacks turn the buttons back on and redraw
 * the vote markers. A confirmed delete closes the item's gap in the parent list and tells the
 * board. messageBoardType, stored at bind time, decides which board UI and which request method
 * each click uses.
 */
using System;
using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bound to one message at a time. First-level items keep the replies beneath them in the matching
/// list so the reply panel can be rebuilt from it. Second-level items keep the single reply they
/// show.
/// </summary>
public class MessageBoardItem : MonoBehaviour
{
    /// <summary>
    /// Margin taken off the parent's width to get maxWidth. With a 320-wide parent and the default
    /// 10, message text is capped at 310 and the bottom row is set to 290.
    /// </summary>
    public float offsetWidth = 10;

    /// <summary>
    /// Last first-level space message bound through SetFirstLevelSpaceMessageBoardItemInfo, kept
    /// next to the id fields copied from it.
    /// </summary>
    private SpaceMessage firstLevelSpaceMessage = new SpaceMessage();
    /// <summary>
    /// Replies under a first-level space item. A non-null list passed at bind time replaces it
    /// whole; after that, AddSubSpaceMessage and RemoveSubSpaceMessage change it one entry at a
    /// time.
    /// </summary>
    public List<SubSpaceMessage> secondLevelSpaceMessageList = new List<SubSpaceMessage>();
    /// <summary>
    /// The reply a second-level space item shows. DeleteMessageCallBack passes it to the board so
    /// it can be dropped there.
    /// </summary>
    private SubSpaceMessage secondLevelSpaceMessage = new SubSpaceMessage();

    /// <summary>
    /// Last first-level photo booth message bound to this item.
    /// </summary>
    private PhotoBoothMessage firstLevelPhotoBoothMessage = new PhotoBoothMessage();
    /// <summary>
    /// Photo booth replies under a first-level item, replaced at bind time only by a non-null list.
    /// </summary>
    public List<SubPhotoBoothMessage> secondLevelPhotoBoothMessageList = new List<SubPhotoBoothMessage>();
    /// <summary>
    /// Photo booth reply shown by a second-level item, handed to the board on delete.
    /// </summary>
    private SubPhotoBoothMessage secondLevelPhotoBoothMessage = new SubPhotoBoothMessage();

    /// <summary>
    /// Last first-level asset-bundle message bound to this item.
    /// </summary>
    private ABObjMessage firstLevelABObjMessage = new ABObjMessage();
    /// <summary>
    /// Asset-bundle replies under a first-level item, replaced at bind time only by a non-null
    /// list.
    /// </summary>
    public List<SubABObjMessage> secondLevelABObjMessageList = new List<SubABObjMessage>();
    /// <summary>
    /// Asset-bundle reply shown by a second-level item, handed to the board on delete.
    /// </summary>
    private SubABObjMessage secondLevelABObjMessage = new SubABObjMessage();

    /// <summary>
    /// Picks the board UI and request method for every click handler and for the delete callback.
    /// Only the Set...Info methods assign it, so it keeps its serialized value until one of them
    /// runs.
    /// </summary>
    public MessageBoardType messageBoardType;

    /// <summary>
    /// Set at bind time. It decides whether the reply button shows and whether 10 units come off
    /// the item's height.
    /// </summary>
    public MessageBoardLevelType messageBoardLevelType;

    /// <summary>
    /// Server id of this message, sent with like, dislike and delete requests.
    /// </summary>
    public string id;
    /// <summary>
    /// Author id. It is compared with GameStart.CurrentUserId to decide whether the delete button
    /// shows.
    /// </summary>
    public string userId;
    /// <summary>
    /// Filled from the same source field as id. It is handed to the board as the reply target when
    /// the reply button is pressed.
    /// </summary>
    public string commentId;

    public RectTransform selfRect;
    public Transform playerIconBGTf;

    public Image imgPlayerIcon;
    public Text txtPlayerName;
    public Text txtMessage;

    /// <summary>
    /// Second text that gets the same content and the same width clamp as txtMessage.
    /// </summary>
    public Text txtCopyMessage;

    public Transform bottomTf;

    public Text txtCommentTime;

    public Button btnReply;

    public Text txtLikeCount;
    public Button btnLike;

    /// <summary>
    /// True while this item is drawn as liked. The click handler flips it before sending the
    /// request, so the success callback reads the new value.
    /// </summary>
    bool isLike;

    public Button btnNoLike;
    /// <summary>
    /// Dislike counterpart of isLike. The click handlers and the status mapping at bind time never
    /// leave both flags true.
    /// </summary>
    bool isNoLike;

    public Button btnDelete;

    /// <summary>
    /// The Text on the reply button's own GameObject, fetched in Awake. It shows either Reply or
    /// the colored count.
    /// </summary>
    Text txtRepliesCount;
    /// <summary>
    /// Count shown on the reply button. UpdateRepliesCount never leaves it below 0.
    /// </summary>
    public int repliesCount;

    /// <summary>
    /// Status as received or as last sent. At bind time "2" sets isLike, "3" sets isNoLike, and "1"
    /// and "4" clear both. The like button sends "1" or "2" and the dislike button sends "3" or
    /// "4".
    /// </summary>
    public string likeStatus;

    /// <summary>
    /// Widest the message text may be. Each bind recomputes it from the parent rect.
    /// </summary>
    float maxWidth;

    /// <summary>
    /// Target id for space requests. Only the space Set methods fill it.
    /// </summary>
    public string spaceId;
    /// <summary>
    /// Target id for photo booth and asset-bundle requests. Only those Set methods fill it.
    /// </summary>
    public string materialInfoId;

    /// <summary>
    /// Wires the four buttons once per instance. It must run before any Set...Info or
    /// UpdateRepliesCount call, because those write txtRepliesCount, which is fetched here.
    /// </summary>
    void Awake()
    {
        txtRepliesCount = btnReply.GetComponent<Text>();

        // Reply opens the second-level panel for the bound board type. It then gives the board
        // this item and its commentId as the reply target.
        btnReply.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio("Click");

            //打开二级留言板
            if (messageBoardType == MessageBoardType.Space)
            {
                // The panel is opened before the target is set. Opening clears the panel and
                // rebuilds its items from this item's reply list.
                OpenSecondLevelSpaceMessageBoard();

                //我这次回复的目标留言
                UIMgr.Ins.GetUI<UISpaceMessageBoard>().SetCommentId(commentId);

                UIMgr.Ins.GetUI<UISpaceMessageBoard>().SetReplyTargetMessageBoardItem(this);
            }

            if (messageBoardType == MessageBoardType.PhotoBooth)
            {
                OpenSecondLevelPhotoBoothMessageBoard();

                //我这次回复的目标留言
                UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>().SetCommentId(commentId);
                UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>().SetReplyTargetMessageBoardItem(this);
            }

            if (messageBoardType == MessageBoardType.AssetBundle)
            {
                OpenSecondLevelABObjMessageBoard();

                //我这次回复的目标留言
                UIMgr.Ins.GetUI<UIABObjMessageBoard>().SetCommentId(commentId);

                UIMgr.Ins.GetUI<UIABObjMessageBoard>().SetReplyTargetMessageBoardItem(this);
            }

        });

        // Like toggles. If already liked it sends "1" and clears isLike; otherwise it sends "2"
        // and sets isLike. isNoLike is cleared either way. Example: an item bound with "3" that is
        // then liked sends "2" and ends with isLike true and isNoLike false.
        btnLike.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio("Click");

            // Both vote buttons stay off until LikeOrNoLikeMessageCallBack or ErrorCallBack turns
            // them back on, so a second click can't start another request while one is pending.
            btnLike.enabled = false;
            btnNoLike.enabled = false;

            if (isLike)
            {
                likeStatus = "1";
                isLike = false;
            }
            else
            {
                likeStatus = "2";
                isLike = true;
            }
            isNoLike = false;

            // The space request is keyed by spaceId. The photo booth and asset-bundle requests
            // below use materialInfoId. All three use the same success and error handlers.
            if (messageBoardType == MessageBoardType.Space)
            {
                ToolMgr.Ins.LikeOrNoLikeSpaceMessage(spaceId, id, likeStatus, LikeOrNoLikeMessageCallBack, ErrorCallBack);
            }
            if (messageBoardType == MessageBoardType.PhotoBooth)
            {
                ToolMgr.Ins.LikeOrNoLikePhotoBoothMessage(materialInfoId, id, likeStatus, LikeOrNoLikeMessageCallBack, ErrorCallBack);
            }
            if (messageBoardType == MessageBoardType.AssetBundle)
            {
                ToolMgr.Ins.LikeOrNoLikeABObjMessage(materialInfoId, id, likeStatus, LikeOrNoLikeMessageCallBack, ErrorCallBack);
            }
        });

        // Dislike mirrors like. An active dislike sends "4" and clears isNoLike; otherwise it
        // sends "3" and sets it. isLike is cleared either way, and success goes to
        // NoLikeMessageCallBack.
        btnNoLike.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio("Click");

            // Both buttons are turned off here too, since a like and a dislike request change the
            // same server state.
            btnLike.enabled = false;
            btnNoLike.enabled = false;

            if (isNoLike)
            {
                likeStatus = "4";
                isNoLike = false;
            }
            else
            {
                likeStatus = "3";
                isNoLike = true;
            }
            isLike = false;

            if (messageBoardType == MessageBoardType.Space)
            {
                ToolMgr.Ins.LikeOrNoLikeSpaceMessage(spaceId, id, likeStatus, NoLikeMessageCallBack, ErrorCallBack);
            }
            if (messageBoardType == MessageBoardType.PhotoBooth)
            {
                ToolMgr.Ins.LikeOrNoLikePhotoBoothMessage(materialInfoId, id, likeStatus, NoLikeMessageCallBack, ErrorCallBack);
            }
            if (messageBoardType == MessageBoardType.AssetBundle)
            {
                ToolMgr.Ins.LikeOrNoLikeABObjMessage(materialInfoId, id, likeStatus, NoLikeMessageCallBack, ErrorCallBack);
            }
        });

        // Delete turns off only its own button. Success destroys this item; failure turns the
        // button back on through DeleteErrorCallBack.
        btnDelete.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio("Click");

            btnDelete.enabled = false;

            if (messageBoardType == MessageBoardType.Space)
            {
                ToolMgr.Ins.DeleteSpaceMessage(spaceId, id, DeleteMessageCallBack, DeleteErrorCallBack);
            }
            if (messageBoardType == MessageBoardType.PhotoBooth)
            {
                ToolMgr.Ins.DeletePhotoBoothMessage(materialInfoId, id, DeleteMessageCallBack, DeleteErrorCallBack);
            }
            if (messageBoardType == MessageBoardType.AssetBundle)
            {
                ToolMgr.Ins.DeleteABObjMessage(materialInfoId, id, DeleteMessageCallBack, DeleteErrorCallBack);
            }
        });

    }

    /// <summary>
    /// Adds num to repliesCount (num is negative to remove), floors the result at 0 and redraws the
    /// label. Example: 1 with num -1 gives 0 and shows Reply; 3 with +1 shows
    /// &lt;color=cyan&gt;4&lt;/color&gt; replies &gt;.
    /// </summary>
    public void UpdateRepliesCount(int num)
    {
        repliesCount += num;

        if (repliesCount <= 0)
        {
            repliesCount = 0;
            txtRepliesCount.text = "Reply";
        }
        else
        {
            txtRepliesCount.text = "<color=cyan>" + repliesCount + "</color> replies >";
        }
    }

    /// <summary>
    /// Adds a reply to this item's space list unless List.Contains, which uses the type's Equals,
    /// already finds it. The log line runs before that check, so duplicates are logged too.
    /// </summary>
    public void AddSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        Debugger.Log("txtMessage========" + txtMessage.text + "       " + subSpaceMessage.id + "               " + subSpaceMessage.commentId + "               " + subSpaceMessage.content);
        if (!secondLevelSpaceMessageList.Contains(subSpaceMessage))
        {
            secondLevelSpaceMessageList.Add(subSpaceMessage);
        }
    }

    /// <summary>
    /// Removes the reply if the list holds it. A reply that isn't there is ignored.
    /// </summary>
    public void RemoveSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        if (secondLevelSpaceMessageList.Contains(subSpaceMessage))
        {
            secondLevelSpaceMessageList.Remove(subSpaceMessage);
        }
    }

    /// <summary>
    /// Photo booth version of the add, with the same duplicate check.
    /// </summary>
    public void AddSubPhotoBoothMessage(SubPhotoBoothMessage subPhotoBoothMessage)
    {
        if (!secondLevelPhotoBoothMessageList.Contains(subPhotoBoothMessage))
        {
            secondLevelPhotoBoothMessageList.Add(subPhotoBoothMessage);
        }
    }

    /// <summary>
    /// Photo booth version of the remove. A missing entry is ignored.
    /// </summary>
    public void RemoveSubPhotoBoothMessage(SubPhotoBoothMessage subPhotoBoothMessage)
    {
        if (secondLevelPhotoBoothMessageList.Contains(subPhotoBoothMessage))
        {
            secondLevelPhotoBoothMessageList.Remove(subPhotoBoothMessage);
        }
    }

    /// <summary>
    /// Asset-bundle version of the add, with the same duplicate check.
    /// </summary>
    public void AddSubABObjMessage(SubABObjMessage subABObjMessage)
    {
        if (!secondLevelABObjMessageList.Contains(subABObjMessage))
        {
            secondLevelABObjMessageList.Add(subABObjMessage);
        }
    }

    /// <summary>
    /// Asset-bundle version of the remove. A missing entry is ignored.
    /// </summary>
    public void RemoveSubABObjMessage(SubABObjMessage subABObjMessage)
    {
        if (secondLevelABObjMessageList.Contains(subABObjMessage))
        {
            secondLevelABObjMessageList.Remove(subABObjMessage);
        }
    }

    /// <summary>
    /// Success handler for the like button. It shows the returned like count (the second count
    /// isn't shown), draws the like marker from isLike as already flipped by the click, hides the
    /// dislike marker and turns both buttons back on. Child 0 of each button is its marker: scale
    /// one shows it and scale zero hides it.
    /// </summary>
    void LikeOrNoLikeMessageCallBack(string lickCount, string noLikeCount)
    {

        txtLikeCount.text = lickCount;

        if (isLike)
        {
            btnLike.transform.GetChild(0).localScale = Vector3.one;
        }
        else
        {
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        btnNoLike.transform.GetChild(0).localScale = Vector3.zero;

        btnLike.enabled = true;
        btnNoLike.enabled = true;
    }

    /// <summary>
    /// Success handler for the dislike button. It updates the like count, draws the dislike marker
    /// from isNoLike, hides the like marker and turns both buttons back on.
    /// </summary>
    void NoLikeMessageCallBack(string lickCount, string noLikeCount)
    {

        txtLikeCount.text = lickCount;

        if (isNoLike)
        {
            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
        }
        else
        {
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }


        btnLike.transform.GetChild(0).localScale = Vector3.zero;

        btnLike.enabled = true;
        btnNoLike.enabled = true;
    }


    /// <summary>
    /// Shared failure handler for both vote requests. It shows a tip and turns both vote buttons
    /// back on so the user can retry.
    /// </summary>
    void ErrorCallBack()
    {
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Network data transmission error, please try again.");

        btnLike.enabled = true;
        btnNoLike.enabled = true;
    }

    /// <summary>
    /// Runs after the server confirms a deletion. It shrinks the parent list by this item's height,
    /// moves later siblings up by the same amount to close the gap, tells the board to lower the
    /// reply count and drop the stored reply, then destroys this GameObject.
    /// </summary>
    void DeleteMessageCallBack()
    {
        Transform parentTransform = transform.parent;
        RectTransform parentRect = parentTransform.GetComponent<RectTransform>();

        float parentRectHeight = parentRect.rect.height;
        float selfRectHeifht = GetComponent<RectTransform>().rect.height;

        // The new height term is the parent's current height minus this item's height. For
        // example, 500 and an 80-high item give 420. The width term is set to 0.
        parentRect.sizeDelta = new Vector2(0, parentRectHeight - selfRectHeifht);

        //更新所有比自己Index高的MessageItem的位置
        int selfIndex = transform.GetSiblingIndex();

        // Only siblings after this one move. Each gets selfRectHeifht added to its local y, so
        // with an 80-high item a sibling at y -200 moves to -120. This item is still a child while
        // the loop runs, because Destroy is called last and Unity removes the object only at the
        // end of the frame.
        if (parentTransform.childCount > selfIndex + 1)
        {
            for (int i = 0; i < parentTransform.childCount; i++)
            {
                if (i > selfIndex)
                {
                    Transform obj = parentTransform.transform.GetChild(i);
                    RectTransform objRect = obj.GetComponent<RectTransform>();
                    objRect.localPosition = new Vector3(objRect.localPosition.x, objRect.localPosition.y + selfRectHeifht, 0);
                }

            }
        }

        // Each board gets -1 for its reply count and the reply this item stores. Which item's
        // count and list those calls change is decided inside the board UI.
        if (messageBoardType == MessageBoardType.Space)
        {
            UIMgr.Ins.GetUI<UISpaceMessageBoard>().UpdateTargetMessageRepliesCount(-1);
            UIMgr.Ins.GetUI<UISpaceMessageBoard>().RemoveTargetMessageSubSpaceMessage(secondLevelSpaceMessage);
        }
        if (messageBoardType == MessageBoardType.PhotoBooth)
        {
            UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>().UpdateTargetMessageRepliesCount(-1);
            UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>().RemoveTargetMessageSubPhotoBoothMessage(secondLevelPhotoBoothMessage);
        }
        if (messageBoardType == MessageBoardType.AssetBundle)
        {
            UIMgr.Ins.GetUI<UIABObjMessageBoard>().UpdateTargetMessageRepliesCount(-1);
            UIMgr.Ins.GetUI<UIABObjMessageBoard>().RemoveTargetMessageSubABObjMessage(secondLevelABObjMessage);
        }

        // Destroyed last, after the sibling shift and the board calls have read this item's size
        // and data.
        Destroy(gameObject);
    }

    /// <summary>
    /// Failure handler for delete. It shows a tip and turns the delete button back on so the user
    /// can try again.
    /// </summary>
    void DeleteErrorCallBack()
    {
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to delete message, please try again.");

        btnDelete.enabled = true;
    }


    //打开二级留言板
    void OpenSecondLevelSpaceMessageBoard()
    {
        // Opens the reply panel. It shows the panel, clears items left from an earlier opening and
        // copies this item's icon, name, text and time into the panel header. Only when the reply
        // list has entries does it show refreshObj and build one item per reply; with an empty
        // list only the header shows.
        UISpaceMessageBoard uiMessageBoard = UIMgr.Ins.GetUI<UISpaceMessageBoard>();

        uiMessageBoard.secondLevelMessBoardObj.SetActive(true);
        uiMessageBoard.DestroySecondLevelAllUIItems();

        uiMessageBoard.SetTargetMessageInfo(imgPlayerIcon.sprite, txtPlayerName.text, txtMessage.text, txtCommentTime.text);

        if (secondLevelSpaceMessageList == null || secondLevelSpaceMessageList.Count == 0)
        {
            return;
        }

        //设置二级留言
        uiMessageBoard.refreshObj.SetActive(true);

        uiMessageBoard.CreateSecondLevelAllUIItems(secondLevelSpaceMessageList);
    }


    //打开二级留言板
    void OpenSecondLevelPhotoBoothMessageBoard()
    {
        // Photo booth version of the panel opening: same order, fed from the photo booth reply
        // list.
        UIPhotoBoothMessageBoard uiMessageBoard = UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>();

        uiMessageBoard.secondLevelMessBoardObj.SetActive(true);
        uiMessageBoard.DestroySecondLevelAllUIItems();

        uiMessageBoard.SetTargetMessageInfo(imgPlayerIcon.sprite, txtPlayerName.text, txtMessage.text, txtCommentTime.text);

        if (secondLevelPhotoBoothMessageList == null || secondLevelPhotoBoothMessageList.Count == 0)
        {
            return;
        }

        //设置二级留言
        uiMessageBoard.refreshObj.SetActive(true);

        uiMessageBoard.CreateSecondLevelAllUIItems(secondLevelPhotoBoothMessageList);
    }

    //打开二级留言板
    void OpenSecondLevelABObjMessageBoard()
    {
        // Asset-bundle version of the panel opening: same order, fed from the asset-bundle reply
        // list.
        UIABObjMessageBoard uiMessageBoard = UIMgr.Ins.GetUI<UIABObjMessageBoard>();

        uiMessageBoard.secondLevelMessBoardObj.SetActive(true);
        uiMessageBoard.DestroySecondLevelAllUIItems();

        uiMessageBoard.SetTargetMessageInfo(imgPlayerIcon.sprite, txtPlayerName.text, txtMessage.text, txtCommentTime.text);

        if (secondLevelABObjMessageList == null || secondLevelABObjMessageList.Count == 0)
        {
            return;
        }

        //设置二级留言
        uiMessageBoard.refreshObj.SetActive(true);

        uiMessageBoard.CreateSecondLevelAllUIItems(secondLevelABObjMessageList);
    }








    //一级留言板
    /// <summary>
    /// 一级留言板
    /// </summary>
    /// <param name="messageBoardType"></param>
    /// <param name="messageBoardLevelType"></param>
    /// <param name="firstLevelSpaceMessage"></param>
    /// <param name="secondLevelSpacMess"></param>
    /// <param name="parentRect">父类滚动视窗的Rect</param>
    public void SetFirstLevelSpaceMessageBoardItemInfo(MessageBoardType messageBoardType, MessageBoardLevelType messageBoardLevelType, SpaceMessage firstLevelSpaceMessage, List<SubSpaceMessage> secondLevelSpacMess, RectTransform parentRect)
    {
        // A null message returns before anything changes, so the item keeps whatever it showed
        // before.
        if (firstLevelSpaceMessage == null)
        {
            return;
        }

        // replyBtnDis is added to the final height: 0 for first level, and -10 for second level,
        // which also hides the reply button. A level matching neither case leaves the button as it
        // was and adds 0.
        float replyBtnDis = 0;
        //设置一级留言的布局
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                replyBtnDis = 0;
                break;
            case MessageBoardLevelType.SecondLevel:

                btnReply.gameObject.SetActive(false);
                replyBtnDis = -10;
                break;
        }

        //parentRect.rect.width 就是获取留言板的宽度 
        maxWidth = parentRect.rect.width - offsetWidth;


        // Type and level are stored so later clicks and the delete callback can use them.
        this.messageBoardType = messageBoardType;
        this.messageBoardLevelType = messageBoardLevelType;

        id = firstLevelSpaceMessage.id;
        userId = firstLevelSpaceMessage.userId;

        spaceId = firstLevelSpaceMessage.spaceId;

        // commentId and id come from the same field of the message.
        commentId = firstLevelSpaceMessage.id;

        string messAgeText = firstLevelSpaceMessage.content;

        // Content stores brackets as the words LeftSquareBracket and RightSquareBracket, which are
        // turned back into [ and ] before display. For example,
        // xLeftSquareBracket1RightSquareBracket becomes x[1].
        if (messAgeText.Contains("LeftSquareBracket"))
        {
            messAgeText = messAgeText.Replace("LeftSquareBracket", "[");
        }

        if (messAgeText.Contains("RightSquareBracket"))
        {
            messAgeText = messAgeText.Replace("RightSquareBracket", "]");
        }

        // Both texts get the same string, so the width clamp below treats them alike.
        txtMessage.text = messAgeText;
        txtCopyMessage.text = messAgeText;

        Sprite skinSprite = null;

        Debugger.Log("MessageBoardItem  firstLevelSpaceMessage.skinCode===========" + firstLevelSpaceMessage.skinCode);
        // ToolMgr.GetPlayerIcon maps the message's skin code to the sprite shown as the avatar.
        skinSprite = ToolMgr.Ins.GetPlayerIcon(firstLevelSpaceMessage.skinCode);

        imgPlayerIcon.sprite = skinSprite;

        // SetNativeSize is followed by a fixed 40x40 sizeDelta, so the icon always ends at 40x40
        // whatever the sprite's size. The color is reset to opaque white.
        imgPlayerIcon.SetNativeSize();

        imgPlayerIcon.color = new Color(1, 1, 1, 1);

        RectTransform iconBGImg = imgPlayerIcon.GetComponent<RectTransform>();
        iconBGImg.sizeDelta = new Vector2(40, 40);

        txtPlayerName.text = firstLevelSpaceMessage.playerName;

        txtCommentTime.text = firstLevelSpaceMessage.commentTime;

        txtLikeCount.text = firstLevelSpaceMessage.likeCount;

        // The server status picks the markers: "2" shows the like marker, "3" the dislike marker,
        // and "1" and "4" neither. Any other value matches no branch, so the flags and markers
        // keep what they had before this bind.
        likeStatus = firstLevelSpaceMessage.likeStatus;

        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.zero;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.one;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        // userId must be non-null here, since Equals is called on it. Only the author gets the
        // delete button.
        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }

        // subCommentCount must be null, empty or an integer string, because int.Parse throws on
        // anything else. For example, "3" gives the label <color=cyan>3</color> replies >.
        if (!string.IsNullOrEmpty(firstLevelSpaceMessage.subCommentCount))
        {
            repliesCount = int.Parse(firstLevelSpaceMessage.subCommentCount);
        }
        else
        {
            repliesCount = 0;
        }

        if (repliesCount <= 0)
        {
            txtRepliesCount.text = "Reply";
        }
        else
        {
            txtRepliesCount.text = "<color=cyan>" + repliesCount + "</color> replies >";
        }

        // Rebuilding both texts now makes their ContentSizeFitters apply before sizeDelta.x is
        // read. Without this, the width would still be the one from before the new text was set.
        RectTransform txtMessRect = txtMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessRect);

        RectTransform txtCopyMessRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessRect);

        // If the text is wider than maxWidth, the fitter is set to Unconstrained so it stops
        // driving the width, and the width is clamped so the text wraps. Example: 450 wide with
        // maxWidth 310 becomes 310. The fitter stays Unconstrained after that.
        if (txtMessRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtMessRect.sizeDelta = new Vector2(maxWidth, txtMessRect.sizeDelta.y);


            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtCopyMessRect.sizeDelta = new Vector2(maxWidth, txtCopyMessRect.sizeDelta.y);
        }


        // Height is half the name text's height, plus the message's preferred height at its
        // current (possibly clamped) width, plus the bottom row's height and replyBtnDis. For
        // example, name 30, message 48 and bottom 40 give 103 for a first-level item.
        float playerInfoHeight = (txtPlayerName.GetComponent<RectTransform>().rect.height) / 2;

        float messageHeight = txtMessage.preferredHeight;

        float bottomHeight = bottomTf.GetComponent<RectTransform>().rect.height;


        // The item is as wide as the parent. The bottom row is set 20 narrower than maxWidth.
        float selfWidth = parentRect.rect.width;
        //一级留言就等于留言显示窗口的大小 比如320 560
        selfRect.sizeDelta = new Vector2(selfWidth, playerInfoHeight + messageHeight + bottomHeight + replyBtnDis);

        RectTransform ftsrcRect = (bottomTf).GetComponent<RectTransform>();
        ftsrcRect.sizeDelta = new Vector2(maxWidth - 20, ftsrcRect.sizeDelta.y);


        // Only a non-null argument replaces the reply list. Null keeps the current list, which on
        // a new item is the empty one created with the field.
        this.firstLevelSpaceMessage = firstLevelSpaceMessage;
        if (secondLevelSpacMess != null)
        {
            secondLevelSpaceMessageList = secondLevelSpacMess;
        }
    }

    /// <summary>
    /// Binds a single reply. The steps match the first-level binder, but there is no reply list and
    /// no replies label, so the reply button's text isn't touched. The reply is stored for use on
    /// delete.
    /// </summary>
    public void SetSecondLevelSpaceMessageBoardItemInfo(MessageBoardType messageBoardType, MessageBoardLevelType messageBoardLevelType, SubSpaceMessage secondLevelSpaceMessage, RectTransform parentRect)
    {
        // A null reply returns at once and leaves the item as it was.
        if (secondLevelSpaceMessage == null)
        {
            return;
        }

        float replyBtnDis = 0;
        //设置一级留言的布局
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                replyBtnDis = 0;
                break;
            case MessageBoardLevelType.SecondLevel:

                btnReply.gameObject.SetActive(false);
                replyBtnDis = -10;
                break;
        }

        //parentRect.rect.width 就是获取留言板的宽度 
        maxWidth = parentRect.rect.width - offsetWidth;


        this.messageBoardType = messageBoardType;
        this.messageBoardLevelType = messageBoardLevelType;

        id = secondLevelSpaceMessage.id;
        userId = secondLevelSpaceMessage.userId;

        // Replies also carry spaceId, so a reply's like and delete requests go to the same space
        // as its parent.
        spaceId = secondLevelSpaceMessage.spaceId;

        commentId = secondLevelSpaceMessage.id;

        string messAgeText = secondLevelSpaceMessage.content;

        if (messAgeText.Contains("LeftSquareBracket"))
        {
            messAgeText = messAgeText.Replace("LeftSquareBracket", "[");
        }

        if (messAgeText.Contains("RightSquareBracket"))
        {
            messAgeText = messAgeText.Replace("RightSquareBracket", "]");
        }

        txtMessage.text = messAgeText;
        txtCopyMessage.text = messAgeText;

        Sprite skinSprite = null;
        Debugger.Log("MessageBoardItem  secondLevelSpaceMessage.skinCode===========" + secondLevelSpaceMessage.skinCode);
        skinSprite = ToolMgr.Ins.GetPlayerIcon(secondLevelSpaceMessage.skinCode);

        imgPlayerIcon.sprite = skinSprite;

        imgPlayerIcon.SetNativeSize();

        imgPlayerIcon.color = new Color(1, 1, 1, 1);

        RectTransform iconBGImg = imgPlayerIcon.GetComponent<RectTransform>();
        // As in every binder, the avatar ends at 40x40 after SetNativeSize.
        iconBGImg.sizeDelta = new Vector2(40, 40);

        txtPlayerName.text = secondLevelSpaceMessage.playerName;

        txtCommentTime.text = secondLevelSpaceMessage.commentTime;

        txtLikeCount.text = secondLevelSpaceMessage.likeCount;

        likeStatus = secondLevelSpaceMessage.likeStatus;

        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.zero;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.one;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        // Delete shows only for the reply's author. userId must not be null.
        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }

        RectTransform txtMessRect = txtMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessRect);

        RectTransform txtCopyMessRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessRect);

        // Same width clamp as for first-level items, applied to both texts together.
        if (txtMessRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtMessRect.sizeDelta = new Vector2(maxWidth, txtMessRect.sizeDelta.y);


            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtCopyMessRect.sizeDelta = new Vector2(maxWidth, txtCopyMessRect.sizeDelta.y);
        }


        float playerInfoHeight = (txtPlayerName.GetComponent<RectTransform>().rect.height) / 2;

        float messageHeight = txtMessage.preferredHeight;

        float bottomHeight = bottomTf.GetComponent<RectTransform>().rect.height;


        float selfWidth = parentRect.rect.width;
        //一级留言就等于留言显示窗口的大小 比如320 560
        selfRect.sizeDelta = new Vector2(selfWidth, playerInfoHeight + messageHeight + bottomHeight + replyBtnDis);

        RectTransform ftsrcRect = (bottomTf).GetComponent<RectTransform>();
        ftsrcRect.sizeDelta = new Vector2(maxWidth - 20, ftsrcRect.sizeDelta.y);


        // Stored so DeleteMessageCallBack can hand this exact reply to the board.
        this.secondLevelSpaceMessage = secondLevelSpaceMessage;

    }



    //一级留言板
    /// <summary>
    /// 一级留言板
    /// </summary>
    /// <param name="messageBoardType"></param>
    /// <param name="messageBoardLevelType"></param>
    /// <param name="firstLevelPhotoBoothMessage"></param>
    /// <param name="secondLevelPhotoBoothMess"></param>
    /// <param name="parentRect">父类滚动视窗的Rect</param>
    public void SetFirstLevelPhotoBoothMessageBoardItemInfo(MessageBoardType messageBoardType, MessageBoardLevelType messageBoardLevelType, PhotoBoothMessage firstLevelPhotoBoothMessage, List<SubPhotoBoothMessage> secondLevelPhotoBoothMess, RectTransform parentRect)
    {
        // Photo booth first-level binder. The steps match the space version, but requests are
        // keyed by materialInfoId. A null message returns and changes nothing.
        if (firstLevelPhotoBoothMessage == null)
        {
            return;
        }

        float replyBtnDis = 0;
        //设置一级留言的布局
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                replyBtnDis = 0;
                break;
            case MessageBoardLevelType.SecondLevel:

                btnReply.gameObject.SetActive(false);
                replyBtnDis = -10;
                break;
        }

        //parentRect.rect.width 就是获取留言板的宽度 
        maxWidth = parentRect.rect.width - offsetWidth;


        this.messageBoardType = messageBoardType;
        this.messageBoardLevelType = messageBoardLevelType;

        id = firstLevelPhotoBoothMessage.id;
        userId = firstLevelPhotoBoothMessage.userId;

        // materialInfoId, not spaceId, is filled, because the photo booth like, dislike and delete
        // requests read it.
        materialInfoId = firstLevelPhotoBoothMessage.materialInfoId;

        commentId = firstLevelPhotoBoothMessage.id;

        string messAgeText = firstLevelPhotoBoothMessage.content;

        if (messAgeText.Contains("LeftSquareBracket"))
        {
            messAgeText = messAgeText.Replace("LeftSquareBracket", "[");
        }

        if (messAgeText.Contains("RightSquareBracket"))
        {
            messAgeText = messAgeText.Replace("RightSquareBracket", "]");
        }

        txtMessage.text = messAgeText;
        txtCopyMessage.text = messAgeText;

        Sprite skinSprite = null;
        Debugger.Log("ToolMgr.Ins.GetPlayerIcon===========" + GameStart.skin);
        Debugger.Log("MessageBoardItem  firstLevelPhotoBoothMessage.skinCode===========" + firstLevelPhotoBoothMessage.skinCode);
        // The avatar sprite comes from the message's skin code. The preceding log shows the local
        // GameStart.skin and does not affect the result.
        skinSprite = ToolMgr.Ins.GetPlayerIcon(firstLevelPhotoBoothMessage.skinCode);


        imgPlayerIcon.sprite = skinSprite;

        imgPlayerIcon.SetNativeSize();

        imgPlayerIcon.color = new Color(1, 1, 1, 1);

        RectTransform iconBGImg = imgPlayerIcon.GetComponent<RectTransform>();
        iconBGImg.sizeDelta = new Vector2(40, 40);

        txtPlayerName.text = firstLevelPhotoBoothMessage.playerName;

        txtCommentTime.text = firstLevelPhotoBoothMessage.commentTime;

        txtLikeCount.text = firstLevelPhotoBoothMessage.likeCount;

        likeStatus = firstLevelPhotoBoothMessage.likeStatus;

        // Same four-way status mapping. An unknown status leaves the earlier markers in place.
        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.zero;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.one;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }

        // Reply count is parsed the same way: empty or null gives 0, and a non-integer string
        // throws.
        if (!string.IsNullOrEmpty(firstLevelPhotoBoothMessage.subCommentCount))
        {
            repliesCount = int.Parse(firstLevelPhotoBoothMessage.subCommentCount);
        }
        else
        {
            repliesCount = 0;
        }

        if (repliesCount <= 0)
        {
            txtRepliesCount.text = "Reply";
        }
        else
        {
            txtRepliesCount.text = "<color=cyan>" + repliesCount + "</color> replies >";
        }

        RectTransform txtMessRect = txtMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessRect);

        RectTransform txtCopyMessRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessRect);

        // When the text overflows, both texts get the same clamp to maxWidth.
        if (txtMessRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtMessRect.sizeDelta = new Vector2(maxWidth, txtMessRect.sizeDelta.y);


            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtCopyMessRect.sizeDelta = new Vector2(maxWidth, txtCopyMessRect.sizeDelta.y);
        }


        float playerInfoHeight = (txtPlayerName.GetComponent<RectTransform>().rect.height) / 2;

        float messageHeight = txtMessage.preferredHeight;

        float bottomHeight = bottomTf.GetComponent<RectTransform>().rect.height;


        // Item width matches the parent and height is the measured sum plus replyBtnDis.
        float selfWidth = parentRect.rect.width;
        //一级留言就等于留言显示窗口的大小 比如320 560
        selfRect.sizeDelta = new Vector2(selfWidth, playerInfoHeight + messageHeight + bottomHeight + replyBtnDis);

        RectTransform ftsrcRect = (bottomTf).GetComponent<RectTransform>();
        ftsrcRect.sizeDelta = new Vector2(maxWidth - 20, ftsrcRect.sizeDelta.y);


        // The photo booth reply list is replaced only by a non-null argument.
        this.firstLevelPhotoBoothMessage = firstLevelPhotoBoothMessage;
        if (secondLevelPhotoBoothMess != null)
        {
            secondLevelPhotoBoothMessageList = secondLevelPhotoBoothMess;
        }
    }

    /// <summary>
    /// Binds a photo booth reply. There is no replies label or reply list, and the reply is stored
    /// for removal on delete.
    /// </summary>
    public void SetSecondLevelPhotoBoothMessageBoardItemInfo(MessageBoardType messageBoardType, MessageBoardLevelType messageBoardLevelType, SubPhotoBoothMessage secondLevelPhotoBoothMessage, RectTransform parentRect)
    {
        if (secondLevelPhotoBoothMessage == null)
        {
            return;
        }

        float replyBtnDis = 0;
        //设置一级留言的布局
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                replyBtnDis = 0;
                break;
            case MessageBoardLevelType.SecondLevel:

                btnReply.gameObject.SetActive(false);
                replyBtnDis = -10;
                break;
        }

        //parentRect.rect.width 就是获取留言板的宽度 
        maxWidth = parentRect.rect.width - offsetWidth;


        this.messageBoardType = messageBoardType;
        this.messageBoardLevelType = messageBoardLevelType;

        id = secondLevelPhotoBoothMessage.id;
        userId = secondLevelPhotoBoothMessage.userId;

        // Replies carry the same materialInfoId key, so their requests reach the same photo booth
        // target.
        materialInfoId = secondLevelPhotoBoothMessage.materialInfoId;

        commentId = secondLevelPhotoBoothMessage.id;

        string messAgeText = secondLevelPhotoBoothMessage.content;

        if (messAgeText.Contains("LeftSquareBracket"))
        {
            messAgeText = messAgeText.Replace("LeftSquareBracket", "[");
        }

        if (messAgeText.Contains("RightSquareBracket"))
        {
            messAgeText = messAgeText.Replace("RightSquareBracket", "]");
        }

        txtMessage.text = messAgeText;
        txtCopyMessage.text = messAgeText;

        Sprite skinSprite = null;
        Debugger.Log("ToolMgr.Ins.GetPlayerIcon===========" + GameStart.skin);
        Debugger.Log("MessageBoardItem  secondLevelPhotoBoothMessage.skinCode===========" + secondLevelPhotoBoothMessage.skinCode);
        skinSprite = ToolMgr.Ins.GetPlayerIcon(secondLevelPhotoBoothMessage.skinCode);

        imgPlayerIcon.sprite = skinSprite;

        imgPlayerIcon.SetNativeSize();

        imgPlayerIcon.color = new Color(1, 1, 1, 1);

        RectTransform iconBGImg = imgPlayerIcon.GetComponent<RectTransform>();
        iconBGImg.sizeDelta = new Vector2(40, 40);

        txtPlayerName.text = secondLevelPhotoBoothMessage.playerName;

        txtCommentTime.text = secondLevelPhotoBoothMessage.commentTime;

        txtLikeCount.text = secondLevelPhotoBoothMessage.likeCount;

        likeStatus = secondLevelPhotoBoothMessage.likeStatus;

        // An unrecognized status string leaves both flags and markers unchanged.
        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.zero;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.one;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        // Only the reply's author sees the delete button.
        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }

        RectTransform txtMessRect = txtMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessRect);

        RectTransform txtCopyMessRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessRect);

        if (txtMessRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtMessRect.sizeDelta = new Vector2(maxWidth, txtMessRect.sizeDelta.y);


            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtCopyMessRect.sizeDelta = new Vector2(maxWidth, txtCopyMessRect.sizeDelta.y);
        }


        // Height uses the same sum as the other binders: half the name height, the wrapped message
        // height, the bottom row and replyBtnDis.
        float playerInfoHeight = (txtPlayerName.GetComponent<RectTransform>().rect.height) / 2;

        float messageHeight = txtMessage.preferredHeight;

        float bottomHeight = bottomTf.GetComponent<RectTransform>().rect.height;


        float selfWidth = parentRect.rect.width;
        //一级留言就等于留言显示窗口的大小 比如320 560
        selfRect.sizeDelta = new Vector2(selfWidth, playerInfoHeight + messageHeight + bottomHeight + replyBtnDis);

        RectTransform ftsrcRect = (bottomTf).GetComponent<RectTransform>();
        ftsrcRect.sizeDelta = new Vector2(maxWidth - 20, ftsrcRect.sizeDelta.y);


        // Kept so a successful delete can pass this reply to UIPhotoBoothMessageBoard.
        this.secondLevelPhotoBoothMessage = secondLevelPhotoBoothMessage;

    }


    //一级留言板
    /// <summary>
    /// 一级留言板
    /// </summary>
    /// <param name="messageBoardType"></param>
    /// <param name="messageBoardLevelType"></param>
    /// <param name="firstLevelABObjMessage"></param>
    /// <param name="secondLevelABObjMess"></param>
    /// <param name="parentRect">父类滚动视窗的Rect</param>
    public void SetFirstLevelABObjMessageBoardItemInfo(MessageBoardType messageBoardType, MessageBoardLevelType messageBoardLevelType, ABObjMessage firstLevelABObjMessage, List<SubABObjMessage> secondLevelABObjMess, RectTransform parentRect)
    {
        // Asset-bundle first-level binder, matching the photo booth one step for step. A null
        // message returns with nothing changed.
        if (firstLevelABObjMessage == null)
        {
            return;
        }

        float replyBtnDis = 0;
        //设置一级留言的布局
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                replyBtnDis = 0;
                break;
            case MessageBoardLevelType.SecondLevel:

                btnReply.gameObject.SetActive(false);
                replyBtnDis = -10;
                break;
        }

        //parentRect.rect.width 就是获取留言板的宽度 
        maxWidth = parentRect.rect.width - offsetWidth;


        this.messageBoardType = messageBoardType;
        this.messageBoardLevelType = messageBoardLevelType;

        id = firstLevelABObjMessage.id;
        userId = firstLevelABObjMessage.userId;

        // Asset-bundle requests also use materialInfoId, read by LikeOrNoLikeABObjMessage and
        // DeleteABObjMessage.
        materialInfoId = firstLevelABObjMessage.materialInfoId;

        commentId = firstLevelABObjMessage.id;

        string messAgeText = firstLevelABObjMessage.content;

        // The bracket placeholder words are replaced here in the same way as in the other binders.
        if (messAgeText.Contains("LeftSquareBracket"))
        {
            messAgeText = messAgeText.Replace("LeftSquareBracket", "[");
        }

        if (messAgeText.Contains("RightSquareBracket"))
        {
            messAgeText = messAgeText.Replace("RightSquareBracket", "]");
        }

        txtMessage.text = messAgeText;
        txtCopyMessage.text = messAgeText;

        Sprite skinSprite = null;
        Debugger.Log("ToolMgr.Ins.GetPlayerIcon===========" + GameStart.skin);
        Debugger.Log("MessageBoardItem  firstLevelABObjMessage.skinCode===========" + firstLevelABObjMessage.skinCode);
        skinSprite = ToolMgr.Ins.GetPlayerIcon(firstLevelABObjMessage.skinCode);

        imgPlayerIcon.sprite = skinSprite;

        imgPlayerIcon.SetNativeSize();

        imgPlayerIcon.color = new Color(1, 1, 1, 1);

        RectTransform iconBGImg = imgPlayerIcon.GetComponent<RectTransform>();
        iconBGImg.sizeDelta = new Vector2(40, 40);

        txtPlayerName.text = firstLevelABObjMessage.playerName;

        txtCommentTime.text = firstLevelABObjMessage.commentTime;

        txtLikeCount.text = firstLevelABObjMessage.likeCount;

        likeStatus = firstLevelABObjMessage.likeStatus;

        // Status "2" or "3" turns on one marker; "1" and "4" clear both.
        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.zero;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.one;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }

        // Empty or null subCommentCount gives 0 replies. Any other value must parse as an int.
        if (!string.IsNullOrEmpty(firstLevelABObjMessage.subCommentCount))
        {
            repliesCount = int.Parse(firstLevelABObjMessage.subCommentCount);
        }
        else
        {
            repliesCount = 0;
        }

        if (repliesCount <= 0)
        {
            txtRepliesCount.text = "Reply";
        }
        else
        {
            txtRepliesCount.text = "<color=cyan>" + repliesCount + "</color> replies >";
        }

        RectTransform txtMessRect = txtMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessRect);

        RectTransform txtCopyMessRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessRect);

        // Both texts are clamped only when the rebuilt width of txtMessage is greater than
        // maxWidth.
        if (txtMessRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtMessRect.sizeDelta = new Vector2(maxWidth, txtMessRect.sizeDelta.y);


            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtCopyMessRect.sizeDelta = new Vector2(maxWidth, txtCopyMessRect.sizeDelta.y);
        }


        float playerInfoHeight = (txtPlayerName.GetComponent<RectTransform>().rect.height) / 2;

        float messageHeight = txtMessage.preferredHeight;

        float bottomHeight = bottomTf.GetComponent<RectTransform>().rect.height;


        float selfWidth = parentRect.rect.width;
        //一级留言就等于留言显示窗口的大小 比如320 560
        selfRect.sizeDelta = new Vector2(selfWidth, playerInfoHeight + messageHeight + bottomHeight + replyBtnDis);

        RectTransform ftsrcRect = (bottomTf).GetComponent<RectTransform>();
        ftsrcRect.sizeDelta = new Vector2(maxWidth - 20, ftsrcRect.sizeDelta.y);


        // The asset-bundle reply list is replaced only by a non-null argument.
        this.firstLevelABObjMessage = firstLevelABObjMessage;
        if (secondLevelABObjMess != null)
        {
            secondLevelABObjMessageList = secondLevelABObjMess;
        }
    }

    /// <summary>
    /// Binds an asset-bundle reply, with no replies label or reply list. The reply is stored for
    /// the delete path.
    /// </summary>
    public void SetSecondLevelABObjMessageBoardItemInfo(MessageBoardType messageBoardType, MessageBoardLevelType messageBoardLevelType, SubABObjMessage secondLevelABObjMessage, RectTransform parentRect)
    {
        if (secondLevelABObjMessage == null)
        {
            return;
        }

        float replyBtnDis = 0;
        //设置一级留言的布局
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                replyBtnDis = 0;
                break;
            case MessageBoardLevelType.SecondLevel:

                btnReply.gameObject.SetActive(false);
                replyBtnDis = -10;
                break;
        }

        //parentRect.rect.width 就是获取留言板的宽度 
        maxWidth = parentRect.rect.width - offsetWidth;


        this.messageBoardType = messageBoardType;
        this.messageBoardLevelType = messageBoardLevelType;

        id = secondLevelABObjMessage.id;
        userId = secondLevelABObjMessage.userId;

        // Replies use the same materialInfoId key as their parent message.
        materialInfoId = secondLevelABObjMessage.materialInfoId;

        commentId = secondLevelABObjMessage.id;

        string messAgeText = secondLevelABObjMessage.content;

        if (messAgeText.Contains("LeftSquareBracket"))
        {
            messAgeText = messAgeText.Replace("LeftSquareBracket", "[");
        }

        if (messAgeText.Contains("RightSquareBracket"))
        {
            messAgeText = messAgeText.Replace("RightSquareBracket", "]");
        }

        txtMessage.text = messAgeText;
        txtCopyMessage.text = messAgeText;

        Sprite skinSprite = null;
        Debugger.Log("ToolMgr.Ins.GetPlayerIcon===========" + GameStart.skin);
        Debugger.Log("MessageBoardItem  secondLevelABObjMessage.skinCode===========" + secondLevelABObjMessage.skinCode);
        skinSprite = ToolMgr.Ins.GetPlayerIcon(secondLevelABObjMessage.skinCode);

        imgPlayerIcon.sprite = skinSprite;

        imgPlayerIcon.SetNativeSize();

        imgPlayerIcon.color = new Color(1, 1, 1, 1);

        RectTransform iconBGImg = imgPlayerIcon.GetComponent<RectTransform>();
        iconBGImg.sizeDelta = new Vector2(40, 40);

        txtPlayerName.text = secondLevelABObjMessage.playerName;

        txtCommentTime.text = secondLevelABObjMessage.commentTime;

        txtLikeCount.text = secondLevelABObjMessage.likeCount;

        likeStatus = secondLevelABObjMessage.likeStatus;

        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.zero;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;

            btnLike.transform.GetChild(0).localScale = Vector3.one;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;

            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        // The delete button shows only when the reply's userId equals GameStart.CurrentUserId.
        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }

        RectTransform txtMessRect = txtMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessRect);

        RectTransform txtCopyMessRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessRect);

        if (txtMessRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtMessRect.sizeDelta = new Vector2(maxWidth, txtMessRect.sizeDelta.y);


            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            txtCopyMessRect.sizeDelta = new Vector2(maxWidth, txtCopyMessRect.sizeDelta.y);
        }


        // Half the name height plus the message, bottom row and replyBtnDis gives the item height;
        // e.g. 15 + 48 + 40 - 10 gives 93 for a second-level item.
        float playerInfoHeight = (txtPlayerName.GetComponent<RectTransform>().rect.height) / 2;

        float messageHeight = txtMessage.preferredHeight;

        float bottomHeight = bottomTf.GetComponent<RectTransform>().rect.height;


        float selfWidth = parentRect.rect.width;
        //一级留言就等于留言显示窗口的大小 比如320 560
        selfRect.sizeDelta = new Vector2(selfWidth, playerInfoHeight + messageHeight + bottomHeight + replyBtnDis);

        RectTransform ftsrcRect = (bottomTf).GetComponent<RectTransform>();
        ftsrcRect.sizeDelta = new Vector2(maxWidth - 20, ftsrcRect.sizeDelta.y);


        // Stored so DeleteMessageCallBack can hand this reply to UIABObjMessageBoard for removal.
        this.secondLevelABObjMessage = secondLevelABObjMessage;

    }




}
