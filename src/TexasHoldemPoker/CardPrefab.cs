/*
 * Moves one card model on the poker table. PlayerCardInfo or PublicCard binds the card data and
 * its kind. DealCards, DrawCard or SetFlodTransform set a target, arm the one-shot SendCD flag and
 * start a linear DOTween move. When the move ends, or at once if the card is within 0.5 units,
 * OnReachTarget parents the card to the target and does the work for its kind: public cards light
 * up in the UI and report display completion, player cards join the owner's hand and report
 * theirs, and folded cards go to the croupier.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class CardPrefab : MonoBehaviour
    {
        Layout mLayout;
        SendCD mSendCD;
        Card mCard;
        CardAction mCardAction;
        Animator mAnimator;
        PlayerCardInfo mPlayerCardInfo;
        PublicCardPos mPublicCardPos;
        Transform mTargetTransform;
        public string UserID
        {
            // Only valid after PlayerCardInfo has bound a player card; PublicCard leaves
            // mPlayerCardInfo unset.
            get { return mPlayerCardInfo.mUserId; }
        }

        public Card Card
        {
            get { return mCard; }
        }

        public Layout Layout
        {
            get { return mLayout; }
        }

        public Transform DealCards
        {
            set
            {
                mTargetTransform = value;
                mSendCD = SendCD.Start;
                // Same scale the card gets at every other placement in this class that sets a
                // scale.
                transform.localScale = Vector3.one * 3.4f;
                if (mCardAction == CardAction.UnPublicCard)
                {
                    // A player card is flagged as shown as soon as dealing starts, before it
                    // arrives.
                    mPlayerCardInfo.mShow = true;
                }

                gameObject.SetActive(true);
                StartMoveToTarget();
            }
        }

        /// <summary>
        /// 卡牌动画
        /// </summary>
        public Transform DrawCard
        {
            set
            {
                mSendCD = SendCD.Start;
                // On arrival a DrawCard faces the card by its owner's seat rotation, so
                // mPlayerCardInfo must already be bound.
                mCardAction = CardAction.DrawCard;
                mTargetTransform = value;
                StartMoveToTarget();
            }
        }

        /// <summary>
        /// Waits one frame before the fold move starts. The card is put under the fold pile (the
        /// parameter shadows Component.transform, so the card's own transform is this.transform).
        /// </summary>
        public IEnumerator SetFlodTransform(Transform transform)
        {
            yield return null;
            mSendCD = SendCD.Start;
            mCardAction = CardAction.FoldCard;
            // The card is parented to the fold pile before moving; DOMove works in world space, so
            // the move still ends on the pile.
            this.transform.SetParent(transform);
            mTargetTransform = transform;
            StartMoveToTarget();
        }

        public string PlayAnimation
        {
            set
            {
                mAnimator.Play(value);
                // Speed is set after Play and stays at 1.5; PlayAnimationEnd resets only the
                // state, not the speed.
                mAnimator.speed = 1.5f;
            }
        }

        private bool mSendCompleted;

        void OnEnable()
        {
            mAnimator = GetComponent<Animator>();
            // Each enable resets the animator to the None state and clears the completion flag, so
            // a re-enabled card starts idle.
            mAnimator.Play("None");
            mSendCompleted = false;
        }

        public void PlayerCardInfo(PlayerCardInfo _playerCardInfo)
        {
            mCard = _playerCardInfo.mCard;
            mCardAction = CardAction.UnPublicCard;
            mPlayerCardInfo = _playerCardInfo;
            // CardIndex is cast straight to the Layout enum, so the two must share numbering.
            mLayout = (Layout)mPlayerCardInfo.mCard.CardIndex;
            // Seat rotation minus 180 degrees, the same angle the card gets again when it arrives
            // at the seat.
            transform.eulerAngles = new Vector3(0, TexasDesk.instance.GetRotation(mPlayerCardInfo.mUserId) - 180, 0);
            // The card stays hidden unless the info says to show it; DealCards later forces it
            // active.
            gameObject.SetActive(_playerCardInfo.mShow);
            if (TexasDesk.instance.GetUserChair(_playerCardInfo.mUserId) != null && TexasDesk.instance.GetUserChair(_playerCardInfo.mUserId).PlayerCardPool.PlayerInfo != null)
            {
                // The card is added to the player's DrawCardList only when the seat exists and has
                // a seated player.
                TexasDesk.instance.GetUserChair(_playerCardInfo.mUserId).PlayerCardPool.PlayerControl.DrawCardList.Add(this);
            }
        }

        public void PublicCard(Card _card, bool _bool, Transform _parent)
        {
            mCard = _card;
            transform.parent = _parent;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one * 3.4f;
            mCardAction = CardAction.PublicCard;
            gameObject.SetActive(_bool);
            if (_bool)
            {
                // Only shown public cards get this orientation now; hidden ones get it when they
                // arrive.
                transform.eulerAngles = new Vector3(0, 0, 180);
            }
        }

        public void LeavePlayerFoldCard()
        {
            mCardAction = CardAction.FoldCard;
            transform.SetParent(TexasDesk.instance.CroupierControl.FoldCardPosition);
            transform.localPosition = Vector3.zero;
            transform.eulerAngles = new Vector3(0, 0, 0);
            // Puts the card on the fold pile at once without a move, then hands it to the croupier
            // as a normal fold arrival does.
            TexasDesk.instance.CroupierControl.FindCard(this);
        }

        private void StartMoveToTarget()
        {
            if (mTargetTransform == null)
            {
                return;
            }
            Vector3 direction = mTargetTransform.position - transform.position;
            float mDistance = direction.magnitude;

            // Within 0.5 units the tween is skipped and arrival runs immediately.
            if (mDistance <= 0.5f)
            {
                OnReachTarget();
                return;
            }

            // Distance divided by 15 gives a constant speed of 15 units per second. For example, a
            // 6-unit trip takes 0.4 s.
            float moveDuration = mDistance / 15f;
            transform.DOMove(mTargetTransform.position, moveDuration)
                .SetEase(Ease.Linear)
                .OnComplete(OnReachTarget);
        }

        // 到达目标后的统一逻辑
        private void OnReachTarget()
        {
            // Every move starter sets SendCD to Start, and it becomes CD here, so a second
            // completion for the same move does nothing.
            if (mSendCD == SendCD.Start)
            {
                mSendCD = SendCD.CD;
                switch (mCardAction)
                {
                    case CardAction.PublicCard:
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        transform.eulerAngles = new Vector3(0, 0, 180);
                        transform.localScale = Vector3.one * 3.4f;
                        GameBasePanel.instance.UILightPublicCard(mCard);

                        if (!mSendCompleted)
                        {
                            mSendCompleted = true;
                        }

                        // Sends the display-completed request for this public card after it is
                        // placed and lit in the UI.
                        MessageSendScript.RequestPublicCarddisplayCompleted(mCard);
                        break;
                    case CardAction.UnPublicCard:
                        Debugger.Log("发牌到达玩家座位");
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        transform.localScale = Vector3.one * 3.4f;
                        if (GameControl.instance.GetPlayerControl(mPlayerCardInfo.mUserId) != null)
                        {
                            GameControl.instance.GetPlayerControl(mPlayerCardInfo.mUserId).AddDrawCardList(this);
                        }

                        if (TexasDesk.instance.GetUserChair(mPlayerCardInfo.mUserId) != null)
                        {
                            TexasDesk.instance.GetUserChair(mPlayerCardInfo.mUserId).PlayerCardPool.LookCard();
                        }

                        transform.eulerAngles = new Vector3(0, TexasDesk.instance.GetRotation(mPlayerCardInfo.mUserId) - 180, 0);
                        GameBasePanel.instance.SetBestUICard(mPlayerCardInfo);
                        // The player-card completion request is skipped while the local player's
                        // control is flagged ExitImmediately.
                        if (!GameControl.instance.GetPlayerControl(GameInfoManager.PlayerId).ExitImmediately)
                        {
                            MessageSendScript.RequestPlayerCarddisplayCompleted(mPlayerCardInfo.mUserId, mPlayerCardInfo.mCard);
                        }

                        MessageReceivingScript.instance.DealPlayerCardInitGlobalControlList();
                        break;
                    case CardAction.FoldCard:
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        transform.eulerAngles = new Vector3(0, 0, 0);
                        TexasDesk.instance.CroupierControl.FindCard(this);
                        break;
                    case CardAction.DrawCard:
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        // Unlike dealt cards, a drawn card uses the seat rotation without the
                        // minus 180 offset and is flipped 180 degrees on z.
                        transform.eulerAngles = new Vector3(0, TexasDesk.instance.GetRotation(mPlayerCardInfo.mUserId), 180);
                        transform.localScale = Vector3.one * 3.4f;
                        break;
                }

                // With the target cleared, a later StartMoveToTarget returns early until a new
                // target is set.
                mTargetTransform = null;
            }
        }

        public void PlayAnimationEnd()
        {
            mAnimator.Play("None");
        }

        private void OnDestroy()
        {
            // Killing the tweens keeps a pending OnComplete from calling OnReachTarget on a
            // destroyed card.
            transform.DOKill();
            DOTween.Kill(this);
        }
    }
}
