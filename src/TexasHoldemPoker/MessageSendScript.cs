/*
 * Builds outgoing game requests and hands them to one shared TexasPokerHttpController. Each
 * request method fills a SendMessage envelope with HandleNum "1", an ActionNum code, and room,
 * user and session ids, usually adds a hand id and a request body, then calls SendMsg. Most
 * methods return without sending when GameManager.GamePlayerInfo is null. RequestCloseRoom,
 * RequestPlayerGameAction and SendData first open the socket when IsSocketOpened is false. The
 * last bet is kept so AgainBot can resend it once, and a code-114 message built while there is no
 * socket object is queued while a new socket is opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TexasHoldemPoker
{
    /// <summary>
    /// Every member is static, so all callers share one controller, one stored bet and the same
    /// queues.
    /// </summary>
    public class MessageSendScript
    {
        /// <summary>
        /// web 访问对象
        /// </summary>
        static TexasPokerHttpController mController = new TexasPokerHttpController();
 
        /// <summary>
        /// 存储 XR 发送的消息
        /// </summary>
        public static Queue<SendMessage> mSendMessageQueue = new Queue<SendMessage>();

        public static Queue<SendMessage> mNoJoinGameMessageQueue = new Queue<SendMessage>(); 

        /// <summary>
        /// 因为发送 下注信息后出现异常，所以需要 服务器主动要一次 阶段下注信息
        /// </summary>
        private static SendMessage mBotSendMessage;

        /// <summary>
        /// Read-only access to the same controller instance that every method here sends through.
        /// </summary>
        public static TexasPokerHttpController Controller => mController;

        /// <summary>
        /// Drops the stored bet, so a later AgainBot shows the bet-incorrect panel instead of
        /// resending.
        /// </summary>
        public static void DisBot()
        {
            mBotSendMessage = null;
        }
 
        /// <summary>
        /// Clears the controller's own send queue. The two static queues in this class are not
        /// touched.
        /// </summary>
        public static void NetworkDisClearQueue()
        { 
           mController.ClearSendQueue();
        }
 
        /// <summary>
        /// IsSocketOpened is set to false just before the check, so OpenWebSocket runs on every
        /// call and replaces any existing socket reference.
        /// </summary>
        public static void RegisterGame()
        {
            mController._webSocket = null;
            mController.IsSocketOpened = false;

            if (!mController.IsSocketOpened)
            {
                mController.OpenWebSocket();
            }
        }

        /// <summary>
        /// Only drops the controller's socket reference and flag and closes the UI. A later call to
        /// a method that checks IsSocketOpened reopens the socket.
        /// </summary>
        public static void UnRegisterGame()
        {
            mController._webSocket = null;
            mController.IsSocketOpened = false;

            //游戏内的 所有 ui 都强制关闭
            GameUIManage.CloseAllPanel();
        }

        /// <summary>
        /// ActionNum comes from the caller's byte instead of a fixed code, and no hand id is set.
        /// </summary>
        public static void RequestCloseRoom(byte closeRoom)
        {
            if (!mController.IsSocketOpened)
            {
                mController.OpenWebSocket();
            }

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = closeRoom.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 向服务端发送 获取 请求， 获取当前玩家是否在牌局里面
        /// </summary>
        public static void RequestPlayerGameAction()
        {
            Debugger.Log("获取玩家的登录状态");

            if (!mController.IsSocketOpened)
            {
                mController.OpenWebSocket();
            }

            // The room id comes from App.instance.mRoomId here, as in RequestChooseSeatRep and
            // RequestSet. In-room requests use GameInfoConfig.JoinRoomID instead. Code 119 is also
            // the number MessageReceivingScript dispatches to DisposePlayerGameAction.
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 119.ToString(),
                RoomId = App.instance.mRoomId,
                UserId = App.instance.UserId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// Sends code 98 without checking IsSocketOpened or player info. The log reads _webSocket
        /// with ?., so a null socket adds an empty string instead of throwing.
        /// </summary>
        public static void RequestChooseSeatRep()
        {
            Debugger.Log(" 61 选择座位" + mController._webSocket?.ToString());

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 98.ToString(),
                RoomId = App.instance.mRoomId,
                UserId = App.instance.UserId,
                SessionId = GameInfoManager.Session
            };

            ChooseSeatRep chooseSeatRep = new ChooseSeatRep()
            {
                PlayerInfo = GameInfoConfig.PlayerInfo
            };

            sendMessage.ChooseSeatRep = chooseSeatRep;

            mController.SendMsg(sendMessage);
        }


        /// <summary>
        /// 发送玩家真实数据
        /// </summary>
        /// <param name="_info"></param>
        public static void SendData(PlayerInfo _info)
        {
 
            if (!mController.IsSocketOpened)
            {
                mController.OpenWebSocket();
            }

            // The hand id comes from GameInfoConfig.HandId here, not from
            // GameControl.instance.HandId.
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 100.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameInfoConfig.HandId,
                SessionId = GameInfoManager.Session
            };

            // NetworkReconnect mirrors GameInfoConfig.GetGameCrashedBool for the desk's current
            // GameCrashed value, which DecideGlobalControlListCount sets to AbNormalTermination
            // when it detects a crash.
            JoinGameReq message = new JoinGameReq
            {
                PlayerInfo = _info,
                NetworkReconnect = GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed)
            };

            sendMessage.JoinGameReq = message;

            mController.SendMsg(sendMessage); 


        }

        /// <summary>
        /// Sends nothing while the receiver reports LinkBroken, while a crashed-game rejoin already
        /// has a join response, or before player info exists.
        /// </summary>
        public static void HasAlreadyTakenSeat(int _playerActon)
        {
            if (MessageReceivingScript.instance.NetworkDisconnectionAction== NetworkDisconnectionAction.LinkBroken)
            {
                return;
            }

            if (GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed) && DisconnectReconnect.mJoinGameResp != null)
            {
                return;
            }

            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            // The hand id comes from TexasDeskInfoManager.GetHandid(), a source different from
            // both GameControl and GameInfoConfig.
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 110.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = TexasDeskInfoManager.GetHandid(),
                SessionId = GameInfoManager.Session
            };

            JoinGameReq message = new JoinGameReq
            {
                PlayerInfo = GameManager.GamePlayerInfo
            };

            // The action is written after the body is built, onto the PlayerInfo taken from
            // GameManager.GamePlayerInfo.
            message.PlayerInfo.PlayerAction = _playerActon;

            Debugger.Log(GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed));

            message.NetworkReconnect = GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed);

            sendMessage.JoinGameReq = message;

            mController.SendMsg(sendMessage);

        }

        /// <summary>
        /// Reports that one card finished displaying. DisplayCompleted is always the string "yes".
        /// </summary>
        public static void RequestPlayerCarddisplayCompleted(string _userid, Card _card)
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }
      

            // The hand id is the current GameControl hand, while the card's owner is the _userid
            // argument.
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 103.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            PlayerCarddisplayCompleted message = new PlayerCarddisplayCompleted
            {
                CardUserId = _userid,
                Card = _card,
                DisplayCompleted = "yes"
            };

            sendMessage.PlayerCarddisplayCompleted = message;

            mController.SendMsg(sendMessage);


        }

        /// <summary>
        /// There is no player-info guard. The method dereferences GameInfoConfig.PlayerInfo,
        /// GameControl.instance, TexasDesk.instance and the local chair directly.
        /// </summary>
        public static void RequestBottomPour(int _selectType, int _bottomPourNumber)
        {
            Debugger.Log("发送下注信息");

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 106.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = GameInfoConfig.PlayerInfo.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            // NestUserId reads sendMessage.UserId, so the envelope must be built before this body.
            // IsAllIn is "yes" only when the bet equals the chair's DragInChip: with DragInChip
            // 500, a bet of 500 gives "yes" and a bet of 300 gives "no".
            BottomPourReq message = new BottomPourReq
            {
                SelectType = _selectType,
                BottomPourNumber = _bottomPourNumber,
                BottomPourStage = (int)TexasDesk.instance.AtPresentBotAction,

                IsAllIn = _bottomPourNumber == GameBasePanel.instance.Chair.PlayerCardPool.PlayerInfo.DragInChip ? "yes" : "no",
                NestUserId = TexasDesk.instance.NestBotPlayer(sendMessage.UserId),
                AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(TexasDesk.instance.AtPresentBotAction),
                HowManyTimesbottomPour = GameBasePanel.instance.Chair.PlayerCardPool.HowManyTimesbottomPour
            };

            sendMessage.BottomPourReq = message;

            // Stored before sending, so AgainBot can resend this same message object.
            mBotSendMessage = sendMessage;

            Debugger.Log("发送下注信息" + message);

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// Resends the stored bet once. Only BottomPourStage is refreshed to the desk's current
        /// stage; the AtPresentBotAction string and every other field keep their original values.
        /// Because the reference is then cleared, a second call shows the bet-incorrect panel.
        /// </summary>
        public static void AgainBot()
        {
            if (mBotSendMessage == null)
            {
                GameUIManage.ShowUIPanel(PanelName.BetIncorrectly);
                BetIncorrectly.instance.GetBetIncorrectly("The system did not receive your bet successfully, please make your bet again.");
                return;
            }

            mBotSendMessage.BottomPourReq.BottomPourStage = (int)TexasDesk.instance.AtPresentBotAction;

            mController.SendMsg(mBotSendMessage);

            mBotSendMessage = null;
        }

        /// <summary>
        /// The code-107 body is a fixed IsCollectChips "yes". As in RequestBottomPour, the UserId
        /// comes from GameInfoConfig.PlayerInfo.
        /// </summary>
        public static void RequestCollectChipsRep()
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 107.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = GameInfoConfig.PlayerInfo.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            CollectChipsRep collectChipsRep = new CollectChipsRep
            {
                IsCollectChips = "yes"
            };

            sendMessage.CollectChipsRep = collectChipsRep;

            mController.SendMsg(sendMessage);

        }

        /// <summary>
        /// ChipCount is the croupier's RoundBetChipListCount at send time, sent alongside the stage
        /// string passed in.
        /// </summary>
        public static void RequestPublicCard(string _Action)
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            Debugger.Log(" 108发送 handid ：" + GameControl.instance.HandId);

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 108.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId =App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            PublicCardReq message = new PublicCardReq
            {
                AtPresentBotAction = _Action,
                ChipCount = TexasDesk.instance.CroupierControl.RoundBetChipListCount
            };

            sendMessage.PublicCardReq = message;

            mController.SendMsg(sendMessage);

        }

        /// <summary>
        /// Code 109 carries no body and takes its hand id from GameInfoConfig.HandId.
        /// </summary>
        public static void RequestHaveShowdown()
        {
            //发送显示手牌的请求
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 109.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameInfoConfig.HandId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);

        }


        /// <summary>
        /// Besides the usual player-info guard, it skips sending when the local user is not taking
        /// part in the current hand.
        /// </summary>
        public static void RequestPublicCarddisplayCompleted(Card _card)
        {

            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            if (TexasDesk.instance.GetPlayerParticipateInThisGame(GameInfoConfig.PlayerInfo.UserId)==false)
            {
                return;
            }
              

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 111.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            PublicCarddisplayCompleted message = new PublicCarddisplayCompleted
            {
                Card = _card,
                DisplayCompleted = "yes"
            };

            sendMessage.PublicCarddisplayCompleted = message;

            mController.SendMsg(sendMessage); 
        }

        /// <summary>
        /// There is no player-info or socket check. The method logs the caller's stack trace and
        /// returns true whenever SendMsg returns without throwing.
        /// </summary>
        public static bool RequestExitRoom()
        {
            Debugger.Log("System.Environment.StackTrace" + System.Environment.StackTrace);

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 112.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            ExitUserReq message = new ExitUserReq();

            sendMessage.ExitUserReq = message;
 
            mController.SendMsg(sendMessage);


            return true;
        }

        /// <summary>
        /// 当局游戏结束
        /// </summary>
        /// <param name="_handid"></param>
        public static void RequestCurrentGameOver(string _handid)
        {
            // Only an empty string is rejected; a null hand id passes this test.
            if (_handid==String.Empty)
            {
                return;
            }

            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }


            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 113.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = _handid,
                SessionId = GameInfoManager.Session
            };

            CurrentGameOverReq message = new CurrentGameOverReq();

            sendMessage.CurrentGameOverReq = message;

            Debugger.Log("113 游戏结束");

            mController.SendMsg(sendMessage);


        }

        /// <summary>
        /// Checks the controller's _webSocket object and its IsOpen directly, rather than the
        /// IsSocketOpened flag the other methods use.
        /// </summary>
        public static void RequestRespiratorySystem()
        {
            if (GameManager.GamePlayerInfo==null)
            {
                return;
            }

            Debugger.Log(" 网络状态 " + mController._webSocket?.IsOpen);
              
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 114.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };


            // There are three outcomes. With no socket object, the message is queued and
            // RegisterGame opens a socket, but nothing is sent now. With an open socket it is
            // sent. With a socket that is present but not open, the message is neither sent nor
            // queued.
            if (mController._webSocket==null)
            {
                mSendMessageQueue.Enqueue(sendMessage);

                Debugger.Log("发送open mController._webSocket" + mController._webSocket);

                RegisterGame();

                return;
            }
            else
            {
                if (mController._webSocket.IsOpen)
                {
                    mController.SendMsg(sendMessage);
                }
            }
        
          
            
        }

        /// <summary>
        /// Code 115 has no body. MessageReceivingScript routes code 115 to DisposeAddChip.
        /// </summary>
        public static void RequestAddChip()
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 115.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

           
            mController.SendMsg(sendMessage);

        }

        /// <summary>
        /// 请求设置相关 资源
        /// 加载设置界面
        /// </summary>
        /// <param name="_getSetAction"></param>
        public static void RequestSet(GetSetAction _getSetAction)
        {
            // Stored before the request goes out. Both code 120 and code 121 messages are
            // dispatched to DisposeSetResp in MessageReceivingScript.
            GameInfoManager.GetSetAction = _getSetAction;

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 120.ToString(),
                RoomId = App.instance.mRoomId,
                UserId = App.instance.UserId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// Code 121. The UserId is sent both in the envelope and inside UpdateSetReq.
        /// </summary>
        public static void RequestUpdateSet(Backgroud _set)
        {
           
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 121.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };


            UpdateSetReq message = new UpdateSetReq()
            {
                UserId = App.instance.UserId,
                Backgroud = _set
            };

            sendMessage.UpdateSetReq = message;

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 桌面操作记录
        /// </summary>
        public static void RequestOperatingecord(string _handId)
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }
            // The hand id is the caller's argument, so records can be requested for a hand other
            // than the current one.
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 118.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = _handId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// The integer argument is passed through unchanged as NextStep in code 122.
        /// </summary>
        public static void RequestNextBotPlayer(int _roundendbehavio)
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 122.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                HandId = GameControl.instance.HandId,
                UserId = App.instance.UserId,
                SessionId = GameInfoManager.Session
            };

            NextStepReq message = new NextStepReq
            {
                NextStep = _roundendbehavio
            };

            sendMessage.NextStepReq = message;


            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// The log line runs before the player-info guard, so it appears even when nothing is sent.
        /// </summary>
        public static void RequestCancelEscrow()
        {
            Debugger.Log("取消托管");

            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 125.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            // The body carries the id from GameInfoConfig.PlayerInfo, while the envelope uses
            // App.instance.UserId.
            CancelEscrowReq message = new CancelEscrowReq
            {
                UserId = GameInfoConfig.PlayerInfo.UserId
            };

            sendMessage.CancelEscrowReq = message;


            mController.SendMsg(sendMessage);
        }


        /// <summary>
        /// Code 127 carries no hand id and no body.
        /// </summary>
        public static void RequestRanking()
        {

            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }

            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 127.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// DecideGlobalControlListCount calls this after it has already shown the crash tip. It
        /// still returns without sending if player info is null.
        /// </summary>
        public static void RequestGameCrashed()
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 130.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// Code 131, with no body.
        /// </summary>
        public static void RequestMatchSettlement()
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 131.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 发送玩家的表情
        /// </summary>
        public static void RequestEmoji(string emoji)
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }
            // Codes 132 and 133 use the same envelope. MessageReceivingScript routes them to
            // DisposeEmojiResp and DisposePhraseResp.
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 132.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            EmojiReq message = new EmojiReq()
            {
                EmojiName = emoji
            };
            sendMessage.EmojiReq = message;

            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 发送玩家的短语
        /// </summary>
        public static void Requestphrase(string phrase)
        {
            if (GameManager.GamePlayerInfo == null)
            {
                return;
            }
            // Same shape as RequestEmoji, but with code 133 and a PhraseReq body.
            SendMessage sendMessage = new SendMessage()
            {
                HandleNum = 1.ToString(),
                ActionNum = 133.ToString(),
                RoomId = GameInfoConfig.JoinRoomID,
                UserId = App.instance.UserId,
                HandId = GameControl.instance.HandId,
                SessionId = GameInfoManager.Session
            };

            PhraseReq message = new PhraseReq()
            {
                Phrase = phrase
            };
            sendMessage.PhraseReq = message;

            mController.SendMsg(sendMessage);

        }

    }
}
