using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The hand could not be called off (130 answered "startGame"): the player is told the hand goes on.
    /// </summary>
    public class IndividualWithdrawalPanel : MonoBehaviour
    {
        public static IndividualWithdrawalPanel instance;

        [SerializeField] private Text mTips;
        [SerializeField] private Button mEnsureBtn;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mEnsureBtn.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.IndividualWithdrawalPanel));
        }

        public void ShowPanelInfo()
        {
            mTips.text = "The hand has already started and goes on. Please wait for it to finish.";
        }
    }
}
