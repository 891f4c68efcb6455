namespace ZenvaNia.Client
{
    partial class FrmCutScreen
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCutScreen));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlTool = new System.Windows.Forms.Panel();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.tbBtnMemory = new System.Windows.Forms.ToolBarButton();
            this.tbBtnFile = new System.Windows.Forms.ToolBarButton();
            this.tbBtnAttachment = new System.Windows.Forms.ToolBarButton();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.cmsCutScreen = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmItemSaveAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemSaveFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemSaveMemory = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemReset = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlTool.SuspendLayout();
            this.cmsCutScreen.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 50;
            this.toolTip.ReshowDelay = 100;
            // 
            // pnlTool
            // 
            this.pnlTool.Controls.Add(this.toolBar);
            this.pnlTool.Location = new System.Drawing.Point(21, 338);
            this.pnlTool.Name = "pnlTool";
            this.pnlTool.Size = new System.Drawing.Size(75, 30);
            this.pnlTool.TabIndex = 0;
            // 
            // toolBar
            // 
            this.toolBar.AutoSize = false;
            this.toolBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbBtnMemory,
            this.tbBtnFile,
            this.tbBtnAttachment});
            this.toolBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolBar.DropDownArrows = true;
            this.toolBar.ImageList = this.imgList;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(75, 28);
            this.toolBar.TabIndex = 0;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            this.toolBar.MouseEnter += new System.EventHandler(this.toolBar_MouseEnter);
            // 
            // tbBtnMemory
            // 
            this.tbBtnMemory.ImageIndex = 1;
            this.tbBtnMemory.Name = "tbBtnMemory";
            this.tbBtnMemory.Tag = "Memory";
            this.tbBtnMemory.ToolTipText = "存入剪切板";
            // 
            // tbBtnFile
            // 
            this.tbBtnFile.ImageIndex = 2;
            this.tbBtnFile.Name = "tbBtnFile";
            this.tbBtnFile.Tag = "File";
            this.tbBtnFile.ToolTipText = "存为文件";
            // 
            // tbBtnAttachment
            // 
            this.tbBtnAttachment.ImageIndex = 0;
            this.tbBtnAttachment.Name = "tbBtnAttachment";
            this.tbBtnAttachment.Tag = "Attachment";
            this.tbBtnAttachment.ToolTipText = "存为附件";
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Silver;
            this.imgList.Images.SetKeyName(0, "ToolbarProperties.bmp");
            this.imgList.Images.SetKeyName(1, "ToolbarCopy.bmp");
            this.imgList.Images.SetKeyName(2, "ToolbarFileSave.bmp");
            // 
            // cmsCutScreen
            // 
            this.cmsCutScreen.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemSaveAttachment,
            this.tsmItemSaveFile,
            this.tsmItemSaveMemory,
            this.tsmItemReset,
            this.tsmItemExit});
            this.cmsCutScreen.Name = "cmsCutScreen";
            this.cmsCutScreen.Size = new System.Drawing.Size(167, 114);
            // 
            // tsmItemSaveAttachment
            // 
            this.tsmItemSaveAttachment.Name = "tsmItemSaveAttachment";
            this.tsmItemSaveAttachment.Size = new System.Drawing.Size(166, 22);
            this.tsmItemSaveAttachment.Text = "存为附件";
            this.tsmItemSaveAttachment.Click += new System.EventHandler(this.tsmItemSaveAttachment_Click);
            // 
            // tsmItemSaveFile
            // 
            this.tsmItemSaveFile.Name = "tsmItemSaveFile";
            this.tsmItemSaveFile.Size = new System.Drawing.Size(166, 22);
            this.tsmItemSaveFile.Text = "存为文件";
            this.tsmItemSaveFile.Click += new System.EventHandler(this.tsmItemSaveFile_Click);
            // 
            // tsmItemSaveMemory
            // 
            this.tsmItemSaveMemory.Name = "tsmItemSaveMemory";
            this.tsmItemSaveMemory.Size = new System.Drawing.Size(166, 22);
            this.tsmItemSaveMemory.Text = "存入内存";
            this.tsmItemSaveMemory.Click += new System.EventHandler(this.tsmItemSaveMemory_Click);
            // 
            // tsmItemReset
            // 
            this.tsmItemReset.Name = "tsmItemReset";
            this.tsmItemReset.Size = new System.Drawing.Size(166, 22);
            this.tsmItemReset.Text = "重新选择截图区域";
            this.tsmItemReset.Click += new System.EventHandler(this.tsmItemReset_Click);
            // 
            // tsmItemExit
            // 
            this.tsmItemExit.Name = "tsmItemExit";
            this.tsmItemExit.Size = new System.Drawing.Size(166, 22);
            this.tsmItemExit.Text = "退出截图";
            this.tsmItemExit.Click += new System.EventHandler(this.tsmItemExit_Click);
            // 
            // FrmCutScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 390);
            this.ControlBox = false;
            this.Controls.Add(this.pnlTool);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "FrmCutScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "截屏";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmCutScreen_KeyPress);
            this.pnlTool.ResumeLayout(false);
            this.cmsCutScreen.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel pnlTool;
        private System.Windows.Forms.ToolBar toolBar;
        private System.Windows.Forms.ToolBarButton tbBtnMemory;
        private System.Windows.Forms.ToolBarButton tbBtnAttachment;
        private System.Windows.Forms.ToolBarButton tbBtnFile;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.ContextMenuStrip cmsCutScreen;
        private System.Windows.Forms.ToolStripMenuItem tsmItemSaveAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmItemSaveFile;
        private System.Windows.Forms.ToolStripMenuItem tsmItemSaveMemory;
        private System.Windows.Forms.ToolStripMenuItem tsmItemReset;
        private System.Windows.Forms.ToolStripMenuItem tsmItemExit;
    }
}
