using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded prefabs kept by file id so that placing the same file again copies the cached one.
/// Each placed copy holds a reference (SpaceObj_Life_Qi); when the last copy goes, the entry is
/// released.
/// </summary>
public abstract class PrefabsCachePool
{
    protected class Entry
    {
        public GameObject prefab;
        public int referenceCount;
    }

    protected readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

    public bool Contains(string id)
    {
        return !string.IsNullOrEmpty(id) && entries.ContainsKey(id);
    }

    public void IncreaseReferenceCount(string id)
    {
        if (Contains(id))
        {
            entries[id].referenceCount++;
        }
    }

    /// <summary>One copy fewer; at none the entry is released.</summary>
    public void DecreaseReferenceCount(string id)
    {
        if (!Contains(id))
        {
            return;
        }
        Entry entry = entries[id];
        entry.referenceCount--;
        if (entry.referenceCount <= 0)
        {
            entries.Remove(id);
            Release(entry);
        }
    }

    protected GameObject GetPrefab(string id)
    {
        return Contains(id) ? entries[id].prefab : null;
    }

    /// <summary>Adds the prefab under its id; an id already cached keeps its first prefab.</summary>
    protected void Add(string id, GameObject prefab)
    {
        if (string.IsNullOrEmpty(id) || prefab == null)
        {
            return;
        }
        if (entries.ContainsKey(id))
        {
            Debugger.Log("Prefab already cached: " + id);
            return;
        }
        entries.Add(id, new Entry { prefab = prefab });
    }

    protected void Remove(string id)
    {
        if (Contains(id))
        {
            Entry entry = entries[id];
            entries.Remove(id);
            Release(entry);
        }
    }

    protected abstract void Release(Entry entry);
}

/// <summary>Models loaded from files; the cached prefabs sit inactive under PrefabsRoot.</summary>
public class ModelPrefabsCachePool : PrefabsCachePool
{
    private Transform prefabsRoot;

    /// <summary>An inactive object kept across scenes that holds the cached model prefabs.</summary>
    public Transform PrefabsRoot
    {
        get
        {
            if (prefabsRoot == null)
            {
                var root = new GameObject("ModelPrefabsCachePool");
                root.SetActive(false);
                Object.DontDestroyOnLoad(root);
                prefabsRoot = root.transform;
            }
            return prefabsRoot;
        }
    }

    public void AddModelPrefab(Model3DPrefabData data)
    {
        if (data != null)
        {
            Add(data.id, data.prefab);
        }
    }

    public GameObject GetModelPrefab(string id)
    {
        return GetPrefab(id);
    }

    public void RemoveModelPrefab(string id)
    {
        Remove(id);
    }

    /// <summary>The cached model is a loaded copy of its own, so it is destroyed.</summary>
    protected override void Release(Entry entry)
    {
        if (entry.prefab != null)
        {
            Object.Destroy(entry.prefab);
        }
    }
}

/// <summary>
/// Prefabs taken from asset bundles. The bundle stays loaded (GameMgr keeps it by file name), so
/// a released entry is only dropped from the pool.
/// </summary>
public class AssetBundlePrefabsCachePool : PrefabsCachePool
{
    public void AddAssetBundlePrefab(AssetBundlePrefabData data)
    {
        if (data != null)
        {
            Add(data.id, data.prefab);
        }
    }

    public GameObject GetAssetBundlePrefab(string id)
    {
        return GetPrefab(id);
    }

    public void RemoveAssetBundlePrefab(string id)
    {
        Remove(id);
    }

    protected override void Release(Entry entry)
    {
        Debugger.Log("Asset bundle prefab released: " + (entry.prefab != null ? entry.prefab.name : ""));
    }
}
