// Stand-in for the Mapbox Unity SDK: web-mercator conversions (Mapbox.Unity.Utilities) and tile ids (Mapbox.Map).
using System;
using System.Globalization;
using Mapbox.Map;
using Mapbox.Utils;
using UnityEngine;

namespace Mapbox.Unity.Utilities
{
    /// <summary>Latitude/longitude to spherical web-mercator metres, tiles and world positions.</summary>
    public static class Conversions
    {
        const double EarthRadius = 6378137d;
        // Half the equator in web-mercator metres.
        const double OriginShift = 2d * Math.PI * EarthRadius / 2d;

        /// <summary>Reads "lat, lon" (invariant digits).</summary>
        public static Vector2d StringToLatLon(string s)
        {
            string[] parts = (s ?? string.Empty).Split(',');
            if (parts.Length != 2)
            {
                throw new ArgumentException("Wrong number of arguments, expected \"lat, lon\": " + s);
            }
            double lat = double.Parse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            double lon = double.Parse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            return new Vector2d(lat, lon);
        }

        /// <summary>Web-mercator metres (x east, y north) of a (lat, lon) vector.</summary>
        public static Vector2d LatLonToMeters(Vector2d latLon)
        {
            return LatLonToMeters(latLon.x, latLon.y);
        }

        public static Vector2d LatLonToMeters(double lat, double lon)
        {
            double posX = lon * OriginShift / 180d;
            double posY = Math.Log(Math.Tan((90d + lat) * Math.PI / 360d)) / (Math.PI / 180d);
            posY = posY * OriginShift / 180d;
            return new Vector2d(posX, posY);
        }

        /// <summary>(lat, lon) of web-mercator metres.</summary>
        public static Vector2d MetersToLatLon(Vector2d meters)
        {
            double lon = meters.x / OriginShift * 180d;
            double lat = meters.y / OriginShift * 180d;
            lat = 180d / Math.PI * (2d * Math.Atan(Math.Exp(lat * Math.PI / 180d)) - Math.PI / 2d);
            return new Vector2d(lat, lon);
        }

        /// <summary>Width of one tile in web-mercator metres at a zoom level.</summary>
        public static double TileSizeMeters(int zoom)
        {
            return 2d * OriginShift / Math.Pow(2d, zoom);
        }

        /// <summary>The slippy-map tile that holds a point at a zoom level.</summary>
        public static UnwrappedTileId LatitudeLongitudeToTileId(double latitude, double longitude, int zoom)
        {
            int count = 1 << zoom;
            double latRad = latitude * Math.PI / 180d;
            int x = (int)Math.Floor((longitude + 180d) / 360d * count);
            int y = (int)Math.Floor((1d - Math.Log(Math.Tan(latRad) + 1d / Math.Cos(latRad)) / Math.PI) / 2d * count);
            x = Math.Max(0, Math.Min(count - 1, x));
            y = Math.Max(0, Math.Min(count - 1, y));
            return new UnwrappedTileId(zoom, x, y);
        }
    }

    public static class VectorExtensions
    {
        /// <summary>(lat, lon) of a world position (x east, y north) relative to a mercator centre at a world scale.</summary>
        public static Vector2d GetGeoPosition(Vector2 position, Vector2d refPoint, float scale = 1f)
        {
            Vector2d meters = refPoint + new Vector2d(position.x / scale, position.y / scale);
            return Conversions.MetersToLatLon(meters);
        }
    }
}

namespace Mapbox.Map
{
    /// <summary>A tile id (zoom, x, y) that may lie outside the wrapped world.</summary>
    public struct UnwrappedTileId : IEquatable<UnwrappedTileId>
    {
        public readonly int Z;
        public readonly int X;
        public readonly int Y;

        public UnwrappedTileId(int z, int x, int y)
        {
            Z = z;
            X = x;
            Y = y;
        }

        public bool Equals(UnwrappedTileId other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => obj is UnwrappedTileId t && Equals(t);
        public override int GetHashCode() => (X << 6) ^ (Y << 16) ^ Z;

        /// <summary>"z/x/y".</summary>
        public override string ToString()
        {
            return Z + "/" + X + "/" + Y;
        }
    }
}
