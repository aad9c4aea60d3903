using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GIM.Project;
using Xunit;
using static QUANORO.Tests.Drawing;

namespace QUANORO.Tests
{
    /// <summary>GIM package import (GIMPKGT), string import (GIMString2) and tower .mod (tower-mod).</summary>
    public class GimTests
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        // Tower model, mm: heights 24 m (head B1, leg L24) and 30 m (B1+B2, leg L30); each leg has
        // sub-legs S0 (no reduction) and S1 (1 m shorter). Foot of the 30 m tower at Z = 0.
        const string Mod = @"NOMINALHEIGHT = 24000,B1,L24
NOMINALHEIGHT = 30000,B2,L30
BODY = B1,6000
NODE = 1,0,0,36000
NODE = 2,0,0,30000
NODE = 3,3000,0,30000
BODY = B2,6000
NODE = 2,0,0,30000
NODE = 4,0,0,24000
LEG = L24,18000,18000
NODE = 2,0,0,30000
NODE = 5,0,0,12000
SUBLEG = S0,0
NODE = 5,0,0,12000
NODE = 6,0,0,6000
SUBLEG = S1,-1000
NODE = 5,0,0,12000
NODE = 6,0,0,7000
LEG = L30,18000,18000
NODE = 4,0,0,24000
NODE = 5,0,0,6000
SUBLEG = S0,0
NODE = 5,0,0,6000
NODE = 6,0,0,0
SUBLEG = S1,-1000
NODE = 5,0,0,6000
NODE = 6,0,0,1000
ARM = 1,2
ARM = 2,3
ARM = 2,4
ARM = 2,5
ARM = 4,5
ARM = 5,6";

        static readonly Matrix3d Rx180 = Matrix3d.Rotation(Math.PI, Vector3d.XAxis, Point3d.Origin);
        static Matrix3d Move(double x, double y, double z) { return Matrix3d.Displacement(new Vector3d(x, y, z)); }

        // 16 numbers, column by column, as SOLIDMAT.
        static string M(Matrix3d m)
        {
            return string.Join(",", Enumerable.Range(0, 16).Select(i => m[i % 4, i / 4].ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
        }

        static void W(string dir, string file, params string[] lines)
        {
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, file), lines);
        }

        // One strain section: towers t1 and t2 (each with string s and bored pile b), then wire w0.
        // The string is one triangle 0.1 m wide and 2 m tall, turned over to hang from (3,0,30).
        static string Package()
        {
            string pkg = Path.Combine(Path.GetTempPath(), "gim" + Guid.NewGuid().ToString("N"));
            string cbm = Path.Combine(pkg, "CBM"), dev = Path.Combine(pkg, "DEV"), phm = Path.Combine(pkg, "PHM"), mod = Path.Combine(pkg, "MOD");
            W(cbm, "project.cbm", "TYPE = PROJECT", "SUBSYSTEM = f1.cbm");
            W(cbm, "f1.cbm", "TYPE = F1System", "SECTIONS.NUM = 1", "SECTION0 = f2.cbm");
            W(cbm, "f2.cbm", "TYPE = F2System", "STRAINSECTIONS.NUM = 1", "STRAINSECTION0 = f3.cbm");
            W(cbm, "f3.cbm", "TYPE = F3System", "GROUPS.NUM = 3", "GROUP0 = t1.cbm", "GROUP1 = t2.cbm", "GROUP2 = w.cbm");
            foreach (var t in new[] { new[] { "t1.cbm", "30,114,100,90" }, new[] { "t2.cbm", "30.003,114.003,105,180" } })
                W(cbm, t[0], "TYPE = F4System", "GROUPTYPE = TOWER", "TOWER = zm.cbm", "BLHA = " + t[1],
                    "STRINGS.NUM = 1", "STRING0 = s.cbm", "BASES.NUM = 1", "BASE0 = b.cbm");
            W(cbm, "w.cbm", "TYPE = F4System", "GROUPTYPE = WIRE", "SUBDEVICES.NUM = 1", "SUBDEVICE0 = w0.cbm");
            W(cbm, "w0.cbm", "TYPE = WIRE", "POINTER = wire.dev", "SPLIT = 1", "K = 0.00008",
                "PT0.BLHA = 30,114,100,90", "PT0.MAT0 = " + M(Move(3, 0, 28)), "PT1.BLHA = 30.003,114.003,105,180", "PT1.MAT0 = " + M(Move(3, 0, 28)));
            W(cbm, "zm.cbm", "TYPE = F4Device", "POINTER = zm.dev", "BASEFAMILY = zm.fam");
            W(cbm, "s.cbm", "TYPE = F4Device", "POINTER = s.dev", "MATRIX = " + M(Move(3, 0, 30)));
            W(cbm, "b.cbm", "TYPE = F4Device", "POINTER = b.dev");
            W(dev, "zm.fam", "NOMINALHEIGHT = H = 30,");
            W(dev, "zm.dev", "SOLIDS.NUM = 1", "SOLID0 = zm.phm");
            W(dev, "s.dev", "SOLIDS.NUM = 1", "SOLID0 = ins.dev", "SOLIDMAT0 = " + M(Rx180));
            W(dev, "ins.dev", "SOLIDS.NUM = 1", "SOLID0 = ins.phm");
            W(dev, "b.dev", "SOLIDS.NUM = 1", "SOLID0 = b.phm");
            W(dev, "wire.dev", "TYPE = WIRE");
            W(phm, "zm.phm", "SOLIDS.NUM = 1", "SOLID0 = zm.mod");
            W(phm, "ins.phm", "SOLIDS.NUM = 1", "SOLID0 = ins.stl", "SOLIDMAT0 = " + M(Matrix3d.Identity));
            W(phm, "b.phm", "SOLIDS.NUM = 1", "SOLID0 = pile.mod");
            W(mod, "zm.mod", Mod);
            W(mod, "pile.mod", "TYPE = 灌注桩单桩基础", "H1 = 1000", "H2 = 500", "H3 = 6000", "H4 = 0", "d = 1000", "D = 1600");
            // Binary STL, mm: 80-byte header, count, then normal + 3 vertices + attribute word.
            using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(mod, "ins.stl"))))
            {
                bw.Write(new byte[80]);
                bw.Write(1u);
                foreach (float v in new float[] { 0, 1, 0, 0, 0, 0, 100, 0, 0, 0, 0, 2000 }) bw.Write(v);
                bw.Write((ushort)0);
            }
            return pkg;
        }

        // GIMModel is internal to QUANORO.
        static void GimModel(string method, params object[] args)
        {
            typeof(GIMParser).Assembly.GetType("QUANORO.GIMModel").GetMethod(method).Invoke(null, args);
        }

        // Gauss-Krüger, CGCS2000, 3° zone about 114°E: t1 (30°N 114°E) on the central meridian.
        static readonly Point3d T1 = new Point3d(500000, 3320113.3978, 100), T2 = new Point3d(500289.4501, 3320445.9590, 105);

        static void Box(Entity e, Point3d min, Point3d max)
        {
            AssertPoint(min, e.GeometricExtents.MinPoint, 1e-3);
            AssertPoint(max, e.GeometricExtents.MaxPoint, 1e-3);
        }

        [Fact]
        public void GIMPKGT_DrawsBothTowersWithStringsPilesAndTheWire()
        {
            Document doc = Drawing.Fresh();
            new GIMParser(Package());

            List<Entity> ents = ModelSpace(doc.Database);
            var towers = ents.OfType<BlockReference>().Where(r => r.Name == "zm.mod30000").ToList();
            var strings = ents.OfType<BlockReference>().Where(r => r.Name == "ins.stl").ToList();
            var piles = ents.OfType<BlockReference>().Where(r => r.Name.StartsWith("灌注桩单桩基础")).ToList();
            Assert.Equal(2, towers.Count);
            Assert.Equal(2, strings.Count);
            Assert.Equal(2, piles.Count);
            // t1 has bearing 90° (no turn); t2 (bearing 180°) is turned 90° anticlockwise, so its cross-arm points north.
            // 30 m height: bodies B1+B2, leg L30 and sub-leg S0 (reduction 0), foot at the surveyed height.
            Box(towers[0], T1, T1 + new Vector3d(3, 0, 36));
            Box(towers[1], T2, T2 + new Vector3d(0, 3, 36));
            Box(strings[0], T1 + new Vector3d(3, 0, 28), T1 + new Vector3d(3.1, 0, 30));
            Box(strings[1], T2 + new Vector3d(0, 3, 28), T2 + new Vector3d(0, 3.1, 30));
            // Pile 1 + 0.5 + 6 m deep, widest 1.6 m, top at the tower foot.
            Box(piles[0], T1 + new Vector3d(-0.8, -0.8, -7.5), T1 + new Vector3d(0.8, 0.8, 0));
            Box(piles[1], T2 + new Vector3d(-0.8, -0.8, -7.5), T2 + new Vector3d(0.8, 0.8, 0));
            Polyline3d wire = ents.OfType<Polyline3d>().Single();
            AssertPoint(T1 + new Vector3d(3, 0, 28), wire.StartPoint, 1e-3);
            AssertPoint(T2 + new Vector3d(0, 3, 28), wire.EndPoint, 1e-3);
        }

        [Fact]
        public void GIMString2_WalksTheStringCbmAndInsertSTLPlacesEachSolidByItsMatrices()
        {
            string pkg = Package();
            // Device matrix: a turn about a slanted axis and a move; part matrices: one with the Y turn at
            // 90° (X and Z turns then share one axis), one general.
            Matrix3d m1 = Move(5, 6, 7) * Matrix3d.Rotation(0.7, new Vector3d(1, 2, 3), Point3d.Origin);
            Matrix3d[] parts = { Move(1, 0, 0) * Matrix3d.Rotation(Math.PI / 2, Vector3d.YAxis, Point3d.Origin) * Matrix3d.Rotation(0.4, Vector3d.XAxis, Point3d.Origin),
                                 Move(0, 2, 0) * Matrix3d.Rotation(2, new Vector3d(-1, 0.5, 2), Point3d.Origin) };
            W(Path.Combine(pkg, "CBM"), "s2.cbm", "TYPE = F4Device", "POINTER = s2.dev", "MATRIX = " + M(m1));
            W(Path.Combine(pkg, "DEV"), "s2.dev", "SOLIDS.NUM = 2", "SOLID0 = ins.dev", "SOLIDMAT0 = " + M(parts[0]), "SOLID1 = ins.dev", "SOLIDMAT1 = " + M(parts[1]));
            Document doc = Drawing.Fresh();

            // As GIMString2 after the file dialog.
            FileInfo file = new FileInfo(Path.Combine(pkg, "CBM", "s2.cbm"));
            string pathDev = file.Directory.FullName.Replace("CBM", "DEV") + "\\";
            string pathPhm = file.Directory.FullName.Replace("CBM", "PHM") + "\\";
            string pathMod = file.Directory.FullName.Replace("CBM", "MOD") + "\\";
            TowerDevice dy = new TowerDevice(file.FullName);
            Dev d1 = new Dev(pathDev + dy.Pointer);
            Assert.Equal(2, d1.ModelNum);
            foreach (SolidModel sm in d1.SolidModels)
            {
                List<Matrix3d> matrixes = new List<Matrix3d>();
                if (!dy.Matrix.Equals(Matrix3d.Identity)) matrixes.Add(dy.Matrix);
                Dev d3 = new Dev(pathDev + sm.Model);
                if (!sm.Matrix.Equals(Matrix3d.Identity)) matrixes.Add(sm.Matrix);
                Phm p2 = new Phm(pathPhm + d3.SolidModels[0].Model);
                if (!p2.SolidModels[0].Matrix.Equals(Matrix3d.Identity)) matrixes.Add(p2.SolidModels[0].Matrix);
                GimModel("InsertSTL", pathMod + p2.SolidModels[0].Model, p2.SolidModels[0].Model, matrixes, null);
            }

            // Without a position InsertSTL turns the result -90° about Z (bearing 0).
            var refs = ModelSpace(doc.Database).OfType<BlockReference>().ToList();
            Assert.Equal(2, refs.Count);
            for (int i = 0; i < 2; i++)
            {
                Matrix3d all = Matrix3d.Rotation(-Math.PI / 2, Vector3d.ZAxis, Point3d.Origin) * m1 * parts[i];
                Point3d[] v = { Point3d.Origin.TransformBy(all), new Point3d(0.1, 0, 0).TransformBy(all), new Point3d(0, 0, 2).TransformBy(all) };
                Box(refs[i], new Point3d(v.Min(p => p.X), v.Min(p => p.Y), v.Min(p => p.Z)), new Point3d(v.Max(p => p.X), v.Max(p => p.Y), v.Max(p => p.Z)));
            }
        }

        [Fact]
        public void InsertDevice_DrawsThePartsOfTheFamilysAssemblyAtTheSurveyedPoint()
        {
            string pkg = Package();
            W(Path.Combine(pkg, "CBM"), "sd.cbm", "TYPE = F4Device", "POINTER = s.dev", "BASEFAMILY = s.fam");
            W(Path.Combine(pkg, "DEV"), "s.fam", "NOMINALHEIGHT = H = 0,");
            Document doc = Drawing.Fresh();
            // s.fam -> s.dev (DEV) -> ins.dev, turned over -> ins.phm (PHM) -> ins.stl (MOD).
            GimModel("InsertDevice", new TowerDevice(Path.Combine(pkg, "CBM", "sd.cbm")), new BLHA("30,114,100,90"));
            Box(ModelSpace(doc.Database).OfType<BlockReference>().Single(), T1 + new Vector3d(0, 0, -2), T1 + new Vector3d(0.1, 0, 0));
        }

        [Fact]
        public void InsertBase_PilesLessThanAMetreApartGetTheirOwnBlocks()
        {
            string mod = Path.Combine(Package(), "MOD");
            W(mod, "pile2.mod", "TYPE = 灌注桩单桩基础", "H1 = 1000", "H2 = 500", "H3 = 6400", "H4 = 0", "d = 1000", "D = 1600");
            Document doc = Drawing.Fresh();
            foreach (string pile in new[] { "pile.mod", "pile2.mod" })
                GimModel("InsertBase", new GIM.Models.Base.BaseGuanZhu(Path.Combine(mod, pile)), new BLHA("30,114,100,90"), Matrix3d.Identity);
            var piles = ModelSpace(doc.Database).OfType<BlockReference>().ToList();
            Box(piles[0], T1 + new Vector3d(-0.8, -0.8, -7.5), T1 + new Vector3d(0.8, 0.8, 0));
            Box(piles[1], T1 + new Vector3d(-0.8, -0.8, -7.9), T1 + new Vector3d(0.8, 0.8, 0));
        }

        [Fact]
        public void TowerMod_FmTowerInsertsTheBodiesLegAndSubLegOfTheChosenHeight()
        {
            string mod = Path.Combine(Path.GetTempPath(), "zm" + Guid.NewGuid().ToString("N") + ".mod");
            File.WriteAllText(mod, Mod);
            Document doc = Drawing.Fresh("10,20,0");
            Tower.FmTower fm = new Tower.FmTower();
            // "插入到CAD" before any model is open inserts nothing.
            typeof(Tower.FmTower).GetMethod("btnInsertTower_Click", Hidden).Invoke(fm, new object[] { null, EventArgs.Empty });
            Assert.Empty(ModelSpace(doc.Database));

            // "打开Mod": answer the file dialog (Mono's own dialog form) with the .mod. The dialog opens in the folder
            // last used (kept in ~/.mono/mwf_config) or ~/Desktop, and refuses any file while that folder is missing,
            // so the .mod's folder is typed first. A message box or a dialog still open after the answer ends the
            // dialog and fails the test.
            string failure = null;
            bool answered = false;
            EventHandler pick = (s, e) =>
            {
                Form[] open = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray();
                Form box = open.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"), dlg = open.FirstOrDefault(f => f.GetType().Name == "DialogForm");
                if (box != null) { failure = (string)box.GetType().GetField("msgbox_text", Hidden).GetValue(box); box.Close(); return; }
                if (dlg == null || dlg.DialogResult != DialogResult.None) return;
                if (answered) { failure = failure ?? "The file dialog stayed open."; dlg.DialogResult = DialogResult.Cancel; return; }
                answered = true;
                object owner = dlg.GetType().GetField("owner", Hidden).GetValue(dlg);
                foreach (string name in new[] { Path.GetDirectoryName(mod), mod })
                {
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Hidden).GetValue(owner)).Text = name;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", Hidden).GetValue(owner)).PerformClick();
                }
            };
            System.Windows.Forms.Application.Idle += pick;
            try { typeof(Tower.FmTower).GetMethod("btnOpenMod_Click", Hidden).Invoke(fm, new object[] { null, EventArgs.Empty }); }
            finally { System.Windows.Forms.Application.Idle -= pick; }
            Assert.Null(failure);

            ComboBox height = (ComboBox)typeof(Tower.FmTower).GetField("combHeight", Hidden).GetValue(fm);
            ComboBox subLeg = (ComboBox)typeof(Tower.FmTower).GetField("combSubleg", Hidden).GetValue(fm);
            Assert.Equal(new object[] { "24000", "30000" }, height.Items.Cast<object>());
            Assert.Equal("24000", height.SelectedItem);
            Assert.Equal(new object[] { 0.0, -1000.0 }, subLeg.Items.Cast<object>());
            subLeg.SelectedIndex = 1;
            // "插入到CAD" at the typed point 10,20,0.
            typeof(Tower.FmTower).GetMethod("btnInsertTower_Click", Hidden).Invoke(fm, new object[] { null, EventArgs.Empty });

            BlockReference tower = ModelSpace(doc.Database).OfType<BlockReference>().Single();
            // 24 m: head B1 only (two members), leg L24 and its sub-leg S1, whose foot is at 7 m.
            Box(tower, new Point3d(10, 20, 7), new Point3d(13, 20, 36));
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTableRecord def = (BlockTableRecord)tr.GetObject(tower.BlockTableRecord, OpenMode.ForRead);
                Assert.Equal(4, def.Cast<ObjectId>().Count());
                tr.Commit();
            }
        }
    }
}
