using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DialogResult = System.Windows.Forms.DialogResult;
using TextBox = System.Windows.Forms.TextBox;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using static QUANORO.Tests.Drawing;

namespace QUANORO.Tests
{
    /// <summary>The JiuBei, MaoTou, GanZi and MG dialogs and their Draw outlines.</summary>
    public class OutlineTests
    {
        // Fills the form's boxes in order, clicks its button, and returns the model-space entities.
        private static List<Entity> Click(TowerOutlineForm form, params string[] values)
        {
            TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
            Assert.Equal(boxes.Length, values.Length);
            for (int i = 0; i < values.Length; i++) boxes[i].Text = values[i];
            typeof(TowerOutlineForm).GetMethod("btnDraw_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            return ModelSpace();
        }

        // The outline is one polyline whose vertices are xy (x,y pairs) moved to the picked point 10,20.
        private static void AssertOutline(List<Entity> ents, params double[] xy)
        {
            Polyline pl = Assert.IsType<Polyline>(Assert.Single(ents));
            Assert.Equal(xy.Length / 2, pl.NumberOfVertices);
            for (int i = 0; i < pl.NumberOfVertices; i++)
            {
                Point3d p = pl.GetPoint3dAt(i);
                Assert.True(p.DistanceTo(new Point3d(10 + xy[2 * i], 20 + xy[2 * i + 1], 0)) < 1e-9, "vertex " + i + ": " + p);
            }
        }

        [Fact]
        public void JiuBei_CupArmsRiseFromTheWaistToTheCrossArmWithGroundWirePeaksAbove()
        {
            Drawing.Fresh("10,20", "", "");
            using (JiuBei form = new JiuBei())
            {
                // waist 24, cross-arm 30 reaching 8 each side, peaks 36 at 5 from the axis
                AssertOutline(Click(form, "24", "30", "36", "8", "5"),
                    0, 0, 0, 24, -5, 30, -5, 36, -5, 30, -8, 30, 8, 30, 5, 30, 5, 36, 5, 30, 0, 24);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void MaoTou_LowerArmsAtTheNeckAndTheHeadWithItsEarsAbove()
        {
            Drawing.Fresh("10,20", "", "");
            using (MaoTou form = new MaoTou())
            {
                // lower arms 6 each side at 24, upper cross-arm 3 each side at 30, ears 35
                AssertOutline(Click(form, "24", "30", "35", "6", "3"),
                    0, 0, 0, 24, -6, 24, 6, 24, 0, 24, -3, 30, -3, 35, -3, 30, 3, 30, 3, 35, 3, 30, 0, 24);
            }
        }

        [Fact]
        public void GanZi_LongLowerArmAndShortUpperArmOnTheBody()
        {
            Drawing.Fresh("10,20", "", "");
            using (GanZi form = new GanZi())
            {
                AssertOutline(Click(form, "20", "27", "7", "3"),
                    0, 0, 0, 20, -7, 20, 7, 20, 0, 20, 0, 27, -3, 27, 3, 27);
            }
        }

        [Fact]
        public void MG_TwoColumnsAroundTheBasePointWithTheBeamBetween()
        {
            Drawing.Fresh("10,20", "", "");
            using (MG form = new MG())
            {
                AssertOutline(Click(form, "10", "14", "12"),
                    -6, 0, -6, 14, -6, 10, 6, 10, 6, 14, 6, 0);
            }
        }

        [Fact]
        public void EmptyFieldDrawsNothingAndKeepsTheDialogOpen()
        {
            Drawing.Fresh("10,20", "", "");
            using (MG form = new MG())
            {
                Assert.Empty(Click(form, "10", "", "12"));
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }
    }
}
