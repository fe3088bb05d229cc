/*
 * Watches the game's WebSocket and reconnects when the link drops. On enable, a coroutine waits
 * until MessageSendScript.Controller holds a socket, then subscribes to its close and error events
 * and starts a heartbeat manager. Any of these three signals funnels into TriggerDisconnection,
 * which lets one HandleNetworkDisconnection run go at a time. That run tears down listeners,
 * clears send queues, marks the link broken and shows the disconnection panel, then makes up to 15
 * registration attempts. OnDisable stops reconnecting and removes every subscription.
 */
using BestHTTP.WebSocket;
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class NetworkDisconnection : MonoBehaviour
    {
        #region 配置常量
        private const int CheckIntervalMs = 2000;
        private const int MaxReconnectCount = 15;
        #endregion

        #region 资源缓存
        private CancellationTokenSource _cts;
        /// <summary>
        /// Public so other code can see that a disconnection run is in progress. It is cleared at
        /// the end of each run and on disable.
        /// </summary>
        public bool mIsHandlingDisconnection = false;
        #endregion

        private WebSocket _webSocket;
        private WebSocketHeartbeatManager _heartMgr;
        /// <summary>
        /// Turned off on disable or once all attempts fail. After failure, later drops still show
        /// the panel but skip the retry loop until the component is re-enabled.
        /// </summary>
        private bool _allowReconnect = true;

        private void OnEnable()
        {
            Debugger.Log("开启网络断线检测");
            _allowReconnect = true;
            _cts = new CancellationTokenSource();
            StartCoroutine(WaitForWebSocketAndStart());
        }

        /// <summary>
        /// 等待MessageSendScript异步加载完成后，拿到WebSocket
        /// </summary>
        private IEnumerator WaitForWebSocketAndStart()
        {
            // 核心：判空MessageSendScript、Controller、_webSocket
            while (MessageSendScript.Controller?._webSocket == null)
            {
                yield return null;
            }
            // 拿到socket后初始化
            InitWebSocket(MessageSendScript.Controller._webSocket);
        }

        /// <summary>
        /// 核心心跳+断线监听（增加防重复注册）
        /// </summary>
        private void InitWebSocket(WebSocket ws)
        {
            // Drops any previous socket and heartbeat subscriptions first, so handlers are not
            // attached twice when a reconnect brings a new socket.
            CleanupWebSocket();
            Debugger.Log("开启网络断线检测");
            _webSocket = ws;

            _webSocket.OnClosed += OnSocketClosed;
            _webSocket.OnError += OnSocketError;

            _heartMgr = new WebSocketHeartbeatManager(ws);
            // Heartbeats go out every 2.5 s, and the manager reports a disconnect after its 10 s
            // timeout.
            _heartMgr.HeartbeatIntervalMs = 2500;
            _heartMgr.HeartbeatTimeoutMs = 10000;
            _heartMgr.OnHeartbeatDisconnect += OnHeartbeatTimeout;
            _heartMgr.StartHeartbeat();

        }

        private void OnSocketClosed(WebSocket ws, ushort code, string msg)
        {
            Debugger.LogError($"[Network] Socket主动关闭 Code:{code}, Msg:{msg}");
            TriggerDisconnection(TipsType.CheckNetwork);
        }

        private void OnSocketError(WebSocket ws, string err)
        {
            Debugger.LogError($"[Network] Socket异常错误: {err}");
            TriggerDisconnection(TipsType.CheckNetwork);
        }

        private void OnHeartbeatTimeout()
        {
            Debugger.LogError("[Network] 心跳超时，触发断线流程");
            TriggerDisconnection(TipsType.CheckNetwork);
        }

        /// <summary>
        /// 统一触发断线入口
        /// </summary>
        private void TriggerDisconnection(TipsType tipsType)
        {
            // Close, error and heartbeat timeout can all fire for one drop; only the first one
            // starts a run.
            if (mIsHandlingDisconnection) return;
            mIsHandlingDisconnection = true;
            StartCoroutine(HandleNetworkDisconnection(tipsType));
        }

        /// <summary>
        ///   断开前置逻辑
        /// </summary>
        public IEnumerator HandleNetworkDisconnection(TipsType tipsType)
        {
            bool mRunFinish = false;
            #region 断开前置逻辑

            // Failures in this teardown are logged and swallowed, so the retry loop still runs.
            try
            {
                Debugger.Log("[Network] 开始断线处理流程");
                // Unsubscribing first means late events from the dying socket reach no handler.
                CleanupWebSocket();

                MessageSendScript.mSendMessageQueue.Clear();
                MessageSendScript.NetworkDisClearQueue();
                MessageSendScript.Controller.IsSocketOpened = false;
                if (TexasDesk.instance != null)
                {
                    TexasDesk.instance.StopAnimatorPlay();
                    DisconnectReconnect.mJoinGameResp = null;
                }
                if (GameControl.instance != null)
                {
                    GameControl.instance.HandId = string.Empty;
                }

                MessageReceivingScript.instance.NetworkDisconnectionAction =
                    NetworkDisconnectionAction.LinkBroken;
                App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkBroken);
                GameUIManage.ShowUIPanel(PanelName.DisconnectionNetwork);

                // UI提示：网络断开
                if (GameBasePanel.instance != null)
                {
                    GameBasePanel.instance.GameTips(GameTipsTextConfig
                        .GetTipsText(tipsType));
                }
            }
            catch (Exception e)
            {
                Debugger.LogError($"[Network] 断线前置逻辑异常: {e}");
            }

            #endregion

            #region 断开循环重连逻辑
            // Each attempt waits 1 s, then waits for a socket, then waits up to 5 s for the link,
            // so giving up takes more than 15 s.
            int retryCount = 0;
            while (_allowReconnect && retryCount < MaxReconnectCount)
            {
                if (!gameObject.activeInHierarchy || this == null)
                {
                    Debugger.Log("[Network] 物体销毁，终止重连");
                    mRunFinish = true;
                    break;
                }

                retryCount++;
                Debugger.Log($"[Network] 第{retryCount}次尝试重连");

                yield return new WaitForSeconds(1f);


                MessageSendScript.Controller.IsSocketOpened = false;
                // RegisterGame is expected to put a socket on the controller.
                // WaitForWebSocketAndStart then re-subscribes through InitWebSocket, which first
                // releases the previous attempt's listeners.
                MessageSendScript.RegisterGame();

                // 关键：重连阻塞，等待新socket赋值
                yield return WaitForWebSocketAndStart();
                // The new socket opens asynchronously, so success is judged once the link is normal
                // again or the socket has failed (five seconds at most).
                float openDeadline = Time.time + 5f;
                yield return new WaitUntil(() => MessageReceivingScript.instance.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal
                    || MessageSendScript.Controller._webSocket == null || MessageSendScript.Controller._webSocket.State == WebSocketStates.Closed || Time.time > openDeadline);

                // 检查网络是否重新正常
                if (MessageReceivingScript.instance.NetworkDisconnectionAction
                    == NetworkDisconnectionAction.LinkNormal)
                {
                    // Success depends on the receiving script reporting LinkNormal, which the
                    // controller sets when the socket opens; otherwise the next attempt follows.
                    Debugger.Log("[Network] 网络恢复正常，重连成功");
                    GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
                    mRunFinish = true;
                    break;
                }
            }

            // Only running out of attempts turns off automatic reconnection; success or an
            // inactive object does not.
            if (!mRunFinish && retryCount >= MaxReconnectCount)
            {
                Debugger.LogError("[Network] 重连次数耗尽，停止自动重连");
                _allowReconnect = false;
            }
            // Cleared on every path, so a later drop can start a new run.
            mIsHandlingDisconnection = false;
            #endregion
        }

        /// <summary>
        /// 清理监听+释放资源 防止野回调
        /// </summary>
        private void OnDisable()
        {
            Debugger.Log("关闭网络断线检测，释放资源");
            if (DisconnectionNetworkPanel.instance != null)
            {
                // The panel is closed only while it exists.
                GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
            }

            _allowReconnect = false;
            mIsHandlingDisconnection = false;

            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;

            CleanupWebSocket();
            // Needed because disabling only this component does not stop its coroutines in Unity.
            StopAllCoroutines();
        }

        private void CleanupWebSocket()
        {
            // Each part is skipped once released, so this can run several times in a row.
            if (_heartMgr != null)
            {
                _heartMgr.StopHeartbeat();
                _heartMgr.OnHeartbeatDisconnect -= OnHeartbeatTimeout;
                _heartMgr = null;
            }

            if (_webSocket != null)
            {
                _webSocket.OnClosed -= OnSocketClosed;
                _webSocket.OnError -= OnSocketError;
                _webSocket = null;
            }
        }
    }
}
