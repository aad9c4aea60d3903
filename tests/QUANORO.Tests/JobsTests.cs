using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using QUANORO.ChangePhase;
using QUANORO.Common;
using QUANORO.InString;
using RevitLiang.Base;
using Xunit;
using static QUANORO.Tests.Drawing;

namespace QUANORO.Tests
{
    /// <summary>The jobs no other test file takes: jumper-string, xlx-distance, point-to-line, S2Z, ModBlockRef,
    /// and the public calls of XData, ExDic, INI, GaussRadom, Loop, EntityTools, RevitLiang.Base, SharpSTL/ChuanSolid, Base.</summary>
    public class JobsTests
    {
        static readonly Assembly Q = typeof(Base).Assembly;

        // The first cell of an entity's "参数表", read as NewCMD gap-sphere reads it.
        static DataTable Params(Entity e)
        {
            using (Transaction tr = e.Database.TransactionManager.StartTransaction())
            {
                DBDictionary xd = (DBDictionary)tr.GetObject(e.ExtensionDictionary, OpenMode.ForRead);
                DataTable table = (DataTable)tr.GetObject(xd.GetAt("参数表"), OpenMode.ForWrite);
                tr.Commit();
                return table;
            }
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jobs" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void JumperString_FmJumperHangsTheDoubleVFromAllFourPointsAndSpacesTheFittings()
        {
            Document doc = Drawing.Fresh("0,0,0", "3000,0,0", "0,5000,0", "3000,5000,0");
            using (FmJumper form = new FmJumper())
            {
                string[] boxes = { "ArmL=2000", "HengL=600", "JunH=500", "JunL=600", "JunW=400", "JunR=50", "SplitNum=2", "SplitSpace=400", "DownL=400", "TubeL=8000", "Space=6000" };
                foreach (string kv in boxes) form.Controls["txt" + kv.Split('=')[0]].Text = kv.Split('=')[1];
                typeof(FmJumper).GetMethod("btnDraw_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }

            List<Entity> ents = ModelSpace(doc.Database);
            List<Line> lines = ents.OfType<Line>().ToList();
            List<Polyline3d> rings = ents.OfType<Polyline3d>().ToList();
            // 4 arms, 2 yoke plates, 2 down fittings, 1 spacer of the twin bundle; 4 grading rings.
            Assert.Equal(9, lines.Count);
            Assert.Equal(4, rings.Count);
            // Arm: 1200 along the pair (cos = (1500-300)/2000), 1600 down, then swung out by asin(500/2000)
            // about pt1→pt2 so the fitting bottoms (1600+400 below) lie 6000 apart.
            double cosA = Math.Sqrt(15) / 4;
            AssertPoint(new Point3d(1200, -400, -1600 * cosA), lines.Single(l => l.StartPoint.DistanceTo(Point3d.Origin) < 1e-6).EndPoint);
            foreach (Point3d hang in new[] { new Point3d(3000, 0, 0), new Point3d(0, 5000, 0), new Point3d(3000, 5000, 0) })
                Assert.Equal(2000, lines.Single(l => l.StartPoint.DistanceTo(hang) < 1e-6).Length, 6);
            AssertPoint(new Point3d(1500, -500, -2000 * cosA), lines.Single(l => l.StartPoint.DistanceTo(new Point3d(1500, -400, -1600 * cosA)) < 1e-6).EndPoint);
            Assert.Contains(lines, l => l.EndPoint.DistanceTo(new Point3d(1500, 5500, -2000 * cosA)) < 1e-6);
            // The spacer stands at the tube end, (8000-6000)/2 past the small-side fitting.
            Line spacer = lines.Single(l => Math.Abs(l.StartPoint.Y + 1500) < 1e-6);
            AssertPoint(new Point3d(1500, -1500, -2000 * cosA - 200), spacer.StartPoint);
            AssertPoint(new Point3d(1500, -1500, -2000 * cosA + 200), spacer.EndPoint);
            // A ring centres 500 down the arm from its hanging point, and carries the "类型" tag gap-sphere reads.
            Vector3d sum = new Vector3d();
            for (int i = 0; i < 36; i++) sum += rings[0].GetPointAtParameter(i).GetAsVector();
            AssertPoint(Point3d.Origin + new Vector3d(1200, -400, -1600 * cosA) / 4, Point3d.Origin + sum / 36);
            Assert.All(rings, r => Assert.Equal("类型", Params(r).GetCellAt(0, 0).Value.ToString()));
        }

        [Fact]
        public void JumperString_ACancelledPointDrawsNothing()
        {
            // Only the first hanging point is given; the second prompt is cancelled.
            Document doc = Drawing.Fresh("0,0,0");
            using (FmJumper form = new FmJumper())
            {
                foreach (string box in new[] { "ArmL", "HengL", "JunH", "JunL", "JunW", "JunR", "SplitNum", "SplitSpace", "DownL", "TubeL", "Space" }) form.Controls["txt" + box].Text = "2";
                typeof(FmJumper).GetMethod("btnDraw_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            Assert.Empty(ModelSpace(doc.Database));
        }

        [Fact]
        public void ExDic_SetExDicIsReadBackAsGapSphereReadsIt_AndARepeatReplacesIt()
        {
            Document doc = Drawing.Fresh();
            ObjectId id = EntityTools.AddLine(Point3d.Origin, new Point3d(1, 0, 0));
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                Entity e = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                ExDic.SetExDic(e, tr, new List<string> { "类型:0", "间隙:1.5" });
                ExDic.SetExDic(e, tr, new List<string> { "类型:2" });
                Assert.Throws<IndexOutOfRangeException>(() => ExDic.SetExDic(e, tr, new List<string> { "类型" }));
                tr.Commit();
            }
            DataTable table = Params(ModelSpace(doc.Database).Single());
            Assert.Equal(1, table.NumRows);
            Assert.Equal("类型", table.GetCellAt(0, 0).Value.ToString());
            Assert.Equal(2.0, table.GetCellAt(0, 1).Value);
        }

        [Fact]
        public void XData_AddXdataRegistersTheAppAndGetXDataListAndGETXDATAGiveItBack()
        {
            Document doc = Drawing.Fresh();
            ObjectId id = EntityTools.AddLine(Point3d.Origin, new Point3d(1, 0, 0));
            Assert.True(XData.AddXdata(id, "QUANORO", "K1"));

            Assert.Equal(new object[] { "QUANORO", "K1" }, new XData().GetXDataList(ModelSpace(doc.Database).Single()));
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetOut(output);
                Drawing.Type(id.Handle.ToString());
                XData.GETXDATA();
            }
            finally { Console.SetOut(console); }
            Assert.Contains("1001:QUANORO\n", output.ToString());
            Assert.Contains("1000:K1\n", output.ToString());
        }

        [Fact]
        public void XData_AddStringStoresTheStringUnderTheRegisteredApp()
        {
            Document doc = Drawing.Fresh();
            ObjectId id = EntityTools.AddLine(Point3d.Origin, new Point3d(1, 0, 0));
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                XData.RegAppTable(doc.Database, tr, "QUANORO");
                tr.Commit();
            }
            XData.AddString(doc.Database, id, "QUANORO", "K2");
            Assert.Equal(new object[] { "QUANORO", "K2" }, new XData().GetXDataList(ModelSpace(doc.Database).Single()));
        }

        [Fact]
        public void INI_WriteThenReadAKeyOfACopyOfXlxIni_AndAMissingFileIsNeitherReadNorMade()
        {
            // The path is built as Base.IniPath builds it, with Windows' folder separator.
            string dir = TempDir(), ini = dir + @"\xlx.ini", missing = dir + @"\none.ini", file = Path.Combine(dir, "xlx.ini");
            File.Copy(Path.Combine(Path.GetDirectoryName(Q.Location), "xlx.ini"), file);
            MethodInfo read = Q.GetType("QUANORO.INI").GetMethod("Read"), write = Q.GetType("QUANORO.INI").GetMethod("Write");

            Assert.Equal(true, write.Invoke(null, new object[] { "双V硬跳", "肢长", "2000", ini }));
            Assert.Equal("2000", read.Invoke(null, new object[] { "双V硬跳", "肢长", "", ini }));
            Assert.Equal("", read.Invoke(null, new object[] { "SZ", "H1", "x", ini }));
            Assert.Equal("x", read.Invoke(null, new object[] { "SZ", "无此键", "x", ini }));
            string text = File.ReadAllText(file);
            Assert.Contains("[JiuBei]", text);
            Assert.Contains("肢长=2000", text);
            Assert.Equal(new[] { file }, Directory.GetFiles(dir));
            Assert.Equal(new[] { dir }, Directory.GetFileSystemEntries(Path.GetDirectoryName(dir)).Where(p => p.StartsWith(dir)).ToArray());

            Assert.Equal(false, write.Invoke(null, new object[] { "SZ", "H1", "1", missing }));
            Assert.False(File.Exists(missing));
            Assert.Equal("", read.Invoke(null, new object[] { "SZ", "H1", "x", missing }));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void GaussRadom_GivesStandardNormalsWhosePairedValuesAreUncorrelated()
        {
            GaussRadom g = new GaussRadom();
            const int n = 200000;
            double sum = 0, sq = 0, pair = 0;
            for (int i = 0; i < n; i += 2)
            {
                double a = g.Next(), b = g.Next();
                sum += a + b; sq += a * a + b * b; pair += a * b;
            }
            double mean = sum / n;
            Assert.InRange(mean, -0.05, 0.05);
            Assert.InRange(sq / n - mean * mean, 0.95, 1.05);
            // The cached second value of a pair is its own draw, not a repeat of the first.
            Assert.InRange(pair / (n / 2), -0.05, 0.05);
        }

        [Fact]
        public void Loop_ReverseTurnsThePhaseOrderAndMarksTheLoop()
        {
            Loop loop = new Loop { Order = new[] { "A", "B", "C" } };
            loop.Reverse();
            Assert.Equal(new[] { "C", "B", "A" }, loop.Order);
            Assert.True(loop.Reversed);
        }

        [Fact]
        public void EntityTools_AddLineDrawsTheLineInModelSpace()
        {
            Document doc = Drawing.Fresh();
            ObjectId id = EntityTools.AddLine(new Point3d(1, 2, 3), new Point3d(4, 6, 3));
            Line line = Assert.IsType<Line>(ModelSpace(doc.Database).Single());
            Assert.Equal(id, line.ObjectId);
            Assert.Equal(5, line.Length, 9);
        }

        [Fact]
        public void RevitLiang_GanjianSplitsItsGuidIdAndSectionReadsItsSizeFromTheType()
        {
            Ganjian g = new Ganjian { GUID_ID = "9f3c_12_3_7" };
            Assert.Equal("9f3c", g.GUID);
            Assert.Equal("12_3", g.ID);
            g.GUID_ID = "9f3c_12";
            Assert.Equal("12", g.ID);
            g.GUID_ID = "9f3c";
            Assert.Equal("", g.ID);
            Assert.Equal(new[] { 400, 200.5 }, new Section { Type = "H400x200.5" }.Size);
            Assert.Equal(new[] { 63.0, 5 }, new Section { Type = "L-63x5" }.Size);
        }

        [Fact]
        public void GIMString_ChuanSolidReadsNameAndMatrix_AndSharpSTLReadsTheTrianglesInMetres()
        {
            string dir = TempDir(), stl = Path.Combine(dir, "ins.stl");
            using (BinaryWriter bw = new BinaryWriter(File.Create(stl)))
            {
                byte[] header = new byte[80];
                System.Text.Encoding.ASCII.GetBytes("ins  ").CopyTo(header, 0);
                bw.Write(header);
                bw.Write(2u);
                foreach (float v in new float[] { 0, 0, 1, 0, 0, 0, 1000, 0, 0, 0, 2000, 0 }) bw.Write(v);
                bw.Write((ushort)0);
                foreach (float v in new float[] { 0, 0, 1, 1000, 0, 0, 1000, 2000, 500, 0, 2000, 0 }) bw.Write(v);
                bw.Write((ushort)7);
            }
            // As GIMString pairs a SOLID<n> line with its SOLIDMAT<n> line (16 numbers, column by column).
            object solid = Activator.CreateInstance(Q.GetType("QUANORO.Common.ChuanSolid"), "SOLID0 = ins.stl", "SOLIDMAT0 = 0,1,0,0,-1,0,0,0,0,0,1,0,5,6,7,1");
            Assert.Equal("ins.stl", solid.GetType().GetProperty("Name").GetValue(solid));
            Matrix3d m = (Matrix3d)solid.GetType().GetProperty("Matrix3d").GetValue(solid);
            AssertPoint(new Point3d(5, 7, 7), new Point3d(1, 0, 0).TransformBy(m));
            AssertPoint(new Point3d(4, 6, 8), new Point3d(0, 1, 1).TransformBy(m));

            object s = Activator.CreateInstance(Q.GetType("QUANORO.Common.SharpSTL"), stl);
            Assert.Equal("ins", s.GetType().GetProperty("Name").GetValue(s));
            List<Common.Triangle> tris = (List<Common.Triangle>)s.GetType().GetProperty("Triangles").GetValue(s);
            Assert.Equal(2, tris.Count);
            AssertPoint(new Point3d(1, 0, 0), tris[0].Vertex2);
            AssertPoint(new Point3d(1, 2, 0.5), tris[1].Vertex2);
            Assert.Equal(tris[0].Vertex2, tris[1].Vertex1);
            Assert.Equal(7, tris[1].Attributes);

            // A file whose length does not match its triangle count is refused.
            File.WriteAllBytes(stl, File.ReadAllBytes(stl).Take(84 + 50).ToArray());
            TargetInvocationException bad = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(Q.GetType("QUANORO.Common.SharpSTL"), stl));
            Assert.IsType<InvalidDataException>(bad.InnerException);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Base_GetSpanIsLevelAndGetDHIsSignedFromTheFirstPoint()
        {
            Document doc = Drawing.Fresh("0,0,10", "30,40,4");
            PromptPointResult a = doc.Editor.GetPoint("\n1"), b = doc.Editor.GetPoint("\n2");
            Assert.Equal(50, Base.getSpan(a, b), 9);
            Assert.Equal(50, Base.getSpan(a.Value, b.Value), 9);
            Assert.Equal(-6, Base.getDH(a, b), 9);
            Assert.Equal(6, Base.getDH(b.Value, a.Value), 9);
        }

        [Fact]
        public void XlxDistance_MinDistanceFindsTheClosestPointsOfTwoWires()
        {
            Polyline3d over = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 0, 10), new Point3d(10, 0, 10) }), false);
            Polyline3d under = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(5, -5, 0), new Point3d(5, 5, 0) }), false);
            Point3d p1 = Point3d.Origin, p2 = Point3d.Origin;
            Assert.Equal(10, Base.MinDistance(over, under, ref p1, ref p2), 6);
            AssertPoint(new Point3d(5, 0, 10), p1);
            AssertPoint(new Point3d(5, 0, 0), p2);
        }

        [Fact]
        public void XlxDistance_WiresNearestAtTheirStartsAreMeasuredThere()
        {
            Polyline3d w1 = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 0, 5), new Point3d(10, 0, 5) }), false);
            Polyline3d w2 = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 1, 5), new Point3d(10, 5, 5) }), false);
            // As xlx-distance passes them: the label runs from p1 to p2.
            Point3d p1 = Point3d.Origin, p2 = Point3d.Origin;
            Assert.Equal(1, Base.MinDistance(w1, w2, ref p1, ref p2), 6);
            AssertPoint(new Point3d(0, 0, 5), p1);
            AssertPoint(new Point3d(0, 1, 5), p2);
        }

        [Fact]
        public void PointToLine_MinDistanceDropsThePointOntoAPolylineOrALine()
        {
            Polyline3d pl = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0) }), false);
            Point3d foot = Point3d.Origin;
            Assert.Equal(3, Base.MinDistance(new Point3d(13, 5, 0), pl, ref foot), 9);
            AssertPoint(new Point3d(10, 5, 0), foot);
            Line line = new Line(Point3d.Origin, new Point3d(10, 0, 0));
            Assert.Equal(5, Base.MinDistance(new Point3d(4, 0, 5), line, ref foot), 9);
            AssertPoint(new Point3d(4, 0, 0), foot);
            // Not extended past its end.
            Assert.Equal(5, Base.MinDistance(new Point3d(13, 4, 0), line, ref foot), 9);
            AssertPoint(new Point3d(10, 0, 0), foot);
        }

        [Fact]
        public void Base_CreateLayerOnceAndSetLayerCurrentOnlyForAnExistingLayer()
        {
            Document doc = Drawing.Fresh();
            Base.CreateLayer("GapSphere");
            Base.CreateLayer("GapSphere");
            Assert.True(Base.IsExistLayer("GapSphere"));
            Base.SetLayerCurrent("GapSphere");
            Base.SetLayerCurrent("无此层");
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForRead);
                Assert.Equal(lt["GapSphere"], doc.Database.Clayer);
                Assert.Equal(2, lt.Cast<ObjectId>().Count());
                tr.Commit();
            }
        }

        [Fact]
        public void Base_FileListGivesTheTopFilesFirstThenEveryNestedFile()
        {
            string dir = TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "sub", "deeper"));
            File.WriteAllText(Path.Combine(dir, "sub", "deeper", "c.txt"), "");
            File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "");
            File.WriteAllText(Path.Combine(dir, "a.txt"), "");
            List<string> files = Base.FileList(dir);
            Assert.Equal(3, files.Count);
            Assert.Equal(Path.Combine(dir, "a.txt"), files[0]);
            Assert.Equal(new[] { "b.txt", "c.txt" }, files.Skip(1).Select(Path.GetFileName).OrderBy(f => f));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void S2Z_FolderS2ZRenumbersTheSheetAndRewritesItsDateField()
        {
            Drawing.Fresh();
            string dir = TempDir();
            File.WriteAllLines(Path.Combine(dir, "S1234S-01.dwg"), new[]
            {
                "TEXT pos=300,20,0 height=5 text=施工图",
                "TEXT pos=100,10,0 height=2.5 text=\"  年  月\"",
                "TEXT pos=101,10,0 height=2 text=2019",
                "TEXT pos=107,10,0 height=2 text=3",
                "TEXT pos=200,10,0 height=3 text=S1234S-01",
                "MTEXT loc=300,40,0 height=3 contents=S1234S-02",
            });
            // A date field too tall for its own search window, which then selects nothing.
            File.WriteAllLines(Path.Combine(dir, "S1235S-01.dwg"), new[] { "TEXT pos=100,10,0 height=10 text=\"  年  月\"", "TEXT pos=200,10,0 height=3 text=S1235S-01" });
            File.WriteAllText(Path.Combine(dir, "S1234S-01.pdf"), "pdf");
            File.WriteAllText(Path.Combine(dir, "readme.txt"), "");

            Base.FolderS2Z(dir, 2024, 5);

            // The paths as FolderS2Z builds them.
            string done = new DirectoryInfo(dir).FullName + @"\竣工图" + @"\";
            Assert.Equal("pdf", File.ReadAllText(done + "S1234Z-01.pdf"));
            Assert.False(File.Exists(done + "readme.txt"));
            Database db = new Database(false, true);
            db.ReadDwgFile(done + "S1234Z-01.dwg", FileShare.Read, true, "");
            List<Entity> ms = ModelSpace(db);
            Assert.Equal(new[] { "竣工图", "  年  月", "2024", "5", "S1234Z-01" }, ms.OfType<DBText>().Select(t => t.TextString));
            Assert.Equal("S1234Z-02", ms.OfType<MText>().Single().Text);
            db = new Database(false, true);
            db.ReadDwgFile(done + "S1235Z-01.dwg", FileShare.Read, true, "");
            Assert.Equal(new[] { "  年  月", "S1235Z-01" }, ModelSpace(db).OfType<DBText>().Select(t => t.TextString));
            Directory.Delete(dir, true);
            if (Directory.Exists(done)) Directory.Delete(done, true);
            else foreach (string f in new[] { "S1234Z-01.pdf", "S1234Z-01.dwg", "S1235Z-01.dwg" }) File.Delete(done + f);
        }

        [Fact]
        public void S2Zsingle_ACatalogueSheetOnlyHasItsTextsRenumberedAndKeepsItsFrame()
        {
            Drawing.Fresh();
            string dir = TempDir(), src = Path.Combine(dir, "A1234S-00.dwg"), dest = Path.Combine(dir, "A1234Z-00.dwg");
            File.WriteAllLines(src, new[]
            {
                "LINE p1=0,0,0 p2=420,0,0", "LINE p1=420,0,0 p2=420,297,0", "LINE p1=420,297,0 p2=0,297,0", "LINE p1=0,297,0 p2=0,0,0",
                "TEXT pos=100,250,0 height=5 text=图纸文件目录",
                "TEXT pos=300,20,0 height=5 text=施工图",
                "TEXT pos=100,200,0 height=3 text=A1234S-01",
            });

            Assert.Equal("", Base.DWGS2Znew(src, dest, 2024, 5));

            Database db = new Database(false, true);
            db.ReadDwgFile(dest, FileShare.Read, true, "");
            List<Entity> ms = ModelSpace(db);
            Assert.Equal(4, ms.OfType<Line>().Count());
            Assert.Empty(ms.OfType<BlockReference>());
            Assert.Equal(new[] { "图纸文件目录", "竣工图", "A1234Z-01" }, ms.OfType<DBText>().Select(t => t.TextString));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ModBlockRef_TurnsTheDefinitionOfXxAboutXThroughItsOrigin()
        {
            Document doc = Drawing.Fresh();
            ObjectId xx = Draw.AddBlockTableRecord(doc.Database, "xx", new List<Entity> { new Line(new Point3d(0, 1, 0), new Point3d(3, 2, 0)) });
            new NewCMD().ModBlockRef();
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                Line line = (Line)tr.GetObject(((BlockTableRecord)tr.GetObject(xx, OpenMode.ForRead)).Cast<ObjectId>().Single(), OpenMode.ForRead);
                AssertPoint(new Point3d(0, 0, 1), line.StartPoint);
                AssertPoint(new Point3d(3, 0, 2), line.EndPoint);
                tr.Commit();
            }
        }
    }
}
