// Stand-in for AutoCAD (Autodesk.AutoCAD.Geometry): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Tolerance
    {
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
        public double EqualVector { get; }
        public double EqualPoint { get; }
        public static Tolerance Global => new Tolerance(1e-12, 1e-10);
    }

    public partial struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public Vector2d GetVectorTo(Point2d p) => new Vector2d(p.X - X, p.Y - Y);
        public double DistanceTo(Point2d p) => GetVectorTo(p).Length;
        public static Vector2d operator -(Point2d a, Point2d b) => b.GetVectorTo(a);
        public static bool operator ==(Point2d a, Point2d b) => a.DistanceTo(b) <= Tolerance.Global.EqualPoint;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);
        public override bool Equals(object o) => o is Point2d p && X.Equals(p.X) && Y.Equals(p.Y);
        public override int GetHashCode() => Hash.Of(X, Y);
    }

    public partial struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double Length => Math.Sqrt(X * X + Y * Y);
        public double Angle { get { double a = Math.Atan2(Y, X); return a < 0 ? a + 2 * Math.PI : a; } }
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static bool operator ==(Vector2d a, Vector2d b) => (a - b).Length <= Tolerance.Global.EqualVector;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);
        public override bool Equals(object o) => o is Vector2d v && X.Equals(v.X) && Y.Equals(v.Y);
        public override int GetHashCode() => Hash.Of(X, Y);
    }

    public partial struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : i == 2 ? Z : throw new IndexOutOfRangeException();
        public static Point3d Origin => new Point3d(0, 0, 0);
        public Point3d Add(Vector3d v) => new Point3d(X + v.X, Y + v.Y, Z + v.Z);
        public Point3d Subtract(Vector3d v) => new Point3d(X - v.X, Y - v.Y, Z - v.Z);
        public Vector3d GetVectorTo(Point3d p) => new Vector3d(p.X - X, p.Y - Y, p.Z - Z);
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public double DistanceTo(Point3d p) => GetVectorTo(p).Length;
        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point3d p, Tolerance t) => DistanceTo(p) <= t.EqualPoint;
        public Point3d TransformBy(Matrix3d m)
        {
            double w = m[3, 0] * X + m[3, 1] * Y + m[3, 2] * Z + m[3, 3];
            return new Point3d((m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z + m[0, 3]) / w,
                (m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z + m[1, 3]) / w,
                (m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z + m[2, 3]) / w);
        }
        public static Point3d operator +(Point3d p, Vector3d v) => p.Add(v);
        public static Point3d operator -(Point3d p, Vector3d v) => p.Subtract(v);
        public static Vector3d operator -(Point3d a, Point3d b) => b.GetVectorTo(a);
        public static bool operator ==(Point3d a, Point3d b) => a.IsEqualTo(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.IsEqualTo(b);
        public override bool Equals(object o) => o is Point3d p && X.Equals(p.X) && Y.Equals(p.Y) && Z.Equals(p.Z);
        public override int GetHashCode() => Hash.Of(X, Y, Z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    public partial struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : i == 2 ? Z : throw new IndexOutOfRangeException();
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool IsZeroLength() => Length <= Tolerance.Global.EqualVector;
        public Vector3d GetNormal() => IsZeroLength() ? this : this / Length;
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public Vector3d TransformBy(Matrix3d m) => new Vector3d(m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z,
            m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z, m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Vector3d a, double s) => new Vector3d(a.X * s, a.Y * s, a.Z * s);
        public static Vector3d operator /(Vector3d a, double s) => new Vector3d(a.X / s, a.Y / s, a.Z / s);
    }

    public sealed partial class Point3dCollection : IEnumerable
    {
        private readonly List<Point3d> items = new List<Point3d>();
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) { items.AddRange(points); }
        public int Count => items.Count;
        public Point3d this[int i] { get => items[i]; set => items[i] = value; }
        public int Add(Point3d p) { items.Add(p); return items.Count - 1; }
        public void Insert(int i, Point3d p) => items.Insert(i, p);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    internal static partial class Hash
    {
        // +0.0 让 -0 与 0 同值
        internal static int Of(params double[] v)
        {
            int h = 17;
            foreach (double d in v) h = h * 31 + (d + 0.0).GetHashCode();
            return h;
        }
    }
}
