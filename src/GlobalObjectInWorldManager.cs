/*
 * Keeps the client's bookkeeping of shared global objects: the scan range, lookup tables of
 * objects near the server-side player and near the local player, and the last position at which
 * data was fetched. InitCheck runs once and asks the server for the scan range. On success it
 * overwrites both the scan range and checkDistance_GlobalObjects. FilterOutOfScanRangeLocalGlobals
 * reads the local player's position and the stored object positions, and lists entries that have
 * fallen far outside that range.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using CesiumForUnity;
using Mapbox.Utils;
using MS;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;


public class GlobalObjectInWorldManager : MonoBehaviour
{

    /// <summary>
    /// Set before the request is sent, so InitCheck tries only once per instance, even if the
    /// request then fails or throws.
    /// </summary>
    private bool init = false;
    
    
    /// <summary>
    /// Stays at this serialized default unless the server returns a status of 200 with a value.
    /// </summary>
    [SerializeField] private float PlayerScanRange_GlobalObjects = 5000f;
    public float checkDistance_GlobalObjects = 200f;
    
    // 物体类型和对应的字典
    public Dictionary<ObjectCtrl, ObjectInWorldType> TypeOfAllGlobalObjects = new();
    
    // 服务器玩家附近的全局物体情况
    // 如果没有服务器玩家附近也没有全局物体则会是空字典
    public Dictionary<GameEditorMaterialInfo, ObjectCtrl> SrvPlayerNearbyGlobals = new();
    
    public Dictionary<string, ObjectCtrl> SrvPlayerNearbyGlobalsWithID = new();
    
    // 本地玩家附近的全局物体情况(objectCtrl 当前物体实体 vector3 物体当前位置,玩家可以随便走)
    // 如果没有服务器玩家附近也没有全局物体则会是空字典
    public Dictionary<ObjectCtrl, Vector3> LocalPlayerNearbyGlobals = new();

    // Cesium 锚点
    private CesiumGlobeAnchor playerCesiumGlobeAnchor;

    // 本地玩家可以开始获取全局物体数据
    public bool isCanGetGlobalObjectsInWorld = false;
  
    // 最后一次获取全局物体数据的玩家位置
    public Vector3 lastGetGlobalObjectsDataPos_Player;

    public Vector2d lastGetGlobalObjectsDataMapboxPos_Player;


    //一开始进入地球
    public async UniTask InitCheck()
    {
        if (!init)
        {
            init = true;
            try
            {
                var url = ConstDef.PlayerScanRange_GlobalObjects + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
                Debugger.Log("Check minimum distance:" + ConstDef.PlayerScanRange_GlobalObjects);
                using UnityWebRequest request = UnityWebRequest.Get(url);
                request.certificateHandler = new WebRequestCertHandle();

                 
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // The auth header carries NetData.rsaKeyValue encrypted with NetData.rsaKey
                // through CommonFunction.RSAEncrypt.
                request.SetRequestHeader("X-Calrinia-Auth",CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));



                // 等待响应
                await request.SendWebRequest();

                // 解析返回数据
                if (request.result == UnityWebRequest.Result.Success)
                {
                    Debugger.Log("全局物体模式玩家扫描范围的服务器返回消息成功：" + request.downloadHandler.text);
                    PlayerScanRangeData_GlobalObjects data =
                        JsonConvert.DeserializeObject<PlayerScanRangeData_GlobalObjects>(request.downloadHandler.text);

                    // The status is compared as a string, so the server's JSON must carry "200"
                    // for the range to be applied.
                    if (data.status == "200")
                    {
                        Debugger.Log(string.Format("全局物体模式玩家扫描范围的数据成功获取：{0}", data.data));
                        PlayerScanRange_GlobalObjects = data.data;
                        checkDistance_GlobalObjects = PlayerScanRange_GlobalObjects;
                    }
                    else
                    {
                        Debugger.LogError("全局物体模式玩家扫描范围的服务器返回消息失败: " + data.message);
                    }
                }
                else
                {
                    Debugger.LogError("全局物体模式玩家扫描范围的服务器返回消息出错: " + request.error);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the request or from JSON parsing end up here. init is already
                // true, so no retry happens and the default range remains in effect.
                Debugger.Log("全局物体模式玩家扫描范围的服务器返回消息出现恐怖错误：" + e.Message);
            }
        }
    }

    /// <summary>
    /// Looked up lazily from the main camera. If the camera has no anchor, the field stays null and
    /// every read repeats the lookup.
    /// </summary>
    public CesiumGlobeAnchor PlayerCesiumGlobeAnchorProperty
    {
        get
        {
            if (playerCesiumGlobeAnchor == null)
            {
                playerCesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
            }

            return playerCesiumGlobeAnchor;
        }
    }

    /// <summary>
    /// Returns entries whose stored position lies more than ten times the scan range from the local
    /// player. With 5000, that is beyond 50000 units. It compares the positions recorded in the
    /// dictionary, not the objects' live transforms. The method only collects keys; a caller that
    /// removes them must do so after the enumeration ends.
    /// </summary>
    public List<ObjectCtrl> FilterOutOfScanRangeLocalGlobals()
    {
        Vector3 playerPos = PlayerRolesMaster.Ins.localPlayer.position;

        List<ObjectCtrl> needRemoveObjs = new();

        foreach (var item in LocalPlayerNearbyGlobals)
        {
            if (Vector3.Distance(item.Value, playerPos) > PlayerScanRange_GlobalObjects * 10f)
            {
                needRemoveObjs.Add(item.Key);
            }
        }

        return needRemoveObjs;
    }
}
