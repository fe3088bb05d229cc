/*
 * StartHeartbeat hooks the socket's binary and text events, which refresh the last-alive time, and
 * starts an async loop tied to a new cancellation token. StopHeartbeat cancels that token and
 * unhooks the events. The loop itself calls StopHeartbeat on timeout before raising the event, so
 * the event fires once per start.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.WebSocket;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Watches one socket's liveness: it counts as alive while it is open or while frames arrive. Every
    /// HeartbeatIntervalMs it checks; when the socket has been neither for HeartbeatTimeoutMs,
    /// OnHeartbeatDisconnect is raised once and the watch stops.
    /// </summary>
    public class WebSocketHeartbeatManager
    {
        public int HeartbeatIntervalMs = 2500;
        public int HeartbeatTimeoutMs = 10000;
        public event Action OnHeartbeatDisconnect;

        private readonly WebSocket mWebSocket;
        private CancellationTokenSource mCts;
        private DateTime mLastAlive;

        public WebSocketHeartbeatManager(WebSocket webSocket)
        {
            mWebSocket = webSocket;
        }

        public void StartHeartbeat()
        {
            // Stopping first means a second start never leaves two loops or doubled event
            // handlers.
            StopHeartbeat();
            if (mWebSocket == null)
            {
                return;
            }
            // The clock starts now. With the defaults of 2500 and 10000, a socket that is never
            // open and gets no frames times out at about the fourth beat, 10000 ms after start.
            mLastAlive = DateTime.UtcNow;
            mWebSocket.OnBinary += OnFrame;
            mWebSocket.OnMessage += OnText;
            mCts = new CancellationTokenSource();
            Beat(mCts.Token);
        }

        public void StopHeartbeat()
        {
            if (mCts == null)
            {
                return;
            }
            mCts.Cancel();
            mCts = null;
            mWebSocket.OnBinary -= OnFrame;
            mWebSocket.OnMessage -= OnText;
        }

        private void OnFrame(WebSocket ws, byte[] data)
        {
            mLastAlive = DateTime.UtcNow;
        }

        private void OnText(WebSocket ws, string text)
        {
            mLastAlive = DateTime.UtcNow;
        }

        private async void Beat(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(HeartbeatIntervalMs, token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
                // Cancellation can arrive after the delay has already finished without throwing;
                // this check ends the loop in that case.
                if (token.IsCancellationRequested)
                {
                    return;
                }
                // An open socket counts as alive even with no frames, so only a socket that stays
                // not open for the whole timeout ends the watch.
                if (mWebSocket.IsOpen)
                {
                    mLastAlive = DateTime.UtcNow;
                }
                if ((DateTime.UtcNow - mLastAlive).TotalMilliseconds >= HeartbeatTimeoutMs)
                {
                    Debugger.LogError("心跳超时 " + (DateTime.UtcNow - mLastAlive).TotalMilliseconds + " ms");
                    StopHeartbeat();
                    OnHeartbeatDisconnect?.Invoke();
                    return;
                }
            }
        }
    }
}
