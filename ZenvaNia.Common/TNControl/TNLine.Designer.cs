namespace ZenvaNia.Common.TNControl
{
    partial class TNLine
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.cmsBack = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.pnlSearchIcon = new System.Windows.Forms.Panel();
            this.pnlSearchRight = new System.Windows.Forms.Panel();
            this.pnlSearchLeft = new System.Windows.Forms.Panel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.txtSearch = new ZenvaNia.Common.TNControl.TNTextBox();
            this.btnUp = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnForward = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnBack = new ZenvaNia.Common.TNControl.TNPanel();
            this.pnlMain.SuspendLayout();
            this.pnlCenter.SuspendLayout();
            this.pnlSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayout
            // 
            this.flowLayout.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayout.Location = new System.Drawing.Point(0, 3);
            this.flowLayout.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.flowLayout.Name = "flowLayout";
            this.flowLayout.Size = new System.Drawing.Size(400, 26);
            this.flowLayout.TabIndex = 0;
            // 
            // cmsBack
            // 
            this.cmsBack.Name = "cmsBack";
            this.cmsBack.Size = new System.Drawing.Size(61, 4);
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.Controls.Add(this.pnlCenter);
            this.pnlMain.Controls.Add(this.pnlRight);
            this.pnlMain.Controls.Add(this.pnlLeft);
            this.pnlMain.Location = new System.Drawing.Point(106, 5);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(410, 32);
            this.pnlMain.TabIndex = 5;
            // 
            // pnlCenter
            // 
            this.pnlCenter.Controls.Add(this.flowLayout);
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(5, 0);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.pnlCenter.Size = new System.Drawing.Size(400, 32);
            this.pnlCenter.TabIndex = 6;
            // 
            // pnlRight
            // 
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(405, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(5, 32);
            this.pnlRight.TabIndex = 7;
            // 
            // pnlLeft
            // 
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(5, 32);
            this.pnlLeft.TabIndex = 6;
            // 
            // pnlSearch
            // 
            this.pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSearch.Controls.Add(this.pnlSearchIcon);
            this.pnlSearch.Controls.Add(this.txtSearch);
            this.pnlSearch.Controls.Add(this.pnlSearchRight);
            this.pnlSearch.Controls.Add(this.pnlSearchLeft);
            this.pnlSearch.Location = new System.Drawing.Point(517, 5);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(184, 32);
            this.pnlSearch.TabIndex = 6;
            // 
            // pnlSearchIcon
            // 
            this.pnlSearchIcon.Location = new System.Drawing.Point(4, 10);
            this.pnlSearchIcon.Name = "pnlSearchIcon";
            this.pnlSearchIcon.Size = new System.Drawing.Size(13, 13);
            this.pnlSearchIcon.TabIndex = 5;
            // 
            // pnlSearchRight
            // 
            this.pnlSearchRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSearchRight.Location = new System.Drawing.Point(179, 0);
            this.pnlSearchRight.Name = "pnlSearchRight";
            this.pnlSearchRight.Size = new System.Drawing.Size(5, 32);
            this.pnlSearchRight.TabIndex = 1;
            // 
            // pnlSearchLeft
            // 
            this.pnlSearchLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSearchLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlSearchLeft.Name = "pnlSearchLeft";
            this.pnlSearchLeft.Size = new System.Drawing.Size(5, 32);
            this.pnlSearchLeft.TabIndex = 0;
            // 
            // timer
            // 
            this.timer.Interval = 200;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // txtSearch
            // 
            this.txtSearch.BackColor = System.Drawing.Color.White;
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearch.EmptyTip = "搜索";
            this.txtSearch.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.txtSearch.GetHalf = false;
            this.txtSearch.Location = new System.Drawing.Point(18, 7);
            this.txtSearch.MaxLength = 20;
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(162, 16);
            this.txtSearch.TabIndex = 4;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            this.txtSearch.Enter += new System.EventHandler(this.txtSearch_Enter);
            // 
            // btnUp
            // 
            this.btnUp.BackColor = System.Drawing.Color.Transparent;
            this.btnUp.CanSelected = false;
            this.btnUp.Enabled = false;
            this.btnUp.Location = new System.Drawing.Point(73, 13);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(17, 17);
            this.btnUp.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnUp.TabIndex = 3;
            this.btnUp.TabStop = false;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnForward
            // 
            this.btnForward.BackColor = System.Drawing.Color.Transparent;
            this.btnForward.CanSelected = false;
            this.btnForward.Enabled = false;
            this.btnForward.Location = new System.Drawing.Point(42, 13);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(17, 17);
            this.btnForward.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnForward.TabIndex = 2;
            this.btnForward.TabStop = false;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            // 
            // btnBack
            // 
            this.btnBack.BackColor = System.Drawing.Color.Transparent;
            this.btnBack.CanSelected = false;
            this.btnBack.Enabled = false;
            this.btnBack.Location = new System.Drawing.Point(11, 13);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(17, 17);
            this.btnBack.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnBack.TabIndex = 1;
            this.btnBack.TabStop = false;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // TNLine
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnForward);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.Name = "TNLine";
            this.Size = new System.Drawing.Size(705, 42);
            this.pnlMain.ResumeLayout(false);
            this.pnlCenter.ResumeLayout(false);
            this.pnlSearch.ResumeLayout(false);
            this.pnlSearch.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayout;
        private System.Windows.Forms.ContextMenuStrip cmsBack;
        private TNPanel btnBack;
        private TNPanel btnForward;
        private TNPanel btnUp;
        private TNTextBox txtSearch;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Panel pnlCenter;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.Panel pnlSearchLeft;
        private System.Windows.Forms.Panel pnlSearchRight;
        private System.Windows.Forms.Panel pnlSearchIcon;
        private System.Windows.Forms.Timer timer;
    }
}
