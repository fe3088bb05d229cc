/*
 * Rebuilds the ranking list on every call to LoadingRankInfo. Earlier rows are destroyed, the
 * content height is set for the player count, and one RankInfoPerfab row per rank entry is made
 * from the configured prefab and filled from that entry. The rows made are kept so the next call
 * can remove them.
 */
using System.Collections.Generic;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>The rankings (127): one row (RankInfoPerfab) per player who sat at the table.</summary>
    public class GameRankPanel : MonoBehaviour
    {
        public static GameRankPanel instance;

        [SerializeField] private RectTransform mContent;
        [SerializeField] private Text mPlayerNumber;
        [SerializeField] private Button mCloseButton;

        private readonly List<GameObject> mRows = new List<GameObject>();

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mCloseButton.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.GameRankPanel));
        }

        public void LoadingRankInfo(RepeatedField<PlayerRank> playerRanks, int playerNumber)
        {
            // Rows from the previous call are destroyed here; a row already destroyed elsewhere
            // compares equal to null and is skipped.
            foreach (GameObject row in mRows)
            {
                if (row != null)
                {
                    Destroy(row);
                }
            }
            mRows.Clear();
            mPlayerNumber.text = playerNumber.ToString();
            GameObject prefab = GameRankConfig.RankInfoPerfab;
            // The height comes from playerNumber, not from playerRanks.Count, and it changes only
            // when the prefab exists and has a RectTransform.
            if (prefab != null && prefab.GetComponent<RectTransform>() != null)
            {
                mContent.sizeDelta = new Vector2(mContent.sizeDelta.x, GameRankConfig.GetRankContentHeight(playerNumber, mContent));
            }
            for (int i = 0; i < playerRanks.Count; i++)
            {
                // With no prefab no rows are made, though the player count is still shown.
                if (prefab == null)
                {
                    break;
                }
                GameObject row = Instantiate(prefab, mContent, false);
                row.name = "Rank_" + playerRanks[i].Ranking;
                RankInfoPerfab info = row.GetComponent<RankInfoPerfab>();
                if (info == null)
                {
                    info = row.AddComponent<RankInfoPerfab>();
                }
                info.GetPlayerRankInfo(playerRanks[i]);
                mRows.Add(row);
            }
        }
    }
}
