using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The hand-history panel's hand label: keeps the id of the hand shown (the paging buttons start
    /// from it) and shows the hand's number in the history.
    /// </summary>
    public class HandId : MonoBehaviour
    {
        /// <summary>The id of the hand the history panel shows.</summary>
        public string mHandid = string.Empty;
        [SerializeField]
        private Text mHandText;

        /// <summary>The hand's number in the history, shown as "Hand N".</summary>
        public string GamblingPartyIDText
        {
            set
            {
                if (mHandText != null)
                {
                    mHandText.text = string.IsNullOrEmpty(value) ? string.Empty : "Hand " + value;
                }
            }
        }
    }
}
