/*
 * Serves pop-up UI settings from a ScriptableObject loaded from Resources at
 * "Config/GamePopUIConfig": the main-screen tip prefab and three tables keyed by player count.
 * Each lookup scans its table for an entry whose mPlayerCount equals the requested count exactly
 * and returns the first one. It returns null when there is no such entry or the asset is missing,
 * and never falls back to the nearest count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class GamePopUIConfig : ScriptableObject
    {
        [Header("主界面消息通知")]
        [SerializeField] GameObject mGameMainTips;
        [Header("根据玩家数量确定结算界面高度")]
        [SerializeField] List<HaveShowdownContext> mHaveShowdownContextList;
        [Header("根据玩家数量确定历史记录高度")]
        [SerializeField] List<OperatingRecordContent> mOperatingRecordContentList;
        [Header("比賽結束玩家基本数量Rank高度")]
        [SerializeField] List<SettlementContext> mSettlementContextList;

        public static GameObject GameMainTips => LoadGamePopUIConfig().mGameMainTips;


        /// <summary>
        /// LoadGamePopUIConfig checks this field but does not assign it, so while it is null each
        /// lookup loads through Resources.
        /// </summary>
        public static GamePopUIConfig mConfig;

        public static GamePopUIConfig LoadGamePopUIConfig()
        {
            if (mConfig == null)
            {
                return Resources.Load<GamePopUIConfig>("Config/GamePopUIConfig");
            }
            return mConfig;
            
        }

        /// <summary>
        /// 根据玩家数量获取界面信息
        /// </summary>
        /// <param name="_playerCount"></param>
        /// <returns></returns>
        public static HaveShowdownContext GetHaveShowdownContext(int _playerCount)
        {
            GamePopUIConfig temp = LoadGamePopUIConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mHaveShowdownContextList.Count; i++)
                {
                    // For example, a request for 5 players returns only an entry whose
                    // mPlayerCount is exactly 5.
                    if (temp.mHaveShowdownContextList[i].mPlayerCount == _playerCount)
                    {
                        return temp.mHaveShowdownContextList[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 根据玩家数量获取界面信息
        /// </summary>
        /// <param name="_playerCount"></param>
        /// <returns></returns>
        public static OperatingRecordContent GetOperatingRecordContent(int _playerCount)
        {
            GamePopUIConfig temp = LoadGamePopUIConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mOperatingRecordContentList.Count; i++)
                {
                    if (temp.mOperatingRecordContentList[i].mPlayerCount == _playerCount)
                    {
                        return temp.mOperatingRecordContentList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 根据玩家人数来获取结算界面的人数
        /// </summary>
        /// <param name="_playerCount"></param>
        /// <returns></returns>
        public static SettlementContext GetSettlementContext(int _playerCount)
        {
            GamePopUIConfig temp = LoadGamePopUIConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mSettlementContextList.Count; i++)
                {
                    if (temp.mSettlementContextList[i].mPlayerCount == _playerCount)
                    {
                        return temp.mSettlementContextList[i];
                    }
                }
            }
            return null;
        }
    }
}
