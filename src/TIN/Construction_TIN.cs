using System;
using System.Collections.Generic;
using System.Linq;
using GIM.Project;

namespace QUANORO
{
    /// <summary>
    /// 构建不规则三角网 (TIN):按平面坐标 (X, Y) 的 Delaunay 三角剖分 (Bowyer–Watson 逐点插入)。
    /// </summary>
    public class Construction_TIN
    {
        private PointList points;

        public Construction_TIN(PointList points)
        {
            this.points = points;
        }

        /// <summary>
        /// 返回 Delaunay 三角形(顶点为原来的三维点,逆时针);平面位置重复的点只用第一个
        /// (后来的点落在已有顶点上,不在任何外接圆内)。不足三点或全在一条直线上时返回 null。
        /// </summary>
        public TriangleList Triangle_const()
        {
            List<Point> pts = points.pointList;
            int n = pts.Count;
            if (n < 3) return null;
            // 以外包矩形中心为原点计算,减少大坐标的舍入误差。n 为无穷远点:三角形 (a, b, n) 位于凸包边 a→b 的外侧,
            // 其“外接圆”是该边外侧的开半平面加上开线段 ab (见 InCircle),凸包边上近于共线的点因此也不缺三角形
            double minX = pts.Min(p => p.X), maxX = pts.Max(p => p.X), minY = pts.Min(p => p.Y), maxY = pts.Max(p => p.Y);
            double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            double[] x = new double[n], y = new double[n];
            for (int i = 0; i < n; i++) { x[i] = pts[i].X - cx; y[i] = pts[i].Y - cy; }
            // 初始三角形:第一个点、与它平面位置不同的第一个点、与这两点不共线的第一个点
            int i1 = Enumerable.Range(1, n - 1).FirstOrDefault(k => x[k] != x[0] || y[k] != y[0]);
            int i2 = i1 == 0 ? 0 : Enumerable.Range(i1 + 1, n - i1 - 1).FirstOrDefault(k => Orient(x, y, 0, i1, k) != 0);
            if (i2 == 0) return null;
            if (Orient(x, y, 0, i1, i2) < 0) { int k = i1; i1 = i2; i2 = k; }
            List<int[]> tris = new List<int[]> { new int[] { 0, i1, i2 }, new int[] { i1, 0, n }, new int[] { i2, i1, n }, new int[] { 0, i2, n } };
            for (int i = 1; i < n; i++)
            {
                if (i == i1 || i == i2) continue;
                // 外接圆含该点的三角形构成空腔;空腔边界(只属于一个坏三角形的边)与该点连成新三角形
                List<int[]> bad = tris.Where(t => InCircle(x, y, t, i, n)).ToList();
                List<int[]> edges = new List<int[]>();
                foreach (int[] t in bad)
                    for (int k = 0; k < 3; k++)
                        edges.Add(new int[] { t[k], t[(k + 1) % 3] });
                tris.RemoveAll(t => bad.Contains(t));
                foreach (int[] e in edges)
                    if (!edges.Any(f => f[0] == e[1] && f[1] == e[0]))
                        tris.Add(new int[] { e[0], e[1], i });
            }
            TriangleList res = new TriangleList();
            foreach (int[] t in tris)
                if (t.All(k => k < n))
                    res.Add(new Triangle { A = pts[t[0]], B = pts[t[1]], C = pts[t[2]] });
            return res.Count == 0 ? null : res;
        }

        /// <summary>
        /// 点 p 是否在逆时针三角形 t 的外接圆内(严格)。含无穷远点 g 的三角形 (a, b, g):p 在边 a→b 的左侧(凸包外),
        /// 或在开线段 ab 上
        /// </summary>
        private static bool InCircle(double[] x, double[] y, int[] t, int p, int g)
        {
            int k = Array.IndexOf(t, g);
            if (k >= 0)
            {
                int a = t[(k + 1) % 3], b = t[(k + 2) % 3];
                double o = Orient(x, y, a, b, p);
                return o > 0 || o == 0 && (x[p] - x[a]) * (x[b] - x[a]) + (y[p] - y[a]) * (y[b] - y[a]) > 0
                    && (x[p] - x[b]) * (x[a] - x[b]) + (y[p] - y[b]) * (y[a] - y[b]) > 0;
            }
            double ax = x[t[0]] - x[p], ay = y[t[0]] - y[p];
            double bx = x[t[1]] - x[p], by = y[t[1]] - y[p];
            double cx = x[t[2]] - x[p], cy = y[t[2]] - y[p];
            return (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay) > 0;
        }

        /// <summary>
        /// 大于 0:c 在 a→b 的左侧;等于 0:三点共线
        /// </summary>
        private static double Orient(double[] x, double[] y, int a, int b, int c)
        {
            return (x[b] - x[a]) * (y[c] - y[a]) - (y[b] - y[a]) * (x[c] - x[a]);
        }
    }
}
