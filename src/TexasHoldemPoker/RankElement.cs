/*
 * One row of the final ranking list. Assigning PlayerSettlement stores the record and colors the
 * row by rank. SetRankElementInfo then writes the name, rank and result, so the setter must run
 * first for any text to appear.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 所有结算玩家的信息
    /// </summary>
    public class RankElement : MonoBehaviour
    {
        private PlayerSettlement mPlayerSettlement;
        /// <summary>
        /// 玩家昵称
        /// </summary>
        [Header("玩家名称")]
        [SerializeField]
        private Text mPlayerName;
        /// <summary>
        /// 排名
        /// </summary>
        [Header("排名")]
        [SerializeField]
        private Text mRank;
        /// <summary>
        /// 输赢的筹码数量
        /// </summary>
        [Header("输赢的筹码数量")]
        [SerializeField]
        private Text mNet;

        public PlayerSettlement PlayerSettlement
        {
            set
            {
                this.mPlayerSettlement = value;

                // Ranks 1, 2 and 3 get red, yellow and blue. Every other rank, including 0 or a
                // negative value, is white.
                switch (mPlayerSettlement.Rank)
                {
                    case 1:
                        this.UpdateRankColor(Color.red);
                        break;
                    case 2:
                        this.UpdateRankColor(Color.yellow);
                        break;
                    case 3:
                        this.UpdateRankColor(Color.blue);
                        break;
                    default:
                        this.UpdateRankColor(Color.white);
                        break;
                }
            }
        }

        void Awake()
        {
            // A row that never receives a settlement leaves its texts untouched when
            // SetRankElementInfo is called.
            mPlayerSettlement = null;
        }

        public void SetRankElementInfo()
        {
            if (mPlayerSettlement != null)
            {
                mPlayerName.text = mPlayerSettlement.PlayerName;
                mRank.text = this.mPlayerSettlement.Rank.ToString();
                mNet.text = this.mPlayerSettlement.Result.ToString();
            }
        }

        private void UpdateRankColor(Color color)
        {
            // The name, rank and result share one color, so the whole row reads as a single tier.
            mPlayerName.color = color;
            mRank.color = color;
            mNet.color = color;
        }

    }
}
