/*
 * Supplies player and croupier animation entries from a ScriptableObject loaded from Resources at
 * "Config/PlayerAnimationConfig". Each getter scans its list and returns the first entry whose
 * action equals the one requested. It returns null if nothing matches or the asset fails to load.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class PlayerAnimationConfig : ScriptableObject
    {
        [Header("男生动作")]
        [SerializeField] List<PlayerAnimation> mManAnimationList;
        [Header("荷官动作")]
        [SerializeField] List<CroupierAnimation> mCroupierAnimationList;



        /// <summary>
        /// LoadPlayerAnimationConfig checks this field but does not assign it, so while it is null
        /// each getter loads through Resources.
        /// </summary>
        public static PlayerAnimationConfig mConfig;
        public static PlayerAnimationConfig LoadPlayerAnimationConfig()
        {
            if (mConfig == null)
            {
                return Resources.Load<PlayerAnimationConfig>("Config/PlayerAnimationConfig");
            }
            return mConfig;
        }
        public static PlayerAnimation GetPlayerAnimation(PlayerAction playerAction)
        {
            PlayerAnimationConfig playerAnimationConfig = LoadPlayerAnimationConfig();
            if (playerAnimationConfig != null)
            {
                for (int i = 0; i < playerAnimationConfig.mManAnimationList.Count; i++)
                {
                    // Only mManAnimationList is searched, so every PlayerAction resolves against
                    // this single list.
                    if (playerAnimationConfig.mManAnimationList[i].mPlayerAction == playerAction)
                    {
                        return playerAnimationConfig.mManAnimationList[i];
                    }
                }
            }
            return null;
        }

        public static CroupierAnimation GetCroupierAnimation(CroupierAction action)
        {
            PlayerAnimationConfig playerAnimationConfig = LoadPlayerAnimationConfig();
            if (playerAnimationConfig != null)
            {
                for (int i = 0; i < playerAnimationConfig.mCroupierAnimationList.Count; i++)
                {
                    // This returns the whole CroupierAnimation entry and does not touch
                    // GameObjectConfig's croupier name list.
                    if (playerAnimationConfig.mCroupierAnimationList[i].mCroupierAction == action)
                    {
                        return playerAnimationConfig.mCroupierAnimationList[i];
                    }
                }
            }
            return null;
        }
    }
}
