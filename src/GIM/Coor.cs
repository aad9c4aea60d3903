/*
 * Converts survey coordinates used to place GIM models. BLtoXY2 projects geodetic latitude,
 * longitude and height to Gauss-Krüger plane coordinates on the CGCS2000 ellipsoid. GetRotateAngle
 * breaks a rotation matrix into three axis angles. Both methods are static and share no state.
 */
using System;
using Autodesk.AutoCAD.Geometry;

namespace GIM.Project
{
    /// <summary>坐标换算</summary>
    public static class Coor
    {
        /// <summary>
        /// 大地坐标转高斯-克吕格平面坐标（CGCS2000 椭球，3°带，中央子午线 3°×round(L/3)，东偏 500 km，不加带号）。
        /// 返回 X = 东坐标，Y = 北坐标，Z = H（米）。
        /// </summary>
        public static Point3d BLtoXY2(BLHA blha)
        {
            const double a = 6378137.0, f = 1 / 298.257222101;
            double e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double e4 = e2 * e2, e6 = e4 * e2, e8 = e6 * e2;
            double B = blha.B * Math.PI / 180;
            // Longitude offset from the nearest 3° central meridian, in radians; e.g. L = 117.2
            // gives round(39.07) = 39, a meridian of 117° and l = 0.2°.
            double l = (blha.L - Math.Round(blha.L / 3) * 3) * Math.PI / 180;
            double sinB = Math.Sin(B), cosB = Math.Cos(B), t2 = Math.Tan(B) * Math.Tan(B), n2 = ep2 * cosB * cosB;
            // N is the radius of curvature in the prime vertical at latitude B.
            double N = a / Math.Sqrt(1 - e2 * sinB * sinB);
            // 子午线弧长
            double A0 = 1 + 3 / 4.0 * e2 + 45 / 64.0 * e4 + 175 / 256.0 * e6 + 11025 / 16384.0 * e8;
            double A2 = 3 / 4.0 * e2 + 15 / 16.0 * e4 + 525 / 512.0 * e6 + 2205 / 2048.0 * e8;
            double A4 = 15 / 64.0 * e4 + 105 / 256.0 * e6 + 2205 / 4096.0 * e8;
            double A6 = 35 / 512.0 * e6 + 315 / 2048.0 * e8;
            double A8 = 315 / 16384.0 * e8;
            // X is the meridian arc length from the equator to latitude B, the series above
            // evaluated with multiple-angle sines.
            double X = a * (1 - e2) * (A0 * B - A2 / 2 * Math.Sin(2 * B) + A4 / 4 * Math.Sin(4 * B) - A6 / 6 * Math.Sin(6 * B) + A8 / 8 * Math.Sin(8 * B));
            double m = l * cosB, m2 = m * m;
            // Northing and easting add series in m = l·cosB to the arc length; on the central
            // meridian l = 0, so east is 0 and north equals X.
            double north = X + N * Math.Tan(B) * m2 * (0.5 + m2 * ((5 - t2 + 9 * n2 + 4 * n2 * n2) / 24 + m2 * (61 - 58 * t2 + t2 * t2 + 270 * n2 - 330 * n2 * t2) / 720));
            double east = N * m * (1 + m2 * ((1 - t2 + n2) / 6 + m2 * (5 - 18 * t2 + t2 * t2 + 14 * n2 - 58 * n2 * t2) / 120));
            return new Point3d(500000 + east, north, blha.H);
        }

        /// <summary>
        /// 矩阵旋转部分的角度 (x, y, z)，弧度：依次绕 X 轴转 -x、绕 Y 轴转 -y、绕 Z 轴转 -z 即得此旋转
        /// （GIMModel 照此变换块参照，再平移）。
        /// </summary>
        public static Vector3d GetRotateAngle(Matrix3d mat)
        {
            // mat = Rz(c)·Ry(b)·Rx(a)
            double b = Math.Asin(Math.Max(-1, Math.Min(1, -mat[2, 0]))), a, c;
            // The threshold separates the ordinary case from cos(b) at or near zero, where the
            // atan2 arguments from the first column and third row vanish.
            if (Math.Abs(mat[2, 0]) < 1 - 1e-12)
            {
                a = Math.Atan2(mat[2, 1], mat[2, 2]);
                c = Math.Atan2(mat[1, 0], mat[0, 0]);
            }
            else
            {
                // cos(b) = 0：只有 a 与 c 之差确定，取 a = 0
                a = 0;
                c = Math.Atan2(-mat[0, 1], mat[1, 1]);
            }
            return new Vector3d(-a, -b, -c);
        }
    }
}
