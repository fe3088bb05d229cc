using UnityEngine;

namespace MS
{
    /// <summary>Data of one row of a TListBase list.</summary>
    public class TDataBase
    {
    }

    /// <summary>A list row that shows one data entry; RefreshUI draws it.</summary>
    public class TItemBase<T> : MonoBehaviour where T : TDataBase
    {
        public T data;

        protected virtual void Awake() { }

        protected virtual void RefreshUI() { }
    }

    /// <summary>A list of rows of TItem, each showing one TData entry.</summary>
    public class TListBase<TData, TItem> : MonoBehaviour where TData : TDataBase where TItem : TItemBase<TData>
    {
    }
}
