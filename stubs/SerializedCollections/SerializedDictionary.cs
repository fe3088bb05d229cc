// Stand-in for AYellowpaper.SerializedCollections: a Dictionary that the inspector could edit.
using System;
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    /// <summary>
    /// A plain Dictionary. Marked serializable so that Instantiate gives each copy its own dictionary rather
    /// than sharing the original's.
    /// </summary>
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializedDictionary() { }
        public SerializedDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
    }
}
