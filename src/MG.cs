using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 单回路架构对话框(Draw.MG)，见 TowerOutlineForm。
    /// </summary>
    public class MG : TowerOutlineForm
    {
        public MG() : base("单回路架构", "MG", "H1:横梁高", "H2:柱顶高", "L1:柱距")
        {
        }

        protected override ObjectId DrawOutline(Point3d o, double[] v)
        {
            return Draw.MG(o, v[0], v[1], v[2]);
        }
    }
}
