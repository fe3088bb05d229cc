/*
 * Chat panel where the player chooses an emoji or a phrase and sends it. The chosen tab, emoji and
 * phrase are stored in three fields, and the Choice methods move the highlight to the matching
 * button. Each opening resets the tab and emoji; the send button then dispatches by the current
 * tab. A click landing outside the background closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class SocialPanel : MonoBehaviour
    {
        private EmojiType mEmojiType;
        private SocialType mSocialType;
        /// <summary>
        /// Null until ChoicePhrase matches a button. It is not reset in OnEnable, so a phrase
        /// chosen earlier carries over to the next opening.
        /// </summary>
        private string mPhraseStr;

        [Header("发送按钮"), SerializeField]
        private Button mSendBtn;
        [Header("背景"), SerializeField]
        private RectTransform mBGPanel;
        [Header("选择按钮链表"), SerializeField]
        private List<SocialBtn> mSocialBtnList;

        [Header("表情包链表"), SerializeField]
        private List<Emoji> mEmojiList;

        [Header("短语链表"), SerializeField]
        private List<PhraseBtn> mPhraseBtnList;

        private bool isPointerOver = false;

        public static SocialPanel instance;
        private void Awake()
        {
            instance = this;
        }
        private void OnEnable()
        {
            mEmojiType = EmojiType.Smile;
            mSocialType = SocialType.Emoji;
            // The Smile emoji and the emoji tab are selected on every enable, so the panel always
            // opens on the emoji list.
            ChoiceEmoji(mEmojiType);
            ChoiceSocialBtn(mSocialType);
        }
        private void Start()
        {
            EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
            // 添加左键点击事件
            EventTrigger.Entry entryClick = new EventTrigger.Entry();
            entryClick.eventID = EventTriggerType.PointerClick;
            entryClick.callback.AddListener((data) => { OnPanelClicked((PointerEventData)data); });
            trigger.triggers.Add(entryClick);

            mSendBtn.onClick.AddListener(() =>
            {
                switch (mSocialType)
                {
                    case SocialType.Emoji:
                        // Emoji are sent as the string SocialConfig maps the chosen EmojiType to;
                        // any tab other than Emoji or Phrase sends nothing.
                        MessageSendScript.RequestEmoji(SocialConfig.GetEmojiString(mEmojiType));
                        break;
                    case SocialType.Phrase:
                        MessageSendScript.Requestphrase(mPhraseStr);
                        break;
                }
            });
        }
        private void OnPanelClicked(PointerEventData eventData)
        {
            // The test uses the event's position and pressEventCamera, so it also works when the
            // canvas is rendered by a camera.
            if (!RectTransformUtility.RectangleContainsScreenPoint(mBGPanel, eventData.position, eventData.pressEventCamera))
            {
                GameUIManage.DisPanel(PanelName.SocialPanel);
            }
        }

        public void ChoiceSocialBtn(SocialType socialType)
        {
            // Every highlight is cleared first, then only the matching button is lit. If nothing
            // matches, mSocialType keeps its old value but no button stays highlighted.
            for (int i = 0; i < mSocialBtnList.Count; i++)
            {
                mSocialBtnList[i].SetSocialBtnImageAction(false);
                if (mSocialBtnList[i].GetSocialType == socialType)
                {
                    mSocialType = socialType;
                    mSocialBtnList[i].SetSocialBtnImageAction(true);
                }
            }
        }

        public void ChoiceEmoji(EmojiType emoji)
        {
            for (int i = 0; i < mEmojiList.Count; i++)
            {
                mEmojiList[i].SetChoiceBoxImageAction(false);
                if (mEmojiList[i].GetEmojiType == emoji)
                {
                    mEmojiType = emoji;
                    mEmojiList[i].SetChoiceBoxImageAction(true);
                }
            }
        }

        public void ChoicePhrase(string phrase)
        {
            for (int i = 0; i < mPhraseBtnList.Count; i++)
            {
                mPhraseBtnList[i].SetChoiceBoxImageAction(false);
                // Phrases are matched by exact string equality; the emoji and tab methods above
                // follow the same clear-then-highlight pattern.
                if (mPhraseBtnList[i].PhraseStr == phrase)
                {
                    mPhraseStr = phrase;
                    mPhraseBtnList[i].SetChoiceBoxImageAction(true);
                }
            }
        }
    }
}
