// Stands in for the poker table server: the deck and a plain hand ranking (best five of up to seven cards).
using System;
using System.Collections.Generic;
using System.Linq;
using TexasHoldemPoker;

namespace PokerServer
{
    /// <summary>
    /// Cards: CardNumber 2..14 (11 J, 12 Q, 13 K, 14 A), Type 0..3 (the suit), CardIndex the position
    /// (0-1 in a hand, 0-4 on the board).
    /// </summary>
    public static class HandEval
    {
        public static readonly string[] Names =
        {
            "High Card", "One Pair", "Two Pair", "Three of a Kind", "Straight",
            "Flush", "Full House", "Four of a Kind", "Straight Flush", "Royal Flush"
        };

        public static List<Card> NewDeck(Random rng)
        {
            var deck = new List<Card>();
            for (int s = 0; s < 4; s++)
                for (int n = 2; n <= 14; n++)
                    deck.Add(new Card { CardNumber = n, Type = s });
            for (int i = deck.Count - 1; i > 0; i--)
            {
                int j = rng.Next(i + 1);
                var t = deck[i]; deck[i] = deck[j]; deck[j] = t;
            }
            return deck;
        }

        /// <summary>
        /// Best five of the given cards (five or more). Higher score wins; equal scores split.
        /// </summary>
        public static long Best(IList<Card> cards, out List<Card> best, out string name)
        {
            long top = -1;
            best = null;
            name = "no";
            int n = cards.Count;
            if (n < 5) return top;
            for (int mask = 0; mask < (1 << n); mask++)
            {
                if (CountBits(mask) != 5) continue;
                var five = new List<Card>();
                for (int i = 0; i < n; i++) if ((mask & (1 << i)) != 0) five.Add(cards[i]);
                string nm;
                long s = Score(five, out nm);
                if (s > top) { top = s; best = five; name = nm; }
            }
            return top;
        }

        static int CountBits(int x)
        {
            int c = 0;
            for (; x != 0; x &= x - 1) c++;
            return c;
        }

        static long Score(List<Card> five, out string name)
        {
            // Ranks ordered by group size, then rank: full house 9 9 9 4 4, two pair 8 8 5 5 K ...
            var groups = five.GroupBy(c => c.CardNumber).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
            var ranks = groups.SelectMany(g => g.Select(c => c.CardNumber)).ToList();
            bool flush = five.All(c => c.Type == five[0].Type);
            int high = 0;
            if (groups.Count == 5)
            {
                if (ranks[0] - ranks[4] == 4) high = ranks[0];
                else if (ranks[0] == 14 && ranks[1] == 5) high = 5;   // A-2-3-4-5
            }
            int cat;
            if (high > 0 && flush) cat = 8;
            else if (groups[0].Count() == 4) cat = 7;
            else if (groups[0].Count() == 3 && groups[1].Count() == 2) cat = 6;
            else if (flush) cat = 5;
            else if (high > 0) cat = 4;
            else if (groups[0].Count() == 3) cat = 3;
            else if (groups[0].Count() == 2 && groups[1].Count() == 2) cat = 2;
            else if (groups[0].Count() == 2) cat = 1;
            else cat = 0;
            name = Names[cat == 8 && high == 14 ? 9 : cat];
            if (high > 0) ranks = new List<int> { high, 0, 0, 0, 0 };
            long s = cat;
            foreach (int r in ranks) s = s * 16 + r;
            return s;
        }
    }
}
