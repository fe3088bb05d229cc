/*
 * Takes incoming server messages off a queue on a polling loop and routes each one by its numeric
 * action code to a handler on MessageDisposeScript.instance. Awake publishes the singleton, resets
 * the queue and starts the loop. Every 10 ms the loop locks the queue, takes one key/message pair,
 * records it as the newest message for that key and awaits Function before it takes the next.
 * While messages wait, the loop clears the App's network flag; once the queue is empty it sets
 * that flag again, but only if this script's own state is LinkNormal. A separate list counts
 * messages passed to DecideGlobalControlListCount during play, and reaching 20 of them with no
 * clearing step in between triggers the crashed-game tip and a crash request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;


namespace TexasHoldemPoker
{
    /// <summary>
    /// Awake overwrites the static instance, so if several of these components exist, the last one
    /// to wake is the one the rest of the game reaches.
    /// </summary>
    public class MessageReceivingScript : MonoBehaviour
    {
        /// <summary>
        /// 是否有信息需要处理
        /// </summary>
        Queue<KeyValuePair<byte,SendMessage>> mSendMessageQueue = new Queue<KeyValuePair<byte, SendMessage>>();

        /// <summary>
        /// The consume loop checks this token at the start of each pass and exits once it is
        /// cancelled.
        /// </summary>
        private CancellationTokenSource _cts;
 
        /// <summary>
        /// Assigned in Awake. MessageSendScript.HasAlreadyTakenSeat reads
        /// NetworkDisconnectionAction through this field, so it is null until Awake has run.
        /// </summary>
        [HideInInspector]
        public static MessageReceivingScript instance;

        /// <summary>
        /// Awake replaces the queue object, so a reference taken before Awake points at a queue the
        /// loop never reads. The loop locks on the queue object itself when dequeuing, so producers
        /// that lock the same object keep Count and Dequeue consistent.
        /// </summary>
        public Queue<KeyValuePair<byte, SendMessage>> SendMessageQueue { get => mSendMessageQueue;}
 
        /// <summary>
        /// 玩家断网重联操作
        /// </summary>
        private NetworkDisconnectionAction mNetworkDisconnectionAction;

        /// <summary>
        /// Holds the pair dequeued in the current pass. It is written under the lock and read after
        /// it. On a pass that dequeues nothing it still holds the previous pair, which is why the
        /// message check below must guard its use.
        /// </summary>
        KeyValuePair<byte, SendMessage> keyValuePair;

        /// <summary>
        /// 返回一次消息数据集
        /// </summary>
        Dictionary<byte, SendMessage> mSendMessageDic;

        /// <summary>
        /// Filled by DecideGlobalControlListCount. Function clears it for every message it handles,
        /// but drops the message instead when the list holds more than 22 entries.
        /// </summary>
        List<SendMessage> mGlobalControlList = new List<SendMessage>();

        /// <summary>
        /// The consume loop compares this with LinkNormal. HasAlreadyTakenSeat sends nothing while
        /// it is LinkBroken.
        /// </summary>
        public NetworkDisconnectionAction NetworkDisconnectionAction {
            get => mNetworkDisconnectionAction;
            set => mNetworkDisconnectionAction = value;
        }

        /// <summary>
        /// Resets the control-message count, so the 20-entry threshold in
        /// DecideGlobalControlListCount starts again from zero.
        /// </summary>
        public void DealPlayerCardInitGlobalControlList()
        {
            mGlobalControlList.Clear();
        }

        /// <summary>
        /// The order matters: the loop started last reads the queue, dictionary and state that are
        /// set before it.
        /// </summary>
        private void Awake() {
            instance = this;
            mNetworkDisconnectionAction = NetworkDisconnectionAction.None;
            mSendMessageDic = new Dictionary<byte, SendMessage>();
            mSendMessageQueue = new Queue<KeyValuePair<byte, SendMessage>>();

            _cts = new CancellationTokenSource();

             // The returned Task is not awaited. Awake returns at the loop's first await and the
             // loop keeps running afterwards. Exceptions raised inside it are caught within the
             // loop itself.
             MessageConsumeLoop(_cts.Token);
         
        }

        /// <summary>
        /// Handles at most one message per pass and awaits Function, including the awaited handlers
        /// for codes 106 and 130. This keeps messages processed strictly in queue order.
        /// </summary>
        private async Task MessageConsumeLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // Count is first checked without the lock as a cheap test and checked again
                    // under the lock before Dequeue. A queue emptied in between therefore yields
                    // no message rather than an exception.
                    if (mSendMessageQueue.Count > 0)
                    {
                        var message = default(SendMessage);

                        // While a backlog exists the App flag is forced to false. It goes back to
                        // true only when the queue has drained (the else branch below), after room
                        // info (code 99), or inside DecideGlobalControlListCount.
                        if (App.instance.GetNetworkDisconnectionAction())
                        {
                            Debugger.Log("App.instance.GetNetworkStateNormal()   " + App.instance.GetNetworkDisconnectionAction());

                            App.instance.UpdateNetworkDisconnectionAction(false);
                        }
                        lock (mSendMessageQueue)
                        {
                            if (mSendMessageQueue.Count > 0)
                            {
                                keyValuePair = mSendMessageQueue.Dequeue();
                                message = keyValuePair.Value;
                            }
                        }

                        // message keeps its default value when nothing was dequeued under the
                        // lock, so a stale keyValuePair from an earlier pass is not handled twice.
                        if (message != default(SendMessage))
                        {
                            // Keeps only the newest message per key byte. A second message with
                            // the same key overwrites the first instead of throwing as Add would.
                            if (mSendMessageDic.ContainsKey(keyValuePair.Key))
                            {
                                mSendMessageDic[keyValuePair.Key] = keyValuePair.Value;
                            }
                            else
                            {
                                mSendMessageDic.Add(keyValuePair.Key, keyValuePair.Value);
                            }

                            // An exception from parsing ActionNum or from a handler lands in the
                            // empty catch below. That message is skipped and the loop carries on
                            // after the 10 ms delay.
                            await Function(keyValuePair.Value);
                        }
                    }
                    else
                    {
                        // Queue is empty: restore the App flag to true, but only when it is
                        // currently false and this script's own state is LinkNormal.
                        if (!App.instance.GetNetworkDisconnectionAction() && mNetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal)
                        {
                            App.instance.UpdateNetworkDisconnectionAction(true);
                        }
                    }
                }
                catch (Exception)
                {

                }
                // 10 毫秒循环一次
                await Task.Delay(10);


            }
        }

        /// <summary>
        /// Dispatches one message by its ActionNum. Null messages are ignored, and so is any
        /// message that arrives while more than 22 control messages are counted.
        /// </summary>
        public async Task Function(SendMessage sendMessage)
        {
            if (sendMessage == null)
            {
                return;
            }

            Debugger.Log("接收信息  ____  actionNum = " + sendMessage.ActionNum + "               内容信息：  " + sendMessage?.ToString());

            Debugger.Log("mGlobalControlList 数量          ： " + mGlobalControlList.Count);


            // Returns before the Clear below, so the list is left unchanged when this branch is
            // taken.
            if (mGlobalControlList.Count>22)
            {
                return;
            }


            // Every handled message resets the count that DecideGlobalControlListCount builds up.
            mGlobalControlList.Clear();

            // Byte.Parse accepts only 0 to 255. An ActionNum such as "300" or "abc" throws, the
            // exception reaches the consume loop's catch, and the message is skipped. Codes
            // without a case fall to default and are ignored.
            switch (Byte.Parse(sendMessage.ActionNum))
            {
                case 50:

                    MessageDisposeScript.instance.DisPoseMatchTimeResp(sendMessage.MatchTimeResp);
                    break;

                //房间内错误信息
                case 254:

                    MessageDisposeScript.instance.DisposeServiceResponse(sendMessage.HandId, sendMessage.ServiceResponse);

                    break;

                //服务端返回错误信息
                case 255:

                    MessageDisposeScript.instance.DisposeErrorResponse(sendMessage);

                    break;

                //返回房间信息
                case 99:

                    MessageDisposeScript.instance.DisposeRoomInfo(sendMessage);

                    // After room info, the App flag is set to true only if no further messages are
                    // queued. Otherwise the consume loop keeps it false until the backlog drains.
                    if (mSendMessageQueue.Count <= 0)
                    {
                        App.instance.UpdateNetworkDisconnectionAction(true);
                    }
                    break;
                case 100:

                    MessageDisposeScript.instance.DisposeJoinRoom(sendMessage);
                    break;
                case 101:

                    MessageDisposeScript.instance.DisposeEntryFailed(sendMessage.EntryFailedResp);

                    break;
                //广播两位玩家选座后的座位号
                case 102:

                    MessageDisposeScript.instance.DisposeGamblingPartyID(sendMessage.GamblingPartyIDResp);

                    break;

                //返回玩家下注信息 
                case 106:

                    // Awaited, so the loop does not dequeue the next message until bet handling
                    // finishes. Most other handlers here are called synchronously.
                    await MessageDisposeScript.instance.DisposeBottomPour(sendMessage);

                    break;

                //广播公共牌
                case 108:

                    MessageDisposeScript.instance.DispoePublicCard(sendMessage);

                    break;

                //广播玩家手牌
                case 109:

                    MessageDisposeScript.instance.DisposeHaveShowdown(sendMessage.HandId, sendMessage.HaveShowdownResp);

                    break;

                //广播新玩家的信息进入房间
                case 110:

                    MessageDisposeScript.instance.DisposeNewPlayerJoinRoom(sendMessage);

                    break;

                //返回退出房间的消息体给客户端
                case 112:

                    MessageDisposeScript.instance.DisposeExitRoom(sendMessage);

                    break;

                //返回给每位玩家当局游戏的统计
                case 113:

                    MessageDisposeScript.instance.DisposeNestGame(sendMessage.HandId, sendMessage.CurrentGameOverResp);

                    break;

                case 115:

                    MessageDisposeScript.instance.DisposeAddChip(sendMessage.AddChipResp);

                    break;
                case 120:

                    MessageDisposeScript.instance.DisposeSetResp(sendMessage.SetResp);

                    break;
                // Codes 120 and 121 share one handler, and both read SetResp.
                case 121:

                    MessageDisposeScript.instance.DisposeSetResp(sendMessage.SetResp);

                    break;

                //玩家余额不足
                case 117:
                    
                    MessageDisposeScript.instance.DisposePlayerInsufficientChips(sendMessage.PlayerInsufficientChipsResp);

                    break;

                case 118:

                    MessageDisposeScript.instance.DisposeOperatingRecord(sendMessage.OperatingecordResp); 

                    break;

                case 119:

                    MessageDisposeScript.instance.DisposePlayerGameAction(sendMessage);
                    break;

                case 122:

                    MessageDisposeScript.instance.DisposeNextPlayerBot(sendMessage);

                    break;

                case 124:

                    MessageDisposeScript.instance.DisposePleaseExitGame(sendMessage.PleaseExitGameResp);

                    break;

                case 127:

                    MessageDisposeScript.instance.DisposeGameRankInfo(sendMessage.HistoricalRankingResp);

                    break;

                case 128:

                    MessageDisposeScript.instance.DisposeDediciencyChips(sendMessage.DediciencyChipsResp);

                    break;

                case 130:

                    // Also awaited. This is code 130, the same number
                    // MessageSendScript.RequestGameCrashed sends when DecideGlobalControlListCount
                    // hits its threshold.
                    await  MessageDisposeScript.instance.DisposeAbNormalTerminationGameOver(sendMessage.AbNormalTerminationGameOverResp);

                    break;

                case 131:

                    MessageDisposeScript.instance.DisposeMachSettlementResp(sendMessage.MatchSettlementResp);

                    break;
                case 132:

                    MessageDisposeScript.instance.DisposeEmojiResp(sendMessage);

                    break;
                case 133:

                    MessageDisposeScript.instance.DisposePhraseResp(sendMessage);

                    break;
                default:

                    break;
            }
        }

        /// <summary>
        /// Counts messages that arrive during play. Twenty of them with no Function call or
        /// clearing branch in between is treated as a crashed game.
        /// </summary>
        public void DecideGlobalControlListCount(SendMessage sendMessage)
        {
            if (sendMessage == null)
            {
                return;
            }

            GameControl gameControl = GameControl.instance;
            if (gameControl == null)
            {
                return;
            }

            // Outside Game_Playing the count is reset and nothing is recorded.
            if (gameControl.GameAction != GameAction.Game_Playing || gameControl.GameAction == GameAction.Game_MatchOver)
            {
                mGlobalControlList.Clear();

                return;
            }


            // An empty queue here also restores the App network flag to true, independently of the
            // consume loop.
            if (mSendMessageQueue.Count <= 0)
            {
                App.instance.UpdateNetworkDisconnectionAction(true);
            }

            // A hand id of "0" or empty, while GamePlayerDis holds exactly one entry, resets the
            // count instead of adding to it.
            if (SendMessageHandidDeside(sendMessage.HandId))
            {
                mGlobalControlList.Clear();
                return;
            }

            // This is a lifted comparison. If GlobalControlResp, GlobalControl or the map is null,
            // "?.Count <= 1" is false and the message is counted. A map with 0 or 1 entries skips
            // counting only when a join response exists and the current hand id is non-empty.
            if (GameManager.mJoinGameResp != null && !string.IsNullOrEmpty(gameControl.HandId) && sendMessage.GlobalControlResp?.GlobalControl?.PlayerInfoHashMap?.Count <= 1)
            {
                return;
            }

            mGlobalControlList.Add(sendMessage);

            Debugger.Log("mGlobalControlList 数量          ： "+ mGlobalControlList.Count);

            // Worked case: the Add that brings Count to 20 shows the crashed tip, marks the desk
            // AbNormalTermination and sends code 130. It then clears both the list and the current
            // hand id, so counting restarts at zero.
            if (mGlobalControlList.Count >= 20)
            {
                GameUIManage.ShowUIPanel(PanelName.TipsPanel);
                TipsPanel.instance.Tips = GameTipsTextConfig.GetTipsText(TipsType.GameCrashed);
                TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;

                MessageSendScript.RequestGameCrashed();

                Debugger.Log("handid 清空 180");

                mGlobalControlList.Clear();
                gameControl.HandId = string.Empty;
            }
        }


        /// <summary>
        /// 隔离从 服务器返回得到的错误消息
        /// </summary>
        /// <param name="handid"></param>
        /// <returns></returns>
        private bool SendMessageHandidDeside(string handid)
        {
            // A null handid matches neither test and returns false.
            if (handid == "0" || handid == string.Empty)
            {
                if (GameManager.GamePlayerDis.Count == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

    }
}
