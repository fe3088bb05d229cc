/*
 * Gives one emoji button its sprite from SocialConfig, looked up by type. When clicked, it reports
 * its type to the social panel, and the panel can then show or hide this emoji's choice box.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>One emoji in the social panel: clicking it chooses it; the choice box marks the chosen one.</summary>
    public class Emoji : MonoBehaviour
    {
        [SerializeField]
        private EmojiType mEmojiType;
        [SerializeField]
        private Button mEmojiButton;
        [SerializeField]
        private Image mEmojiImage;
        [SerializeField]
        private GameObject mChoiceBox;

        public EmojiType GetEmojiType => mEmojiType;

        private void Start()
        {
            // The image is optional; without it the button still reports its type.
            if (mEmojiImage != null)
            {
                mEmojiImage.sprite = SocialConfig.GetEmojiSprite(SocialConfig.GetEmojiString(mEmojiType));
            }
            mEmojiButton.onClick.AddListener(() =>
            {
                SocialPanel.instance.ChoiceEmoji(mEmojiType);
            });
        }

        public void SetChoiceBoxImageAction(bool action)
        {
            mChoiceBox.SetActive(action);
        }
    }
}
