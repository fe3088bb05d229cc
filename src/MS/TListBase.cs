using System.Collections.Generic;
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

        public void SetData(T data)
        {
            this.data = data;
            RefreshUI();
        }

        protected virtual void RefreshUI() { }
    }

    /// <summary>A list that makes one row from itemPrefab under content for each data entry.</summary>
    public class TListBase<TData, TItem> : MonoBehaviour where TData : TDataBase where TItem : TItemBase<TData>
    {
        public TItem itemPrefab;
        public Transform content;

        protected readonly List<TItem> items = new List<TItem>();

        /// <summary>Shows the entries: rows are reused, made or removed to match their number.</summary>
        public void SetDatas(IList<TData> datas)
        {
            Transform parent = content != null ? content : transform;
            while (items.Count < datas.Count)
            {
                TItem item = Instantiate(itemPrefab, parent);
                item.gameObject.SetActive(true);
                items.Add(item);
            }
            while (items.Count > datas.Count)
            {
                Destroy(items[items.Count - 1].gameObject);
                items.RemoveAt(items.Count - 1);
            }
            for (int i = 0; i < datas.Count; i++)
            {
                items[i].SetData(datas[i]);
            }
        }
    }
}
