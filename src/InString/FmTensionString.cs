using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO.InString
{
    /// <summary>
    /// Dialog that draws a tension string (耐张串) as 3D lines in model space, from the tower's
    /// hanging point toward a picked point in the span; inputs persist in the INI file like FmJumper's.
    /// </summary>
    public class FmTensionString : IniForm
    {
        private readonly TextBox txtUpL, txtDownL, txtSplitNum, txtSplitSpace, txtInsulatorL, txtArmNum, txtArmSpace;

        public FmTensionString() : base("耐张串")
        {
            txtUpL = AddBox("上金具长", "上金具长", null);
            txtInsulatorL = AddBox("绝缘子串长", "绝缘子串长", null);
            txtArmNum = AddBox("联数", "联数", null);
            txtArmSpace = AddBox("联间距", "联间距", null);
            txtDownL = AddBox("下金具长", "下金具长", null);
            txtSplitNum = AddBox("分裂数", "分裂数", null);
            txtSplitSpace = AddBox("分裂间距", "分裂间距", null);
            Button btnDraw = new Button { Name = "btnDraw", Text = "绘制", Location = new Point(70, 205), Size = new Size(75, 23) };
            btnDraw.Click += btnDraw_Click;
            Controls.Add(btnDraw);
            ClientSize = new Size(225, 240);
            Text = "耐张串";
        }

        private void btnDraw_Click(object sender, EventArgs e)
        {
            Document acDoc = AcAp.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            double upL, downL, splitSpace, insulatorL, armSpace;
            int splitNum, armNum;
            // An empty or non-numeric box draws nothing and asks for no point.
            if (!double.TryParse(txtUpL.Text, out upL) || !double.TryParse(txtDownL.Text, out downL)
                || !int.TryParse(txtSplitNum.Text, out splitNum) || !double.TryParse(txtSplitSpace.Text, out splitSpace)
                || !double.TryParse(txtInsulatorL.Text, out insulatorL) || !int.TryParse(txtArmNum.Text, out armNum)
                || !double.TryParse(txtArmSpace.Text, out armSpace))
            {
                ed.WriteMessage("\n参数不是数值\n");
                return;
            }
            TensionString ts = new TensionString { UpFittingL = upL, DownFittingL = downL, SplitNum = splitNum, SplitSpace = splitSpace, InsulatorL = insulatorL, ArmNum = armNum, ArmSpace = armSpace };

            using (acDoc.LockDocument())
            {
                PromptPointResult r1 = ed.GetPoint(new PromptPointOptions("\n选择杆塔挂点："));
                if (r1.Status != PromptStatus.OK) return;
                PromptPointOptions ppo2 = new PromptPointOptions("\n指定档内方向点：");
                ppo2.UseBasePoint = true;
                ppo2.BasePoint = r1.Value;
                PromptPointResult r2 = ed.GetPoint(ppo2);
                if (r2.Status != PromptStatus.OK) return;

                Database acCurDb = acDoc.Database;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl = trans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord acBlkTblRec = trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    foreach (Entity entity in Lines(ts, r1.Value, r2.Value))
                    {
                        acBlkTblRec.AppendEntity(entity);
                        trans.AddNewlyCreatedDBObject(entity, true);
                    }
                    trans.Commit();
                }
            }
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The string from hang toward the span point: up fitting, the parallel insulator strings side by
        /// side (horizontal, centred on the axis, joined by a yoke plate at each end), the down fitting,
        /// then the sub-conductor yoke across the string at its end.
        /// </summary>
        private static List<Entity> Lines(TensionString ts, Point3d hang, Point3d toward)
        {
            List<Entity> entities = new List<Entity>();
            Vector3d d = (toward - hang).GetNormal();
            Vector3d side = Vector3d.ZAxis.CrossProduct(d).GetNormal();
            Vector3d up = d.CrossProduct(side);

            Point3d a = hang + d * ts.UpFittingL;
            Point3d b = a + d * ts.InsulatorL;
            Point3d c = b + d * ts.DownFittingL;
            entities.Add(new Line(hang, a));
            Vector3d first = side * (-(ts.ArmNum - 1) * ts.ArmSpace / 2);
            for (int i = 0; i < ts.ArmNum; i++)
            {
                Vector3d off = first + side * (i * ts.ArmSpace);
                entities.Add(new Line(a + off, b + off));
            }
            if (ts.ArmNum > 1)
            {
                entities.Add(new Line(a + first, a - first));
                entities.Add(new Line(b + first, b - first));
            }
            entities.Add(new Line(b, c));

            // Sub-conductor yoke, as FmJumper draws it: a regular polygon of side SplitSpace with a level
            // bottom (2: one upright line); 3 joins the sides, an even number joins opposite corners.
            int n = ts.SplitNum;
            if (n >= 2)
            {
                double r = ts.SplitSpace / 2 / Math.Sin(Math.PI / n);
                double a0 = n == 2 ? Math.PI / 2 : Math.PI / n - Math.PI / 2;
                Point3d[] v = new Point3d[n];
                for (int i = 0; i < n; i++)
                {
                    double t = a0 + 2 * Math.PI * i / n;
                    v[i] = c + side * (r * Math.Cos(t)) + up * (r * Math.Sin(t));
                }
                for (int i = 0; i < (n % 2 == 0 ? n / 2 : n); i++)
                {
                    entities.Add(new Line(v[i], v[(i + n / 2) % n]));
                }
            }
            return entities;
        }
    }
}
