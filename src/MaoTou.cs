using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 猫头塔对话框(Draw.MaoTou)，见 TowerOutlineForm。
    /// </summary>
    public class MaoTou : TowerOutlineForm
    {
        public MaoTou() : base("猫头塔", "MaoTou", "H1:下横担高", "H2:上横担高", "H3:地线支架高", "L1:下横担长", "L2:上横担长")
        {
        }

        protected override ObjectId DrawOutline(Point3d o, double[] v)
        {
            return Draw.MaoTou(o, v[0], v[1], v[2], v[3], v[4]);
        }
    }
}
