using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using QUANORO.Common;
using Xunit;
using static QUANORO.Tests.Drawing;

namespace QUANORO.Tests
{
    /// <summary>QUANORO.Draw and the jobs that stand on it.</summary>
    public class DrawTests
    {
        private static T Open<T>(ObjectId id) where T : DBObject
        {
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
            {
                T obj = (T)tr.GetObject(id, OpenMode.ForRead);
                tr.Commit();
                return obj;
            }
        }

        [Fact]
        public void LXD_CatenaryK_PassesThroughBothPointsWithTheSagItsKGives()
        {
            Drawing.Fresh();
            // K = 0.1e-3 /m: parameter a = 1/(8K) = 1250 m; level span 500 m.
            ObjectId id = Draw.CatenaryK(new Point3d(0, 0, 30), new Point3d(300, 400, 30), 0.1);

            Polyline3d wire = Open<Polyline3d>(id);
            AssertPoint(new Point3d(0, 0, 30), wire.StartPoint);
            AssertPoint(new Point3d(300, 400, 30), wire.EndPoint);
            double sag = 1250 * (Math.Cosh(250 / 1250.0) - 1);
            AssertPoint(new Point3d(150, 200, 30 - sag), wire.GetPointAtParameter(50));
            Assert.Equal(25, sag, 0);
        }

        [Fact]
        public void JumperWire_CatenarySag_HangsTheSagThenSwingsItByTheWindAngle()
        {
            Drawing.Fresh();
            Point3d small = new Point3d(0, 0, 20), large = new Point3d(100, 0, 40);
            ObjectId id = Draw.CatenarySag(small, large, 5, 30);

            Polyline3d wire = Open<Polyline3d>(id);
            AssertPoint(small, wire.StartPoint);
            AssertPoint(large, wire.EndPoint);
            // The mid-span point lies 5 below the chord's midpoint before the swing; turning about
            // the chord keeps that distance and carries it sideways (+Y, right hand about small→large).
            Point3d mid = wire.GetPointAtParameter(50);
            Assert.Equal(5, mid.DistanceTo(new Point3d(50, 0, 30)), 6);
            Vector3d u = (large - small).GetNormal();
            Vector3d perp = new Vector3d(0, 0, -5) - u * new Vector3d(0, 0, -5).DotProduct(u);
            Assert.Equal(perp.Length * Math.Sin(Math.PI / 6), mid.Y, 6);
        }

        [Fact]
        public void XLX_Catenary2D_HangsInTheXYPlane()
        {
            Drawing.Fresh();
            ObjectId id = Draw.Catenary2D(new Point2d(400, 10), new Point2d(0, 10), 0.1);

            Polyline3d wire = Open<Polyline3d>(id);
            AssertPoint(new Point3d(400, 10, 0), wire.StartPoint);
            AssertPoint(new Point3d(0, 10, 0), wire.EndPoint);
            AssertPoint(new Point3d(200, 10 - 1250 * (Math.Cosh(200 / 1250.0) - 1), 0), wire.GetPointAtParameter(50));
        }

        [Fact]
        public void SZ_DialogDrawsTheOutlineAndTheJigMovesRotatesAndScalesIt()
        {
            Drawing.Fresh("100,50", "90", "2");
            using (SZ form = new SZ())
            {
                form.txtH1.Text = "20"; form.txtH2.Text = "26"; form.txtH3.Text = "32"; form.txtH4.Text = "40";
                form.txtL1.Text = "5"; form.txtL2.Text = "7"; form.txtL3.Text = "6"; form.txtL4.Text = "3";
                form.txtL1s.Text = "5"; form.txtL2s.Text = "7"; form.txtL3s.Text = "6"; form.txtL4s.Text = "4";
                typeof(SZ).GetMethod("btnSZ_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }

            Polyline outline = Assert.IsType<Polyline>(Assert.Single(ModelSpace()));
            // Foot at the picked point; left tip of arm 1 (-5, 20) turned 90° and doubled: (-40, -10).
            AssertPoint(new Point3d(100, 50, 0), outline.GetPoint3dAt(0));
            AssertPoint(new Point3d(60, 40, 0), outline.GetPoint3dAt(2));
            // Right tip of the top arm (4, 40) → (-80, 8).
            AssertPoint(new Point3d(20, 58, 0), outline.GetPoint3dAt(outline.NumberOfVertices - 2));
        }

        [Fact]
        public void MoveRotateScaleJig_CancelledMoveLeavesTheEntityAndEnterKeepsAngleAndScale()
        {
            Drawing.Fresh();
            ObjectId id = Draw.AppendEntity(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)));

            Assert.False(MoveRotateScaleJig.Jig(Point3d.Origin, id));
            AssertPoint(new Point3d(1, 0, 0), Open<Line>(id).EndPoint);

            Drawing.Type("5,5", "", "");
            Assert.True(MoveRotateScaleJig.Jig(Point3d.Origin, id));
            AssertPoint(new Point3d(6, 5, 0), Open<Line>(id).EndPoint);
        }

        [Fact]
        public void AnonyBlock_JigLabelOutBuildsTheU12LabelWithItsLeader()
        {
            Drawing.Fresh("10,10", "50,30");
            new NewCMD().AnonyBlock();

            List<Entity> ms = ModelSpace();
            BlockReference label = Assert.Single(ms.OfType<BlockReference>());
            Assert.Equal("U12", label.Name);
            AssertPoint(new Point3d(50, 30, 0), label.Position);
            Assert.Single(ms.OfType<Leader>());
            BlockTableRecord u12 = Open<BlockTableRecord>(label.BlockTableRecord);
            Assert.Equal(3, u12.Cast<ObjectId>().Count());
        }

        [Fact]
        public void AnonyBlock_JigLabelOutPreviewsTheLeaderFromTheBaseToTheCursor()
        {
            Drawing.Fresh();
            JigLabelOut jig = new JigLabelOut(new Point3d(10, 10, 0), 45) { Location = new Point3d(50, 30, 0) };
            jig.AddEntity(new Line(Point3d.Origin, new Point3d(12, 0, 0)));
            var draw = new Autodesk.AutoCAD.GraphicsInterface.RecordingWorldDraw();
            typeof(JigLabelOut).GetMethod("WorldDraw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(jig, new object[] { draw });
            Point3d[] leader = Assert.Single(draw.Lines);
            AssertPoint(new Point3d(10, 10, 0), leader[0]);
            AssertPoint(new Point3d(50, 30, 0), leader[1]);
        }

        [Fact]
        public void BCOPY_CopiesTheBlockDefinitionUnderTheNewName()
        {
            Document doc = Drawing.Fresh();
            Database db = doc.Database;
            ObjectId b1 = Draw.AddBlockTableRecord(db, "B1", new List<Entity> { new Line(Point3d.Origin, new Point3d(3, 4, 0)), new Circle(Point3d.Origin, Vector3d.ZAxis, 2) });
            ObjectId refId = Draw.AppendEntity(new BlockReference(new Point3d(10, 0, 0), b1));

            Drawing.Type(refId.Handle.ToString(), "B2");
            NewCMD.CopyBlockCommand();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord b2 = (BlockTableRecord)tr.GetObject(bt["B2"], OpenMode.ForRead);
                List<Entity> ents = b2.Cast<ObjectId>().Select(i => (Entity)tr.GetObject(i, OpenMode.ForRead)).ToList();
                Assert.Equal(2, ents.Count);
                AssertPoint(new Point3d(3, 4, 0), ents.OfType<Line>().Single().EndPoint);
                Assert.Equal(2, ((BlockTableRecord)tr.GetObject(b1, OpenMode.ForRead)).Cast<ObjectId>().Count());
                tr.Commit();
            }
        }

        [Fact]
        public void GIMString_AddBlockTableRecordCopiesAModelSpaceEntityAndKeepsAnExistingName()
        {
            Document doc = Drawing.Fresh();
            Database db = doc.Database;
            Line line = new Line(Point3d.Origin, new Point3d(1, 0, 0));
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Draw.AppendEntity(line);
                ObjectId blk = Draw.AddBlockTableRecord(db, "M", new List<Entity> { line });
                line.Erase();
                Assert.Equal(blk, Draw.AddBlockTableRecord(db, "M", new List<Entity> { new Line(), new Line() }));
                tr.Commit();
            }

            Assert.Empty(ModelSpace());
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord m = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))["M"], OpenMode.ForRead);
                Line copy = (Line)tr.GetObject(m.Cast<ObjectId>().Single(), OpenMode.ForRead);
                AssertPoint(new Point3d(1, 0, 0), copy.EndPoint);
                tr.Commit();
            }
        }

        [Fact]
        public void GeoHole_DrillHoleHangsEachLayerFromTheOneAbove()
        {
            Drawing.Fresh();
            DrillHole hole = new DrillHole
            {
                X = 10, Y = 20, Elevation = 100,
                GeoLayers = new List<GeoLayer> { new GeoLayer { Depth = 2, Type = GeoLayerType.Fentu }, new GeoLayer { Depth = 5, Type = GeoLayerType.Niantu } }
            };
            hole.Draw();

            List<Solid3d> solids = ModelSpace().Cast<Solid3d>().ToList();
            Assert.Equal(2, solids.Count);
            Assert.Equal(98, solids[0].GeometricExtents.MinPoint.Z, 6);
            Assert.Equal(100, solids[0].GeometricExtents.MaxPoint.Z, 6);
            Assert.Equal(95, solids[1].GeometricExtents.MinPoint.Z, 6);
            Assert.Equal(98, solids[1].GeometricExtents.MaxPoint.Z, 6);
            Assert.Equal(9.75, solids[1].GeometricExtents.MinPoint.X, 6);
        }

        [Fact]
        public void InsertBase_PileShaftBellAndFootStackDownFromTheTop()
        {
            Drawing.Fresh();
            Extents3d shaft = Draw.Cylinder(Point3d.Origin, 3, 1).GeometricExtents;
            Extents3d bell = Draw.Frustum(new Point3d(0, 0, -3), 2, 1, 1, 3).GeometricExtents;

            Assert.Equal(-3, shaft.MinPoint.Z, 6);
            Assert.Equal(0, shaft.MaxPoint.Z, 6);
            Assert.Equal(-5, bell.MinPoint.Z, 6);
            Assert.Equal(-3, bell.MaxPoint.Z, 6);
            Assert.Equal(-1.5, bell.MinPoint.X, 6);
            Assert.Empty(ModelSpace());
        }

        [Fact]
        public void InsertTa_AddArcPassesThroughTheSagPointWhicheverEndComesFirst()
        {
            Drawing.Fresh();
            Point3d p1 = new Point3d(0, 0, 0), p2 = new Point3d(30, 0, 0), sagPt = new Point3d(15, -2, 0);
            foreach (Arc arc in new[] { Draw.AddArc(p1, p2, sagPt), Draw.AddArc(p2, p1, sagPt) })
            {
                Point3d[] ends = new[] { arc.StartPoint, arc.EndPoint }.OrderBy(p => p.X).ToArray();
                AssertPoint(p1, ends[0]);
                AssertPoint(p2, ends[1]);
                double end = arc.EndAngle < arc.StartAngle ? arc.EndAngle + 2 * Math.PI : arc.EndAngle;
                AssertPoint(sagPt, arc.Center + new Vector3d(Math.Cos((arc.StartAngle + end) / 2), Math.Sin((arc.StartAngle + end) / 2), 0) * arc.Radius);
            }
            Assert.Equal(2, ModelSpace().Count);
        }

        // A hand-written A3 sheet (420 × 297) in the stand-in's text drawing format: the frame as four
        // lines on the given layer, a title-block text, one drawing text and the text styles the jobs use.
        private static string WriteA3Sheet(string name, string frameLayer)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllLines(path, new[]
            {
                "STYLE name=tbwz file=txt", "STYLE name=hz file=txt",
                "LINE layer=" + frameLayer + " p1=0,0,0 p2=420,0,0", "LINE layer=" + frameLayer + " p1=420,0,0 p2=420,297,0",
                "LINE layer=" + frameLayer + " p1=420,297,0 p2=0,297,0", "LINE layer=" + frameLayer + " p1=0,297,0 p2=0,0,0",
                "TEXT pos=240,20,0 height=3 text=旧图签",
                "TEXT pos=100,150,0 height=5 text=塔位明细",
            });
            return path;
        }

        private static List<Entity> ReadModelSpace(string path)
        {
            Database db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            return ModelSpace(db);
        }

        private static void AssertA3FrameSwapped(List<Entity> ms, string year, string month)
        {
            BlockReference frame = Assert.Single(ms.OfType<BlockReference>());
            Assert.Equal("A3", frame.Name);
            AssertPoint(Point3d.Origin, frame.Position);
            Assert.Equal(new Point3d(420, 297, 0), frame.GeometricExtents.MaxPoint);
            Assert.Empty(ms.OfType<Line>());
            List<MText> texts = ms.OfType<MText>().ToList();
            AssertPoint(new Point3d(307, 8.5, 0), texts.Single(t => t.Text == year).Location);
            AssertPoint(new Point3d(319.5, 8.5, 0), texts.Single(t => t.Text == month).Location);
            DBText kept = Assert.Single(ms.OfType<DBText>());
            Assert.Equal("塔位明细", kept.TextString);
            AssertPoint(new Point3d(100, 150, 0), kept.Position);
        }

        [Fact]
        public void S2Znew_DWGS2ZnewSwapsTheA3FrameBlockAndWritesYearAndMonth()
        {
            Drawing.Fresh();
            string src = WriteA3Sheet("S101S-01.dwg", "0"), dest = Path.Combine(Path.GetTempPath(), "S101Z-01.dwg");

            Assert.Equal("", Base.DWGS2Znew(src, dest, 2024, 5));

            AssertA3FrameSwapped(ReadModelSpace(dest), "2024", "5");
        }

        [Fact]
        public void S2Znew_DWGS2ZnewReportsAnUnreadableOrUnsavableDrawingAndClosesIt()
        {
            Document fresh = Drawing.Fresh();
            string bad = Path.Combine(Path.GetTempPath(), "S102S-01.dwg");
            File.WriteAllText(bad, "NOT A DRAWING\n");
            string sheet = WriteA3Sheet("S101S-01.dwg", "0"), unsavable = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "S101Z-01.dwg");

            Assert.NotEqual("", Base.DWGS2Znew(bad, bad + ".out", 2024, 5));
            Assert.NotEqual("", Base.DWGS2Znew(sheet, unsavable, 2024, 5));
            Assert.Same(fresh, Application.DocumentManager.MdiActiveDocument);
        }

        [Fact]
        public void PDMTK_ChangeFrameReplacesTheDxfFrameLinesWithTheA3Block()
        {
            Drawing.Fresh();
            string src = WriteA3Sheet("pdm.dxf", "DXF_FRAME"), dest = Path.ChangeExtension(src, ".dwg");

            using (Forms.FmPDM form = new Forms.FmPDM())
                Assert.Equal("", typeof(Forms.FmPDM).GetMethod("ChangeFrame", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { src, dest, 2023, 11 }));

            List<Entity> ms = ReadModelSpace(dest);
            // ChangeFrame erases only DXF_FRAME entities, so the old title-block text stays.
            ms.RemoveAll(e => e is DBText t && t.TextString == "旧图签");
            AssertA3FrameSwapped(ms, "2023", "11");
        }

        [Fact]
        public void PDMTK_ChangeFrameReportsAnEmptyUnreadableOrUnsavableDxfAndClosesIt()
        {
            Document fresh = Drawing.Fresh();
            string empty = Path.Combine(Path.GetTempPath(), "pdm-empty.dxf"), bad = Path.Combine(Path.GetTempPath(), "pdm-bad.dxf");
            File.WriteAllText(empty, "");
            File.WriteAllText(bad, "NOT A DRAWING\n");
            string sheet = WriteA3Sheet("pdm.dxf", "DXF_FRAME"), unsavable = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "pdm.dwg");
            MethodInfo changeFrame = typeof(Forms.FmPDM).GetMethod("ChangeFrame", BindingFlags.NonPublic | BindingFlags.Instance);

            using (Forms.FmPDM form = new Forms.FmPDM())
                foreach (string[] paths in new[] { new[] { empty, empty + ".dwg" }, new[] { bad, bad + ".dwg" }, new[] { sheet, unsavable } })
                {
                    Assert.NotEqual("", changeFrame.Invoke(form, new object[] { paths[0], paths[1], 2023, 11 }));
                    Assert.Same(fresh, Application.DocumentManager.MdiActiveDocument);
                }
        }

        [Fact]
        public void yyy_PlineJigDrawsLinesAndATangentArcAndUndoes()
        {
            Drawing.Fresh("0,0", "10,0", "5,5", "Undo", "Arc", "20,10", "");
            new NewCMD().MyPolyJig();

            Polyline pl = Assert.IsType<Polyline>(Assert.Single(ModelSpace()));
            Assert.Equal(3, pl.NumberOfVertices);
            AssertPoint(new Point3d(10, 0, 0), pl.GetPoint3dAt(1));
            AssertPoint(new Point3d(20, 10, 0), pl.GetPoint3dAt(2));
            Assert.Equal(0, pl.GetBulgeAt(0), 9);
            // Quarter circle tangent to the first segment: bulge tan(90°/4).
            Assert.Equal(Math.Tan(Math.PI / 8), pl.GetBulgeAt(1), 9);
        }

        [Fact]
        public void xxx_TRSJIGTurnsTheSelectionAboutTheChosenAxes()
        {
            Drawing.Fresh();
            ObjectId id = Draw.AppendEntity(new Line(new Point3d(1, 0, 0), new Point3d(2, 0, 0)));

            Drawing.Type(id.Handle.ToString(), "0,0,0", "Z", "90", "X", "0", "Y", "0");
            NewCMD.TRSJIG();

            Line line = Open<Line>(id);
            AssertPoint(new Point3d(0, 1, 0), line.StartPoint);
            AssertPoint(new Point3d(0, 2, 0), line.EndPoint);
        }
    }
}
