/*
 * Drives the tension string drawing form without showing it. Each test prepares a drawing with
 * Drawing.Fresh, fills named text boxes and fires the private Draw handler by reflection. It then
 * inspects the Line entities left in model space, measuring positions along the unit direction
 * from the first given point toward the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DialogResult = System.Windows.Forms.DialogResult;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using QUANORO.InString;
using Xunit;
using static QUANORO.Tests.Drawing;

namespace QUANORO.Tests
{
    /// <summary>FmTensionString.</summary>
    public class TensionStringTests
    {
        // Fills the boxes ("key=value", keys as the INI keys), clicks Draw, returns the model-space lines.
        private static List<Line> Click(FmTensionString form, params string[] keyValues)
        {
            // Each argument is split at '=' into a box name suffix and its text; boxes not named
            // keep the text they already held, so a later call can change a single field.
            foreach (string kv in keyValues) form.Controls["txt" + kv.Split('=')[0]].Text = kv.Split('=')[1];
            // The handler is non-public, so it is reached through reflection, with a null sender.
            typeof(FmTensionString).GetMethod("btnDraw_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            // The cast throws if model space holds anything other than lines.
            return ModelSpace().Cast<Line>().ToList();
        }

        [Fact]
        public void DoubleStringWithQuadBundleRunsFromTheHangingPointTowardTheSpan()
        {
            // From (0,0,30) to (30,40,30) is 50 long in plan, which gives the unit direction (0.6,
            // 0.8, 0) used below.
            Drawing.Fresh("0,0,30", "30,40,30");
            List<Line> lines;
            using (FmTensionString form = new FmTensionString())
            {
                lines = Click(form, "上金具长=500", "绝缘子串长=6000", "联数=2", "联间距=600", "下金具长=800", "分裂数=4", "分裂间距=450");
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Point3d hang = new Point3d(0, 0, 30);
            Vector3d d = new Vector3d(0.6, 0.8, 0);
            // up fitting, 2 insulators, 2 yoke plates, down fitting, 2 diagonals of the bundle square
            Assert.Equal(8, lines.Count);
            Assert.Contains(lines, l => l.StartPoint.DistanceTo(hang) < 1e-6 && l.EndPoint.DistanceTo(hang + d * 500) < 1e-6);
            // 500 + 6000 + 800 = 7300, so the down fitting ends this far from the hanging point.
            Assert.Contains(lines, l => l.EndPoint.DistanceTo(hang + d * 7300) < 1e-6);
            // Nothing reaches past up fitting + insulator + down fitting along the direction.
            Assert.Equal(7300, lines.SelectMany(l => new[] { l.StartPoint, l.EndPoint }).Max(p => (p - hang).DotProduct(d)), 6);

            // Only the insulators are 6000 long, so they can be picked out by length alone.
            Line[] strings = lines.Where(l => Math.Abs(l.Length - 6000) < 1e-6).ToArray();
            Assert.Equal(2, strings.Length);
            foreach (Line s in strings) AssertPoint(s.StartPoint + d * 6000, s.EndPoint);
            // Side by side, level, 600 apart and centred on the axis.
            AssertPoint(hang + d * 500, strings[0].StartPoint + (strings[1].StartPoint - strings[0].StartPoint) / 2);
            Assert.Equal(600, strings[0].StartPoint.DistanceTo(strings[1].StartPoint), 6);
            Assert.Equal(30, strings[0].StartPoint.Z, 6);

            // Bundle yoke: square of side 450 across the string at its end.
            Line[] yoke = lines.Where(l => (l.StartPoint + (l.EndPoint - l.StartPoint) / 2).DistanceTo(hang + d * 7300) < 1e-6 && l.Length > 1).ToArray();
            Assert.Equal(2, yoke.Length);
            foreach (Line y in yoke)
            {
                Assert.Equal(450 * Math.Sqrt(2), y.Length, 6);
                Assert.Equal(0, (y.EndPoint - y.StartPoint).DotProduct(d), 6);
            }
        }

        [Fact]
        public void SingleStringOfOneConductorIsOnlyFittingInsulatorFitting()
        {
            Drawing.Fresh("0,0,0", "10,0,0");
            using (FmTensionString form = new FmTensionString())
            {
                // Along +X the ends are 1 for the up fitting, then 1 + 5 = 6, then 6 + 2 = 8.
                List<Line> lines = Click(form, "上金具长=1", "绝缘子串长=5", "联数=1", "联间距=0.5", "下金具长=2", "分裂数=1", "分裂间距=0.4");
                Assert.Equal(3, lines.Count);
                AssertPoint(new Point3d(1, 0, 0), lines[0].EndPoint);
                AssertPoint(new Point3d(6, 0, 0), lines[1].EndPoint);
                AssertPoint(new Point3d(8, 0, 0), lines[2].EndPoint);
            }
        }

        [Fact]
        public void EmptyFieldOrCancelledPointDrawsNothing()
        {
            Drawing.Fresh("0,0,0", "10,0,0");
            using (FmTensionString form = new FmTensionString())
            {
                // An empty insulator length draws nothing and leaves the form open, with
                // DialogResult None.
                Assert.Empty(Click(form, "上金具长=1", "绝缘子串长=", "联数=1", "联间距=0.5", "下金具长=2", "分裂数=2", "分裂间距=0.4"));
                Assert.Equal(DialogResult.None, form.DialogResult);
                // Input ends at the point toward the span.
                Drawing.Type("0,0,0");
                // Only the emptied box is refilled here; the other boxes keep their values from
                // the first call.
                Assert.Empty(Click(form, "绝缘子串长=5"));
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }
    }
}
