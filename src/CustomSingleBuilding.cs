/*
 * Describes one custom building: its name, a lat/lon string, a prefab path, and a glTF source
 * given by URL or raw bytes. It also derives a Mapbox tile id from the position. LatLng parses
 * StrLatLng again on every read. UnwrappedTileId uses LatLng and the shared ConstDef.CurrentZoom
 * once, then caches the resulting string.
 */
using System;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;

[Serializable]
public class CustomSingleBuilding
{
    public string BuildingName { get; set; }
    public string StrLatLng { get; set; }
    public string PrefabPath { get; set; }
    public string GltfUrl { get; set; }
    public byte[] GltfBytes { get; set; }
    private Vector2d _latLng = Vector2d.one;

    /// <summary>
    /// Reparses StrLatLng on each access and overwrites the initial Vector2d.one, so a changed
    /// string takes effect at the next read.
    /// </summary>
    public Vector2d LatLng
    {
        get
        {
            _latLng = Conversions.StringToLatLon(StrLatLng);

            return _latLng;
        }
    }

    private string _unwrappedTileId = string.Empty;

    public string UnwrappedTileId
    {
        get
        {
            // Computed only while the cache is empty. Later changes to StrLatLng or
            // ConstDef.CurrentZoom do not update a tile id that has already been cached.
            if (string.IsNullOrEmpty(_unwrappedTileId))
                _unwrappedTileId = Conversions
                    .LatitudeLongitudeToTileId(LatLng.x, LatLng.y, (int)ConstDef.CurrentZoom)
                    .ToString();


            return _unwrappedTileId;
        }
    }
}
