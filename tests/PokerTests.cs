extern alias poker;
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Threading;
using TexasHoldemPoker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Cfg = poker::PokerServer.Cfg;
using Hub = poker::PokerServer.Hub;

namespace Tests
{
    /// <summary>
    /// The Texas Hold'em table (jobs T1-T6), started in its own scene as the start does, against the stand-in
    /// table server run in this process with short timers and one house player (who checks or calls) at chair 9.
    /// </summary>
    public class PokerTests
    {
        static Microsoft.AspNetCore.Builder.WebApplication server;
        /// <summary>Where this test's log lines begin in Debug.Lines.</summary>
        static int sMark;
        /// <summary>Turns (122) of the local player taken so far in this test.</summary>
        static int sTurnsTaken;

        /// <summary>
        /// The table server (once per run) with an empty table and this file's settings (a test may change them
        /// before it starts the table), and the program in the table scene.
        /// </summary>
        static void StartTable(Action settings = null)
        {
            if (server == null)
            {
                server = poker::PokerServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--Quiet", "true" });
                server.StartAsync().GetAwaiter().GetResult();
                World.PokerUrl = server.Urls.First().Replace("http://", "ws://") + "/";
            }
            lock (Hub.Sync)
            {
                Cfg.Rng = new System.Random(7);
                Cfg.HousePlayers = 1;
                Cfg.HouseWait = 0.05;
                Cfg.TickMs = 20;
                Cfg.BuyIn = 2000;
                Cfg.StartDelay = 0.05;
                Cfg.StepWait = 0.05;
                Cfg.ShowWait = 0.9;
                Cfg.NextHandDelay = 0.1;
                Cfg.GlobalInterval = 0.5;
                Cfg.ReconnectGrace = 30;
                settings?.Invoke();
                Hub.Rooms.Clear();
                Hub.Users.Clear();
                Hub.Tickets.Clear();
            }
            lock (Debug.Lines) sMark = Debug.Lines.Count;
            sTurnsTaken = 0;
            World.Start("TexasHoldemPoker");
        }

        /// <summary>Runs frames (about a millisecond apart) until the condition holds; false after `seconds` of wall time.</summary>
        static bool Until(Func<bool> condition, double seconds = 5)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Runs frames for `seconds` of wall time (messages in flight arrive and are handled).</summary>
        static void Pass(double seconds)
        {
            var clock = Stopwatch.StartNew();
            Until(() => clock.Elapsed.TotalSeconds >= seconds, seconds + 1);
        }

        static string TextOf(string path) => UIDriver.Find(path)?.GetComponent<Text>()?.text;

        /// <summary>This test's log lines.</summary>
        static System.Collections.Generic.List<string> Lines()
        {
            lock (Debug.Lines) return Debug.Lines.Skip(sMark).ToList();
        }

        static bool Logged(string text) => Lines().Any(l => l.Contains(text));

        static bool Received(int action) => Logged("actionNum = " + action + " ");

        static int Count(int action) => Lines().Count(l => l.Contains("actionNum = " + action + " "));

        static bool Active(string path) => UIDriver.Find(path) != null;

        /// <summary>Clicks as the input script does, a frame after the last change (a panel opened then has started).</summary>
        static bool Click(string path)
        {
            EngineLoop.Frame();
            bool done = UIDriver.Click(path);
            EngineLoop.Frame();
            return done;
        }

        static string Me => App.instance.UserId;

        static poker::PokerServer.Room Table()
        {
            lock (Hub.Sync) return Hub.Rooms.TryGetValue("1", out var room) ? room : null;
        }

        /// <summary>The server's stack for a seated player.</summary>
        static int ServerStack(string uid)
        {
            lock (Hub.Sync) return Table().Players[uid].Stack;
        }

        /// <summary>The table server grants the user a table ticket (only a test's own call does).</summary>
        static void GrantTicket(string uid)
        {
            lock (Hub.Sync) Hub.Tickets.Add(uid);
        }

        static bool Seated() => GameBasePanel.instance != null && GameBasePanel.instance.Chair != null && LoadingPanel.instance == null;

        /// <summary>Grants the player a ticket, waits for the lobby, picks the seat and joins; true once the player sits at the loaded table.</summary>
        static bool Sit(int seat, Func<bool> joined = null)
        {
            GrantTicket(Me);
            if (!Until(() => TextOf("SelectChairPanel/mRoomBlindInfo") == "(S : 10) / (B : 20)")) return false;
            Click("SelectChairPanel/Seat" + seat + "/mChairButton");
            // A room info (99) sent before the table held the seat would drop the pick: join once one lists it.
            if (!Until(() => TextOf("SelectChairPanel/mRoomPlayerNumber") == Cfg.HousePlayers + 1 + " / 9")) return false;
            Click("SelectChairPanel/mJoinGameButton");
            if (joined != null && !Until(joined)) return false;
            return Until(Seated);
        }

        static int MyTurns() => Lines().Count(l => l.Contains("actionNum = 122 ") && l.Contains("\"currentPlayer\": \"" + Me + "\""));

        /// <summary>Waits for a new turn of the local player (122 naming the player, with the action bar up) and takes it.</summary>
        static bool TakeTurn()
        {
            if (!Until(() => MyTurns() > sTurnsTaken && Active("GameBasePanel/ActionBar"))) return false;
            sTurnsTaken = MyTurns();
            return true;
        }

        /// <summary>Takes the next turn: a check, or a call when there is a bet.</summary>
        static bool CheckOrCall()
        {
            if (!TakeTurn()) return false;
            return Click(Active("GameBasePanel/ActionBar/mCheckButton") ? "GameBasePanel/ActionBar/mCheckButton" : "GameBasePanel/ActionBar/mCallButton");
        }

        /// <summary>T1: the lobby: settings (120), then the player's state (119), then the seat panel with the room (99).</summary>
        [Fact]
        public void T1_EnterTheLobby()
        {
            StartTable();
            Assert.True(Until(() => TextOf("SelectChairPanel/mRoomBlindInfo") == "(S : 10) / (B : 20)"));
            var order = new[] { 120, 119, 99 }.Select(a => Lines().FindIndex(l => l.Contains("actionNum = " + a + " "))).ToList();
            Assert.True(order[0] >= 0 && order[0] < order[1] && order[1] < order[2], string.Join(",", order));
            Assert.Equal("1 / 9", TextOf("SelectChairPanel/mRoomPlayerNumber"));
            Assert.Equal("Seat 9 : House 1", TextOf("SelectChairPanel/Seat9/mChairText"));
            Assert.Equal("You can join this hand", TextOf("SelectChairPanel/mTipsTxt"));
            Assert.Equal(Vector3.zero, GameStart.INSTANCE.transform.localScale);
        }

        /// <summary>
        /// T2: joining without a seat asks for one; seat 3 picked (98) is held by the table, so the room info (99)
        /// sent at the end of the house players' hand keeps it; joining (100) sits the player there.
        /// </summary>
        [Fact]
        public void T2_PickASeatAndJoin()
        {
            StartTable(() => { Cfg.HousePlayers = 2; Cfg.HouseWait = Cfg.StepWait = Cfg.ShowWait = 0; });
            Assert.True(Until(() => TextOf("SelectChairPanel/mRoomBlindInfo") == "(S : 10) / (B : 20)"));
            Click("SelectChairPanel/mJoinGameButton");
            Assert.Equal("Please select your seat.", TextOf("TipsPanel/mTips"));
            Click("TipsPanel/mEnsureBtn");
            Assert.Null(UIDriver.Find("TipsPanel"));

            GrantTicket(Me);
            Click("SelectChairPanel/Seat3/mChairButton");
            Assert.True(Until(() => TextOf("SelectChairPanel/mRoomPlayerNumber") == "3 / 9"));
            int rooms = Count(99);
            lock (Hub.Sync) Cfg.NextHandDelay = Cfg.StartDelay = 1000;
            Assert.True(Until(() => Count(99) > rooms && Table().HandId == ""));
            Assert.True(Active("SelectChairPanel/Seat3/mSelectedMark"));
            Click("SelectChairPanel/mJoinGameButton");
            Assert.True(Until(Seated));
            Assert.Equal(3, (int)GameBasePanel.instance.Chair.WayPointType);
            Assert.True(Received(100));
            lock (Hub.Sync) Assert.Equal(3, Table().Players[Me].Chair);
            Assert.NotNull(GameControl.instance.GetPlayerControl(Me));
            Assert.True(SelectChairPanel.instance == null);
        }

        /// <summary>
        /// T3: a hand at the table: the deal (102) and the turns (122); the raise panel's minimum raise (sent with the
        /// call's code 2) applied as a raise, checks to the
        /// river (106, 108), the showdown and settlement (109) into the stacks, and the next hand (113, 102).
        /// </summary>
        [Fact]
        public void T3_PlayAHand()
        {
            StartTable();
            Assert.True(Sit(3));
            // First hand: the player has the button and the small blind and acts first.
            Assert.True(TakeTurn());
            Assert.Equal("Call 10", TextOf("GameBasePanel/ActionBar/mCallButton/Text"));
            Assert.Equal(1990, GameBasePanel.instance.Chair.PlayerCardPool.ChipNumber);
            Click("GameBasePanel/ActionBar/mRaiseButton");
            Assert.True(Active("mRaisePanel"));
            Assert.Equal("30", TextOf("mRaisePanel/m_RaiseAmountText"));
            Click("mRaisePanel/m_RaiseButton");
            Assert.True(Until(() => ServerStack(Me) == 1960));
            Assert.True(CheckOrCall());
            Assert.True(CheckOrCall());
            // The river: the board's five cards are on the panel.
            Assert.True(TakeTurn());
            Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<UICard>().Count(c => c.transform.parent.name == "PublicCards" && c.PublicCard != null));
            Assert.True(Click("GameBasePanel/ActionBar/mCheckButton"));

            Assert.True(Until(() => HaveShowdownPanel.instance != null));
            // The settled stacks: what one won the other lost.
            PlayerCardPool mine = GameBasePanel.instance.Chair.PlayerCardPool, house = TexasDesk.instance.GetUserChair("house1").PlayerCardPool;
            Assert.True(Until(() => mine.ChipNumber + house.ChipNumber == 4000));
            Assert.True(Until(() => Logged("\"actionNum\": \"102\", \"handId\": \"1-2\"")));
            Assert.True(Received(113));
            Assert.True(HaveShowdownPanel.instance == null);
        }

        /// <summary>
        /// T4: two house players play three hands while the player is in the lobby; the player watches the table
        /// (a taken seat offers it) and opens the hand history (118) with previous and next, the rankings (127) and
        /// the match result (131).
        /// </summary>
        [Fact]
        public void T4_HistoryRankingsAndMatchResult()
        {
            StartTable(() => { Cfg.HousePlayers = 2; Cfg.HouseWait = Cfg.StepWait = Cfg.ShowWait = 0; });
            Assert.True(Until(() => Table()?.HandId == "1-3"));
            lock (Hub.Sync) Cfg.NextHandDelay = Cfg.StartDelay = 1000;
            Assert.True(Until(() => Table().HandId == ""));
            // The lobby's room info (99) after each hand has arrived.
            Pass(0.2);

            Assert.True(Until(() => TextOf("SelectChairPanel/Seat9/mChairText") == "Seat 9 : House 1"));
            Click("SelectChairPanel/Seat9/mChairButton");
            Click("WatchGamePanel/mEnsureBtn");
            Assert.True(Until(() => GameBasePanel.instance != null && GameManager.GamePlayerInfo != null && LoadingPanel.instance == null));
            Assert.Equal("yes", GameManager.GamePlayerInfo.WatchCardGame);
            Assert.True(GameBasePanel.instance.Chair == null);

            Click("GameBasePanel/mOperatingRecordButton");
            Assert.True(Until(() => TextOf("Operatingecord/mPage") == "3 / 3"));
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PlayerSettlementInformation>().Length);
            Click("Operatingecord/mLastButton");
            Assert.True(Until(() => TextOf("Operatingecord/mPage") == "2 / 3"));
            Click("Operatingecord/mNestButton");
            Assert.True(Until(() => TextOf("Operatingecord/mPage") == "3 / 3"));

            Click("GameBasePanel/mRankButton");
            Assert.True(Until(() => Received(127) && UnityEngine.Object.FindObjectsOfType<RankInfoPerfab>().Length == 2));
            Click("GameBasePanel/mMatchSettlementButton");
            Assert.True(Until(() => Received(131) && UnityEngine.Object.FindObjectsOfType<RankElement>().Length == 2));
        }

        /// <summary>
        /// T5: seated with a stack below the big blind (a buy-in of 15), the player is offered a top-up (128, and 117:
        /// no hand can start) and takes it (115); then sends an emoji (132) and a phrase (133), which come back onto
        /// the player's avatar, and switches the music off in the settings panel (120, 121).
        /// </summary>
        [Fact]
        public void T5_ChatTopUpAndSettings()
        {
            StartTable(() => { Cfg.BuyIn = 15; Cfg.StartDelay = 0.5; });
            // Seated with 15 chips; the buy-in is 2000 again before the next hand would start.
            Assert.True(Sit(3, () =>
            {
                lock (Hub.Sync)
                {
                    if (!Table().Players.ContainsKey(Me)) return false;
                    Cfg.BuyIn = 2000;
                    return true;
                }
            }));
            Assert.True(Until(() => AddChipsPanel.instance != null && InsufficientFundPanel.instance != null));
            Assert.Equal("Your chips are not enough for the next hand. Add 1985 chips?", TextOf("AddChipsPanel/mTips"));
            Click("InsufficientFundPanel/mCloseButton");
            Click("AddChipsPanel/mAddChipButton");
            Assert.True(Until(() => AddChipsPanel.instance == null && GameBasePanel.instance.Chair.PlayerCardPool.ChipNumber == 2000));
            Assert.Equal(2000, ServerStack(Me));
            Assert.StartsWith("Player ", TextOf("GameBasePanel/mTipsText"));

            string avatar = "GameControl/Players/Player_" + Me + "/mPlayerInit/";
            Click("GameBasePanel/mSocialButton");
            Click("SocialPanel/EmojiPage/Laugh/mEmojiButton");
            Click("SocialPanel/mSendBtn");
            Assert.True(Until(() => Received(132) && Active(avatar + "mEmojiBG")));
            Assert.True(SocialPanel.instance == null);
            Click("GameBasePanel/mSocialButton");
            Click("SocialPanel/PhraseTab/Button");
            Click("SocialPanel/PhrasePage/Phrase0/mPhraseButton");
            Click("SocialPanel/mSendBtn");
            Assert.True(Until(() => Received(133) && Active(avatar + "mPhraseBG")));
            Assert.Equal(SocialConfig.PhraseList[0], UIDriver.Find(avatar + "mPhraseBG").transform.parent.Find("mPhraseTxt").GetComponent<TMPro.TextMeshProUGUI>().text);

            // The settings as the server holds them (120) mark the switches.
            Click("GameBasePanel/mSetButton");
            Assert.True(Until(() => Count(120) == 2 && Active("SetPanel/mMusic/On")));
            Click("SetPanel/mMusic");
            Assert.True(Until(() => Received(121) && !Active("SetPanel/mMusic/On")));
            Assert.Equal("no", GameInfoManager.SetResp.Backgroud.Music);
        }

        /// <summary>
        /// T6: the player leaves the table (112) for the lobby (119, 99), then the lobby for the world: the world is
        /// shown again behind its loading panel, the table's socket is dropped and the map scene loads.
        /// </summary>
        [Fact]
        public void T6_LeaveTheTableAndTheLobby()
        {
            StartTable(() => Cfg.StartDelay = 1000);
            Assert.True(Sit(3));
            Click("GameBasePanel/mExitButton");
            Assert.True(Until(() => Received(112) && SelectChairPanel.instance != null && TextOf("SelectChairPanel/mRoomPlayerNumber") == "1 / 9"));
            lock (Hub.Sync) Assert.False(Table().Players.ContainsKey(Me));
            Assert.True(GameBasePanel.instance == null);

            Click("SelectChairPanel/mExitTexasPokerButton");
            Assert.True(Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PlayerMaps"));
            Assert.Equal(Vector3.one, GameStart.INSTANCE.transform.localScale);
            Assert.Null(MessageSendScript.Controller._webSocket);
            Assert.True(MS.UIMgr.Ins.GetUI<UILoading>().gameObject.activeSelf);
            // The world's player is placed and its loading panel closes.
            Assert.True(Until(() => !MS.UIMgr.Ins.GetUI<UILoading>().gameObject.activeSelf));
        }

        // ---------------------------------------------------------------- rules and branches

        /// <summary>
        /// The table ticket: without one, a picked seat (98) and a join (100) each get the 98 error whose purchase
        /// address opens BuyTicketsPanel; the table seats nobody.
        /// </summary>
        [Fact]
        public void WithoutATicketASeatOpensTheTicketPanel()
        {
            StartTable();
            Assert.True(Until(() => TextOf("SelectChairPanel/mRoomBlindInfo") == "(S : 10) / (B : 20)"));
            Click("SelectChairPanel/Seat3/mChairButton");
            Assert.True(Until(() => Active("BuyTicketsPanel")));
            Assert.EndsWith("\n" + Hub.BuyTicketUrl, TextOf("BuyTicketsPanel/mTips"));
            Click("BuyTicketsPanel/mCloseButton");
            Assert.False(Active("BuyTicketsPanel"));
            Click("SelectChairPanel/mJoinGameButton");
            Assert.True(Until(() => Count(255) == 2 && Active("BuyTicketsPanel")));
            lock (Hub.Sync) Assert.False(Table().Players.ContainsKey(Me));
        }

        /// <summary>
        /// Forced out: a player whose socket stays gone past the table's grace is put out (124) and the others see
        /// the seat freed; a player whose seat the table no longer holds is told "needleave" (255) on the next
        /// request (a top-up) and goes back to the lobby.
        /// </summary>
        [Fact]
        public void ForcedOutOfTheTable()
        {
            StartTable(() => Cfg.StartDelay = 1000);
            Assert.True(Sit(3));
            var bot = new System.Net.WebSockets.ClientWebSocket();
            bot.ConnectAsync(new Uri(World.PokerUrl), default).Wait();
            GrantTicket("bot5");
            var join = new SendMessage { HandleNum = "1", ActionNum = "100", RoomId = "1", UserId = "bot5" };
            join.JoinGameReq = new JoinGameReq { PlayerInfo = new TexasHoldemPoker.PlayerInfo { UserId = "bot5", NikeName = "Bot", PlayerChair = 5, PlayerAction = 1, WatchCardGame = "no" } };
            bot.SendAsync(new ArraySegment<byte>(Google.Protobuf.MessageExtensions.ToByteArray(join)), System.Net.WebSockets.WebSocketMessageType.Binary, true, default).Wait();
            Assert.True(Until(() => TexasDesk.instance.GetUserChair("bot5") != null));

            lock (Hub.Sync) Cfg.ReconnectGrace = 0.1;
            bot.Abort();
            Assert.True(Until(() => Received(124) && TexasDesk.instance.GetUserChair("bot5") == null && GameControl.instance.GetPlayerControl("bot5") == null));
            Assert.NotNull(GameBasePanel.instance.Chair);

            lock (Hub.Sync) Table().Players.Remove(Me);
            Click("GameBasePanel/mAddChipButton");
            Assert.True(Until(() => Received(255) && SelectChairPanel.instance != null && GameBasePanel.instance == null));
            Assert.Null(GameManager.GamePlayerInfo);
        }

        /// <summary>
        /// Network loss: the socket closes under a seated player; the client opens a new one, reports its seat (110)
        /// and the table answers with the table as it is: the seat is kept. After a restart of the table server the
        /// answer (110) lists no seat for the player, who goes back to the lobby.
        /// </summary>
        [Fact]
        public void ReconnectsAfterTheSocketCloses()
        {
            StartTable(() => Cfg.StartDelay = 1000);
            Assert.True(Sit(3));
            Assert.True(Until(() => Count(110) == 1));
            MessageSendScript.Controller._webSocket.Close();
            Assert.True(Until(() => Logged("[Network] 开始断线处理流程")));
            Assert.True(Until(() => Logged("(重连)") && Count(110) == 2 && Logged("[Network] 网络恢复正常，重连成功")));
            Assert.Equal(NetworkDisconnectionAction.LinkNormal, MessageReceivingScript.instance.NetworkDisconnectionAction);
            Assert.Equal(3, (int)GameBasePanel.instance.Chair.WayPointType);
            Assert.True(DisconnectionNetworkPanel.instance == null);
            lock (Hub.Sync) Assert.Equal(DateTime.MaxValue, Table().Players[Me].GoneAt);

            lock (Hub.Sync)
            {
                Hub.Rooms.Clear();
                Hub.Users.Clear();
                Hub.Tickets.Clear();
            }
            MessageSendScript.Controller._webSocket.Close();
            Assert.True(Until(() => Count(110) == 3 && SelectChairPanel.instance != null && GameBasePanel.instance == null));
        }

        /// <summary>
        /// Stall detection: while the hand waits on the player, twenty table states (123) in a row with no other
        /// message mean a stalled hand: the crash tip, 130, and the table calls the hand off and returns the bets.
        /// </summary>
        [Fact]
        public void StalledHandIsCalledOff()
        {
            StartTable();
            Assert.True(Sit(3));
            Assert.True(TakeTurn());
            Assert.Equal(1990, GameBasePanel.instance.Chair.PlayerCardPool.ChipNumber);
            lock (Hub.Sync) Cfg.GlobalInterval = 0.02;
            Assert.True(Until(() => Logged("handid 清空 180")));
            Assert.True(Logged("mGlobalControlList 数量          ： 19"));
            Assert.Equal(GameTipsTextConfig.GetTipsText(TipsType.GameCrashed), TextOf("TipsPanel/mTips"));
            Assert.True(Until(() => Received(130) && GameBasePanel.instance.Chair.PlayerCardPool.ChipNumber == 2000));
            Assert.Equal(2000, ServerStack(Me));
            Assert.Equal("", GameControl.instance.HandId);
        }

        /// <summary>The display time zone: a cached zone id (PlayerPrefs IpTZ_Iana) is used for the match times.</summary>
        [Fact]
        public void MatchTimesInTheCachedTimeZone()
        {
            StartTable(() => Cfg.StartTime = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc));
            Assert.True(Until(() => TextOf("SelectChairPanel/mStartTime") != null && TextOf("SelectChairPanel/mStartTime").Contains("12:00:00")));
            PlayerPrefs.SetString("IpTZ_Iana", "Asia/Tokyo");
            UnityEngine.SceneManagement.SceneManager.LoadScene("TexasHoldemPoker");
            Assert.True(Until(() => TextOf("SelectChairPanel/mStartTime") != null && TextOf("SelectChairPanel/mStartTime").Contains("21:00:00")));
            Assert.Equal("Tokyo Standard Time", IpTimeZoneSwitcher.Instance.TZ.Id);
            Assert.Equal("Asia/Tokyo", IpTimeZoneSwitcher.Instance.IanaId);
        }

        /// <summary>
        /// The raise panel's amounts: at the left end the minimum raise less the player's own bet, sent with the
        /// call's code when there is a bet; the first 30% of travel from twice the minimum to three minimums, the rest
        /// up to the stack; a stack that doesn't cover the highest bet offers only all-in; all-in sends the whole
        /// stack, the house calls, and with one player left with chips the match is over (113 "yes").
        /// </summary>
        [Fact]
        public void RaisePanelAmountsAndAllIn()
        {
            StartTable();
            Assert.True(Sit(3));
            Assert.True(TakeTurn());
            Slider slider = null;
            string Amount(float t)
            {
                slider.value = t;
                return TextOf("mRaisePanel/m_RaiseAmountText");
            }
            Click("GameBasePanel/ActionBar/mRaiseButton");
            slider = UIDriver.Find("mRaisePanel/m_Slider").GetComponent<Slider>();
            Assert.Equal("30", TextOf("mRaisePanel/m_RaiseAmountText"));
            Assert.Equal(2, RaisePanel.Instance.mBotAction);
            Assert.Equal("87", Amount(0.05f));
            Assert.Equal(3, RaisePanel.Instance.mBotAction);
            Assert.Equal("120", Amount(0.3f));
            Assert.Equal("1055", Amount(0.65f));
            Assert.Equal("1990", Amount(1f));

            // A stack of 15 against a bet of 20: only all-in.
            TexasHoldemPoker.PlayerInfo info = GameBasePanel.instance.Chair.PlayerCardPool.PlayerInfo;
            info.DragInChip = 15;
            RaisePanel.Instance.Hide();
            Click("GameBasePanel/ActionBar/mRaiseButton");
            Assert.Equal("15", TextOf("mRaisePanel/m_RaiseAmountText"));
            Assert.False(slider.interactable);
            Assert.False(UIDriver.Find("mRaisePanel/m_RaiseButton").GetComponent<Button>().interactable);

            // A stack of 50, short of twice the minimum raise: the amounts stop at the stack.
            info.DragInChip = 50;
            RaisePanel.Instance.Hide();
            Click("GameBasePanel/ActionBar/mRaiseButton");
            Assert.Equal("50", Amount(0.05f));

            info.DragInChip = 1990;
            RaisePanel.Instance.Hide();
            Click("GameBasePanel/ActionBar/mRaiseButton");
            Click("mRaisePanel/m_AllInButton");
            Assert.True(Until(() => Logged("\"isAllIn\": \"yes\"") && ServerStack(Me) == 0));
            Assert.False(Active("mRaisePanel"));
            Assert.True(Until(() => Logged("\"MatchOver\": \"yes\"") && TexasDesk.instance.MatchOver == MatchOver.Over, 20));
            Assert.Equal("MACTH OVER", TextOf("GameBasePanel/mTipsText"));
        }
    }
}
