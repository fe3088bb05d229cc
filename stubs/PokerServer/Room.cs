// Stands in for the poker table server: one table (room) with its seats, hands, bets, settlement and records.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.WellKnownTypes;
using TexasHoldemPoker;

namespace PokerServer
{
    public sealed class Player
    {
        public PlayerInfo Info;             // who the client said it is: name, model, chair, action
        public int Stack;
        public bool InHand, Folded, AllIn, Acted, Short, Left, House;
        public int RoundBet, HandBet, Blind, Role, Actions, Won;
        public List<Card> Cards = new List<Card>();
        public DateTime GoneAt = DateTime.MaxValue;
        public string Id { get { return Info.UserId; } }
        public int Chair { get { return Info.PlayerChair; } }
    }

    /// <summary>
    /// A player's record in this room, kept after leaving: for rankings and a returning stack.
    /// </summary>
    public sealed class Rec
    {
        public string Name;
        public int BoughtIn, Stack;
    }

    public enum Phase { Idle, Deal, Betting, WaitBoard, Board, WaitSettle, Over }

    public sealed class Room
    {
        // Stage names as sent in AtPresentBotAction; BottomPourStage and CurrentGameBettingRound carry the index.
        public static readonly string[] StageNames = { "None", "PreFlop", "Flop", "Turn", "River" };

        public readonly string Id;
        public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        readonly Dictionary<string, PlayerInfo> mWatchers = new Dictionary<string, PlayerInfo>();
        /// <summary>Seats chosen on the seat panel (98) by users not yet seated, by user id.</summary>
        readonly Dictionary<string, PlayerInfo> mChosen = new Dictionary<string, PlayerInfo>();
        readonly Dictionary<string, Rec> mRecs = new Dictionary<string, Rec>();
        readonly List<string> mHandIds = new List<string>();
        readonly Dictionary<string, OperatingecordResp> mHistory = new Dictionary<string, OperatingecordResp>();

        public string HandId = "";
        Phase mPhase = Phase.Idle;
        int mHandNo, mStage, mButton, mCurrentBet, mLastRaise, mTurnSerial, mNewCards;
        string mTurn = "";
        DateTime mDeadline, mNextHand = DateTime.MaxValue, mNextGlobal;
        List<Card> mDeck = new List<Card>();
        readonly List<Card> mBoard = new List<Card>();
        List<Player> mHand = new List<Player>();
        readonly HashSet<string> mAcks = new HashSet<string>();
        readonly Dictionary<string, int> mTurnSent = new Dictionary<string, int>();
        bool mSent117, mMatchOver;

        DateTime mHouseAt;

        public Room(string id)
        {
            Id = id;
            for (int i = 0; i < Cfg.HousePlayers && i < Cfg.Seats; i++)
            {
                string uid = "house" + (i + 1);
                var info = new PlayerInfo { UserId = uid, NikeName = "House " + (i + 1), PlayerChair = Cfg.Seats - i, PlayerAction = 2, WatchCardGame = "no", PlayerAvatar = "DefaultAvatar_Male" };
                Players[uid] = new Player { Info = info, Stack = Cfg.BuyIn, House = true };
                mRecs[uid] = new Rec { Name = info.NikeName, BoughtIn = Cfg.BuyIn, Stack = Cfg.BuyIn };
            }
            if (Players.Count >= 2) mNextHand = DateTime.UtcNow.AddSeconds(Cfg.StartDelay);
        }

        string Stage { get { return StageNames[mStage]; } }
        int Pot { get { return mHand.Sum(p => p.HandBet); } }
        List<Player> Seated { get { return Players.Values.OrderBy(p => p.Chair).ToList(); } }
        List<Player> Live { get { return mHand.Where(p => !p.Folded).ToList(); } }
        List<Player> CanAct { get { return mHand.Where(p => !p.Folded && !p.AllIn).ToList(); } }

        // ---------------------------------------------------------------- sending

        /// <summary>Seated players and spectators: the ones who get table messages.</summary>
        IEnumerable<string> Members { get { return Players.Keys.Concat(mWatchers.Keys).ToList(); } }

        void To(string uid, SendMessage m)
        {
            var c = Hub.ConnOf(uid);
            if (c != null) c.Send(m);
        }

        void ToAll(Func<string, SendMessage> make)
        {
            foreach (var uid in Members) To(uid, make(uid));
        }

        SendMessage Msg(int action, string userId) { return Hub.Msg(action, Id, userId, HandId); }

        /// <summary>
        /// A player as the viewer may see it: hole cards and hand name only to their owner, or to
        /// everyone after a showdown.
        /// </summary>
        public PlayerInfo Info(Player p, string viewer)
        {
            var i = new PlayerInfo
            {
                UserId = p.Id, NikeName = p.Info.NikeName, PlayerModel = p.Info.PlayerModel, PlayerAvatar = p.Info.PlayerAvatar,
                PlayerJson = p.Info.PlayerJson, PlayerChair = p.Chair, PlayerAction = p.Info.PlayerAction, DragInChip = p.Stack,
                RoleAssignment = p.InHand ? p.Role : 0, BlindBottomPour = p.Blind, CurrentBotChipNumber = p.RoundBet,
                IsBot = mTurn == p.Id ? "yes" : "no", IsSuzerain = p.InHand && p.Chair == mButton ? "yes" : "no",
                IsFold = p.Folded ? "yes" : "no", ManagedStatus = "no", WatchCardGame = "no",
                CumulativeBetAmount = p.HandBet, BettingRound = Stage, BuildRoomPrivilege = "no"
            };
            if (mTurn == p.Id) i.RestTime = Math.Max(0, (int)Math.Ceiling((mDeadline - DateTime.UtcNow).TotalSeconds));
            bool shown = mPhase == Phase.Over && !p.Folded && Live.Count > 1;
            if (p.InHand && (viewer == p.Id || shown))
            {
                i.Card.AddRange(p.Cards.Select(c => c.Clone()));
                AddHighCard(i.HighCardMap, p);
            }
            return i;
        }

        void AddHighCard(Google.Protobuf.Collections.MapField<string, HighCardList> map, Player p)
        {
            List<Card> best;
            string name;
            HandEval.Best(p.Cards.Concat(mBoard).ToList(), out best, out name);
            var l = new HighCardList();
            if (best != null) l.Cards.AddRange(best.Select(c => c.Clone()));
            map[name] = l;
        }

        public TexasRoom TexasRoom()
        {
            return new TexasRoom
            {
                RoomId = Id, RoomName = Cfg.MatchName, MinBlind = Cfg.SmallBlind, BigBlind = Cfg.BigBlind, NowPlayers = Players.Count,
                MaxPlayersNumber = Cfg.Seats, InitialInput = Cfg.BuyIn, ActionTime = Cfg.BotTime, PublicRoom = "yes", WitnessBattle = "yes",
                RePurchase = "yes", BuildRoomTime = Timestamp.FromDateTime(Cfg.StartTime)
            };
        }

        /// <summary>99: seats and blinds for the seat panel. Map keyed by user id; the chair is in PlayerChair.</summary>
        public void SendRoomInfo(Conn c)
        {
            var m = Msg(99, c.UserId);
            m.RoomInfoResp = new RoomInfoResp
            {
                MinBlind = Cfg.SmallBlind, BigBlind = Cfg.BigBlind, IsJoinGame = Players.Count < Cfg.Seats ? "yes" : "no",
                MatchName = Cfg.MatchName, StartTime = Cfg.StartTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"),
                OverTime = Cfg.OverTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"), TimeZone = Cfg.TimeZone
            };
            foreach (var p in Players.Values) m.RoomInfoResp.PlayerInfo[p.Id] = Info(p, "");
            foreach (var k in mChosen) m.RoomInfoResp.PlayerInfo[k.Key] = k.Value.Clone();
            c.Send(m);
        }

        /// <summary>Room info to the sockets in this room that are on the seat panel (neither seated nor watching).</summary>
        void LobbyInfo()
        {
            foreach (var c in Hub.Conns.Where(c => c.Open && c.RoomId == Id && !Players.ContainsKey(c.UserId) && !mWatchers.ContainsKey(c.UserId)).ToList())
                SendRoomInfo(c);
        }

        JoinGameResp JoinResp(string viewer)
        {
            var r = new JoinGameResp
            {
                IsStartGame = mPhase != Phase.Idle ? "yes" : "no", IsRoleAssignment = mPhase != Phase.Idle ? "yes" : "no",
                IsHaveShowdown = mPhase >= Phase.WaitSettle ? "yes" : "no", IsCollectChips = "no", IsMatchSettlement = "no",
                HandId = HandId, AtPresentBotAction = Stage, CurrentGameBettingRound = mStage, CurrentChipNumber = Pot,
                MinBlind = Cfg.SmallBlind, BigBlind = Cfg.BigBlind, WhetherShowCards = "no"
            };
            r.PublicCard.AddRange(mBoard.Select(c => c.Clone()));
            foreach (var p in Seated) r.PlayerInfo[p.Id] = Info(p, viewer);
            PlayerInfo w;
            if (mWatchers.TryGetValue(viewer, out w)) r.PlayerInfo[viewer] = w.Clone();
            r.HandIdList.AddRange(mHandIds);
            foreach (var p in mHand.Where(p => p.AllIn)) r.GamePlayerAllinMap[p.Id] = "yes";
            return r;
        }

        void Error(string uid, int action, string message, string log)
        {
            var m = Msg(255, uid);
            m.ErrorResponse = new ErrorResponse { ErrorActionNum = action.ToString(), ErrorCode = "1", ErrorMessage = message, ErrorLog = log };
            To(uid, m);
            Cfg.Log("-> 255/" + action + " " + uid + ": " + log + " " + message);
        }

        /// <summary>A seat (98) or a seat at the table (100) needs a table ticket; without one, the purchase address.</summary>
        bool NoTicket(string uid)
        {
            if (Hub.Tickets.Contains(uid)) return false;
            Error(uid, 98, Hub.BuyTicketUrl, "user need buy ticket, no ticket");
            return true;
        }

        /// <summary>The chair is outside the table, or a player sits there, or another user has chosen it.</summary>
        bool Taken(int chair, string uid)
        {
            return chair < 1 || chair > Cfg.Seats || Players.Values.Any(x => x.Chair == chair) || mChosen.Any(k => k.Key != uid && k.Value.PlayerChair == chair);
        }

        // ---------------------------------------------------------------- requests

        public void Handle(Conn c, int code, SendMessage m)
        {
            string uid = m.UserId;
            Player p;
            Players.TryGetValue(uid, out p);
            if (p != null) p.GoneAt = DateTime.MaxValue;
            switch (code)
            {
                case 98: Choose(c, m); break;
                case 100: Join(c, m); break;
                case 110: SatDown(m, p); break;
                case 103:
                    if (mPhase == Phase.Deal && m.HandId == HandId && m.PlayerCarddisplayCompleted != null
                        && m.PlayerCarddisplayCompleted.CardUserId == uid && m.PlayerCarddisplayCompleted.Card != null)
                        mAcks.Add(uid + ":" + m.PlayerCarddisplayCompleted.Card.CardIndex);
                    break;
                case 111:
                    if (mPhase == Phase.Board && m.HandId == HandId && m.PublicCarddisplayCompleted != null && m.PublicCarddisplayCompleted.Card != null)
                        mAcks.Add(uid + ":" + m.PublicCarddisplayCompleted.Card.CardIndex);
                    break;
                case 106: Bet(m, p); break;
                case 108: if (mPhase == Phase.WaitBoard && m.HandId == HandId && p != null && p.InHand) DealBoard(); break;
                case 109: if (mPhase == Phase.WaitSettle && m.HandId == HandId && p != null && p.InHand) Settle(); break;
                case 113: if (mPhase == Phase.Over && m.HandId == HandId && p != null && p.InHand) Finish(); break;
                case 122:
                    // Each socket gets each turn once; a request only fills a gap (after a reconnect, say).
                    int sent;
                    if (mPhase == Phase.Betting && (!mTurnSent.TryGetValue(uid, out sent) || sent != mTurnSerial)) SendTurn(uid);
                    break;
                case 112: Leave(uid, false); break;
                case 115: AddChip(p, uid); break;
                case 118: History(uid, m.HandId); break;
                case 127: Ranking(uid); break;
                case 130: Abort(uid); break;
                case 131: MatchSettlement(uid); break;
                case 132:
                    if (m.EmojiReq != null)
                        ToAll(to => { var r = Msg(132, to); r.EmojiResp = new EmojiResp { EmojiPlayerId = uid, EmojiName = m.EmojiReq.EmojiName }; return r; });
                    break;
                case 133:
                    if (m.PhraseReq != null)
                        ToAll(to => { var r = Msg(133, to); r.PhraseResp = new PhraseResp { PhrasePlayerId = uid, Phrase = m.PhraseReq.Phrase }; return r; });
                    break;
            }
        }

        /// <summary>
        /// 98: a seat chosen on the seat panel is held for the user, who is listed at that chair in the room
        /// info (99) until joining or leaving; a chair that is not free is not held.
        /// </summary>
        void Choose(Conn c, SendMessage m)
        {
            string uid = m.UserId;
            if (m.ChooseSeatRep == null || m.ChooseSeatRep.PlayerInfo == null || string.IsNullOrEmpty(uid) || Players.ContainsKey(uid) || NoTicket(uid)) return;
            var info = m.ChooseSeatRep.PlayerInfo.Clone();
            info.UserId = uid;
            if (Taken(info.PlayerChair, uid))
            {
                SendRoomInfo(c);
                return;
            }
            mChosen[uid] = info;
            Cfg.Log("-> 99 " + uid + " holds chair " + info.PlayerChair);
            LobbyInfo();
        }

        /// <summary>
        /// 100: take a seat (PlayerChair 1..Seats) or watch (WatchCardGame "yes" or chair 0). Each member
        /// gets 100 with the whole table; the envelope's UserId is the one who joined.
        /// </summary>
        void Join(Conn c, SendMessage m)
        {
            string uid = m.UserId;
            if (m.JoinGameReq == null || m.JoinGameReq.PlayerInfo == null || string.IsNullOrEmpty(uid)) return;
            if (!string.IsNullOrEmpty(m.HandId) && m.HandId != HandId)
            {
                Error(uid, 100, HandId, "handId not server");
                return;
            }
            var info = m.JoinGameReq.PlayerInfo.Clone();
            info.UserId = uid;
            info.Card.Clear();
            info.HighCardMap.Clear();
            if (Players.ContainsKey(uid))
            {
                // Back after a lost socket: the same seat, the table as it is now.
                var back = Msg(100, uid);
                back.JoinGameResp = JoinResp(uid);
                To(uid, back);
                return;
            }
            bool watch = info.WatchCardGame == "yes" || info.PlayerChair == 0;
            if (watch)
            {
                info.PlayerChair = 0;
                info.WatchCardGame = "yes";
                mWatchers[uid] = info;
            }
            else
            {
                if (NoTicket(uid)) return;
                if (Taken(info.PlayerChair, uid))
                {
                    var f = Msg(101, uid);
                    f.EntryFailedResp = new EntryFailedResp { UserId = uid, SeatOccupied = "yes", HasAbandonedGameBeenCompletelyOver = "no", GameEnterError = "seat " + info.PlayerChair + " is not free" };
                    To(uid, f);
                    Cfg.Log("-> 101 " + uid + " seat " + info.PlayerChair + " not free");
                    return;
                }
                mWatchers.Remove(uid);
                Rec rec;
                if (!mRecs.TryGetValue(uid, out rec)) mRecs[uid] = rec = new Rec();
                rec.Name = info.NikeName;
                if (rec.Stack < Cfg.BigBlind)
                {
                    rec.BoughtIn += Cfg.BuyIn - rec.Stack;
                    rec.Stack = Cfg.BuyIn;
                }
                Players[uid] = new Player { Info = info, Stack = rec.Stack };
                if (mPhase == Phase.Idle) mNextHand = DateTime.UtcNow.AddSeconds(Cfg.StartDelay);
                mSent117 = false;
            }
            mChosen.Remove(uid);
            Cfg.Log("-> 100 " + uid + (watch ? " watches" : " sits at chair " + info.PlayerChair));
            ToAll(to => { var r = Msg(100, uid); r.JoinGameResp = JoinResp(to); return r; });
            LobbyInfo();
        }

        /// <summary>
        /// 110: the client says its avatar has sat down (PlayerAction); every member gets 110 with the table. A user
        /// the table doesn't seat (after a restart of this server) gets the table without itself.
        /// </summary>
        void SatDown(SendMessage m, Player p)
        {
            if (m.JoinGameReq == null || m.JoinGameReq.PlayerInfo == null) return;
            if (p == null)
            {
                var r = Msg(110, m.UserId);
                r.JoinGameResp = JoinResp(m.UserId);
                To(m.UserId, r);
                return;
            }
            p.Info.PlayerAction = m.JoinGameReq.PlayerInfo.PlayerAction;
            ToAll(to => { var r = Msg(110, m.UserId); r.JoinGameResp = JoinResp(to); return r; });
        }

        /// <summary>112 (asked) or 124 (socket gone too long): out of the seat; a live hand goes on without them.</summary>
        void Leave(string uid, bool forced)
        {
            Player p;
            if (!Players.TryGetValue(uid, out p))
            {
                if (mWatchers.Remove(uid) && !forced)
                {
                    var w = Msg(112, uid);
                    w.ExitUserResp = new ExitUserResp { UserId = uid, RoomId = Id, VoluntaryWithdrawal = "yes", IsHaveShowdown = "no", IsRoundBettingOver = "no", IsExit = "yes", ExitCauseFailure = "User action is 1" };
                    To(uid, w);
                }
                return;
            }
            bool live = p.InHand && !p.Folded && mPhase != Phase.Idle && mPhase != Phase.Over;
            bool turn = mTurn == uid;
            string cause = p.Info.PlayerAction == 1 && !p.InHand ? "User action is 1" : (live && mPhase == Phase.Deal ? "GameDealCard" : "");
            if (live) p.Folded = true;
            p.Left = true;
            var members = Members.ToList();
            Players.Remove(uid);
            mRecs[uid].Stack = p.Stack;
            string showdown = live && Live.Count <= 1 ? "yes" : "no";
            Cfg.Log("-> " + (forced ? 124 : 112) + " " + uid + " leaves chair " + p.Chair);
            foreach (var to in members)
            {
                SendMessage r;
                if (forced)
                {
                    r = Msg(124, to);
                    r.PleaseExitGameResp = new PleaseExitGameResp { IsHaveShowdown = showdown };
                    r.PleaseExitGameResp.UserId.Add(uid);
                }
                else
                {
                    r = Msg(112, to);
                    r.ExitUserResp = new ExitUserResp
                    {
                        UserId = uid, RoomId = Id, VoluntaryWithdrawal = "yes", IsHaveShowdown = showdown,
                        IsRoundBettingOver = live && RoundDone() ? "yes" : "no", IsExit = "yes", ExitCauseFailure = cause
                    };
                }
                To(to, r);
            }
            if (live)
            {
                if (Live.Count <= 1) Proceed(2, p.Chair);
                else if (mPhase == Phase.Betting && (turn || RoundDone())) Proceed(NextStep(), p.Chair);
            }
            LobbyInfo();
        }

        /// <summary>The socket closed: spectators and chosen seats go now, seated players keep their seat for ReconnectGrace.</summary>
        public void Gone(string uid)
        {
            mWatchers.Remove(uid);
            if (mChosen.Remove(uid)) LobbyInfo();
            Player p;
            if (Players.TryGetValue(uid, out p)) p.GoneAt = DateTime.UtcNow;
        }

        /// <summary>115: top the stack up to the buy-in, between hands or after folding.</summary>
        void AddChip(Player p, string uid)
        {
            if (p == null) { Error(uid, 255, "needleave", "not seated in room " + Id); return; }
            if (p.InHand && !p.Folded && mPhase != Phase.Idle) { Error(uid, 115, "", "chips can be added only between hands"); return; }
            if (p.Stack >= Cfg.BuyIn) { Error(uid, 115, "", "stack already at the buy-in"); return; }
            mRecs[uid].BoughtIn += Cfg.BuyIn - p.Stack;
            p.Stack = mRecs[uid].Stack = Cfg.BuyIn;
            p.Short = false;
            mSent117 = false;
            ToAll(to => { var r = Msg(115, uid); r.AddChipResp = new AddChipResp { UserId = uid, ChipNumber = p.Stack }; return r; });
            if (mPhase == Phase.Idle) mNextHand = DateTime.UtcNow.AddSeconds(Cfg.StartDelay);
        }

        // ---------------------------------------------------------------- the hand

        public void Tick(DateTime now)
        {
            foreach (var p in Players.Values.Where(p => (now - p.GoneAt).TotalSeconds > Cfg.ReconnectGrace).ToList())
                Leave(p.Id, true);
            switch (mPhase)
            {
                case Phase.Idle: if (!mMatchOver && now >= mNextHand && Players.Count >= 2) StartHand(); break;
                case Phase.Deal: if (now >= mDeadline || Acked(Live, 2)) BeginRound(); break;
                case Phase.Betting:
                    Player house = mHand.FirstOrDefault(p => p.House && p.Id == mTurn);
                    if (house != null && now >= mHouseAt) Apply(house, 2, 0, false, true);
                    else if (now >= mDeadline) TimeOut();
                    break;
                case Phase.WaitBoard: if (now >= mDeadline) DealBoard(); break;
                case Phase.Board: if (now >= mDeadline || Acked(Live, mNewCards)) BeginRound(); break;
                case Phase.WaitSettle: if (now >= mDeadline) Settle(); break;
                case Phase.Over: if (now >= mDeadline) Finish(); break;
            }
            if (now >= mNextGlobal)
            {
                mNextGlobal = now.AddSeconds(Cfg.GlobalInterval);
                Global();
            }
        }

        /// <summary>Every connected player in the list has acknowledged n cards of this step.</summary>
        bool Acked(List<Player> players, int n)
        {
            return players.Where(p => Hub.ConnOf(p.Id) != null && !p.Left).All(p => mAcks.Count(a => a.StartsWith(p.Id + ":")) >= n);
        }

        /// <summary>First seat after `chair`, in chair order, among the given players.</summary>
        Player After(int chair, IEnumerable<Player> among)
        {
            var l = among.OrderBy(p => p.Chair).ToList();
            return l.FirstOrDefault(p => p.Chair > chair) ?? l.FirstOrDefault();
        }

        void StartHand()
        {
            var seated = Seated;
            foreach (var p in seated.Where(p => p.House && p.Stack < Cfg.BigBlind))
            {
                mRecs[p.Id].BoughtIn += Cfg.BuyIn - p.Stack;
                p.Stack = mRecs[p.Id].Stack = Cfg.BuyIn;
            }
            foreach (var p in seated.Where(p => p.Stack < Cfg.BigBlind && !p.Short))
            {
                p.Short = true;
                ToAll(to => { var r = Msg(128, to); r.DediciencyChipsResp = new DediciencyChipsResp { PlayerId = p.Id, DediciencyChips = "yes", AddChipsNumber = Cfg.BuyIn - p.Stack }; return r; });
            }
            var ready = seated.Where(p => p.Stack >= Cfg.BigBlind && p.GoneAt == DateTime.MaxValue).ToList();
            if (ready.Count < 2)
            {
                if (!mSent117 && seated.Any(p => p.Short))
                {
                    mSent117 = true;
                    ToAll(to =>
                    {
                        var r = Msg(117, to);
                        r.PlayerInsufficientChipsResp = new PlayerInsufficientChipsResp { IfNextGame = "no" };
                        r.PlayerInsufficientChipsResp.PlayerInfo.AddRange(seated.Where(p => p.Short).Select(p => Info(p, to)));
                        return r;
                    });
                }
                mNextHand = DateTime.UtcNow.AddSeconds(Cfg.StartDelay);
                return;
            }
            mHandNo++;
            HandId = Id + "-" + mHandNo;
            mHand = ready;
            mDeck = HandEval.NewDeck(Cfg.Rng);
            mBoard.Clear();
            mStage = 1;
            foreach (var p in seated)
            {
                p.InHand = ready.Contains(p);
                p.Folded = p.AllIn = p.Acted = false;
                p.RoundBet = p.HandBet = p.Blind = p.Role = p.Actions = p.Won = 0;
                p.Cards.Clear();
            }
            foreach (var p in ready)
                for (int i = 0; i < 2; i++) p.Cards.Add(Draw(i));
            // Roles: 1 button, 2 big blind, 3 small blind, 13 button and small blind (two players).
            var button = After(mButton, ready);
            mButton = button.Chair;
            var sb = ready.Count == 2 ? button : After(button.Chair, ready);
            var bb = After(sb.Chair, ready);
            button.Role = 1;
            sb.Role = sb == button ? 13 : 3;
            bb.Role = 2;
            Put(sb, Math.Min(Cfg.SmallBlind, sb.Stack));
            sb.Blind = sb.RoundBet;
            Put(bb, Math.Min(Cfg.BigBlind, bb.Stack));
            bb.Blind = bb.RoundBet;
            mCurrentBet = Math.Max(sb.RoundBet, bb.RoundBet);
            mLastRaise = Cfg.BigBlind;
            mTurn = "";
            mAcks.Clear();
            mPhase = Phase.Deal;
            mDeadline = DateTime.UtcNow.AddSeconds(Cfg.DealWait);
            Cfg.Log("-> 102 hand " + HandId + " players " + string.Join(",", ready.Select(p => p.Id + "@" + p.Chair)) + " button " + mButton);
            ToAll(to =>
            {
                var r = Msg(102, to);
                var g = r.GamblingPartyIDResp = new GamblingPartyIDResp { HandId = HandId };
                foreach (var p in ready)
                {
                    g.RoleAssignmentPlayerInfo[p.Id] = Info(p, to);
                    // Everyone learns who holds cards; faces only for their owner (others: CardIndex only).
                    var pc = new PlayerCard { UserId = p.Id };
                    pc.Card.AddRange(p.Cards.Select(c => p.Id == to ? c.Clone() : new Card { CardIndex = c.CardIndex }));
                    g.PlayerCard.Add(pc);
                }
                foreach (var p in new[] { sb, bb })
                    g.BlindBottomPour.Add(new BlindBottomPour
                    {
                        HandId = HandId, UserId = p.Id, BottomPourNumber = p.Blind, BlindType = p == bb ? 2 : 1,
                        ChipNumber = p.Stack, CurrentMainChipNumber = Pot, CumulativeBetAmount = p.RoundBet
                    });
                return r;
            });
            var rec = new OperatingecordResp { HandId = HandId, MatchName = Cfg.MatchName, StartTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") };
            var start = Hub.Msg(102, Id, "", HandId);
            start.GamblingPartyIDResp = new GamblingPartyIDResp { HandId = HandId };
            rec.SendMessage.Add(start);
            mHistory[HandId] = rec;
        }

        Card Draw(int index)
        {
            var c = mDeck[0];
            mDeck.RemoveAt(0);
            c.CardIndex = index;
            return c;
        }

        void Put(Player p, int chips)
        {
            p.Stack -= chips;
            p.RoundBet += chips;
            p.HandBet += chips;
            if (p.Stack == 0) p.AllIn = true;
        }

        /// <summary>Everyone who can still bet has acted and matched the highest bet (or nobody is left to bet against).</summary>
        bool RoundDone()
        {
            var can = CanAct;
            if (can.Count == 0) return true;
            if (can.Count == 1 && can[0].RoundBet >= mCurrentBet) return true;
            return can.All(p => p.Acted && p.RoundBet == mCurrentBet);
        }

        /// <summary>NextStep as sent in 106: 0 next player bets, 1 deal the next board cards, 2 settle.</summary>
        int NextStep()
        {
            if (Live.Count <= 1) return 2;
            if (RoundDone()) return mStage >= 4 ? 2 : 1;
            return 0;
        }

        void Proceed(int step, int fromChair)
        {
            if (step == 0)
            {
                var next = After(fromChair, CanAct.Where(p => !p.Acted || p.RoundBet < mCurrentBet));
                if (next != null) { Turn(next); return; }
                step = mStage >= 4 ? 2 : 1;
            }
            mTurn = "";
            mPhase = step == 1 ? Phase.WaitBoard : Phase.WaitSettle;
            mDeadline = DateTime.UtcNow.AddSeconds(Cfg.StepWait);
        }

        /// <summary>A betting round starts: pre-flop after the big blind, later after the button.</summary>
        void BeginRound()
        {
            mPhase = Phase.Betting;
            int from = mStage == 1 ? mHand.First(p => p.Role == 2).Chair : mButton;
            Proceed(NextStep(), from);
        }

        void Turn(Player p)
        {
            mTurn = p.Id;
            mTurnSerial++;
            mDeadline = DateTime.UtcNow.AddSeconds(Cfg.BotTime + 1);
            mHouseAt = DateTime.UtcNow.AddSeconds(Cfg.HouseWait);
            Cfg.Log("-> 122 turn " + p.Id + " " + Stage + " to call " + (mCurrentBet - p.RoundBet) + " stack " + p.Stack);
            foreach (var uid in Members) SendTurn(uid);
        }

        void SendTurn(string uid)
        {
            var r = Msg(122, uid);
            int left = Math.Max(0, (int)Math.Ceiling((mDeadline - DateTime.UtcNow).TotalSeconds) - 1);
            r.NextBotPlayerResp = new NextBotPlayerResp { CurrentPlayer = mTurn, BotTime = left, AtPresentBotAction = Stage, IsHaveShowdown = "no" };
            var c = Hub.ConnOf(uid);
            if (c == null) return;
            mTurnSent[uid] = mTurnSerial;
            c.Send(r);
        }

        /// <summary>The turn timer ran out: check when nothing is owed, else fold.</summary>
        void TimeOut()
        {
            Player p = mHand.FirstOrDefault(x => x.Id == mTurn);
            if (p == null) { Proceed(NextStep(), mButton); return; }
            Apply(p, mCurrentBet > p.RoundBet ? 1 : 4, 0, false, false);
        }

        /// <summary>106: a bet from the player whose turn it is, checked against the stack and the rules.</summary>
        void Bet(SendMessage m, Player p)
        {
            var q = m.BottomPourReq;
            if (q == null) return;
            if (p == null)
            {
                if (!mWatchers.ContainsKey(m.UserId)) Error(m.UserId, 255, "needleave", "not seated in room " + Id);
                return;
            }
            if (mPhase != Phase.Betting || m.HandId != HandId || mTurn != p.Id)
            {
                var r = Msg(106, p.Id);
                r.BottomPourResp = new BottomPourResp { UserId = p.Id, SelectType = q.SelectType, Error = "not your turn" };
                To(p.Id, r);
                return;
            }
            string err = Apply(p, q.SelectType, q.BottomPourNumber, q.IsAllIn == "yes", true);
            // The client re-sends its bet once on 255/106, then asks the player to bet again.
            if (err != null) Error(p.Id, 106, Stage, err);
        }

        /// <summary>Select types: 1 fold, 2 call, 3 raise (BottomPourNumber = chips added now), 4 check.</summary>
        string Apply(Player p, int type, int amount, bool allIn, bool byPlayer)
        {
            int toCall = mCurrentBet - p.RoundBet;
            int put = 0;
            switch (type)
            {
                case 1:
                    break;
                case 4:
                    if (toCall > 0) return "cannot check: " + toCall + " to call";
                    break;
                case 2:
                    // More than the call (the raise panel's minimum raise) is that raise.
                    if (amount > toCall)
                    {
                        type = 3;
                        goto case 3;
                    }
                    put = Math.Min(toCall, p.Stack);
                    if (toCall == 0) type = 4;
                    break;
                case 3:
                    put = allIn ? p.Stack : amount;
                    if (put <= 0) return "raise must be more than 0";
                    if (put > p.Stack) return "bet " + put + " is more than the stack " + p.Stack;
                    int total = p.RoundBet + put;
                    if (put < p.Stack)
                    {
                        if (total < mCurrentBet) return "bet " + put + " is less than the " + toCall + " to call";
                        if (total == mCurrentBet) type = toCall == 0 ? 4 : 2;
                        else if (total - mCurrentBet < mLastRaise) return "raise to at least " + (mCurrentBet + mLastRaise - p.RoundBet);
                    }
                    if (total <= mCurrentBet) type = 2;   // all-in for no more than the call
                    else
                    {
                        if (total - mCurrentBet >= mLastRaise)
                        {
                            mLastRaise = total - mCurrentBet;
                            foreach (var o in mHand) o.Acted = false;
                        }
                        mCurrentBet = total;
                    }
                    break;
                default:
                    return "unknown bet type " + type;
            }
            if (type == 1) p.Folded = true;
            Put(p, put);
            p.Acted = true;
            p.Actions++;
            int step = NextStep();
            Cfg.Log("-> 106 " + p.Id + " type " + type + " put " + put + " stack " + p.Stack + " pot " + Pot + " next " + step + (byPlayer ? "" : " (timer)"));
            ToAll(to =>
            {
                var r = Msg(106, p.Id);
                r.BottomPourResp = new BottomPourResp
                {
                    UserId = p.Id, SelectType = type, BottomPourNumber = put, BottomPourStage = mStage, ChipNumber = p.Stack,
                    CurrentMainChipNumber = Pot, NextStep = step, IsPlayerOperation = byPlayer ? "yes" : "no", AtPresentBotAction = Stage,
                    HowManyTimesbottomPour = p.Actions, IsAllIn = p.AllIn ? "yes" : "no", CumulativeBetAmount = p.RoundBet, Error = ""
                };
                return r;
            });
            Proceed(step, p.Chair);
            return null;
        }

        /// <summary>108: the next stage's board cards (flop 3, turn 1, river 1), only the new ones.</summary>
        void DealBoard()
        {
            mStage++;
            foreach (var p in mHand) { p.RoundBet = 0; p.Acted = false; }
            mCurrentBet = 0;
            mLastRaise = Cfg.BigBlind;
            mNewCards = mStage == 2 ? 3 : 1;
            var cards = new List<Card>();
            for (int i = 0; i < mNewCards; i++) cards.Add(Draw(mBoard.Count + i));
            mBoard.AddRange(cards);
            // With fewer than two players able to bet, the cards run out without betting.
            int step = CanAct.Count < 2 ? (mStage >= 4 ? 2 : 1) : 0;
            Cfg.Log("-> 108 " + Stage + " " + string.Join(" ", cards.Select(c => c.CardNumber + "/" + c.Type)) + " next " + step);
            ToAll(to =>
            {
                var r = Msg(108, to);
                var b = r.PublicCardResp = new PublicCardResp { HandId = HandId, AtPresentBotAction = Stage, NextStep = step };
                b.Card.AddRange(cards.Select(c => c.Clone()));
                var me = Live.FirstOrDefault(p => p.Id == to);
                if (me != null) AddHighCard(b.HighCardMap, me);
                return r;
            });
            mAcks.Clear();
            mPhase = Phase.Board;
            mDeadline = DateTime.UtcNow.AddSeconds(Cfg.BoardWait);
        }

        /// <summary>109: showdown; pots (with side pots) go to the best hands among those who put in enough.</summary>
        void Settle()
        {
            var live = Live;
            bool show = live.Count > 1;
            var score = new Dictionary<Player, long>();
            foreach (var p in live)
            {
                List<Card> best;
                string name;
                score[p] = show ? HandEval.Best(p.Cards.Concat(mBoard).ToList(), out best, out name) : 0;
            }
            foreach (var p in mHand) p.Won = 0;
            int prev = 0;
            List<Player> winners = live;
            foreach (int level in live.Select(p => p.HandBet).Distinct().OrderBy(x => x))
            {
                int pot = mHand.Sum(q => Math.Max(0, Math.Min(q.HandBet, level) - prev));
                var elig = live.Where(p => p.HandBet >= level).ToList();
                long top = elig.Max(p => score[p]);
                winners = elig.Where(p => score[p] == top).OrderBy(p => p.Chair > mButton ? p.Chair : p.Chair + 100).ToList();
                Share(winners, pot);
                prev = level;
            }
            Share(winners, mHand.Sum(q => Math.Max(0, q.HandBet - prev)));
            foreach (var p in mHand)
            {
                p.Stack += p.Won;
                if (mRecs.ContainsKey(p.Id)) mRecs[p.Id].Stack = p.Stack;
            }
            mTurn = "";
            mPhase = Phase.Over;
            mDeadline = DateTime.UtcNow.AddSeconds(Cfg.ShowWait);
            Cfg.Log("-> 109 " + HandId + " " + string.Join(", ", mHand.Select(p => p.Id + " " + (p.Won - p.HandBet).ToString("+0;-0;0") + " = " + p.Stack)));
            ToAll(to =>
            {
                var r = Msg(109, to);
                var h = r.HaveShowdownResp = new HaveShowdownResp { HandId = HandId, WhetherShowCards = show ? "yes" : "no", RemainingTimeOnDisplayBoard = (int)Cfg.ShowWait };
                h.PublicCard.AddRange(mBoard.Select(c => c.Clone()));
                foreach (var p in mHand) h.UserSettlementResult.Add(Settlement(p, to, show));
                return r;
            });
            var rec = mHistory[HandId];
            rec.PublicCardNumber = mBoard.Count;
            rec.PublicCard.AddRange(mBoard.Select(c => c.Clone()));
            if (mBoard.Count > 0)
            {
                var board = Hub.Msg(108, Id, "", HandId);
                board.PublicCardResp = new PublicCardResp { HandId = HandId, AtPresentBotAction = Stage };
                board.PublicCardResp.Card.AddRange(mBoard.Select(c => c.Clone()));
                rec.SendMessage.Add(board);
            }
            foreach (var p in mHand)
            {
                var row = new OperatingecordHaveShowdown { UserId = p.Id, NikeName = p.Info.NikeName, IfFood = p.Folded ? 1 : 0, UpdateChip = p.Won - p.HandBet, RoleAssignment = p.Role.ToString() };
                row.Card.AddRange(p.Cards.Select(c => c.Clone()));
                if (!p.Folded && mBoard.Count >= 3) AddHighCard(row.HighCardMap, p);
                else row.HighCardMap["no"] = new HighCardList();
                rec.OperatingecordHaveShowdown.Add(row);
            }
        }

        void Share(List<Player> winners, int pot)
        {
            if (pot <= 0 || winners.Count == 0) return;
            for (int i = 0; i < winners.Count; i++)
                winners[i].Won += pot / winners.Count + (i < pot % winners.Count ? 1 : 0);
        }

        SettleUesr Settlement(Player p, string viewer, bool show)
        {
            var s = new SettleUesr { UserId = p.Id, PlayerName = p.Info.NikeName, UpdateChip = p.Won - p.HandBet, ShipNumbere = p.Stack };
            s.PlayerCard = new PlayerCard { UserId = p.Id };
            if ((show && !p.Folded) || viewer == p.Id) s.PlayerCard.Card.AddRange(p.Cards.Select(c => c.Clone()));
            if (show && !p.Folded) AddHighCard(s.HighCardMap, p);
            else s.HighCardMap["no"] = new HighCardList();
            return s;
        }

        /// <summary>113: the hand is over; the next one starts after NextHandDelay, unless only one seated player has chips (the match is over).</summary>
        void Finish()
        {
            mHandIds.Add(HandId);
            mHistory[HandId].OverTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
            mMatchOver = Players.Values.Count(p => p.Stack > 0) == 1;
            bool next = !mMatchOver && Players.Values.Count(p => p.Stack >= Cfg.BigBlind) >= 2;
            Cfg.Log("-> 113 " + HandId + " next hand " + next + (mMatchOver ? ", match over" : ""));
            ToAll(to =>
            {
                Player p;
                Players.TryGetValue(to, out p);
                var r = Msg(113, to);
                r.CurrentGameOverResp = new CurrentGameOverResp { UserId = to, IfNextGame = next ? "yes" : "no", IfSufficientChips = p == null || p.Stack >= Cfg.BigBlind ? "yes" : "no", MatchOver = mMatchOver ? "yes" : "no" };
                r.CurrentGameOverResp.HandIdList.AddRange(mHandIds);
                return r;
            });
            EndHand();
        }

        void EndHand()
        {
            HandId = "";
            mTurn = "";
            mStage = 0;
            mBoard.Clear();
            foreach (var p in mHand) { p.InHand = p.Folded = p.AllIn = false; p.RoundBet = p.HandBet = 0; p.Cards.Clear(); }
            mHand = new List<Player>();
            mPhase = Phase.Idle;
            mNextHand = DateTime.UtcNow.AddSeconds(Cfg.NextHandDelay);
            LobbyInfo();
        }

        /// <summary>130: a client saw the hand stall; the hand is called off and every bet goes back.</summary>
        void Abort(string uid)
        {
            if (mPhase != Phase.Idle && mPhase != Phase.Over)
            {
                foreach (var p in mHand)
                {
                    p.Stack += p.HandBet;
                    if (mRecs.ContainsKey(p.Id)) mRecs[p.Id].Stack = p.Stack;
                }
                Cfg.Log("-> 130 hand " + HandId + " called off by " + uid);
                mHistory.Remove(HandId);
                foreach (var p in mHand) p.HandBet = 0;
                EndHand();
                ToAll(to => AbortMsg(to));
            }
            else To(uid, AbortMsg(uid));
        }

        SendMessage AbortMsg(string to)
        {
            var r = Msg(130, to);
            r.AbNormalTerminationGameOverResp = new AbNormalTerminationGameOverResp();
            r.AbNormalTerminationGameOverResp.PlayerInfo.AddRange(Seated.Select(p => Info(p, to)));
            return r;
        }

        /// <summary>123: the table state, every GlobalInterval; hand id "0" between hands.</summary>
        void Global()
        {
            foreach (var to in Members)
            {
                var c = Hub.ConnOf(to);
                if (c == null) continue;
                var r = Hub.Msg(123, Id, to, HandId == "" ? "0" : HandId);
                var g = new GlobalControl
                {
                    IsStartGame = mPhase != Phase.Idle ? "yes" : "no", IsRoleAssignment = mPhase != Phase.Idle ? "yes" : "no",
                    IsHaveShowdown = mPhase >= Phase.WaitSettle ? "yes" : "no", IsCollectChips = "no", HandId = r.HandId,
                    AtPresentBotAction = Stage, CurrentGameBettingRound = mStage, CurrentChipNumber = Pot, ChipCount = 0,
                    SendTimestamp = Timestamp.FromDateTime(DateTime.UtcNow)
                };
                g.PublicCard.AddRange(mBoard.Select(x => x.Clone()));
                foreach (var p in Players.Values) g.PlayerInfoHashMap[p.Id] = Info(p, to);
                r.GlobalControlResp = new GlobalControlResp { GlobalControl = g };
                c.Send(r);
            }
        }

        // ---------------------------------------------------------------- records

        /// <summary>118: one finished hand (the asked one, else the latest): rows, board, and the recorded 102/108.</summary>
        void History(string uid, string handId)
        {
            var r = Msg(118, uid);
            OperatingecordResp rec;
            if (!mHandIds.Contains(handId ?? "") && mHandIds.Count > 0) handId = mHandIds[mHandIds.Count - 1];
            r.OperatingecordResp = handId != null && mHandIds.Contains(handId) && mHistory.TryGetValue(handId, out rec) ? rec.Clone() : new OperatingecordResp { MatchName = Cfg.MatchName };
            r.HandId = r.OperatingecordResp.HandId;
            To(uid, r);
        }

        List<KeyValuePair<string, Rec>> Ranked()
        {
            foreach (var p in Players.Values) mRecs[p.Id].Stack = p.Stack + (p.InHand ? p.HandBet : 0);
            return mRecs.OrderByDescending(k => k.Value.Stack - k.Value.BoughtIn).ToList();
        }

        /// <summary>127: everyone who sat here, by chips won (stack minus what they bought in).</summary>
        void Ranking(string uid)
        {
            var r = Msg(127, uid);
            var l = Ranked();
            r.HistoricalRankingResp = new HistoricalRankingResp { PlayerNumber = l.Count };
            for (int i = 0; i < l.Count; i++)
                r.HistoricalRankingResp.PlayerRank.Add(new PlayerRank { PlayerId = l[i].Key, PlayerName = l[i].Value.Name, PlayerDragInChip = l[i].Value.BoughtIn, UpdateChip = l[i].Value.Stack - l[i].Value.BoughtIn, Ranking = i + 1 });
            To(uid, r);
        }

        /// <summary>131: the match result, same order as the ranking.</summary>
        void MatchSettlement(string uid)
        {
            var r = Msg(131, uid);
            var l = Ranked();
            r.MatchSettlementResp = new MatchSettlementResp { MatchId = Id, MatchName = Cfg.MatchName };
            for (int i = 0; i < l.Count; i++)
                r.MatchSettlementResp.PlayerSettlement.Add(new PlayerSettlement { PlayerId = l[i].Key, PlayerName = l[i].Value.Name, Rank = i + 1, Result = l[i].Value.Stack - l[i].Value.BoughtIn });
            To(uid, r);
        }
    }
}
