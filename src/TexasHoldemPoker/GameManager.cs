using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The room as this client joined it: the join response, the players in the room (by user id),
    /// the seated ones, the join responses waiting for their avatars, and the local player's info.
    /// </summary>
    public static class GameManager
    {
        /// <summary>Players who sit at the table taking part (PlayerState.ParticipationGame).</summary>
        public static List<PlayerInfo> TakenSeatList = new List<PlayerInfo>();
        /// <summary>Every player in the room whose avatar was loaded, by user id.</summary>
        public static Dictionary<string, PlayerInfo> GamePlayerDis = new Dictionary<string, PlayerInfo>();
        /// <summary>Join responses whose players still need avatars (GameControl.LoadPlayerAvawtar).</summary>
        public static Queue<JoinGameResp> LoadPlayerInfoQueue = new Queue<JoinGameResp>();
        /// <summary>The local player's own join response; null until it arrives.</summary>
        public static JoinGameResp mJoinGameResp;
        public static ExitAction mExitAction = ExitAction.None;
        /// <summary>The local player's info in the room, as the server last sent it.</summary>
        public static PlayerInfo GamePlayerInfo;
        private static int mNextStep;

        public static JoinGameResp JoinGameResp => mJoinGameResp;

        /// <summary>NextStep of the last bet (0 next player, 1 next board cards, 2 settle).</summary>
        public static int NextStep { get => mNextStep; set => mNextStep = value; }

        public static void ClearJoinGameResp()
        {
            mJoinGameResp = null;
            GamePlayerInfo = null;
            LoadPlayerInfoQueue.Clear();
            mExitAction = ExitAction.None;
        }

        /// <summary>The server asks (254/108) for the current stage's board cards.</summary>
        public static void ServicePublicCard()
        {
            if (TexasDesk.instance == null)
            {
                return;
            }
            MessageSendScript.RequestPublicCard(GameObjectConfig.GetAtPresentBotAction(TexasDesk.instance.AtPresentBotAction));
        }

        /// <summary>The server asks (254/109) for the showdown.</summary>
        public static void ServiceHaveShowdown()
        {
            if (TexasDesk.instance == null)
            {
                return;
            }
            TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, NextStopAction.RequestSettle);
        }

        /// <summary>
        /// The local player is out of the room: the table is cleared and unloaded, the room state is
        /// forgotten, and the seat panel is asked for again (119).
        /// </summary>
        public static void ExitRoom()
        {
            Debugger.Log("离开房间");
            mExitAction = ExitAction.Leave;
            GameUIManage.CloseAllPanel();
            if (TexasDesk.instance != null)
            {
                TexasDesk.instance.StopAnimatorPlay();
                TexasDesk.instance.ClearDesktop();
                TexasDesk.instance.ClearAllChairs();
            }
            if (GameControl.instance != null)
            {
                foreach (PlayerControl control in new List<PlayerControl>(GameControl.instance.PlayerDic.Values))
                {
                    if (control != null)
                    {
                        Object.Destroy(control.gameObject);
                    }
                }
                GameControl.instance.PlayerDic.Clear();
                GameControl.instance.LeavePlayerDic.Clear();
                GameControl.instance.HandId = string.Empty;
                GameControl.instance.GameAction = GameAction.Game_wait;
            }
            if (TexasPokerRoom.instance != null)
            {
                TexasPokerRoom.instance.DisTexasPokerRoom();
            }
            TexasDeskInfoManager.ClearGamblingPartyIDResp();
            GamePlayerDis.Clear();
            TakenSeatList.Clear();
            ClearJoinGameResp();
            mExitAction = ExitAction.Leave;
            GameInfoConfig.HandId = string.Empty;
            GameInfoConfig.SetRoomPlayerInfo(null);
            MessageSendScript.RequestPlayerGameAction();
        }

        /// <summary>
        /// The local player's join answer (100): the room, the player's own info and the hand in
        /// progress are taken over, and every player's avatar is loaded.
        /// </summary>
        public static async Task SetJoinGameResp(JoinGameResp joinGameResp)
        {
            if (joinGameResp == null)
            {
                return;
            }
            mJoinGameResp = joinGameResp;
            mExitAction = ExitAction.None;
            PlayerInfo own;
            GamePlayerInfo = joinGameResp.PlayerInfo.TryGetValue(GameInfoManager.PlayerId, out own) ? own : GameInfoConfig.PlayerInfo;
            if (own != null)
            {
                GameInfoConfig.PlayerInfo = own;
            }
            GameInfoManager.RoomMinBlind = joinGameResp.MinBlind;
            GameInfoManager.RoomBigBlind = joinGameResp.BigBlind;
            OperatingRecordConfig.SetOperatingRecordInfo(joinGameResp.HandIdList);

            if (TexasDesk.instance != null)
            {
                TexasDesk.instance.TakeOverTable(joinGameResp);
            }

            LoadPlayerInfoQueue.Enqueue(joinGameResp);
            await GameControl.instance.LoadPlayerAvawtar(GamePlayerDis);
            if (TexasDesk.instance != null && GameControl.instance.HandId == joinGameResp.HandId)
            {
                TexasDesk.instance.ShowTableCards(joinGameResp);
            }
        }

        /// <summary>
        /// A player reported sitting down (110): the room's players are updated, seated avatars are
        /// shown as taking part and new players get their avatars.
        /// </summary>
        public static async void AddGameRoom(JoinGameResp joinGameResp, List<string> userIds)
        {
            if (joinGameResp == null || GameControl.instance == null)
            {
                return;
            }
            GameInfoConfig.UpdateRoomPlayerInfo(joinGameResp);
            bool load = false;
            for (int i = 0; i < userIds.Count; i++)
            {
                PlayerInfo info = joinGameResp.PlayerInfo[userIds[i]];
                PlayerControl control = GameControl.instance.GetPlayerControl(info.UserId);
                if (control == null)
                {
                    load = true;
                    continue;
                }
                GamePlayerDis[info.UserId] = info;
                if (info.UserId == GameInfoManager.PlayerId)
                {
                    GamePlayerInfo = info;
                }
                control.PlayerInfo = info;
                if (info.PlayerAction >= (int)PlayerState.ParticipationGame)
                {
                    control.PlayerState = (PlayerState)info.PlayerAction;
                    if (TakenSeatList.Find(s => s.UserId == info.UserId) == null)
                    {
                        TakenSeatList.Add(info);
                    }
                }
            }
            if (load)
            {
                LoadPlayerInfoQueue.Enqueue(joinGameResp);
                await GameControl.instance.LoadPlayerAvawtar(GamePlayerDis);
            }
        }

        /// <summary>
        /// Whether a hand start (102) can be followed now: this client has joined, the desk is loaded
        /// and the link is normal.
        /// </summary>
        public static bool DecideGameStart(GamblingPartyIDResp gamblingPartyIDResp)
        {
            if (gamblingPartyIDResp == null || mJoinGameResp == null || GamePlayerInfo == null)
            {
                return false;
            }
            if (TexasDesk.instance == null || GameControl.instance == null)
            {
                return false;
            }
            return MessageReceivingScript.instance.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal;
        }

        /// <summary>The settled stacks (109) are the players' new chip counts.</summary>
        public static void GameUserChipUpdate(RepeatedField<SettleUesr> settleUesrs)
        {
            for (int i = 0; i < settleUesrs.Count; i++)
            {
                SettleUesr settle = settleUesrs[i];
                PlayerInfo info;
                if (GamePlayerDis.TryGetValue(settle.UserId, out info))
                {
                    info.DragInChip = settle.ShipNumbere;
                }
                if (GameInfoConfig.RoomPlayerInfoDic.TryGetValue(settle.UserId, out info))
                {
                    info.DragInChip = settle.ShipNumbere;
                }
                if (GamePlayerInfo != null && GamePlayerInfo.UserId == settle.UserId)
                {
                    GamePlayerInfo.DragInChip = settle.ShipNumbere;
                }
            }
        }

        /// <summary>Another player who had not sat down yet (action 1) left the room.</summary>
        public static void PlayerAction_1_ExitGameRoom(ExitUserResp exitUserResp)
        {
            if (GameControl.instance == null)
            {
                return;
            }
            PlayerControl control = GameControl.instance.GetPlayerControl(exitUserResp.UserId);
            if (control != null)
            {
                if (!GameControl.instance.LeavePlayerDic.ContainsKey(control))
                {
                    GameControl.instance.LeavePlayerDic.Add(control, exitUserResp.UserId);
                }
                control.LeaveGame();
            }
            if (TexasDesk.instance != null)
            {
                TexasDesk.instance.LeaveTexasDaskString(exitUserResp.UserId);
            }
        }

        public static List<string> NewPlayerIdList(RepeatedField<string> userIds)
        {
            return new List<string>(userIds);
        }

        /// <summary>
        /// After leaving the table: the world's map loads (asynchronously, behind the loading screen).
        /// The load starts before the first wait, so it goes on when the panel that started this
        /// coroutine is closed.
        /// </summary>
        public static IEnumerator Wait()
        {
            AsyncOperation load = SceneManager.LoadSceneAsync("PlayerMaps");
            yield return load;
            Debugger.Log("返回世界地图");
        }
    }
}
