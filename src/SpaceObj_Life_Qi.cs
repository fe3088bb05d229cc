/*
 * Ties the lifetime of a spawned object to a reference count in one of two LocalData cache pools,
 * picked by objectType: Stuff and Furniture use the model pool, AssetBundle uses the asset-bundle
 * pool. Awake adds a reference and OnDestroy removes one, each only when the pool already holds
 * filedID.
 */
using UnityEngine;

public class SpaceObj_Life_Qi : MonoBehaviour
{
    public string filedID;
    public ObjectType objectType;

    /// <summary>
    /// Only stores the fields. Unity runs Awake inside Instantiate for an active object, before a
    /// caller can reach Init, so Awake sees the serialized or copied values and Init's values
    /// affect only OnDestroy.
    /// </summary>
    public void Init(string filedID, ObjectType objectType, bool isPrefab = false)
    {
        this.filedID = filedID;
        this.objectType = objectType;
    }

    private void Awake()
    {
        // Any other object type falls through without touching either pool.
        switch (objectType)
        {
            case ObjectType.Stuff:
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Stuff模型增加引用计数");
                    LocalData.modelPrefabsCachePool.IncreaseReferenceCount(filedID);
                }
                return;
            case ObjectType.Furniture:
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Furniture模型增加引用计数");
                    LocalData.modelPrefabsCachePool.IncreaseReferenceCount(filedID);
                }
                return;
            //放在ab包里的模型
            case ObjectType.AssetBundle:
                // AssetBundle objects count against a pool separate from Stuff and Furniture, so
                // the same filedID in both pools is tracked independently.
                if (LocalData.assetBundlePrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("AB包增加引用计数");
                    LocalData.assetBundlePrefabsCachePool.IncreaseReferenceCount(filedID);
                }
                return;
        }
    }

    private void OnDestroy()
    {
        switch (objectType)
        {
            case ObjectType.Stuff:
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Stuff模型减少引用计数");
                    LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                }
                return;
            case ObjectType.Furniture:
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Furniture模型减少引用计数");
                    LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                }
                return;
            case ObjectType.AssetBundle:
                if (LocalData.assetBundlePrefabsCachePool.Contains(filedID))
                    {
                        Debugger.Log("AB包减少引用计数");
                        LocalData.assetBundlePrefabsCachePool.DecreaseReferenceCount(filedID);
                    }
                return;
        }
    }
}
