/*
 * Represents one seat at the table and hosts that seat's PlayerCardPool. Inspector fields fix the
 * seat's rotation, sit position, card offset and the next seat. The methods take server turn,
 * player-info and settlement data and apply it to the pool, to the seated avatar's position, and
 * to the shared GameBasePanel countdown. The panel countdown is touched only when the affected
 * player is the local player. OnEnable must run first so the pool's child info is initialised
 * before any of these calls use it.
 */
using System;
using UnityEngine;
using Random = System.Random;
using DG.Tweening;
using System.Threading.Tasks;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 玩家座位
    /// </summary>
    public class Chair : MonoBehaviour
    {
        [SerializeField] private WayPointType mWayPointType; // 航点类型        
        [SerializeField] private float mRotation; // 玩家坐位的旋转
        [SerializeField] private float mSitDownMove; // 坐下动作偏移值
        [SerializeField] private Vector3 mSitPosition; // 坐下位置
        [SerializeField] private float mPitchCardVectorY; // 手牌重叠Y轴差距值
        [SerializeField] private Chair mNestChair; // 下家对象
        [SerializeField] private PlayerCardPool mPlayerCardPool;
        /// <summary>
        /// The pool's child info is initialised while it is still active, and only then is the pool
        /// hidden, so seats start with no visible pool.
        /// </summary>
        private void OnEnable()
        {
            mPlayerCardPool.InitChildInfo();
            mPlayerCardPool.gameObject.SetActive(false);
        }

        #region Properties

        /// <summary>
        /// 航点类型
        /// </summary>
        public WayPointType WayPointType
        {
            get { return mWayPointType; }
        }

        /// <summary>
        /// 旋转角度
        /// </summary>
        public float Rotation
        {
            get { return mRotation; }
        }

        /// <summary>
        /// 坐下动作偏移值
        /// </summary>
        public float SitDownMove
        {
            get { return mSitDownMove; }
        }

        /// <summary>
        /// Returns the seat configured as the following one, which lets seats be walked as a chain.
        /// </summary>
        public Chair NestChair
        {
            get { return mNestChair; }
        }

        /// <summary>
        /// 下注池
        /// </summary>
        public PlayerCardPool PlayerCardPool
        {
            get { return mPlayerCardPool; }
        }

        /// <summary>
        /// 底牌坐下位置
        /// </summary>
        public Vector3 SitPosition
        {
            get { return mSitPosition; }
        }

        /// <summary>
        /// Y轴高度
        /// </summary>
        public float PitchCardVectorY
        {
            get { return mPitchCardVectorY; }
        }

        #endregion Properties

        /// <summary>
        /// 是否为活跃玩家
        /// </summary>
        public bool IsActivePlayer()
        {
            // All three conditions must hold: a seated player, not folded, and registered by
            // TexasDesk as taking part in this hand. The null check comes first, so the UserId
            // reads after it are never reached for an empty seat.
            return mPlayerCardPool.PlayerInfo != null
                && ! mPlayerCardPool.IsFold
                && TexasDesk.instance.GetPlayerParticipateInThisGame(mPlayerCardPool.PlayerInfo.UserId);
        }

        /// <summary>
        /// 决定该座位的高度
        /// </summary>
        public void DecidePos()
        {
            // 确定角色座位的位子
            if (mPlayerCardPool.PlayerInfo != null)
            {
                // PlayerAction is stored as an int and cast to PlayerState. The four states below
                // share one branch, and any other state leaves the avatar where it is.
                switch ((PlayerState)mPlayerCardPool.PlayerInfo.PlayerAction)
                {
                    case PlayerState.ParticipationGame:
                    case PlayerState.GameOvcr:
                    case PlayerState.WitnessBattle:
                    case PlayerState.AFK:        
                        PlayerControl lControl = mPlayerCardPool.PlayerControl;
                        // The avatar moves only when its height differs from its own
                        // SittingHeight. The result takes x and z from SitPosition and y from the
                        // avatar, and faces it by mRotation about the Y axis.
                        if (lControl != null && lControl.transform.position.y != lControl.SittingHeight)
                        {
                            Vector3 sitPos = new Vector3(SitPosition.x, lControl.SittingHeight, SitPosition.z);
                            mPlayerCardPool.PlayerControl.transform.SetPositionAndRotation(sitPos, Quaternion.Euler(0, mRotation, 0f));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 谁的回合
        /// </summary>
        /// <param name="_nextBotPlayerResp"></param>
        public void PlayerCurrentPlayerBetting(NextBotPlayerResp _nextBotPlayerResp)
        {
            // 没有玩家信息不显示计算器
            if (mPlayerCardPool.PlayerInfo == null)
                return;
            // A missing response is ignored, leaving the current countdown display unchanged.
            if (_nextBotPlayerResp == null)
                return;

            // id不一致不显示计算器
            if (mPlayerCardPool.PlayerInfo.UserId != _nextBotPlayerResp.CurrentPlayer)
            {
                // Every seat that is not the current player hides its countdown. This is how turn
                // changes clear the previous player's timer.
                mPlayerCardPool.DesktopCalculatorShows(false, 0);
                return;
            }

            // 服务器发回来的秒数为零,读计时器倒数则不显示对应倒计时
            // 服务器决定庄家时会出现这个情况
            // 服务器发回来的秒数不为零,则显示倒数计时
            if (_nextBotPlayerResp.BotTime == 0)
            {
                // A zero BotTime hides the seat countdown. For the local player it also hides the
                // panel countdown, so neither timer shows.
                mPlayerCardPool.DesktopCalculatorShows(false, _nextBotPlayerResp.BotTime);
                if (_nextBotPlayerResp.CurrentPlayer == GameInfoManager.PlayerId)
                {
                    GameBasePanel.instance.UICountDownAction(false, _nextBotPlayerResp.BotTime);
                }

            }
            else
            {
                mPlayerCardPool.DesktopCalculatorShows(true, _nextBotPlayerResp.BotTime);

                // Whenever any seat starts a countdown, the look-card action on the panel's own
                // chair pool is refreshed, if that chair is set.
                if (GameBasePanel.instance.Chair != null)
                {
                    GameBasePanel.instance.Chair.PlayerCardPool.UpdateLookCardAction();
                }

                // The full-screen countdown appears only when the player whose turn it is is the
                // local player. For example, BotTime 15 for the local user shows both timers at
                // 15.
                if (_nextBotPlayerResp.CurrentPlayer == GameInfoManager.PlayerId)
                {
                    GameBasePanel.instance.UICountDownAction(true, _nextBotPlayerResp.BotTime);
                }

                
            }
        }

        /// <summary>
        /// 读条停止后没有人下注则显示读条动画
        /// </summary>
        /// <param name="playerInfo"></param>
        public void IsNoCurrentPlayerBotAction(PlayerInfo playerInfo)
        {
            // The seat's player is matched against TexasDesk's current player id, not against a
            // server turn message.
            if (mPlayerCardPool.PlayerInfo.UserId == TexasDesk.instance.CurrentPlayerID)
            {
                // Nothing changes while the pool's countdown animation is already running, so an
                // active countdown is not restarted.
                if (!mPlayerCardPool.CoundDownAnimetionAction)
                {
                    // IsBot is converted through GameInfoConfig.GetBool and decides whether the
                    // countdown shows. RestTime supplies the remaining seconds.
                    mPlayerCardPool.DesktopCalculatorShows(GameInfoConfig.GetBool(playerInfo.IsBot), playerInfo.RestTime);
                    if (mPlayerCardPool.PlayerInfo.UserId == GameInfoManager.PlayerId)
                    {
                        GameBasePanel.instance.UICountDownAction(
                            GameInfoConfig.GetBool(playerInfo.IsBot),
                            playerInfo.RestTime);
                    }
                }
            }
            // id不一致不显示计算器
            else
            {
                // For a seat that is not current, the countdown is hidden with time 0, and the
                // panel is also cleared when that seat is the local player.
                mPlayerCardPool.DesktopCalculatorShows(false, 0);
                if (mPlayerCardPool.PlayerInfo.UserId == GameInfoManager.PlayerId)
                {
                    GameBasePanel.instance.UICountDownAction(false, 0);
                }
            }
        }

        /// <summary>
        /// 更新玩家信息
        /// </summary>
        public async void UpdatePlayerinfo(PlayerInfo playerInfo)
        {
            // The pool's player info is updated before chips load. This is an async void method,
            // so callers cannot await the chip loading.
            mPlayerCardPool.UpdatePlayerInfo(playerInfo);

            // 如果筹码变更且是用户自己，那么注讲用户本人的筹码提前更新到桌面
            if (playerInfo.UserId == App.instance.UserId)
                GameBasePanel.instance.PlayerChipText = playerInfo.DragInChip;
            // The local user's chip text is already set before this await, so the panel shows the
            // new amount while the chip objects are still loading.
            await mPlayerCardPool.LoadingChips(playerInfo.DragInChip);
        }
        /// <summary>
        /// 清除桌面
        /// </summary>
        public void ClearDesktop()
        {
            // The work is passed to the pool's disconnect/reconnect bet clearing.
            mPlayerCardPool.DisconnectReconnectClearBetInfo();
        }

        /// <summary>
        /// 停止玩家退出房间时间轴
        /// </summary>
        public void StopPlayerExitRoom()
        {
            // The avatar's exit is stopped only when a player is seated here.
            if (mPlayerCardPool.PlayerInfo != null)
                mPlayerCardPool.PlayerControl.StopExit();
        }

        /// <summary>
        /// 有摊牌的玩家
        /// </summary>
        public async Task HaveShowdownPlayerInfo(SettleUesr settleUesr)
        {
            //玩家筹码在人头像上移动
            mPlayerCardPool.InitPlayerAllIn();
            // The settlement order is: reset all-in, clear the blind flag, store the new chip
            // count, await chip loading, refresh the chip display, then show the win on the
            // avatar.
            mPlayerCardPool.BlindInjection = false;
            // ShipNumbere is both stored on the pool and passed to LoadingChips, so the count and
            // the loaded chips match.
            mPlayerCardPool.ChipNumber = settleUesr.ShipNumbere;
            await mPlayerCardPool.LoadingChips(settleUesr.ShipNumbere);
            // The displayed chip amount is refreshed only after LoadingChips has finished.
            mPlayerCardPool.UpdatePlayerChip();

            //在玩家头像展示中奖信息
            GameControl.instance.GetPlayerControl(settleUesr.UserId).PlayerInit.PlayerWinChip(mPlayerCardPool.PlayerInfo, settleUesr.UpdateChip);
        }
    }
}
