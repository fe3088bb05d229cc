using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using Google.Protobuf.Collections;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The poker table: its nine chairs and the croupier. It follows a hand as the server runs it:
    /// the players of the hand, blinds and the deal (102), whose turn it is (122), each bet (106) and
    /// the step after it (next player, next board cards, showdown), the showdown and the payout (109),
    /// and players leaving. The rules are the server's; the desk shows them and answers with the
    /// requests the server waits for (103/111 acknowledgements, 108, 109, 113).
    /// </summary>
    public class TexasDesk : MonoBehaviour
    {
        public static TexasDesk instance;

        [Header("椅子")]
        [SerializeField] private List<Chair> mChairList = new List<Chair>();
        [Header("荷官")]
        [SerializeField] private CroupierControl mCroupierControl;
        [Header("观战位置")]
        [SerializeField] private Transform mSpectatorPoint;

        private string mCurrentPlayerID = string.Empty;
        private GameOverAction mGameOverAction = GameOverAction.No;
        private GameCrashed mGameCrashed = GameCrashed.NormalTermination;
        private GameHaveShowdown mGameHaveShowdown = GameHaveShowdown.Gameing;
        private MatchOver mMatchOver = MatchOver.Playing;
        private bool mEndGameEarly;
        private bool mStartCheckPlayersCards;
        private bool mIsCollectChips;
        private AtPresentBotAction mAtPresentBotAction = AtPresentBotAction.None;
        private readonly List<PlayerInfo> mGamePlayerInfoList = new List<PlayerInfo>();
        private readonly LastBot mLastBot = new LastBot { mPlayerID = string.Empty };
        /// <summary>Size of the last full raise in this stage (the next raise must be at least this).</summary>
        private int mLastRaise;
        /// <summary>The step each player's last bet leads to, waiting for the bet to be shown.</summary>
        private readonly Dictionary<string, NextStopAction> mNextStops = new Dictionary<string, NextStopAction>();
        /// <summary>The hand whose showdown was already asked for.</summary>
        private string mSettleRequestedHand = string.Empty;
        /// <summary>The settlement of the current hand's showdown (109), as UpdatePlayerCards got it.</summary>
        private readonly List<SettleUesr> mSettleUesrs = new List<SettleUesr>();
        private int mAnimating;

        #region Properties

        public List<Chair> ChairList => mChairList;
        public CroupierControl CroupierControl => mCroupierControl;
        public string CurrentPlayerID => mCurrentPlayerID;
        public GameOverAction GameOverAction { get => mGameOverAction; set => mGameOverAction = value; }
        public GameCrashed GameCrashed { get => mGameCrashed; set => mGameCrashed = value; }
        public GameHaveShowdown GameHaveShowdown { get => mGameHaveShowdown; set => mGameHaveShowdown = value; }
        public MatchOver MatchOver { get => mMatchOver; set => mMatchOver = value; }
        /// <summary>True when the hand ends before the river because players left.</summary>
        public bool EndGameEarly { get => mEndGameEarly; set => mEndGameEarly = value; }
        /// <summary>True while the showdown's cards are being turned over.</summary>
        public bool StartCheckPlayersCards { get => mStartCheckPlayersCards; set => mStartCheckPlayersCards = value; }
        /// <summary>True while a round's chips are being collected.</summary>
        public bool IsCollectChips { get => mIsCollectChips; set => mIsCollectChips = value; }
        public AtPresentBotAction AtPresentBotAction
        {
            get => mAtPresentBotAction;
            set
            {
                if (value != mAtPresentBotAction)
                {
                    mLastRaise = 0;
                }
                mAtPresentBotAction = value;
            }
        }
        /// <summary>The players dealt into the current hand.</summary>
        public List<PlayerInfo> GamePlayerInfoList => mGamePlayerInfoList;
        public LastBot LastBot => mLastBot;
        public Vector3 SpectatorPosition => mSpectatorPoint != null ? mSpectatorPoint.position : transform.position + new Vector3(0f, 0f, -5f);

        #endregion

        private void Awake()
        {
            instance = this;
            if (mChairList.Count == 0)
            {
                mChairList.AddRange(GetComponentsInChildren<Chair>(true));
            }
            if (mCroupierControl == null)
            {
                mCroupierControl = GetComponentInChildren<CroupierControl>(true);
            }
        }

        private void Start()
        {
            if (CameraControl.instance != null)
            {
                CameraControl.instance.Target = transform;
            }
        }

        #region Lookups

        public Chair GetChairBySeat(int seat)
        {
            for (int i = 0; i < mChairList.Count; i++)
            {
                if ((int)mChairList[i].WayPointType == seat)
                {
                    return mChairList[i];
                }
            }
            return null;
        }

        /// <summary>The chair the user sits on, or null.</summary>
        public Chair GetUserChair(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }
            for (int i = 0; i < mChairList.Count; i++)
            {
                PlayerInfo info = mChairList[i].PlayerCardPool.PlayerInfo;
                if (info != null && info.UserId == userId)
                {
                    return mChairList[i];
                }
            }
            return null;
        }

        /// <summary>The user's chair's rotation (the way the seat faces); 0 without a chair.</summary>
        public float GetRotation(string userId)
        {
            Chair chair = GetUserChair(userId);
            return chair != null ? chair.Rotation : 0f;
        }

        public void DestroyGameObject(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            go.transform.DOKillSafe();
            Destroy(go);
        }

        /// <summary>Whether the user was dealt into the current hand.</summary>
        public bool GetPlayerParticipateInThisGame(string userId)
        {
            return mGamePlayerInfoList.Find(s => s.UserId == userId) != null;
        }

        public void ClearCurrentPlayerID()
        {
            mCurrentPlayerID = string.Empty;
        }

        /// <summary>The next player after this one (in seat order) who is in the hand and has not folded.</summary>
        public string NestBotPlayer(string userId)
        {
            Chair chair = GetUserChair(userId);
            if (chair == null)
            {
                return string.Empty;
            }
            List<Chair> order = new List<Chair>(mChairList);
            order.Sort((a, b) => ((int)a.WayPointType).CompareTo((int)b.WayPointType));
            int start = order.IndexOf(chair);
            for (int step = 1; step < order.Count; step++)
            {
                Chair next = order[(start + step) % order.Count];
                if (next.IsActivePlayer())
                {
                    return next.PlayerCardPool.PlayerInfo.UserId;
                }
            }
            return string.Empty;
        }

        /// <summary>The smallest total a raise must reach in this stage: the highest bet plus the last raise (at least the big blind).</summary>
        public int GetMinBotNumber()
        {
            int raise = Mathf.Max(mLastRaise, GameInfoManager.RoomBigBlind);
            return mLastBot.mCurrentMaxBetAmount + raise;
        }

        /// <summary>The highest bet of this stage.</summary>
        public int GetCurrentMaxBetAmount()
        {
            return mLastBot.mCurrentMaxBetAmount;
        }

        #endregion

        #region Seats

        /// <summary>The player takes the chair of its seat number (spectators take none).</summary>
        public void DecidePlayerSeat(PlayerInfo playerInfo)
        {
            if (playerInfo == null || GameInfoConfig.GetBool(playerInfo.WatchCardGame))
            {
                return;
            }
            Chair chair = GetChairBySeat(playerInfo.PlayerChair);
            if (chair == null)
            {
                return;
            }
            PlayerInfo current = chair.PlayerCardPool.PlayerInfo;
            if (current != null && current.UserId != playerInfo.UserId)
            {
                // A chair holds one player; the one there before has left it.
                chair.PlayerCardPool.UpdatePlayerInfo(null);
            }
            chair.PlayerCardPool.UpdatePlayerInfo(playerInfo);
            chair.DecidePos();
        }

        /// <summary>Frees every chair (the local player left the table).</summary>
        public void ClearAllChairs()
        {
            for (int i = 0; i < mChairList.Count; i++)
            {
                mChairList[i].PlayerCardPool.UpdatePlayerInfo(null);
            }
            mGamePlayerInfoList.Clear();
            mNextStops.Clear();
            mCurrentPlayerID = string.Empty;
        }

        /// <summary>
        /// The table as the local player's join answer shows it: the hand in progress (its id, stage and
        /// board) and each seated player's bet this round.
        /// </summary>
        public void TakeOverTable(JoinGameResp joinGameResp)
        {
            mGameCrashed = GameCrashed.NormalTermination;
            if (string.IsNullOrEmpty(joinGameResp.HandId) || !GameInfoConfig.GetBool(joinGameResp.IsStartGame))
            {
                return;
            }
            mGamePlayerInfoList.Clear();
            foreach (PlayerInfo info in joinGameResp.PlayerInfo.Values)
            {
                if (info.RoleAssignment != 0)
                {
                    mGamePlayerInfoList.Add(info);
                }
            }
            AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(joinGameResp.AtPresentBotAction);
            TexasDeskInfoManager.SetGamblingPartyID(joinGameResp.HandId);
            GameControl.instance.HandId = joinGameResp.HandId;
            mCroupierControl.PublicCard = joinGameResp.PublicCard;
            int max = 0;
            foreach (PlayerInfo info in joinGameResp.PlayerInfo.Values)
            {
                max = Mathf.Max(max, info.CurrentBotChipNumber);
            }
            mLastBot.mCurrentMaxBetAmount = max;
        }

        /// <summary>
        /// The hole cards of the hand in progress, laid in the seats' slots without dealing: the local
        /// player's faces as the table sends them, the others face down.
        /// </summary>
        public void ShowTableCards(JoinGameResp joinGameResp)
        {
            if (string.IsNullOrEmpty(joinGameResp.HandId) || !GameInfoConfig.GetBool(joinGameResp.IsStartGame))
            {
                return;
            }
            foreach (PlayerInfo info in joinGameResp.PlayerInfo.Values)
            {
                if (info.RoleAssignment == 0 || GameInfoConfig.GetBool(info.IsFold))
                {
                    continue;
                }
                Chair chair = GetUserChair(info.UserId);
                if (chair == null)
                {
                    continue;
                }
                for (int c = 0; c < 2; c++)
                {
                    PokerLayout layout = chair.PlayerCardPool.GetPokerLayout((Layout)c);
                    if (layout == null || layout.CardPrefab != null)
                    {
                        continue;
                    }
                    Card card = null;
                    foreach (Card own in info.Card)
                    {
                        if (own.CardIndex == c)
                        {
                            card = own;
                        }
                    }
                    if (card == null)
                    {
                        card = new Card { CardIndex = c };
                    }
                    CardPrefab cardPrefab = PlayingCardsPool.instance.TakeCard(card, layout.transform);
                    PlayerCardInfo cardInfo = new PlayerCardInfo { mUserId = info.UserId, mCard = card, mShow = true };
                    cardPrefab.PlayerCardInfo(cardInfo);
                    cardPrefab.transform.localPosition = Vector3.zero;
                    if (GameBasePanel.instance != null)
                    {
                        GameBasePanel.instance.SetBestUICard(cardInfo);
                    }
                }
                chair.PlayerCardPool.LookCard();
            }
        }

        #endregion

        #region Hand

        /// <summary>The server asks (254/108) for the stage's board cards: the round's chips are collected first.</summary>
        public void Init254_108(AtPresentBotAction atPresentBotAction)
        {
            if (!TexasDeskInfoManager.GetGameCollectChips(mAtPresentBotAction))
            {
                mCroupierControl.CollectRoundChips();
                TexasDeskInfoManager.UpdateGameCollectChips(mAtPresentBotAction, true);
            }
            AtPresentBotAction = atPresentBotAction;
        }

        /// <summary>The hand is over on the server's word (254/113): this client reports it (113).</summary>
        public void GameOver()
        {
            if (mGameOverAction == GameOverAction.Yes)
            {
                return;
            }
            mGameOverAction = GameOverAction.Yes;
            MessageSendScript.RequestCurrentGameOver(GameControl.instance.HandId);
        }

        /// <summary>No turn runs any more: every countdown stops and the action buttons go away.</summary>
        public void NoStartNextGame()
        {
            mCurrentPlayerID = string.Empty;
            for (int i = 0; i < mChairList.Count; i++)
            {
                mChairList[i].PlayerCardPool.DesktopCalculatorShows(false);
            }
            if (GameBasePanel.instance != null)
            {
                GameBasePanel.instance.UICountDownAction(false);
            }
        }

        /// <summary>Clears the table for a new hand: cards, bets, the pot and the hand's betting state.</summary>
        public void ClearDesktop()
        {
            for (int i = 0; i < mChairList.Count; i++)
            {
                mChairList[i].ClearDesktop();
                mChairList[i].PlayerCardPool.IsFold = false;
                mChairList[i].PlayerCardPool.HowManyTimesbottomPour = 0;
                mChairList[i].PlayerCardPool.InitPlayerAllIn();
            }
            mCroupierControl.ResetCroupier();
            mLastBot.mPlayerID = string.Empty;
            mLastBot.mBotAction = BotAction.StartBot;
            mLastBot.mCurrentMaxBetAmount = 0;
            mLastRaise = 0;
            mNextStops.Clear();
            mCurrentPlayerID = string.Empty;
            mGameOverAction = GameOverAction.No;
            mGameHaveShowdown = GameHaveShowdown.Gameing;
            mIsCollectChips = false;
        }

        /// <summary>The players dealt into the new hand take their chairs with their stacks.</summary>
        public void InitAddGameHand(List<PlayerInfo> playerInfos)
        {
            mGamePlayerInfoList.Clear();
            mGamePlayerInfoList.AddRange(playerInfos);
            for (int i = 0; i < playerInfos.Count; i++)
            {
                Chair chair = GetUserChair(playerInfos[i].UserId);
                if (chair == null)
                {
                    DecidePlayerSeat(playerInfos[i]);
                    chair = GetUserChair(playerInfos[i].UserId);
                }
                if (chair == null)
                {
                    continue;
                }
                PlayerCardPool pool = chair.PlayerCardPool;
                pool.UpdatePlayerInfo(playerInfos[i]);
                pool.IsFold = false;
                pool.BotChip = 0;
                pool.HowManyTimesbottomPour = 0;
                pool.UpdatePlayerChip();
            }
        }

        /// <summary>
        /// The hand starts: the blinds are posted (bet chips, labels, stacks) and the hole cards dealt.
        /// </summary>
        public void StartHandGame(GamblingPartyIDResp gamblingPartyIDResp)
        {
            AtPresentBotAction = AtPresentBotAction.PreFlop;
            mGameHaveShowdown = GameHaveShowdown.Gameing;
            int max = 0;
            for (int i = 0; i < gamblingPartyIDResp.BlindBottomPour.Count; i++)
            {
                BlindBottomPour blind = gamblingPartyIDResp.BlindBottomPour[i];
                Chair chair = GetUserChair(blind.UserId);
                if (chair == null)
                {
                    continue;
                }
                PlayerCardPool pool = chair.PlayerCardPool;
                pool.BlindInjection = true;
                pool.BotChip = blind.CumulativeBetAmount;
                pool.ChipNumber = blind.ChipNumber;
                pool.UpdatePlayerChip();
                pool.PlaceBetChips(blind.BottomPourNumber);
                pool.PlayerChipNumber.PlayerChipNumberText(pool.BotChip, true);
                pool.LoadingChips(blind.ChipNumber);
                max = Mathf.Max(max, blind.CumulativeBetAmount);
            }
            mLastBot.mCurrentMaxBetAmount = max;
            mLastRaise = GameInfoManager.RoomBigBlind;
            if (GameBasePanel.instance != null && GameBasePanel.instance.Chair != null)
            {
                GameBasePanel.instance.SetCallChipText(Mathf.Max(0, max - GameBasePanel.instance.Chair.PlayerCardPool.BotChip));
            }
            mCroupierControl.DealPlayerCards(gamblingPartyIDResp.PlayerCard);
        }

        #endregion

        #region Betting

        /// <summary>
        /// Records the step a player's bet leads to. It is taken when that bet has been shown; with no
        /// bet of this player waiting to be shown, it is taken now.
        /// </summary>
        public void SetPlayerBotNextStop(string userId, NextStopAction nextStopAction)
        {
            Chair chair = GetUserChair(userId);
            if (chair != null && chair.PlayerCardPool.BottomPourRespQueue.Count > 0)
            {
                mNextStops[userId] = nextStopAction;
                return;
            }
            ApplyNextStop(nextStopAction);
        }

        /// <summary>
        /// After a bet: 0 waits for the next turn (122); 1 collects the round's chips and asks for the
        /// next board cards (108); 2 collects them and asks for the showdown (109), once per hand.
        /// </summary>
        private void ApplyNextStop(NextStopAction nextStopAction)
        {
            switch (nextStopAction)
            {
                case NextStopAction.DealNextCard:
                    mCroupierControl.NextAtPresentBotAction(NextStopAction.DealNextCard);
                    break;
                case NextStopAction.RequestSettle:
                    string handId = GameControl.instance != null ? GameControl.instance.HandId : string.Empty;
                    if (string.IsNullOrEmpty(handId) || mSettleRequestedHand == handId)
                    {
                        return;
                    }
                    mSettleRequestedHand = handId;
                    mCroupierControl.CollectRoundChips();
                    TexasDeskInfoManager.UpdateGameCollectChips(mAtPresentBotAction, true);
                    mGameHaveShowdown = GameHaveShowdown.HaveShowdown;
                    TexasDeskInfoManager.SetHaveShowdownAction(handId, HaveShowdownAction.Request);
                    NoStartNextGame();
                    if (GetPlayerParticipateInThisGame(GameInfoManager.PlayerId))
                    {
                        MessageSendScript.RequestHaveShowdown();
                    }
                    break;
            }
        }

        /// <summary>Whose turn it is (122): the seats show the countdown, the local player gets the buttons.</summary>
        public void CurrentPlayerBetting(NextBotPlayerResp nextBotPlayerResp)
        {
            if (nextBotPlayerResp == null)
            {
                return;
            }
            mCurrentPlayerID = nextBotPlayerResp.CurrentPlayer;
            for (int i = 0; i < mChairList.Count; i++)
            {
                mChairList[i].PlayerCurrentPlayerBetting(nextBotPlayerResp);
            }
        }

        /// <summary>
        /// Shows a bet (106): the chips go from the stack into the bet, the label and stack change, a
        /// fold sends the cards to the pile; then the bet leaves the seat's queue and its step is taken.
        /// </summary>
        public async Task GetPlayerBotInfo(BottomPourResp bottomPourResp, PlayerCardPool playerCardPool)
        {
            mAnimating++;
            try
            {
                int previousMax = mLastBot.mCurrentMaxBetAmount;
                playerCardPool.ChipNumber = bottomPourResp.ChipNumber;
                playerCardPool.BotChip = bottomPourResp.CumulativeBetAmount;
                playerCardPool.HowManyTimesbottomPour = bottomPourResp.HowManyTimesbottomPour;
                playerCardPool.BlindInjection = false;
                playerCardPool.UpdatePlayerChip();

                PlayerAction sound = PlayerAction.Check;
                switch (bottomPourResp.SelectType)
                {
                    case BotAction.Fold:
                        sound = PlayerAction.Fold;
                        FoldCards(playerCardPool);
                        break;
                    case BotAction.Call:
                        sound = PlayerAction.Call;
                        break;
                    case BotAction.Raise:
                        sound = PlayerAction.Raise;
                        break;
                }
                if (bottomPourResp.BottomPourNumber > 0)
                {
                    playerCardPool.PlaceBetChips(bottomPourResp.BottomPourNumber);
                }
                await playerCardPool.LoadingChips(bottomPourResp.ChipNumber);

                if (GameInfoConfig.GetBool(bottomPourResp.IsAllIn))
                {
                    sound = PlayerAction.AllIn;
                    playerCardPool.PlayerChipNumber.PlayerAllIn(true);
                }
                else if (bottomPourResp.SelectType != BotAction.Fold)
                {
                    playerCardPool.PlayerChipNumber.PlayerChipNumberText(playerCardPool.BotChip, playerCardPool.BotChip > 0);
                }

                mLastBot.mPlayerID = bottomPourResp.UserId;
                mLastBot.mBotAction = (byte)bottomPourResp.SelectType;
                if (bottomPourResp.CumulativeBetAmount > previousMax)
                {
                    mLastRaise = Mathf.Max(mLastRaise, bottomPourResp.CumulativeBetAmount - previousMax);
                    mLastBot.mCurrentMaxBetAmount = bottomPourResp.CumulativeBetAmount;
                }

                if (bottomPourResp.UserId == GameInfoManager.PlayerId && GameBasePanel.instance != null)
                {
                    GameBasePanel.instance.Operation = true;
                }
                if (GameMusicSystem.instance != null && playerCardPool.PlayerControl != null)
                {
                    GameMusicSystem.instance.PlayMusic(GameMusic.SoundEffect, GameMusicConfig.GetGamePlayerMusic(sound, OutfitGender.masculine));
                }
                if (GameBasePanel.instance != null && GameBasePanel.instance.Chair != null)
                {
                    GameBasePanel.instance.SetCallChipText(Mathf.Max(0, mLastBot.mCurrentMaxBetAmount - GameBasePanel.instance.Chair.PlayerCardPool.BotChip));
                }

                await Task.Delay(300);
            }
            finally
            {
                mAnimating--;
                if (playerCardPool.BottomPourRespQueue.Count > 0)
                {
                    playerCardPool.BottomPourRespQueue.Dequeue();
                }
            }

            NextStopAction next;
            if (mNextStops.TryGetValue(bottomPourResp.UserId, out next))
            {
                mNextStops.Remove(bottomPourResp.UserId);
                ApplyNextStop(next);
            }
        }

        /// <summary>A folded player's cards fly to the fold pile.</summary>
        private void FoldCards(PlayerCardPool playerCardPool)
        {
            playerCardPool.IsFold = true;
            playerCardPool.PlayerChipNumber.PlayerChipNumberText(playerCardPool.BotChip, false);
            foreach (CardPrefab card in playerCardPool.GetHandCards())
            {
                card.StartCoroutine(card.SetFlodTransform(mCroupierControl.FoldCardPosition));
            }
            if (playerCardPool.PlayerInfo != null && playerCardPool.PlayerInfo.UserId == GameInfoManager.PlayerId && GameBasePanel.instance != null)
            {
                GameBasePanel.instance.SetHighCard(string.Empty);
            }
        }

        #endregion

        #region Showdown

        /// <summary>
        /// Turns over the showdown cards: each settled player whose cards are sent shows them face up in
        /// the seat's slots.
        /// </summary>
        public async Task UpdatePlayerCards(RepeatedField<SettleUesr> settleUesrs, int actionNum)
        {
            mAnimating++;
            mStartCheckPlayersCards = true;
            mSettleUesrs.Clear();
            mSettleUesrs.AddRange(settleUesrs);
            try
            {
                for (int i = 0; i < settleUesrs.Count; i++)
                {
                    SettleUesr settle = settleUesrs[i];
                    Chair chair = GetUserChair(settle.UserId);
                    if (chair == null || settle.PlayerCard == null)
                    {
                        continue;
                    }
                    for (int c = 0; c < settle.PlayerCard.Card.Count; c++)
                    {
                        Card card = settle.PlayerCard.Card[c];
                        PokerLayout layout = chair.PlayerCardPool.GetPokerLayout((Layout)card.CardIndex);
                        if (layout == null)
                        {
                            continue;
                        }
                        CardPrefab lying = layout.CardPrefab;
                        if (lying != null && lying.Card != null && lying.Card.CardNumber == card.CardNumber && lying.Card.Type == card.Type)
                        {
                            lying.DrawCard = layout.transform;
                            continue;
                        }
                        if (lying != null)
                        {
                            PlayingCardsPool.instance.PutCard(lying.gameObject);
                        }
                        CardPrefab shown = PlayingCardsPool.instance.TakeCard(card, layout.transform);
                        shown.PlayerCardInfo(new PlayerCardInfo { mUserId = settle.UserId, mCard = card, mShow = true });
                        shown.DrawCard = layout.transform;
                    }
                    if (settle.UserId == GameInfoManager.PlayerId && GameBasePanel.instance != null)
                    {
                        foreach (string name in settle.HighCardMap.Keys)
                        {
                            GameBasePanel.instance.SetHighCard(name == "no" ? string.Empty : name);
                            break;
                        }
                    }
                }
                Debugger.Log("摊牌亮牌 (" + actionNum + ")");
                await Task.Delay(500);
            }
            finally
            {
                mStartCheckPlayersCards = false;
                mAnimating--;
            }
        }

        /// <summary>
        /// Settles the hand: the result panel (with the cards when they are shown), the pot flies to the
        /// winners, every settled seat gets its new stack and its win or loss; after the display time the
        /// hand's end is reported (113).
        /// </summary>
        public async Task StartAccont(bool whetherShowCards)
        {
            mAnimating++;
            string handId = GameControl.instance.HandId;
            try
            {
                List<SettleUesr> result = new List<SettleUesr>(mSettleUesrs);
                mCroupierControl.CollectRoundChips();
                List<Chair> winners = new List<Chair>();
                foreach (SettleUesr settle in result)
                {
                    Chair chair = GetUserChair(settle.UserId);
                    if (chair != null && settle.UpdateChip > 0)
                    {
                        winners.Add(chair);
                    }
                }
                GameUIManage.ShowUIPanel(PanelName.HaveShowdownPanel);
                if (HaveShowdownPanel.instance != null)
                {
                    HaveShowdownPanel.instance.SetHaveShowdown(result, whetherShowCards);
                }
                await Task.Delay(300);
                mCroupierControl.PayPot(winners);
                await Task.Delay(500);
                foreach (SettleUesr settle in result)
                {
                    Chair chair = GetUserChair(settle.UserId);
                    if (chair != null && GameControl.instance.GetPlayerControl(settle.UserId) != null)
                    {
                        await chair.HaveShowdownPlayerInfo(settle);
                    }
                }
                TexasDeskInfoManager.SetHaveShowdownAction(handId, HaveShowdownAction.Finish);
                int display = Mathf.Clamp(mCroupierControl.RemainingTimeOnDisplayBoard, 1, 10);
                await Task.Delay(display * 1000);
            }
            finally
            {
                mAnimating--;
            }
            if (handId == GameControl.instance.HandId && GetPlayerParticipateInThisGame(GameInfoManager.PlayerId))
            {
                GameOver();
            }
        }

        #endregion

        #region Leaving

        /// <summary>
        /// A player left of their own will (112): the local player leaves the room; another player's
        /// chair is freed and the avatar walks away.
        /// </summary>
        public void SetVoluntaryWithdrawal(ExitUserResp exitUserResp, PanelName panelName, string handId)
        {
            if (exitUserResp.UserId == GameInfoManager.PlayerId)
            {
                GameUIManage.DisPanel(panelName);
                GameManager.ExitRoom();
                return;
            }
            Chair chair = GetUserChair(exitUserResp.UserId);
            if (chair != null)
            {
                LeaveTexasDeskChair(chair);
            }
            else
            {
                LeaveTexasDaskString(exitUserResp.UserId);
            }
        }

        /// <summary>The chair's player leaves: the cards go to the fold pile, the bet stays in the pot, the avatar walks away.</summary>
        public async Task LeaveTexasDeskChair(Chair chair)
        {
            PlayerCardPool pool = chair.PlayerCardPool;
            if (pool.PlayerInfo == null)
            {
                return;
            }
            string userId = pool.PlayerInfo.UserId;
            foreach (CardPrefab card in pool.GetHandCards())
            {
                card.LeavePlayerFoldCard();
            }
            pool.IsFold = true;
            pool.DesktopCalculatorShows(false);
            if (mCurrentPlayerID == userId)
            {
                mCurrentPlayerID = string.Empty;
            }
            PlayerControl control = pool.PlayerControl;
            if (control != null)
            {
                if (!GameControl.instance.LeavePlayerDic.ContainsKey(control))
                {
                    GameControl.instance.LeavePlayerDic.Add(control, userId);
                }
                control.LeaveGame();
            }
            else
            {
                pool.UpdatePlayerInfo(null);
            }
            await Task.Yield();
        }

        /// <summary>A player without a chair (a spectator, or one not seated yet) leaves the room.</summary>
        public void LeaveTexasDaskString(string userId)
        {
            GameManager.GamePlayerDis.Remove(userId);
            GameManager.TakenSeatList.RemoveAll(s => s.UserId == userId);
            GameInfoConfig.RoomPlayerInfoDic.Remove(userId);
            PlayerControl control = GameControl.instance != null ? GameControl.instance.GetPlayerControl(userId) : null;
            if (control != null)
            {
                if (!GameControl.instance.LeavePlayerDic.ContainsKey(control))
                {
                    GameControl.instance.LeavePlayerDic.Add(control, userId);
                }
                control.LeaveGame();
            }
        }

        /// <summary>After a hand was called off (130): nothing of it is left on the desk.</summary>
        public async Task ResetTexasInformationAsync()
        {
            StopAnimatorPlay();
            mGamePlayerInfoList.Clear();
            mNextStops.Clear();
            mCurrentPlayerID = string.Empty;
            mAtPresentBotAction = AtPresentBotAction.None;
            mGameHaveShowdown = GameHaveShowdown.Gameing;
            mLastBot.mCurrentMaxBetAmount = 0;
            mLastRaise = 0;
            TexasDeskInfoManager.ClearGamblingPartyIDResp();
            if (GameBasePanel.instance != null)
            {
                GameBasePanel.instance.Initialize();
            }
            await Task.Yield();
        }

        #endregion

        #region Animation

        /// <summary>True while the desk or the croupier is moving cards or chips.</summary>
        public bool IsGamePlayAnimator()
        {
            return mAnimating > 0 || (mCroupierControl != null && mCroupierControl.IsAnimating);
        }

        /// <summary>Stops every table animation (the link was lost).</summary>
        public void StopAnimatorPlay()
        {
            DOTween.KillAll();
            if (mCroupierControl != null)
            {
                mCroupierControl.StopDealing();
            }
            mAnimating = 0;
        }

        #endregion
    }
}
