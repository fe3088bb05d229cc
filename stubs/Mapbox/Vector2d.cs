// Stand-in for the Mapbox Unity SDK: Mapbox.Utils double-precision vector and bounds.
using System;
using System.Globalization;

namespace Mapbox.Utils
{
    /// <summary>Two doubles; for geo positions x is latitude and y is longitude.</summary>
    [Serializable]
    public struct Vector2d : IEquatable<Vector2d>
    {
        public double x;
        public double y;

        public Vector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2d zero => new Vector2d(0d, 0d);
        public static Vector2d one => new Vector2d(1d, 1d);

        public double sqrMagnitude => x * x + y * y;
        public double magnitude => Math.Sqrt(sqrMagnitude);

        public static double Distance(Vector2d a, Vector2d b)
        {
            return (a - b).magnitude;
        }

        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.x + b.x, a.y + b.y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.x - b.x, a.y - b.y);
        public static Vector2d operator *(Vector2d a, double d) => new Vector2d(a.x * d, a.y * d);
        public static Vector2d operator /(Vector2d a, double d) => new Vector2d(a.x / d, a.y / d);
        public static bool operator ==(Vector2d a, Vector2d b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);

        public bool Equals(Vector2d other) => this == other;
        public override bool Equals(object obj) => obj is Vector2d v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);

        /// <summary>"x, y" with invariant digits, the form Conversions.StringToLatLon reads back.</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", x, y);
        }
    }

    /// <summary>A latitude/longitude box given by its south-west and north-east corners.</summary>
    [Serializable]
    public struct Vector2dBounds
    {
    }
}
