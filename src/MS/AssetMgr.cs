using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;
using Object = UnityEngine.Object;

namespace MS
{
    /// <summary>
    /// Assets loaded through YooAsset, cached by name in assetObjsDict (the callers also put what
    /// they load themselves there).
    /// </summary>
    public class AssetMgr : SingletonMono<AssetMgr>
    {
        public Dictionary<string, Object> assetObjsDict = new Dictionary<string, Object>();

        /// <summary>Assets the code indexes in assetObjsDict without loading them first.</summary>
        private static readonly string[] preloadAssetNames = { "DropDetect" };

        protected override void Awake()
        {
            base.Awake();
            foreach (string assetName in preloadAssetNames)
            {
                LoadAsset<GameObject>(assetName, null);
            }
        }

        /// <summary>Loads the asset (or takes it from the cache) and hands it to the callback.</summary>
        public void LoadAsset<T>(string assetName, Action<Object> callBack) where T : Object
        {
            if (assetObjsDict.TryGetValue(assetName, out Object cached) && cached != null)
            {
                callBack?.Invoke(cached);
                return;
            }
            StartCoroutine(IELoadAsset<T>(assetName, callBack));
        }

        private IEnumerator IELoadAsset<T>(string assetName, Action<Object> callBack) where T : Object
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<T>(assetName);
            yield return handle;

            Object asset = handle.AssetObject;
            if (asset == null)
            {
                Debugger.LogError("Asset not found: " + assetName);
                yield break;
            }
            // Another load of the same name may have finished meanwhile; the first one stays.
            if (!assetObjsDict.TryGetValue(assetName, out Object cached) || cached == null)
            {
                assetObjsDict[assetName] = asset;
            }
            callBack?.Invoke(assetObjsDict[assetName]);
        }

        /// <summary>Returns the asset at once, loading it synchronously when it is not cached.</summary>
        public T LoadAssetSync<T>(string assetName) where T : Object
        {
            if (assetObjsDict.TryGetValue(assetName, out Object cached) && cached is T hit)
            {
                return hit;
            }
            AssetHandle handle = YooAssets.LoadAssetSync<T>(assetName);
            T asset = handle.AssetObject as T;
            if (asset != null)
            {
                assetObjsDict[assetName] = asset;
            }
            return asset;
        }

        /// <summary>
        /// Spawns the particle prefab at the position (under the parent, if any) with the scale;
        /// with autoDestroy it is removed after destroyTime seconds.
        /// </summary>
        public void LoadParticle(string assetName, Transform parent, Vector3 position, Vector3 scale, bool autoDestroy, float destroyTime)
        {
            LoadAsset<GameObject>(assetName, asset =>
            {
                GameObject particle = Instantiate(asset as GameObject, parent);
                particle.name = assetName;
                particle.transform.position = position;
                particle.transform.localScale = scale;
                if (autoDestroy)
                {
                    Destroy(particle, destroyTime);
                }
            });
        }
    }
}
