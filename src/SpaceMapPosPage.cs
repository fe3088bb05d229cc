using System.Globalization;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using UnityEngine;

/// <summary>
/// Keeps a space or object placed on the Mapbox map at its latitude and longitude: when the map
/// is recentred and the geo position lands elsewhere in the world, the object moves with it,
/// keeping the offset it was given when placed (for example a lift above the ground).
/// </summary>
public class SpaceMapPosPage : MonoBehaviour
{
    public string spaceId;
    public double latitude;
    public double longitude;

    private bool hasLatLon;
    private bool hasAnchor;
    private Vector3 anchorWorldPos;
    private Vector3 offset;

    /// <summary>Sets the geo position as (latitude, longitude) strings.</summary>
    public void SetLonLat(string lat, string lon, string spaceId = "")
    {
        if (!double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out latitude) ||
            !double.TryParse(lon, NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
        {
            Debugger.LogWarning("SpaceMapPosPage: bad coordinate " + lat + "," + lon);
            hasLatLon = false;
            return;
        }
        if (!string.IsNullOrEmpty(spaceId))
        {
            this.spaceId = spaceId;
        }
        hasLatLon = true;
        // The offset is taken on the next frame, once the caller has placed the object.
        hasAnchor = false;
    }

    void LateUpdate()
    {
        AbstractMap map = AbstractMap.Instance;
        if (!hasLatLon || map == null)
        {
            return;
        }
        Vector3 geoPos = map.GeoToWorldPosition(new Vector2d(latitude, longitude), true);
        if (!hasAnchor)
        {
            offset = transform.position - geoPos;
            anchorWorldPos = geoPos;
            hasAnchor = true;
            return;
        }
        if ((geoPos - anchorWorldPos).sqrMagnitude > 1e-6f)
        {
            anchorWorldPos = geoPos;
            transform.position = geoPos + offset;
        }
    }
}
