using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using QUANORO.ChangePhase.Forms;
using QUANORO.Forms;
using Xunit;
using static QUANORO.Tests.Drawing;

namespace QUANORO.Tests
{
    /// <summary>
    /// InsertTa's tower dialogs (FmJL … FmSJGR), and the phase lines ConnectWire, DrawOff and
    /// PlaneGraph draw from the towers they insert.
    /// </summary>
    public class InsertTaTests
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Clicks the picture of `kind` on the InsertTa form. While its dialog is up, fills the
        /// tower number, the tower type and rows given as phase+loop ("A1"), then presses OK; the
        /// insertion point is the next typed line.
        /// </summary>
        static void Place(FmInsertTa fm, string kind, string no, string type, params string[] rows)
        {
            Exception error = null;
            EventHandler fill = null;
            fill = (s, e) =>
            {
                FmTowerBlock dlg = System.Windows.Forms.Application.OpenForms.OfType<FmTowerBlock>().FirstOrDefault();
                if (dlg == null) return;
                System.Windows.Forms.Application.Idle -= fill;
                try
                {
                    dlg.Controls["txtNo"].Text = no;
                    dlg.Controls["txtType"].Text = type;
                    DataGridView grid = (DataGridView)dlg.Controls["dgvSlots"];
                    for (int i = 0; i < rows.Length; i++)
                    {
                        grid.Rows[i].Cells[1].Value = rows[i].Substring(0, 1);
                        grid.Rows[i].Cells[2].Value = rows[i].Substring(1);
                    }
                    typeof(FmTowerBlock).GetMethod("btnOK_Click", Hidden).Invoke(dlg, new object[] { null, EventArgs.Empty });
                }
                catch (Exception ex) { error = ex; }
                if (dlg.DialogResult == DialogResult.None) dlg.Close();
            };
            System.Windows.Forms.Application.Idle += fill;
            typeof(FmInsertTa).GetMethods(Hidden).Single(m => m.Name.StartsWith("pic" + kind + "_"))
                .Invoke(fm, new object[] { null, EventArgs.Empty });
            if (error != null) throw error;
        }

        /// <summary>Opens FmInsertTa as the InsertTa command does and places the towers.</summary>
        static void InsertTa(params Action<FmInsertTa>[] towers)
        {
            FmInsertTa fm = new FmInsertTa();
            fm.Show();
            foreach (Action<FmInsertTa> t in towers) t(fm);
            fm.Close();
        }

        static List<T> All<T>() where T : Entity => ModelSpace().OfType<T>().ToList();

        /// <summary>The towers as a typed selection (handles in drawing order).</summary>
        static string Towers() => string.Join(" ", All<BlockReference>().Select(b => b.Handle.ToString()));

        static string Attr(BlockReference br, string tag)
        {
            using (Transaction tr = br.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in br.AttributeCollection)
                {
                    AttributeReference ar = (AttributeReference)tr.GetObject(id, OpenMode.ForRead);
                    if (ar.Tag == tag) return ar.TextString;
                }
            }
            return null;
        }

        static bool Joins(Curve c, Point3d p, Point3d q) =>
            (c.StartPoint.IsEqualTo(p) && c.EndPoint.IsEqualTo(q)) || (c.StartPoint.IsEqualTo(q) && c.EndPoint.IsEqualTo(p));

        [Fact]
        public void DialogsPlaceTowersThatGetTowersReadsBack()
        {
            Drawing.Fresh("0,0", "60,0", "120,0");
            InsertTa(fm => Place(fm, "JGL", "1", null),
                     fm => Place(fm, "SJR", "2", "SJ30", "C1", "B1", "A1", "A2", "B2", "C2"),
                     fm => Place(fm, "JL", "3", "J18"));

            // The definition's "dx,dy" followed by the dialog's phase and loop.
            BlockReference sjr = All<BlockReference>()[1];
            Assert.Equal(new Point3d(60, 0, 0), sjr.Position);
            Assert.Equal("3,30,C,1", Attr(sjr, "G1"));

            Drawing.Type(Towers());
            var towers = FmChooseLoop.GetTowers();
            Assert.Equal(new[] { "单回架构", "双回", "单回" }, towers.Select(t => t.Class));
            Assert.Equal(new[] { "1", "2", "3" }, towers.Select(t => t.ID));
            Assert.Equal(new[] { null, "SJ30", "J18" }, towers.Select(t => t.Type));
            Assert.Equal(new[] { "A", "B", "C" }, towers[0].Loops[0].Order);
            Assert.Equal(new[] { "C", "B", "A" }, towers[1].Loops[0].Order);
            Assert.Equal(new[] { "A", "B", "C" }, towers[1].Loops[1].Order);
            Assert.Equal(-1, towers[2].Loops[1].No);
        }

        [Fact]
        public void ConnectWireJoinsEachPhaseFromTowerToTower()
        {
            // The third tower is a second JL: its block is already in the drawing.
            Drawing.Fresh("0,0", "60,0", "120,0");
            InsertTa(fm => Place(fm, "JL", "1", "J"), fm => Place(fm, "JR", "2", "J"), fm => Place(fm, "JL", "3", "J"));

            Drawing.Type(Towers());
            FmInsertTa.ConnectWire();

            List<Arc> arcs = All<Arc>();
            Assert.Equal(6, arcs.Count);
            // A is G1: (-3,20) on JL, (3,20) on JR.
            List<Arc> a = arcs.Where(x => x.Layer == "A相").ToList();
            Assert.Equal(2, a.Count);
            Assert.Contains(a, x => Joins(x, new Point3d(-3, 20, 0), new Point3d(63, 20, 0)));
            Assert.Contains(a, x => Joins(x, new Point3d(63, 20, 0), new Point3d(117, 20, 0)));
            Assert.Equal(2, arcs.Count(x => x.Layer == "B相"));
            Assert.Equal(2, arcs.Count(x => x.Layer == "C相"));
        }

        [Fact]
        public void DrawOffLeadsBothLoopsOfADoubleCircuitTowerOut()
        {
            Drawing.Fresh("0,0");
            InsertTa(fm => Place(fm, "SJL", "1", "SJ"));

            Drawing.Type(Towers(), "-10,0");
            FmInsertTa.DrawOff();

            // Loop 1 (G1-G3) and loop 2 (G4-G6), each A, B and C, led out 25 left of the tower.
            List<Arc> arcs = All<Arc>();
            Assert.Equal(6, arcs.Count);
            Assert.All(arcs, x => Assert.Contains(-25.0, new[] { Math.Round(x.StartPoint.X, 6), Math.Round(x.EndPoint.X, 6) }));
            Assert.Contains(arcs, x => x.Layer == "A相" && (x.StartPoint.IsEqualTo(new Point3d(3, 30, 0)) || x.EndPoint.IsEqualTo(new Point3d(3, 30, 0))));
        }

        [Fact]
        public void PlaneGraphDrawsTheLoopOfAGantryAndATowerInANewDrawing()
        {
            // The diagram's text style HZ comes into the new drawing with the imported tower blocks.
            Drawing.Fresh("0,0", "60,0");
            InsertTa(fm => Place(fm, "JGR", "1", null), fm => Place(fm, "SJL", "2", "SJ"));

            // PlaneGraph's dialog, button 回路 1; then the towers and the place of the diagram
            // (its own base point, 112 below the gantry).
            Drawing.Type(Towers(), "0,-112");
            typeof(FmChooseLoop).GetMethod("btnLoop1_Click", Hidden).Invoke(new FmChooseLoop(), new object[] { null, EventArgs.Empty });

            List<Polyline2d> lines = All<Polyline2d>();
            Assert.Equal(new[] { "A相", "B相", "C相" }, lines.Select(p => p.Layer).OrderBy(l => l));
            // From the gantry (no lead-in) to the tower and 10 beyond it.
            Assert.All(lines, p => Assert.Equal(70, p.EndPoint.X - p.StartPoint.X, 6));
            Assert.Equal(2, All<Line>().Count);
            // three phase letters and three position labels at each of the two towers
            List<DBText> labels = All<DBText>();
            Assert.Equal(12, labels.Count);
            using (Transaction tr = labels[0].Database.TransactionManager.StartTransaction())
                Assert.All(labels, t => Assert.Equal("HZ", ((TextStyleTableRecord)tr.GetObject(t.TextStyleId, OpenMode.ForRead)).Name));
        }

        [Fact]
        public void RerangePhaseTurnsALastTowerMirroredAgainstItsNeighbour()
        {
            // From a gantry: only the last single-circuit tower is mirrored (C,B,A after A,B,C).
            Func<string, string[], QUANORO.ChangePhase.Tower> ta = (cls, order) => { var t = new QUANORO.ChangePhase.Tower { Class = cls }; t.Loops[0].Order = order; return t; };
            var run = new List<QUANORO.ChangePhase.Tower> { ta("单回架构", new[] { "A", "B", "C" }), ta("单回", new[] { "A", "B", "C" }), ta("单回", new[] { "C", "B", "A" }) };
            typeof(FmChooseLoop).GetMethod("RerangePhase", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { run, 0 });
            Assert.Equal(new[] { "A", "B", "C" }, run[2].Loops[0].Order);
            Assert.Equal(new[] { "A", "B", "C" }, run[1].Loops[0].Order);
        }

        [Fact]
        public void NoInsertionPointInsertsNothingAndKeepsTheDialog()
        {
            Drawing.Fresh();
            FmJL dlg = new FmJL();
            typeof(FmTowerBlock).GetMethod("btnOK_Click", Hidden).Invoke(dlg, new object[] { null, EventArgs.Empty });
            Assert.Equal(DialogResult.None, dlg.DialogResult);
            Assert.Empty(All<BlockReference>());
        }
    }
}
