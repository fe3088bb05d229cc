// Stand-in for Unity.Mathematics: the double3 vector.
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct double3 : IEquatable<double3>, IFormattable
    {
        public double x;
        public double y;
        public double z;

        public static readonly double3 zero;

        public double3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double3(double v) : this(v, v, v) { }

        /// <summary>
        /// This stub defines only binary minus, unary minus and scaling by a double. The
        /// Unity.Mathematics double3 also has addition, component-wise multiply and divide, and
        /// comparison operators.
        /// </summary>
        public static double3 operator -(double3 a, double3 b) => new double3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static double3 operator -(double3 a) => new double3(-a.x, -a.y, -a.z);
        public static double3 operator *(double3 a, double s) => new double3(a.x * s, a.y * s, a.z * s);
        public static double3 operator *(double s, double3 a) => a * s;

        public bool Equals(double3 other) => x == other.x && y == other.y && z == other.z;
        public override bool Equals(object o) => o is double3 other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString() => string.Format("double3({0}, {1}, {2})", x, y, z);
        public string ToString(string format, IFormatProvider formatProvider) =>
            string.Format("double3({0}, {1}, {2})", x.ToString(format, formatProvider), y.ToString(format, formatProvider), z.ToString(format, formatProvider));
    }
}
