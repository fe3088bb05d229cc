/*
 * Maps each TipsType to its tip text through a ScriptableObject loaded from Resources at
 * "Config/GameTipsTextConfig". It returns the text of the first entry whose type matches.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class GameTipsTextConfig : ScriptableObject
    {
        [Header("提示链表")]
        [SerializeField] List<TipsText> mTipsTextList;

        public static GameTipsTextConfig mConfig;


        public static GameTipsTextConfig LoadGameTipsTextConfig()
        {
            if (mConfig == null)
            {
                return Resources.Load<GameTipsTextConfig>("Config/GameTipsTextConfig");
            }
            return mConfig;
        }

        public static string GetTipsText(TipsType _tipsType)
        {
            GameTipsTextConfig gameTipsTextConfig = LoadGameTipsTextConfig();
            if (gameTipsTextConfig != null)
            {
                for (int i = 0; i < gameTipsTextConfig.mTipsTextList.Count; i++)
                {
                    if (gameTipsTextConfig.mTipsTextList[i].mTipsType == _tipsType)
                    {
                        return gameTipsTextConfig.mTipsTextList[i].mTips;
                    }
                }
            }
            // string.Empty stands for both an unknown tip type and a missing asset.
            return string.Empty;
        }

    }
}
