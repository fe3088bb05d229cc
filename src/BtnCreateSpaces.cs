/*
 * Turns each child button of a container into a toggle for one space object. A click destroys the
 * object of that name if it exists; otherwise it creates the object from a cached asset or from an
 * asynchronous YooAsset load, and places it by the button's index. Loaded assets go into
 * AssetMgr's shared dictionary, so later clicks instantiate without loading again.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class BtnCreateSpaces : MonoBehaviour {

    public Transform btnsContent;

    private void Awake() {
        if(btnsContent.transform.childCount > 0) {
            for (int i = 0; i < btnsContent.transform.childCount; i++) {
                // A per-iteration copy, so each listener keeps its own index instead of the loop's
                // final value.
                int temp = i;
                btnsContent.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(delegate {
                    // Child names must contain an underscore; the text between the first
                    // underscore and any second one is the space name, so a child named A_B gives
                    // B.
                    string spaceName = btnsContent.transform.GetChild(temp).name.Split('_')[1];
                    Debugger.Log("spaceName====" + spaceName);
                    Debugger.Log("temp====" + temp.ToString());
                    StartCoroutine(IECreateSpace(spaceName, temp));
                });
            }
        }
    }

    private IEnumerator IECreateSpace(string spaceName, int index) {
        GameObject spaceObj = GameObject.Find(spaceName);
        if (spaceObj != null) {
            Destroy(spaceObj);
        } else {
            Dictionary<string, UnityEngine.Object> assetDict = AssetMgr.Ins.assetObjsDict;
            if (assetDict.ContainsKey(spaceName)) {
                spaceObj = Instantiate(assetDict[spaceName] as GameObject);
                // Renamed to the asset's name, without the "(Clone)" suffix that Instantiate adds.
                spaceObj.name = assetDict[spaceName].name;
            } else {
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(spaceName);
                yield return handle;
                // Checked again after the wait, because another click may have cached the same
                // asset in the meantime.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceName)) {
                    AssetMgr.Ins.assetObjsDict.Add(spaceName, handle.AssetObject);
                }
                spaceObj = Instantiate(handle.AssetObject as GameObject);
                spaceObj.name = handle.AssetObject.name;
            }
            // Spaces line up along X, 100 units apart, at height 200; index 2 lands at (200, 200,
            // 0).
            spaceObj.transform.localPosition = Vector3.right * 100f * index + Vector3.up * 200f;
        }
    }
}
