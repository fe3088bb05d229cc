/*
 * Sets the board cards for the first _num slots. A slot shows the card face when the data card
 * exists and its CardIndex matches the slot's. Otherwise the slot is reset to the card back.
 */
using System.Collections.Generic;
using UnityEngine;
using Google.Protobuf.Collections;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 公共牌的发牌
    /// </summary>
    public class PublicCard : MonoBehaviour
    {
        [SerializeField]
        private List<UICard> mUIPublicCard;
        /// <summary>
        /// 公共牌背面
        /// </summary>
        /// <param name="_cardList"></param>
        /// <param name="_num"></param>
        public void publicCard(RepeatedField<Card> _cardList,int _num)
        {
            // _num must not exceed the count of either list, or the indexing throws.
            for (int i = 0; i < _num; i++)
            {
                if (_cardList[i] != null&&mUIPublicCard[i].CardIndex==_cardList[i].CardIndex)
                {
                    mUIPublicCard[i].CardSprite = _cardList[i];
                }
                else
                {
                    mUIPublicCard[i].CardSprite = null;
                }
            }
        }
    }
}
