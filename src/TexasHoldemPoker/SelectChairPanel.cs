/*
 * Seat-selection panel shown before joining a table. SetRoomInfoResp renders room updates: blinds,
 * player count, match name, start and end times, and each chair widget's state from the room's
 * player map. Seat choice is kept in a static field set through SetWayPointType. The join button
 * refuses to continue until a seat is chosen, then records a seated PlayerInfo and shows the
 * loading panel. DecideJoinRoom enables or disables joining and updates the indicator. Other
 * buttons leave the game or open settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class SelectChairPanel : MonoBehaviour
    {
        /// <summary>
        /// The last room info that was rendered; cleared on enable so the first update after
        /// reopening is never skipped by the equality check.
        /// </summary>
        RoomInfoResp mRoomInfoResp;
        [SerializeField]
        private Text mRoomBlindInfo;
        [SerializeField]
        private Text mRoomPlayerNumber;
        [SerializeField]
        private Text mTipsTxt;
        [Header("比赛名称"), SerializeField]
        private Text mMatchName;
        [Header("比赛开始时间"), SerializeField]
        private Text mStartTime;
        [Header("比赛结束时间"),SerializeField]
        private Text mEndTime;

        [SerializeField]
        private Image mJoinPoint;
        [SerializeField]
        private Button mJoinGameButton;
        [SerializeField]
        private Button mExitTexasPokerButton;
        [SerializeField]
        private Button mSetButton;
        [SerializeField]
        private List<UISelectChair> mUiSelectChairList;
        /// <summary>
        /// Static, so the choice is shared by every instance; None means no seat is chosen yet.
        /// </summary>
        private static WayPointType mWayPointType;

        public static SelectChairPanel instance;
        public WayPointType SetWayPointType { set => mWayPointType = value; }

        private void Awake()
        {
            instance = this;
        }
        private void OnEnable()
        {
            // Each opening starts with no seat, no cached room info, a reset room id and zero
            // blinds shown as "(S : 0) / (B : 0)".
            mWayPointType = WayPointType.None;
            mRoomInfoResp = null;
            GameInfoManager.InitRoomID();
            mRoomBlindInfo.text = "(S : " + 0.ToString() + ") / (B : " + 0.ToString() + ")";
        }

        private void Start()
        {
            mJoinGameButton.onClick.AddListener(() =>
            {
                // Without a seat, the tips panel is shown first and its text is then written
                // through TipsPanel.instance, so that instance must exist once ShowUIPanel
                // returns.
                if (mWayPointType == WayPointType.None)
                {
                    GameUIManage.ShowUIPanel(PanelName.TipsPanel);
                    TipsPanel.instance.Tips = "Please select your seat.";
                    return;
                }
                // PlayerChair is the integer value of the chosen WayPointType. WatchCardGame "no"
                // marks a seated join, while the spectate panel sends chair 0 with "yes".
                GameInfoConfig.PlayerInfo = new PlayerInfo { UserId = App.instance.UserId, NikeName = App.instance.NikeName, PlayerModel = GameInfoManager.PlayerModel, PlayerAvatar = GameInfoManager.PlayerAvatar, PlayerJson = GameInfoManager.PlayerJsonInfo, PlayerChair = (int)mWayPointType, PlayerAction = 1, WatchCardGame = "no" };
                GameUIManage.ShowUIPanel(PanelName.LoadingPanel);
            });
            mExitTexasPokerButton.onClick.AddListener(() =>
            {
                //关闭加入的UI
                MS.UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);
                //加载德州扑克主界面
                GameStart.INSTANCE.LoadJoinTexasHoldemPoker(true);
                //注销链接
                MessageSendScript.UnRegisterGame();
                //打开2d的界面
                MS.UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
                // The coroutine runs on this component, so it stops if this object is disabled or
                // destroyed before it finishes.
                StartCoroutine(GameManager.Wait());
            });
            mSetButton.onClick.AddListener(() =>
            {
                // Unity's null check also treats a destroyed panel as missing, so the settings
                // panel is opened only when no live instance exists. The settings request is sent
                // in either case.
                if (!SetPanel.instance)
                {
                    GameUIManage.ShowUIPanel(PanelName.Set);
                }
                MessageSendScript.RequestSet(GetSetAction.Game);
            });
        }

        /// <summary>
        /// 参与牌局按钮
        /// </summary>
        /// <param name="_isJoinGame"></param>
        public void DecideJoinRoom(bool _isJoinGame)
        {
            // Popup and menu children are closed before the join state is applied.
            App.instance.CloseGamePopRootChilds();
            App.instance.CloseGameMenuRootChilds();
            if (_isJoinGame)
            {
                SetJoinPoint(GameObjectConfig.GetParticipateAction(true));
                if (mJoinGameButton != null)
                {
                    mJoinGameButton.interactable = true;
                }
            }
            else
            {
                SetJoinPoint(GameObjectConfig.GetParticipateAction(false));
                if (mJoinGameButton != null)
                {
                    mJoinGameButton.interactable = false;
                }
            }
        }
        /// <summary>
        /// 设置参与牌局
        /// </summary>
        /// <param name="_participateAction"></param>
        private void SetJoinPoint(ParticipateAction _participateAction)
        {
            // The message text depends only on mBool, while the text colour, sprite and sprite
            // colour all come from the same ParticipateAction.
            if (_participateAction.mBool)
            {
                mTipsTxt.text = "You can join this hand";
                mTipsTxt.color = _participateAction.mColor;
            }
            else
            {
                mTipsTxt.text = "You cannot join this hand";
                mTipsTxt.color = _participateAction.mColor;
            }
            mJoinPoint.sprite = _participateAction.mSprite;
            mJoinPoint.color = _participateAction.mColor;
        }
        /// <summary>
        /// 设置模式下面小盲和大盲注
        /// </summary>
        /// <param name="roomInfoResp"></param>
        public void SetRoomInfoResp(RoomInfoResp roomInfoResp)
        {
            // This compares references, so a new message object with identical content is still
            // rendered, while passing the same object again is skipped. Passing null when nothing
            // is cached also returns here.
            if (roomInfoResp == mRoomInfoResp)
            {
                return;
            }
            // Null input is ignored there, so a null argument re-renders the previously cached
            // info.
            DecideRoomInfo(roomInfoResp);
            // The room is rendered only when both label references are assigned.
            if (mRoomBlindInfo != null && mRoomPlayerNumber != null)
            {
                // In an empty room no seat can be taken, so the choice is cleared and every chair
                // is shown as empty.
                if (mRoomInfoResp.PlayerInfo.Count == 0)
                {
                    mWayPointType = WayPointType.None;
                    for (int i = 0; i < mUiSelectChairList.Count; i++)
                    {
                        mUiSelectChairList[i].NoBadyPlayer();
                    }
                }
                else
                {
                    // The seat choice is kept only while the local player appears in the room's
                    // player map.
                    if (!mRoomInfoResp.PlayerInfo.ContainsKey(GameInfoManager.PlayerId))
                    {
                        mWayPointType = WayPointType.None;
                    }
                    for (int i = 0; i < mUiSelectChairList.Count; i++)
                    {
                        mUiSelectChairList[i].ChairActionUpdate(mRoomInfoResp.PlayerInfo);
                    }
                }
                mRoomBlindInfo.text = "(S : " + mRoomInfoResp.MinBlind.ToString() + ") / (B : " + mRoomInfoResp.BigBlind.ToString() + ")";
                // The count comes from GameInfoConfig's player dictionary, not from this message's
                // map, and is shown against a fixed capacity of 9.
                mRoomPlayerNumber.text = GameInfoConfig.RoomPlayerInfoDicCount.ToString() + " / 9";
                // The blinds are stored globally so code outside this panel can read them.
                GameInfoManager.RoomMinBlind = mRoomInfoResp.MinBlind;
                GameInfoManager.RoomBigBlind = mRoomInfoResp.BigBlind;


                mMatchName.text = mRoomInfoResp.MatchName;

                // Uses the same empty-string rule as the operating record panel, but calls
                // GetGameTime with false where that panel passes true.
                string _startTime = MatchConfig.GetGameTime(mRoomInfoResp.StartTime,StartAndEnd.Start,false);
                if ( _startTime != string.Empty )
                {
                    mStartTime.gameObject.SetActive(true);
                    mStartTime.text = _startTime;
                }
                else
                {
                    mStartTime.gameObject.SetActive(false);
                    mStartTime.text = string.Empty;
                }

                string _endTime = MatchConfig.GetGameTime(mRoomInfoResp.OverTime, StartAndEnd.End,false);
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
        /// <summary>
        /// 聪列表获得房间信息
        /// </summary>
        /// <param name="roomInfoResp"></param>
        private void DecideRoomInfo(RoomInfoResp roomInfoResp)
        {
            if (roomInfoResp == null)
            {
                return;
            }
            mRoomInfoResp = roomInfoResp;
        }
    }
}
