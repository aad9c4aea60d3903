// Stand-in for AutoCAD (Autodesk.AutoCAD.Geometry): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    // 4x4 行主序; 点为列向量 (p' = M·p), 平移在第 4 列
    public partial struct Matrix3d
    {
        private readonly double[] m;   // 不外露, 只读; default(Matrix3d) 为全零

        public Matrix3d(double[] data)
        {
            if (data.Length != 16) throw new ArgumentException("Matrix3d needs 16 numbers");
            m = (double[])data.Clone();
        }

        public double this[int row, int col] => m == null ? 0 : m[row * 4 + col];
        public double[] ToArray() => m == null ? new double[16] : (double[])m.Clone();

        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });

        public static Matrix3d Displacement(Vector3d v) =>
            new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });

        public static Matrix3d Scaling(double s, Point3d c) =>
            new Matrix3d(new double[] { s, 0, 0, c.X * (1 - s), 0, s, 0, c.Y * (1 - s), 0, 0, s, c.Z * (1 - s), 0, 0, 0, 1 });

        // Rodrigues, 右手定则 (从轴的正向看为逆时针)
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double[] r = {
                t * u.X * u.X + c,       t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c,       t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c,       0,
                0, 0, 0, 1 };
            Vector3d d = center.GetAsVector() - center.GetAsVector().TransformBy(new Matrix3d(r));   // c - R·c
            r[3] = d.X; r[7] = d.Y; r[11] = d.Z;
            return new Matrix3d(r);
        }

        public Vector3d Translation => new Vector3d(this[0, 3], this[1, 3], this[2, 3]);

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += a[i, k] * b[k, j];
            return new Matrix3d(r);
        }

        public Matrix3d PostMultiplyBy(Matrix3d rightSide) => this * rightSide;

        // Gauss-Jordan, 列主元
        public Matrix3d Inverse()
        {
            double[] a = ToArray(), r = Identity.ToArray();
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i * 4 + c]) > Math.Abs(a[p * 4 + c])) p = i;
                if (a[p * 4 + c] == 0) throw new InvalidOperationException("Matrix3d is singular");
                for (int j = 0; j < 4; j++)
                {
                    double t = a[c * 4 + j]; a[c * 4 + j] = a[p * 4 + j]; a[p * 4 + j] = t;
                    t = r[c * 4 + j]; r[c * 4 + j] = r[p * 4 + j]; r[p * 4 + j] = t;
                }
                double d = a[c * 4 + c];
                for (int j = 0; j < 4; j++) { a[c * 4 + j] /= d; r[c * 4 + j] /= d; }
                for (int i = 0; i < 4; i++)
                {
                    if (i == c) continue;
                    double f = a[i * 4 + c];
                    for (int j = 0; j < 4; j++) { a[i * 4 + j] -= f * a[c * 4 + j]; r[i * 4 + j] -= f * r[c * 4 + j]; }
                }
            }
            return new Matrix3d(r);
        }

        public override bool Equals(object o)
        {
            if (!(o is Matrix3d b)) return false;
            for (int i = 0; i < 16; i++) if (!this[i / 4, i % 4].Equals(b[i / 4, i % 4])) return false;
            return true;
        }

        public override int GetHashCode() => Hash.Of(ToArray());
    }
}
