using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Asset at Resources/Config/SocialConfig: the emojis (type, the name sent in 132, sprite) and the
    /// stock phrases of the social panel.
    /// </summary>
    [CreateAssetMenu]
    public class SocialConfig : ScriptableObject
    {
        [Header("表情")]
        [SerializeField] List<EmojiInfo> mEmojiInfoList;
        [Header("短语")]
        [SerializeField] List<string> mPhraseList;

        public static SocialConfig mConfig;

        public static SocialConfig LoadSocialConfig()
        {
            if (mConfig == null)
            {
                mConfig = Resources.Load<SocialConfig>("Config/SocialConfig");
            }
            return mConfig;
        }

        /// <summary>The stock phrases, in panel order.</summary>
        public static List<string> PhraseList
        {
            get
            {
                SocialConfig config = LoadSocialConfig();
                return config != null && config.mPhraseList != null ? config.mPhraseList : new List<string>();
            }
        }

        /// <summary>The sprite of the emoji sent under this name; null when none has it.</summary>
        public static Sprite GetEmojiSprite(string emojiName)
        {
            SocialConfig config = LoadSocialConfig();
            if (config != null && config.mEmojiInfoList != null)
            {
                for (int i = 0; i < config.mEmojiInfoList.Count; i++)
                {
                    if (config.mEmojiInfoList[i].mEmojiName == emojiName)
                    {
                        return config.mEmojiInfoList[i].mSprite;
                    }
                }
            }
            return null;
        }

        /// <summary>The name an emoji is sent under; the enum name when the config has no entry.</summary>
        public static string GetEmojiString(EmojiType emojiType)
        {
            SocialConfig config = LoadSocialConfig();
            if (config != null && config.mEmojiInfoList != null)
            {
                for (int i = 0; i < config.mEmojiInfoList.Count; i++)
                {
                    if (config.mEmojiInfoList[i].mEmojiType == emojiType)
                    {
                        return config.mEmojiInfoList[i].mEmojiName;
                    }
                }
            }
            return emojiType.ToString();
        }
    }
}
