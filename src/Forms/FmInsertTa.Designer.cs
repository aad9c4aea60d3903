namespace QUANORO.Forms
{
    partial class FmInsertTa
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FmInsertTa));
            this.picJL = new System.Windows.Forms.PictureBox();
            this.picJR = new System.Windows.Forms.PictureBox();
            this.picSJL = new System.Windows.Forms.PictureBox();
            this.picJGL = new System.Windows.Forms.PictureBox();
            this.picSJR = new System.Windows.Forms.PictureBox();
            this.picSJGL = new System.Windows.Forms.PictureBox();
            this.picJGR = new System.Windows.Forms.PictureBox();
            this.picSJGR = new System.Windows.Forms.PictureBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOff = new System.Windows.Forms.Button();
            this.btnPing = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picJL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJGL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJGL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJGR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJGR)).BeginInit();
            this.SuspendLayout();
            // 
            // picJL
            // 
            this.picJL.Image = ((System.Drawing.Image)(resources.GetObject("picJL.Image")));
            this.picJL.Location = new System.Drawing.Point(11, 27);
            this.picJL.Name = "picJL";
            this.picJL.Size = new System.Drawing.Size(81, 168);
            this.picJL.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picJL.TabIndex = 0;
            this.picJL.TabStop = false;
            this.picJL.DoubleClick += new System.EventHandler(this.picJL_DoubleClick);
            // 
            // picJR
            // 
            this.picJR.Image = ((System.Drawing.Image)(resources.GetObject("picJR.Image")));
            this.picJR.Location = new System.Drawing.Point(11, 210);
            this.picJR.Name = "picJR";
            this.picJR.Size = new System.Drawing.Size(81, 168);
            this.picJR.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picJR.TabIndex = 1;
            this.picJR.TabStop = false;
            this.picJR.DoubleClick += new System.EventHandler(this.picJR_DoubleClick);
            // 
            // picSJL
            // 
            this.picSJL.Image = ((System.Drawing.Image)(resources.GetObject("picSJL.Image")));
            this.picSJL.Location = new System.Drawing.Point(110, 27);
            this.picSJL.Name = "picSJL";
            this.picSJL.Size = new System.Drawing.Size(81, 168);
            this.picSJL.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picSJL.TabIndex = 0;
            this.picSJL.TabStop = false;
            this.picSJL.DoubleClick += new System.EventHandler(this.picSJL_DoubleClick);
            // 
            // picJGL
            // 
            this.picJGL.Image = ((System.Drawing.Image)(resources.GetObject("picJGL.Image")));
            this.picJGL.Location = new System.Drawing.Point(208, 27);
            this.picJGL.Name = "picJGL";
            this.picJGL.Size = new System.Drawing.Size(81, 80);
            this.picJGL.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picJGL.TabIndex = 0;
            this.picJGL.TabStop = false;
            this.picJGL.Click += new System.EventHandler(this.picJGL_Click);
            // 
            // picSJR
            // 
            this.picSJR.Image = ((System.Drawing.Image)(resources.GetObject("picSJR.Image")));
            this.picSJR.Location = new System.Drawing.Point(110, 211);
            this.picSJR.Name = "picSJR";
            this.picSJR.Size = new System.Drawing.Size(81, 168);
            this.picSJR.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picSJR.TabIndex = 1;
            this.picSJR.TabStop = false;
            this.picSJR.DoubleClick += new System.EventHandler(this.picSJR_DoubleClick);
            // 
            // picSJGL
            // 
            this.picSJGL.Image = ((System.Drawing.Image)(resources.GetObject("picSJGL.Image")));
            this.picSJGL.Location = new System.Drawing.Point(208, 115);
            this.picSJGL.Name = "picSJGL";
            this.picSJGL.Size = new System.Drawing.Size(81, 80);
            this.picSJGL.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picSJGL.TabIndex = 0;
            this.picSJGL.TabStop = false;
            this.picSJGL.Click += new System.EventHandler(this.picSJGL_Click);
            // 
            // picJGR
            // 
            this.picJGR.Image = ((System.Drawing.Image)(resources.GetObject("picJGR.Image")));
            this.picJGR.Location = new System.Drawing.Point(208, 211);
            this.picJGR.Name = "picJGR";
            this.picJGR.Size = new System.Drawing.Size(81, 80);
            this.picJGR.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picJGR.TabIndex = 0;
            this.picJGR.TabStop = false;
            this.picJGR.DoubleClick += new System.EventHandler(this.picJGR_DoubleClick);
            // 
            // picSJGR
            // 
            this.picSJGR.Image = ((System.Drawing.Image)(resources.GetObject("picSJGR.Image")));
            this.picSJGR.Location = new System.Drawing.Point(208, 299);
            this.picSJGR.Name = "picSJGR";
            this.picSJGR.Size = new System.Drawing.Size(81, 80);
            this.picSJGR.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picSJGR.TabIndex = 0;
            this.picSJGR.TabStop = false;
            this.picSJGR.DoubleClick += new System.EventHandler(this.picSJGR_DoubleClick);
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(20, 385);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(81, 23);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Text = "框选连线";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(12, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "双击图片插入塔";
            // 
            // btnOff
            // 
            this.btnOff.Location = new System.Drawing.Point(116, 385);
            this.btnOff.Name = "btnOff";
            this.btnOff.Size = new System.Drawing.Size(75, 23);
            this.btnOff.TabIndex = 4;
            this.btnOff.Text = "引出线";
            this.btnOff.UseVisualStyleBackColor = true;
            this.btnOff.Click += new System.EventHandler(this.btnOff_Click);
            // 
            // btnPing
            // 
            this.btnPing.Location = new System.Drawing.Point(208, 384);
            this.btnPing.Name = "btnPing";
            this.btnPing.Size = new System.Drawing.Size(75, 23);
            this.btnPing.TabIndex = 5;
            this.btnPing.Text = "平面图";
            this.btnPing.UseVisualStyleBackColor = true;
            this.btnPing.Click += new System.EventHandler(this.btnPing_Click);
            // 
            // FmInsertTa
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(297, 420);
            this.Controls.Add(this.btnPing);
            this.Controls.Add(this.btnOff);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.picSJR);
            this.Controls.Add(this.picJR);
            this.Controls.Add(this.picJGR);
            this.Controls.Add(this.picSJGR);
            this.Controls.Add(this.picSJGL);
            this.Controls.Add(this.picJGL);
            this.Controls.Add(this.picSJL);
            this.Controls.Add(this.picJL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FmInsertTa";
            this.Text = "FmInsertTa";
            ((System.ComponentModel.ISupportInitialize)(this.picJL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJGL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJGL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJGR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSJGR)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.PictureBox picJL;
        private System.Windows.Forms.PictureBox picJR;
        private System.Windows.Forms.PictureBox picSJL;
        private System.Windows.Forms.PictureBox picJGL;
        private System.Windows.Forms.PictureBox picSJR;
        private System.Windows.Forms.PictureBox picSJGL;
        private System.Windows.Forms.PictureBox picJGR;
        private System.Windows.Forms.PictureBox picSJGR;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOff;
        private System.Windows.Forms.Button btnPing;
    }
}
