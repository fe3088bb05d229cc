// Stand-in for BestHTTP.WebSocket: a WebSocket client over ClientWebSocket whose events run on the main thread.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, string reason);

    public enum WebSocketStates : byte { Connecting = 0, Open = 1, Closing = 2, Closed = 3, Unknown }

    public sealed class WebSocket
    {
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        readonly object gate = new object();
        SynchronizationContext context;
        bool closedRaised;
        ushort closeCode = 1000;
        string closeReason = "";

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        public WebSocket(Uri uri) : this(uri, null, null) { }

        public WebSocket(Uri uri, string origin, string protocol)
        {
            Uri = uri;
            if (!string.IsNullOrEmpty(origin)) socket.Options.SetRequestHeader("Origin", origin);
            if (!string.IsNullOrEmpty(protocol)) socket.Options.AddSubProtocol(protocol);
        }

        public Uri Uri { get; }
        public WebSocketStates State { get; private set; } = WebSocketStates.Unknown;
        public bool IsOpen => State == WebSocketStates.Open;
        /// <summary>When true, the connection sends pings every PingFrequency milliseconds.</summary>
        public bool StartPingThread { get; set; }
        public int PingFrequency { get; set; } = 1000;

        /// <summary>Starts connecting; OnOpen (or OnError) follows on the context that called Open.</summary>
        public void Open()
        {
            if (State != WebSocketStates.Unknown) return;
            State = WebSocketStates.Connecting;
            context = SynchronizationContext.Current;
            // Here the ping setting only becomes ClientWebSocket's KeepAliveInterval, so .NET's
            // own keep-alive runs and no ping thread of its own is started.
            if (StartPingThread && PingFrequency > 0) socket.Options.KeepAliveInterval = TimeSpan.FromMilliseconds(PingFrequency);
            Task.Run(Run);
        }

        async Task Run()
        {
            try
            {
                // Before connecting, the address goes through HTTPManager.Resolve; a null result
                // fails the connect, so the refusal text reaches OnError as its reason.
                Uri target = HTTPManager.Resolve(Uri, out string refusal);
                if (target == null) throw new WebSocketException(refusal);
                await socket.ConnectAsync(target, cts.Token).ConfigureAwait(false);
                State = WebSocketStates.Open;
                Raise(() => OnOpen?.Invoke(this));
                await Receive().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Our own Close ends the wait for the server's answer; anything else is an error.
                if (State == WebSocketStates.Closing || cts.IsCancellationRequested) { RaiseClosed(closeCode, closeReason); return; }
                lock (gate)
                {
                    if (closedRaised) return;
                    closedRaised = true;
                }
                State = WebSocketStates.Closed;
                Raise(() => OnError?.Invoke(this, ex.Message));
            }
        }

        async Task Receive()
        {
            var buffer = new byte[16 * 1024];
            var message = new MemoryStream();
            while (socket.State == System.Net.WebSockets.WebSocketState.Open || socket.State == System.Net.WebSockets.WebSocketState.CloseSent)
            {
                WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cts.Token).ConfigureAwait(false);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    ushort code = (ushort)(r.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                    string reason = r.CloseStatusDescription ?? "";
                    if (socket.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                    {
                        try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ConfigureAwait(false); }
                        catch (Exception) { }
                    }
                    RaiseClosed(code, reason);
                    return;
                }
                message.Write(buffer, 0, r.Count);
                if (!r.EndOfMessage) continue;
                byte[] data = message.ToArray();
                message.SetLength(0);
                if (r.MessageType == WebSocketMessageType.Text)
                {
                    string text = Encoding.UTF8.GetString(data);
                    Raise(() => OnMessage?.Invoke(this, text));
                }
                else Raise(() => OnBinary?.Invoke(this, data));
            }
            RaiseClosed((ushort)(socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure), socket.CloseStatusDescription ?? "");
        }

        void RaiseClosed(ushort code, string reason)
        {
            lock (gate)
            {
                if (closedRaised) return;
                closedRaised = true;
            }
            State = WebSocketStates.Closed;
            Raise(() => OnClosed?.Invoke(this, code, reason));
        }

        void Raise(Action a)
        {
            // With no SynchronizationContext captured at Open, handlers run directly on a
            // thread-pool thread, whereas BestHTTP delivers its WebSocket events from
            // HTTPManager's update on Unity's main thread.
            if (context != null) context.Post(_ => a(), null);
            else a();
        }

        public void Send(string message) => Queue(Encoding.UTF8.GetBytes(message ?? ""), WebSocketMessageType.Text);
        public void Send(byte[] buffer) => Queue(buffer ?? new byte[0], WebSocketMessageType.Binary);

        /// <summary>Sends in call order, one frame at a time; a failed send raises OnError.</summary>
        void Queue(byte[] data, WebSocketMessageType type)
        {
            if (!IsOpen) return;
            Task.Run(async () =>
            {
                await sendLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    if (socket.State == System.Net.WebSockets.WebSocketState.Open)
                        await socket.SendAsync(new ArraySegment<byte>(data), type, true, cts.Token).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    if (State == WebSocketStates.Open) Raise(() => OnError?.Invoke(this, ex.Message));
                }
                finally { sendLock.Release(); }
            });
        }

        public void Close() => Close(1000, "Bye!");

        /// <summary>Starts the closing handshake; OnClosed follows when the server answers (or at once if not connected).</summary>
        public void Close(ushort code, string message)
        {
            if (State == WebSocketStates.Closed || State == WebSocketStates.Closing) return;
            closeCode = code;
            closeReason = message ?? "";
            if (State != WebSocketStates.Open)
            {
                State = WebSocketStates.Closing;
                cts.Cancel();
                RaiseClosed(code, message);
                return;
            }
            State = WebSocketStates.Closing;
            Task.Run(async () =>
            {
                await sendLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                        await socket.CloseOutputAsync((WebSocketCloseStatus)code, message, timeout.Token).ConfigureAwait(false);
                    // The receive loop raises OnClosed when the server answers; give it five seconds.
                    cts.CancelAfter(TimeSpan.FromSeconds(5));
                }
                catch (Exception)
                {
                    cts.Cancel();
                    RaiseClosed(code, message);
                }
                finally { sendLock.Release(); }
            });
        }
    }
}
