// Stand-in for Mirror: SyncList<T>, a list synced to clients whose Callback reports every change (in one process, right away).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirror
{
    // [Serializable] so that an instantiated copy gets its own empty list, as a runtime-only field does in Unity.
    [Serializable]
    public class SyncList<T> : IList<T>
    {
        public enum Operation : byte
        {
            OP_ADD,
            OP_SET,
            OP_INSERT,
            OP_REMOVEAT,
            OP_CLEAR
        }

        readonly List<T> objects = new List<T>();
        readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;

        /// <summary>Raised for each change: (operation, index, old item, new item).</summary>
        public event Action<Operation, int, T, T> Callback;

        public int Count => objects.Count;
        /// <summary>
        /// Always false here, so every caller may change the list; in Mirror a SyncList is
        /// read-only where it isn't writable, such as on a client, and changing it there throws.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Only raises Callback; Mirror's SyncList also queues each change to be sent to clients,
        /// which this one never does.
        /// </summary>
        void Changed(Operation op, int index, T oldItem, T newItem)
        {
            Callback?.Invoke(op, index, oldItem, newItem);
        }

        public void Add(T item)
        {
            objects.Add(item);
            Changed(Operation.OP_ADD, objects.Count - 1, default, item);
        }

        public void Clear()
        {
            objects.Clear();
            Changed(Operation.OP_CLEAR, 0, default, default);
        }

        public bool Contains(T item) => IndexOf(item) >= 0;

        public void CopyTo(T[] array, int index) => objects.CopyTo(array, index);

        public int IndexOf(T item)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (comparer.Equals(item, objects[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        public void Insert(int index, T item)
        {
            objects.Insert(index, item);
            Changed(Operation.OP_INSERT, index, default, item);
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T oldItem = objects[index];
            objects.RemoveAt(index);
            Changed(Operation.OP_REMOVEAT, index, oldItem, default);
        }

        public T this[int i]
        {
            get => objects[i];
            set
            {
                if (!comparer.Equals(objects[i], value))
                {
                    T oldItem = objects[i];
                    objects[i] = value;
                    Changed(Operation.OP_SET, i, oldItem, value);
                }
            }
        }

        public List<T>.Enumerator GetEnumerator() => objects.GetEnumerator();
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => objects.GetEnumerator();
    }
}
