/*
 * Lets the user pick one of four circuit loops, then reads selected tower blocks from the active
 * drawing and draws a phase-sequence diagram for that loop. Each button passes a zero-based loop
 * index to ConnectWire2. ConnectWire2 builds Tower objects through GetTowers and GetPhase, groups
 * them by loop and sorts each group left to right by X. RerangePhase then calls Reverse on loops
 * where the phase order flips between neighbouring towers, and the chosen group goes to
 * DrawPhaseGraph. DrawPhaseGraph draws three polylines whose heights follow each phase's slot on
 * every tower, adds labels and tower marks, and lets the user drag the set into place. Tower
 * objects are shared by all four groups, but each group only reads and changes its own Loops
 * entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using QUANORO.MoveMultipleEntityJig;
using QUANORO.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO.ChangePhase.Forms
{
    /// <summary>
    /// Dialog with four loop buttons; the selection and drawing work lives in static methods, so
    /// ConnectWire2 can also be called without showing the form.
    /// </summary>
    public class FmChooseLoop : System.Windows.Forms.Form
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Stacked 48 units apart in InitializeComponent; each is wired to a handler that passes
        /// its zero-based loop index, btnLoop1 giving 0 through btnLoop4 giving 3.
        /// </summary>
        private System.Windows.Forms.Button btnLoop1;
        private System.Windows.Forms.Button btnLoop2;
        private System.Windows.Forms.Button btnLoop3;
        private System.Windows.Forms.Button btnLoop4;

        public FmChooseLoop()
        {
            InitializeComponent();
        }

        private void btnLoop1_Click(object sender, EventArgs e)
        {
            // DialogResult is set before the drawing work, so the result is OK even if the
            // selection is cancelled or nothing gets drawn.
            DialogResult = DialogResult.OK;
            ConnectWire2(0);
        }

        private void btnLoop2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            ConnectWire2(1);
        }

        private void btnLoop3_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            ConnectWire2(2);
        }

        private void btnLoop4_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            ConnectWire2(3);
        }

        public static void ConnectWire2(int lp)
        {
            
            // One group per loop index 0 to 3; a tower that carries several loops lands in several
            // groups.
            List<Tower>[] lps = new List<Tower>[] { new List<Tower>(), new List<Tower>(), new List<Tower>(), new List<Tower>() };

            List<Tower> towers = GetTowers();
            foreach (Tower ta in towers)
            {
                for (int i = 0; i < 4; i++)
                {
                    // A loop counts as present only once GetPhase has set its No from an
                    // attribute's loop number.
                    if (ta.Loops[i].No != -1)
                    {
                        lps[i].Add(ta);
                    }
                }
            }
            for (int i = 0; i < lps.Length; i++)
            {
                if (lps[i].Count > 0 && lps[i][0] != null)
                {
                    // Sorting by X puts each group in left-to-right order, which RerangePhase
                    // needs for its previous and next neighbours and DrawPhaseGraph needs for its
                    // row of base points.
                    lps[i] = lps[i].OrderBy(o => o.Pos.X).ToList();
                }
            }

            for (int i = 0; i < lps.Length; i++)
            {
                // Every group with at least two towers is rearranged, not only the chosen one;
                // each call touches only Loops[i] of its towers.
                if (lps[i].Count > 1) RerangePhase(lps[i], i);
            }

            // Nothing is drawn when the chosen loop has fewer than two towers, which includes a
            // cancelled selection, since GetTowers then returns an empty list.
            if (lps[lp].Count > 1)
            {
                DrawPhaseGraph(lps[lp], lp);
            }

        }

        /// <summary>
        /// Starts from a gantry end, or from the first tower when neither end is a gantry, and
        /// walks toward the other end. At the first tower of a circuit kind whose outer phases are
        /// crossed against its neighbour, it calls Reverse on the loop of that tower and of every
        /// tower farther along with exactly that class.
        /// </summary>
        private static void RerangePhase(List<Tower> loop, int lp)
        {
            // d1 and d2 become true once a single-circuit or double-circuit reversal has run, so
            // each kind is reversed at most once per call.
            bool d1 = false;
            bool d2 = false;

            if (loop[0].Class.Contains("架构"))
            {
                // Every tower after the gantry is tested, the last one included.
                // Contains("单回") also matches "单回架构", so a single-circuit gantry inside the run
                // can trip the test. The Reverse loop below only touches classes exactly equal to
                // "单回".
                for (int i = 1; i < loop.Count; i++)
                {
                    if (loop[i].Class.Contains("单回") && (!d1))
                    {
                        // A crossing means slot 0 of this tower equals slot 2 of its neighbour, or
                        // the other way round. For example, a neighbour ordered A,B,C and this
                        // tower ordered C,B,A gives Order[0] == "C" == neighbour Order[2].
                        d1 = (loop[i].Loops[lp].Order[0] == loop[i - 1].Loops[lp].Order[2] || loop[i].Loops[lp].Order[2] == loop[i - 1].Loops[lp].Order[0]);
                        // With aligned ends nothing is reversed, and the next tower of this kind
                        // is tested against its own neighbour.
                        if (!d1) continue;
                        for (int j = i; j < loop.Count; j++)
                        {
                            if (loop[j].Class == "单回")
                            {
                                loop[j].Loops[lp].Reverse();
                            }
                        }
                    }
                    if (loop[i].Class.Contains("双回") && (!d2))
                    {
                        d2 = (loop[i].Loops[lp].Order[0] == loop[i - 1].Loops[lp].Order[2] || loop[i].Loops[lp].Order[2] == loop[i - 1].Loops[lp].Order[0]);

                        if (!d2) continue;
                        for (int j = i; j < loop.Count; j++)
                        {
                            if (loop[j].Class == "双回")
                            {
                                loop[j].Loops[lp].Reverse();
                            }
                        }
                    }
                }
            }
            else if (loop[loop.Count - 1].Class.Contains("架构"))
            {
                // Gantry at the right end: the walk runs right to left, compares each tower with
                // its right neighbour and reverses from i back to the first tower.
                for (int i = loop.Count - 2; i >= 0; i--)
                {
                    if (loop[i].Class.Contains("单回") && (!d1))
                    {
                        d1 = (loop[i].Loops[lp].Order[0] == loop[i + 1].Loops[lp].Order[2] || loop[i].Loops[lp].Order[2] == loop[i + 1].Loops[lp].Order[0]);

                        if (!d1) continue;
                        for (int j = i; j >= 0; j--)
                        {
                            if (loop[j].Class == "单回")
                            {
                                loop[j].Loops[lp].Reverse();
                            }
                        }
                    }
                    if (loop[i].Class.Contains("双回") && (!d2))
                    {
                        d2 = (loop[i].Loops[lp].Order[0] == loop[i + 1].Loops[lp].Order[2] || loop[i].Loops[lp].Order[2] == loop[i + 1].Loops[lp].Order[0]);

                        if (!d2) continue;
                        for (int j = i; j >= 0; j--)
                        {
                            if (loop[j].Class == "双回")
                            {
                                loop[j].Loops[lp].Reverse();
                            }
                        }
                    }
                }
            }
            else if (loop[0].Class.Contains("单回"))
            {
                // No gantry at either end and the run starts single-circuit: only double-circuit
                // towers are tested, so single-circuit loops are never reversed here.
                for (int i = 1; i < loop.Count; i++)
                {
                    if (loop[i].Class.Contains("双回") && (!d2))
                    {
                        d2 = (loop[i].Loops[lp].Order[0] == loop[i - 1].Loops[lp].Order[2] || loop[i].Loops[lp].Order[2] == loop[i - 1].Loops[lp].Order[0]);

                        if (!d2) continue;
                        for (int j = i; j < loop.Count; j++)
                        {
                            if (loop[j].Class == "双回")
                            {
                                loop[j].Loops[lp].Reverse();
                            }
                        }
                    }
                }
            }
            else if (loop[0].Class.Contains("双回"))
            {
                // Mirror case: with a double-circuit start, only single-circuit towers are tested
                // and reversed.
                for (int i = 1; i < loop.Count; i++)
                {
                    if (loop[i].Class.Contains("单回") && (!d1))
                    {
                        d1 = (loop[i].Loops[lp].Order[0] == loop[i - 1].Loops[lp].Order[2] || loop[i].Loops[lp].Order[2] == loop[i - 1].Loops[lp].Order[0]);

                        if (!d1) continue;
                        for (int j = i; j < loop.Count; j++)
                        {
                            if (loop[j].Class == "单回")
                            {
                                loop[j].Loops[lp].Reverse();
                            }
                        }
                    }
                }
            }
            
        }


        private static void DrawPhaseGraph(List<Tower> loop, int lp)
        {
            List<Point3d> jidians = new List<Point3d>();
            //1. 绘制A, B, C三相图
            //加入1号塔为基准点
            jidians.Add(new Point3d(loop[0].Pos.X, loop[0].Pos.Y - 100.0, 0.0));
            // Base points sit on one row 100 units below the first tower, one at each tower's X.
            // With the first tower at Y=500 and towers at X=0, 40 and 95, the points are (0,400),
            // (40,400) and (95,400).
            for (int i = 1; i < loop.Count; i++)
            {
                jidians.Add(new Point3d(loop[i].Pos.X, jidians[0].Y, 0.0));
            }

            Point3dCollection apts = new Point3dCollection();
            Point3dCollection bpts = new Point3dCollection();
            Point3dCollection cpts = new Point3dCollection();
            for (int i = 0; i < loop.Count; i++)
            {
                // Each polyline follows one phase named by the first tower's slots. Its height at
                // every tower is the slot that phase holds there, so a change of order shows as
                // lines crossing.
                apts.Add(GetPhasePoint(loop[i], jidians[i], lp, loop[0].Loops[lp].Order[0]));
                bpts.Add(GetPhasePoint(loop[i], jidians[i], lp, loop[0].Loops[lp].Order[1]));
                cpts.Add(GetPhasePoint(loop[i], jidians[i], lp, loop[0].Loops[lp].Order[2]));

            }

            // Open ends get a 10-unit stub beyond the outermost tower; a gantry end gets none, so
            // the line stops at the gantry.
            if (!loop[0].Class.Contains("架构"))
            {
                apts.Insert(0, apts[0].Add(new Vector3d(-10.0, 0.0, 0.0)));
                bpts.Insert(0, bpts[0].Add(new Vector3d(-10.0, 0.0, 0.0)));
                cpts.Insert(0, cpts[0].Add(new Vector3d(-10.0, 0.0, 0.0)));
            }

            if (!loop[loop.Count - 1].Class.Contains("架构"))
            {
                apts.Add(apts[apts.Count - 1].Add(new Vector3d(10.0, 0.0, 0.0)));
                bpts.Add(bpts[bpts.Count - 1].Add(new Vector3d(10.0, 0.0, 0.0)));
                cpts.Add(cpts[cpts.Count - 1].Add(new Vector3d(10.0, 0.0, 0.0)));

            }

            //2.绘制每基塔的极点、线路方向和杆塔位置
            List<string> atxt = new List<string>();
            List<string> btxt = new List<string>();
            List<string> ctxt = new List<string>();
            for (int i = 0; i < loop.Count; i++)
            {
                // Phase letters per slot are drawn left of each tower mark, with slot 0 at the
                // bottom and slot 2 at the top.
                atxt.Add(loop[i].Loops[lp].Order[0]);
                btxt.Add(loop[i].Loops[lp].Order[1]);
                ctxt.Add(loop[i].Loops[lp].Order[2]);
            }
            List<string> x1txt = new List<string>();
            List<string> y1txt = new List<string>();
            List<string> z1txt = new List<string>();

            for (int i = 0; i < loop.Count; i++)
            {
                // Position names follow the slot mapping in GetTowers: unreversed single-circuit
                // slot 0 is the right phase and slot 2 the left, and Reversed swaps the outer two.
                // The x1, y1 and z1 lists label slots 0, 1 and 2.
                if (loop[i].Class == "单回")
                {
                    if (loop[i].Loops[lp].Reversed)
                    {
                        x1txt.Add("左边相");
                        y1txt.Add("中相");
                        z1txt.Add("右边相");
                    }
                    else
                    {
                        z1txt.Add("左边相");
                        y1txt.Add("中相");
                        x1txt.Add("右边相");
                    }
                }
                else if (loop[i].Class == "双回")
                {
                    if (loop[i].Loops[lp].Reversed)
                    {
                        x1txt.Add("下相");
                        y1txt.Add("中相");
                        z1txt.Add("上相");
                    }
                    else
                    {
                        z1txt.Add("下相");
                        y1txt.Add("中相");
                        x1txt.Add("上相");
                    }
                }
                else
                {
                    // Gantries get empty position labels so that all six label lists stay aligned
                    // with the tower index.
                    z1txt.Add("");
                    y1txt.Add("");
                    x1txt.Add("");
                }
            }



            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // The jig's base point is the bottom end of the first tower mark, 12 units below
                // the first base point.
                JigMoveMultipleEntity jig = new JigMoveMultipleEntity(new Point3d(jidians[0].X, jidians[0].Y - 12.0, 0));

                // Layers and linetypes are prepared before the transaction opens, so the B相 and C相
                // polylines draw with DASHDOT and DASHED2.
                FmInsertTa.AddPhaseLayer();
                FmInsertTa.LoadLinetype("DASHDOT");
                FmInsertTa.LoadLinetype("DASHED2");
                FmInsertTa.SetLayerLinetype("B相", "DASHDOT");
                FmInsertTa.SetLayerLinetype("C相", "DASHED2");
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Editor ed;
                Database db = doc.Database;
                List<Entity> entities = new List<Entity>();
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    if (doc == null) return;
                    ed = doc.Editor;
                    BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    TextStyleTable tt = trans.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                    // The HZ text style must exist in the drawing, because every label uses it.
                    TextStyleTableRecord ttr1 = trans.GetObject(tt["HZ"], OpenMode.ForRead) as TextStyleTableRecord;
                    //此处是控制唯一的字体
                    ObjectId textStyleId = ttr1.Id;

                    for (int i = 0; i < jidians.Count; i++)
                    {
                        // A vertical mark spans 12 units above and below the base point, so it
                        // covers all three slot heights at -5.5, 0 and +5.5.
                        Point3d jb = new Point3d(jidians[i].X, jidians[i].Y - 12.0, 0.0);
                        Point3d jt = new Point3d(jidians[i].X, jidians[i].Y + 12.0, 0.0);
                        entities.Add(Draw.AddLineEnt(jb, jt));

                        // Label offsets from each slot point: phase letters sit 2.2 to the left,
                        // position names 1.0 to the right, and both sit 0.5 up.
                        Vector3d v1 = new Vector3d(-2.2, 0.5, 0.0);
                        Vector3d v2 = new Vector3d(1.0, 0.5, 0.0);
                        Point3d pa = new Point3d(jidians[i].X, jidians[i].Y - 5.5, 0.0);
                        Point3d pc = new Point3d(jidians[i].X, jidians[i].Y + 5.5, 0.0);
                        double th = 2.5;
                        entities.Add(Draw.DBText(ctxt[i], pc.Add(v1), th, textStyleId, 0.8, 0));
                        entities.Add(Draw.DBText(btxt[i], jidians[i].Add(v1), th, textStyleId, 0.8, 0));
                        entities.Add(Draw.DBText(atxt[i], pa.Add(v1), th, textStyleId, 0.8, 0));

                        entities.Add(Draw.DBText(z1txt[i], pc.Add(v2), th, textStyleId, 0.8, 0));
                        entities.Add(Draw.DBText(y1txt[i], jidians[i].Add(v2), th, textStyleId, 0.8, 0));
                        entities.Add(Draw.DBText(x1txt[i], pa.Add(v2), th, textStyleId, 0.8, 0));
                    }

                    //绘制三相图形
                    Polyline2d apl = Draw.Add2DPoly(apts);
                    // The layer is the first tower's phase letter plus 相, so phase "A" goes on
                    // layer "A相".
                    apl.Layer = loop[0].Loops[lp].Order[0] + "相";
                    Polyline2d bpl = Draw.Add2DPoly(bpts);
                    bpl.Layer = loop[0].Loops[lp].Order[1] + "相";
                    Polyline2d cpl = Draw.Add2DPoly(cpts);
                    cpl.Layer = loop[0].Loops[lp].Order[2] + "相";

                    // B相 and C相 get different linetype scales so their dash patterns read at this
                    // drawing size; A相 keeps its default.
                    if (apl.Layer == "B相") apl.LinetypeScale = 3;
                    else if (apl.Layer == "C相") apl.LinetypeScale = 0.3;

                    if (bpl.Layer == "B相") bpl.LinetypeScale = 3;
                    else if (bpl.Layer == "C相") bpl.LinetypeScale = 0.3;

                    if (cpl.Layer == "B相") cpl.LinetypeScale = 3;
                    else if (cpl.Layer == "C相") cpl.LinetypeScale = 0.3;

                    entities.Add(apl);
                    entities.Add(bpl);
                    entities.Add(cpl);

                    foreach (Entity entity in entities)
                    {
                        jig.AddEntity(entity);
                    }
                    // The user drags the whole diagram; the jig collects every label, mark and
                    // polyline so they all move together.
                    PromptResult res = Application.DocumentManager.MdiActiveDocument.Editor.Drag(jig);
                    // Entities are appended only when the drag ends with OK. On cancel they never
                    // enter the database, although the transaction is still committed.
                    if (res.Status == PromptStatus.OK)
                    {
                        jig.TransformEntities();
                        foreach (Entity entity in entities)
                        {
                            Draw.AppendEntity(entity);
                        }
                    }
                    ed.Regen();
                    trans.Commit();
                }
            }

        }


        /// <summary>
        /// Returns the point for phase ph on tower ta: slots 0, 1 and 2 give Y offsets of -5.5, 0
        /// and +5.5 from the base point. A phase missing from the tower's order falls back to slot
        /// 0.
        /// </summary>
        private static Point3d GetPhasePoint(Tower ta, Point3d jidian, int lp, string ph)
        {
            int i = 0;
            for (int j = 0; j < 3; j++)
            {
                if (ta.Loops[lp].Order[j] == ph)
                {
                    i = j;
                    break;
                }
            }
            return new Point3d(jidian.X, jidian.Y + i * 5.5 - 5.5, 0.0);
        }


        /// <summary>
        /// Prompts for a selection and turns each accepted tower block into a Tower. It returns an
        /// empty list when there is no active document or the prompt is not OK.
        /// </summary>
        public static List<Tower> GetTowers()
        {
            List<Tower> towers = new List<Tower>();
            // Only blocks with these names are read: single-circuit, double-circuit and the two
            // gantry kinds, each in an L and an R variant.
            List<string> jts = new List<string>() { "JL", "JR", "SJL", "SJR", "SJGL", "SJGR", "JGL", "JGR" };


            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed;
            Database db = doc.Database;

            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    if (doc == null) return towers;
                    ed = doc.Editor;

                    PromptSelectionResult pr = ed.GetSelection();
                    if (pr.Status != PromptStatus.OK) return towers;

                    SelectionSet ss = pr.Value;
                    ObjectId[] ids = ss.GetObjectIds();

                    foreach (ObjectId id in ids)
                    {
                        // The exact type is compared, so only plain block references pass.
                        if (trans.GetObject(id, OpenMode.ForRead).GetType() != typeof(BlockReference)) continue;
                        BlockReference bkr = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (!jts.Contains(bkr.Name)) continue;
                        BlockTableRecord br = trans.GetObject(bkr.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
                        AttributeReference abr1 = trans.GetObject(bkr.AttributeCollection[2], OpenMode.ForRead) as AttributeReference;
                        Tower ta = new Tower();

                        if (bkr.Name == "JR" || bkr.Name == "JL")
                        {
                            ta.Class = "单回";
                            foreach (ObjectId attId in bkr.AttributeCollection)
                            {
                                AttributeReference abr = trans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                                switch (abr.Tag.ToString())
                                {
                                    case "塔号": ta.ID = abr.TextString; break;
                                    case "塔型": ta.Type = abr.TextString; break;
                                    // G1 is the right phase in slot 0 and G2 the left phase in
                                    // slot 2. G3 to G5 all write slot 1, so a later middle
                                    // attribute overwrites an earlier one for the same loop.
                                    case "G1": GetPhase(abr.TextString, bkr.Position, "右边相", 0, ta); break;
                                    case "G2": GetPhase(abr.TextString, bkr.Position, "左边相", 2, ta); break;
                                    case "G3": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                    case "G4": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                    case "G5": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                }
                            }
                        }
                        else if (bkr.Name == "SJR" || bkr.Name == "SJL")
                        {
                            // G1 to G3 and G4 to G6 are two upper, middle and lower sets mapped to
                            // slots 0, 1 and 2; the loop number inside each attribute text decides
                            // which Loops entry receives it.
                            ta.Class = "双回";
                            foreach (ObjectId attId in bkr.AttributeCollection)
                            {
                                AttributeReference abr = trans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                                switch (abr.Tag.ToString())
                                {
                                    case "塔号": ta.ID = abr.TextString; break;
                                    case "塔型": ta.Type = abr.TextString; break;
                                    case "G1": GetPhase(abr.TextString, bkr.Position, "上相", 0, ta); break;
                                    case "G2": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                    case "G3": GetPhase(abr.TextString, bkr.Position, "下相", 2, ta); break;
                                    case "G4": GetPhase(abr.TextString, bkr.Position, "上相", 0, ta); break;
                                    case "G5": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                    case "G6": GetPhase(abr.TextString, bkr.Position, "下相", 2, ta); break;
                                }
                            }
                        }
                        else if (bkr.Name == "SJGR" || bkr.Name == "SJGL")
                        {
                            // Gantry classes contain 架构, which RerangePhase and DrawPhaseGraph
                            // test to find the ends of a run. Gantries read no 塔型 attribute.
                            ta.Class = "双回架构";
                            foreach (ObjectId attId in bkr.AttributeCollection)
                            {
                                AttributeReference abr = trans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                                switch (abr.Tag.ToString())
                                {
                                    case "塔号": ta.ID = abr.TextString; break;
                                    case "G1": GetPhase(abr.TextString, bkr.Position, "右相", 0, ta); break;
                                    case "G2": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                    case "G3": GetPhase(abr.TextString, bkr.Position, "左相", 2, ta); break;
                                    case "G4": GetPhase(abr.TextString, bkr.Position, "右相", 0, ta); break;
                                    case "G5": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                    case "G6": GetPhase(abr.TextString, bkr.Position, "左相", 2, ta); break;
                                }
                            }
                        }
                        else if (bkr.Name == "JGR" || bkr.Name == "JGL")
                        {
                            // Single-circuit gantry: one set of right, middle and left attributes.
                            ta.Class = "单回架构";
                            foreach (ObjectId attId in bkr.AttributeCollection)
                            {
                                AttributeReference abr = trans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                                switch (abr.Tag.ToString())
                                {
                                    case "塔号": ta.ID = abr.TextString; break;
                                    case "G1": GetPhase(abr.TextString, bkr.Position, "右相", 0, ta); break;
                                    case "G2": GetPhase(abr.TextString, bkr.Position, "中相", 1, ta); break;
                                    case "G3": GetPhase(abr.TextString, bkr.Position, "左相", 2, ta); break;
                                }
                            }
                        }

                        // Every block with an accepted name is added, even if none of its
                        // attributes carried a loop number.
                        towers.Add(ta);
                    }

                    trans.Commit();
                }
            }
            return towers;
        }

        private static void GetPhase(string proper, Point3d o, string pos, int ord, Tower ta)
        {
            string[] propers = proper.Split(new char[] { ',' });
            // Pos is set to the block position on every call, so it is filled even when the text
            // holds only an offset.
            ta.Pos = o;

            // The first two comma-separated fields are an X,Y offset from the block's insertion
            // point, which gives the conductor point.
            Point3d jp = o.Add(new Vector3d(double.Parse(propers[0]), double.Parse(propers[1]), 0.0));
            if (propers.Length > 2)
            {
                // Example: text "3.5,-2,B,2" gives offset (3.5,-2), loop index 1, and stores B in
                // slot ord with the position name pos.
                int ind = int.Parse(propers[3]) - 1;
                ta.Loops[ind].No = ind;
                // A letter other than A, B or C still marks the loop as present but stores no
                // phase.
                if (propers[2] == "A")
                {
                    ta.Loops[ind].A = jp;
                    ta.Loops[ind].Pos["A"] = pos;
                    ta.Loops[ind].Order[ord] = "A";
                }
                if (propers[2] == "B")
                {
                    ta.Loops[ind].B = jp;
                    ta.Loops[ind].Pos["B"] = pos;
                    ta.Loops[ind].Order[ord] = "B";
                }
                if (propers[2] == "C")
                {
                    ta.Loops[ind].C = jp;
                    ta.Loops[ind].Pos["C"] = pos;
                    ta.Loops[ind].Order[ord] = "C";
                }
            }
        }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only when called from Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnLoop1 = new System.Windows.Forms.Button();
            this.btnLoop2 = new System.Windows.Forms.Button();
            this.btnLoop3 = new System.Windows.Forms.Button();
            this.btnLoop4 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnLoop1
            // 
            this.btnLoop1.Location = new System.Drawing.Point(31, 12);
            this.btnLoop1.Name = "btnLoop1";
            this.btnLoop1.Size = new System.Drawing.Size(114, 42);
            this.btnLoop1.TabIndex = 0;
            this.btnLoop1.Text = "回路 1";
            this.btnLoop1.UseVisualStyleBackColor = true;
            this.btnLoop1.Click += new System.EventHandler(this.btnLoop1_Click);
            // 
            // btnLoop2
            // 
            this.btnLoop2.Location = new System.Drawing.Point(31, 60);
            this.btnLoop2.Name = "btnLoop2";
            this.btnLoop2.Size = new System.Drawing.Size(114, 42);
            this.btnLoop2.TabIndex = 1;
            this.btnLoop2.Text = "回路 2";
            this.btnLoop2.UseVisualStyleBackColor = true;
            this.btnLoop2.Click += new System.EventHandler(this.btnLoop2_Click);
            // 
            // btnLoop3
            // 
            this.btnLoop3.Location = new System.Drawing.Point(31, 108);
            this.btnLoop3.Name = "btnLoop3";
            this.btnLoop3.Size = new System.Drawing.Size(114, 42);
            this.btnLoop3.TabIndex = 2;
            this.btnLoop3.Text = "回路 3";
            this.btnLoop3.UseVisualStyleBackColor = true;
            this.btnLoop3.Click += new System.EventHandler(this.btnLoop3_Click);
            // 
            // btnLoop4
            // 
            this.btnLoop4.Location = new System.Drawing.Point(31, 156);
            this.btnLoop4.Name = "btnLoop4";
            this.btnLoop4.Size = new System.Drawing.Size(114, 42);
            this.btnLoop4.TabIndex = 3;
            this.btnLoop4.Text = "回路 4";
            this.btnLoop4.UseVisualStyleBackColor = true;
            this.btnLoop4.Click += new System.EventHandler(this.btnLoop4_Click);
            // 
            // FmChooseLoop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(169, 209);
            this.Controls.Add(this.btnLoop4);
            this.Controls.Add(this.btnLoop3);
            this.Controls.Add(this.btnLoop2);
            this.Controls.Add(this.btnLoop1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FmChooseLoop";
            this.Text = "FmChooseLoop";
            this.ResumeLayout(false);

        }



        #endregion

    }
}
