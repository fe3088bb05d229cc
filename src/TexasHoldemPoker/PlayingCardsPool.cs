using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The cards on the table come from here and go back here: one pooled object per face (from
    /// GameObjectConfig's card list) plus face-down cards (the counterfeit card) for the hole cards of
    /// other players, whose faces the server does not send. Pooled cards wait inactive under this object.
    /// </summary>
    public class PlayingCardsPool : MonoBehaviour
    {
        public static PlayingCardsPool instance;

        private readonly Dictionary<string, List<GameObject>> mPool = new Dictionary<string, List<GameObject>>();
        private Transform mPoolRoot;

        private void Awake()
        {
            instance = this;
            // Pooled cards wait under an inactive root, so a new copy is not enabled before it is set up.
            GameObject root = new GameObject("PooledCards");
            root.transform.SetParent(transform, false);
            root.SetActive(false);
            mPoolRoot = root.transform;
        }

        static string Key(Card card)
        {
            return card == null || card.CardNumber == 0 ? "back" : card.CardNumber + "_" + card.Type;
        }

        /// <summary>
        /// A card object for this card (face-down when the face is unknown), parented to parent and
        /// positioned there; it stays inactive until CardPrefab shows it.
        /// </summary>
        public CardPrefab TakeCard(Card card, Transform parent)
        {
            string key = Key(card);
            GameObject go = null;
            List<GameObject> list;
            if (mPool.TryGetValue(key, out list))
            {
                list.RemoveAll(c => c == null);
                if (list.Count > 0)
                {
                    go = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                }
            }
            if (go == null)
            {
                PokerAssets.EnsureBound();
                GameObject prefab = key == "back" ? GameObjectConfig.CounterfeitCard : GameObjectConfig.LoadCard(card.CardNumber, (CardSuit)card.Type);
                go = prefab != null ? Instantiate(prefab, mPoolRoot, false) : new GameObject();
                go.transform.SetParent(mPoolRoot, false);
                go.name = "Card_" + key;
                if (go.GetComponent<Animator>() == null)
                {
                    go.AddComponent<Animator>();
                }
                if (go.GetComponent<CardPrefab>() == null)
                {
                    go.AddComponent<CardPrefab>();
                }
            }
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            return go.GetComponent<CardPrefab>();
        }

        /// <summary>Takes a card off the table: it waits inactive here for the next deal.</summary>
        public void PutCard(GameObject card)
        {
            if (card == null)
            {
                return;
            }
            card.transform.DOKillSafe();
            CardPrefab prefab = card.GetComponent<CardPrefab>();
            string key = prefab != null ? Key(prefab.Card) : "back";
            card.SetActive(false);
            card.transform.SetParent(mPoolRoot, false);
            card.transform.localPosition = Vector3.zero;
            List<GameObject> list;
            if (!mPool.TryGetValue(key, out list))
            {
                list = new List<GameObject>();
                mPool[key] = list;
            }
            if (!list.Contains(card))
            {
                list.Add(card);
            }
            foreach (PlayerControl control in FindObjectsOfType<PlayerControl>())
            {
                if (prefab != null)
                {
                    control.DrawCardList.Remove(prefab);
                }
            }
        }
    }
}
