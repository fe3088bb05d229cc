/*
 * Holds game-wide settings and live session state in one ScriptableObject asset, and exposes both
 * through static members. Every static member goes through LoadGameInfoConfig, which loads the
 * asset once and caches it in mConfig, so all callers share the same instance and the same player
 * maps. Inspector data is read through linear scans that return the first match or a fixed
 * default. This data covers the camera pose, a template Rigidbody and CapsuleCollider, and lookup
 * lists for bools, screen sprites, crash flags and avatar skins. Session data is written through
 * setters and upsert methods and read back through getters. It covers the local player, the hand
 * id, the room id and two player maps keyed by user id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The Assets create menu gets an entry for this type. LoadGameInfoConfig only finds the
    /// instance saved as Config/GameInfoConfig inside a Resources folder, so a copy stored
    /// elsewhere is never used by the static members below.
    /// </summary>
    [CreateAssetMenu]
    public class GameInfoConfig : ScriptableObject
    {
        /// <summary>
        /// 买票链接
        /// </summary>
        [Header("买票网站")]
        public string mBuyTicker = "\"https://tickets.example:9527/api/v1/land/buy?real=/api/v1/game/pokerticket/showpokerticket&quot;";
        /// <summary>
        /// Local player's data, assigned only through the static PlayerInfo setter. It has no
        /// SerializeField, so it starts null on a freshly loaded asset, and UpdatePlayerChair needs
        /// it assigned first.
        /// </summary>
        private PlayerInfo mPlayerInfo;
        /// <summary>
        /// 房间中玩家信息
        /// </summary>
        private Dictionary<string, PlayerInfo> mRoomPlayerInfoDic = new Dictionary<string, PlayerInfo>();
        /// <summary>
        /// 牌局id
        /// </summary>
        [Header("牌局id")]
        [SerializeField]
        private string mHandId;
        /// <summary>
        /// 进入房间的玩家信息
        /// </summary>
        [Header("进入房间的玩家信息")]
        private Dictionary<string, PlayerInfo> mJoinRoomPlayerDic = new Dictionary<string, PlayerInfo>();
        /// <summary>
        /// 进入的房间id
        /// </summary>
        [Header("进入的房间id")]
        [SerializeField]
        private string mJoinRoomID;
        /// <summary>
        /// avatar预制体
        /// </summary>
        [Header("avatar预制体")]
        [SerializeField]
        private GameObject mPlayerPerfab;
        /// <summary>
        /// 玩家动作控制器
        /// </summary>
        [Header("玩家的动画控制器")]
        [SerializeField]
        private Animator mAnimator;
        /// <summary>
        /// 玩家钢体信息
        /// </summary>
        [Header("钢体信息")]
        [SerializeField]
        private Rigidbody mPlayerRigidbody;
        /// <summary>
        /// 玩家的胶囊体碰撞体
        /// </summary>
        [Header("胶囊体信息")]
        [SerializeField]
        private CapsuleCollider mCapsuleCollider;
        /// <summary>
        /// 进入游戏摄像机位置
        /// </summary>
        [Header("进入游戏摄像机位置")]
        [SerializeField]
        private Vector3 mCameraPos;
        /// <summary>
        /// 进入摄像机朝向
        /// </summary>
        [Header("进入游戏摄像机朝向")]
        [SerializeField]
        private Vector3 mCameraRos;
        /// <summary>
        /// 摊牌牌的父级
        /// </summary>
        [Header("摊牌的时候牌的父级")]
        [SerializeField]
        private GameObject mCardPos;
        /// <summary>
        /// bool变换list
        /// </summary>
        [Header("bool变换list")]
        [SerializeField]
        private List<DataBool> mDataBoolList;
        /// <summary>
        /// 窗口变化list
        /// </summary>
        [Header("窗口变化list")]
        [SerializeField]
        private List<ScreenInfo> mScreenInfoList;
        /// <summary>
        /// 游戏是否异常中断 
        /// </summary>
        [Header("是否正常结束bool变化list")]
        [SerializeField]
        private List<GameCrashedClass> mGameCrashedClassList;
        /// <summary>
        /// 所有的头像
        /// </summary>
        [Header("头像list")]
        [SerializeField]
        private List<AvatarSkin> mAvatarSkinList;
        /// <summary>
        /// 静态对象
        /// </summary>
        public static GameInfoConfig mConfig;
         
        /// <summary>
        /// These getters dereference the loaded asset with no null check, so the asset must exist
        /// under Resources before any of them is read.
        /// </summary>
        public static string BuyTicker { get => LoadGameInfoConfig().mBuyTicker; }
        public static Animator PlayerAnimator { get => LoadGameInfoConfig().mAnimator; }
        public static GameObject CardPos { get => LoadGameInfoConfig().mCardPos; }
        /// <summary>
        /// 进入房间摄像机位置
        /// </summary>
        public static Vector3 CameraPos { get => LoadGameInfoConfig().mCameraPos; }
        /// <summary>
        /// 进入游戏摄像机朝向
        /// </summary>
        public static Vector3 CameraRos { get => LoadGameInfoConfig().mCameraRos; }
        public static int RoomPlayerInfoDicCount { get => LoadGameInfoConfig().mRoomPlayerInfoDic.Count; }
        /// <summary>
        /// Unity does not serialize Dictionary fields, so both player maps live only in memory and
        /// start empty. This getter and JoinRoomPlayerDic hand out the live dictionaries, so a
        /// caller that edits them changes the shared state.
        /// </summary>
        public static Dictionary<string, PlayerInfo> RoomPlayerInfoDic { get => LoadGameInfoConfig().mRoomPlayerInfoDic; }

        public static Dictionary<string, PlayerInfo> JoinRoomPlayerDic { get => LoadGameInfoConfig().mJoinRoomPlayerDic; }
        /// <summary>
        /// Builds a new list from the room map's values on every call. Adding to or removing from
        /// the result leaves the map untouched, but the PlayerInfo objects themselves are shared.
        /// </summary>
        public static List<PlayerInfo> RoomPlayerInfoList { get => new List<PlayerInfo>(LoadGameInfoConfig().mRoomPlayerInfoDic.Values); }
        public static string JoinRoomID
        {
            get { if (LoadGameInfoConfig().mJoinRoomID == string.Empty) { return string.Empty; } return LoadGameInfoConfig().mJoinRoomID; }
            set { LoadGameInfoConfig().mJoinRoomID = value; }

        }
        /// <summary>
        /// 玩家自身信息
        /// </summary>
        public static PlayerInfo PlayerInfo { get => LoadGameInfoConfig().mPlayerInfo; set => LoadGameInfoConfig().mPlayerInfo = value; }
        /// <summary>
        /// 牌局 i1d
        /// </summary>
        public static string HandId
        {
            get
            {
                if (LoadGameInfoConfig().mHandId == string.Empty)
                {
                    return string.Empty;
                }
                return LoadGameInfoConfig().mHandId;
            }
            set
            {
                // Unlike the getter, the setter tolerates a missing asset and simply drops the
                // value. It logs the previous hand id before overwriting it.
                GameInfoConfig config = LoadGameInfoConfig();
                if (config != null)
                {
                    Debugger.Log("config.mHandId   =  "+ config.mHandId);
                    if (value == string.Empty)
                    {
                        config.mHandId = string.Empty;
                        return;
                    }
                    config.mHandId = value;
                }
            }
        }
        // 更新玩家座位号
        public static void UpdatePlayerChair(WayPointType wayPointType)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Stores the enum's integer value as the chair number; for example, a WayPointType
                // member whose value is 3 sets PlayerChair to 3. This throws if mPlayerInfo has
                // not been assigned yet.
                config.mPlayerInfo.PlayerChair = (int)wayPointType;
            }
        }

        /// <summary>
        /// Lazy loader behind every static member: the first call loads the asset from Resources
        /// and caches it in mConfig, and later calls reuse it. If the load finds nothing, mConfig
        /// stays null and the next call tries again. Because mConfig is public, assigning it
        /// elsewhere replaces the instance that every member uses.
        /// </summary>
        private static GameInfoConfig LoadGameInfoConfig()
        {
            if (mConfig == null)
            {
                mConfig = Resources.Load<GameInfoConfig>("Config/GameInfoConfig");
                return mConfig;
            }
            return mConfig;
        }
        /// <summary>
        /// 获取堆筹码数量
        /// </summary>
        /// <param name="_dragInChip"></param>
        /// <returns></returns>
        public static int GetStackchipCount(int _dragInChip)
        {
            // Turns a chip amount into a count of chip prefabs. Each prefab stands for 50 chips
            // and the count is capped at 180; these literals equal
            // ROOM_INFO.CHIP_PERFAB_EQUICALENT_CHIP_NUMBER and
            // ROOM_INFO.MAXIMUM_LOADING_QUANTITY_CHIPS.
            if (LoadGameInfoConfig() != null)
            {
                if (_dragInChip / 50 < 180)
                {
                    switch (_dragInChip / 50)
                    {
                        // A quotient of 0 or 1 (amounts below 100) is raised to 2 prefabs; for
                        // example, 75 / 50 = 1 gives 2. Larger amounts pass through, so 5000 / 50
                        // = 100 gives 100. Integer division truncates toward zero.
                        case 0:
                        case 1:
                            return 2;
                    }

                    return _dragInChip / 50;
                }
                // Reached when the quotient is 180 or more; for example, 9000 / 50 = 180 is not
                // below 180, so the cap of 180 is returned.
                return 180;
            }
            // Returns 0 only when the asset failed to load.
            return 0;
        }
        /// <summary>
        /// 获取堆筹码数量
        /// </summary>
        /// <param name="_dragInChip"></param>
        /// <returns></returns>
        public static int GetPileChips(int _dragInChip)
        {
            if (LoadGameInfoConfig() != null)
            {
                if (_dragInChip / 50 < 180)
                {
                    // Gives one stack per 30 prefabs, plus one; for example, 3000 chips give 60
                    // prefabs, and 60 / 30 + 1 = 3 stacks. The largest uncapped quotient, 179,
                    // gives 179 / 30 + 1 = 6, which equals the cap of 6 returned below. The
                    // literals match ROOM_INFO.SRACK_CHIPS_QUANTITY_CHIPS and
                    // ROOM_INFO.MAXIMUN_LOADING_START_CHIPS_NUMBER.
                    return (_dragInChip / 50 / 30) + 1;
                }
                return 6;
            }
            // At least one stack is reported even when the asset failed to load.
            return 1;
        }
        /// <summary>
        /// 获取bool
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool GetBool(string _string)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // Linear scan of the inspector list in which the first entry whose string equals
                // _string wins, so later duplicates are never read. An unknown string or a missing
                // asset yields false.
                for (int i = 0; i < mGameInfoConfig.mDataBoolList.Count; i++)
                {
                    if (mGameInfoConfig.mDataBoolList[i].mString == _string)
                    {
                        return mGameInfoConfig.mDataBoolList[i].mBool;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="_bool"></param>
        /// <returns></returns>
        public static string GetBoolString(bool _bool)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // Reverse lookup that returns the string of the first entry holding the requested
                // bool. With no such entry, or no asset, the literal "false" comes back even when
                // _bool is true.
                for (int i = 0; i < mGameInfoConfig.mDataBoolList.Count; i++)
                {
                    if (mGameInfoConfig.mDataBoolList[i].mBool == _bool)
                    {
                        return mGameInfoConfig.mDataBoolList[i].mString;
                    }
                }
            }
            return "false";
        }
        /// <summary>
        /// 更新进入房间玩家信息
        /// </summary>
        /// <param name="_playerInfo"></param>
        public static void AddJoinRoomPlayerList(PlayerInfo _playerInfo)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // Upsert keyed by UserId: a player who joins again replaces the earlier entry
                // instead of making Dictionary.Add throw. _playerInfo and its UserId must not be
                // null.
                if (!mGameInfoConfig.mJoinRoomPlayerDic.ContainsKey(_playerInfo.UserId))
                {
                    mGameInfoConfig.mJoinRoomPlayerDic.Add(_playerInfo.UserId, _playerInfo);
                }
                else
                {
                    mGameInfoConfig.mJoinRoomPlayerDic[_playerInfo.UserId] = _playerInfo;
                }
            }
        }
        /// <summary>
        /// 获取用户昵称
        /// </summary>
        /// <param name="_userId"></param>
        /// <returns></returns>
        public static string GetPlayerName(string _userId)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            // Names are looked up in the join map, not the room map, so a user id present only in
            // the room map resolves to an empty string.
            if (mGameInfoConfig != null && mGameInfoConfig.mJoinRoomPlayerDic.ContainsKey(_userId))
            {
                return mGameInfoConfig.mJoinRoomPlayerDic[_userId].NikeName;
            }
            return string.Empty;
        }
        /// <summary>
        /// 设置进入房间中所有的玩家
        /// </summary>
        /// <param name="playerInfoList"></param>
        public static void SetRoomPlayerInfo(Google.Protobuf.Collections.MapField<string, PlayerInfo> playerInfoList)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // A null map empties the room map and stops. Otherwise the map is cleared and
                // rebuilt, so players missing from playerInfoList are dropped.
                if (playerInfoList == null)
                {
                    mGameInfoConfig.mRoomPlayerInfoDic.Clear();
                    return;
                }
                mGameInfoConfig.mRoomPlayerInfoDic.Clear();
                // Keys are copied into a list first so each MapField entry can be read by index
                // while the room map is filled.
                var mPlayerInfoKeys = new List<string>(playerInfoList.Keys);
                for (int i = 0; i < mPlayerInfoKeys.Count; i++)
                {
                    if (!mGameInfoConfig.mRoomPlayerInfoDic.ContainsKey(mPlayerInfoKeys[i]))
                    {
                        mGameInfoConfig.mRoomPlayerInfoDic.Add(mPlayerInfoKeys[i], playerInfoList[mPlayerInfoKeys[i]]);
                    }
                    else
                    {
                        mGameInfoConfig.mRoomPlayerInfoDic[mPlayerInfoKeys[i]] = playerInfoList[mPlayerInfoKeys[i]];
                    }
                }
            }
        }
        /// <summary>
        /// 根据进入房间信息刷新
        /// </summary>
        /// <param name="joinGameResp"></param>
        public static void UpdateRoomPlayerInfo(JoinGameResp joinGameResp)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // Merges without clearing: players in the response are added or overwritten, and
                // players not in it stay in the room map. SetRoomPlayerInfo, by contrast, replaces
                // the whole map. joinGameResp and its PlayerInfo must not be null.
                var mPlayerInfoKeys = new List<string>(joinGameResp.PlayerInfo.Keys);
                for (int i = 0; i < mPlayerInfoKeys.Count; i++)
                {
                    if (!mGameInfoConfig.mRoomPlayerInfoDic.ContainsKey(mPlayerInfoKeys[i]))
                    {
                        mGameInfoConfig.mRoomPlayerInfoDic.Add(mPlayerInfoKeys[i], joinGameResp.PlayerInfo[mPlayerInfoKeys[i]]);
                    }
                    else
                    {
                        mGameInfoConfig.mRoomPlayerInfoDic[mPlayerInfoKeys[i]] = joinGameResp.PlayerInfo[mPlayerInfoKeys[i]];
                    }
                }
            }
        }
        /// <summary>
        /// 刷新进入游戏玩家钢体信息
        /// </summary>
        /// <param name="_targetCollider"></param>
        public static void AssignRigidbodyProperties(Rigidbody _targetCollider)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // Copies physics settings from the template Rigidbody assigned on the asset onto
                // the given Rigidbody, so the target ends up matching the template.
                // mPlayerRigidbody must be assigned in the inspector.
                _targetCollider.mass = mGameInfoConfig.mPlayerRigidbody.mass;
                _targetCollider.drag = mGameInfoConfig.mPlayerRigidbody.drag;
                _targetCollider.angularDrag = mGameInfoConfig.mPlayerRigidbody.angularDrag;
                _targetCollider.useGravity = mGameInfoConfig.mPlayerRigidbody.useGravity;
                _targetCollider.isKinematic = mGameInfoConfig.mPlayerRigidbody.isKinematic;
                _targetCollider.constraints = mGameInfoConfig.mPlayerRigidbody.constraints;
                _targetCollider.collisionDetectionMode = mGameInfoConfig.mPlayerRigidbody.collisionDetectionMode;
                _targetCollider.interpolation = mGameInfoConfig.mPlayerRigidbody.interpolation;
                _targetCollider.sleepThreshold = mGameInfoConfig.mPlayerRigidbody.sleepThreshold;
            }
        }
        /// <summary>
        /// 刷新进入胶囊体信息
        /// </summary>
        /// <param name="_targetCollider"></param>
        public static void AssignColliderProperties(CapsuleCollider _targetCollider)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // Same template copy for the CapsuleCollider. enabled is copied too, so a disabled
                // template leaves the target disabled.
                _targetCollider.center = mGameInfoConfig.mCapsuleCollider.center;
                _targetCollider.direction = mGameInfoConfig.mCapsuleCollider.direction;
                _targetCollider.height = mGameInfoConfig.mCapsuleCollider.height;
                _targetCollider.radius = mGameInfoConfig.mCapsuleCollider.radius;
                _targetCollider.isTrigger = mGameInfoConfig.mCapsuleCollider.isTrigger;
                _targetCollider.sharedMaterial = mGameInfoConfig.mCapsuleCollider.sharedMaterial;
                _targetCollider.enabled = mGameInfoConfig.mCapsuleCollider.enabled;
            }
        }
        /// <summary>
        /// 获取窗口头像
        /// </summary>
        /// <param name="_bool"></param>
        /// <returns></returns>
        public static Sprite GetScreenSprite(bool _bool)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                // Returns the sprite of the first entry whose flag equals _bool. It returns null
                // when nothing matches or the asset is missing.
                for (int i = 0; i < mGameInfoConfig.mScreenInfoList.Count; i++)
                {
                    if (mGameInfoConfig.mScreenInfoList[i].mBool == _bool)
                    {
                        return mGameInfoConfig.mScreenInfoList[i].mScreenSprite;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 游戏是否正常结束 默认播放正常结束动画
        /// </summary>
        /// <returns></returns>
        public static bool GetGameCrashedBool(GameCrashed gameCrashed)
        {
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                for (int i = 0; i < mGameInfoConfig.mGameCrashedClassList.Count; i++)
                {
                    if (gameCrashed == mGameInfoConfig.mGameCrashedClassList[i].mGameCrashed)
                    {
                        return mGameInfoConfig.mGameCrashedClassList[i].mbool;
                    }
                }
            }
            // When no entry matches gameCrashed, or the asset is missing, the result defaults to
            // true.
            return true;
        }
        /// <summary>
        /// 按钮玩家名字获取头像
        /// </summary>
        /// <param name="avatarName"></param>
        /// <returns></returns>
        public static Sprite GetPlayerAvatar(string avatarName)
        {
            // Normalizes the name before the lookup by removing a fixed model-host URL prefix and
            // every ".glb" and ".jpg" occurrence. As a result, a full model link such as the
            // prefix plus "abc.glb" and the bare name "abc" both match a skin named "abc". Null or
            // empty names skip this step.
            if (!string.IsNullOrEmpty(avatarName))
            {
                var apiUrl = "https://models.readyplayer.me/";
                if (avatarName.Contains(apiUrl))
                {
                    avatarName = avatarName.Replace(apiUrl, "");
                }
                if (avatarName.Contains(".glb"))
                {
                    avatarName = avatarName.Replace(".glb", "");
                }
                if (avatarName.Contains(".jpg"))
                {
                    avatarName = avatarName.Replace(".jpg", "");
                }
            }
            Debug.Log("GetPlayerAvatar     avatarName========="+ avatarName);
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                for (int i = 0; i < mGameInfoConfig.mAvatarSkinList.Count; i++)
                {
                    // Exact, case-sensitive comparison in which the first matching skin's sprite
                    // is returned, and null when nothing matches.
                    if (mGameInfoConfig.mAvatarSkinList[i].AvatarName == avatarName)
                    {
                        return mGameInfoConfig.mAvatarSkinList[i].AvatarSprite;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取玩家换
        /// </summary>
        /// <param name="avatarName"></param>
        /// <returns></returns>
        public static AvatarSkin GetAvatarSkin(string avatarName)
        {
            // Uses the same name normalization as GetPlayerAvatar but returns the whole AvatarSkin
            // entry. That gives callers the gender and sitting height as well as the sprite, or
            // null when no skin matches.
            if (!string.IsNullOrEmpty(avatarName))
            {
                var apiUrl = "https://models.readyplayer.me/";
                if (avatarName.Contains(apiUrl))
                {
                    avatarName = avatarName.Replace(apiUrl, "");
                }
                if (avatarName.Contains(".glb"))
                {
                    avatarName = avatarName.Replace(".glb", "");
                }
                if (avatarName.Contains(".jpg"))
                {
                    avatarName = avatarName.Replace(".jpg", "");
                }
            }
            Debug.Log("GetAvatarSkin     avatarName========="+ avatarName);
            GameInfoConfig mGameInfoConfig = LoadGameInfoConfig();
            if (mGameInfoConfig != null)
            {
                for (int i = 0; i < mGameInfoConfig.mAvatarSkinList.Count; i++)
                {
                    if (mGameInfoConfig.mAvatarSkinList[i].AvatarName == avatarName)
                    {
                        return mGameInfoConfig.mAvatarSkinList[i];
                    }
                }
            }
            return null;
        }
    }
}
