using System.Collections.Generic;
using UnityEngine;
namespace TexasHoldemPoker
{
    /// <summary>
    /// const values are copied into calling code at compile time, so changing one means rebuilding
    /// every assembly that reads it.
    /// </summary>
    public class GameConst
    {
        public const int MaxGlobalControlCacheCount = 20;
        public const int WriteInSendMessage = 22;
    }
    /// <summary>
    /// One-byte message codes shared with the server, so values stay within 0–255 and must be
    /// unique. Changing a value breaks agreement with the peer. MatchTime (50) and MacthTime (126)
    /// are two separate codes.
    /// </summary>
    public class ActionNum
    {
        public const byte HandlerNum = 1; //每个牌局
        public const byte CloseRoom = 3;
        public const byte MatchTime = 50;
        public const byte ServiceResponse = 254;
        public const byte ErrorResponse = 255;
        public const byte ChooseSeat = 98;
        public const byte RoomInfo = 99;
        public const byte JoinRoom = 100;
        public const byte EntryFailed = 101;
        public const byte HandId = 102;
        public const byte PlayerCarddisplayCompleted = 103;
        public const byte BlindBottomPour = 104;
        public const byte DealCard = 105;
        public const byte BottomPour = 106;
        public const byte CollectChips = 107;
        public const byte PublicCard = 108;
        public const byte HaveShowdown = 109;
        public const byte HasAlreadyTakenSeat = 110;
        public const byte PublicCarddisplayCompleted = 111;
        public const byte ExitRoom = 112;
        public const byte CurrentGameOver = 113;
        public const byte RespiratorySystem = 114;
        public const byte AddChip = 115;
        public const byte BetsUser = 116;
        public const byte PlayerInsufficientChips = 117;
        public const byte Operatingecord = 118;
        public const byte PlayerGameAction = 119;
        public const byte Set = 120;
        public const byte UpdateSet = 121;
        public const byte NextBotPlayer = 122;
        public const byte GlobalControl = 123;
        public const byte PleaseExitGame = 124;
        public const byte CancelEscrow = 125;
        public const byte MacthTime = 126;
        public const byte Ranking = 127; //最后点击排行
        public const byte DediciencyChips = 128;
        /// <summary>
        /// 129 is skipped, so code handling cannot assume the values are contiguous.
        /// </summary>
        public const byte AbNormalTerminationGameOver = 130; //异常游戏结束
        public const byte MachSettlement = 131; //提前结算
        public const byte Emoji = 132;     //表情
        public const byte Phrase = 133;     //短语
    }
    /// <summary>
    /// Byte codes, matching the byte type of LastBot.mBotAction. StartBot (0) starts the bot and is
    /// not a move. The moves Fold through Check are 1–4.
    /// </summary>
    public class BotAction
    {
        public const byte StartBot = 0;
        public const byte Fold = 1;
        public const byte Call = 2;
        public const byte Raise = 3;
        public const byte Check = 4;

    }
    /// <summary>
    /// These limits agree with each other: 180 prefabs × 50 chips caps a stack at 9000 chips, and
    /// 180 prefabs / 30 per pile gives the 6-pile maximum.
    /// </summary>
    public class ROOM_INFO
    {
        /// <summary>
        /// GetStackchipCount and GetPileChips use the literals 50, 180, 30 and 6 rather than these
        /// constants, so change both places together.
        /// </summary>
        public const int MAXIMUM_LOADING_QUANTITY_CHIPS = 180;
        // 每个筹码预制体等同筹码数量  
        public const int CHIP_PERFAB_EQUICALENT_CHIP_NUMBER = 50;
        // 堆筹码普通筹码数量
        public const int SRACK_CHIPS_QUANTITY_CHIPS = 30;
        //最大装载堆数 
        public const int MAXIMUN_LOADING_START_CHIPS_NUMBER = 6;
        public const int CROUPIER_SHOW_CHIPS_COUNT = 240;
    }
    /// <summary>
    /// 进入房间启动协议返回数据
    /// </summary>
    [System.Serializable]
    public class LaunchCode
    {
        /// <summary>
        /// 登录房间提交的code码
        /// </summary>
        public string code; 
        /// <summary>
        /// 进入房间的id
        /// </summary>
        public long room_id;
        public string rid;
        public string mobile;
        /// <summary>
        /// 登录密码
        /// </summary>
        public string password;
        /// <summary>
        /// 进入的用户id
        /// </summary>
        public string user_id;
        /// <summary>
        /// 进入的用户昵称
        /// </summary>
        public string nick;
        public string avatar;
    }
    /// <summary>
    /// 根据code 去换去用户id和token
    /// </summary>
    [System.Serializable]
    public class LoginTokenData
    {
        public int code;
        public string token;
        /// <summary>
        /// 用户id
        /// </summary>
        public int id;
    }
    [System.Serializable]
    public class GridInfoData
    {
        /// <summary>
        /// 行
        /// </summary>
        public int mRow;
        /// <summary>
        /// 列
        /// </summary>
        public int mCol;
    }
    /// <summary>
    /// 网格颜色
    /// </summary>
    [System.Serializable]
    public class GridColor
    {
        /// <summary>
        /// 网格类型
        /// </summary>
        public GridType mGridType;
        /// <summary>
        /// 网格颜色
        /// </summary>
        public Color mColor;
    }
    /// <summary>
    /// 面板名字 与 对象
    /// </summary>
    [System.Serializable]
    public class PanelName_Obj
    {
        public string panel_name;
        /// <summary>
        /// 面板名字
        /// </summary>
        public PanelName Name;
        /// <summary>
        ///  面板类型
        /// </summary>
        public PanelObj_Type Obj_Type;
    }
    /// <summary>
    /// 面板名字 与 对象 与类型
    /// </summary>
    [System.Serializable]
    public class PanelObj_Type
    {
        /// <summary> 
        ///  界面存储对象信息
        /// </summary>
        public GameObject PanelObj;
        /// <summary>
        ///  界面类型
        /// </summary>
        public PanelType Type;
        /// <summary>
        /// 手动关闭 true  代表手动关闭 flase 代表自动关闭
        /// </summary>
        public bool mManualManipulation;
    }
    [System.Serializable]
    public class PlayerMode
    {
        public string mModeName;
        public GameObject mModeObject;
    }
    [System.Serializable]
    public class ChipObject
    {
        public ChipType mChipType;
        public GameObject mChipObject;
    }
    /// <summary>
    /// 卡片预制信息
    /// </summary>
    [System.Serializable]
    public class CardPerfabInfo
    {
        public int mCardNumber;
        public CardSuit mSuit;
        public Sprite mCardSprite;
        /// <summary>
        /// 卡片预制体
        /// </summary>
        public GameObject mCardPerfab;
    }
    /// <summary>
    /// This class is not marked Serializable, so Unity neither shows nor saves it. It exists only
    /// at runtime.
    /// </summary>
    public class PlayerCardInfo
    {
        public string mUserId;
        public Card mCard;
        /// <summary>
        /// 是否展示
        /// </summary>
        public bool mShow;
    }
    /// <summary>
    /// 游戏机器信息
    /// </summary>
    [System.Serializable]
    public class GameBotAction
    {
        public string mBotName;
        public AtPresentBotAction mAtPresentBotAction;
    }
    /// <summary>
    /// 动画帧数
    /// </summary>
    [System.Serializable]
    public class AnimationClipInfo
    {
        public AnimationClip mAnimationClip;
        /// <summary>
        /// 播放对应动画前执行的方法 名称
        /// </summary>
        public string mFuntionName;
    }
    [System.Serializable]
    public class PlayerAnimation
    {
        public string mAnimationName;
        public PlayerAction mPlayerAction;
        public List<AnimationClipInfo> mAnimationClipInfoList;
    }
    /// <summary>
    /// 荷官动计 信息
    /// </summary>
    [System.Serializable]
    public class CroupierAnimation
    {
        public string mAnimationName;
        public CroupierAction mCroupierAction;
        public List<AnimationClipInfo> mAnimationClipInfoList;
    }
    /// <summary>
    /// 赢家输赢筹码
    /// </summary>
    public class WinChip
    {
        /// <summary>
        /// 快补满的筹码预制的数量
        /// </summary>
        public int mRemainChipNumber;
        /// <summary>
        /// 心啊信息
        /// </summary>
        public List<GameObject> mWinChip;
    }
    /// <summary>
    /// 玩家下注数字详细信息
    /// </summary>
    [System.Serializable]
    public class NumberClass
    {
        public int mNumber;
        public Sprite mNumberSprite;
    }
    /// <summary>
    /// 玩家输入面板信息
    /// </summary>
    [System.Serializable]
    public class PlayerInputInfo
    {
        /// <summary>
        /// 中文英文介绍
        /// </summary>
        public IntroduceTypeChips mIntroduceTypeChips;
        /// <summary>
        /// 下注筹码信息
        /// </summary>
        public int mInputRatio;
    }
    /// <summary>
    /// 下注面板筹码数量详细信息
    /// </summary>
    [System.Serializable]
    public class NumberChipsStacked
    {
        public int mMaxBigBlindMultiplier;
        public int mMinBigBlindMultiplier;
        public int mChipsStacked;
    }
    /// <summary>
    /// 展示桌子上角色的Action
    /// </summary>
    [System.Serializable]
    public class CardBotAction
    {
        /// <summary>
        /// This field is an int while BotAction codes are bytes. The bytes widen implicitly when
        /// compared with it.
        /// </summary>
        public int mBotAction;
        public Sprite mBotActionImage;
        public Sprite mBotActionTextImage;
    }
    /// <summary>
    /// 动画名字
    /// </summary>
    [System.Serializable]
    public class AnimatorNameClass
    {
        public PlayerAction mPlayerAction;
        public string mAnimationName;
        public AnimationClip mAnimationClip;
    }
    /// <summary>
    /// 同步数据需要补全的数据
    /// </summary>
    public class GameStateMessage
    {
        /// <summary>
        /// 状态版本
        /// </summary>
        public int StateVersion;
        /// <summary>
        /// 游戏行为
        /// </summary>
        public GameAction Action;
    }
    /// <summary>
    /// 动画名字
    /// </summary>
    [System.Serializable]
    public class CroupierAnimatorNameClass
    {
        public string mAnimationName;
        public CroupierAction mCroupierAction;
        public AnimationClip mAnimationClip;
    }
    /// <summary>
    /// 摊牌输赢上下文
    /// </summary>
    [System.Serializable]
    public class HaveShowdownContext
    {
        /// <summary>
        /// 获取当前玩家的状态
        /// </summary>
        public int mPlayerCount;
        /// <summary>
        /// scroll view enabled = false 设置object active flase 会报接空 索引用bool切换
        /// </summary>
        public bool mScrollRectEnabled;
        /// <summary>
        /// context 大小
        /// </summary>
        public float mHaveShowdownContextHeight;
    }
    /// <summary>
    /// 操作记录
    /// </summary>
    [System.Serializable]
    public class OperatingRecordContent
    {
        /// <summary>
        /// 获取当前玩家的状态
        /// </summary>
        public int mPlayerCount;
        /// <summary>
        /// scroll view enabled = false 设置object active flase 会报接空 索引用bool切换
        /// </summary>
        public bool mScrollRectEnabled;
        /// <summary>
        /// context 大小
        /// </summary>
        public float mOperatingRecordContentHeight;
    }
    /// <summary>
    /// 全局结算
    /// </summary>
    [System.Serializable]
    public class SettlementContext
    {
        /// <summary>
        /// 获取当前玩家的状态
        /// </summary>
        public int mPlayerCount;
        /// <summary>
        ///  scroll view enabled = false 设置object active flase 会报接空 索引用bool切换
        /// </summary>
        public bool mScrollRectEnabled;
        /// <summary>
        /// context 大小
        /// </summary>
        public float mSettlementContextHeight;
    }
    /// <summary>
    /// 最后一次保存的机器人
    /// </summary>
    public class LastBot
    {
        /// <summary>
        /// 玩家id
        /// </summary>
        public string mPlayerID;
        /// <summary>
        /// 当前的机器人
        /// </summary>
        public byte mBotAction;
        /// <summary>
        /// 当前最大下注
        /// </summary>
        public int mCurrentMaxBetAmount;
    }
    /// <summary>
    /// 字符串 --- bool
    /// </summary>
    [System.Serializable]
    public class DataBool
    {
        /// <summary>
        /// 字符串
        /// </summary>
        public string mString;
        /// <summary>
        /// bool值
        /// </summary>
        public bool mBool;
    }
    /// <summary>
    /// 离开玩家转换
    /// </summary>
    [System.Serializable]
    public class SitOutClass
    {
        public PlayerSitOut mPlayerSitOut;
        public Sprite mSitOutSprite;
    }
    /// <summary>
    /// 背景音乐
    /// </summary>
    [System.Serializable]
    public class BGMuice
    {
        /// <summary>
        /// 面板名字
        /// </summary>
        public PanelName mPanelName;
        /// <summary>
        /// 音频
        /// </summary>
        public AudioClip mAudioClip;
    }
    /// <summary>
    /// 不通玩家操作的性别
    /// </summary>
    [System.Serializable]
    public class PlayerBotMusic
    {
        /// <summary>
        /// 不同动作音效
        /// </summary>
        public PlayerAction mPlayerAction;
        /// <summary>
        /// 外型的类型
        /// </summary>
        public OutfitGender mOutfitGender;
        /// <summary>
        /// 动作音效
        /// </summary>
        public AudioClip mAudioClip;
    }
    /// <summary>
    /// 窗口变化信息
    /// </summary>
    [System.Serializable]
    public class ScreenInfo
    {
        /// <summary>
        /// GetScreenSprite takes the first entry whose mBool matches, so one entry per flag value
        /// is enough and later duplicates are ignored.
        /// </summary>
        public bool mBool;
        public Sprite mScreenSprite;
    }
    /// <summary>
    /// 加注音效
    /// </summary>
    [System.Serializable]
    public class RaiseSoundEffect
    {
        /// <summary>
        /// GetRaiseSoundEffectList needs both the action and the gender to match. A pair with no
        /// entry yields null.
        /// </summary>
        public RaiseSoundEffectAction mRaiseSoundEffectAction;
        /// <summary>
        /// 外型的类型
        /// </summary>
        public OutfitGender mOutfitGender;
        /// <summary>
        /// 动作音效
        /// </summary>
        public AudioClip mAudioClip;
    }
    /// <summary>
    /// 模型数据
    /// </summary>
    [System.Serializable]
    public class ReadyPlayerMeModel
    {
        /// <summary>
        /// Field names are the serialized keys, so renaming one stops it binding. createdAt and
        /// updatedAt stay raw strings; nothing here parses them.
        /// </summary>
        public string id;
        public string bodyType;
        public string outfitGender;
        public int outfitVersion;
        public string skinTone;
        public string createdAt;
        public string updatedAt;
    }
    /// <summary>
    /// 弹窗文字
    /// </summary>
    [System.Serializable]
    public class TipsText
    {
        public TipsType mTipsType;
        public string mTips;
    }
    /// <summary>
    /// 切博一下
    /// </summary>
    [System.Serializable]
    public class ParticipateAction
    {
        public bool mBool;
        public Sprite mSprite;
        public Color mColor;
    }
    /// <summary>
    /// 测试
    /// </summary>
    [System.Serializable]
    public class GameCrashedClass
    {
        public GameCrashed mGameCrashed;
        /// <summary>
        /// Read by GetGameCrashedBool. A GameCrashed value with no entry reads as true.
        /// </summary>
        public bool mbool;
    }
    /// <summary>
    /// 流程
    /// </summary>
    [System.Serializable]
    public class GameStageInfo
    {
        /// <summary>
        /// 当前行动的玩家
        /// </summary>
        public AtPresentBotAction mAtPresentBotAction;
        /// <summary>
        /// 一轮下注结束收集筹码
        /// </summary>
        public bool mCollectChips;
        /// <summary>
        /// 请求公共牌
        /// </summary>
        public bool mRequestPublicCard;
        /// <summary>
        /// 所有牌的玩家 开 和 赢的根据倍数计算
        /// </summary>
        public HaveShowdownAction mHaveShowdownAction;
        /// <summary>
        /// 这局牌过了 人少自动手操作
        /// </summary>
        public bool mGameOver;
    }
    /// <summary>
    /// 玩家头像
    /// </summary>
    [System.Serializable]
    public class AvatarSkin
    {
        /// <summary>
        /// This is matched exactly against a name stripped of the URL prefix and of ".glb"/".jpg",
        /// so store the bare id here.
        /// </summary>
        public string AvatarName;
        public Sprite AvatarSprite;
        public Gender Gender;
        public float SittingHeight;//坐姿身高
    }
    /// <summary>
    /// 比赛时间 时区
    /// </summary>
    [System.Serializable]
    public class MatchTimeZone
    {
        public string mMatchTimeZoneString;
        public TimeZone mMatchTimeZone;
    }
    /// <summary>
    /// 表情
    /// </summary>
    [System.Serializable]
    public class EmojiInfo
    {
        public EmojiType mEmojiType;
        public string mEmojiName;
        public Sprite mSprite;
    }
}
