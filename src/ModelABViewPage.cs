/*
 * Keeps a model at a fixed latitude and longitude when the map jumps. While enabled, it listens
 * for the jump event and converts latlon to a world position. It then either moves there at normal
 * scale or, if x or z lies beyond 500000 units, shrinks the object to zero scale.
 */
using Mapbox.Unity.Map;
using Mapbox.Utils;
using MS;
using UnityEngine;
using UnityEngine.Events;

public class ModelABViewPage : MonoBehaviour
{
    public Vector2d latlon;

    private void OnEnable()
    {
        EventMgr.Ins.AddEvent(EventTypes.MapboxJumpTrigger, MapboxJumpTrigger);
    }

    private void OnDisable()
    {
        EventMgr.Ins.RemoveEvent(EventTypes.MapboxJumpTrigger, MapboxJumpTrigger);
    }

    /// <summary>
    /// 升级地图快速跳转重置ab包的经纬度
    /// </summary>
    /// <param name="arg"></param>
    private void MapboxJumpTrigger(object arg)
    {
        Debugger.LogError("重置ab包的经纬度");
        Debugger.LogError("当前ab包的经纬度 = " + AbstractMap.Instance.GeoToWorldPosition(latlon));
        var temp = AbstractMap.Instance.GeoToWorldPosition(latlon);
        if (Mathf.Abs(temp.x) > 500000f || Mathf.Abs(temp.z) > 500000f)
        {
            Debugger.LogError("zuixiaohua");
            this.transform.localScale = Vector3.zero;
            return;
        }
        this.transform.position = AbstractMap.Instance.GeoToWorldPosition(latlon);
        this.transform.localScale = Vector3.one;
    }
}
