/*
 * Offers a player who is short of chips two choices: request more chips or leave the room. Either
 * choice closes the panel first and then sends its request, while the close button only hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The local player cannot play the next hand for lack of chips (117): top up (115) or leave (112).
    /// </summary>
    public class InsufficientFundPanel : MonoBehaviour
    {
        public static InsufficientFundPanel instance;

        [SerializeField] private Text mTips;
        [SerializeField] private Button mAddChipButton;
        [SerializeField] private Button mLeaveButton;
        [SerializeField] private Button mCloseButton;

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            // The notice is set each time the panel is shown, so it is reset whenever the panel
            // reopens.
            mTips.text = "You do not have enough chips to play the next hand.";
        }

        private void Start()
        {
            mAddChipButton.onClick.AddListener(() =>
            {
                GameUIManage.DisPanel(PanelName.InsufficientFund);
                MessageSendScript.RequestAddChip();
            });
            mLeaveButton.onClick.AddListener(() =>
            {
                GameUIManage.DisPanel(PanelName.InsufficientFund);
                MessageSendScript.RequestExitRoom();
            });
            mCloseButton.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.InsufficientFund));
        }
    }
}
