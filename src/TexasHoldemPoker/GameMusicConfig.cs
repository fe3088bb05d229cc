/*
 * Serves audio clips from a ScriptableObject asset through static lookups. These are background
 * music by panel, action sounds by player action and outfit gender, raise sounds by raise action
 * and outfit gender, and one chip sound. Each lookup first calls LoadGameMuiceConfig, which loads
 * the asset once and caches it in the static mConfig, then scans the matching inspector list for
 * the first hit. A missing asset or no match yields null, so callers must handle a null clip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// LoadGameMuiceConfig only picks up the instance saved as Config/GameMusicConfig inside a
    /// Resources folder.
    /// </summary>
    [CreateAssetMenu]
    public class GameMusicConfig : ScriptableObject
    {
        /// <summary>
        /// 不同游戏模式背景音乐
        /// </summary>
        [Header("背景音乐")]
        [SerializeField]
        private List<BGMuice> mBGMuiceList;
        /// <summary>
        /// 下注音效
        /// </summary>
        [Header("下注音效")]
        [SerializeField]
        private List<PlayerBotMusic> mPlayerBotMusicList;
        /// <summary>
        /// 加注音效
        /// </summary>
        [Header("加注音效")]
        [SerializeField]
        private List<RaiseSoundEffect> mRaiseSoundEffectList;
        /// <summary>
        /// 筹码音效
        /// </summary>
        [Header("筹码音效")]
        [SerializeField]
        private AudioClip mChipAudioClip;

        /// <summary>
        /// 静态对象
        /// </summary>
        public static GameMusicConfig mConfig;
        /// <summary>
        /// 获取音频静态对象
        /// </summary>
        /// <returns></returns>
        public static GameMusicConfig LoadGameMuiceConfig()
        {
            // Loads on first use and caches the result. A failed load leaves mConfig null, so each
            // later call retries, and assigning the public mConfig directly swaps the instance for
            // every lookup.
            if (mConfig == null)
            {
                mConfig = Resources.Load<GameMusicConfig>("Config/GameMusicConfig");
            }
            return mConfig;
        }
        /// <summary>
        /// 获取筹码音乐
        /// </summary>
        /// <returns></returns>
        public static AudioClip GetChipMusic()
        {
            GameMusicConfig mGameMusicConfig = LoadGameMuiceConfig();
            if (mGameMusicConfig != null)
            {
                return mGameMusicConfig.mChipAudioClip;
            }
            return null;
        }
        /// <summary>
        /// 获取背景音乐
        /// </summary>
        /// <param name="_panelName"></param>
        /// <returns></returns>
        public static AudioClip GetGameBGMusic(PanelName _panelName)
        {
            GameMusicConfig mGameMusicConfig = LoadGameMuiceConfig();
            if (mGameMusicConfig != null)
            {
                for (int i = 0; i < mGameMusicConfig.mBGMuiceList.Count; i++)
                {
                    // The first entry for a panel wins, so later entries for the same panel are
                    // never reached.
                    if (_panelName == mGameMusicConfig.mBGMuiceList[i].mPanelName)
                    {
                        return mGameMusicConfig.mBGMuiceList[i].mAudioClip;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取玩家动作音效
        /// </summary>
        /// <param name="_playerAction"></param>
        /// <param name="_outfitGender"></param>
        /// <returns></returns>
        public static AudioClip GetGamePlayerMusic(PlayerAction _playerAction, OutfitGender _outfitGender)
        {
            GameMusicConfig mGameMusicConfig = LoadGameMuiceConfig();
            if (mGameMusicConfig != null)
            {
                for (int i = 0; i < mGameMusicConfig.mPlayerBotMusicList.Count; i++)
                {
                    if (_playerAction == mGameMusicConfig.mPlayerBotMusicList[i].mPlayerAction)
                    {
                        // Both keys must match: an entry with the right action but another gender
                        // is skipped and the scan continues.
                        if (_outfitGender == mGameMusicConfig.mPlayerBotMusicList[i].mOutfitGender)
                        {
                            return mGameMusicConfig.mPlayerBotMusicList[i].mAudioClip;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取加注音乐
        /// </summary>
        /// <param name="_raiseSoundEffectAction"></param>
        /// <param name="_outfitGender"></param>
        /// <returns></returns>
        public static AudioClip GetRaiseSoundEffectList(RaiseSoundEffectAction _raiseSoundEffectAction, OutfitGender _outfitGender)
        {
            GameMusicConfig mGameMusicConfig = LoadGameMuiceConfig();
            if (mGameMusicConfig != null)
            {
                for (int i = 0; i < mGameMusicConfig.mRaiseSoundEffectList.Count; i++)
                {
                    // Same two-key match as GetGamePlayerMusic, applied to the raise list.
                    if (_raiseSoundEffectAction == mGameMusicConfig.mRaiseSoundEffectList[i].mRaiseSoundEffectAction)
                    {
                        if (_outfitGender == mGameMusicConfig.mRaiseSoundEffectList[i].mOutfitGender)
                        {
                            return mGameMusicConfig.mRaiseSoundEffectList[i].mAudioClip;
                        }
                    }
                }
            }
            return null;
        }
    }
}
