using MS;
using UnityEngine;

/// <summary>
/// Delivers a chosen car next to the walking player: the car model is loaded by name, placed on the
/// ground a few metres ahead of the player and facing the same way. Only the last delivered car is
/// kept. When it has arrived the delivery tip closes and the car picker's confirm button comes back.
/// </summary>
public class CarMgr : SingletonMono<CarMgr>
{
    public float deliverDistance = 5f;

    [System.NonSerialized]
    public GameObject currCarObj;

    [System.NonSerialized]
    public string currCarName;

    public void LoadCar(string carName)
    {
        if (string.IsNullOrEmpty(carName))
        {
            return;
        }
        currCarName = carName;
        if (AssetMgr.Ins.assetObjsDict.TryGetValue(carName, out Object cached) && cached != null)
        {
            PlaceCar(cached);
            return;
        }
        AssetMgr.Ins.LoadAsset<GameObject>(carName, (obj) =>
        {
            if (obj != null && !AssetMgr.Ins.assetObjsDict.ContainsKey(carName))
            {
                AssetMgr.Ins.assetObjsDict.Add(carName, obj);
            }
            PlaceCar(obj);
        });
    }

    void PlaceCar(Object asset)
    {
        SingletonMono<UIMgr>.Ins.Close(UIType.UIStaticTip2D);
        GameObject prefab = asset as GameObject;
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (prefab == null || player == null)
        {
            Debugger.Log("CarMgr could not deliver car " + currCarName);
            EventMgr.Ins.ExecuteEvent(EventTypes.ActiveSelectCarConfirmBtn, true);
            return;
        }

        if (currCarObj != null)
        {
            Destroy(currCarObj);
        }

        Vector3 forward = player.forward;
        forward.y = 0;
        forward = forward.sqrMagnitude > 0.0001f ? forward.normalized : Vector3.forward;
        Vector3 pos = player.position + forward * deliverDistance;
        // The car stands on the first surface under its spot, if there is one.
        if (Physics.Raycast(new Ray(pos + Vector3.up * 50f, Vector3.down), out RaycastHit hit, 100f) && hit.collider.transform.root != player.root)
        {
            pos.y = hit.point.y;
        }

        currCarObj = Instantiate(prefab, pos, Quaternion.LookRotation(forward));
        currCarObj.name = prefab.name;
        EventMgr.Ins.ExecuteEvent(EventTypes.ActiveSelectCarConfirmBtn, true);
    }
}
