/*
 * Builds the treasure hunt around the local player. It places one chest per treasure on a circle,
 * opens the chest the player is at with a key, spills coins around it, and hands control back
 * after openSeconds. NetData.serverTreasureBoxObj is the state the methods share.
 * OpenTreasureBoxByTip sets it, GetCurrTreasureBox and SelectTool prefer it, and
 * IEFinishOpenTreasureBox clears it. Chests must be placed by SetTreaureModelsByTip before a chest
 * can be found to open. Every model goes through LoadModel, so its callback may run at once from
 * the cache or later, after a load.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;

/// <summary>
/// The treasure hunt: chests placed around the player from the treasure list, opening the chest the
/// player stands at with a key (the key count drops, coins spill out), coins collected, and the old
/// man who starts the hunt.
/// </summary>
public class TreasureMgr : SingletonMono<TreasureMgr>
{
    /// <summary>
    /// These asset names are both the keys in AssetMgr.Ins.assetObjsDict and the names LoadModel
    /// asks AssetMgr to load.
    /// </summary>
    public string treasureBoxAssetName = "TreasureBox";
    public string coinAssetName = "Coin";
    public string oldManAssetName = "OldMan";
    /// <summary>
    /// Radius of the circle of chests around the player, in world units.
    /// </summary>
    public float boxRadius = 20f;
    /// <summary>
    /// Delay between opening a chest and removing it, removing the tool and giving control back.
    /// </summary>
    public float openSeconds = 2f;

    /// <summary>
    /// Every chest placed so far. Destroyed chests remain as Unity-null entries until
    /// GetCurrTreasureBox prunes them.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> treasureBoxesList = new List<GameObject>();

    [System.NonSerialized]
    public GameObject oldManObj;

    /// <summary>
    /// The single tool shown at a chest. SelectTool replaces it, and finishing an opening destroys
    /// it.
    /// </summary>
    [System.NonSerialized]
    public GameObject currToolObj;

    /// <summary>
    /// Places one chest per treasure on a circle around the local player, each on the ground under
    /// its spot. An empty list marks that there is no treasure here and says so.
    /// </summary>
    public void SetTreaureModelsByTip(List<Treasure> data)
    {
        SingletonMono<UIMgr>.Ins.Close(UIType.UIStaticTip2D);
        if (data == null || data.Count == 0)
        {
            // Records that the server sent no treasure for this spot, so no flag for a started
            // hunt is set.
            NetData.isNullTreasData = true;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "There is no treasure chest nearby.");
            return;
        }
        NetData.isNullTreasData = false;
        LocalData.isStartGroundTreasHunt = true;

        Transform player = PlayerRolesMaster.Ins.localPlayer;
        // With 4 treasures and a radius of 20, the points lie at 0, 90, 180 and 270 degrees, for
        // example player + (20,0,0) and player + (0,0,20). The heights are fixed afterwards by
        // GroundPos.
        List<Vector3> points = ToolMgr.Ins.SetFullCirclePointsPos(player, boxRadius, data.Count);
        for (int i = 0; i < points.Count; i++)
        {
            // Each iteration has its own pos, so every load callback places its chest at its own
            // spot even if it runs later.
            Vector3 pos = points[i];
            LoadModel(treasureBoxAssetName, (prefab) =>
            {
                GameObject box = Instantiate(prefab);
                box.name = prefab.name;
                box.transform.position = GroundPos(pos);
                box.tag = "Treasure";
                // The first sphere is the trigger the player walks into; the second, smaller one is
                // the one checked for standing on the ground.
                SphereCollider[] spheres = box.GetComponents<SphereCollider>();
                // Colliders already on the prefab are reused; missing ones are added.
                // SetServerTreasTrigger toggles only spheres[0].
                SphereCollider near = spheres.Length > 0 ? spheres[0] : box.AddComponent<SphereCollider>();
                near.isTrigger = true;
                near.radius = 3f;
                SphereCollider foot = spheres.Length > 1 ? spheres[1] : box.AddComponent<SphereCollider>();
                foot.isTrigger = true;
                foot.radius = 0.5f;
                if (box.GetComponent<SetBornPos>() == null)
                {
                    box.AddComponent<SetBornPos>();
                }
                treasureBoxesList.Add(box);
            });
        }
    }

    /// <summary>
    /// Turns the walk-in trigger of the chest at the player on or off.
    /// </summary>
    public void SetServerTreasTrigger(bool isOn)
    {
        GameObject box = GetCurrTreasureBox();
        if (box == null)
        {
            return;
        }
        SphereCollider[] spheres = box.GetComponents<SphereCollider>();
        if (spheres.Length > 0)
        {
            spheres[0].enabled = isOn;
        }
    }

    /// <summary>
    /// Opens the chest at the player with one key: the key count drops, the chest's treasure leaves
    /// the list, coins spill out, and after a moment the player gets control back.
    /// </summary>
    public void OpenTreasureBoxByTip(List<Treasure> data)
    {
        GameObject box = GetCurrTreasureBox();
        if (box == null)
        {
            Debugger.Log("TreasureMgr: no treasure chest to open.");
            return;
        }
        LocalData.isOpenTreasure = true;
        NetData.serverTreasureBoxObj = box;

        // Keys never go below 0. The label is lowered from its own text, not from keysNumber.
        // Unparseable text counts as 0, so the label then shows "0".
        NetData.keysData.keysNumber = Mathf.Max(0, NetData.keysData.keysNumber - 1);
        UIMain uiMain = SingletonMono<UIMgr>.Ins.GetUI<UIMain>();
        if (uiMain != null && uiMain.txtKeysNum != null)
        {
            int.TryParse(uiMain.txtKeysNum.text, out int keys);
            uiMain.txtKeysNum.text = Mathf.Max(0, keys - 1).ToString();
        }

        if (data != null && data.Count > 0)
        {
            // Removes the first treasure of the list, not one matched to this chest. The caller's
            // list shrinks in place.
            data.RemoveAt(0);
        }
        NetData.currOpenedTreasNum++;

        Animator animator = box.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetBool("Open", true);
        }

        // The coin count is read before currOpenTreasBoxTimes is incremented, so it belongs to
        // this opening.
        SpawnCoins(box.transform.position, NetData.GetCurrTimesMaxCoinsNum());
        NetData.currOpenTreasBoxTimes++;
        StartCoroutine(IEFinishOpenTreasureBox(box));
    }

    /// <summary>
    /// Shows the chosen tool (by asset name) at the chest being opened.
    /// </summary>
    public void SelectTool(string toolName)
    {
        // The chest is captured before the load, so the tool goes to it even when the prefab
        // arrives later. Without a chest, the player's position at load time is used.
        GameObject box = NetData.serverTreasureBoxObj != null ? NetData.serverTreasureBoxObj : GetCurrTreasureBox();
        LoadModel(toolName, (prefab) =>
        {
            if (currToolObj != null)
            {
                Destroy(currToolObj);
            }
            currToolObj = Instantiate(prefab);
            currToolObj.name = prefab.name;
            Vector3 pos = box != null ? box.transform.position : PlayerRolesMaster.Ins.localPlayer.position;
            currToolObj.transform.position = pos + Vector3.up;
        });
    }

    public void AddPlayerCoinsNumber()
    {
        // One coin per call. CoinItem is attached to spawned coins for collection.
        NetData.playerCoinsData.data++;
        Debugger.Log("Player coins: " + NetData.playerCoinsData.data);
    }

    /// <summary>
    /// Places the old man who starts the hunt a few metres ahead of the player, once.
    /// </summary>
    public void LoadOldMan()
    {
        // This guard stops repeats once the old man exists. The second check in the callback
        // covers two calls made before the first load finished.
        if (oldManObj != null)
        {
            return;
        }
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }
        // Forward is flattened to the ground plane. When the player looks straight up or down it
        // falls back to world forward. The old man stands 10 units ahead and is turned to face the
        // player.
        Vector3 forward = player.forward;
        forward.y = 0;
        forward = forward.sqrMagnitude > 0.0001f ? forward.normalized : Vector3.forward;
        Vector3 pos = GroundPos(player.position + forward * 10f);
        LoadModel(oldManAssetName, (prefab) =>
        {
            if (oldManObj != null)
            {
                return;
            }
            oldManObj = Instantiate(prefab);
            oldManObj.name = prefab.name;
            oldManObj.transform.position = pos;
            oldManObj.transform.rotation = Quaternion.LookRotation(-forward);
            oldManObj.tag = "NPC";
            SphereCollider trigger = oldManObj.GetComponent<SphereCollider>();
            if (trigger == null)
            {
                trigger = oldManObj.AddComponent<SphereCollider>();
            }
            trigger.isTrigger = true;
            trigger.radius = 3f;
        });
    }

    IEnumerator IEFinishOpenTreasureBox(GameObject box)
    {
        // After the wait, removes the chest and tool, clears the opening state, and re-enables
        // control and the run skin locally.
        yield return new WaitForSeconds(openSeconds);
        treasureBoxesList.Remove(box);
        if (box != null)
        {
            Destroy(box);
        }
        if (currToolObj != null)
        {
            Destroy(currToolObj);
        }
        NetData.serverTreasureBoxObj = null;
        LocalData.isOpenTreasure = false;
        LocalData.isCanCtrlUser = true;
        LocalData.isOtherInterac = false;
        PlayerRolesMaster.Ins.SetPlayerRunSkin(true);
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        // Control is also restored over the network through the player's Mirror commands, but only
        // when a MirrorPlayer is present.
        if (player != null && player.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
        }
        SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
    }

    void SpawnCoins(Vector3 center, int count)
    {
        if (count <= 0)
        {
            return;
        }
        // Stays true until every coin of this batch has been instantiated inside the load
        // callback.
        NetData.isStartCreateCoins = true;
        LoadModel(coinAssetName, (prefab) =>
        {
            for (int i = 0; i < count; i++)
            {
                float angle = 2f * Mathf.PI * i / count;
                // Coins sit on a circle of radius 2, raised 0.5. With 4 coins the offsets from the
                // chest are (2,0.5,0), (0,0.5,2), (-2,0.5,0) and (0,0.5,-2).
                Vector3 pos = center + new Vector3(Mathf.Cos(angle) * 2f, 0.5f, Mathf.Sin(angle) * 2f);
                GameObject coin = Instantiate(prefab, pos, Quaternion.identity);
                coin.name = prefab.name;
                coin.tag = "Coin";
                SphereCollider trigger = coin.GetComponent<SphereCollider>();
                if (trigger == null)
                {
                    trigger = coin.AddComponent<SphereCollider>();
                }
                trigger.isTrigger = true;
                if (coin.GetComponent<CoinItem>() == null)
                {
                    coin.AddComponent<CoinItem>();
                }
            }
            NetData.isStartCreateCoins = false;
        });
    }

    /// <summary>
    /// The chest the player is at: the one being opened, else the nearest placed chest.
    /// </summary>
    GameObject GetCurrTreasureBox()
    {
        // The chest being opened takes priority, so every step of one opening works on the same
        // chest.
        if (NetData.serverTreasureBoxObj != null)
        {
            return NetData.serverTreasureBoxObj;
        }
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        GameObject nearest = null;
        float best = float.MaxValue;
        // Drops chests already destroyed, which compare equal to null in Unity.
        treasureBoxesList.RemoveAll(b => b == null);
        for (int i = 0; i < treasureBoxesList.Count; i++)
        {
            // Without a local player the index serves as the distance, so the first chest in the
            // list is chosen.
            float d = player != null ? Vector3.Distance(player.position, treasureBoxesList[i].transform.position) : i;
            if (d < best)
            {
                best = d;
                nearest = treasureBoxesList[i];
            }
        }
        return nearest;
    }

    void LoadModel(string assetName, System.Action<GameObject> onLoaded)
    {
        // A cached prefab calls back synchronously, before LoadModel returns.
        if (AssetMgr.Ins.assetObjsDict.TryGetValue(assetName, out Object cached) && cached is GameObject cachedPrefab)
        {
            onLoaded(cachedPrefab);
            return;
        }
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, (obj) =>
        {
            GameObject prefab = obj as GameObject;
            if (prefab == null)
            {
                Debugger.Log("TreasureMgr could not load " + assetName);
                return;
            }
            // Several loads of one asset can start before the cache is filled. This check keeps
            // the second Add from throwing.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, prefab);
            }
            onLoaded(prefab);
        });
    }

    static Vector3 GroundPos(Vector3 pos)
    {
        // Casts 1000 units down from 500 above the point. Trigger and Player-tagged colliders are
        // skipped. The closest hit, the highest solid surface, sets y. With no hit the position is
        // returned unchanged.
        RaycastHit[] hits = Physics.RaycastAll(new Ray(pos + Vector3.up * 500f, Vector3.down), 1000f);
        float nearest = float.MaxValue;
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider == null || hits[i].collider.isTrigger || hits[i].collider.CompareTag("Player"))
            {
                continue;
            }
            if (hits[i].distance < nearest)
            {
                nearest = hits[i].distance;
                pos.y = hits[i].point.y;
            }
        }
        return pos;
    }
}
