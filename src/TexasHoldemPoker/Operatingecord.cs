/*
 * Hand-history panel that shows one hand's record at a time and pages between hands. The
 * SendMessageList setter reads a batch of server messages: code 102 sets the current hand id and
 * page label, and code 108 draws the public cards. LoadOperatingRecordObject rebuilds one row per
 * player result, and ContentHeight resizes the scroll content to fit. The previous and next
 * buttons look up the neighbouring hand id from the stored current one and request that hand's
 * record. Event triggers added in Start close the panel on a click outside the background and
 * scroll the content with the wheel while the pointer is over it.
 */
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace TexasHoldemPoker
{
    public class Operatingecord : MonoBehaviour
    {
        [SerializeField]
        private float scrollSensitivity = 1.0f; // 滑动速度的系数
        /// <summary>
        /// Assigned in Awake so other code can reach the panel; if more than one instance wakes,
        /// the last one wins.
        /// </summary>
        public static Operatingecord instance;
        /// <summary>
        /// Written through PublicCardNumber and read only when a 108 message arrives, so it must be
        /// set before that message is applied.
        /// </summary>
        private int mPublicCardNumber;
        /// <summary>
        /// Rows created by LoadOperatingRecordObject; CloseList destroys them and empties the list
        /// before each rebuild.
        /// </summary>
        private List<GameObject> mOperatingecordList = new();
        [SerializeField]
        private Button mLastButton;
        [SerializeField]
        private Button mNestButton;
        [SerializeField]
        private Text mPage;
        [Header("比赛开始时间"), SerializeField]
        private Text mStartTime;
        [Header("比赛结束时间"), SerializeField]
        private Text mEndTime;
        [SerializeField]
        private Transform mContent;
        [SerializeField]
        private HandId mHandText;
        [SerializeField]
        private PublicCard mPublicCard;
        [SerializeField]
        private RectTransform mScrollRect;
        [SerializeField]
        private RectTransform mBGPanel;

        private ScrollRect scrollRectComponent;
        /// <summary>
        /// Set by the PointerEnter trigger and cleared by the PointerExit trigger; OnScroll does
        /// nothing unless it is true.
        /// </summary>
        private bool isPointerOver;
        //设置公共卡的张数
        public int PublicCardNumber { set => mPublicCardNumber = value; }

        /// <summary>
        /// Messages are handled in list order, and codes other than 102 and 108 are ignored.
        /// ActionNum goes through byte.Parse, so a non-numeric value or one outside 0–255 throws,
        /// and the rest of the batch is not processed.
        /// </summary>
        public RepeatedField<SendMessage> SendMessageList
        {
            set
            {
                for (int i = 0; i < value.Count; i++)
                {
                    switch (byte.Parse(value[i].ActionNum))
                    {
                        case 102:
                            // The hand id is stored on mHandText because both paging handlers read
                            // mHandText.mHandid to find the neighbouring hand.
                            mHandText.mHandid = value[i].GamblingPartyIDResp.HandId;
                            mPage.text = OperatingRecordConfig.LoadPage(value[i].GamblingPartyIDResp.HandId);
                            //显示手数的ID
                            mHandText.GamblingPartyIDText = OperatingRecordConfig.GetHandidIndex(value[i].GamblingPartyIDResp.HandId);
                            break;
                        //显示公共卡牌
                        case 108:
                            // Uses whatever count PublicCardNumber last set, so a batch with 108
                            // relies on that setter having run first.
                            mPublicCard.publicCard(value[i].PublicCardResp.Card, mPublicCardNumber);
                            break;

                    }
                }
            }
        }
        private void Awake()
        {
            instance = this;
            // Applies the layout entry for a count of 1, with centre anchors and a top pivot. If
            // the config returns null, the layout stays as it is in the scene.
            OperatingRecordContent _operatingRecordContent = GamePopUIConfig.GetOperatingRecordContent(1);
            if (_operatingRecordContent == null) { return; }
            mScrollRect.GetComponent<ScrollRect>().enabled = _operatingRecordContent.mScrollRectEnabled;
            mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, _operatingRecordContent.mOperatingRecordContentHeight);
            mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        }
        private void OnEnable()
        {
            // The page label is reset on every enable; a later 102 message replaces it with the
            // page for that hand.
            mPage.text = "1";
            // With zero or one known hand there is nothing to page to, so both Button components
            // are disabled. Otherwise they are re-enabled, because the panel may be reopened after
            // the hand count changes.
            if (OperatingRecordConfig.HandIdListCount <= 1)
            {
                mLastButton.enabled = false;
                mNestButton.enabled = false;
            }
            else
            {
                mLastButton.enabled = true;
                mNestButton.enabled = true;
            }
        }

        private void Start()
        {
            mLastButton.onClick.AddListener(() =>
            {
                // An empty string means there is no earlier hand, and no request is sent.
                string mLastHandid = OperatingRecordConfig.GetHandID(mHandText.mHandid, ButtonAction.Last);
                Debugger.Log("上一页");
                Debugger.Log(mLastHandid);
                if (mLastHandid == string.Empty)
                {
                    return;
                }
                MessageSendScript.RequestOperatingecord(mLastHandid);

            });
            mNestButton.onClick.AddListener(() =>
            {
                string mNextHandId = OperatingRecordConfig.GetHandID(mHandText.mHandid, ButtonAction.Nest);
                Debugger.Log("下一页");
                Debugger.Log(mNextHandId);
                if (mNextHandId == string.Empty)
                {
                    return;
                }
                MessageSendScript.RequestOperatingecord(mNextHandId);
            });
            // Cached here and used by OnScroll, so wheel scrolling works only after Start has run.
            scrollRectComponent = mScrollRect.GetComponent<ScrollRect>();
            AddEventTriggers();
        }
        private void AddEventTriggers()
        {
            // The trigger is added at runtime on this panel's own object, so it only receives
            // pointer events that raycast onto this object or its children.
            EventTrigger trigger = gameObject.AddComponent<EventTrigger>();

            // 添加左键点击事件
            EventTrigger.Entry entryClick = new EventTrigger.Entry();
            entryClick.eventID = EventTriggerType.PointerClick;
            entryClick.callback.AddListener((data) => { OnBackgroundClick(); });
            trigger.triggers.Add(entryClick);

            // 添加鼠标进入事件
            EventTrigger.Entry entryEnter = new EventTrigger.Entry();
            entryEnter.eventID = EventTriggerType.PointerEnter;
            entryEnter.callback.AddListener((data) => { isPointerOver = true;});
            trigger.triggers.Add(entryEnter);

            // 添加鼠标退出事件
            EventTrigger.Entry entryExit = new EventTrigger.Entry();
            entryExit.eventID = EventTriggerType.PointerExit;
            entryExit.callback.AddListener((data) => { isPointerOver = false; });
            trigger.triggers.Add(entryExit);

            // 添加滚轮滑动事件
            EventTrigger.Entry entryScroll = new EventTrigger.Entry();
            entryScroll.eventID = EventTriggerType.Scroll;
            // Scroll events come as PointerEventData, which carries the scrollDelta that OnScroll
            // reads.
            entryScroll.callback.AddListener((data) => { OnScroll((PointerEventData)data); });
            trigger.triggers.Add(entryScroll);
        }

        /// <summary>
        /// Moves the content directly instead of relying on the ScrollRect's own wheel handling.
        /// The vertical delta is negated and scaled; for example, scrollDelta.y = 1 with
        /// sensitivity 1.0 lowers anchoredPosition.y by 1. A zero delta is skipped.
        /// </summary>
        private void OnScroll(PointerEventData eventData)
        {
            if (isPointerOver)
            {
                float scrollY = eventData.scrollDelta.y;
                if (scrollY != 0)
                {
                    Vector2 newPosition = new Vector2(0f, -scrollY * scrollSensitivity);
                    scrollRectComponent.content.anchoredPosition += newPosition;
                }
            }
        }
        public void OnBackgroundClick()
        {
            // The mouse position is tested against the background rect with no camera, so a click
            // counts as outside when it is not within mBGPanel's screen rectangle; only then does
            // the panel close.
            if (!RectTransformUtility.RectangleContainsScreenPoint(mBGPanel, Input.mousePosition))
            {
                GameUIManage.DisPanel(PanelName.Operatingecord);
            }
        }
        /// <summary>
        /// 加载操作记录上面按钮下面的记录
        /// </summary>
        /// <param name="_operatingecordHaveShowdown"></param>
        public void LoadOperatingRecordObject(RepeatedField<OperatingecordHaveShowdown> _operatingecordHaveShowdown)
        {
            // Old rows go first, so loading again does not stack a second set under the content.
            CloseList();
            // The content layout is chosen by row count; a null config entry leaves the current
            // layout unchanged.
            ContentHeight(GamePopUIConfig.GetOperatingRecordContent(_operatingecordHaveShowdown.Count));
            for (int i = 0; i < _operatingecordHaveShowdown.Count; i++)
            {
                // Each row comes from the configured prefab, is parented under the content, and
                // has its local position and scale reset. SetParent keeps world position by
                // default, which would otherwise carry over an odd scale or offset.
                GameObject mGameObject = Object.Instantiate(OperatingRecordConfig.LoadOperatingRecordObject);
                mGameObject.transform.SetParent(mContent);
                mGameObject.transform.localPosition = Vector3.zero;
                mGameObject.transform.localScale = Vector3.one;
                mOperatingecordList.Add(mGameObject);
                mGameObject.GetComponent<PlayerSettlementInformation>().OperatingecordHaveShowdown = _operatingecordHaveShowdown[i];
            }
        }
        private void CloseList()
        {
            if (mOperatingecordList.Count > 0)
            {
                for (int i = 0; i < mOperatingecordList.Count; i++)
                {
                    // Destruction goes through TexasDesk.instance, so that object must exist
                    // whenever rows are cleared.
                    TexasDesk.instance.DestroyGameObject(mOperatingecordList[i]);
                }
                mOperatingecordList.Clear();
            }
        }
        //动态设置滚动容器
        public void ContentHeight(OperatingRecordContent operatingRecordContent)
        {
            // Unlike Awake, this sets top-centre anchors with a top pivot, so the content's height
            // grows downward from the top of the viewport. The ScrollRect is enabled or disabled
            // according to the same config entry.
            if (operatingRecordContent == null) { return; }
            mScrollRect.GetComponent<ScrollRect>().enabled = operatingRecordContent.mScrollRectEnabled;
            mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, operatingRecordContent.mOperatingRecordContentHeight);
            mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        }
        /// <summary>
        /// 显示日志比赛时间
        /// </summary>
        /// <param name="operatingecordResp"></param>
        public void SetMatchTime(OperatingecordResp operatingecordResp)
        {
            // An empty string from GetGameTime hides the label and clears its text, so an old time
            // is not left showing; the end time below follows the same rule.
            string _startTime = MatchConfig.GetGameTime(operatingecordResp.StartTime, StartAndEnd.Start, true);
            if (_startTime != string.Empty)
            {
                mStartTime.gameObject.SetActive(true);
                mStartTime.text = _startTime;
            }
            else
            {
                mStartTime.gameObject.SetActive(false);
                mStartTime.text = string.Empty;
            }

            string _endTime = MatchConfig.GetGameTime(operatingecordResp.OverTime, StartAndEnd.End, true);
            if (_endTime != string.Empty)
            {
                mEndTime.gameObject.SetActive(true);
                mEndTime.text = _endTime;
            }
            else
            {
                mEndTime.gameObject.SetActive(false);
                mEndTime.text = string.Empty;
            }
        }
    }
}
