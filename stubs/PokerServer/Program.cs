// Stands in for the poker table server: host, settings, WebSocket framing and the lobby-level requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Google.Protobuf;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using TexasHoldemPoker;

namespace PokerServer
{
    /// <summary>
    /// Settings, read from the command line (--BotTime 5), environment or appsettings. Times in seconds.
    /// </summary>
    public static class Cfg
    {
        public static string Url = "ws://127.0.0.1:5090";
        public static int SmallBlind = 10, BigBlind = 20, BuyIn = 2000, Seats = 9, BotTime = 20;
        public static double StartDelay = 3, DealWait = 6, BoardWait = 4, StepWait = 3, ShowWait = 6, NextHandDelay = 3;
        public static double GlobalInterval = 3, ReconnectGrace = 30;
        /// <summary>House players seated in every room from the highest chair down (a lone client has someone to
        /// play against); each checks or calls HouseWait seconds into its turn and buys in again when short.</summary>
        public static int HousePlayers;
        public static double HouseWait = 1;
        /// <summary>Milliseconds between the rooms' timer checks.</summary>
        public static int TickMs = 100;
        public static string MatchName = "Texas Hold'em", TimeZone = "UK";
        public static DateTime StartTime = DateTime.UtcNow, OverTime = DateTime.UtcNow.AddDays(1);
        public static bool Quiet;
        public static Random Rng = new Random();

        public static void Load(IConfiguration c)
        {
            Url = c["urls"] ?? c["Url"] ?? Url;
            SmallBlind = c.GetValue("SmallBlind", SmallBlind);
            BigBlind = c.GetValue("BigBlind", BigBlind);
            BuyIn = c.GetValue("BuyIn", BuyIn);
            Seats = c.GetValue("Seats", Seats);
            BotTime = c.GetValue("BotTime", BotTime);
            StartDelay = c.GetValue("StartDelay", StartDelay);
            DealWait = c.GetValue("DealWait", DealWait);
            BoardWait = c.GetValue("BoardWait", BoardWait);
            StepWait = c.GetValue("StepWait", StepWait);
            ShowWait = c.GetValue("ShowWait", ShowWait);
            NextHandDelay = c.GetValue("NextHandDelay", NextHandDelay);
            GlobalInterval = c.GetValue("GlobalInterval", GlobalInterval);
            ReconnectGrace = c.GetValue("ReconnectGrace", ReconnectGrace);
            HousePlayers = c.GetValue("HousePlayers", HousePlayers);
            HouseWait = c.GetValue("HouseWait", HouseWait);
            TickMs = c.GetValue("TickMs", TickMs);
            MatchName = c["MatchName"] ?? MatchName;
            TimeZone = c["TimeZone"] ?? TimeZone;
            Quiet = c.GetValue("Quiet", false);
            if (c["Seed"] != null) Rng = new Random(c.GetValue<int>("Seed"));
        }

        public static void Log(string s)
        {
            if (!Quiet) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + s);
        }
    }

    /// <summary>
    /// One client socket. Frames go out through a queue drained by one writer task.
    /// </summary>
    public sealed class Conn
    {
        static int sNext;
        public readonly int Id = Interlocked.Increment(ref sNext);
        public string UserId = "";
        public string RoomId = "";
        public bool Open = true;
        public readonly Channel<byte[]> Out = Channel.CreateUnbounded<byte[]>();

        public void Send(SendMessage m)
        {
            if (Open) Out.Writer.TryWrite(m.ToByteArray());
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>Builds the server without running it (the tests start it in their own process).</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            Cfg.Load(builder.Configuration);
            // Kestrel takes http:// addresses; ws:// is accepted here as the same thing.
            builder.WebHost.UseUrls(Cfg.Url.Replace("ws://", "http://").Replace("wss://", "https://"));
            var app = builder.Build();
            app.UseWebSockets(new WebSocketOptions { KeepAliveInterval = TimeSpan.FromSeconds(20) });
            app.Run(async ctx =>
            {
                if (!ctx.WebSockets.IsWebSocketRequest)
                {
                    await ctx.Response.WriteAsync("poker table stand-in: open a WebSocket on any path\n");
                    return;
                }
                using (var ws = await ctx.WebSockets.AcceptWebSocketAsync())
                {
                    await Hub.Serve(ws);
                }
            });
            app.Lifetime.ApplicationStarted.Register(() =>
            {
                Console.WriteLine("poker stand-in listening on " + string.Join(", ", app.Urls.Select(u => u.Replace("http://", "ws://"))));
                Task.Run(Hub.TickLoop);
            });
            return app;
        }
    }

    /// <summary>
    /// All state lives here and in the rooms, behind one lock.
    /// </summary>
    public static class Hub
    {
        public static readonly object Sync = new object();
        public static readonly List<Conn> Conns = new List<Conn>();
        public static readonly Dictionary<string, Conn> Users = new Dictionary<string, Conn>();
        public static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();
        static readonly Dictionary<string, Backgroud> sSettings = new Dictionary<string, Backgroud>();
        /// <summary>Users who hold a table ticket: empty at the start, and nothing in this server adds one.</summary>
        public static readonly HashSet<string> Tickets = new HashSet<string>();
        /// <summary>Where a user without a ticket buys one (sent in the 98 error).</summary>
        public const string BuyTicketUrl = "https://tickets.example:9527/api/v1/land/buy?real=/api/v1/game/pokerticket/showpokerticket";

        /// <summary>
        /// One binary WebSocket message carries one SendMessage, in both directions.
        /// </summary>
        public static async Task Serve(WebSocket ws)
        {
            var c = new Conn();
            lock (Sync) Conns.Add(c);
            Cfg.Log("open #" + c.Id);
            var writer = Task.Run(async () =>
            {
                try
                {
                    await foreach (var b in c.Out.Reader.ReadAllAsync())
                        await ws.SendAsync(b, WebSocketMessageType.Binary, true, CancellationToken.None);
                }
                catch (Exception) { }
            });
            var buf = new byte[64 * 1024];
            var frame = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    var r = await ws.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    frame.Write(buf, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    SendMessage m = null;
                    try { m = SendMessage.Parser.ParseFrom(frame.ToArray()); }
                    catch (InvalidProtocolBufferException e) { Cfg.Log("#" + c.Id + " bad frame: " + e.Message); }
                    frame.SetLength(0);
                    if (m == null) continue;
                    lock (Sync)
                    {
                        try { Handle(c, m); }
                        catch (Exception e) { Console.WriteLine("error handling " + m.ActionNum + ": " + e); }
                    }
                }
            }
            catch (WebSocketException) { }
            lock (Sync)
            {
                c.Open = false;
                Conns.Remove(c);
                Closed(c);
            }
            c.Out.Writer.TryComplete();
            await writer;
            try
            {
                if (ws.State == WebSocketState.CloseReceived || ws.State == WebSocketState.Open)
                    await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None);
            }
            catch (Exception) { }
            Cfg.Log("close #" + c.Id + " " + c.UserId);
        }

        public static async Task TickLoop()
        {
            while (true)
            {
                await Task.Delay(Cfg.TickMs);
                lock (Sync)
                {
                    foreach (var r in Rooms.Values.ToList())
                    {
                        try { r.Tick(DateTime.UtcNow); }
                        catch (Exception e) { Console.WriteLine("error in room " + r.Id + ": " + e); }
                    }
                }
            }
        }

        /// <summary>
        /// The envelope every reply carries: HandleNum "1" and the decimal action code.
        /// </summary>
        public static SendMessage Msg(int action, string roomId, string userId, string handId)
        {
            return new SendMessage { HandleNum = "1", ActionNum = action.ToString(), RoomId = roomId ?? "", UserId = userId ?? "", HandId = handId ?? "" };
        }

        public static Conn ConnOf(string userId)
        {
            Conn c;
            return userId != null && Users.TryGetValue(userId, out c) && c.Open ? c : null;
        }

        public static Room RoomOf(string userId)
        {
            return Rooms.Values.FirstOrDefault(r => r.Players.ContainsKey(userId));
        }

        public static Room GetRoom(string id)
        {
            Room r;
            if (!Rooms.TryGetValue(id, out r)) Rooms[id] = r = new Room(id);
            return r;
        }

        static void Handle(Conn c, SendMessage m)
        {
            int code;
            if (!int.TryParse(m.ActionNum, out code)) return;
            string uid = m.UserId ?? "";
            // The newest socket that speaks for a user is the one that user's replies go to.
            if (uid != "")
            {
                c.UserId = uid;
                Users[uid] = c;
            }
            string rid = string.IsNullOrEmpty(m.RoomId) ? "1" : m.RoomId;
            if (code != 114 && code != 103 && code != 111) Cfg.Log("<- " + code + " " + uid + " room " + rid + " hand " + m.HandId);
            c.RoomId = rid;
            switch (code)
            {
                case 120:
                case 121:
                    Settings(c, code, m, rid);
                    break;
                case 119:
                    PlayerGameAction(c, m, rid);
                    break;
                default:
                    GetRoom(rid).Handle(c, code, m);
                    break;
            }
        }

        static void Settings(Conn c, int code, SendMessage m, string rid)
        {
            Backgroud b;
            if (!sSettings.TryGetValue(m.UserId, out b))
            {
                b = new Backgroud { Vibrate = "yes", ChipsAlwaysApera = "yes", Music = "yes", Sound = "yes", Voice = "yes", MusicNumber = 50, SoundNumber = 50, VoiceNumber = 50 };
                sSettings[m.UserId] = b;
            }
            if (code == 121 && m.UpdateSetReq != null && m.UpdateSetReq.Backgroud != null) sSettings[m.UserId] = b = m.UpdateSetReq.Backgroud.Clone();
            var r = Msg(code, rid, m.UserId, "");
            r.SetResp = new SetResp { Backgroud = b.Clone() };
            c.Send(r);
        }

        /// <summary>
        /// 119: is this user seated somewhere? Then its room and seat; otherwise no PlayerInfo, and
        /// the room info (99) of the room it asked about follows for the seat panel.
        /// </summary>
        static void PlayerGameAction(Conn c, SendMessage m, string rid)
        {
            var seated = RoomOf(m.UserId);
            var room = seated ?? GetRoom(rid);
            var r = Msg(119, room.Id, m.UserId, room.HandId);
            r.PlayerGameActionResp = new PlayerGameActionResp { UserId = m.UserId, Action = seated != null ? 1 : 0 };
            if (seated != null) r.PlayerGameActionResp.PlayerInfo = seated.Info(seated.Players[m.UserId], m.UserId);
            foreach (var x in Rooms.Values) r.PlayerGameActionResp.TexasRoomDic[x.Id] = x.TexasRoom();
            c.Send(r);
            c.RoomId = room.Id;
            if (seated == null) room.SendRoomInfo(c);
        }

        static void Closed(Conn c)
        {
            if (c.UserId == "" || ConnOf(c.UserId) != null) return;
            foreach (var r in Rooms.Values) r.Gone(c.UserId);
        }
    }
}
