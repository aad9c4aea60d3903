using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO
{
    /// <summary>
    /// 绘制交跨图：导线悬链线与被跨越物之间的最小净空
    /// </summary>
    public partial class LineCross : Form
    {
        public LineCross()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 选择导线（3D多段线）与被跨越物（直线），其他对象忽略
        /// </summary>
        private static bool SelectCross(Editor ed, Transaction trans, List<Polyline3d> pls, List<Line> ls)
        {
            ed.WriteMessage("\n选择导线悬链线：");
            PromptSelectionResult res1 = ed.GetSelection();
            if (res1.Status != PromptStatus.OK)
                return false;
            ed.WriteMessage("\n选择被跨越物：");
            PromptSelectionResult res2 = ed.GetSelection();
            if (res2.Status != PromptStatus.OK)
                return false;
            foreach (ObjectId id in res1.Value.GetObjectIds())
            {
                Polyline3d pl = trans.GetObject(id, OpenMode.ForRead) as Polyline3d;
                if (pl != null)
                    pls.Add(pl);
            }
            foreach (ObjectId id in res2.Value.GetObjectIds())
            {
                Line l = trans.GetObject(id, OpenMode.ForRead) as Line;
                if (l != null)
                    ls.Add(l);
            }
            return pls.Count > 0 && ls.Count > 0;
        }

        private void btnDraw_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                List<Polyline3d> pls = new List<Polyline3d>();
                List<Line> ls = new List<Line>();
                if (!SelectCross(doc.Editor, trans, pls, ls))
                    return;
                Label(doc, trans, pls, ls);
                trans.Commit();
            }
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 所有导线与所有被跨越物之间的最小距离，标注一次
        /// </summary>
        protected virtual void Label(Document doc, Transaction trans, List<Polyline3d> pls, List<Line> ls)
        {
            Point3d pt1 = Point3d.Origin;
            Point3d pt2 = Point3d.Origin;
            double dis = Common.Base.MinDistance(pls, ls, ref pt1, ref pt2);
            Common.Base.DistanceLabel(doc, pt1, pt2, dis, Guid.NewGuid());
        }
    }
}
