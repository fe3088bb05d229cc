using System;
using System.Globalization;
using MS;
using Unity.Mathematics;
using UnityEngine.UI;

/// <summary>
/// The place search field of the map: entering "longitude,latitude[,height]" raises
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
        FlyToPlaceEvent?.Invoke(this, new double3(lon, lat, height));
    }
}
