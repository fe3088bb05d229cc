using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The table's main panel: the local player's stack, hole cards and hand name, the board, the
    /// call amount and tips; on the player's turn the action bar with its countdown: fold, call or
    /// check (sent as bets, 106) and raise (the raise panel); and the menu buttons: hand history
    /// (118), rankings (127), match result (131), emoji and phrases, settings (120), top-up (115),
    /// cancel auto-play (125) and leaving the table (112).
    /// </summary>
    public class GameBasePanel : MonoBehaviour
    {
        public static GameBasePanel instance;

        [Header("玩家筹码")]
        [SerializeField] private Text mPlayerChipText;
        [Header("跟注筹码")]
        [SerializeField] private Text mCallChipText;
        [Header("牌型")]
        [SerializeField] private Text mHighCardText;
        [Header("提示")]
        [SerializeField] private Text mTipsText;
        [Header("倒计时")]
        [SerializeField] private Text mCountDownText;
        [Header("操作栏")]
        [SerializeField] private GameObject mActionBar;
        [SerializeField] private Button mFoldButton;
        [SerializeField] private Button mCallButton;
        [SerializeField] private Text mCallButtonText;
        [SerializeField] private Button mCheckButton;
        [SerializeField] private Button mRaiseButton;
        [Header("加注面板")]
        [SerializeField] private RaisePanel mRaisePanel;
        [Header("菜单按钮")]
        [SerializeField] private Button mOperatingRecordButton;
        [SerializeField] private Button mRankButton;
        [SerializeField] private Button mMatchSettlementButton;
        [SerializeField] private Button mSocialButton;
        [SerializeField] private Button mSetButton;
        [SerializeField] private Button mAddChipButton;
        [SerializeField] private Button mCancelEscrowButton;
        [SerializeField] private Button mExitButton;
        [Header("手牌")]
        [SerializeField] private List<UICard> mHandCardList = new List<UICard>();
        [Header("公共牌")]
        [SerializeField] private List<UICard> mPublicCardList = new List<UICard>();
        [Header("加注滑条")]
        [SerializeField] private Slider mBetSlider;

        private bool mOperation;
        private Coroutine mCountDown;
        private Coroutine mTips;
        private int mCallAmount;

        /// <summary>The local player's chair, or null when not seated.</summary>
        public Chair Chair => TexasDesk.instance != null ? TexasDesk.instance.GetUserChair(GameInfoManager.PlayerId) : null;

        public int PlayerChipText
        {
            set { mPlayerChipText.text = value.ToString(); }
        }

        public bool CancelEscrowButtonShow
        {
            set { mCancelEscrowButton.gameObject.SetActive(value); }
        }

        /// <summary>Set once the player acted this turn: the action bar goes away until the next turn.</summary>
        public bool Operation
        {
            get => mOperation;
            set
            {
                mOperation = value;
                if (value)
                {
                    HideActionBar();
                }
            }
        }

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mFoldButton.onClick.AddListener(() => SendBet(BotAction.Fold, 0));
            mCallButton.onClick.AddListener(() =>
            {
                PlayerCardPool pool = Chair != null ? Chair.PlayerCardPool : null;
                int amount = pool != null ? Mathf.Min(mCallAmount, pool.ChipNumber) : mCallAmount;
                SendBet(BotAction.Call, amount);
            });
            mCheckButton.onClick.AddListener(() => SendBet(BotAction.Check, 0));
            mRaiseButton.onClick.AddListener(() =>
            {
                if (mOperation || RaisePanel.Instance == null)
                {
                    return;
                }
                // Buttons reset first: showing the panel then disables raise when only all-in is left.
                RaisePanel.Instance.ResetButtons();
                RaisePanel.Instance.Show();
            });
            mOperatingRecordButton.onClick.AddListener(() =>
            {
                string handId = OperatingRecordConfig.GetOpenOperatingRecordHandid();
                if (handId == string.Empty)
                {
                    GameTips("No hand has been played yet.");
                    return;
                }
                MessageSendScript.RequestOperatingecord(handId);
            });
            mRankButton.onClick.AddListener(() => MessageSendScript.RequestRanking());
            mMatchSettlementButton.onClick.AddListener(() => MessageSendScript.RequestMatchSettlement());
            mSocialButton.onClick.AddListener(() => GameUIManage.ShowUIPanel(PanelName.SocialPanel));
            mSetButton.onClick.AddListener(() =>
            {
                if (!SetPanel.instance)
                {
                    GameUIManage.ShowUIPanel(PanelName.Set);
                }
                MessageSendScript.RequestSet(GetSetAction.Game);
            });
            mAddChipButton.onClick.AddListener(() => MessageSendScript.RequestAddChip());
            mCancelEscrowButton.onClick.AddListener(() =>
            {
                MessageSendScript.RequestCancelEscrow();
                CancelEscrowButtonShow = false;
            });
            mExitButton.onClick.AddListener(() =>
            {
                // A player who is not at the table yet (no seat answer) just goes back to the lobby.
                if (GameManager.GamePlayerInfo == null)
                {
                    GameManager.ExitRoom();
                    return;
                }
                if (MessageSendScript.RequestExitRoom())
                {
                    StartCoroutine(LeaveAfterAnswer());
                }
            });
        }

        /// <summary>
        /// The answer to the leave request (112) takes the player out of the room. A cause that leaves
        /// the player at the table (leaving during the deal only ends the player's part in the hand)
        /// is followed by leaving all the same after three seconds.
        /// </summary>
        private IEnumerator LeaveAfterAnswer()
        {
            yield return new WaitForSeconds(3f);
            if (GameManager.GamePlayerInfo != null && GameManager.mExitAction != ExitAction.Leave)
            {
                GameManager.ExitRoom();
            }
        }

        /// <summary>The table opened: nothing of a hand is shown yet.</summary>
        public void OpenGameBasePanel()
        {
            gameObject.SetActive(true);
            mPlayerChipText.text = GameInfoConfig.PlayerInfo != null ? GameInfoConfig.PlayerInfo.DragInChip.ToString() : "0";
            mTipsText.text = string.Empty;
            mCancelEscrowButton.gameObject.SetActive(false);
            Initialize();
        }

        /// <summary>Between hands: no cards, hand name, call amount, countdown or action bar.</summary>
        public void Initialize()
        {
            mOperation = false;
            HideActionBar();
            SetHighCard(string.Empty);
            SetCallChipText(0);
            for (int i = 0; i < mHandCardList.Count; i++)
            {
                mHandCardList[i].CardSprite = null;
            }
            for (int i = 0; i < mPublicCardList.Count; i++)
            {
                mPublicCardList[i].CardSprite = null;
            }
        }

        /// <summary>
        /// The local player's turn (or its end): the action bar with the countdown; call when there is
        /// something to call, check otherwise; raise when the stack covers more than the call.
        /// </summary>
        public void UICountDownAction(bool show, int seconds = 0)
        {
            if (mCountDown != null)
            {
                StopCoroutine(mCountDown);
                mCountDown = null;
            }
            if (!show)
            {
                HideActionBar();
                return;
            }
            mOperation = false;
            PlayerCardPool pool = Chair != null ? Chair.PlayerCardPool : null;
            int max = TexasDesk.instance != null ? TexasDesk.instance.GetCurrentMaxBetAmount() : 0;
            mCallAmount = pool != null ? Mathf.Max(0, max - pool.BotChip) : 0;
            int stack = pool != null ? pool.ChipNumber : 0;
            mActionBar.SetActive(true);
            mCallButton.gameObject.SetActive(mCallAmount > 0);
            mCallButtonText.text = "Call " + Mathf.Min(mCallAmount, stack);
            mCheckButton.gameObject.SetActive(mCallAmount == 0);
            mRaiseButton.gameObject.SetActive(stack > mCallAmount);
            mCallChipText.text = mCallAmount.ToString();
            mCountDownText.text = seconds.ToString();
            if (seconds > 0 && gameObject.activeInHierarchy)
            {
                mCountDown = StartCoroutine(CountDown(seconds));
            }
        }

        private IEnumerator CountDown(int seconds)
        {
            while (seconds > 0)
            {
                yield return new WaitForSeconds(1f);
                seconds--;
                mCountDownText.text = seconds.ToString();
            }
            mCountDown = null;
            HideActionBar();
        }

        private void HideActionBar()
        {
            if (mCountDown != null)
            {
                StopCoroutine(mCountDown);
                mCountDown = null;
            }
            mActionBar.SetActive(false);
            mCountDownText.text = string.Empty;
            if (RaisePanel.Instance != null)
            {
                RaisePanel.Instance.Hide();
            }
        }

        /// <summary>Sends one bet of the action bar (106), once per turn.</summary>
        private void SendBet(byte action, int amount)
        {
            if (mOperation)
            {
                return;
            }
            Operation = true;
            MessageSendScript.RequestBottomPour(action, amount);
        }

        /// <summary>The camera orbits only while the raise panel is closed.</summary>
        public bool CanRotateCamera()
        {
            return RaisePanel.Instance == null || !RaisePanel.Instance.gameObject.activeSelf;
        }

        /// <summary>A board card landed: its image on the panel shows it.</summary>
        public void UILightPublicCard(Card card)
        {
            if (card == null)
            {
                return;
            }
            UICard slot = mPublicCardList.Find(s => s.CardIndex == card.CardIndex);
            if (slot == null && card.CardIndex >= 0 && card.CardIndex < mPublicCardList.Count)
            {
                slot = mPublicCardList[card.CardIndex];
            }
            if (slot != null)
            {
                slot.CardSprite = card;
            }
        }

        /// <summary>One of the local player's hole cards landed: its image on the panel shows it.</summary>
        public void SetBestUICard(PlayerCardInfo playerCardInfo)
        {
            if (playerCardInfo == null || playerCardInfo.mUserId != GameInfoManager.PlayerId || playerCardInfo.mCard == null)
            {
                return;
            }
            if (playerCardInfo.mCard.CardNumber == 0)
            {
                return;
            }
            UICard slot = mHandCardList.Find(s => s.CardIndex == playerCardInfo.mCard.CardIndex);
            if (slot == null && playerCardInfo.mCard.CardIndex >= 0 && playerCardInfo.mCard.CardIndex < mHandCardList.Count)
            {
                slot = mHandCardList[playerCardInfo.mCard.CardIndex];
            }
            if (slot != null)
            {
                slot.CardSprite = playerCardInfo.mCard;
            }
        }

        /// <summary>The name of the local player's best hand.</summary>
        public void SetHighCard(string highCard)
        {
            mHighCardText.text = highCard;
        }

        public void SetCallChipText(int callChip)
        {
            mCallAmount = callChip;
            mCallChipText.text = callChip.ToString();
        }

        /// <summary>Shows a tip on the table for three seconds.</summary>
        public void GameTips(string tips)
        {
            if (mTips != null)
            {
                StopCoroutine(mTips);
            }
            mTipsText.text = tips;
            if (gameObject.activeInHierarchy)
            {
                mTips = StartCoroutine(ClearTips());
            }
        }

        private IEnumerator ClearTips()
        {
            yield return new WaitForSeconds(3f);
            mTipsText.text = string.Empty;
            mTips = null;
        }

        /// <summary>The quick-bet slider's steps.</summary>
        public void InitSliderValue(int value)
        {
            mBetSlider.minValue = 0;
            mBetSlider.maxValue = value;
            mBetSlider.wholeNumbers = true;
            mBetSlider.SetValueWithoutNotify(0);
        }
    }
}
