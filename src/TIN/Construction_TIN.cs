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
            // 以外包矩形中心为原点计算,减少大坐标的舍入误差;n..n+2 为超级三角形,取得足够大,
            // 以免凸包边上近于共线的点缺三角形
            double minX = pts.Min(p => p.X), maxX = pts.Max(p => p.X), minY = pts.Min(p => p.Y), maxY = pts.Max(p => p.Y);
            double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2, d = Math.Max(maxX - minX, maxY - minY);
            double[] x = new double[n + 3], y = new double[n + 3];
            for (int i = 0; i < n; i++) { x[i] = pts[i].X - cx; y[i] = pts[i].Y - cy; }
            x[n] = -10000 * d; y[n] = -10000 * d;
            x[n + 1] = 10000 * d; y[n + 1] = -10000 * d;
            x[n + 2] = 0; y[n + 2] = 10000 * d;
            List<int[]> tris = new List<int[]> { new int[] { n, n + 1, n + 2 } };
            for (int i = 0; i < n; i++)
            {
                // 外接圆含该点的三角形构成空腔;空腔边界(只属于一个坏三角形的边)与该点连成新三角形
                List<int[]> bad = tris.Where(t => InCircle(x, y, t, i)).ToList();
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
        /// 点 p 是否在逆时针三角形 t 的外接圆内(严格)
        /// </summary>
        private static bool InCircle(double[] x, double[] y, int[] t, int p)
        {
            double ax = x[t[0]] - x[p], ay = y[t[0]] - y[p];
            double bx = x[t[1]] - x[p], by = y[t[1]] - y[p];
            double cx = x[t[2]] - x[p], cy = y[t[2]] - y[p];
            return (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay) > 0;
        }
    }
}
