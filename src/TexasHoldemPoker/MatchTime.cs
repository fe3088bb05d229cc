/*
 * Fills the not-yet-open notice from a MatchTimeResp. The name is shown as given, and the tips,
 * start and end texts are formatted by MatchConfig from the response's times.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>The tournament is not open yet (50): the notice with its start and end times.</summary>
    public class MatchTime : MonoBehaviour
    {
        public static MatchTime instance;

        [SerializeField] private Text mMatchName;
        [SerializeField] private Text mTips;
        [SerializeField] private Text mStartTime;
        [SerializeField] private Text mEndTime;
        [SerializeField] private Button mCloseButton;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mCloseButton.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.MatchTime));
        }

        public void SetMatchTime(MatchTimeResp matchTimeResp)
        {
            // A null response leaves the texts from the previous call, or from the prefab,
            // unchanged.
            if (matchTimeResp == null)
            {
                return;
            }
            mMatchName.text = matchTimeResp.Name;
            // The tips text is built from both the response's tips and its start time.
            mTips.text = MatchConfig.GetMatchTips(matchTimeResp.Tips, matchTimeResp.StartTime);
            mStartTime.text = MatchConfig.GetGameTime(matchTimeResp.StartTime, StartAndEnd.Start, false);
            mEndTime.text = MatchConfig.GetGameTime(matchTimeResp.OverTime, StartAndEnd.End, false);
        }
    }
}
