/*
 * Holds one seat's hand-card slot: the serialized Layout value, plus helpers that keep at most one
 * card prefab under this transform and hand surplus cards to PlayingCardsPool. The CardPrefab
 * getter trims the extras and returns the first child. InitPokerLayout tries to empty the slot
 * entirely.
 */
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 扑克布局
    /// </summary>
    public class PokerLayout : MonoBehaviour
    {
        /// <summary>
        /// 玩家手牌布局位置
        /// </summary>
        [SerializeField]
        private Layout mLayout;
        /// <summary>
        /// 玩家手牌布局位置
        /// </summary>
        public Layout Layout => mLayout;
        /// <summary>
        /// 获取手牌预制体
        /// </summary>
        public CardPrefab CardPrefab
        {
            get
            {
                int childCount = transform.childCount;
                switch (childCount)
                {
                    case 0:

                        return null;
                    case 1:
                        return transform.GetChild(0).GetComponent<CardPrefab>();
                    default:
                        {
                            // Walks from the last child down to index 1, so index 0 is never
                            // pooled and is the one returned below.
                            for (int i = transform.childCount - 1; i > 0; i--)
                            {
                                if (i > 0)
                                {
                                    PlayingCardsPool.instance.PutCard(transform.GetChild(i).gameObject);
                                }
                            }
                            return transform.GetChild(0).GetComponent<CardPrefab>();
                        }
                }
            }
        }
        /// <summary>
        /// 初始化手牌
        /// </summary>
        public void InitPokerLayout()
        {
            if (transform.childCount != 0)
            {
                // Runs once for each child counted at the start, each time passing the current
                // first child to the pool. The slot ends up empty only if PutCard removes the card
                // from this transform.
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    PlayingCardsPool.instance.PutCard(transform.GetChild(0).gameObject);
                }
            }
        }
    }
}
