using System;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using Google.Protobuf;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The table's socket. One binary WebSocket message carries one SendMessage both ways. Incoming
    /// messages go to MessageReceivingScript's queue as (action code, message), except the periodic
    /// table state (123), which goes straight to the global-state handling and the stall counter.
    /// Requests made before the socket is open wait and go out when it opens.
    /// </summary>
    public class TexasPokerHttpController
    {
        /// <summary>The poker server's address (setting).</summary>
        public static string ServerUrl = "ws://127.0.0.1:5090/";

        /// <summary>The socket in use; callers drop it (null) to have the next request open a new one.</summary>
        public WebSocket _webSocket;

        /// <summary>True from opening until the socket closes or fails.</summary>
        public bool IsSocketOpened { get; set; }

        /// <summary>The socket this controller opened last; it is closed before another one is opened.</summary>
        private WebSocket mOwnSocket;
        /// <summary>Requests made while the socket was not yet open.</summary>
        private readonly Queue<SendMessage> mPendingQueue = new Queue<SendMessage>();
        /// <summary>Set once a socket has opened, so a later open is a reconnect.</summary>
        private bool mHasOpened;

        /// <summary>Opens a new socket to ServerUrl (closing the previous one this controller opened).</summary>
        public void OpenWebSocket()
        {
            if (mOwnSocket != null)
            {
                WebSocket old = mOwnSocket;
                mOwnSocket = null;
                if (old.IsOpen || old.State == WebSocketStates.Connecting)
                {
                    old.Close();
                }
            }

            Debugger.Log("打开德州扑克连接 " + ServerUrl);
            WebSocket ws = new WebSocket(new Uri(ServerUrl));
            ws.OnOpen += OnOpen;
            ws.OnBinary += OnBinary;
            ws.OnClosed += OnClosed;
            ws.OnError += OnError;
            mOwnSocket = ws;
            _webSocket = ws;
            IsSocketOpened = true;
            ws.Open();
        }

        /// <summary>Sends the message as one binary frame, or keeps it until the socket opens.</summary>
        public void SendMsg(SendMessage sendMessage)
        {
            if (sendMessage == null)
            {
                return;
            }
            if (_webSocket != null && _webSocket.IsOpen)
            {
                _webSocket.Send(sendMessage.ToByteArray());
                return;
            }
            mPendingQueue.Enqueue(sendMessage);
            if (_webSocket == null || !IsSocketOpened)
            {
                OpenWebSocket();
            }
        }

        /// <summary>Closes the socket this controller opened (the table scene is left).</summary>
        public void CloseWebSocket()
        {
            mPendingQueue.Clear();
            IsSocketOpened = false;
            _webSocket = null;
            if (mOwnSocket == null)
            {
                return;
            }
            WebSocket old = mOwnSocket;
            mOwnSocket = null;
            mHasOpened = false;
            if (old.IsOpen || old.State == WebSocketStates.Connecting)
            {
                old.Close();
            }
        }

        /// <summary>Drops the requests still waiting for the socket.</summary>
        public void ClearSendQueue()
        {
            mPendingQueue.Clear();
        }

        private void OnOpen(WebSocket ws)
        {
            if (ws != mOwnSocket)
            {
                return;
            }
            bool reconnect = mHasOpened;
            mHasOpened = true;
            IsSocketOpened = true;
            Debugger.Log("德州扑克连接成功 " + ServerUrl + (reconnect ? " (重连)" : string.Empty));
            if (MessageReceivingScript.instance != null)
                MessageReceivingScript.instance.NetworkDisconnectionAction = NetworkDisconnectionAction.LinkNormal;

            // Requests queued while there was no socket (MessageSendScript's queue), then those made
            // while this one was connecting.
            while (MessageSendScript.mSendMessageQueue.Count > 0)
            {
                ws.Send(MessageSendScript.mSendMessageQueue.Dequeue().ToByteArray());
            }
            while (mPendingQueue.Count > 0)
            {
                ws.Send(mPendingQueue.Dequeue().ToByteArray());
            }

            if (reconnect && App.instance != null)
            {
                App.instance.ResumeAfterReconnect();
            }
        }

        private void OnBinary(WebSocket ws, byte[] data)
        {
            if (ws != mOwnSocket)
            {
                return;
            }
            SendMessage message;
            byte action;
            try
            {
                message = SendMessage.Parser.ParseFrom(data);
                action = byte.Parse(message.ActionNum);
            }
            catch (Exception e)
            {
                Debugger.LogError("德州扑克消息无法解析: " + e.Message);
                return;
            }

            if (action == ActionNum.GlobalControl)
            {
                if (MessageDisposeScript.instance != null)
                {
                    MessageDisposeScript.instance.DisposeGlobalControl(message);
                }
                if (MessageReceivingScript.instance != null)
                {
                    MessageReceivingScript.instance.DecideGlobalControlListCount(message);
                }
                return;
            }

            if (MessageReceivingScript.instance == null)
            {
                return;
            }
            Queue<KeyValuePair<byte, SendMessage>> queue = MessageReceivingScript.instance.SendMessageQueue;
            lock (queue)
            {
                queue.Enqueue(new KeyValuePair<byte, SendMessage>(action, message));
            }
        }

        private void OnClosed(WebSocket ws, ushort code, string reason)
        {
            if (ws != mOwnSocket)
            {
                return;
            }
            Debugger.Log("德州扑克连接关闭 " + code + " " + reason);
            LinkLost();
        }

        private void OnError(WebSocket ws, string reason)
        {
            if (ws != mOwnSocket)
            {
                return;
            }
            Debugger.LogError("德州扑克连接错误 " + reason);
            LinkLost();
        }

        private void LinkLost()
        {
            IsSocketOpened = false;
            if (MessageReceivingScript.instance != null && MessageReceivingScript.instance.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal)
                MessageReceivingScript.instance.NetworkDisconnectionAction = NetworkDisconnectionAction.LinkDisconnected;
        }
    }
}
