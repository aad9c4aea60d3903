/*
 * Configures TowerOutlineForm with the 干字塔 texts and four labelled dimensions, and draws the
 * outline through Draw.GanZi.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 干字塔对话框(Draw.GanZi)，见 TowerOutlineForm。
    /// </summary>
    public class GanZi : TowerOutlineForm
    {
        public GanZi() : base("干字塔", "GanZi", "H1:下横担高", "H2:上横担高", "L1:下横担长", "L2:上横担长")
        {
        }

        protected override ObjectId DrawOutline(Point3d o, double[] v)
        {
            // v is indexed 0 to 3 with no length check, so it must hold at least four values.
            return Draw.GanZi(o, v[0], v[1], v[2], v[3]);
        }
    }
}
