/*
 * Acts as the scene-wide singleton for a game in progress. It keeps avatars keyed by user id and a
 * separate map of avatars due to leave. StartGame resets the camera and shared seat lists, opens
 * the game panel and music, and loads the table once. LoadPlayerAvawtar drains queued join
 * responses in small batches into the caller's player dictionary and into avatars. Setting a
 * non-empty HandId switches to the playing state and pushes the id to every avatar. Emoji and
 * phrase messages are routed to avatars by user id. OnEnable clears the shared join data and both
 * dictionaries, so each enable starts from an empty game.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Random = System.Random;
using System.Threading.Tasks;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 游戏逻辑控制器 负责管理进入gameing状态逻辑
    /// </summary>
    public class GameControl : MonoBehaviour
    {
        // 游戏行为
        private GameAction mGameAction;
        // 玩家头像的父级
        [SerializeField] private Transform mPlayerParent;
        //加载预制体对象的父级
        [SerializeField] private Transform mTexasDeskParent;
        [SerializeField] private Transform mEmojiParent;
        // 当前对局ID
        private string mHandId;
        private GamblingPartyIDResp mGamblingPartyIDResp;
        //当前对局的玩家与即将离开的玩家
        private Dictionary<string, PlayerControl> mPlayerDic = new Dictionary<string, PlayerControl>();
        /// <summary>
        /// Maps a leaving avatar to the user id string. DisGamePlayer uses that string as the key
        /// into RoomPlayerInfoDic and TakenSeatList.
        /// </summary>
        private Dictionary<PlayerControl, string> mLeavePlayerDic = new Dictionary<PlayerControl, string>();

        public Dictionary<string, PlayerControl> PlayerDic {
            get { return mPlayerDic; }
        }
        public Dictionary<PlayerControl, string> LeavePlayerDic {
            get { return mLeavePlayerDic; }
        }
        /// <summary>
        /// Each access builds a new list from the dictionary keys, so Count and the indexer each
        /// read a fresh copy.
        /// </summary>
        List<string> mPlayerIDList { get { return new List<string>(mPlayerDic.Keys); } }
        public GameAction GameAction { get { return mGameAction; } set { mGameAction = value; } }
        public string HandId { 
            get { return mHandId; } 
            set { 
                mHandId = value;
                // Assigning an empty string (as OnEnable does) only stores it. Game state and the
                // avatars' hand ids stay untouched.
                if (HandId != string.Empty)
                {
                    GameInfoConfig.HandId = value;
                    // A non-empty hand id marks the game as playing and resets the desk's
                    // game-over action to No.
                    this.mGameAction = GameAction.Game_Playing;
                    TexasDesk.instance.GameOverAction = GameOverAction.No;
                    for (int i = 0; i < mPlayerIDList.Count; i++)
                    {
                        // Each avatar currently in mPlayerDic receives the same hand id.
                        mPlayerDic[mPlayerIDList[i]].HandId = value;
                    }
                }
                } }

        private static GameControl Instance;

        private void Awake()
        {
            // The static instance is set in Awake, so instance is null until this component has
            // awoken.
            Instance = this;
        }
                
        private void OnEnable()
        {
            // The shared party-id and join-game responses are cleared before the local state, so a
            // re-enabled controller does not reuse earlier server data.
            TexasDeskInfoManager.ClearGamblingPartyIDResp();
            GameManager.ClearJoinGameResp();
            // This goes through the setter, but the empty value skips its playing-state branch.
            HandId = string.Empty;
            mGamblingPartyIDResp = null;
            mGameAction = GameAction.Game_wait;
            mPlayerDic.Clear();
            mLeavePlayerDic.Clear();
        }

        /// <summary>
        /// 开始游戏
        /// 1.重置相机并打开游戏主界面与背景音乐
        /// 2.牌桌未加载时加载牌桌预制体
        /// </summary>
        public async void StartGame()
        {
            // The camera is put back to the configured position and angles before the panel opens.
            CameraControl.instance.transform.position = GameInfoConfig.CameraPos;
            CameraControl.instance.transform.eulerAngles = GameInfoConfig.CameraRos;
            GameManager.TakenSeatList.Clear();
            // The seat list and the room player dictionary are emptied so the new game starts with
            // no seated players.
            if(GameManager.GamePlayerDis.Count != 0)
            {
                GameManager.GamePlayerDis.Clear();
            }

            //初始化UI页面的显示，打开

            GameUIManage.ShowUIPanel(PanelName.GameBasePanel);
            // The panel is shown through GameUIManage before its instance is used, and the
            // game-panel background music then starts.
            GameBasePanel.instance.OpenGameBasePanel();
            GameMusicSystem.instance.PlayMusic(GameMusic.BGMuice, GameMusicConfig.GetGameBGMusic(PanelName.GameBasePanel));
            //加载预制体对象
            if (mTexasDeskParent.childCount == 0)
            {
                // The table prefab is loaded only when the parent has no children, so later calls
                // reuse the existing table.
                await LoadGameObjectManager.LoadGameObject(GameObjectConfig.LoadTexasDesk,mTexasDeskParent);
            }
        }

        /// <summary>
        /// 玩家头像初始化
        /// </summary>
        /// <param name="_gamePlayerDic"></param>
        public async Task LoadPlayerAvawtar(Dictionary<string, PlayerInfo> _gamePlayerDic)
        {
            // 从队伍里面获取数据信息生成玩家头像
            int counter = 0; // 计数器，用于控制循环次数
            // At most 9 responses are handled per call, because the tenth pass breaks before
            // dequeuing. For example, a queue of 12 leaves 3 for the next call. Each handled
            // response is followed by a 100 ms delay.
            while (GameManager.LoadPlayerInfoQueue.Count > 0)
            {
                counter++;
                // 如果循环次数超过10次，则退出循环，接收下一次的玩家信息
                if (counter > 9)
                    break;
                // 从队列中获取玩家信息
                JoinGameResp lJoinGameResp = GameManager.LoadPlayerInfoQueue.Dequeue();
                // A null response is skipped but still costs one pass and one delay.
                if (lJoinGameResp != null)
                {
                    // 获取玩家信息
                    List<string> keys = new List<string>(lJoinGameResp.PlayerInfo.Keys);
                    // The keys are copied so the loop uses a fixed list of entries from this
                    // response.
                    for (int i = 0; i < keys.Count; i++)
                    {
                        // 判断用户是否重复
                        if (!mPlayerDic.ContainsKey(lJoinGameResp.PlayerInfo[keys[i]].UserId))
                        {
                            // 如果玩家不重复就加入队伍
                            _gamePlayerDic.Add(lJoinGameResp.PlayerInfo[keys[i]].UserId, lJoinGameResp.PlayerInfo[keys[i]]);
                            // New players are added to the caller's dictionary and to
                            // GameInfoConfig's joined-room list. Whether a player is new is judged
                            // against mPlayerDic.
                            GameInfoConfig.AddJoinRoomPlayerList(lJoinGameResp.PlayerInfo[keys[i]]);
                            // 如果图片不存在则重新创建
                            if (GetPlayerControl(lJoinGameResp.PlayerInfo[keys[i]].UserId) == null)
                            {
                                // 加载玩家头像
                                PlayerJoinGame(_gamePlayerDic[lJoinGameResp.PlayerInfo[keys[i]].UserId]);
                            }
                            // 如果玩家正在参与游戏则加入占位表
                            if (lJoinGameResp.PlayerInfo[keys[i]].PlayerAction == (int)PlayerState.ParticipationGame)
                            {
                                // Only players whose action is ParticipationGame take a seat
                                // entry. Others are added without a seat.
                                GameManager.TakenSeatList.Add(lJoinGameResp.PlayerInfo[keys[i]]);
                                continue;
                            }
                            continue;
                        }
                        else
                        {
                            // 若重复则更新，并判断该角色是否已经加载了头像。
                            _gamePlayerDic[lJoinGameResp.PlayerInfo[keys[i]].UserId] = lJoinGameResp.PlayerInfo[keys[i]];
                            // A known player's entry in the caller's dictionary is replaced, and
                            // an existing avatar is forced to ParticipationGame whatever its
                            // reported action.
                            if (GetPlayerControl(lJoinGameResp.PlayerInfo[keys[i]].UserId) != null)
                            {
                                GetPlayerControl(lJoinGameResp.PlayerInfo[keys[i]].UserId).PlayerState = PlayerState.ParticipationGame;
                            }
                        }
                    }
                }

                // 添加延迟
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// 玩家加入游戏
        /// </summary>
        /// <param name="_newplayer"></param>
        public async void PlayerJoinGame(PlayerInfo _newplayer)
        {
            //从预制体对象池里待用的Avatar预制体；
            if (!(mPlayerDic.ContainsKey(_newplayer.UserId)))
            {
                // An unknown id gets a pooled avatar under mPlayerParent. This call does not add
                // it to mPlayerDic.
                await LoadGameObjectManager.GetReadyPlayerAvatar(_newplayer, mPlayerParent);
            }
            else
            {
                // A known avatar gets the new info first and is then told to receive the
                // information that follows.
                await mPlayerDic[_newplayer.UserId].SetPlayerInfo(_newplayer);
                mPlayerDic[_newplayer.UserId].PleaseReceiveFollowingInfor();
            }
        }
        /// <summary>
        /// 通过ID查找玩家
        /// </summary>
        /// <param name="_userId"></param>
        /// <returns></returns>
        public PlayerControl GetPlayerControl(string _userId)
        {
            // Returns null for an unknown id. Otherwise the avatar is read from mPlayerDic.
            return mPlayerIDList.Find(s => s == _userId) == null ? null : mPlayerDic[_userId];
        }

        /// <summary>
        /// 玩家退出游戏
        /// </summary>
        public void DisGamePlayer(PlayerControl _player)
        {
            // The loop runs over a copy of the keys, so entries can be removed from
            // mLeavePlayerDic inside it. Only avatars listed as leaving are cleaned up; any other
            // avatar is left as it is.
            List<PlayerControl> _list = new List<PlayerControl> (mLeavePlayerDic.Keys);
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i] == _player)
                {                  
                    //删除字典存储
                    GameInfoConfig.RoomPlayerInfoDic.Remove(mLeavePlayerDic[_list[i]]);

                    //删除房间玩家字典
                    GameManager.GamePlayerDis.Remove(_player.PlayerInfo.UserId);
                    // 删除玩家占位表
                    GameManager.TakenSeatList.Remove(
                        GameManager.TakenSeatList.Find(s => s.UserId == mLeavePlayerDic[_list[i]]));
                    //删除等离开的玩家
                    mLeavePlayerDic.Remove(_list[i]);

                    //销毁预制体
                    TexasDesk.instance.DestroyGameObject(_list[i].gameObject);                  
                }
            }
        }

        /// <summary>
        /// 一当收到Emoji返回信息
        /// </summary>
        /// <param name="emojiResp"></param>
        public void ReceivePlayerEmoji(EmojiResp emojiResp)
        {
            // Emoji for a user with no avatar is ignored.
            PlayerControl lControl = GetPlayerControl(emojiResp.EmojiPlayerId);
            if (lControl != null)
            {
                lControl.PlayerInit.SetEmoji(emojiResp.EmojiName);
            }
        }

        /// <summary>
        /// 一当收到短语返回信息
        /// </summary>
        /// <param name="phraseResp"></param>
        public void ReceivePlayerPhrase(PhraseResp phraseResp)
        {
            // A phrase for a user with no avatar is ignored.
            PlayerControl lControl = GetPlayerControl(phraseResp.PhrasePlayerId);
            if (lControl != null)
            {
                lControl.PlayerInit.SetPhrase(phraseResp.Phrase);
            }
        }

        //========================== 单例相关 ================================

        public static GameControl instance { get { return Instance; } }
        /// <summary>
        /// The constructor is private so other code reaches this controller only through instance.
        /// </summary>
        private GameControl() { }

    }
}
