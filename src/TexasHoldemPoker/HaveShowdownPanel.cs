/*
 * Writes the hand's settled players into one text block, highest UpdateChip first, under a title
 * that says whether cards were shown. The content height comes from a context looked up by player
 * count and stays unchanged when none is found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The hand's result: one line per settled player with the win or loss, the new stack and, when
    /// the cards are shown, the hand's name.
    /// </summary>
    public class HaveShowdownPanel : MonoBehaviour
    {
        public static HaveShowdownPanel instance;

        [SerializeField] private Text mTitle;
        [SerializeField] private Text mResultText;
        [SerializeField] private RectTransform mContent;
        [SerializeField] private Button mCloseButton;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mCloseButton.onClick.AddListener(() => GameUIManage.DisPanel(PanelName.HaveShowdownPanel));
        }

        public void SetHaveShowdown(List<SettleUesr> settleUesrs, bool whetherShowCards)
        {
            HaveShowdownContext context = GamePopUIConfig.GetHaveShowdownContext(settleUesrs.Count);
            if (context != null)
            {
                mContent.sizeDelta = new Vector2(mContent.sizeDelta.x, context.mHaveShowdownContextHeight);
            }
            mTitle.text = whetherShowCards ? "Showdown" : "Hand over";
            StringBuilder text = new StringBuilder();
            // Sorting by UpdateChip descending puts winners first: changes of +300, 0 and -150
            // print in that order.
            foreach (SettleUesr settle in settleUesrs.OrderByDescending(s => s.UpdateChip))
            {
                // Only the first key of HighCardMap is used as the hand's name; an empty map gives
                // null, and then no name is printed.
                string hand = settle.HighCardMap.Keys.FirstOrDefault();
                text.Append(settle.PlayerName)
                    .Append(settle.UpdateChip > 0 ? "  WIN +" : "  LOSE ").Append(settle.UpdateChip > 0 ? settle.UpdateChip : settle.UpdateChip)
                    .Append("  chips ").Append(settle.ShipNumbere);
                // A key of "no" is treated like a missing hand and left off the line.
                if (whetherShowCards && !string.IsNullOrEmpty(hand) && hand != "no")
                {
                    text.Append("  ").Append(hand);
                }
                text.Append('\n');
            }
            // The last newline is trimmed so the text ends on the last player.
            mResultText.text = text.ToString().TrimEnd('\n');
        }
    }
}
