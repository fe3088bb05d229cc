using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Google.Protobuf.Collections;
using TexasHoldemPoker;
using UnityEngine;

/// <summary>
/// The croupier's part of the desk: deals the hole cards and the board cards from the deck point,
/// keeps the fold pile, collects each round's bet chips into the pot and pays the pot out to the
/// winners.
/// </summary>
public class CroupierControl : MonoBehaviour
{
    [Header("发牌位置")]
    [SerializeField] private Transform mDealPosition;
    [Header("弃牌位置")]
    [SerializeField] private Transform mFoldCardPosition;
    [Header("底池位置")]
    [SerializeField] private Transform mPotArea;
    [Header("公共牌位置")]
    [SerializeField] private List<PublicCardPos> mPublicCardPosList = new List<PublicCardPos>();

    private DealPlayerCard mDealPlayerCard = DealPlayerCard.GameDealOver;
    private DealPublicCard mDealPublicCard = DealPublicCard.GameNotStarted;
    private int mRemainingTimeOnDisplayBoard;
    /// <summary>Chips in the pot (collected from the rounds of this hand).</summary>
    private readonly List<GameObject> mPotChips = new List<GameObject>();
    /// <summary>Chips collected in the last collection.</summary>
    private int mRoundBetChipListCount;
    /// <summary>The stage whose board cards were last asked for, so each is asked for once.</summary>
    private AtPresentBotAction mRequestedStage = AtPresentBotAction.None;
    private int mAnimating;

    public Transform FoldCardPosition => mFoldCardPosition;
    public Transform DealPosition => mDealPosition != null ? mDealPosition : transform;
    public Transform PotArea => mPotArea != null ? mPotArea : transform;
    public DealPlayerCard DealPlayerCard { get => mDealPlayerCard; set => mDealPlayerCard = value; }
    public DealPublicCard DealPublicCard { get => mDealPublicCard; set => mDealPublicCard = value; }
    /// <summary>Seconds the showdown result stays on the table.</summary>
    public int RemainingTimeOnDisplayBoard { get => mRemainingTimeOnDisplayBoard; set => mRemainingTimeOnDisplayBoard = value; }
    public int RoundBetChipListCount => mRoundBetChipListCount;
    public List<GameObject> PotChips
    {
        get
        {
            mPotChips.RemoveAll(c => c == null);
            return mPotChips;
        }
    }
    /// <summary>True while cards or chips are moving.</summary>
    public bool IsAnimating => mAnimating > 0;

    /// <summary>The board slot for a board index (0..4).</summary>
    public PublicCardPos GetPublicCardPos(int index)
    {
        for (int i = 0; i < mPublicCardPosList.Count; i++)
        {
            if (mPublicCardPosList[i] != null && mPublicCardPosList[i].PublicCardIndex == index)
            {
                return mPublicCardPosList[i];
            }
        }
        return index >= 0 && index < mPublicCardPosList.Count ? mPublicCardPosList[index] : null;
    }

    /// <summary>A card reached the fold pile: it leaves the table.</summary>
    public void FindCard(CardPrefab cardPrefab)
    {
        if (cardPrefab == null)
        {
            return;
        }
        if (PlayingCardsPool.instance != null)
        {
            PlayingCardsPool.instance.PutCard(cardPrefab.gameObject);
        }
        else
        {
            Destroy(cardPrefab.gameObject);
        }
    }

    /// <summary>
    /// Deals the hole cards: one round of first cards, then one of second cards, seat by seat. The
    /// local player's faces are known; the others' are dealt face down.
    /// </summary>
    public void DealPlayerCards(RepeatedField<PlayerCard> playerCards)
    {
        StartCoroutine(DealPlayerCardsRoutine(new List<PlayerCard>(playerCards)));
    }

    private IEnumerator DealPlayerCardsRoutine(List<PlayerCard> playerCards)
    {
        mAnimating++;
        mDealPlayerCard = DealPlayerCard.GameDealCard;
        playerCards.Sort((a, b) => SeatOf(a.UserId).CompareTo(SeatOf(b.UserId)));
        for (int round = 0; round < 2; round++)
        {
            for (int i = 0; i < playerCards.Count; i++)
            {
                Card card = null;
                foreach (Card c in playerCards[i].Card)
                {
                    if (c.CardIndex == round)
                    {
                        card = c;
                    }
                }
                Chair chair = TexasDesk.instance.GetUserChair(playerCards[i].UserId);
                if (card == null || chair == null)
                {
                    continue;
                }
                PokerLayout layout = chair.PlayerCardPool.GetPokerLayout((Layout)card.CardIndex);
                if (layout == null)
                {
                    continue;
                }
                CardPrefab cardPrefab = PlayingCardsPool.instance.TakeCard(card, DealPosition);
                cardPrefab.transform.position = DealPosition.position;
                cardPrefab.PlayerCardInfo(new PlayerCardInfo { mUserId = playerCards[i].UserId, mCard = card, mShow = false });
                cardPrefab.DealCards = layout.transform;
                yield return new WaitForSeconds(0.1f);
            }
        }
        mDealPlayerCard = DealPlayerCard.GameDealOver;
        mAnimating--;
    }

    private static int SeatOf(string userId)
    {
        Chair chair = TexasDesk.instance.GetUserChair(userId);
        return chair != null ? (int)chair.WayPointType : 99;
    }

    /// <summary>
    /// Board cards of a stage (108): the round's bets go to the pot, the new cards are dealt to their
    /// slots (each landing is reported, 111), the hand's name is shown, and when no one can bet any
    /// more the next step (next cards or the showdown) follows.
    /// </summary>
    public void GetPublicCardResp(PublicCardResp publicCardResp)
    {
        AtPresentBotAction stage = GameObjectConfig.GetAtPresentBotAction(publicCardResp.AtPresentBotAction);
        if (!TexasDeskInfoManager.GetGameCollectChips(stage))
        {
            CollectRoundChips();
        }
        mDealPublicCard = DealPublicCard.GameDealing;
        foreach (string name in publicCardResp.HighCardMap.Keys)
        {
            if (GameBasePanel.instance != null)
            {
                GameBasePanel.instance.SetHighCard(name == "no" ? string.Empty : name);
            }
            break;
        }
        StartCoroutine(DealPublicCardsRoutine(stage, new List<Card>(publicCardResp.Card), (NextStopAction)publicCardResp.NextStep));
    }

    private IEnumerator DealPublicCardsRoutine(AtPresentBotAction stage, List<Card> cards, NextStopAction next)
    {
        mAnimating++;
        for (int i = 0; i < cards.Count; i++)
        {
            TexasDeskInfoManager.AddPublicCard(stage, cards[i]);
            PlacePublicCard(cards[i], true);
            yield return new WaitForSeconds(0.15f);
        }
        yield return new WaitForSeconds(0.3f);
        mDealPublicCard = DealPublicCard.GameDealOver;
        mAnimating--;
        if (next != NextStopAction.NextPlayerBot)
        {
            NextAtPresentBotAction(next);
        }
    }

    /// <summary>Deals one board card to its slot (or lays it there at once), unless the slot holds it already.</summary>
    private void PlacePublicCard(Card card, bool deal)
    {
        PublicCardPos pos = GetPublicCardPos(card.CardIndex);
        if (pos == null)
        {
            return;
        }
        CardPrefab lying = pos.CardPrefab;
        if (lying != null && lying.Card != null && lying.Card.CardNumber == card.CardNumber && lying.Card.Type == card.Type)
        {
            return;
        }
        if (lying != null)
        {
            PlayingCardsPool.instance.PutCard(lying.gameObject);
        }
        CardPrefab cardPrefab = PlayingCardsPool.instance.TakeCard(card, DealPosition);
        cardPrefab.PublicCard(card, true, DealPosition);
        if (deal)
        {
            cardPrefab.DealCards = pos.transform;
        }
        else
        {
            cardPrefab.transform.SetParent(pos.transform, false);
            cardPrefab.transform.localPosition = Vector3.zero;
            if (GameBasePanel.instance != null)
            {
                GameBasePanel.instance.UILightPublicCard(card);
            }
        }
    }

    /// <summary>
    /// The next step when nobody is left to bet in this stage: ask for the next stage's board cards
    /// (each stage once) or go to the showdown.
    /// </summary>
    public void NextAtPresentBotAction(NextStopAction nextStopAction)
    {
        switch (nextStopAction)
        {
            case NextStopAction.DealNextCard:
                AtPresentBotAction current = TexasDesk.instance.AtPresentBotAction;
                if (current >= AtPresentBotAction.River)
                {
                    TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, NextStopAction.RequestSettle);
                    return;
                }
                AtPresentBotAction nextStage = current + 1;
                if (mRequestedStage == nextStage)
                {
                    return;
                }
                mRequestedStage = nextStage;
                CollectRoundChips();
                TexasDeskInfoManager.UpdateGameCollectChips(current, true);
                if (TexasDesk.instance.GetPlayerParticipateInThisGame(GameInfoManager.PlayerId))
                {
                    MessageSendScript.RequestPublicCard(GameObjectConfig.NestAtPresentBotAction(current));
                }
                break;
            case NextStopAction.RequestSettle:
                TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, NextStopAction.RequestSettle);
                break;
        }
    }

    /// <summary>The whole board at the showdown (109): a card this client missed is laid in its slot.</summary>
    public RepeatedField<Card> PublicCard
    {
        set
        {
            if (value == null)
            {
                return;
            }
            for (int i = 0; i < value.Count; i++)
            {
                PlacePublicCard(value[i], false);
            }
        }
    }

    /// <summary>Every seat's bet chips of this round fly to the pot.</summary>
    public void CollectRoundChips()
    {
        mRoundBetChipListCount = 0;
        if (TexasDesk.instance == null)
        {
            return;
        }
        for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
        {
            PlayerCardPool pool = TexasDesk.instance.ChairList[i].PlayerCardPool;
            List<GameObject> chips = pool.TakeBetChips();
            pool.BotChip = 0;
            pool.BlindInjection = false;
            if (pool.PlayerInfo != null && !GameInfoConfig.GetBool(pool.PlayerInfo.IsFold))
            {
                pool.PlayerChipNumber.PlayerChipNumberText(0, false);
            }
            for (int c = 0; c < chips.Count; c++)
            {
                GameObject chip = chips[c];
                chip.transform.SetParent(PotArea, true);
                Vector3 end = PotArea.position + new Vector3((mPotChips.Count % 10) * 0.03f, (mPotChips.Count / 10) * 0.005f, 0f);
                chip.transform.DOMove(end, 0.3f).SetEase(Ease.Linear);
                mPotChips.Add(chip);
                mRoundBetChipListCount++;
            }
        }
        if (mRoundBetChipListCount > 0 && GameMusicSystem.instance != null)
            GameMusicSystem.instance.PlayMusic(GameMusic.SoundEffect, GameMusicConfig.GetChipMusic());
        if (TexasDesk.instance != null)
        {
            TexasDesk.instance.LastBot.mCurrentMaxBetAmount = 0;
        }
    }

    /// <summary>
    /// Pays the pot: the chips are shared out to the winners' seats (each flies to its seat's coin
    /// area); with no winner they leave the table.
    /// </summary>
    public void PayPot(List<Chair> winners)
    {
        List<GameObject> chips = PotChips;
        for (int i = 0; i < chips.Count; i++)
        {
            GameObject chip = chips[i];
            if (winners.Count == 0)
            {
                Destroy(chip);
                continue;
            }
            Chip component = chip.GetComponent<Chip>();
            if (component == null)
            {
                component = chip.AddComponent<Chip>();
            }
            component.WinChair = winners[i % winners.Count];
        }
        mPotChips.Clear();
    }

    /// <summary>Stops dealing (the link was lost).</summary>
    public void StopDealing()
    {
        StopAllCoroutines();
        mAnimating = 0;
        mDealPlayerCard = DealPlayerCard.GameDealOver;
    }

    /// <summary>A new hand (or a reset): no cards on the board, no chips in the pot.</summary>
    public void ResetCroupier()
    {
        for (int i = 0; i < mPublicCardPosList.Count; i++)
        {
            if (mPublicCardPosList[i] == null)
            {
                continue;
            }
            Transform slot = mPublicCardPosList[i].transform;
            for (int c = slot.childCount - 1; c >= 0; c--)
            {
                PlayingCardsPool.instance.PutCard(slot.GetChild(c).gameObject);
            }
        }
        if (mFoldCardPosition != null)
        {
            for (int c = mFoldCardPosition.childCount - 1; c >= 0; c--)
            {
                PlayingCardsPool.instance.PutCard(mFoldCardPosition.GetChild(c).gameObject);
            }
        }
        foreach (GameObject chip in PotChips)
        {
            Destroy(chip);
        }
        mPotChips.Clear();
        mRoundBetChipListCount = 0;
        mRequestedStage = AtPresentBotAction.None;
        mDealPublicCard = DealPublicCard.GameNotStarted;
        StopAllCoroutines();
        mAnimating = 0;
    }
}
