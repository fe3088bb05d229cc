using System.Collections.Generic;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Per-hand records of the desk: the last hand start (102), each hand's showdown record, and per
    /// stage whether the round's chips were collected and the board cards lit, plus the hole cards
    /// that have landed.
    /// </summary>
    public static class TexasDeskInfoManager
    {
        private static GamblingPartyIDResp mGamblingPartyIDResp;
        private static string mStartedHandId = string.Empty;
        private static readonly Dictionary<string, HaveShowdownAction> mHandRecords = new Dictionary<string, HaveShowdownAction>();
        private static readonly Dictionary<AtPresentBotAction, bool> mCollectChips = new Dictionary<AtPresentBotAction, bool>();
        private static readonly Dictionary<AtPresentBotAction, List<Card>> mPublicCards = new Dictionary<AtPresentBotAction, List<Card>>();
        private static string mPublicCardHandId = string.Empty;

        /// <summary>The last hand start kept (also one that could not be followed).</summary>
        public static GamblingPartyIDResp GamblingPartyIDResp => mGamblingPartyIDResp;

        public static void ClearGamblingPartyIDResp()
        {
            mGamblingPartyIDResp = null;
            mStartedHandId = string.Empty;
            mHandRecords.Clear();
            mCollectChips.Clear();
            mPublicCards.Clear();
        }

        public static void SetGamblingPartyIDResp(GamblingPartyIDResp gamblingPartyIDResp)
        {
            mGamblingPartyIDResp = gamblingPartyIDResp;
        }

        /// <summary>
        /// A hand start is followed once: a new hand id becomes the table's hand (GameControl.HandId,
        /// which puts the table in play); a repeated or empty one is not started again.
        /// </summary>
        public static bool DecideStartGame(GamblingPartyIDResp gamblingPartyIDResp)
        {
            if (gamblingPartyIDResp == null || string.IsNullOrEmpty(gamblingPartyIDResp.HandId))
            {
                return false;
            }
            if (gamblingPartyIDResp.HandId == mStartedHandId)
            {
                return false;
            }
            mStartedHandId = gamblingPartyIDResp.HandId;
            GameControl.instance.HandId = gamblingPartyIDResp.HandId;
            return true;
        }

        /// <summary>New hand: no stage has its chips collected or board cards yet.</summary>
        public static void InitPublicCardInfoDic(string handId)
        {
            mPublicCardHandId = handId;
            mCollectChips.Clear();
            mPublicCards.Clear();
        }

        /// <summary>New hand: hole cards are kept on their seats, not here, so there is nothing to reset.</summary>
        public static void InitPlayerCardInfoDic()
        {
        }

        /// <summary>Starts the hand's showdown record.</summary>
        public static void SetGamblingPartyID(string handId)
        {
            if (string.IsNullOrEmpty(handId))
            {
                return;
            }
            mHandRecords[handId] = HaveShowdownAction.None;
        }

        public static void SetHaveShowdownAction(string handId, HaveShowdownAction action)
        {
            if (string.IsNullOrEmpty(handId))
            {
                return;
            }
            mHandRecords[handId] = action;
        }

        /// <summary>The hand's showdown record; None for an unknown hand.</summary>
        public static HaveShowdownAction GetGamblingPartyID(string handId)
        {
            HaveShowdownAction action;
            return handId != null && mHandRecords.TryGetValue(handId, out action) ? action : HaveShowdownAction.None;
        }

        /// <summary>The hand is over (113): its record is dropped; false when this client did not follow it.</summary>
        public static bool ClearRoomInfo(string handId)
        {
            if (string.IsNullOrEmpty(handId))
            {
                return false;
            }
            bool known = mHandRecords.Remove(handId) || handId == mStartedHandId;
            if (handId == mPublicCardHandId)
            {
                mCollectChips.Clear();
                mPublicCards.Clear();
            }
            return known;
        }

        public static bool GetGameCollectChips(AtPresentBotAction stage)
        {
            bool collected;
            return mCollectChips.TryGetValue(stage, out collected) && collected;
        }

        public static void UpdateGameCollectChips(AtPresentBotAction stage, bool collected)
        {
            mCollectChips[stage] = collected;
        }

        /// <summary>Keeps a board card of the stage, for lighting it on the main panel.</summary>
        public static void AddPublicCard(AtPresentBotAction stage, Card card)
        {
            List<Card> list;
            if (!mPublicCards.TryGetValue(stage, out list))
            {
                list = new List<Card>();
                mPublicCards[stage] = list;
            }
            if (list.Find(c => c.CardIndex == card.CardIndex) == null)
            {
                list.Add(card);
            }
        }

        /// <summary>
        /// Betting in a stage: every board card dealt up to this stage is lit on the main panel, also
        /// one whose landing this client missed.
        /// </summary>
        public static void UpdateLightPublicCard(AtPresentBotAction stage)
        {
            if (GameBasePanel.instance == null)
            {
                return;
            }
            foreach (KeyValuePair<AtPresentBotAction, List<Card>> pair in mPublicCards)
            {
                if (pair.Key > stage)
                {
                    continue;
                }
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    GameBasePanel.instance.UILightPublicCard(pair.Value[i]);
                }
            }
        }

        /// <summary>The hand this client is in, as sent with its requests.</summary>
        public static string GetHandid()
        {
            if (GameControl.instance != null && !string.IsNullOrEmpty(GameControl.instance.HandId))
            {
                return GameControl.instance.HandId;
            }
            return GameInfoConfig.HandId;
        }
    }
}
