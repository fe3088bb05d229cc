/*
 * Marks a board-card position by its serialized index and exposes the card prefab placed under it.
 * With no child the CardPrefab getter returns null, and with one child it returns that child. With
 * several, it destroys all but the first and returns the first.
 */
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 公牌布局位置
    /// </summary>
    public class PublicCardPos : MonoBehaviour
    {
        /// <summary>
        /// 公牌的索引
        /// </summary>
        [SerializeField]
        private int mPublicCardIndex;
        /// <summary>
        /// 公牌的索引
        /// </summary>
        public int PublicCardIndex => mPublicCardIndex;
        /// <summary>
        /// 返回公共牌预制体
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
                        for (int i = transform.childCount - 1; i >= 0; i--)
                        {
                            if (i == 0)
                            {
                                return transform.GetChild(0).GetComponent<CardPrefab>();
                            }
                            else
                            {
                                // Destroy takes effect at the end of the frame, so childCount and
                                // the remaining children do not change while this loop runs.
                                Destroy(transform.GetChild(i).gameObject);
                            }
                        }
                        return null;
                }
            }
        }
    }
}
