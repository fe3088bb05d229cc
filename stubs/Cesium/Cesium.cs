// Stand-in for Cesium for Unity (CesiumForUnity): the georeference origin, globe anchors and 3D tilesets. No tiles are streamed.
using System;
using Unity.Mathematics;
using UnityEngine;

namespace CesiumForUnity
{
    /// <summary>
    /// Places the Unity world on the globe: its transform's origin is the given longitude, latitude and height,
    /// with x east, y up and z north (metres).
    /// </summary>
    public class CesiumGeoreference : MonoBehaviour
    {
        [SerializeField] double _longitude;
        [SerializeField] double _latitude;
        [SerializeField] double _height;

        public double longitude => _longitude;
        public double latitude => _latitude;
        public double height => _height;

        /// <summary>Moves the origin (the start sets it when it builds a scene).</summary>
        public void SetOriginLongitudeLatitudeHeight(double longitude, double latitude, double height)
        {
            _longitude = longitude;
            _latitude = latitude;
            _height = height;
        }

        /// <summary>An earth-centred, earth-fixed position in this georeference's Unity frame (x east, y up, z north).</summary>
        public double3 TransformEarthCenteredEarthFixedPositionToUnity(double3 ecef)
        {
            Wgs84.FromEcef(ecef.x, ecef.y, ecef.z, out double lon, out double lat, out double h);
            Wgs84.GeodeticToEnu(_longitude, _latitude, _height, lon, lat, h, out double e, out double n, out double u);
            return new double3(e, u, n);
        }
    }

    /// <summary>
    /// Ties a GameObject to a place on the globe. longitudeLatitudeHeight is read from the transform's position
    /// and setting it moves the transform, both through the georeference above it (or the scene's).
    /// </summary>
    public class CesiumGlobeAnchor : MonoBehaviour
    {
        public double3 longitudeLatitudeHeight
        {
            get
            {
                CesiumGeoreference georeference = FindGeoreference();
                Vector3 local = georeference != null ? georeference.transform.InverseTransformPoint(transform.position) : transform.position;
                Wgs84.Origin(georeference, out double lon0, out double lat0, out double h0);
                Wgs84.EnuToGeodetic(lon0, lat0, h0, local.x, local.z, local.y, out double lon, out double lat, out double h);
                return new double3(lon, lat, h);
            }
            set
            {
                CesiumGeoreference georeference = FindGeoreference();
                Wgs84.Origin(georeference, out double lon0, out double lat0, out double h0);
                Wgs84.GeodeticToEnu(lon0, lat0, h0, value.x, value.y, value.z, out double e, out double n, out double u);
                Vector3 local = new Vector3((float)e, (float)u, (float)n);
                transform.position = georeference != null ? georeference.transform.TransformPoint(local) : local;
            }
        }

        CesiumGeoreference FindGeoreference()
        {
            CesiumGeoreference georeference = GetComponentInParent<CesiumGeoreference>();
            return georeference != null ? georeference : FindObjectOfType<CesiumGeoreference>();
        }
    }

    /// <summary>A streamed 3D tileset; here it keeps its source address only.</summary>
    public class Cesium3DTileset : MonoBehaviour
    {
        public string url { get; set; } = "";
    }

    /// <summary>WGS84 geodetic, earth-centred and east-north-up conversions.</summary>
    static class Wgs84
    {
        const double A = 6378137d;
        const double F = 1d / 298.257223563d;
        const double E2 = F * (2d - F);
        const double Deg = Math.PI / 180d;

        public static void Origin(CesiumGeoreference georeference, out double lon, out double lat, out double h)
        {
            lon = georeference != null ? georeference.longitude : 0d;
            lat = georeference != null ? georeference.latitude : 0d;
            h = georeference != null ? georeference.height : 0d;
        }

        static void ToEcef(double lon, double lat, double h, out double x, out double y, out double z)
        {
            double phi = lat * Deg, lam = lon * Deg;
            double sinPhi = Math.Sin(phi);
            double n = A / Math.Sqrt(1d - E2 * sinPhi * sinPhi);
            x = (n + h) * Math.Cos(phi) * Math.Cos(lam);
            y = (n + h) * Math.Cos(phi) * Math.Sin(lam);
            z = (n * (1d - E2) + h) * sinPhi;
        }

        public static void FromEcef(double x, double y, double z, out double lon, out double lat, out double h)
        {
            double p = Math.Sqrt(x * x + y * y);
            double lam = Math.Atan2(y, x);
            double phi = Math.Atan2(z, p * (1d - E2));
            h = 0d;
            for (int i = 0; i < 8; i++)
            {
                double sinPhi = Math.Sin(phi);
                double n = A / Math.Sqrt(1d - E2 * sinPhi * sinPhi);
                double cosPhi = Math.Cos(phi);
                h = Math.Abs(cosPhi) > 1e-9 ? p / cosPhi - n : Math.Abs(z) - n * (1d - E2);
                phi = Math.Atan2(z, p * (1d - E2 * n / (n + h)));
            }
            lon = lam / Deg;
            lat = phi / Deg;
        }

        public static void GeodeticToEnu(double lon0, double lat0, double h0, double lon, double lat, double h, out double e, out double n, out double u)
        {
            ToEcef(lon0, lat0, h0, out double x0, out double y0, out double z0);
            ToEcef(lon, lat, h, out double x, out double y, out double z);
            double dx = x - x0, dy = y - y0, dz = z - z0;
            double sinLat = Math.Sin(lat0 * Deg), cosLat = Math.Cos(lat0 * Deg);
            double sinLon = Math.Sin(lon0 * Deg), cosLon = Math.Cos(lon0 * Deg);
            e = -sinLon * dx + cosLon * dy;
            n = -sinLat * cosLon * dx - sinLat * sinLon * dy + cosLat * dz;
            u = cosLat * cosLon * dx + cosLat * sinLon * dy + sinLat * dz;
        }

        public static void EnuToGeodetic(double lon0, double lat0, double h0, double e, double n, double u, out double lon, out double lat, out double h)
        {
            ToEcef(lon0, lat0, h0, out double x0, out double y0, out double z0);
            double sinLat = Math.Sin(lat0 * Deg), cosLat = Math.Cos(lat0 * Deg);
            double sinLon = Math.Sin(lon0 * Deg), cosLon = Math.Cos(lon0 * Deg);
            double dx = -sinLon * e - sinLat * cosLon * n + cosLat * cosLon * u;
            double dy = cosLon * e - sinLat * sinLon * n + cosLat * sinLon * u;
            double dz = cosLat * n + sinLat * u;
            FromEcef(x0 + dx, y0 + dy, z0 + dz, out lon, out lat, out h);
        }
    }
}
