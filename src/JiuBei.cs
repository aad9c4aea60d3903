using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Drawing;
using System.Windows.Forms;
using ACAD = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO
{
    /// <summary>
    /// 酒杯塔对话框(Draw.JiuBei)。
    /// </summary>
    public class JiuBei : TowerOutlineForm
    {
        public JiuBei() : base("酒杯塔", "JiuBei", "H1:瓶口高", "H2:横担高", "H3:地线支架高", "L1:横担长", "L2:地线支架距中线")
        {
        }

        protected override ObjectId DrawOutline(Point3d o, double[] v)
        {
            return Draw.JiuBei(o, v[0], v[1], v[2], v[3], v[4]);
        }
    }

    /// <summary>
    /// 塔型轮廓对话框(JiuBei、MaoTou、GanZi、MG)的公共部分，做法同 SZ：每个尺寸一个文本框(见 IniForm)，
    /// “确定”在原点画出轮廓，交给 MoveRotateScaleJig 放置，然后关闭。
    /// </summary>
    public abstract class TowerOutlineForm : IniForm
    {
        /// <param name="fields">"键:说明"，键即 INI 键名</param>
        protected TowerOutlineForm(string title, string section, params string[] fields) : base(section)
        {
            foreach (string field in fields)
            {
                string[] f = field.Split(':');
                AddBox(f[0], f[1] + " " + f[0], "m");
            }
            Button btnDraw = new Button { Text = "确定", Location = new Point(70, 20 + 27 * fields.Length), Size = new Size(75, 23) };
            btnDraw.Click += btnDraw_Click;
            Controls.Add(btnDraw);
            ClientSize = new Size(225, 55 + 27 * fields.Length);
            Text = title;
        }

        /// <summary>在 o 处画出轮廓，v 为各文本框的值(与构造时的顺序相同)。</summary>
        protected abstract ObjectId DrawOutline(Point3d o, double[] v);

        private void btnDraw_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = ACAD.DocumentManager.MdiActiveDocument;
            double[] v = new double[Boxes.Count];
            for (int i = 0; i < Boxes.Count; i++)
            {
                // 空的或非数值的框：什么都不画，对话框不关
                if (!double.TryParse(Boxes[i].Text, out v[i]))
                {
                    doc.Editor.WriteMessage("\n" + Boxes[i].Tag + " 不是数值\n");
                    return;
                }
            }
            using (doc.LockDocument())
            {
                ObjectId id = DrawOutline(Point3d.Origin, v);
                // 放置被取消时轮廓仍留在原点
                doc.Editor.WriteMessage(MoveRotateScaleJig.Jig(Point3d.Origin, id) ? "\nSuccess\n" : "\nFailure\n");
            }
            DialogResult = DialogResult.OK;
        }
    }
}
