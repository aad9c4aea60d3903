namespace QUANORO.Forms
{
    partial class FmTowerBlock
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblNo = new System.Windows.Forms.Label();
            this.txtNo = new System.Windows.Forms.TextBox();
            this.lblType = new System.Windows.Forms.Label();
            this.txtType = new System.Windows.Forms.TextBox();
            this.dgvSlots = new System.Windows.Forms.DataGridView();
            this.colSlot = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPhase = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colLoop = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSlots)).BeginInit();
            this.SuspendLayout();
            // 
            // lblNo
            // 
            this.lblNo.AutoSize = true;
            this.lblNo.Location = new System.Drawing.Point(12, 15);
            this.lblNo.Name = "lblNo";
            this.lblNo.Size = new System.Drawing.Size(29, 12);
            this.lblNo.TabIndex = 0;
            this.lblNo.Text = "塔号";
            // 
            // txtNo
            // 
            this.txtNo.Location = new System.Drawing.Point(47, 12);
            this.txtNo.Name = "txtNo";
            this.txtNo.Size = new System.Drawing.Size(80, 21);
            this.txtNo.TabIndex = 1;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(140, 15);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(29, 12);
            this.lblType.TabIndex = 2;
            this.lblType.Text = "塔型";
            // 
            // txtType
            // 
            this.txtType.Location = new System.Drawing.Point(175, 12);
            this.txtType.Name = "txtType";
            this.txtType.Size = new System.Drawing.Size(80, 21);
            this.txtType.TabIndex = 3;
            // 
            // dgvSlots
            // 
            this.dgvSlots.AllowUserToAddRows = false;
            this.dgvSlots.AllowUserToDeleteRows = false;
            this.dgvSlots.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSlots.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSlot,
            this.colPhase,
            this.colLoop});
            this.dgvSlots.Location = new System.Drawing.Point(12, 42);
            this.dgvSlots.Name = "dgvSlots";
            this.dgvSlots.RowHeadersVisible = false;
            this.dgvSlots.RowTemplate.Height = 23;
            this.dgvSlots.Size = new System.Drawing.Size(243, 170);
            this.dgvSlots.TabIndex = 4;
            // 
            // colSlot
            // 
            this.colSlot.HeaderText = "导线";
            this.colSlot.Name = "colSlot";
            this.colSlot.ReadOnly = true;
            // 
            // colPhase
            // 
            this.colPhase.HeaderText = "相";
            this.colPhase.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.colPhase.Name = "colPhase";
            this.colPhase.Width = 60;
            // 
            // colLoop
            // 
            this.colLoop.HeaderText = "回路";
            this.colLoop.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4"});
            this.colLoop.Name = "colLoop";
            this.colLoop.Width = 60;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(99, 222);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "插入";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(180, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FmTowerBlock
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(267, 257);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dgvSlots);
            this.Controls.Add(this.txtType);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.txtNo);
            this.Controls.Add(this.lblNo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FmTowerBlock";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "插入塔";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSlots)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblNo;
        private System.Windows.Forms.TextBox txtNo;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.TextBox txtType;
        private System.Windows.Forms.DataGridView dgvSlots;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSlot;
        private System.Windows.Forms.DataGridViewComboBoxColumn colPhase;
        private System.Windows.Forms.DataGridViewComboBoxColumn colLoop;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
