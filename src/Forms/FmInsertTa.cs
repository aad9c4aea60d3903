/*
 * Inserts and wires tower blocks in the active AutoCAD drawing from a small palette of pictures
 * and buttons. Picture clicks open a dialog for one tower type. The two drawing buttons hide the
 * form, run a static routine against the drawing and then show the form again. ConnectWire and
 * DrawOff follow one pattern: lock the document, make sure the phase layers and linetypes exist,
 * read tower attributes whose tag contains G into point collections by phase and loop, and then
 * add sagging arcs on the A, B and C phase layers in a second transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO.Forms
{
    public partial class FmInsertTa : Form
    {
        public FmInsertTa()
        {
            InitializeComponent();
        }

      
        /// <summary>
        /// Each picture handler opens its tower dialog modally, so this palette is blocked until
        /// that dialog closes.
        /// </summary>
        private void picJL_DoubleClick(object sender, EventArgs e)
        {
            FmJL fmJL = new FmJL();
            fmJL.ShowDialog();
        }

        /// <summary>
        /// Hiding the form hands the drawing window to the selection prompt inside ConnectWire.
        /// Show runs after ConnectWire returns, whether or not anything was drawn.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            this.Hide();
            ConnectWire();
            this.Show();
        }

        /// <summary>
        /// Draws lead-out arcs for one picked tower. Each loop's A, B and C attachment point gets
        /// an arc to a point 25 units beside the tower, on the side the user clicks.
        /// </summary>
        public static void DrawOff()
        {
            // The lock is held for the whole method, so it also covers the separate transactions
            // in AddPhaseLayer, LoadLinetype and SetLayerLinetype, which write the layer and
            // linetype tables.
            DocumentLock docLock = Application.DocumentManager.MdiActiveDocument.LockDocument();
            using (docLock)
            {
                AddPhaseLayer();
                LoadLinetype("DASHDOT");
                LoadLinetype("DASHED2");
                // SetLayerLinetype looks the layer up by name and assigns only linetypes already
                // in the drawing, so AddPhaseLayer and LoadLinetype have to run before it.
                SetLayerLinetype("B相", "DASHDOT");
                SetLayerLinetype("C相", "DASHED2");

                List<string> towerBlockNames = new List<string> { "JL", "JR", "SJL", "SJR", "SJGL", "SJGR", "JGL", "JGR" };
               
                // These are slots indexed by loop 0..3 for phases A, B and C. A slot that no
                // attribute fills stays at the origin, and the drawing loop reads that as no loop.
                Point3d[] pts = new Point3d[4];
                Point3d[] pts1 = new Point3d[4];
                Point3d[] pts2 = new Point3d[4];

                Point3d pos = new Point3d();

                // Stays true when the side prompt is cancelled, so the leads then go to the left.
                bool left = true;


                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                    return;
                Editor ed = doc.Editor;
                Database db = doc.Database;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    PromptEntityOptions peo = new PromptEntityOptions("选择塔：");
                    peo.SetRejectMessage("\n所选对象非实体！");
                    peo.AddAllowedClass(typeof(BlockReference), false);  //过滤类型

                    PromptEntityResult per = ed.GetEntity(peo);
                    if (per.Status == PromptStatus.OK)
                    {
                        DBObject obj = trans.GetObject(per.ObjectId, OpenMode.ForRead);
                        // This exact-type check turns away classes derived from BlockReference,
                        // even though the prompt accepts them.
                        if (obj.GetType() != typeof(BlockReference))
                            return;

                        BlockReference br2 = trans.GetObject(obj.Id, OpenMode.ForRead) as BlockReference;

                        if (!towerBlockNames.Contains(br2.Name))
                            return;

                        pos = br2.Position;


                        BlockTableRecord blockTableRecord1 = trans.GetObject(br2.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;

                        AttributeReference atr = trans.GetObject(br2.AttributeCollection[2], OpenMode.ForRead) as AttributeReference;

                        foreach (ObjectId objId in br2.AttributeCollection)
                        {
                            AttributeReference atr1 = trans.GetObject(objId, OpenMode.ForRead) as AttributeReference;

                            // The attribute text is "x,y" or "x,y,phase,loop". For example
                            // "12.5,30,B,2" stores Position + (12.5,30,0) in pts1[1]. Text with
                            // more than two fields needs a fourth field holding a loop number from
                            // 1 to 4, or the parse or the array index throws. For two-field text
                            // the point is computed and then dropped.
                            if (atr1.Tag.ToString().Contains("G"))
                            {
                                string[] s = atr1.TextString.Split(',');
                                Point3d pt = br2.Position.Add(new Vector3d(Double.Parse(s[0]), Double.Parse(s[1]), 0));

                                if (s.Length > 2)
                                {
                                    int leiNo = int.Parse(s[3]) - 1;
                                    if (s[2] == "A")
                                        pts[leiNo] = pt;
                                    if (s[2] == "B")
                                        pts1[leiNo] = pt;
                                    if (s[2] == "C")
                                        pts2[leiNo] = pt;

                                }
                            }
                        }
                    }



                    PromptPointOptions ppo = new PromptPointOptions("选择引出侧");
                    PromptPointResult ppr = ed.GetPoint(ppo);

                    if (ppr.Status == PromptStatus.OK)
                    {
                        // A click left of the tower's insertion point selects the left side.
                        left = ppr.Value.X < pos.X;
                    }

                    trans.Commit();
                }

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    if (doc == null)
                        return;
                    ed = doc.Editor;
                    BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;



                    // A slot is skipped only when its A-phase point is at the origin. The B and C
                    // points at the same index are drawn anyway, so they should be set whenever A
                    // is.
                    for (int i = 0; i < 4; i++)
                    {
                        if (pts[i].X == 0 && pts[i].Y == 0 && pts[i].Z == 0)
                            continue;
                        Point3d pt = YinChuPt(pts[i], pos, left);

                        // The sag is one fifteenth of the lead length. A 150-unit lead puts the
                        // arc's third point 10 units below the midpoint.
                        double h = pts[i].DistanceTo(pt) / 15;


                        Point3d ptArc = new Point3d(pts[i].X / 2 + pt.X / 2, pts[i].Y / 2 + pt.Y / 2 - h, 0);

                        // The order of the ends passed to Draw.AddArc flips with the side: the
                        // tower point is second for left leads and first for right leads.
                        Arc arc = left ? Draw.AddArc(pt, pts[i], ptArc) : Draw.AddArc(pts[i], pt, ptArc);
                        arc.Layer = "A相";


                        Point3d pt1 = YinChuPt(pts1[i], pos, left);

                        h = pts1[i].DistanceTo(pt1) / 15;


                        Point3d ptArc1 = new Point3d(pts1[i].X / 2 + pt1.X / 2, pts1[i].Y / 2 + pt1.Y / 2 - h, 0);

                        Arc arc1 = left ? Draw.AddArc(pt1, pts1[i], ptArc1) : Draw.AddArc(pts1[i], pt1, ptArc1);
                        arc1.Layer = "B相";
                        // The B arcs and C arcs use linetype scales of 3 and 0.3 with their layer
                        // linetypes.
                        arc1.LinetypeScale = 3;

                        Point3d pt2 = YinChuPt(pts2[i], pos, left);

                        h = pts2[i].DistanceTo(pt2) / 15;


                        Point3d ptArc2 = new Point3d(pts2[i].X / 2 + pt2.X / 2, pts2[i].Y / 2 + pt2.Y / 2 - h, 0);

                        Arc arc2 = left ? Draw.AddArc(pt2, pts2[i], ptArc2) : Draw.AddArc(pts2[i], pt2, ptArc2);
                        arc2.Layer = "C相";
                        arc2.LinetypeScale = 0.3;

                    }

                    ed.Regen();
                    trans.Commit();

                }
            }
        }

        /// <summary>
        /// Joins towers across a general selection. Attachment points are gathered by phase and
        /// loop from every selected tower block, sorted by X, and each neighbouring pair is joined
        /// by an arc with a random sag. Because of the sort, the order in which towers are selected
        /// does not matter.
        /// </summary>
        public static void ConnectWire()
        {
            DocumentLock docLock = Application.DocumentManager.MdiActiveDocument.LockDocument();
            using (docLock)
            {
                AddPhaseLayer();
                LoadLinetype("DASHDOT");
                LoadLinetype("DASHED2");
                SetLayerLinetype("B相", "DASHDOT");
                SetLayerLinetype("C相", "DASHED2");
                List<string> towerBlockNames = new List<string> { "JL","JR", "SJL", "SJR", "SJGL", "SJGR", "JGL", "JGR" };
               
                // There is one list for each loop index 0..3 in each phase, so a list collects the
                // same loop's points across all selected towers.
                List<Point3d>[] pts = new List<Point3d>[] { new List<Point3d>(), new List<Point3d>(), new List<Point3d>(), new List<Point3d>() };
                List<Point3d>[] pts1 = new List<Point3d>[] { new List<Point3d>(), new List<Point3d>(), new List<Point3d>(), new List<Point3d>() };
                List<Point3d>[] pts2 = new List<Point3d>[] { new List<Point3d>(), new List<Point3d>(), new List<Point3d>(), new List<Point3d>() };
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                    return;
                Editor ed = doc.Editor;
                Database db = doc.Database;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    PromptSelectionResult psr = ed.GetSelection();
                    // Cancelling returns before anything is drawn, but the layer and linetype
                    // setup above has already been committed.
                    if (psr.Status != PromptStatus.OK)
                        return;
                    SelectionSet ss = psr.Value;

                    foreach (ObjectId obj in ss.GetObjectIds())
                    {
                        if (trans.GetObject(obj,OpenMode.ForRead).GetType() != typeof(BlockReference))
                        {
                            continue;
                        }
                        BlockReference br2 = trans.GetObject(obj, OpenMode.ForRead) as BlockReference;
                        if (!towerBlockNames.Contains(br2.Name))
                        {
                            continue;
                        }
                        BlockTableRecord blockTableRecord1 = trans.GetObject(br2.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;



                        AttributeReference atr = trans.GetObject(br2.AttributeCollection[2], OpenMode.ForRead) as AttributeReference;

                        foreach (ObjectId objId in br2.AttributeCollection)
                        {
                            AttributeReference atr1 = trans.GetObject(objId, OpenMode.ForRead) as AttributeReference;

                            if (atr1.Tag.ToString().Contains("G"))
                            {
                                string[] s = atr1.TextString.Split(',');
                                Point3d pt = br2.Position.Add(new Vector3d(Double.Parse(s[0]), Double.Parse(s[1]), 0));

                                if (s.Length > 2)
                                {
                                    int leiNo = int.Parse(s[3]) - 1;
                                    if (s[2] == "A")
                                        pts[leiNo].Add(pt);
                                    if (s[2] == "B")
                                        pts1[leiNo].Add(pt);
                                    if (s[2] == "C")
                                        pts2[leiNo].Add(pt);

                                }
                            }
                        }

                    }
                    trans.Commit();
                }
                // Sorting by X makes consecutive entries neighbouring towers from left to right.
                // Towers at X 300, 100 and 200 are joined 100–200 and then 200–300.
                for (int i = 0; i < pts.Length; i++)
                {
                    if (pts[i].Count > 0 && pts[i][0] != null)
                    {
                        pts[i] = pts[i].OrderBy(o => o.X).ToList();
                    }
                }
                for (int i = 0; i < pts1.Length; i++)
                {
                    if (pts1[i].Count > 0 && pts1[i][0] != null)
                    {
                        pts1[i] = pts1[i].OrderBy(o => o.X).ToList();
                    }
                }
                for (int i = 0; i < pts2.Length; i++)
                {
                    if (pts2[i].Count > 0 && pts2[i][0] != null)
                    {
                        pts2[i] = pts2[i].OrderBy(o => o.X).ToList();
                    }
                }
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    if (doc == null)
                        return;
                    ed = doc.Editor;
                    BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    // One Random instance serves every arc. Next(4, 16) gives a divisor from 4 to
                    // 15, so the sag falls between a quarter and a fifteenth of the span.
                    Random random = new Random();


                    for (int i = 0; i < pts.Length; i++)
                    {
                        // A loop with fewer than two A-phase points has nothing to join, and its B
                        // and C lists are not read.
                        if (pts[i].Count < 2)
                            continue;
                        // The B and C lists at the same loop index are read with the same j, so
                        // each must hold at least as many points as the A list for that loop.
                        for (int j = 0; j < pts[i].Count - 1; j++)
                        {
                            // For example, a 120-unit span with m = 8 gives a sag of 15, placing
                            // the third arc point 15 units below the midpoint.
                            int m = random.Next(4, 16);
                            double h = pts[i][j].DistanceTo(pts[i][j + 1]) / m;
                            Point3d pt = new Point3d(pts[i][j].X / 2 + pts[i][j + 1].X / 2, pts[i][j].Y / 2 + pts[i][j + 1].Y / 2 - h, 0);
                            Arc arc = Draw.AddArc(pts[i][j], pts[i][j + 1], pt);
                            arc.Layer = "A相";
                            m = random.Next(4, 16);
                            h = pts1[i][j].DistanceTo(pts1[i][j + 1]) / m;
                            pt = new Point3d(pts1[i][j].X / 2 + pts1[i][j + 1].X / 2, pts1[i][j].Y / 2 + pts1[i][j + 1].Y / 2 - h, 0);
                            arc = Draw.AddArc(pts1[i][j], pts1[i][j + 1], pt);
                            arc.Layer = "B相";
                            arc.LinetypeScale = 3;
                            m = random.Next(4, 16);
                            h = pts2[i][j].DistanceTo(pts2[i][j + 1]) / m;
                            pt = new Point3d(pts2[i][j].X / 2 + pts2[i][j + 1].X / 2, pts2[i][j].Y / 2 + pts2[i][j + 1].Y / 2 - h, 0);
                            arc = Draw.AddArc(pts2[i][j], pts2[i][j + 1], pt);
                            arc.Layer = "C相";
                            arc.LinetypeScale = 0.3;

                        }
                    }

                    // Regen refreshes the display so the new arcs show with their layer linetypes.
                    ed.Regen();
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Makes sure layers A相, B相 and C相 exist and gives them ACI colours 2, 3 and 1 in that
        /// order. The colours are set on every run, so they overwrite colours already on existing
        /// layers.
        /// </summary>
        static public void AddPhaseLayer()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                string[] names = new string[] { "A相", "B相", "C相" };
                Autodesk.AutoCAD.Colors.Color[] colors = new Autodesk.AutoCAD.Colors.Color[]
                {
                    Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 2),
                    Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 3),
                    Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 1)

                };
                int j = 0;
                foreach (string s in names)
                {
                    LayerTableRecord ltr;
                    if (!lt.Has(s))
                    {
                        ltr = new LayerTableRecord();
                        ltr.Name = s;
                        // The layer table is opened for read and upgraded only when a new layer
                        // must be added. After the first upgrade IsWriteEnabled stays true, so it
                        // upgrades once at most.
                        if (!lt.IsWriteEnabled) //如果没有写的权限
                            lt.UpgradeOpen(); //升级打开
                        lt.Add(ltr); //添加新的层表记录
                        // Registering the new record with the transaction ties it to the commit
                        // below, so it is discarded if the transaction is not committed.
                        tr.AddNewlyCreatedDBObject(ltr, true); //需要将被创建对象事务写到数据库中。
                    }
                    else
                    {
                        ltr = tr.GetObject(lt[s], OpenMode.ForWrite) as LayerTableRecord;
                    }
                    ltr.Color = colors[j];
                    j++;
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// Loads the named linetype from acadiso.lin only when the drawing does not already have
        /// it. The name has to exist in that file for the load to succeed.
        /// </summary>
        static public void LoadLinetype(string lineName)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LinetypeTable lt = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                if (!lt.Has(lineName))
                {
                    db.LoadLineTypeFile(lineName, "acadiso.lin");
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Sets the layer's linetype only when the drawing already has that linetype, and otherwise
        /// leaves the layer unchanged. The layer must exist, because the LayerTable indexer throws
        /// on an unknown name.
        /// </summary>
        static public void SetLayerLinetype(string layerName, string lineType)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                LayerTableRecord ltr = tr.GetObject(lt[layerName], OpenMode.ForRead) as LayerTableRecord;

                LinetypeTable linetypeTable = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;


                if (linetypeTable.Has(lineType))
                {
                    // The record was opened for read and is upgraded only when there is a change
                    // to write.
                    ltr.UpgradeOpen();
                    ltr.LinetypeObjectId = linetypeTable[lineType];
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Gives the loose end of a lead-out. X is fixed 25 units left or right of the tower
        /// position, and Y drops from the attachment height by a fifth of the horizontal distance.
        /// With pos.X = 100 and left, X is 75; for pt (90,40), Y = 40 − 15/5 = 37, giving
        /// (75,37,0).
        /// </summary>
        static Point3d YinChuPt(Point3d pt, Point3d pos, bool left)
        {
            int dir = left ? -1 : 1;
            double d = pos.X + dir * 25;

            double h = pt.Y - Math.Abs(d - pt.X) / 5;
            return new Point3d(d, h, 0);
        }
        private void picSJL_DoubleClick(object sender, EventArgs e)
        {
            FmSJL fmSJL = new FmSJL();
            fmSJL.ShowDialog();
        }

        /// <summary>
        /// The designer wires this handler, and picSJGL_Click, to a single Click rather than
        /// DoubleClick.
        /// </summary>
        private void picJGL_Click(object sender, EventArgs e)
        {
            FmJGL fmJGL = new FmJGL();
            fmJGL.ShowDialog();
        }

        private void picSJGL_Click(object sender, EventArgs e)
        {
            FmSJGL fmSJGL= new FmSJGL();
            fmSJGL.ShowDialog();
        }

        private void picJR_DoubleClick(object sender, EventArgs e)
        {
            FmJR fmJR = new FmJR();
            fmJR.ShowDialog();
        }

        private void picSJR_DoubleClick(object sender, EventArgs e)
        {
            FmSJR fmSJR = new FmSJR();
            fmSJR.ShowDialog();
        }

        private void picJGR_DoubleClick(object sender, EventArgs e)
        {
            FmJGR fmJGR = new FmJGR();
            fmJGR.ShowDialog();
        }

        private void picSJGR_DoubleClick(object sender, EventArgs e)
        {
            FmSJGR fmSJGR = new FmSJGR();
            fmSJGR.ShowDialog();
        }

        /// <summary>
        /// Same hide-and-show pattern as btnConnect_Click, so the user can pick the tower and the
        /// side in the drawing while DrawOff prompts.
        /// </summary>
        private void btnOff_Click(object sender, EventArgs e)
        {
            this.Hide();
            DrawOff();
            this.Show();
        }

        /// <summary>
        /// The palette stays hidden while FmChooseLoop runs modally, and it reappears once that
        /// dialog closes.
        /// </summary>
        private void btnPing_Click(object sender, EventArgs e)
        {
            this.Hide();
            QUANORO.ChangePhase.Forms.FmChooseLoop fm = new QUANORO.ChangePhase.Forms.FmChooseLoop();
            fm.ShowDialog();
            this.Show();
        }
    }
}
