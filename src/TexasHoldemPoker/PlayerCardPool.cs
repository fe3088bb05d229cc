using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// A seat's things on the table: the seated player's info, the chip stack (CoinArea), the chips
    /// bet this round, the bet label, the turn countdown and the two hole-card slots. Bets waiting to be
    /// shown queue here (BottomPourRespQueue) one at a time.
    /// </summary>
    public class PlayerCardPool : MonoBehaviour
    {
        [SerializeField]
        private PlayerChipNumber mPlayerChipNumber;
        [SerializeField]
        private BotChipRect mBotChipRect;
        /// <summary>Where the player's chip stack stands; won chips fly here.</summary>
        [SerializeField]
        private Transform mCoinArea;
        /// <summary>Where the chips bet this round lie.</summary>
        [SerializeField]
        private Transform mBetChipArea;
        [SerializeField]
        private List<PokerLayout> mPokerLayoutList = new List<PokerLayout>();

        private PlayerInfo mPlayerInfo;
        private bool mIsFold;
        private bool mCoundDownAnimetionAction;
        private bool mBlindInjection;
        private int mChipNumber;
        private int mBotChip;
        private int mHowManyTimesbottomPour;
        private LookCardAction mLookCardAction = LookCardAction.None;
        private readonly Queue<BottomPourResp> mBottomPourRespQueue = new Queue<BottomPourResp>();
        /// <summary>Chip objects of the stack and of this round's bet.</summary>
        private readonly List<GameObject> mStackChips = new List<GameObject>();
        private readonly List<GameObject> mBetChips = new List<GameObject>();

        public PlayerInfo PlayerInfo => mPlayerInfo;
        public PlayerChipNumber PlayerChipNumber => mPlayerChipNumber;
        public BotChipRect BotChipRect => mBotChipRect;
        public Transform CoinArea => mCoinArea;
        /// <summary>The seated player's hidden chips pool (one per user id).</summary>
        public PlayerChipsPool PlayerChipsPool
        {
            get
            {
                if (mPlayerInfo == null || HideChipsPool.instance == null)
                {
                    return null;
                }
                return HideChipsPool.instance.GetPlayerChipsPool(mPlayerInfo.UserId);
            }
        }
        /// <summary>The seated player's avatar.</summary>
        public PlayerControl PlayerControl
        {
            get
            {
                if (mPlayerInfo == null || GameControl.instance == null)
                {
                    return null;
                }
                return GameControl.instance.GetPlayerControl(mPlayerInfo.UserId);
            }
        }
        public bool IsFold { get => mIsFold; set => mIsFold = value; }
        /// <summary>True while the turn countdown runs on this seat.</summary>
        public bool CoundDownAnimetionAction => mCoundDownAnimetionAction;
        /// <summary>True while this round's bet holds a posted blind.</summary>
        public bool BlindInjection { get => mBlindInjection; set => mBlindInjection = value; }
        /// <summary>The player's stack.</summary>
        public int ChipNumber { get => mChipNumber; set => mChipNumber = value; }
        public Queue<BottomPourResp> BottomPourRespQueue => mBottomPourRespQueue;
        /// <summary>Chips the player has put in during this betting round.</summary>
        public int BotChip { get => mBotChip; set => mBotChip = value; }
        /// <summary>How many bets the player made in this hand.</summary>
        public int HowManyTimesbottomPour { get => mHowManyTimesbottomPour; set => mHowManyTimesbottomPour = value; }
        public LookCardAction LookCardAction => mLookCardAction;

        /// <summary>Seat shown again: no bet, no countdown, no cards, nothing queued.</summary>
        public void InitChildInfo()
        {
            mIsFold = false;
            mBotChip = 0;
            mHowManyTimesbottomPour = 0;
            mBlindInjection = false;
            mLookCardAction = LookCardAction.None;
            mBottomPourRespQueue.Clear();
            mCoundDownAnimetionAction = false;
            if (mPlayerChipNumber != null)
            {
                mPlayerChipNumber.PlayerChipNumberText(0, false);
            }
            if (mBotChipRect != null)
            {
                mBotChipRect.Show(false, 0);
            }
        }

        /// <summary>The seat's player (null frees the seat, which is then hidden).</summary>
        public void UpdatePlayerInfo(PlayerInfo playerInfo)
        {
            mPlayerInfo = playerInfo;
            if (playerInfo == null)
            {
                ClearStack();
                DisconnectReconnectClearBetInfo();
                InitChildInfo();
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            mChipNumber = playerInfo.DragInChip;
            mBotChip = playerInfo.CurrentBotChipNumber;
            mIsFold = GameInfoConfig.GetBool(playerInfo.IsFold);
            if (mBotChip > 0)
            {
                mPlayerChipNumber.PlayerChipNumberText(mBotChip, true);
            }
        }

        /// <summary>The stack as ChipNumber: the player's info and, for the local player, the main panel.</summary>
        public void UpdatePlayerChip()
        {
            if (mPlayerInfo == null)
            {
                return;
            }
            mPlayerInfo.DragInChip = mChipNumber;
            if (mPlayerInfo.UserId == GameInfoManager.PlayerId && GameBasePanel.instance != null)
            {
                GameBasePanel.instance.PlayerChipText = mChipNumber;
            }
        }

        /// <summary>
        /// Builds the chip stack for dragInChip chips: one chip object per 50 chips (at least two, at
        /// most 180), in piles of 30 side by side. Chips come from and go back to the player's pool.
        /// </summary>
        public Task LoadingChips(int dragInChip)
        {
            PlayerChipsPool pool = PlayerChipsPool;
            int count = dragInChip <= 0 ? 0 : GameInfoConfig.GetStackchipCount(dragInChip);
            mStackChips.RemoveAll(c => c == null);
            while (mStackChips.Count > count)
            {
                GameObject chip = mStackChips[mStackChips.Count - 1];
                mStackChips.RemoveAt(mStackChips.Count - 1);
                if (pool != null)
                {
                    pool.PutChip(chip);
                }
                else
                {
                    Destroy(chip);
                }
            }
            while (mStackChips.Count < count)
            {
                GameObject chip = pool != null ? pool.TakeChip(mCoinArea) : NewChip(mCoinArea);
                mStackChips.Add(chip);
            }
            for (int i = 0; i < mStackChips.Count; i++)
            {
                int pile = i / ROOM_INFO.SRACK_CHIPS_QUANTITY_CHIPS;
                int height = i % ROOM_INFO.SRACK_CHIPS_QUANTITY_CHIPS;
                mStackChips[i].transform.SetParent(mCoinArea, false);
                mStackChips[i].transform.localPosition = new Vector3(pile * 0.05f, height * 0.005f, 0f);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Puts chips into this round's bet: one chip object per 50 chips (at least one), moved from the
        /// stack to the bet area.
        /// </summary>
        public void PlaceBetChips(int amount)
        {
            if (amount <= 0)
            {
                return;
            }
            int count = Mathf.Clamp(amount / ROOM_INFO.CHIP_PERFAB_EQUICALENT_CHIP_NUMBER, 1, ROOM_INFO.SRACK_CHIPS_QUANTITY_CHIPS);
            PlayerChipsPool pool = PlayerChipsPool;
            Transform target = mBetChipArea != null ? mBetChipArea : transform;
            for (int i = 0; i < count; i++)
            {
                GameObject chip = pool != null ? pool.TakeChip(target) : NewChip(target);
                chip.transform.position = mCoinArea.position;
                Vector3 end = target.position + new Vector3(0f, mBetChips.Count * 0.005f, 0f);
                chip.transform.DOMove(end, 0.3f).SetEase(Ease.Linear);
                mBetChips.Add(chip);
            }
        }

        /// <summary>Hands this round's bet chips over (to the pot) and forgets them.</summary>
        public List<GameObject> TakeBetChips()
        {
            mBetChips.RemoveAll(c => c == null);
            List<GameObject> chips = new List<GameObject>(mBetChips);
            mBetChips.Clear();
            return chips;
        }

        private GameObject NewChip(Transform parent)
        {
            GameObject prefab = GameObjectConfig.LoadChipObject(ChipType.Red);
            GameObject chip = prefab != null ? Instantiate(prefab, parent, false) : new GameObject("Chip");
            chip.name = "Chip";
            chip.transform.SetParent(parent, false);
            return chip;
        }

        /// <summary>A won chip reached this seat: it joins the player's hidden pool (the stack is rebuilt after).</summary>
        public void WinChip(GameObject chip)
        {
            PlayerChipsPool pool = PlayerChipsPool;
            if (pool != null)
            {
                pool.PutChip(chip);
            }
            else
            {
                Destroy(chip);
            }
            if (GameMusicSystem.instance != null)
            {
                GameMusicSystem.instance.PlayMusic(GameMusic.SoundEffect, GameMusicConfig.GetChipMusic());
            }
        }

        /// <summary>The hole-card slot for a layout.</summary>
        public PokerLayout GetPokerLayout(Layout layout)
        {
            for (int i = 0; i < mPokerLayoutList.Count; i++)
            {
                if (mPokerLayoutList[i] != null && mPokerLayoutList[i].Layout == layout)
                {
                    return mPokerLayoutList[i];
                }
            }
            int index = (int)layout;
            return index < mPokerLayoutList.Count ? mPokerLayoutList[index] : null;
        }

        /// <summary>The cards lying in this seat's slots.</summary>
        public List<CardPrefab> GetHandCards()
        {
            List<CardPrefab> cards = new List<CardPrefab>();
            for (int i = 0; i < mPokerLayoutList.Count; i++)
            {
                if (mPokerLayoutList[i] == null)
                {
                    continue;
                }
                CardPrefab card = mPokerLayoutList[i].CardPrefab;
                if (card != null)
                {
                    cards.Add(card);
                }
            }
            return cards;
        }

        /// <summary>
        /// A hole card landed: once both are there, the local player looks at them (turned face up for
        /// this client only; the other seats' cards stay face down).
        /// </summary>
        public void LookCard()
        {
            if (mPlayerInfo == null || mIsFold)
            {
                return;
            }
            if (mPlayerInfo.UserId != GameInfoManager.PlayerId)
            {
                return;
            }
            mLookCardAction = LookCardAction.Look;
            UpdateLookCardAction();
        }

        public void SetLookCardAction(LookCardAction lookCardAction, int actionNum)
        {
            Debugger.Log("看牌状态 " + lookCardAction + " (" + actionNum + ")");
            mLookCardAction = lookCardAction;
            if (lookCardAction == LookCardAction.Over && mPlayerInfo != null && GameBasePanel.instance != null && mPlayerInfo.UserId == GameInfoManager.PlayerId)
            {
                GameBasePanel.instance.Initialize();
            }
        }

        /// <summary>While the local player looks at the cards, each card in the slots is turned face up.</summary>
        public void UpdateLookCardAction()
        {
            if (mLookCardAction != LookCardAction.Look || mIsFold)
            {
                return;
            }
            List<CardPrefab> cards = GetHandCards();
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i].Card == null || cards[i].Card.CardNumber == 0)
                {
                    continue;
                }
                if (cards[i].transform.eulerAngles.z > 90f)
                {
                    continue;
                }
                cards[i].DrawCard = cards[i].transform.parent;
            }
        }

        /// <summary>Shows (with the seconds) or hides the turn countdown on the seat.</summary>
        public void DesktopCalculatorShows(bool show, int seconds = 0)
        {
            mCoundDownAnimetionAction = show && seconds > 0;
            if (mBotChipRect != null)
            {
                mBotChipRect.Show(show, seconds);
            }
        }

        /// <summary>Clears the seat's bet of this hand: bet chips, the bet label, the cards in the slots.</summary>
        public void DisconnectReconnectClearBetInfo()
        {
            PlayerChipsPool pool = PlayerChipsPool;
            foreach (GameObject chip in TakeBetChips())
            {
                if (pool != null)
                {
                    pool.PutChip(chip);
                }
                else
                {
                    Destroy(chip);
                }
            }
            mBotChip = 0;
            mBlindInjection = false;
            mBottomPourRespQueue.Clear();
            if (mPlayerChipNumber != null)
            {
                mPlayerChipNumber.PlayerChipNumberText(0, false);
            }
            for (int i = 0; i < mPokerLayoutList.Count; i++)
            {
                if (mPokerLayoutList[i] != null)
                {
                    mPokerLayoutList[i].InitPokerLayout();
                }
            }
            mLookCardAction = LookCardAction.None;
            DesktopCalculatorShows(false);
        }

        /// <summary>Hides the seat's "ALL IN" label.</summary>
        public void InitPlayerAllIn()
        {
            if (mPlayerChipNumber != null)
            {
                mPlayerChipNumber.PlayerChipNumberText(mBotChip, false);
            }
        }

        private void ClearStack()
        {
            foreach (GameObject chip in mStackChips)
            {
                if (chip != null)
                {
                    Destroy(chip);
                }
            }
            mStackChips.Clear();
        }
    }
}
