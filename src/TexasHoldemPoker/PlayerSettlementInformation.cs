/*
 * Fills one row of the showdown settlement view from an OperatingecordHaveShowdown record.
 * OnEnable blanks the texts. Assigning the record then sets the name, the chip change, a BTN
 * marker and WIN/LOSE coloring. Depending on IfFood, it either reveals the hand and hand-type text
 * or shows the action icons. Hole cards are matched to the UICard slots by CardIndex, and the hand
 * type comes from the first key of HighCardMap through UpdateHighCard.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 玩家结算信息
    /// </summary>
    public class PlayerSettlementInformation : MonoBehaviour
    {
        /// <summary>
        /// 玩家胜利的牌型
        /// </summary>
        [Header("高牌")]
        [SerializeField]
        private Text mHighCard;
        /// <summary>
        /// 玩家昵称
        /// </summary>
        [SerializeField]
        private Text mNikeName;
        [SerializeField]
        private Text mDealerTxt;
        /// <summary>
        /// 玩家两张手牌
        /// </summary>
        [SerializeField]
        private List<UICard> mPlayerCardList;
        /// <summary>
        /// 玩家动作
        /// </summary>
        [SerializeField]
        private Image mCardActionImage;
        [SerializeField]
        private Image mCardActionTextIcon;
        /// <summary>
        /// 玩家赢得或者输掉筹码的数量
        /// </summary>
        [SerializeField]
        private Text mUpdateChipText;
        [SerializeField]
        private Text mUpdateChipNumber;
        /// <summary>
        /// 初始化文本信息
        /// </summary>
        public void OnEnable()
        {
            // The dealer marker is not reset here because every record assignment sets it.
            mHighCard.text = string.Empty;
            mNikeName.text = string.Empty;
            mUpdateChipText.text = string.Empty;
            mUpdateChipNumber.text = string.Empty;
        }
        /// <summary>
        /// 打开摊牌发来的信息
        /// </summary>
        public OperatingecordHaveShowdown OperatingecordHaveShowdown
        {
            set
            {
                mUpdateChipNumber.text = value.UpdateChip.ToString();
                mNikeName.text = value.NikeName;

                // int.Parse throws a FormatException if RoleAssignment is not numeric. Values 1
                // and 13 both show "BTN"; any other number hides the marker.
                if (int.Parse(value.RoleAssignment) == 1 || int.Parse(value.RoleAssignment) == 13)
                {
                    mDealerTxt.gameObject.SetActive(true);
                    mDealerTxt.text = "BTN";
                }
                else
                {
                    mDealerTxt.gameObject.SetActive(false);
                    mDealerTxt.text = string.Empty;
                }

                // Only a positive change counts as a win. Zero is shown as a loss, so UpdateChip 0
                // gives "LOSE" and "0" in red.
                if (value.UpdateChip > 0)
                {
                    mUpdateChipText.text = "WIN";
                    mUpdateChipText.color = Color.green;
                    mHighCard.color = Color.green;
                    mUpdateChipNumber.text = value.UpdateChip.ToString();
                    mUpdateChipNumber.color = Color.green;
                }
                else
                {
                    mUpdateChipText.text = "LOSE";
                    mUpdateChipText.color = Color.red;
                    mHighCard.color = Color.red;
                    mUpdateChipNumber.text = value.UpdateChip.ToString();
                    mUpdateChipNumber.color = Color.red;
                }

                // When IfFood is 0, the hand is always revealed. Any other value shows the action
                // icons, clears the hand type, and reveals cards only for the
                // GameInfoManager.PlayerId user.
                if (value.IfFood == 0)
                {
                    mCardActionImage.enabled = false;
                    mCardActionTextIcon.enabled = false;
                    // First() would throw on an empty key collection, hence the count check. When
                    // there are several keys, the first one in the map's enumeration order is
                    // used.
                    if (value.HighCardMap.Keys.Count > 0)
                    {
                        UpdateHighCard(value.HighCardMap.Keys.First());
                    }

                    for (int i = 0; i < value.Card.Count; i++)
                    {
                        // A data card whose CardIndex has no matching slot is skipped. A slot with
                        // no matching data card keeps whatever sprite it already had.
                        UICard card = mPlayerCardList.Find(s => s.CardIndex == value.Card[i].CardIndex);

                        if (card != null)
                        {
                            card.CardSprite = value.Card[i];
                        }
                    }
                }
                else
                {
                    mCardActionImage.enabled = true;
                    mCardActionTextIcon.enabled = true;
                    mHighCard.text = string.Empty;

                    // In this branch, other seats keep their current card images and an empty hand
                    // type.
                    if (value.UserId == GameInfoManager.PlayerId)
                    {
                        for (int i = 0; i < value.Card.Count; i++)
                        {
                            UICard card = mPlayerCardList.Find(s => s.CardIndex == value.Card[i].CardIndex);

                            if (card != null)
                            {
                                card.CardSprite = value.Card[i];
                            }
                        }

                        if (value.HighCardMap.Keys.Count > 0)
                        {
                            UpdateHighCard(value.HighCardMap.Keys.First());
                        }
                    }
                }
            }
        }
        private void UpdateHighCard(string highCard)
        {
            // The value "no" is shown as an empty hand type; any other string is shown as it is.
            if (highCard == "no")
            {
                mHighCard.text = string.Empty;
            }
            else
            {
                mHighCard.text = highCard;
            }
        }
    }
}
