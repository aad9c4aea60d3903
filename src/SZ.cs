/*
 * Dialog that collects four heights (H1–H4) and four pairs of lengths (L1–L4 and their primed
 * counterparts), then draws the SZ shape and lets the user place it. On load the twelve text boxes
 * are filled from section "SZ" of the INI file at Base.IniPath, and on close they are written
 * back, so values persist between uses. The symmetry checkbox copies each unprimed length into its
 * primed box and locks the primed boxes. The button parses all twelve boxes, builds the shape at
 * the origin inside a document lock and transaction, and hands its ObjectId to MoveRotateScaleJig
 * for placement.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using QUANORO.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ACAD = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QUANORO
{
    public class SZ : Form
    {
        private Button btnSZ;

        /// <summary>
        /// The H and L text boxes are public, so code that creates the form can read or prefill
        /// them.
        /// </summary>
        public TextBox txtH1;

        private Label label1;

        private Label label2;

        private Label label3;

        private Label label4;

        public TextBox txtH2;

        private Label label5;

        private Label label6;

        public TextBox txtH3;

        private Label label7;

        private Label label8;

        public TextBox txtH4;

        private Label label9;

        private Label label10;

        public TextBox txtL1;

        private Label label11;

        private Label label12;

        public TextBox txtL2;

        private Label label13;

        private Label label14;

        public TextBox txtL3;

        private Label label15;

        private Label label16;

        public TextBox txtL4;

        private PictureBox pictureBox1;

        private Label label17;

        private Label label18;

        public TextBox txtL4s;

        private Label label19;

        private Label label20;

        public TextBox txtL3s;

        private Label label21;

        private Label label22;

        public TextBox txtL2s;

        private Label label23;

        private Label label24;

        public TextBox txtL1s;

        /// <summary>
        /// When checked, the primed L boxes mirror L1–L4 and are read-only.
        /// </summary>
        private CheckBox checkBox1;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent also attaches the Load and FormClosed handlers, so the INI values
        /// are loaded when the form is shown.
        /// </summary>
        public SZ()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The primed boxes are filled again here because the checkbox handler copies only when the
        /// check state changes. Without this copy, edits made to L1–L4 after ticking the box would
        /// leave stale primed values.
        /// </summary>
        private void btnSZ_Click(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                this.txtL1s.Text = this.txtL1.Text;
                this.txtL2s.Text = this.txtL2.Text;
                this.txtL3s.Text = this.txtL3.Text;
                this.txtL4s.Text = this.txtL4.Text;
            }
            Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = ACAD.DocumentManager.MdiActiveDocument;
            Database database = mdiActiveDocument.Database;
            // The drawing is locked before model space is opened for write from this form's event
            // handler, and unlocked again when the transaction ends, committed or not.
            using (mdiActiveDocument.LockDocument())
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Editor editor = mdiActiveDocument.Editor;
                // Each box is read with double.Parse, so an empty or non-numeric entry throws
                // before anything is drawn. Nothing here catches that exception, so the
                // transaction ends without Commit and DialogResult stays unset. For example, "2.5"
                // in txtH1 gives 2.5. The shape is built at the origin, and the jig starts from
                // that same point.
                ObjectId szId = Draw.SZ(new Point3d(0.0, 0.0, 0.0), double.Parse(this.txtH1.Text), double.Parse(this.txtH2.Text), double.Parse(this.txtH3.Text), double.Parse(this.txtH4.Text), double.Parse(this.txtL1.Text), double.Parse(this.txtL2.Text), double.Parse(this.txtL3.Text), double.Parse(this.txtL4.Text), double.Parse(this.txtL1s.Text), double.Parse(this.txtL2s.Text), double.Parse(this.txtL3s.Text), double.Parse(this.txtL4s.Text));
                // The jig's result only selects which message is written; Commit runs in both
                // branches.
                if (MoveRotateScaleJig.Jig(new Point3d(0.0, 0.0, 0.0), szId))
                {
                    editor.WriteMessage("\nSuccess\n");
                }
                else
                {
                    editor.WriteMessage("\nFailure\n");
                }
                transaction.Commit();
            }
            // When the form is shown with ShowDialog, setting DialogResult closes it and raises
            // FormClosed, which saves the fields.
            base.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Unchecking only unlocks the primed boxes; the text they mirrored stays in place until
        /// edited.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                this.txtL1s.Text = this.txtL1.Text;
                this.txtL2s.Text = this.txtL2.Text;
                this.txtL3s.Text = this.txtL3.Text;
                this.txtL4s.Text = this.txtL4.Text;
                this.txtL1s.ReadOnly = true;
                this.txtL2s.ReadOnly = true;
                this.txtL3s.ReadOnly = true;
                this.txtL4s.ReadOnly = true;
                return;
            }
            this.txtL1s.ReadOnly = false;
            this.txtL2s.ReadOnly = false;
            this.txtL3s.ReadOnly = false;
            this.txtL4s.ReadOnly = false;
        }

        /// <summary>
        /// Each box is filled from its own key, and the primed lengths use keys with an apostrophe
        /// such as L1'. An exception from any read skips the remaining reads and is ignored, so
        /// later boxes keep their designer text.
        /// </summary>
        private void SZ_Load(object sender, EventArgs e)
        {
            try
            {
                this.txtH1.Text = INI.Read("SZ", "H1", "", @QUANORO.Common.Base.IniPath);
                this.txtH2.Text = INI.Read("SZ", "H2", "", @QUANORO.Common.Base.IniPath);
                this.txtH3.Text = INI.Read("SZ", "H3", "", @QUANORO.Common.Base.IniPath);
                this.txtH4.Text = INI.Read("SZ", "H4", "", @QUANORO.Common.Base.IniPath);
                this.txtL1.Text = INI.Read("SZ", "L1", "", @QUANORO.Common.Base.IniPath);
                this.txtL1s.Text = INI.Read("SZ", "L1'", "", @QUANORO.Common.Base.IniPath);
                this.txtL2.Text = INI.Read("SZ", "L2", "", @QUANORO.Common.Base.IniPath);
                this.txtL2s.Text = INI.Read("SZ", "L2'", "", @QUANORO.Common.Base.IniPath);
                this.txtL3.Text = INI.Read("SZ", "L3", "", @QUANORO.Common.Base.IniPath);
                this.txtL3s.Text = INI.Read("SZ", "L3'", "", @QUANORO.Common.Base.IniPath);
                this.txtL4.Text = INI.Read("SZ", "L4", "", @QUANORO.Common.Base.IniPath);
                this.txtL4s.Text = INI.Read("SZ", "L4'", "", @QUANORO.Common.Base.IniPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves all twelve boxes on every close, including closes without pressing the button, so
        /// text is stored as typed, even text that would not parse. A failing write stops the
        /// remaining writes and is ignored.
        /// </summary>
        private void SZ_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                INI.Write("SZ", "H1", this.txtH1.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "H2", this.txtH2.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "H3", this.txtH3.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "H4", this.txtH4.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L1", this.txtL1.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L1'", this.txtL1s.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L2", this.txtL2.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L2'", this.txtL2s.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L3", this.txtL3.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L3'", this.txtL3s.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L4", this.txtL4.Text, @QUANORO.Common.Base.IniPath);
                INI.Write("SZ", "L4'", this.txtL4s.Text, @QUANORO.Common.Base.IniPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// components is never assigned in InitializeComponent, so here it stays null and only the
        /// base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out H1–H4 on the left, the symmetry checkbox below them, then L1–L4 beside their
        /// primed boxes, with a picture loaded from the form's resources. It also attaches the
        /// Click, CheckedChanged, Load and FormClosed handlers that drive the rest of the form.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SZ));
            this.btnSZ = new Button();
            this.txtH1 = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.txtH2 = new TextBox();
            this.label5 = new Label();
            this.label6 = new Label();
            this.txtH3 = new TextBox();
            this.label7 = new Label();
            this.label8 = new Label();
            this.txtH4 = new TextBox();
            this.label9 = new Label();
            this.label10 = new Label();
            this.txtL1 = new TextBox();
            this.label11 = new Label();
            this.label12 = new Label();
            this.txtL2 = new TextBox();
            this.label13 = new Label();
            this.label14 = new Label();
            this.txtL3 = new TextBox();
            this.label15 = new Label();
            this.label16 = new Label();
            this.txtL4 = new TextBox();
            this.pictureBox1 = new PictureBox();
            this.label17 = new Label();
            this.label18 = new Label();
            this.txtL4s = new TextBox();
            this.label19 = new Label();
            this.label20 = new Label();
            this.txtL3s = new TextBox();
            this.label21 = new Label();
            this.label22 = new Label();
            this.txtL2s = new TextBox();
            this.label23 = new Label();
            this.label24 = new Label();
            this.txtL1s = new TextBox();
            this.checkBox1 = new CheckBox();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.btnSZ.Location = new Point(55, 280);
            this.btnSZ.Name = "btnSZ";
            this.btnSZ.Size = new Size(75, 23);
            this.btnSZ.TabIndex = 0;
            this.btnSZ.Text = "确定";
            this.btnSZ.UseVisualStyleBackColor = true;
            this.btnSZ.Click += new EventHandler(this.btnSZ_Click);
            this.txtH1.Location = new Point(29, 12);
            this.txtH1.Name = "txtH1";
            this.txtH1.Size = new Size(46, 21);
            this.txtH1.TabIndex = 1;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(17, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "H1";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(81, 15);
            this.label2.Name = "label2";
            this.label2.Size = new Size(11, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "m";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(81, 42);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "m";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 42);
            this.label4.Name = "label4";
            this.label4.Size = new Size(17, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "H2";
            this.txtH2.Location = new Point(29, 39);
            this.txtH2.Name = "txtH2";
            this.txtH2.Size = new Size(46, 21);
            this.txtH2.TabIndex = 3;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(81, 69);
            this.label5.Name = "label5";
            this.label5.Size = new Size(11, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "m";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(12, 69);
            this.label6.Name = "label6";
            this.label6.Size = new Size(17, 12);
            this.label6.TabIndex = 7;
            this.label6.Text = "H3";
            this.txtH3.Location = new Point(29, 66);
            this.txtH3.Name = "txtH3";
            this.txtH3.Size = new Size(46, 21);
            this.txtH3.TabIndex = 6;
            this.label7.AutoSize = true;
            this.label7.Location = new Point(81, 96);
            this.label7.Name = "label7";
            this.label7.Size = new Size(11, 12);
            this.label7.TabIndex = 11;
            this.label7.Text = "m";
            this.label8.AutoSize = true;
            this.label8.Location = new Point(12, 96);
            this.label8.Name = "label8";
            this.label8.Size = new Size(17, 12);
            this.label8.TabIndex = 10;
            this.label8.Text = "H4";
            this.txtH4.Location = new Point(29, 93);
            this.txtH4.Name = "txtH4";
            this.txtH4.Size = new Size(46, 21);
            this.txtH4.TabIndex = 9;
            this.label9.AutoSize = true;
            this.label9.Location = new Point(78, 164);
            this.label9.Name = "label9";
            this.label9.Size = new Size(11, 12);
            this.label9.TabIndex = 14;
            this.label9.Text = "m";
            this.label10.AutoSize = true;
            this.label10.Location = new Point(12, 164);
            this.label10.Name = "label10";
            this.label10.Size = new Size(17, 12);
            this.label10.TabIndex = 13;
            this.label10.Text = "L1";
            this.txtL1.Location = new Point(29, 159);
            this.txtL1.Name = "txtL1";
            this.txtL1.Size = new Size(46, 21);
            this.txtL1.TabIndex = 12;
            this.label11.AutoSize = true;
            this.label11.Location = new Point(78, 191);
            this.label11.Name = "label11";
            this.label11.Size = new Size(11, 12);
            this.label11.TabIndex = 17;
            this.label11.Text = "m";
            this.label12.AutoSize = true;
            this.label12.Location = new Point(12, 191);
            this.label12.Name = "label12";
            this.label12.Size = new Size(17, 12);
            this.label12.TabIndex = 16;
            this.label12.Text = "L2";
            this.txtL2.Location = new Point(29, 186);
            this.txtL2.Name = "txtL2";
            this.txtL2.Size = new Size(46, 21);
            this.txtL2.TabIndex = 15;
            this.label13.AutoSize = true;
            this.label13.Location = new Point(78, 218);
            this.label13.Name = "label13";
            this.label13.Size = new Size(11, 12);
            this.label13.TabIndex = 20;
            this.label13.Text = "m";
            this.label14.AutoSize = true;
            this.label14.Location = new Point(12, 218);
            this.label14.Name = "label14";
            this.label14.Size = new Size(17, 12);
            this.label14.TabIndex = 19;
            this.label14.Text = "L3";
            this.txtL3.Location = new Point(29, 213);
            this.txtL3.Name = "txtL3";
            this.txtL3.Size = new Size(46, 21);
            this.txtL3.TabIndex = 18;
            this.label15.AutoSize = true;
            this.label15.Location = new Point(78, 245);
            this.label15.Name = "label15";
            this.label15.Size = new Size(11, 12);
            this.label15.TabIndex = 23;
            this.label15.Text = "m";
            this.label16.AutoSize = true;
            this.label16.Location = new Point(12, 245);
            this.label16.Name = "label16";
            this.label16.Size = new Size(17, 12);
            this.label16.TabIndex = 22;
            this.label16.Text = "L4";
            this.txtL4.Location = new Point(29, 240);
            this.txtL4.Name = "txtL4";
            this.txtL4.Size = new Size(46, 21);
            this.txtL4.TabIndex = 21;
            this.pictureBox1.Image = (System.Drawing.Image)componentResourceManager.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(186, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(269, 363);
            this.pictureBox1.TabIndex = 24;
            this.pictureBox1.TabStop = false;
            this.label17.AutoSize = true;
            this.label17.Location = new Point(169, 245);
            this.label17.Name = "label17";
            this.label17.Size = new Size(11, 12);
            this.label17.TabIndex = 36;
            this.label17.Text = "m";
            this.label18.AutoSize = true;
            this.label18.Location = new Point(97, 245);
            this.label18.Name = "label18";
            this.label18.Size = new Size(23, 12);
            this.label18.TabIndex = 35;
            this.label18.Text = "L4'";
            this.txtL4s.Location = new Point(120, 240);
            this.txtL4s.Name = "txtL4s";
            this.txtL4s.Size = new Size(46, 21);
            this.txtL4s.TabIndex = 34;
            this.label19.AutoSize = true;
            this.label19.Location = new Point(169, 218);
            this.label19.Name = "label19";
            this.label19.Size = new Size(11, 12);
            this.label19.TabIndex = 33;
            this.label19.Text = "m";
            this.label20.AutoSize = true;
            this.label20.Location = new Point(97, 218);
            this.label20.Name = "label20";
            this.label20.Size = new Size(23, 12);
            this.label20.TabIndex = 32;
            this.label20.Text = "L3'";
            this.txtL3s.Location = new Point(120, 213);
            this.txtL3s.Name = "txtL3s";
            this.txtL3s.Size = new Size(46, 21);
            this.txtL3s.TabIndex = 31;
            this.label21.AutoSize = true;
            this.label21.Location = new Point(169, 191);
            this.label21.Name = "label21";
            this.label21.Size = new Size(11, 12);
            this.label21.TabIndex = 30;
            this.label21.Text = "m";
            this.label22.AutoSize = true;
            this.label22.Location = new Point(97, 191);
            this.label22.Name = "label22";
            this.label22.Size = new Size(23, 12);
            this.label22.TabIndex = 29;
            this.label22.Text = "L2'";
            this.txtL2s.Location = new Point(120, 186);
            this.txtL2s.Name = "txtL2s";
            this.txtL2s.Size = new Size(46, 21);
            this.txtL2s.TabIndex = 28;
            this.label23.AutoSize = true;
            this.label23.Location = new Point(169, 164);
            this.label23.Name = "label23";
            this.label23.Size = new Size(11, 12);
            this.label23.TabIndex = 27;
            this.label23.Text = "m";
            this.label24.AutoSize = true;
            this.label24.Location = new Point(97, 164);
            this.label24.Name = "label24";
            this.label24.Size = new Size(23, 12);
            this.label24.TabIndex = 26;
            this.label24.Text = "L1'";
            this.txtL1s.Location = new Point(120, 159);
            this.txtL1s.Name = "txtL1s";
            this.txtL1s.Size = new Size(46, 21);
            this.txtL1s.TabIndex = 25;
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(14, 137);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(72, 16);
            this.checkBox1.TabIndex = 37;
            this.checkBox1.Text = "两侧对称";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(458, 369);
            base.Controls.Add(this.checkBox1);
            base.Controls.Add(this.label17);
            base.Controls.Add(this.label18);
            base.Controls.Add(this.txtL4s);
            base.Controls.Add(this.label19);
            base.Controls.Add(this.label20);
            base.Controls.Add(this.txtL3s);
            base.Controls.Add(this.label21);
            base.Controls.Add(this.label22);
            base.Controls.Add(this.txtL2s);
            base.Controls.Add(this.label23);
            base.Controls.Add(this.label24);
            base.Controls.Add(this.txtL1s);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.label15);
            base.Controls.Add(this.label16);
            base.Controls.Add(this.txtL4);
            base.Controls.Add(this.label13);
            base.Controls.Add(this.label14);
            base.Controls.Add(this.txtL3);
            base.Controls.Add(this.label11);
            base.Controls.Add(this.label12);
            base.Controls.Add(this.txtL2);
            base.Controls.Add(this.label9);
            base.Controls.Add(this.label10);
            base.Controls.Add(this.txtL1);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.label8);
            base.Controls.Add(this.txtH4);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.txtH3);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.txtH2);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txtH1);
            base.Controls.Add(this.btnSZ);
            base.Name = "SZ";
            this.Text = "SZ";
            base.FormClosed += new FormClosedEventHandler(this.SZ_FormClosed);
            base.Load += new EventHandler(this.SZ_Load);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
