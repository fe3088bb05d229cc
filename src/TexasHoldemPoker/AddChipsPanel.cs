using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The local player's stack is below the big blind (128): offers to top it up (115) or to leave the
    /// table (112). The server's answer to the top-up closes it.
    /// </summary>
    public class AddChipsPanel : MonoBehaviour
    {
        public static AddChipsPanel instance;

        [SerializeField] private Text mTips;
        [SerializeField] private Button mAddChipButton;
        [SerializeField] private Button mLeaveButton;
        [SerializeField] private Button mCloseButton;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mAddChipButton.onClick.AddListener(() => MessageSendScript.RequestAddChip());
            mLeaveButton.onClick.AddListener(() =>
            {
                GameUIManage.DisPanel(PanelName.AddChipPanel);
                MessageSendScript.RequestExitRoom();
            });
            mCloseButton.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.AddChipPanel));
        }

        public void InitAddChipsPanelInfo(DediciencyChipsResp dediciencyChipsResp)
        {
            mTips.text = "Your chips are not enough for the next hand. Add " + dediciencyChipsResp.AddChipsNumber + " chips?";
        }
    }
}
