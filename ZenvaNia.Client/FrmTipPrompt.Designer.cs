namespace ZenvaNia.Client
{
    partial class FrmTipPrompt
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTipPrompt));
            btnCancel = new System.Windows.Forms.Button();
            proBar = new System.Windows.Forms.ProgressBar();
            lblTip = new System.Windows.Forms.Label();
            backWorker = new System.ComponentModel.BackgroundWorker();
            timerTip = new System.Windows.Forms.Timer(components);
            picIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)picIcon).BeginInit();
            SuspendLayout();
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.BackColor = System.Drawing.Color.Transparent;
            btnCancel.Location = new System.Drawing.Point(390, 29);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(87, 27);
            btnCancel.TabIndex = 0;
            btnCancel.Text = "取消";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new System.EventHandler(btnCancel_Click);
            proBar.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            proBar.Location = new System.Drawing.Point(59, 31);
            proBar.MarqueeAnimationSpeed = 40;
            proBar.Name = "proBar";
            proBar.Size = new System.Drawing.Size(325, 23);
            proBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            proBar.TabIndex = 1;
            lblTip.AutoSize = true;
            lblTip.BackColor = System.Drawing.Color.Transparent;
            lblTip.Location = new System.Drawing.Point(57, 9);
            lblTip.Name = "lblTip";
            lblTip.Size = new System.Drawing.Size(44, 17);
            lblTip.TabIndex = 2;
            lblTip.Text = "请稍候";
            backWorker.WorkerReportsProgress = true;
            backWorker.WorkerSupportsCancellation = true;
            backWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backWorker_DoWork);
            backWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(backWorker_ProgressChanged);
            backWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backWorker_RunWorkerCompleted);
            timerTip.Tick += new System.EventHandler(timerTip_Tick);
            picIcon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            picIcon.Image = (System.Drawing.Image)resources.GetObject("picIcon.Image");
            picIcon.Location = new System.Drawing.Point(5, 8);
            picIcon.Name = "picIcon";
            picIcon.Size = new System.Drawing.Size(48, 48);
            picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            picIcon.TabIndex = 3;
            picIcon.TabStop = false;
            base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 17f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(483, 63);
            base.Controls.Add(picIcon);
            base.Controls.Add(lblTip);
            base.Controls.Add(proBar);
            base.Controls.Add(btnCancel);
            base.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            base.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FrmTipPrompt";
            base.ShowIcon = false;
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            base.Text = "行客记事";
            base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(FrmTipPrompt_FormClosing);
            base.Load += new System.EventHandler(FrmTipPrompt_Load);
            ((System.ComponentModel.ISupportInitialize)picIcon).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ProgressBar proBar;
        private System.Windows.Forms.Label lblTip;
        private System.ComponentModel.BackgroundWorker backWorker;
        private System.Windows.Forms.Timer timerTip;
        private System.Windows.Forms.PictureBox picIcon;

    }
}
