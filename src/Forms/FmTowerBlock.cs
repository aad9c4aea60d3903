using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO.Forms
{
    /// <summary>
    /// 插入相序塔: inserts one tower block of ChangePhase.dwg (Base.PhaseBlockPath) with its
    /// attributes filled. Each grid row is one conductor attribute ("G1 右边相" ...) with its phase
    /// and loop; the attribute text becomes the definition's "dx,dy" followed by ",phase,loop",
    /// which FmInsertTa.ConnectWire/DrawOff and FmChooseLoop read back.
    /// </summary>
    public partial class FmTowerBlock : Form
    {
        private readonly string block;

        /// <summary>
        /// slots: "tag position" in slot order 0,1,2 of each circuit; rows default to A,B,C of
        /// loop 1, then of loop 2. Gantries have no 塔型 (hasType false).
        /// </summary>
        public FmTowerBlock(string block, bool hasType, params string[] slots)
        {
            InitializeComponent();
            this.block = block;
            Text = "插入 " + block;
            lblType.Visible = txtType.Visible = hasType;
            for (int i = 0; i < slots.Length; i++)
                dgvSlots.Rows.Add(slots[i], "ABC"[i % 3].ToString(), (i / 3 + 1).ToString());
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (doc.LockDocument())
            {
                Draw.ImportBlocksFrmDwg(db, Common.Base.PhaseBlockPath, block);
                PromptPointResult ppr = doc.Editor.GetPoint(new PromptPointOptions("\n指定插入点："));
                // Without a point nothing is inserted and the dialog stays open.
                if (ppr.Status != PromptStatus.OK) return;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    BlockTableRecord def = trans.GetObject(bt[block], OpenMode.ForRead) as BlockTableRecord;
                    BlockReference br = new BlockReference(ppr.Value, bt[block]);
                    btr.AppendEntity(br);
                    trans.AddNewlyCreatedDBObject(br, true);
                    foreach (ObjectId id in def)
                    {
                        AttributeDefinition ad = trans.GetObject(id, OpenMode.ForRead) as AttributeDefinition;
                        if (ad == null) continue;
                        AttributeReference ar = new AttributeReference();
                        ar.SetAttributeFromBlock(ad, br.BlockTransform);
                        ar.TextString = AttributeText(ad.Tag, ad.TextString);
                        br.AttributeCollection.AppendAttribute(ar);
                        trans.AddNewlyCreatedDBObject(ar, true);
                    }
                    trans.Commit();
                }
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 塔号 and 塔型 come from the text boxes; a conductor tag gets its default "dx,dy" plus
        /// ",phase,loop" of its row. Any other attribute keeps its default.
        /// </summary>
        private string AttributeText(string tag, string value)
        {
            if (tag == "塔号") return txtNo.Text;
            if (tag == "塔型") return txtType.Text;
            foreach (DataGridViewRow row in dgvSlots.Rows)
            {
                if (row.Cells[0].Value.ToString().Split(' ')[0] == tag)
                    return value + "," + row.Cells[1].Value + "," + row.Cells[2].Value;
            }
            return value;
        }
    }
}
