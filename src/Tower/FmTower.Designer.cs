namespace QUANORO.Tower
{
    partial class FmTower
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
            this.btnOpenMod = new System.Windows.Forms.Button();
            this.txtTowerType = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btnInsertTower = new System.Windows.Forms.Button();
            this.combSubleg = new System.Windows.Forms.ComboBox();
            this.combHeight = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btnOpenMod
            // 
            this.btnOpenMod.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOpenMod.Location = new System.Drawing.Point(182, 12);
            this.btnOpenMod.Name = "btnOpenMod";
            this.btnOpenMod.Size = new System.Drawing.Size(88, 36);
            this.btnOpenMod.TabIndex = 0;
            this.btnOpenMod.Text = "打开Mod";
            this.btnOpenMod.UseVisualStyleBackColor = true;
            this.btnOpenMod.Click += new System.EventHandler(this.btnOpenMod_Click);
            // 
            // txtTowerType
            // 
            this.txtTowerType.Location = new System.Drawing.Point(45, 12);
            this.txtTowerType.Name = "txtTowerType";
            this.txtTowerType.Size = new System.Drawing.Size(100, 21);
            this.txtTowerType.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "塔型";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "呼高";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "减腿";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(130, 47);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "m";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(131, 74);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(11, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "m";
            // 
            // btnInsertTower
            // 
            this.btnInsertTower.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnInsertTower.Location = new System.Drawing.Point(182, 54);
            this.btnInsertTower.Name = "btnInsertTower";
            this.btnInsertTower.Size = new System.Drawing.Size(88, 36);
            this.btnInsertTower.TabIndex = 9;
            this.btnInsertTower.Text = "插入到CAD";
            this.btnInsertTower.UseVisualStyleBackColor = true;
            this.btnInsertTower.Click += new System.EventHandler(this.btnInsertTower_Click);
            // 
            // combSubleg
            // 
            this.combSubleg.FormattingEnabled = true;
            this.combSubleg.Location = new System.Drawing.Point(45, 70);
            this.combSubleg.Name = "combSubleg";
            this.combSubleg.Size = new System.Drawing.Size(79, 20);
            this.combSubleg.TabIndex = 10;
            // 
            // combHeight
            // 
            this.combHeight.ForeColor = System.Drawing.SystemColors.WindowText;
            this.combHeight.FormattingEnabled = true;
            this.combHeight.Location = new System.Drawing.Point(45, 44);
            this.combHeight.Name = "combHeight";
            this.combHeight.Size = new System.Drawing.Size(79, 20);
            this.combHeight.TabIndex = 11;
            this.combHeight.SelectionChangeCommitted += new System.EventHandler(this.combHeight_SelectionChangeCommitted);
            this.combHeight.TextChanged += new System.EventHandler(this.combHeight_TextChanged);
            // 
            // FmTower
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(286, 113);
            this.Controls.Add(this.combHeight);
            this.Controls.Add(this.combSubleg);
            this.Controls.Add(this.btnInsertTower);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtTowerType);
            this.Controls.Add(this.btnOpenMod);
            this.Name = "FmTower";
            this.Text = "导入塔模型";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOpenMod;
        private System.Windows.Forms.TextBox txtTowerType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnInsertTower;
        private System.Windows.Forms.ComboBox combSubleg;
        private System.Windows.Forms.ComboBox combHeight;
    }
}
