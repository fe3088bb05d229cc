/*
 * Holds the poker table's prefabs, sprites and lookup tables in a Unity ScriptableObject asset and
 * serves them through static members, so callers never keep a reference to the asset. Every static
 * accessor goes through LoadGameObjectConfig, which returns mConfig when it is set and otherwise
 * loads the asset from Resources at "Config/GameObjectConfig". Most lookups scan one serialized
 * list in order and return the first entry whose key matches. When nothing matches or the asset
 * fails to load, they fall back to null, AtPresentBotAction.None or "None". Player animation names
 * alone go through dictionaries that InitializeCache builds on first use.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class GameObjectConfig : ScriptableObject
    {        
        [Header("德州扑克房间")]
        [SerializeField] GameObject mTexasPokerRoom;
        [Header("牌桌")]
        [SerializeField] GameObject mTexasDesk;
        [Header("玩家头像")]
        [SerializeField] Sprite mPlayerHeadImage;
        [Header("玩家预制体")]
        [SerializeField] GameObject mPlayerInitObject;
        [Header("庄主码")]
        [SerializeField] GameObject mMastersCode;
        [Header("筹码类别")]
        [SerializeField] List<ChipObject> mChipObjectList;
        [Header("筹码摞")]
        [SerializeField] GameObject mStackChips;
        [Header("下注筹码点")]
        [SerializeField] GameObject mBetChipPoints;
        [Header("结算玩家信息")]
        [SerializeField] GameObject mPlayerHaveShewdown; //结算玩家
        [Header("牌的预制体")]
        [SerializeField] List<CardPerfabInfo> mCardSuitList; //牌的预制体，牌的数值
        [Header("假牌")]
        [SerializeField] GameObject mCounterfeitCard;
        [Header("玩家的假牌池")]
        [SerializeField] GameObject mPlayerCardPool;
        [Header("玩家的隐藏筹码池")]
        [SerializeField] GameObject mPlayerChipsPool;
        [Header("当前下注轮次")]
        [SerializeField] List<GameBotAction> mGameBotActionList;

        [Header("数字图片")]
        [SerializeField] List<NumberClass> mNumberClassList;
        [Header("动画名称")]
        [SerializeField] List<AnimatorNameClass> mAnimatorNameClassList;
        [Header("荷官的动画名称")]
        [SerializeField] List<CroupierAnimatorNameClass> mCroupierAnimatorNameClassList;
        /// <summary>
        /// GetGameStageInfo takes only mAtPresentBotAction from these entries and resets the other
        /// fields.
        /// </summary>
        [Header("游戏局内状态")]
        [SerializeField] List<GameStageInfo> mGameStageInfoList;
        [Header("离线状态")]
        [SerializeField] List<SitOutClass> mSitOutClassList;
        [Header("参加状态")]
        [SerializeField] List<ParticipateAction> mParticipateAction;


        /// <summary>
        /// Each of these properties goes through LoadGameObjectConfig on every access instead of
        /// keeping its own reference.
        /// </summary>
        public static List<CardPerfabInfo> CardSuitList => LoadGameObjectConfig().mCardSuitList;
        public static GameObject PlayerCardPool => LoadGameObjectConfig().mPlayerCardPool;
        public static GameObject CounterfeitCard => LoadGameObjectConfig().mCounterfeitCard;
        public static GameObject MastersCode => LoadGameObjectConfig().mMastersCode;
        public static GameObject TexasPokerRoom => LoadGameObjectConfig().mTexasPokerRoom;
        public static GameObject PlayerChipsPool => LoadGameObjectConfig().mPlayerChipsPool;
        public static GameObject StackChips => LoadGameObjectConfig().mStackChips;
        public static GameObject BetChipPoints => LoadGameObjectConfig().mBetChipPoints;
        public static GameObject LoadTexasDesk => LoadGameObjectConfig().mTexasDesk;
        public static Sprite GetPlayerHaedImage => LoadGameObjectConfig().mPlayerHeadImage;
        public static GameObject PlayerHaveShewdown => LoadGameObjectConfig().mPlayerHaveShewdown;
        public static List<AnimatorNameClass> AnimatorNameClassList => LoadGameObjectConfig().mAnimatorNameClassList;

        /// <summary>
        /// LoadGameObjectConfig checks this field before loading; it is not assigned here.
        /// </summary>
        public static GameObjectConfig mConfig;

        public static GameObjectConfig LoadGameObjectConfig()
        {
            if (mConfig == null)
                return Resources.Load<GameObjectConfig>("Config/GameObjectConfig");
            return mConfig;
        }

        /// <summary>
        /// InitializeCache builds these three dictionaries together; _animationNameDict being
        /// non-null marks all three as built.
        /// </summary>
        private static Dictionary<PlayerAction, AnimatorNameClass> _animationNameDict;
        private static Dictionary<PlayerAction, string> _animationNameCache;
        private static Dictionary<PlayerAction, AnimationClip> _animationClipCache;
        private static void InitializeCache()
        {
            var config = LoadGameObjectConfig();
            // Returns early if the asset is missing or the caches already exist, so the
            // dictionaries are filled only once, from the first asset that loads.
            if (config == null || _animationNameDict != null) return;

            _animationNameDict = new Dictionary<PlayerAction, AnimatorNameClass>();
            _animationNameCache = new Dictionary<PlayerAction, string>();
            _animationClipCache = new Dictionary<PlayerAction, AnimationClip>();

            foreach (var anim in config.mAnimatorNameClassList)
            {
                // These use indexer assignment rather than Add, so a repeated mPlayerAction
                // replaces the earlier entry instead of throwing.
                _animationNameDict[anim.mPlayerAction] = anim;
                _animationNameCache[anim.mPlayerAction] = anim.mAnimationName;
                _animationClipCache[anim.mPlayerAction] = anim.mAnimationClip;
            }
        }


        /// <summary>
        /// 获取玩家预制体
        /// </summary>
        /// <returns></returns>
        public static GameObject LoadPlayerInfo()
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                return temp.mPlayerInitObject;
            }
            return null;
        }
        

        /// <summary>
        /// 获取筹码的预制体
        /// </summary>
        /// <param name="_chipType"> 筹码类别 </param>
        /// <returns></returns>
        public static GameObject LoadChipObject(ChipType _chipType)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                // The predicate matches on chip type only, and the prefab is read from the matched
                // entry.
                return temp.mChipObjectList.Find(s => { return s.mChipType == _chipType; }).mChipObject;
            }
            return null;
        }

        /// <summary>
        /// 获取牌的信息
        /// </summary>
        /// <param name="_card"></param>
        /// <returns></returns>
        public static CardPerfabInfo GetCardPerfabInfo(Card _card)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                // A null card yields null without scanning the list.
                if (_card != null)
                {
                    for (int i = 0; i < temp.mCardSuitList.Count; i++)
                    {
                        // Card.Type is compared through a cast to CardSuit, so a match depends on
                        // the two enums sharing numeric values.
                        if (temp.mCardSuitList[i].mCardNumber == _card.CardNumber && temp.mCardSuitList[i].mSuit == (CardSuit)_card.Type)
                        {
                            return temp.mCardSuitList[i];
                        }
                    }
                }                
            }
            return null;
        }
        

        /// <summary>
        /// Uses the same number-and-suit match as GetCardPerfabInfo but takes the suit directly and
        /// returns only the prefab; it returns null when no entry matches.
        /// </summary>
        public static GameObject LoadCard(int _index,CardSuit _cardSuit)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mCardSuitList.Count; i++)
                {
                    if (temp.mCardSuitList[i].mCardNumber == _index && temp.mCardSuitList[i].mSuit == _cardSuit)
                    {                      
                        return temp.mCardSuitList[i].mCardPerfab;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Sprite counterpart of LoadCard, used for UI card images.
        /// </summary>
        public static Sprite LoadUICard(int _index, CardSuit _cardSuit)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mCardSuitList.Count; i++)
                {
                    if (temp.mCardSuitList[i].mCardNumber == _index && temp.mCardSuitList[i].mSuit == _cardSuit)
                    {
                        return temp.mCardSuitList[i].mCardSprite;
                    }
                }
            }
            return null;
        }
       
        /// <summary>
        /// 获取当前玩家行动的状态
        /// </summary>
        /// <param name="_actionName"></param>
        /// <returns></returns>
        public static AtPresentBotAction GetAtPresentBotAction(string _actionName)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mGameBotActionList.Count; i++)
                {
                    // This is an exact, case-sensitive string comparison; an unknown name reaches
                    // the AtPresentBotAction.None fallback.
                    if (temp.mGameBotActionList[i].mBotName == _actionName)
                    {
                        return temp.mGameBotActionList[i].mAtPresentBotAction;
                    }
                }
            }
          return AtPresentBotAction.None;
        }

        /// <summary>
        /// 通过当前的枚举值获取名字
        /// </summary>
        /// <param name="_atPresentBotAction"></param>
        /// <returns></returns>
        public static string GetAtPresentBotAction(AtPresentBotAction _atPresentBotAction)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mGameBotActionList.Count; i++)
                {
                    // This is the reverse of the string overload: the first entry that holds this
                    // action supplies its name.
                    if (temp.mGameBotActionList[i].mAtPresentBotAction == _atPresentBotAction)
                    {
                        return temp.mGameBotActionList[i].mBotName;
                    }
                }
            }
            return "None";
        }
        /// <summary>
        /// 获取下一个动作的状态
        /// </summary>
        /// <param name="_atPresentBotAction"></param>
        /// <returns></returns>
        public static string NestAtPresentBotAction(AtPresentBotAction _atPresentBotAction)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mGameBotActionList.Count; i++)
                {
                    // Takes the first entry for the action and returns the name of the entry right
                    // after it; for example, with entries A, B, C in that order, passing B's
                    // action yields C's name.
                    if (temp.mGameBotActionList[i].mAtPresentBotAction == _atPresentBotAction)
                    {
                        // The last entry has no next stage, so it gives "None".
                        return i + 1 < temp.mGameBotActionList.Count ? temp.mGameBotActionList[i + 1].mBotName : "None";
                    }
                }
            }
            // An action that is not in the list also gives "None".
            return "None";
        }


        /// <summary>
        /// 获取数字的图片
        /// </summary>
        /// <param name="_number"></param>
        /// <returns></returns>
        public static Sprite GetNumberSprite(int _number)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mNumberClassList.Count; i++)
                {
                    // Exact match on mNumber; a number with no configured sprite returns null.
                    if (temp.mNumberClassList[i].mNumber == _number)
                    {
                        return temp.mNumberClassList[i].mNumberSprite;
                    }
                }
            }
            return null;
        }
        

        /// <summary>
        /// 获取动画的名称
        /// </summary>
        /// <param name="_Action"></param>
        /// <returns></returns>
        public static string GetAnimationName(PlayerAction _Action)
        {
            // Builds the caches on first use and then answers from the dictionary; an action
            // without a configured name gives null.
            InitializeCache();
            return _animationNameCache.TryGetValue(_Action, out var name) ? name : null;
        }
        


        public static Sprite GetSitOutSprite(PlayerSitOut _playerSitOut)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mSitOutClassList.Count; i++)
                {
                    // The first entry for the sit-out state supplies the sprite; otherwise the
                    // result is null.
                    if (temp.mSitOutClassList[i].mPlayerSitOut == _playerSitOut)
                    {
                        return temp.mSitOutClassList[i].mSitOutSprite;
                    }
                }
            }
            return null;
        }

        public static ParticipateAction GetParticipateAction(bool _bool)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mParticipateAction.Count; i++)
                {
                    // Returns the whole entry whose mBool equals the flag, so only two entries can
                    // ever be reached: the first true one and the first false one.
                    if (temp.mParticipateAction[i].mBool == _bool)
                    {
                        return temp.mParticipateAction[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取荷官的动画名称
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static string GetCroupierAnimatorName(CroupierAction action)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mCroupierAnimatorNameClassList.Count; i++)
                {
                    // First match on the croupier action; null when the list has no entry for it.
                    if (temp.mCroupierAnimatorNameClassList[i].mCroupierAction == action)
                    {
                        return temp.mCroupierAnimatorNameClassList[i].mAnimationName;
                    }
                }
            }
            return null;
        }

        public static AnimationClip GetmCroupierAnimatorClip(CroupierAction action)
        {
            GameObjectConfig temp = LoadGameObjectConfig();
            if (temp != null)
            {
                for (int i = 0; i < temp.mCroupierAnimatorNameClassList.Count; i++)
                {
                    // Same scan as GetCroupierAnimatorName, but it returns the clip instead of the
                    // name.
                    if (temp.mCroupierAnimatorNameClassList[i].mCroupierAction == action)
                    {
                        return temp.mCroupierAnimatorNameClassList[i].mAnimationClip;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 把全局的动作信息返回
        /// </summary>
        /// <returns></returns>
        public static IReadOnlyList<GameStageInfo> GetGameStageInfo()
        {
            var gameConfig = LoadGameObjectConfig();
            // A missing asset yields an empty list rather than null, so callers can iterate
            // without a null check.
            if (gameConfig == null)
                return new List<GameStageInfo>(); // 返回空列表

            var list = new List<GameStageInfo>();
            foreach (var info in gameConfig.mGameStageInfoList)
            {
                // Each call builds new entries that carry only the stage action, with the collect,
                // public-card, showdown and game-over flags reset, so callers get a fresh set each
                // time and the asset's list is left untouched.
                list.Add(new GameStageInfo
                {
                    mAtPresentBotAction = info.mAtPresentBotAction,
                    mCollectChips = false,
                    mRequestPublicCard = false,
                    mHaveShowdownAction = HaveShowdownAction.None,
                    mGameOver = false
                });
            }
            return list;

        }
    }
}
