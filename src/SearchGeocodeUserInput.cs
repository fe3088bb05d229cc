using System;
using System.Globalization;
using CesiumForUnity;
using MS;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The place search field of the map: entering "longitude,latitude[,height]" flies there and raises
/// FlyToPlaceEvent with that place (x longitude, y latitude, z height), which the local player
/// listens to. Text that is no such coordinate is refused with a tip.
/// </summary>
public class SearchGeocodeUserInput : SingletonMono<SearchGeocodeUserInput>
{
    public InputField inputSearch;

    public event EventHandler<double3> FlyToPlaceEvent;

    protected override void Awake()
    {
        base.Awake();
        if (inputSearch != null)
        {
            inputSearch.onEndEdit.AddListener(Search);
        }
        // The space search and the page's deep link send a place as "latitude,longitude,height".
        EventMgr.Ins.AddEvent(EventTypes.BtnInputSearchGeocode, FlyToLatLng);
        EventMgr.Ins.AddEvent(EventTypes.WebClickAutoTransferAddress, FlyToLatLng);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventMgr.Ins.RemoveEvent(EventTypes.BtnInputSearchGeocode);
        EventMgr.Ins.RemoveEvent(EventTypes.WebClickAutoTransferAddress);
    }

    /// <summary>Flies to a place given as "latitude,longitude[,height]" (the order the space search and the deep link send).</summary>
    public void FlyToLatLng(object place)
    {
        string[] parts = (place as string ?? "").Split(',');
        Search(parts.Length < 2 ? "" : parts[1] + "," + parts[0] + (parts.Length > 2 ? "," + parts[2] : ""));
    }

    /// <summary>Parses the entered place and raises FlyToPlaceEvent for it.</summary>
    public void Search(string text)
    {
        string[] parts = (text ?? "").Split(',');
        double lon = 0, lat = 0, height = 0;
        bool ok = parts.Length >= 2 && parts.Length <= 3
            && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
            && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
            && (parts.Length < 3 || double.TryParse(parts[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out height))
            && Math.Abs(lon) <= 180 && Math.Abs(lat) <= 90;
        if (!ok)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Please enter a place as longitude,latitude.");
            return;
        }
        Debugger.Log("Fly to place: " + lon + "," + lat + "," + height);
        // The camera goes to the place. In drone mode it lets go of the drone and PlayerMapsMgr then drops
        // the player below it, as after a scene load; in the other modes the camera follows the player, so
        // the player goes below it at once.
        Camera cam = Camera.main;
        CesiumGlobeAnchor anchor = cam != null ? cam.GetComponent<CesiumGlobeAnchor>() : null;
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (anchor != null)
        {
            anchor.longitudeLatitudeHeight = new double3(lon, lat, height);
            DroneCamera droneCamera = cam.GetComponent<DroneCamera>();
            if (player != null && !player.GetComponent<MirrorPlayer>().currentFlyPlayer.activeSelf)
            {
                player.position = cam.transform.position - Vector3.up * 2;
            }
            else
            {
                if (droneCamera != null)
                {
                    droneCamera.pickedMyDrone = false;
                    droneCamera.ourDrone = null;
                }
                LocalData.isRaySetDropPos = true;
            }
        }
        FlyToPlaceEvent?.Invoke(this, new double3(lon, lat, height));
    }
}
