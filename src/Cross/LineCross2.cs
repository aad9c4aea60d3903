using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 交跨图（增强）：每条导线悬链线与被跨越物之间的最小净空分别标注
    /// </summary>
    public class LineCross2 : LineCross
    {
        public LineCross2()
        {
            this.Text = "交跨图（每条导线）";
        }

        protected override void Label(Document doc, Transaction trans, List<Polyline3d> pls, List<Line> ls)
        {
            BlockTable bt = trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
            BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
            foreach (Polyline3d pl in pls)
            {
                Point3d pt1 = Point3d.Origin;
                Point3d pt2 = Point3d.Origin;
                double dis = Common.Base.MinDistance(new List<Polyline3d>() { pl }, ls, ref pt1, ref pt2);
                //同一标注的线与文字共用一个GUID
                Guid guid = Guid.NewGuid();
                foreach (Entity ent in Common.Base.DistanceLabel_ent(doc, pt1, pt2, dis, guid))
                {
                    btr.AppendEntity(ent);
                    trans.AddNewlyCreatedDBObject(ent, true);
                    Common.ExDic.SetGUID(ent, trans, guid);
                }
            }
        }
    }
}
