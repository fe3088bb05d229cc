/*
 * Shows a finished match's name and ranked players. The response is stored through
 * SetMatchSettlementResp, and BuildPlayerRankElement then clears earlier rows and makes one
 * RankElement row per PlayerSettlement entry, in the order received. The response must be set
 * before building, or the build only clears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>The match result (131): one row (RankElement) per player, by rank.</summary>
    public class MatchSettlement : MonoBehaviour
    {
        public static MatchSettlement instance;

        [SerializeField] private Text mMatchName;
        [SerializeField] private RectTransform mContent;
        [SerializeField] private Button mCloseButton;

        /// <summary>
        /// The response stays set between builds, so building again without a new response redraws
        /// the same result.
        /// </summary>
        private MatchSettlementResp mMatchSettlementResp;
        private readonly List<GameObject> mRows = new List<GameObject>();

        public MatchSettlementResp SetMatchSettlementResp { set => mMatchSettlementResp = value; }

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mCloseButton.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.MatchSettlement));
        }

        public void BuildPlayerRankElement()
        {
            foreach (GameObject row in mRows)
            {
                if (row != null)
                {
                    Destroy(row);
                }
            }
            mRows.Clear();
            // Old rows are already cleared at this point, so a missing response leaves the list
            // empty.
            if (mMatchSettlementResp == null)
            {
                return;
            }
            mMatchName.text = mMatchSettlementResp.MatchName;
            GameObject prefab = GameRankConfig.RankElement;
            if (prefab == null)
            {
                return;
            }
            int count = mMatchSettlementResp.PlayerSettlement.Count;
            // Two heights may be applied one after the other. When GamePopUIConfig has a context
            // for this count, its height replaces the one from GameRankConfig.
            if (prefab.GetComponent<RectTransform>() != null)
            {
                mContent.sizeDelta = new Vector2(mContent.sizeDelta.x, GameRankConfig.GetRankElementHeight(count, mContent));
            }
            SettlementContext context = GamePopUIConfig.GetSettlementContext(count);
            if (context != null)
            {
                mContent.sizeDelta = new Vector2(mContent.sizeDelta.x, context.mSettlementContextHeight);
            }
            for (int i = 0; i < count; i++)
            {
                // Rows are named by each entry's Rank, for example Rank_1, but their order under
                // the content follows the response, not the names.
                GameObject row = Instantiate(prefab, mContent, false);
                row.name = "Rank_" + mMatchSettlementResp.PlayerSettlement[i].Rank;
                RankElement element = row.GetComponent<RankElement>();
                if (element == null)
                {
                    element = row.AddComponent<RankElement>();
                }
                element.PlayerSettlement = mMatchSettlementResp.PlayerSettlement[i];
                element.SetRankElementInfo();
                mRows.Add(row);
            }
        }
    }
}
