/*
 * Shows the ticket notice with the purchase address, and opens that address in the browser when
 * the buy button is pressed. SetUrl must be called first, or a press does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>The player needs a ticket (98): the purchase page the server names, opened on request.</summary>
    public class BuyTicketsPanel : MonoBehaviour
    {
        public static BuyTicketsPanel instance;

        [SerializeField] private Text mTips;
        [SerializeField] private Button mBuyButton;
        [SerializeField] private Button mCloseButton;

        private string mUrl = string.Empty;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mBuyButton.onClick.AddListener(() =>
            {
                // An empty address is the default until SetUrl runs, and with it the button does
                // nothing.
                if (!string.IsNullOrEmpty(mUrl))
                {
                    Application.OpenURL(mUrl);
                }
            });
            mCloseButton.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.BuyTicketsPanel));
        }

        public void SetUrl(string url)
        {
            // Null becomes an empty string, so the buy check and the text both get a string.
            mUrl = url ?? string.Empty;
            mTips.text = "A ticket is needed to join this table.\n" + mUrl;
        }
    }
}
