/*
 * Dispatches decoded server messages for a Texas Hold'em table, with one public handler per
 * message kind, onto UI panels, the desk (TexasDesk), GameControl and the static config and
 * manager classes. Most handlers first check that scene singletons such as TexasDesk.instance or
 * GameControl.instance exist, so messages that arrive before the table is built or after it is
 * torn down are dropped. In-hand handlers compare the message's hand id with
 * GameControl.instance.HandId and either ignore the message or adopt the new id on a mismatch,
 * which keeps packets from a finished hand away from the current one. Several handlers are async
 * and await desk animations or fixed delays, so other messages can be handled while an earlier one
 * is suspended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Threading.Tasks;
using static PlayerControl;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using Mapbox.Map;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Utilities.Net;
using UnityEngine.UIElements;
using UnityEngine.Rendering;
using Mapbox.Json;
using System.Linq;
using static CroupierControl;
using Org.BouncyCastle.Utilities;
using static GlobalManager;
using Google.Protobuf.Collections;

namespace TexasHoldemPoker
{
    /// <summary>
    /// A scene MonoBehaviour reached through the static instance; Awake overwrites that field, so
    /// the component that wakes last is the one handlers are routed to.
    /// </summary>
    public class MessageDisposeScript : MonoBehaviour
    {
        /// <summary>
        /// The panel that is closed with GameUIManage.DisPanel just before GameManager.ExitRoom
        /// when the local player is forced out, and it is passed on to SetVoluntaryWithdrawal. It
        /// is written only through SetPanelName; until then it holds the enum's default value.
        /// </summary>
        private PanelName mPanelName;
        public static MessageDisposeScript instance;
        /// <summary>
        /// A write-only setter, so other code can choose the panel to close but cannot read it back
        /// here.
        /// </summary>
        public PanelName SetPanelName { set { mPanelName = value; } }
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 第一次进入游戏的返回信息
        /// </summary>
        /// <param name="_send"></param>
        public void DisposePlayerGameAction(SendMessage _send)
        {
            // A message without a PlayerGameActionResp payload is ignored with no UI change.
            if (_send.PlayerGameActionResp == null) return;

            // Goes to seat selection when the server sent no player record or a record for a
            // different user. Only a record for this same user is taken as a game to resume.
            if (_send.PlayerGameActionResp.PlayerInfo == null || _send.PlayerGameActionResp.PlayerInfo.UserId != App.instance.UserId)
            {
                // Builds a fresh local record from the App and GameInfoManager values, with the
                // chair and action fields set to fixed starting values.
                PlayerInfo _PlayerInfo = new PlayerInfo();
                _PlayerInfo.UserId = App.instance.UserId;
                _PlayerInfo.NikeName = App.instance.NikeName;
                _PlayerInfo.PlayerModel = GameInfoManager.PlayerModel;
                _PlayerInfo.PlayerAvatar = GameInfoManager.PlayerAvatar;
                _PlayerInfo.PlayerChair = 0;
                _PlayerInfo.PlayerAction = 1;

                GameInfoConfig.JoinRoomID = App.instance.mRoomId;
                GameInfoConfig.PlayerInfo = _PlayerInfo;
                // An empty hand id means no hand is in progress, so later hand-id comparisons will
                // not match any in-hand message.
                GameInfoConfig.HandId = string.Empty;
                GameUIManage.ShowUIPanel(PanelName.SelectChairPanel);
            }
            else
            {
                // On resume the room and hand ids come from the outer message, not from App, so
                // the client rejoins the hand the server reports.
                GameInfoConfig.JoinRoomID = _send.RoomId;
                GameInfoConfig.HandId = _send.HandId;
                GameInfoConfig.PlayerInfo = _send.PlayerGameActionResp.PlayerInfo;
                GameUIManage.ShowUIPanel(PanelName.LoadingPanel);
            }
            // The unload is requested only when the PlayerMaps scene is actually loaded, because
            // GetSceneByName returns an invalid scene otherwise.
            if (SceneManager.GetSceneByName("PlayerMaps").IsValid())
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("PlayerMaps"));
            App.instance.GetComponent<AudioListener>().enabled = true;

        }
        /// <summary>
        /// 第一次进入游戏选择座位的时间处理
        /// </summary>
        /// <param name="matchTimeResp"></param>
        public void DisPoseMatchTimeResp(MatchTimeResp matchTimeResp)
        {
            // Closes any SelectChairPanel that is already open before opening it again, so the
            // seat panel is reopened rather than stacked.
            if (SelectChairPanel.instance != null) { GameUIManage.DisPanel(PanelName.SelectChairPanel); }
            GameUIManage.ShowUIPanel(PanelName.SelectChairPanel);
            if (SceneManager.GetSceneByName("PlayerMaps").IsValid())
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("PlayerMaps"));
            // Stores the server's time zone before the MatchTime panel is filled from the same
            // response.
            MatchConfig.SetGameLoginTimeZone(matchTimeResp.TimeZone);
            App.instance.GetComponent<AudioListener>().enabled = true;
            GameUIManage.ShowUIPanel(PanelName.MatchTime);
            // Relies on ShowUIPanel having set MatchTime.instance synchronously on the previous
            // line; otherwise this call would have no panel to use.
            MatchTime.instance.SetMatchTime(matchTimeResp);
        }

        /// <summary>
        /// 后台申请下一步接收处理
        /// </summary>
        /// <param name="handid"></param>
        /// <param name="_serviceResponse"></param>
        public void DisposeServiceResponse(string handid,ServiceResponse _serviceResponse)
        {
            // Ignored while no desk exists, for example before the table scene has loaded.
            if (TexasDesk.instance == null) return;
            Debug.Log("后台申请下一步消息 = " + _serviceResponse.SendActionNum);

            // SendActionNum arrives as text. byte.Parse throws for non-numeric text or values
            // above 255, and any number without a case below falls through with no action. For
            // example, "109" parses to 109 and starts the showdown chip flight.
            switch (byte.Parse(_serviceResponse.SendActionNum))
            {
                case 108:      //弹出公共牌
                    // The desk first learns the current betting round from the response. Only then
                    // is the hand id stored and the public-card step started, so that step runs
                    // with the updated round and hand.
                    TexasDesk.instance.Init254_108(GameObjectConfig.GetAtPresentBotAction(_serviceResponse.AtPresentBotAction));
                    GameControl.instance.HandId = handid;
                    GameManager.ServicePublicCard();
                    break;
                case 109:  //游戏摊牌飞筹码
                    GameManager.ServiceHaveShowdown();
                    break;
                case 113:      // 本次游戏结束
                    TexasDesk.instance.GameOver();
                    break;
            }
        }

        /// <summary>
        /// 后台应答处理
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposeErrorResponse(SendMessage sendMessage)
        {

            // Same text-to-byte parse as the service response. ErrorActionNum picks the case, and
            // unknown numbers do nothing. A return inside a case leaves the whole method, which is
            // harmless here because nothing follows the switch.
            switch (byte.Parse(sendMessage.ErrorResponse.ErrorActionNum))
            {
                //后台返回异常
                case 100:
                    // For code 100 the log text marks a hand-id mismatch, and ErrorMessage then
                    // carries the hand id to use. The client stores it and sends its PlayerInfo
                    // again.
                    if (sendMessage.ErrorResponse.ErrorLog.Contains("handId not server"))
                    {
                        GameInfoConfig.HandId = sendMessage.ErrorResponse.ErrorMessage;
                        MessageSendScript.SendData(GameInfoConfig.PlayerInfo);
                    }
                    break;
                //发送110 后台应答处理
                case 110:
                    if (GameControl.instance == null) return;
                    // An empty ErrorMessage turns a 110 reply into a no-op for everyone.
                    if (sendMessage.ErrorResponse.ErrorMessage != string.Empty)
                    {
                        // Code 110 is handled differently for the local player and for others. The
                        // same "handId not server" log means resync for the local player, but is
                        // ignored for other players.
                        if (sendMessage.UserId == GameInfoManager.PlayerId)
                        {
                            if (sendMessage.ErrorResponse.ErrorLog.Contains("handId not server"))
                            {
                                // Resync order: clear the stored start data, take the server's
                                // hand id into both GameInfoConfig and GameControl, mark the desk
                                // as abnormally terminated, close any showdown panel, then report
                                // the player as already seated.
                                TexasDeskInfoManager.ClearGamblingPartyIDResp();
                                GameInfoConfig.HandId = sendMessage.ErrorResponse.ErrorMessage;
                                TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;
                                if (GameControl.instance != null) { GameControl.instance.HandId = sendMessage.ErrorResponse.ErrorMessage; }
                                if (HaveShowdownPanel.instance != null) { GameUIManage.DisPanel(PanelName.HaveShowdownPanel); }
                                MessageSendScript.HasAlreadyTakenSeat(2);  //已经坐下
                            }
                            else
                            {
                                // Any other 110 error for the local player closes the active panel
                                // and leaves the room.
                                GameUIManage.DisPanel(mPanelName);
                                GameManager.ExitRoom();
                            }

                        }
                        else
                        {
                            if (!sendMessage.ErrorResponse.ErrorLog.Contains("handId not server"))
                            {
                                // Another player's 110 error records that player with the error
                                // text in LeavePlayerDic, then removes them from the table.
                                GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(sendMessage.UserId), sendMessage.ErrorResponse.ErrorMessage);
                                GameControl.instance.GetPlayerControl(sendMessage.UserId).LeaveGame();
                            }
                        }
                    }
                    break;
                //重复下注
                case 106:
                    // Code 106 affects only the local player. The current betting round is reset
                    // from ErrorMessage before AgainBot, so the repeated bet is sent for that
                    // round.
                    if (GameInfoManager.PlayerId == sendMessage.UserId)
                    {
                        TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(sendMessage.ErrorResponse.ErrorMessage);
                        MessageSendScript.AgainBot();
                    }
                    break;
                //发送 112 前台申请踢出玩家
                case 112:
                    if (GameControl.instance == null) return;
                    // For code 112, ErrorMessage holds the id of the player being removed, and it
                    // is compared with the local id.
                    if (sendMessage.ErrorResponse.ErrorMessage == GameInfoManager.PlayerId)
                    {
                        //被踢出房间
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    else
                    {
                        //被踢出牌桌 
                        if (GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage) != null)
                        {
                            // How a kicked player is handled depends on their seat state. None
                            // does nothing. No records them and marks their room entry as Error
                            // without LeaveGame. Yes records them and runs LeaveGame.
                            switch (GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage).SitDownAction)
                            {
                                case SitDownAction.None:
                                    break;
                                case SitDownAction.No:
                                    GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage), sendMessage.ErrorResponse.ErrorMessage);
                                    GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage).IntoRoomAction = IntoRoomAction.Error;
                                    break;
                                case SitDownAction.Yes:
                                    GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage), sendMessage.ErrorResponse.ErrorMessage);
                                    GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage).LeaveGame();
                                    break;
                            }
                        }
                    }
                    break;
                //下注异常返回
                case 115:
                    // A 115 bet error shows the add-chip error tip only on the client whose user
                    // made the bet.
                    if (sendMessage.UserId == GameInfoManager.PlayerId)
                    {
                        GameUIManage.ShowUIPanel(PanelName.TipsPanel);
                        TipsPanel.instance.Tips = GameTipsTextConfig.GetTipsText(TipsType.AddChipError);
                    }
                    break;
                //强制玩家离开
                case 255:
                    // Code 255 acts only on the exact text "needleave". Any other message under
                    // 255 is ignored.
                    if (sendMessage.ErrorResponse.ErrorMessage == "needleave")
                    {
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    break;
                case 98:
                    Debug.Log("sendMessage.ErrorResponse.ErrorLog          " + sendMessage.ErrorResponse.ErrorLog);
                    // The session check compares ErrorMessage, while the ticket check below
                    // compares ErrorLog and passes ErrorMessage to BuyTicketsPanel as its URL. In
                    // both branches only the local player's messages open a panel.
                    if (sendMessage.ErrorResponse.ErrorMessage == "sessionId IS error, user not login")
                    {
                        if (sendMessage.UserId == GameInfoManager.PlayerId)
                        {
                            GameUIManage.ShowUIPanel(PanelName.NetworkDisconnection);
                            NetworkDisconnectionPanel.instance.SetNetworkDisconnectionTips("The system connection is lost, please login again.");
                        }
                    }
                    else
                    {
                        Debug.Log("sendMessage.ErrorResponse.ErrorLog          " + sendMessage.ErrorResponse.ErrorLog);
                        if (sendMessage.UserId == GameInfoManager.PlayerId && sendMessage.ErrorResponse.ErrorLog == "user need buy ticket, no ticket")
                        {
                            GameUIManage.ShowUIPanel(PanelName.BuyTicketsPanel);
                            BuyTicketsPanel.instance.SetUrl(sendMessage.ErrorResponse.ErrorMessage);
                        }
                    }
                    break;
                case 130:
                    // Code 130 with "startGame" is handled only by the addressed client. Any open
                    // TipsPanel is closed first so the withdrawal panel is not shown together with
                    // a tip.
                    if (sendMessage.ErrorResponse.ErrorMessage == "startGame")
                    {
                        if (GameInfoManager.PlayerId != sendMessage.UserId) return;
                        if (TipsPanel.instance != null)
                        {
                            GameUIManage.DisPanel(PanelName.TipsPanel);
                        }
                        GameUIManage.ShowUIPanel(PanelName.IndividualWithdrawalPanel);
                        IndividualWithdrawalPanel.instance.ShowPanelInfo();

                    }
                    break;
            }
        }

        /// <summary>
        /// 得到房间玩家桌子信息在选择座位面板
        /// </summary>
        /// <param name="_sendMessage"></param>
        public void DisposeRoomInfo(SendMessage _sendMessage)
        {
            // Room info is applied only while the seat selection panel is open. At any other time
            // the message is dropped.
            if (SelectChairPanel.instance != null)
            {
                if (_sendMessage.RoomInfoResp != null)
                    MatchConfig.SetGameLoginTimeZone(_sendMessage.RoomInfoResp.TimeZone);
                App.instance.DecideSceneObject();
                // The current link state chooses the path. None does nothing, LinkNormal fills the
                // seat panel, and both broken states re-register instead of using the data.
                switch (MessageReceivingScript.instance.NetworkDisconnectionAction)
                {
                    case NetworkDisconnectionAction.None:
                        break;
                    case NetworkDisconnectionAction.LinkNormal:

                        // With no room info the client treats the room as empty: it clears the
                        // player list and the hand id, then allows joining.
                        if (_sendMessage.RoomInfoResp == null)
                        {
                            if (MatchTime.instance != null) GameUIManage.DisPanel(PanelName.MatchTime);

                            GameInfoConfig.SetRoomPlayerInfo(null);
                            GameInfoConfig.HandId = string.Empty;
                            SelectChairPanel.instance.DecideJoinRoom(true);
                        }
                        else
                        {
                            GameInfoConfig.SetRoomPlayerInfo(_sendMessage.RoomInfoResp.PlayerInfo);
                            GameInfoConfig.HandId = _sendMessage.HandId;
                            // GetBool converts the server's IsJoinGame field into the flag that
                            // decides whether joining is allowed.
                            SelectChairPanel.instance.DecideJoinRoom(GameInfoConfig.GetBool(_sendMessage.RoomInfoResp.IsJoinGame));

                            if (_sendMessage.HandId != string.Empty)
                                GameInfoConfig.HandId = _sendMessage.HandId;

                            // The seat panel receives the full room data after the join decision
                            // has been made.
                            SelectChairPanel.instance.SetRoomInfoResp(_sendMessage.RoomInfoResp);

                        }
                        break;
                    case NetworkDisconnectionAction.LinkDisconnected:
                    case NetworkDisconnectionAction.LinkBroken:
                        // The socket is flagged as closed and the disconnection state updated
                        // before RegisterGame, so registration starts over from a closed link.
                        MessageSendScript.Controller.IsSocketOpened = false;
                        App.instance.UpdateNetworkDisconnectionAction(false);
                        MessageSendScript.RegisterGame();
                        break;
                }
            }
        }

        /// <summary>
        /// 进入游戏成功后的用户进入房间
        /// </summary>
        /// <param name="_sendMessage"></param>
        public async void DisposeJoinRoom(SendMessage _sendMessage)
        {
            // Until the local player is in GamePlayerDis, only the local player's own join message
            // is processed; join messages for other users are dropped in that window. After that,
            // every join is queued and the avatars are reloaded.
            if (!GameManager.GamePlayerDis.ContainsKey(GameInfoManager.PlayerId))
            {
                if (_sendMessage.UserId == GameInfoManager.PlayerId)
                {
                    GameUIManage.DisPanel(PanelName.LoadingPanel);
                    App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkNormal);
                    GameInfoConfig.UpdateRoomPlayerInfo(_sendMessage.JoinGameResp);
                    // Awaits the full setup of the joined game before the method ends.
                    await GameManager.SetJoinGameResp(_sendMessage.JoinGameResp);
                }
            }
            else
            {
                GameInfoConfig.UpdateRoomPlayerInfo(_sendMessage.JoinGameResp);
                // The response is queued in LoadPlayerInfoQueue and the avatars are then reloaded
                // for everyone in GamePlayerDis.
                GameManager.LoadPlayerInfoQueue.Enqueue(_sendMessage.JoinGameResp);
                await GameControl.instance.LoadPlayerAvawtar(GameManager.GamePlayerDis);
            }
        }

        /// <summary>
        /// 玩家首此进入游戏房间接收处理
        /// </summary>
        /// <param name="_entryFailedResp"></param>
        public void DisposeEntryFailed(EntryFailedResp _entryFailedResp)
        {
            // Only acts while the loading panel is open. The exit action becomes JoinError even
            // when neither flag below is set.
            if (LoadingPanel.instance != null)
            {
                GameManager.mExitAction = ExitAction.JoinError;
                // The two checks are independent. When both flags are true,
                // JoinTexasPokerRoomError is called twice, and the occupied-seat text comes
                // second.
                if (GameInfoConfig.GetBool(_entryFailedResp.HasAbandonedGameBeenCompletelyOver)
                    )
                {
                    LoadingPanel.instance.JoinTexasPokerRoomError(GameTipsTextConfig.GetTipsText(TipsType.LoseSeat));
                }
                // The occupied-seat error applies only when the failure names this client's own
                // user id.
                if (GameInfoConfig.GetBool(_entryFailedResp.SeatOccupied) && _entryFailedResp.UserId == GameInfoConfig.PlayerInfo.UserId)
                {
                    LoadingPanel.instance.JoinTexasPokerRoomError(GameTipsTextConfig.GetTipsText(TipsType.GameIsNotOverYet));
                }
            }
        }

        /// <summary>
        /// 新玩家加入房间
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposeNewPlayerJoinRoom(SendMessage sendMessage)
        {
            if (TexasDesk.instance == null) return;
            // During a normal game, a join simply adds the player using the ids from the
            // response's PlayerInfo keys. After an abnormal termination the message is used to
            // reconnect the local player.
            if (TexasDesk.instance.GameCrashed == GameCrashed.NormalTermination)
            {
                GameManager.AddGameRoom(sendMessage.JoinGameResp, new List<string>(sendMessage.JoinGameResp.PlayerInfo.Keys));
            }
            else
            {
                // In reconnect mode only the local player's message matters. Once the global
                // control list is reset, the client leaves if the server no longer lists it, or
                // restores its desk state if it does.
                if (sendMessage.UserId != GameInfoManager.PlayerId) return;
                MessageReceivingScript.instance.DealPlayerCardInitGlobalControlList();
                if (!sendMessage.JoinGameResp.PlayerInfo.ContainsKey(GameInfoManager.PlayerId))
                {
                    GameManager.ExitRoom();
                }
                else
                {
                    DisconnectReconnect.instance.SetDisconnectReconnect(sendMessage.JoinGameResp);
                    // Only a PlayerAction of 1 places the player back in a seat and reports them
                    // as seated. Other values restore the reconnect state without taking a seat.
                    if (sendMessage.JoinGameResp.PlayerInfo[GameInfoManager.PlayerId].PlayerAction == 1)
                    {
                        Debug.Log("_joinGameResp.PlayerInfo[GameInfoManager.PlayerId].PlayerAction   " + sendMessage.JoinGameResp.PlayerInfo[GameInfoManager.PlayerId].PlayerAction.ToString());
                        TexasDesk.instance.DecidePlayerSeat(sendMessage.JoinGameResp.PlayerInfo[GameInfoManager.PlayerId]);
                        MessageSendScript.HasAlreadyTakenSeat(2);  //已经坐下
                    }
                }
            }
        }

        /// <summary>
        /// 接收102 开始游戏信息
        /// </summary>
        /// <param name="_gamblingPartyIDResp"></param>
        public async void DisposeGamblingPartyID(GamblingPartyIDResp _gamblingPartyIDResp)
        {
            // DecideGameStart decides whether this 102 message starts a hand. If it does not, the
            // response is stored, but only after a join response exists, and the time-fracture
            // disconnection handling is run.
            bool _StartGame = GameManager.DecideGameStart(_gamblingPartyIDResp);
            Debugger.Log(" 102  _gamblingPartyIDResp     " + _StartGame);
            if (!_StartGame)
            {
                if (GameManager.JoinGameResp == null) return;
                TexasDeskInfoManager.SetGamblingPartyIDResp(_gamblingPartyIDResp);
                App.instance.TimeFractureNetworkDisconnection();
            }
            else
            {

                // A second check, DecideStartGame, must also pass before the desk is reset. If it
                // fails, a start message is dropped.
                if (TexasDeskInfoManager.DecideStartGame(_gamblingPartyIDResp))
                {
                    Debug.Log("接收到102开始游戏 ———— 250" + HaveShowdownPanel.instance);
                    TexasDeskInfoManager.SetGamblingPartyIDResp(_gamblingPartyIDResp);
                    if (HaveShowdownPanel.instance != null) { GameUIManage.DisPanel(PanelName.HaveShowdownPanel); }
                    // Resets the desk to a fresh-hand state in order: showdown state and match
                    // state, base panel, dealing mode, cleared desktop, global data, then normal
                    // termination.
                    TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.Gameing;
                    TexasDesk.instance.MatchOver = MatchOver.Playing;
                    GameBasePanel.instance.Initialize();
                    GameBasePanel.instance.SetHighCard(string.Empty);
                    TexasDesk.instance.NoStartNextGame();
                    TexasDesk.instance.EndGameEarly = false;
                    // 处理牌局状态

                    TexasDesk.instance.CroupierControl.DealPlayerCard = DealPlayerCard.GameDealCard;
                    TexasDesk.instance.ClearDesktop();
                    GlobalManager.Instance.InitializeData();
                    TexasDesk.instance.GameCrashed = GameCrashed.NormalTermination;
                    Debug.Log("开始牌局 = " + DealPlayerCard.GameDealCard);
                    // Waits 2000 ms before dealing. GameControl.instance.GameAction is read after
                    // the wait, so changes made by other handlers during the delay decide whether
                    // the hand starts.
                    await Task.Delay(2000);

                    // Only Game_start and Game_Playing start the hand. Undefined and every other
                    // value leave the desk reset but with no hand started.
                    switch (GameControl.instance.GameAction)
                    {
                        case GameAction.Undefined:
                            break;
                        case GameAction.Game_start:
                        case GameAction.Game_Playing:
                            // The card dictionaries are rebuilt for the current hand id before the
                            // player list is refilled. The player list is built from a copy of the
                            // role-assignment values.
                            TexasDeskInfoManager.InitPublicCardInfoDic(GameControl.instance.HandId);
                            TexasDeskInfoManager.InitPlayerCardInfoDic();
                            TexasDesk.instance.CroupierControl.DealPublicCard = DealPublicCard.GameNotStarted;
                            TexasDesk.instance.GamePlayerInfoList.Clear();
                            if (GameBasePanel.instance != null) GameBasePanel.instance.SetCallChipText(0);
                            TexasDesk.instance.InitAddGameHand(new List<PlayerInfo>(_gamblingPartyIDResp.RoleAssignmentPlayerInfo.Values));
                            TexasDeskInfoManager.SetGamblingPartyID(_gamblingPartyIDResp.HandId);
                            TexasDesk.instance.StartHandGame(_gamblingPartyIDResp);
                            break;


                    }
                }
            }
        }

        public string mBuyTicker = "https://tickets.example:9527/api/v1/land/buy?real=/api/v1/game/pokerticket/showpokerticket";


        /// <summary>
        /// 再开一局接收处理
        /// </summary>
        /// <param name="handid"></param>
        /// <param name="currentGameOverResp"></param>
        public void DisposeNestGame(string handid, CurrentGameOverResp currentGameOverResp)
        {
            if (TexasDesk.instance == null) return;

            // When MatchOver is false this message ends one hand and the next may follow; when it
            // is true the whole match is finished.
            if (!GameInfoConfig.GetBool(currentGameOverResp.MatchOver))
            {
                // Either a failed room-info clear or a hand id other than the current one returns
                // early. That return also skips the queue clear at the end of the method.
                if (!TexasDeskInfoManager.ClearRoomInfo(handid)) return;
                if (handid != GameControl.instance.HandId) return;
                Debugger.Log("handid 清空 320");
                GameControl.instance.HandId = string.Empty;
                GameBasePanel.instance.Initialize();
                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                OperatingRecordConfig.SetOperatingRecordInfo(currentGameOverResp.HandIdList);
                // The next hand is blocked only when the server's IfNextGame flag is false.
                if (!GameInfoConfig.GetBool(currentGameOverResp.IfNextGame)) TexasDesk.instance.NoStartNextGame();
            }
            else
            {
                Debugger.Log("比赛现在结束***********************************************");
                // The match-over path does not check the hand id. It marks the match over, puts
                // the game into waiting, clears the hand id, and shows the "MACTH OVER" tip.
                TexasDesk.instance.MatchOver = MatchOver.Over;
                GameControl.instance.GameAction = GameAction.Game_wait;
                Debugger.Log("handid 清空 333");
                GameControl.instance.HandId = string.Empty;
                GameBasePanel.instance.Initialize();
                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                TexasDesk.instance.NoStartNextGame();
                OperatingRecordConfig.SetOperatingRecordInfo(currentGameOverResp.HandIdList);
                GameBasePanel.instance.GameTips("MACTH OVER");

            }
            // The pending network queue is cleared after both paths, except when the hand-end
            // checks above returned early.
            MessageSendScript.NetworkDisClearQueue();
        }
        /// <summary>
        /// 接收后台通知押底注指令 105
        /// </summary>
        /// <param name="sendMessage"></param>
        public async Task DisposeBottomPour(SendMessage sendMessage)
        {
            // Both the desk and a BottomPourResp payload are needed. A message for another hand,
            // or one whose Error text is not empty, is ignored.
            if (TexasDesk.instance != null)
                if (sendMessage.BottomPourResp != null)
                {
                    if (sendMessage.HandId != GameControl.instance.HandId) return;
                    if (sendMessage.BottomPourResp.Error != string.Empty) return;
                    Debugger.Log(sendMessage.BottomPourResp);
                    // The chair is looked up by the bettor's user id. A user without a chair on
                    // this desk is ignored.
                    Chair _botPlayer = TexasDesk.instance.GetUserChair(sendMessage.BottomPourResp.UserId);
                    if (_botPlayer != null)
                    {
                        GameManager.NextStep = sendMessage.BottomPourResp.NextStep;
                        _botPlayer.PlayerCardPool.DesktopCalculatorShows(false);
                        // Hides the bettor's calculator, and stops the countdown when the bettor
                        // is the local player.
                        if (sendMessage.BottomPourResp.UserId == GameInfoManager.PlayerId) GameBasePanel.instance.UICountDownAction(false);
                        Debug.Log("_botPlayer.PlayerCardPool.BottomPourRespQueue.Count" + _botPlayer.PlayerCardPool.BottomPourRespQueue.Count);
                        // The response is handled only when the chair's queue is empty. A second
                        // response for the same chair that arrives while one is queued is dropped
                        // without being enqueued.
                        if (_botPlayer.PlayerCardPool.BottomPourRespQueue.Count == 0)
                        {
                            _botPlayer.PlayerCardPool.BottomPourRespQueue.Enqueue(sendMessage.BottomPourResp);

                            // This branch runs only when both the message and GameControl have an
                            // empty hand id, because they were equal above. It waits one second,
                            // then copies whatever hand id GameControl holds by then into the
                            // message before applying the step.
                            if (GameControl.instance.HandId == string.Empty)
                            {
                                await Task.Delay(1000);
                                sendMessage.HandId = GameControl.instance.HandId;
                                // NextStep is cast straight to NextStopAction, so its numeric
                                // value must match the enum's members.
                                TexasDesk.instance.SetPlayerBotNextStop(sendMessage.BottomPourResp.UserId, (NextStopAction)sendMessage.BottomPourResp.NextStep);
                                await TexasDesk.instance.GetPlayerBotInfo(sendMessage.BottomPourResp, _botPlayer.PlayerCardPool);


                            }
                            else
                            {
                                if (sendMessage.HandId != GameControl.instance.HandId) return;
                                TexasDesk.instance.SetPlayerBotNextStop(sendMessage.BottomPourResp.UserId, (NextStopAction)sendMessage.BottomPourResp.NextStep);
                                await TexasDesk.instance.GetPlayerBotInfo(sendMessage.BottomPourResp, _botPlayer.PlayerCardPool);
                            }
                        }
                    }
                }
        }
        /// <summary>
        /// 接受后台公共牌信息
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DispoePublicCard(SendMessage sendMessage)
        {
            if (TexasDesk.instance == null) return;
            if (sendMessage.PublicCardResp == null) return;
            Debug.Log(" 108 的 handid 参数 ： " + sendMessage.PublicCardResp.HandId);
            // The comparison uses the outer message's hand id, not the PublicCardResp.HandId that
            // is logged above.
            if (sendMessage.HandId == GameControl.instance.HandId)
            {
                // When the response has cards, they go to the croupier to be dealt. With no cards,
                // the local player's next step is set and the croupier moves on with DealNextCard.
                if (sendMessage.PublicCardResp.Card.Count > 0)
                {
                    TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(sendMessage.PublicCardResp.AtPresentBotAction);
                    TexasDesk.instance.CroupierControl.GetPublicCardResp(sendMessage.PublicCardResp);
                }
                else
                {
                    TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(sendMessage.PublicCardResp.AtPresentBotAction);
                    TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, (NextStopAction)sendMessage.PublicCardResp.NextStep);
                    TexasDesk.instance.CroupierControl.NextAtPresentBotAction(NextStopAction.DealNextCard);
                }
            }
            else
            {
                // When the hand id does not match, the client adopts the server's id and requests
                // the public cards again for the round after the current one.
                GameControl.instance.HandId = sendMessage.HandId;
                MessageSendScript.RequestPublicCard(GameObjectConfig.NestAtPresentBotAction(TexasDesk.instance.AtPresentBotAction));
            }
        }

        /// <summary>
        /// 摊牌信息处理
        /// </summary>
        /// <param name="handid"></param>
        /// <param name="_haveShowdownResp"></param>
        public async Task DisposeHaveShowdown(string handid, HaveShowdownResp _haveShowdownResp)
        {
            Debug.Log(handid);
            if (TexasDesk.instance == null) return;
            // Needs a desk, a matching hand id, a showdown request recorded for this hand, and a
            // desk already in the HaveShowdown state. Otherwise nothing happens.
            if (handid != GameControl.instance.HandId) return;


            if (TexasDeskInfoManager.GetGamblingPartyID(handid) == HaveShowdownAction.Request)
            {
                if (TexasDesk.instance.GameHaveShowdown == GameHaveShowdown.HaveShowdown)
                {
                    // Settlement order: stop the card check, set the board timer, update chips,
                    // set the public cards, await the card reveal with 109, then await the
                    // settlement with the server's show-cards flag.
                    TexasDesk.instance.StartCheckPlayersCards = false;
                    TexasDesk.instance.CroupierControl.RemainingTimeOnDisplayBoard = _haveShowdownResp.RemainingTimeOnDisplayBoard;
                    GameManager.GameUserChipUpdate(_haveShowdownResp.UserSettlementResult);
                    TexasDesk.instance.CroupierControl.PublicCard = _haveShowdownResp.PublicCard;
                    await TexasDesk.instance.UpdatePlayerCards(_haveShowdownResp.UserSettlementResult, 109);
                    await TexasDesk.instance.StartAccont(GameInfoConfig.GetBool(_haveShowdownResp.WhetherShowCards));
                }
            }

        }
        /// <summary>
        /// 离开牌桌接收处理
        /// </summary>
        /// <param name="_SendMessage"></param>
        public void DisposeExitRoom(SendMessage _SendMessage)
        {
            if (TexasDesk.instance == null) return;

            // An exit message for another room is ignored.
            if (_SendMessage.ExitUserResp.RoomId != App.instance.mRoomId)
            {
                return;
            }
            Chair _chair = TexasDesk.instance.GetUserChair(_SendMessage.ExitUserResp.UserId);

            // The leaving player's card view is set to Over, tagged 112, before the exit cause is
            // handled.
            if (_chair != null) { _chair.PlayerCardPool.SetLookCardAction(LookCardAction.Over, 112); }

            Debug.Log(_SendMessage.ExitUserResp.ExitCauseFailure);
            // ExitCauseFailure is matched as exact text. Every path requests settlement for the
            // leaver when IsHaveShowdown is true, except "allinUser" and the local-player branch
            // of "User action is 1", which leave the room instead.
            switch (_SendMessage.ExitUserResp.ExitCauseFailure)
            {
                case "GameDealCard":
                    if (GameInfoConfig.GetBool(_SendMessage.ExitUserResp.IsHaveShowdown))
                        TexasDesk.instance.SetPlayerBotNextStop(_SendMessage.ExitUserResp.UserId, NextStopAction.RequestSettle);
                    break;
                case "User action is 1":
                    if (_SendMessage.ExitUserResp.UserId == GameInfoManager.PlayerId)
                    {
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    else
                    {
                        if (GameInfoConfig.GetBool(_SendMessage.ExitUserResp.IsHaveShowdown))
                            TexasDesk.instance.SetPlayerBotNextStop(_SendMessage.ExitUserResp.UserId, NextStopAction.RequestSettle);
                        // Another player who leaves with action 1 is removed through GameManager
                        // using the exit response.
                        GameManager.PlayerAction_1_ExitGameRoom(_SendMessage.ExitUserResp);
                    }
                    break;
                case "allinUser":
                    //All in 不允许操作 ，所以离开牌桌，退回房间
                    if (_SendMessage.ExitUserResp.UserId == GameInfoManager.PlayerId)
                    {
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    break;
                default:
                    Debug.Log(_SendMessage);
                    if (GameInfoConfig.GetBool(_SendMessage.ExitUserResp.IsHaveShowdown))
                        TexasDesk.instance.SetPlayerBotNextStop(_SendMessage.ExitUserResp.UserId, NextStopAction.RequestSettle);

                    // A player who never sat down has their room entry marked as Error. The desk
                    // then handles the withdrawal with the current panel and hand id.
                    if (GameControl.instance.GetPlayerControl(_SendMessage.ExitUserResp.UserId) != null && GameControl.instance.GetPlayerControl(_SendMessage.ExitUserResp.UserId).SitDownAction == SitDownAction.No)
                    {
                        GameControl.instance.GetPlayerControl(_SendMessage.ExitUserResp.UserId).IntoRoomAction = IntoRoomAction.Error;
                    }
                    TexasDesk.instance.SetVoluntaryWithdrawal(_SendMessage.ExitUserResp, mPanelName, _SendMessage.HandId);

                    break;
            }
        }
        /// <summary>
        /// 加注信息接收处理
        /// </summary>
        /// <param name="_addChipResp"></param>
        public async void DisposeAddChip(AddChipResp _addChipResp)
        {
            if (TexasDesk.instance == null) return;
            Chair _chair = TexasDesk.instance.GetUserChair(_addChipResp.UserId);
            // An add-chip message for a user with no chair on this desk is ignored.
            if (_chair == null) return;
            // The add-chip panel is closed only on the client of the player who added chips.
            if (_addChipResp.UserId == GameInfoManager.PlayerId) GameUIManage.DisPanel(PanelName.AddChipPanel);
            GameBasePanel.instance.GameTips("Player " + _chair.PlayerCardPool.PlayerInfo.NikeName + " added " + (_addChipResp.ChipNumber.ToString()) + " chips.");
            // Clears the blind flag, stores the new chip count, refreshes its display, then awaits
            // the chip animation driven by the player's DragInChip value.
            _chair.PlayerCardPool.BlindInjection = false;
            _chair.PlayerCardPool.ChipNumber = _addChipResp.ChipNumber;
            _chair.PlayerCardPool.UpdatePlayerChip();
            await _chair.PlayerCardPool.LoadingChips(_chair.PlayerCardPool.PlayerInfo.DragInChip);
        }
        /// <summary>
        /// 设置信息接收处理
        /// </summary>
        /// <param name="_setResp"></param>
        public void DisposeSetResp(SetResp _setResp)
        {
            // GetSetAction decides whether the settings came from login or from inside the game.
            // Any other value leaves the settings unused.
            switch (GameInfoManager.GetSetAction)
            {
                case GetSetAction.Login:
                    GameInfoManager.SetResp = _setResp;
                    // At login the settings are stored before the player game action request that
                    // follows, and the seat-selection background music starts.
                    MessageSendScript.RequestPlayerGameAction();
                    GameMusicSystem.instance.PlayMusic(GameMusic.BGMuice, GameMusicConfig.GetGameBGMusic(PanelName.SelectChairPanel));
                    break;
                case GetSetAction.Game:
                    GameInfoManager.SetResp = _setResp;
                    // In game the background setting goes to the settings panel and every audio
                    // source volume is refreshed.
                    SetPanel.instance.InitSet = _setResp.Backgroud;
                    GameMusicSystem.instance.UpdateAllAudioSourceVloume();
                    break;
            }
        }
        /// <summary>
        /// 玩家筹码不足，通知下局不会继续游戏接收处理
        /// </summary>
        /// <param name="_playerInsufficientChipsResp"></param>
        public void DisposePlayerInsufficientChips(PlayerInsufficientChipsResp _playerInsufficientChipsResp)
        {
            if (TexasDesk.instance == null) return;
            // The tip shows only when the server says the next hand will not start. The
            // insufficient-fund panel shows only if this client's user is in the list.
            if (!GameInfoConfig.GetBool(_playerInsufficientChipsResp.IfNextGame))
            {
                GameBasePanel.instance.GameTips("The game cannot proceed: There are not enough players who have met the minimum bet requirement to start the game.");
            }
            if (_playerInsufficientChipsResp.PlayerInfo.Count > 0)
            {
                for (int i = 0; i < _playerInsufficientChipsResp.PlayerInfo.Count; i++)
                {
                    if (App.instance.UserId == _playerInsufficientChipsResp.PlayerInfo[i].UserId)
                    {
                        GameUIManage.ShowUIPanel(PanelName.InsufficientFund);
                    }
                }
            }
        }

        /// <summary>
        /// 接收历史操作信息
        /// </summary>
        /// <param name="operatingecordResp"></param>
        public void DisposeOperatingRecord(OperatingecordResp operatingecordResp)
        {
            if (TexasDesk.instance == null) return;
            // The record panel opens before the payload checks, so it also appears when the
            // response is null, has no messages, or belongs to the current hand.
            GameUIManage.ShowUIPanel(PanelName.Operatingecord);

            if (operatingecordResp == null || operatingecordResp.SendMessage == null) return;
            // A record for the hand in progress is not loaded, so only the history of other hands
            // fills the panel.
            if (operatingecordResp.HandId == GameControl.instance.HandId) return;
            Operatingecord.instance.PublicCardNumber = operatingecordResp.PublicCardNumber;
            Operatingecord.instance.SendMessageList = operatingecordResp.SendMessage;
            Operatingecord.instance.LoadOperatingRecordObject(operatingecordResp.OperatingecordHaveShowdown);
            Operatingecord.instance.SetMatchTime(operatingecordResp);
        }
        /// <summary>
        /// 接收后台推送下一位玩家下注操作信息
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposeNextPlayerBot(SendMessage sendMessage)
        {
            if (TexasDesk.instance == null) return;

            // A message with an empty hand id is ignored. A different hand id is adopted, not
            // rejected.
            if (sendMessage.HandId == string.Empty) return;
            if (sendMessage.HandId != GameControl.instance.HandId)
            {
                GameControl.instance.HandId = sendMessage.HandId;
            }
            // GetGameCollectChips reports whether the chips for the current round have been
            // collected. If they have not, betting moves straight to the next player.
            if (!TexasDeskInfoManager.GetGameCollectChips(TexasDesk.instance.AtPresentBotAction))
            {
                TexasDesk.instance.CroupierControl.DealPlayerCard = DealPlayerCard.GameDealOver;
                if (TexasDesk.instance.IsCollectChips) TexasDesk.instance.IsCollectChips = false;
                TexasDesk.instance.CurrentPlayerBetting(sendMessage.NextBotPlayerResp);
                TexasDeskInfoManager.UpdateLightPublicCard(TexasDesk.instance.AtPresentBotAction);
            }
            else
            {
                // After a collection with no showdown, the client adopts the server's new round
                // and clears that round's collect flag before continuing to bet.
                if (!GameInfoConfig.GetBool(sendMessage.NextBotPlayerResp.IsHaveShowdown))
                {
                    TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(sendMessage.NextBotPlayerResp.AtPresentBotAction);
                    TexasDeskInfoManager.UpdateGameCollectChips(TexasDesk.instance.AtPresentBotAction, false);
                    TexasDesk.instance.CroupierControl.DealPlayerCard = DealPlayerCard.GameDealOver;
                    if (TexasDesk.instance.IsCollectChips) TexasDesk.instance.IsCollectChips = false;
                    TexasDesk.instance.CurrentPlayerBetting(sendMessage.NextBotPlayerResp);
                    TexasDeskInfoManager.UpdateLightPublicCard(TexasDesk.instance.AtPresentBotAction);
                }
                else
                {
                    // At showdown no one else bets: the current player's calculator and, for the
                    // local player, the countdown are hidden, and then the current player is
                    // cleared.
                    if (TexasDesk.instance.CurrentPlayerID != string.Empty)
                    {
                        if (TexasDesk.instance.GetUserChair(TexasDesk.instance.CurrentPlayerID) != null) TexasDesk.instance.GetUserChair(TexasDesk.instance.CurrentPlayerID).PlayerCardPool.DesktopCalculatorShows(false);

                        if (TexasDesk.instance.CurrentPlayerID == GameInfoManager.PlayerId) GameBasePanel.instance.UICountDownAction(false);
                    }

                    TexasDesk.instance.ClearCurrentPlayerID();
                }
            }
        }

        /// <summary>
        /// 接受后台所有玩家全局变量信息
        /// </summary>
        /// <param name="_sendMessage"></param>
        public async void DisposeGlobalControl(SendMessage _sendMessage)
        {
            Debugger.Log(" 全局变量信息  : " + _sendMessage);
            if (TexasDesk.instance == null) return;

            // Only the two link-lost states and LinkNormal have cases. Other states skip the
            // message.
            switch (MessageReceivingScript.instance.NetworkDisconnectionAction)
            {
                case NetworkDisconnectionAction.LinkNormal:
                    // When a web socket exists, the respiratory-system request is sent, and the
                    // link is marked normal.
                    if (MessageSendScript.Controller._webSocket != null) MessageSendScript.RequestRespiratorySystem();
                    App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkNormal);
                    // The global state is applied only while no desk animation is running. A hand
                    // id of "0" or one that differs from the current hand drops the update.
                    if (!TexasDesk.instance.IsGamePlayAnimator())
                    {
                        if (_sendMessage.HandId == "0") return;
                        if (_sendMessage.HandId != GameControl.instance.HandId) return;
                        GlobalManager.Instance.UpdatePlayerInfo();
                        GlobalManager.Instance.DisposeHandId(_sendMessage.HandId);
                        // The game state update is awaited only after a normal termination. After
                        // an abnormal one, only the player info and hand id are refreshed.
                        if (TexasDesk.instance.GameCrashed == GameCrashed.NormalTermination)
                            await GlobalManager.Instance.HandleGameStateUpdate(_sendMessage.GlobalControlResp.GlobalControl);
                    }
                    break;
                case NetworkDisconnectionAction.LinkDisconnected:
                case NetworkDisconnectionAction.LinkBroken:
                    Debug.Log("后台连接后台信息");
                    // Unsent messages are cleared before re-registering, so nothing queued on the
                    // lost link is sent afterwards.
                    MessageSendScript.mSendMessageQueue.Clear();
                    App.instance.UpdateNetworkDisconnectionAction(false);
                    MessageSendScript.Controller.IsSocketOpened = false;
                    MessageSendScript.RegisterGame();
                    break;
            }
        }

        /// <summary>
        /// 玩家请求离开游戏的接收处理
        /// </summary>
        /// <param name="pleaseExitGameResp"></param>
        public async Task DisposePleaseExitGame(PleaseExitGameResp pleaseExitGameResp)
        {
            if (TexasDesk.instance == null) return;
            // When a showdown is due, the hand is marked as ending early, every leaver's next step
            // becomes settlement, and the round is forced to River.
            if (GameInfoConfig.GetBool(pleaseExitGameResp.IsHaveShowdown))
            {
                TexasDesk.instance.EndGameEarly = true;

                for (int i = 0; i < pleaseExitGameResp.UserId.Count; i++)
                {
                    TexasDesk.instance.SetPlayerBotNextStop(pleaseExitGameResp.UserId[i], NextStopAction.RequestSettle);
                }
                TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.River;
            }

            List<string> _userIdList = GameManager.NewPlayerIdList(pleaseExitGameResp.UserId);
            Debug.Log("_userIdList.Find(s=>s == GameInfoManager.PlayerId) != null" + _userIdList.Find(s => s == GameInfoManager.PlayerId));

            // List.Find returns null for a string list with no match, so this branch runs only
            // when the local player is among the leavers.
            if (_userIdList.Find(s => s == GameInfoManager.PlayerId) != null)
            {
                GameBasePanel.instance.Initialize();
                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                if (MatchSettlement.instance != null) GameUIManage.DisPanel(PanelName.MatchSettlement);
                GameManager.ExitRoom();
            }
            else
            {
                // Leavers are handled one at a time. For each seated leaver, the leave animation
                // is awaited before the next one starts, and a leaver without a chair is removed
                // by id instead.
                for (int i = 0; i < pleaseExitGameResp.UserId.Count; i++)
                {
                    // The game action is cleared when a leaver's id matches the stored PlayerInfo
                    // user id.
                    if (pleaseExitGameResp.UserId[i] == GameInfoConfig.PlayerInfo.UserId)
                    {
                        GameControl.instance.GameAction = GameAction.None;
                    }
                    Chair chair = TexasDesk.instance.GetUserChair(pleaseExitGameResp.UserId[i]);
                    if (chair != null)
                    {
                        if (chair.PlayerCardPool.PlayerControl != null)
                        {
                            chair.PlayerCardPool.PlayerControl.FoldAndLeave = FoldAndLeave.StartLeave;
                        }
                        await TexasDesk.instance.LeaveTexasDeskChair(chair);
                    }
                    else
                    {
                        TexasDesk.instance.LeaveTexasDaskString(pleaseExitGameResp.UserId[i]);
                    }
                }
            }
        }
        /// <summary>
        /// 接收历史排名信息
        /// </summary>
        /// <param name="_historicalRankingResp"></param>
        public void DisposeGameRankInfo(HistoricalRankingResp _historicalRankingResp)
        {
            GameUIManage.ShowUIPanel(PanelName.GameRankPanel);
            // The panel is shown first so that GameRankPanel.instance exists when the ranks are
            // loaded.
            GameRankPanel.instance.LoadingRankInfo(_historicalRankingResp.PlayerRank, _historicalRankingResp.PlayerNumber);

        }
        /// <summary>
        /// 筹码不足接收信息
        /// </summary>
        /// <param name="_dediciencyChipsResp"></param>
        public void DisposeDediciencyChips(DediciencyChipsResp _dediciencyChipsResp)
        {
            // The add-chip panel opens only for the player who is short of chips. Every other
            // client gets an empty tip.
            if (_dediciencyChipsResp.PlayerId == GameInfoManager.PlayerId)
            {
                GameUIManage.ShowUIPanel(PanelName.AddChipPanel);
                AddChipsPanel.instance.InitAddChipsPanelInfo(_dediciencyChipsResp);
            }
            else
            {
                GameBasePanel.instance.GameTips("");
            }
        }
        /// <summary>
        /// 比赛结束接收信息
        /// </summary>
        /// <param name="abNormalTerminationGameOverResp"></param>
        public async Task DisposeAbNormalTerminationGameOver(AbNormalTerminationGameOverResp abNormalTerminationGameOverResp)
        {
            Debugger.Log("handid 清空 6668");
            // The desk is cleared and its reset awaited before the desk is marked as normally
            // terminated again.
            GameControl.instance.HandId = string.Empty;
            GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
            if (TipsPanel.instance != null) GameUIManage.DisPanel(PanelName.TipsPanel);
            TexasDesk.instance.ClearDesktop();
            await TexasDesk.instance.ResetTexasInformationAsync();

            TexasDesk.instance.GameCrashed = GameCrashed.NormalTermination;

            // Each listed player's info is refreshed on their chair. Players without a chair on
            // this desk are skipped.
            for (int i = 0; i < abNormalTerminationGameOverResp.PlayerInfo.Count; i++)
            {
                Chair chair = TexasDesk.instance.GetUserChair(abNormalTerminationGameOverResp.PlayerInfo[i].UserId);
                if (chair != null)
                {
                    chair.UpdatePlayerinfo(abNormalTerminationGameOverResp.PlayerInfo[i]);
                }
            }
        }

        /// <summary>
        /// 比赛结算界面信息接收
        /// </summary>
        /// <param name="matchSettlementResp"></param>
        public void DisposeMachSettlementResp(MatchSettlementResp matchSettlementResp)
        {
            if (TexasDesk.instance == null) return;
            GameUIManage.ShowUIPanel(PanelName.MatchSettlement);
            // The response must be set before BuildPlayerRankElement, which builds the ranking
            // from it.
            MatchSettlement.instance.SetMatchSettlementResp = matchSettlementResp;
            MatchSettlement.instance.BuildPlayerRankElement();
        }

        /// <summary>
        /// 表情信息接收处理
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposeEmojiResp(SendMessage sendMessage)
        {
            // Acts only on messages whose UserId is the local player. It closes the social panel
            // and shows the emoji only if the target player has a chair.
            if (sendMessage.UserId != GameInfoManager.PlayerId) return;
            GameUIManage.DisPanel(PanelName.SocialPanel);
            if (TexasDesk.instance.GetUserChair(sendMessage.EmojiResp.EmojiPlayerId) != null)
                GameControl.instance.ReceivePlayerEmoji(sendMessage.EmojiResp);
        }
        /// <summary>
        /// 短语信息接收处理
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposePhraseResp(SendMessage sendMessage)
        {
            // Same rule as emojis: only the local player's own messages close the social panel,
            // and the phrase is shown only for a seated target.
            if (sendMessage.UserId != GameInfoManager.PlayerId) return;
            GameUIManage.DisPanel(PanelName.SocialPanel);
            if (TexasDesk.instance.GetUserChair(sendMessage.PhraseResp.PhrasePlayerId) != null)
                GameControl.instance.ReceivePlayerPhrase(sendMessage.PhraseResp);
        }
    }
}
