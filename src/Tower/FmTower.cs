/*
 * Loads a tower model from a .mod file, lets the user pick a nominal height and a sub-leg, and
 * inserts the tower into the active AutoCAD drawing as a block made of lines. Opening a file
 * builds a TowerMod held in tm and fills the height list from its NormalHeights. It also fills the
 * sub-leg list from the leg named by the chosen height; both height-change handlers repeat that
 * refill. Inserting reads both selections, turns arm node pairs into Line entities through
 * CreateArm, stores them as a new block definition and places a reference at a picked point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO.Tower
{
    public partial class FmTower : Form
    {
        /// <summary>
        /// Null until a file is opened; the insert and text-changed handlers return early while it
        /// is null.
        /// </summary>
        private TowerMod tm;
        public FmTower()
        {
            InitializeComponent();
        }

        private void btnOpenMod_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "杆塔Mod模型|*.mod";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                tm = new TowerMod(ofd.FileName);
                // Drops the last four characters, the ".mod" extension the filter asks for, so
                // "T1.mod" shows as "T1"; this text also starts the block name.
                txtTowerType.Text = ofd.SafeFileName.Remove(ofd.SafeFileName.Length - 4, 4);
                combHeight.Items.Clear();
                foreach (NormalHeight item in tm.NormalHeights)
                {
                    // Heights are stored as strings and parsed back with Double.Parse wherever a
                    // NormalHeight is looked up. Matching relies on H.ToString() and Double.Parse
                    // round-tripping to an equal value.
                    combHeight.Items.Add(item.H.ToString());
                }
                if (combHeight.Items.Count>0)
                {
                    combHeight.SelectedIndex = 0;
                    foreach (NormalHeight nh in tm.NormalHeights)
                    {
                        if (nh.H == Double.Parse(combHeight.SelectedItem.ToString()))
                        {
                            foreach (Leg l in tm.Legs)
                            {
                                // Leg IDs match case-insensitively. The sub-leg list is cleared
                                // only when a matching leg has sub-legs, so otherwise the previous
                                // list stays.
                                if (l.ID.ToUpper() == nh.Leg.ToUpper() && l.SubLegs.Count>0)
                                {
                                    combSubleg.Items.Clear();
                                    foreach(SubLeg sl in l.SubLegs)
                                    {
                                        combSubleg.Items.Add(sl.H);
                                    }
                                }
                            }
                        }
                    }
                    if (combSubleg.Items.Count>0 ) combSubleg.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Fires only on a user pick, which needs items, so tm is already set; the refill logic is
        /// the same as in btnOpenMod_Click and combHeight_TextChanged.
        /// </summary>
        private void combHeight_SelectionChangeCommitted(object sender, EventArgs e)
        {
            foreach (NormalHeight nh in tm.NormalHeights)
            {
                if (nh.H == Double.Parse(combHeight.SelectedItem.ToString()))
                {
                    foreach (Leg l in tm.Legs)
                    {
                        if (l.ID.ToUpper() == nh.Leg.ToUpper() && l.SubLegs.Count > 0)
                        {
                            combSubleg.Items.Clear();
                            foreach (SubLeg sl in l.SubLegs)
                            {
                                combSubleg.Items.Add(sl.H);
                            }
                        }
                    }
                }
            }
            if (combSubleg.Items.Count > 0) combSubleg.SelectedIndex = 0;
        }

        private void btnInsertTower_Click(object sender, EventArgs e)
        {
            // Nothing to insert before a model is open.
            if (tm == null) return;
            // Writing to the drawing from a form event needs the document lock. The using block
            // disposes it on every path, also when building the block throws.
            using (DocumentLock lockDoc = Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // The active document is read again inside the lock; both reads return the same
                // document while the form event runs.
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;

                // Returned by the prompt below and used only in the second transaction.
                Point3d insertPoint = new Point3d();//图块的插入点
                // Filled by the block-definition call and read by the second transaction to build
                // the reference.
                ObjectId btrId = new ObjectId();
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    Editor ed = doc.Editor;
                    PromptPointOptions pp0o = new PromptPointOptions("选择位置：\n");
                    PromptPointResult pp0r = ed.GetPoint(pp0o);
                    // On a cancelled pick the method returns and the undisposed transaction
                    // aborts. DialogResult is then not set, so the form stays open.
                    if (pp0r.Status != PromptStatus.OK)
                    {
                        return;
                    }
                    insertPoint = pp0r.Value;

                    // Lines are built around the origin in block coordinates; the picked point
                    // later positions the whole block.
                    Point3d center = new Point3d(0, 0, 0);
                    Body b = new Body();
                    // These stay as fresh instances when no leg or sub-leg matches the selections,
                    // and their NodePoints are still passed to CreateArm.
                    Leg l = new Leg();
                    SubLeg sl = new SubLeg();

                    List<Entity> arms = new List<Entity>();
                    foreach (NormalHeight nh in tm.NormalHeights)
                    {
                        if (nh.H == Double.Parse(combHeight.SelectedItem.ToString()))
                        {
                            // Bodies are added in list order up to and including the one whose ID
                            // matches nh.Body. If none matches, every body is added.
                            foreach (Body bo in tm.Bodys)
                            {
                                arms.AddRange(CreateArm(tm.Arms, bo.NodePoints, center));
                                if (bo.ID.ToUpper() == nh.Body.ToUpper()) break;
                            }
                            foreach (Leg le in tm.Legs)
                            {
                                if (le.ID.ToUpper() == nh.Leg.ToUpper())
                                {
                                    l = le;
                                    if (le.SubLegs.Count > 0)
                                    {
                                        foreach (SubLeg sle in le.SubLegs)
                                            if (sle.H == Double.Parse(combSubleg.SelectedItem.ToString()) && le.SubLegs.Count > 0)
                                            {
                                                // When several sub-legs share the selected height,
                                                // the last one wins.
                                                sl = sle;
                                            }
                                    }
                                }
                            }
                        }
                    }
                    arms.AddRange(CreateArm(tm.Arms, l.NodePoints, center));
                    arms.AddRange(CreateArm(tm.Arms, sl.NodePoints, center));
                    // The block name is the tower type plus the current long time with colons
                    // removed, so inserts made in different seconds get different names.
                    btrId = Draw.AddBlockTableRecord(db, txtTowerType.Text + "(" + DateTime.Now.ToLongTimeString().Replace(":", "") + ")", arms);
                    trans.Commit();
                }

                // The reference is added in a second transaction, after the first one has
                // committed the block definition that btrId points to.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    //将块引用添加到模型空间
                    BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    BlockReference br = new BlockReference(insertPoint, btrId);
                    btr.AppendEntity(br);
                    trans.AddNewlyCreatedDBObject(br, true);
                    trans.Commit();
                }
            }
            // When the form is shown modally, setting DialogResult closes it after a successful
            // insert.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Builds one Line per arm whose two node numbers both appear in nps; arms with a missing
        /// node are skipped. Coordinates are divided by 1000 and offset by center, so a node at X =
        /// 12000 lands at X = 12 when center is the origin.
        /// </summary>
        private List<Entity> CreateArm(List<Arm> arms,List<NodePoint> nps,Point3d center)
        {
            List<Entity> ents = new List<Entity>();
            Dictionary<int, NodePoint> d = new Dictionary<int, NodePoint>();
            foreach (NodePoint np in nps)
            {
                // Dictionary.Add throws on a repeated node number, so the nodes passed in must
                // have unique Num values.
                d.Add(np.Num,np);
            }

            foreach (Arm a in arms)
            {
                if (d.ContainsKey(a.Node1)&& d.ContainsKey(a.Node2))
                {
                    NodePoint s1 = d[a.Node1];
                    NodePoint s2 = d[a.Node2];
                    Point3d startPoint = new Point3d(s1.X / 1000 + center.X, s1.Y / 1000 + center.Y, s1.Z / 1000 + center.Z);
                    Point3d endpoint = new Point3d(s2.X / 1000 + center.X, s2.Y / 1000 + center.Y, s2.Z / 1000 + center.Z);
                    ents.Add(new Line(startPoint,endpoint));
                }
            }
            return ents;
        }

        private void combHeight_TextChanged(object sender, EventArgs e)
        {
            // Needed because this also fires when the text changes without a selection or before
            // any model is loaded.
            if (tm == null || combHeight.SelectedItem == null) return;
            foreach (NormalHeight nh in tm.NormalHeights)
            {
                if (nh.H == Double.Parse(combHeight.SelectedItem.ToString()))
                {
                    foreach (Leg l in tm.Legs)
                    {
                        if (l.ID.ToUpper() == nh.Leg.ToUpper() && l.SubLegs.Count > 0)
                        {
                            combSubleg.Items.Clear();
                            foreach (SubLeg sl in l.SubLegs)
                            {
                                combSubleg.Items.Add(sl.H);
                            }
                        }
                    }
                }
            }
            if (combSubleg.Items.Count > 0) combSubleg.SelectedIndex = 0;
        }
    }
}
