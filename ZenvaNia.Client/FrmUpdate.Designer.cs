namespace ZenvaNia.Client
{
    partial class FrmUpdate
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmUpdate));
            this.lblRevision = new System.Windows.Forms.Label();
            this.btnOffset = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDownLoad = new System.Windows.Forms.Button();
            this.btnMin = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // lblRevision
            // 
            this.lblRevision.AutoSize = true;
            this.lblRevision.BackColor = System.Drawing.Color.Transparent;
            this.lblRevision.Location = new System.Drawing.Point(12, 9);
            this.lblRevision.Name = "lblRevision";
            this.lblRevision.Size = new System.Drawing.Size(56, 17);
            this.lblRevision.TabIndex = 0;
            this.lblRevision.Text = "版本号：";
            // 
            // btnOffset
            // 
            this.btnOffset.BackColor = System.Drawing.Color.Transparent;
            this.btnOffset.Location = new System.Drawing.Point(349, 358);
            this.btnOffset.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOffset.Name = "btnOffset";
            this.btnOffset.Size = new System.Drawing.Size(87, 27);
            this.btnOffset.TabIndex = 2;
            this.btnOffset.Text = "跳过此版本";
            this.btnOffset.UseVisualStyleBackColor = false;
            this.btnOffset.Click += new System.EventHandler(this.btnOffset_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.Location = new System.Drawing.Point(443, 358);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "稍后提醒";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDownLoad
            // 
            this.btnDownLoad.BackColor = System.Drawing.Color.Transparent;
            this.btnDownLoad.Location = new System.Drawing.Point(13, 358);
            this.btnDownLoad.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDownLoad.Name = "btnDownLoad";
            this.btnDownLoad.Size = new System.Drawing.Size(87, 27);
            this.btnDownLoad.TabIndex = 4;
            this.btnDownLoad.Text = "下载并安装";
            this.btnDownLoad.UseVisualStyleBackColor = false;
            this.btnDownLoad.Click += new System.EventHandler(this.btnDownLoad_Click);
            // 
            // btnMin
            // 
            this.btnMin.BackColor = System.Drawing.Color.Transparent;
            this.btnMin.Location = new System.Drawing.Point(105, 358);
            this.btnMin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnMin.Name = "btnMin";
            this.btnMin.Size = new System.Drawing.Size(87, 27);
            this.btnMin.TabIndex = 6;
            this.btnMin.Text = "最小化";
            this.btnMin.UseVisualStyleBackColor = false;
            this.btnMin.Click += new System.EventHandler(this.btnMin_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(14, 331);
            this.progressBar.Maximum = 10;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(515, 23);
            this.progressBar.TabIndex = 7;
            // 
            // webBrowser
            // 
            this.webBrowser.Location = new System.Drawing.Point(15, 30);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(514, 295);
            this.webBrowser.TabIndex = 8;
            // 
            // FrmUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 390);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnMin);
            this.Controls.Add(this.btnDownLoad);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOffset);
            this.Controls.Add(this.lblRevision);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FrmUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "轻笔记软件更新";
            this.Load += new System.EventHandler(this.FrmUpdate_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblRevision;
        private System.Windows.Forms.Button btnOffset;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDownLoad;
        private System.Windows.Forms.Button btnMin;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.WebBrowser webBrowser;
    }
}
