using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 公共面板显示
    /// </summary>
    public class UICard : MonoBehaviour
    {
        /// <summary>
        /// 玩家两张牌
        /// </summary>
        private Card mCard;
        /// <summary>
        /// 牌所对应的那一张张
        /// </summary>
        [SerializeField]
        private int mCardIndex;
        /// <summary>
        /// 牌所对应的那一张张
        /// </summary>
        public int CardIndex => mCardIndex;
        /// <summary>
        /// 公共牌预制体的image组件
        /// </summary>
        [SerializeField]
        private Image mPublicCard;
        /// <summary>
        /// 图片的背面
        /// </summary>
        private Sprite mCardBack; 
        /// <summary>
        /// 两张牌信息
        /// </summary>
        public Card PublicCard => mCard; 

        private void OnEnable()
        {
            // The back is whatever sprite the image holds at enable time, and it is re-read on
            // every enable.
            mCardBack = mPublicCard.sprite;
        }
        /// <summary>
        ///  公共牌数据
        /// </summary>
        public Card CardSprite
        {
            set
            {
                mCard=value;
                // Null restores the back. Otherwise the face is loaded from CardNumber and Type
                // cast to CardSuit.
                mPublicCard.sprite = value == null ? mCardBack  : GameObjectConfig.LoadUICard(value.CardNumber, (CardSuit)value.Type);
            }
        }
    }
}
