/*
 * Fills one ranking row from a PlayerRank in a single call: the name, brought-in chips, net win or
 * loss, and rank, each with its own color. The name is green for GameInfoManager.PlayerId and
 * white for everyone else.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class RankInfoPerfab : MonoBehaviour
    {
        private PlayerRank mPlayerRank;
        [SerializeField]
        private Text mNikeName;
        [SerializeField]
        private Text mPut_Chips;
        [SerializeField]
        private Text mWinAndLose;
        [SerializeField]
        private Text mRank;

        public void GetPlayerRankInfo(PlayerRank _playerRank)
        {
            mPlayerRank = _playerRank;
            //玩家昵称
            mNikeName.text = _playerRank.PlayerName;
            if (_playerRank.PlayerId == GameInfoManager.PlayerId)
            {
                mNikeName.color = Color.green;
            }
            else
            {
                mNikeName.color = Color.white;
            }
            //玩家投入的筹码数量
            mPut_Chips.color = Color.yellow;
            mPut_Chips.text = _playerRank.PlayerDragInChip.ToString();
            mWinAndLose.text = _playerRank.UpdateChip.ToString();
            // Only a negative result is red. Zero is shown green, the same as a win.
            if (_playerRank.UpdateChip < 0)
            {
                mWinAndLose.color = Color.red;
            }
            else
            {
                mWinAndLose.color = Color.green;
            }
            mRank.text = _playerRank.Ranking.ToString();
            // Ranks 1, 2 and 3 are red, yellow and green here, unlike the blue third place in
            // RankElement. Every other rank is white.
            switch (_playerRank.Ranking)
            {
                case 1:
                    mRank.color = Color.red;
                    break;
                case 2:
                    mRank.color = Color.yellow;
                    break;
                case 3:
                    mRank.color = Color.green;
                    break;
                default:
                    mRank.color = Color.white;
                    break;
            }
        }
    }
}
