/*
 * Collects conductor, span, two insulator-string and weather inputs through property grids. On the
 * draw button it picks two attachment points, writes their horizontal distance and height
 * difference into the span object, and hands all five inputs to SlackSpanCalc. The resulting
 * control condition, high-temperature tension and mid-span sag are shown on the form and on the
 * command line, and a catenary is drawn between the points when the sag is usable.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO
{
    /// <summary>
    /// 孤立档(GLD)：输入导线、档距、两端绝缘子串(小号侧为串1)和气象条件；取两挂点后由 SlackSpanCalc
    /// 求控制条件及高温时的张力与档中弧垂，在两挂点间画三维悬链线。
    /// </summary>
    public partial class FmSlackSpan : Form
    {
        public FmSlackSpan()
        {
            InitializeComponent();
            // Each grid edits the object it holds directly, so btnDraw reads the user's edits by
            // casting SelectedObject back to these types.
            pgWire.SelectedObject = new Wire();
            pgSpan.SelectedObject = new SlackSpan();
            pgString1.SelectedObject = new InsulatorString();
            pgString2.SelectedObject = new InsulatorString();
            // 各工况 { 覆冰厚度, 风速, 气温 } 先给三项，供属性表填写
            pgWeather.SelectedObject = new Weather
            {
                LowTem = new double[3], YearAvg = new double[3], Wind = new double[3], Ice = new double[3], HighTem = new double[3],
                Install = new double[3], Air = new double[3], OutsideOver = new double[3], InsideOver = new double[3]
            };
        }

        private void btnDraw_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            // The document stays locked across picking, calculation and drawing; cancelling either
            // pick returns before anything is changed.
            using (doc.LockDocument())
            {
                PromptPointResult small = ed.GetPoint(new PromptPointOptions("\n选择小号侧挂点"));
                if (small.Status != PromptStatus.OK) return;
                PromptPointResult large = ed.GetPoint(new PromptPointOptions("\n选择大号侧挂点"));
                if (large.Status != PromptStatus.OK) return;
                // 档距取两挂点的水平距离，高差取大号侧减小号侧
                Vector3d chord = large.Value - small.Value;
                SlackSpan span = (SlackSpan)pgSpan.SelectedObject;
                // Example: a chord of (30, 40, 5) gives Span 50 and Height 5; if the larger-side
                // point is lower than the smaller-side one, Height is negative.
                span.Span = new Vector2d(chord.X, chord.Y).Length;
                span.Height = chord.Z;
                // Refresh makes the grid show the Span and Height values just written from code.
                pgSpan.Refresh();
                Weather weather = (Weather)pgWeather.SelectedObject;
                SlackSpanCalc calc = new SlackSpanCalc((Wire)pgWire.SelectedObject, span,
                    (InsulatorString)pgString1.SelectedObject, (InsulatorString)pgString2.SelectedObject, weather);
                string[] ctrl = calc.CtrlConditon();
                // 高温时的张力由控制条件的状态方程解出；档中弯矩(MKX 距小号侧 Span/2 处)除以该水平张力即档中弧垂
                double tension = calc.Tension(new double[] { calc.MKX(weather.HighTem, 0)[1], weather.HighTem[2] }, ctrl);
                double sag = calc.MKX(weather.HighTem, span.Span / 2)[0] / tension;
                lblResult.Text = string.Format("控制条件：{0}  高温张力：{1:F0} N  档中弧垂：{2:F3} m", ctrl[0], tension, sag);
                ed.WriteMessage("\n" + lblResult.Text);
                // 输入不全时弧垂不是正数，不画
                if (!(sag > 0) || double.IsInfinity(sag)) return;
                Draw.CatenarySag(small.Value, large.Value, sag);
            }
        }
    }
}
