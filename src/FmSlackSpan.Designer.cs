namespace QUANORO
{
    partial class FmSlackSpan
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
            this.tabInputs = new System.Windows.Forms.TabControl();
            this.tabWire = new System.Windows.Forms.TabPage();
            this.pgWire = new System.Windows.Forms.PropertyGrid();
            this.tabSpan = new System.Windows.Forms.TabPage();
            this.pgSpan = new System.Windows.Forms.PropertyGrid();
            this.tabString1 = new System.Windows.Forms.TabPage();
            this.pgString1 = new System.Windows.Forms.PropertyGrid();
            this.tabString2 = new System.Windows.Forms.TabPage();
            this.pgString2 = new System.Windows.Forms.PropertyGrid();
            this.tabWeather = new System.Windows.Forms.TabPage();
            this.pgWeather = new System.Windows.Forms.PropertyGrid();
            this.btnDraw = new System.Windows.Forms.Button();
            this.lblResult = new System.Windows.Forms.Label();
            this.tabInputs.SuspendLayout();
            this.tabWire.SuspendLayout();
            this.tabSpan.SuspendLayout();
            this.tabString1.SuspendLayout();
            this.tabString2.SuspendLayout();
            this.tabWeather.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabInputs
            // 
            this.tabInputs.Controls.Add(this.tabWire);
            this.tabInputs.Controls.Add(this.tabSpan);
            this.tabInputs.Controls.Add(this.tabString1);
            this.tabInputs.Controls.Add(this.tabString2);
            this.tabInputs.Controls.Add(this.tabWeather);
            this.tabInputs.Location = new System.Drawing.Point(12, 12);
            this.tabInputs.Name = "tabInputs";
            this.tabInputs.SelectedIndex = 0;
            this.tabInputs.Size = new System.Drawing.Size(360, 380);
            this.tabInputs.TabIndex = 0;
            // 
            // tabWire
            // 
            this.tabWire.Controls.Add(this.pgWire);
            this.tabWire.Name = "tabWire";
            this.tabWire.TabIndex = 0;
            this.tabWire.Text = "导线";
            // 
            // pgWire
            // 
            this.pgWire.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgWire.Name = "pgWire";
            this.pgWire.TabIndex = 0;
            // 
            // tabSpan
            // 
            this.tabSpan.Controls.Add(this.pgSpan);
            this.tabSpan.Name = "tabSpan";
            this.tabSpan.TabIndex = 1;
            this.tabSpan.Text = "档距";
            // 
            // pgSpan
            // 
            this.pgSpan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgSpan.Name = "pgSpan";
            this.pgSpan.TabIndex = 0;
            // 
            // tabString1
            // 
            this.tabString1.Controls.Add(this.pgString1);
            this.tabString1.Name = "tabString1";
            this.tabString1.TabIndex = 2;
            this.tabString1.Text = "小号侧串";
            // 
            // pgString1
            // 
            this.pgString1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgString1.Name = "pgString1";
            this.pgString1.TabIndex = 0;
            // 
            // tabString2
            // 
            this.tabString2.Controls.Add(this.pgString2);
            this.tabString2.Name = "tabString2";
            this.tabString2.TabIndex = 3;
            this.tabString2.Text = "大号侧串";
            // 
            // pgString2
            // 
            this.pgString2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgString2.Name = "pgString2";
            this.pgString2.TabIndex = 0;
            // 
            // tabWeather
            // 
            this.tabWeather.Controls.Add(this.pgWeather);
            this.tabWeather.Name = "tabWeather";
            this.tabWeather.TabIndex = 4;
            this.tabWeather.Text = "气象";
            // 
            // pgWeather
            // 
            this.pgWeather.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgWeather.Name = "pgWeather";
            this.pgWeather.TabIndex = 0;
            // 
            // btnDraw
            // 
            this.btnDraw.Location = new System.Drawing.Point(12, 400);
            this.btnDraw.Name = "btnDraw";
            this.btnDraw.Size = new System.Drawing.Size(100, 23);
            this.btnDraw.TabIndex = 1;
            this.btnDraw.Text = "选挂点画线";
            this.btnDraw.UseVisualStyleBackColor = true;
            this.btnDraw.Click += new System.EventHandler(this.btnDraw_Click);
            // 
            // lblResult
            // 
            this.lblResult.Location = new System.Drawing.Point(12, 430);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(360, 36);
            this.lblResult.TabIndex = 2;
            // 
            // FmSlackSpan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 475);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.btnDraw);
            this.Controls.Add(this.tabInputs);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FmSlackSpan";
            this.Text = "孤立档";
            this.tabInputs.ResumeLayout(false);
            this.tabWire.ResumeLayout(false);
            this.tabSpan.ResumeLayout(false);
            this.tabString1.ResumeLayout(false);
            this.tabString2.ResumeLayout(false);
            this.tabWeather.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabInputs;
        private System.Windows.Forms.TabPage tabWire;
        private System.Windows.Forms.PropertyGrid pgWire;
        private System.Windows.Forms.TabPage tabSpan;
        private System.Windows.Forms.PropertyGrid pgSpan;
        private System.Windows.Forms.TabPage tabString1;
        private System.Windows.Forms.PropertyGrid pgString1;
        private System.Windows.Forms.TabPage tabString2;
        private System.Windows.Forms.PropertyGrid pgString2;
        private System.Windows.Forms.TabPage tabWeather;
        private System.Windows.Forms.PropertyGrid pgWeather;
        private System.Windows.Forms.Button btnDraw;
        private System.Windows.Forms.Label lblResult;
    }
}
