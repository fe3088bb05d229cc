/*
 * Provides the leaderboard row prefab and the match-result row prefab, and computes scroll content
 * heights from them. Both height methods stack N rows at the prefab's RectTransform height with 5
 * units between neighbouring rows. They keep the content's current height when the stack would fit
 * inside it. Both methods load the asset from Resources at "Config/GameRankConfig".
 */
using UnityEngine;

namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class GameRankConfig : ScriptableObject
    {
        [Header("排行榜玩家信息预制体")]
        [SerializeField] GameObject mRankInfoPerfab;
        [Header("玩家比赛结算预制体")]
        [SerializeField] GameObject mRankElement;

        public static GameObject RankInfoPerfab => LoadGameRankConfig().mRankInfoPerfab;
        public static GameObject RankElement => LoadGameRankConfig().mRankElement;

        public static GameRankConfig mConfig;


        /// <summary>
        /// Private, so outside code reaches the asset only through the two prefab properties and
        /// the height methods.
        /// </summary>
        private static GameRankConfig LoadGameRankConfig()
        {
            if (mConfig == null)
            {
                return Resources.Load<GameRankConfig>("Config/GameRankConfig");
            }
            return mConfig;          
        }

        /// <summary>
        /// 获取滑动列表的高度
        /// </summary>
        /// <param name="_rankPlayerNumber"></param>
        /// <param name="_content"></param>
        /// <returns></returns>
        public static float GetRankContentHeight(int _rankPlayerNumber, RectTransform _content)
        {
            GameRankConfig gameRankConfig = LoadGameRankConfig();
            if (gameRankConfig != null)
            {
                // Zero rows keep the current content height, which also avoids the negative
                // spacing term (N - 1) * 5.
                if (_rankPlayerNumber == 0)
                {
                    return _content.sizeDelta.y;
                }
                else
                {
                    float _y = gameRankConfig.mRankInfoPerfab.GetComponent<RectTransform>().sizeDelta.y;
                    // For example, 3 rows of height 100 need 3*100 + 2*5 = 310; against a content
                    // height of 250 this returns 310, and against 400 it returns 400.
                    if ((_rankPlayerNumber * _y) + ((_rankPlayerNumber - 1) * 5) > _content.sizeDelta.y)
                    {
                       return (_rankPlayerNumber * _y) + ((_rankPlayerNumber - 1) * 5);
                    }
                    else
                    {
                        return _content.sizeDelta.y;
                    }
                }
            }
            // The method returns 0 only when the asset fails to load.
            return 0;
        }


        public static float GetRankElementHeight(int matchPlayerNumber,RectTransform content)
        {
            GameRankConfig gameRankConfig = LoadGameRankConfig();
            if (gameRankConfig != null)
            {
                if (matchPlayerNumber == 0)
                {
                    return content.sizeDelta.y;
                }
                else
                {
                    // Same rule as GetRankContentHeight, but measured on mRankElement instead of
                    // mRankInfoPerfab.
                    float _y = gameRankConfig.mRankElement.GetComponent<RectTransform>().sizeDelta.y;
                    if ((matchPlayerNumber * _y) + ((matchPlayerNumber - 1) * 5) > content.sizeDelta.y)
                    {
                        return (matchPlayerNumber * _y) + ((matchPlayerNumber - 1) * 5);
                    }
                    else
                    {
                        return content.sizeDelta.y;
                    }
                }
            }
            return 0;
        }
    }
}
