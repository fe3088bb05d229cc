/*
 * Turns an object's mesh into animated water. Each enable restarts a half-second delayed step that
 * raises the object and asynchronously loads the Water4Advanced material. When the material
 * arrives, the object is cloned as a child without its WaterMesh or MeshCollider, and the parent
 * gets two copies of the material plus a disabled GerstnerDisplace. Disabling stops the pending
 * step and destroys the children.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityStandardAssets.Water;

/// <summary>
/// 生成水体平面动态
/// </summary>
public class WaterMesh : MonoBehaviour
{
    float heightRate = 0.03f;
    private void OnEnable()
    {
        // Stopping by name first keeps repeated enables from running two delayed steps; a
        // string-based stop only affects coroutines started by string.
        StopCoroutine("IEDelayCreateWaterModel");
        StartCoroutine("IEDelayCreateWaterModel");
    }

    void Start()
    {
        gameObject.layer = 4;
        gameObject.tag = "Water";
    }
    IEnumerator IEDelayCreateWaterModel()
    {
        yield return new WaitForSeconds(0.5f);
        // The parent sits 0.08 up (0.03 + 0.05), and the clone sits 0.03 above the parent's
        // origin.
        transform.localPosition = Vector3.up * (heightRate + 0.05f);
        AssetMgr.Ins.LoadAsset<Material>("Water4Advanced", LoadMaterialCallBack); 
    }
    void LoadMaterialCallBack(Object assetObj)
    {
        GameObject waterObj = (GameObject)Object.Instantiate(this.gameObject);
        waterObj.tag = "Untagged";
        // The clone copies WaterMesh too; it is removed so the copy does not repeat this setup.
        if (waterObj.GetComponent<WaterMesh>() != null)
            Destroy(waterObj.GetComponent<WaterMesh>());
        MeshCollider colider= waterObj.GetComponent<MeshCollider>();
        if (colider != null)
            Destroy(colider);

        waterObj.transform.parent = this.transform;
        waterObj.transform.localPosition = Vector3.up * heightRate;
        waterObj.transform.localScale = Vector3.one;

        Material[] materials = new Material[2];
        materials[0] = assetObj as Material;
        materials[1] = assetObj as Material;
        this.GetComponent<MeshRenderer>().materials = materials;

       GerstnerDisplace gerstnerDisplace = this.GetComponent<GerstnerDisplace>();
        if (gerstnerDisplace == null)
        {
            gerstnerDisplace = this.gameObject.AddComponent<GerstnerDisplace>();
        }
        gerstnerDisplace.enabled = false;
    }

    private void OnDisable()
    {
        StopCoroutine("IEDelayCreateWaterModel");
        if (this.transform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // stable during this loop.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Destroy(this.transform.GetChild(i).gameObject);
            }
        }
    }
}
