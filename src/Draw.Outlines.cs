using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 单回路塔型轮廓，与 Draw.SZ 相同：画在 o 处(XY 平面，Y 向上，高度自 o 量起，长度自塔身中线量起)，
    /// 画成一条多段线(横担往返)，加入模型空间并返回其 ObjectId。
    /// </summary>
    public static partial class Draw
    {
        /// <summary>
        /// 酒杯塔：塔身到瓶口 H1，两曲臂由瓶口斜上到横担(高 H2)上距中线 L2 处，横担两端 ±L1 挂边相，
        /// 地线支架自曲臂顶竖直到 H3。
        /// </summary>
        public static ObjectId JiuBei(Point3d o, double H1, double H2, double H3, double L1, double L2)
        {
            return Outline(o, 0, 0, 0, H1, -L2, H2, -L2, H3, -L2, H2, -L1, H2, L1, H2, L2, H2, L2, H3, L2, H2, 0, H1);
        }

        /// <summary>
        /// 猫头塔：塔身到瓶口 H1，下横担在瓶口左右伸出 L1；头部两侧由瓶口斜上到上横担(高 H2)两端 ±L2，
        /// 地线支架(猫耳)自上横担两端竖直到 H3。
        /// </summary>
        public static ObjectId MaoTou(Point3d o, double H1, double H2, double H3, double L1, double L2)
        {
            return Outline(o, 0, 0, 0, H1, -L1, H1, L1, H1, 0, H1, -L2, H2, -L2, H3, -L2, H2, L2, H2, L2, H3, L2, H2, 0, H1);
        }

        /// <summary>
        /// 干字塔：塔身到上横担 H2；下横担在 H1 左右伸出 L1，上横担在 H2 左右伸出 L2。
        /// </summary>
        public static ObjectId GanZi(Point3d o, double H1, double H2, double L1, double L2)
        {
            return Outline(o, 0, 0, 0, H1, -L1, H1, L1, H1, 0, H1, 0, H2, -L2, H2, L2, H2);
        }

        /// <summary>
        /// 单回路架构(门型)：两柱相距 L1、以 o 为中点，柱顶(地线柱)高 H2，横梁在 H1。
        /// </summary>
        public static ObjectId MG(Point3d o, double H1, double H2, double L1)
        {
            return Outline(o, -L1 / 2, 0, -L1 / 2, H2, -L1 / 2, H1, L1 / 2, H1, L1 / 2, H2, L1 / 2, 0);
        }

        // xy 为相对 o 的 x,y 交替排列的顶点
        private static ObjectId Outline(Point3d o, params double[] xy)
        {
            Polyline pl = new Polyline();
            pl.Elevation = o.Z;
            for (int i = 0; i < xy.Length; i += 2)
            {
                pl.AddVertexAt(i / 2, new Point2d(o.X + xy[i], o.Y + xy[i + 1]), 0, 0, 0);
            }
            return AppendEntity(pl);
        }
    }
}
