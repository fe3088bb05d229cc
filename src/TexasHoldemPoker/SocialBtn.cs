/*
 * One tab button of the social panel, tagged with a SocialType. A click reports that type to
 * SocialPanel.instance.ChoiceSocialBtn. SetSocialBtnImageAction then grays or whitens the button
 * and shows or hides its content panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class SocialBtn : MonoBehaviour
    {
        /// <summary>
        /// 社交类型
        /// </summary>
        [SerializeField]
        private SocialType mSocialType;
        /// <summary>
        /// 社交类型
        /// </summary>
        public SocialType GetSocialType => mSocialType;
        /// <summary>
        /// 社交按钮
        /// </summary>
        [Header("社交按钮")]
        [SerializeField]
        private Button mSocialBtn;
        /// <summary>
        /// 显示面板
        /// </summary>
        [Header("显示界面")]
        [SerializeField]
        private GameObject mInterface;

        private void Start()
        {
            mSocialBtn.onClick.AddListener(() =>
            {
                SocialPanel.instance.ChoiceSocialBtn(mSocialType);
            });
        }

        public void SetSocialBtnImageAction(bool _action)
        {
            if (!_action)
            {
                mSocialBtn.GetComponent<Image>().color = Color.gray;
            }
            else
            {
                mSocialBtn.GetComponent<Image>().color = Color.white;
            }

            mInterface.SetActive(_action);

            // This runs on every call, whether the tab is being activated or deactivated. The
            // emoji tab reselects Smile and the phrase tab reselects "Nice hand" each time; any
            // other type selects nothing.
            switch (mSocialType)
            {
                case SocialType.Emoji:
                    SocialPanel.instance.ChoiceEmoji(EmojiType.Smile);
                    break;
                case SocialType.Phrase:
                    SocialPanel.instance.ChoicePhrase("Nice hand");
                    break;
            }
        }
    }
}
