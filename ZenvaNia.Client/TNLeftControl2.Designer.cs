namespace ZenvaNia.Client
{
    partial class TNLeftControl2
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("全部笔记");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("所有标签", 1, 1);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("回收站", 2, 2);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TNLeftControl2));
            this.tvCat = new System.Windows.Forms.TreeView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.cmsTag = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNewTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUpdateTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveUselessTag = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsCategory = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tssCat1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNewCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUpdateCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSetDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsRecycle = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmRemoveRecycle = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.cmsTag.SuspendLayout();
            this.cmsCategory.SuspendLayout();
            this.cmsRecycle.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvCat
            // 
            this.tvCat.AllowDrop = true;
            this.tvCat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvCat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvCat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tvCat.FullRowSelect = true;
            this.tvCat.ImageIndex = 0;
            this.tvCat.ImageList = this.imgList;
            this.tvCat.Indent = 19;
            this.tvCat.ItemHeight = 24;
            this.tvCat.Location = new System.Drawing.Point(0, 0);
            this.tvCat.Name = "tvCat";
            treeNode1.Name = "nodeAllCat";
            treeNode1.Tag = "AllCategory";
            treeNode1.Text = "全部笔记";
            treeNode1.ToolTipText = "全部笔记";
            treeNode2.ImageIndex = 1;
            treeNode2.Name = "AllTag";
            treeNode2.SelectedImageIndex = 1;
            treeNode2.Tag = "AllTag";
            treeNode2.Text = "所有标签";
            treeNode3.ImageIndex = 2;
            treeNode3.Name = "Recycle";
            treeNode3.SelectedImageIndex = 2;
            treeNode3.Tag = "Recycle";
            treeNode3.Text = "回收站";
            this.tvCat.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3});
            this.tvCat.SelectedImageIndex = 0;
            this.tvCat.ShowLines = false;
            this.tvCat.Size = new System.Drawing.Size(190, 356);
            this.tvCat.TabIndex = 1;
            this.tvCat.Tag = "Category";
            this.tvCat.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvCat_ItemDrag);
            this.tvCat.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvCat_AfterSelect);
            this.tvCat.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvCat_DragDrop);
            this.tvCat.DragOver += new System.Windows.Forms.DragEventHandler(this.tvCat_DragOver);
            this.tvCat.DragLeave += new System.EventHandler(this.tvTag_DragLeave);
            this.tvCat.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvCat_KeyUp);
            this.tvCat.Leave += new System.EventHandler(this.tvCat_Leave);
            this.tvCat.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvCat_MouseDown);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "LeftCatList4.png");
            this.imgList.Images.SetKeyName(1, "LeftTagList4.png");
            this.imgList.Images.SetKeyName(2, "Recycle5.png");
            // 
            // cmsTag
            // 
            this.cmsTag.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewTag,
            this.tsmUpdateTag,
            this.tsmRemoveTag,
            this.tsmRemoveUselessTag});
            this.cmsTag.Name = "cmsTag";
            this.cmsTag.Size = new System.Drawing.Size(173, 92);
            // 
            // tsmNewTag
            // 
            this.tsmNewTag.Name = "tsmNewTag";
            this.tsmNewTag.Size = new System.Drawing.Size(172, 22);
            this.tsmNewTag.Text = "新建标签";
            this.tsmNewTag.Click += new System.EventHandler(this.tsmNewTag_Click);
            // 
            // tsmUpdateTag
            // 
            this.tsmUpdateTag.Name = "tsmUpdateTag";
            this.tsmUpdateTag.Size = new System.Drawing.Size(172, 22);
            this.tsmUpdateTag.Text = "修改标签";
            this.tsmUpdateTag.Click += new System.EventHandler(this.tsmUpdateTag_Click);
            // 
            // tsmRemoveTag
            // 
            this.tsmRemoveTag.Name = "tsmRemoveTag";
            this.tsmRemoveTag.Size = new System.Drawing.Size(172, 22);
            this.tsmRemoveTag.Text = "删除标签";
            this.tsmRemoveTag.Click += new System.EventHandler(this.tsmRemoveTag_Click);
            // 
            // tsmRemoveUselessTag
            // 
            this.tsmRemoveUselessTag.Name = "tsmRemoveUselessTag";
            this.tsmRemoveUselessTag.Size = new System.Drawing.Size(172, 22);
            this.tsmRemoveUselessTag.Text = "删除不使用的标签";
            this.tsmRemoveUselessTag.Click += new System.EventHandler(this.tsmRemoveUselessTag_Click);
            // 
            // cmsCategory
            // 
            this.cmsCategory.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewNote,
            this.tssCat1,
            this.tsmNewCat,
            this.tsmUpdateCat,
            this.tsmRemoveCat,
            this.tsmSetDefault});
            this.cmsCategory.Name = "cmsCategory";
            this.cmsCategory.Size = new System.Drawing.Size(173, 120);
            // 
            // tsmNewNote
            // 
            this.tsmNewNote.Name = "tsmNewNote";
            this.tsmNewNote.Size = new System.Drawing.Size(172, 22);
            this.tsmNewNote.Text = "新建笔记";
            this.tsmNewNote.Click += new System.EventHandler(this.tsmNewNote_Click);
            // 
            // tssCat1
            // 
            this.tssCat1.Name = "tssCat1";
            this.tssCat1.Size = new System.Drawing.Size(169, 6);
            // 
            // tsmNewCat
            // 
            this.tsmNewCat.Name = "tsmNewCat";
            this.tsmNewCat.Size = new System.Drawing.Size(172, 22);
            this.tsmNewCat.Text = "新建文件夹";
            this.tsmNewCat.Click += new System.EventHandler(this.tsmNewCat_Click);
            // 
            // tsmUpdateCat
            // 
            this.tsmUpdateCat.Name = "tsmUpdateCat";
            this.tsmUpdateCat.Size = new System.Drawing.Size(172, 22);
            this.tsmUpdateCat.Text = "修改文件夹";
            this.tsmUpdateCat.Click += new System.EventHandler(this.tsmUpdateCat_Click);
            // 
            // tsmRemoveCat
            // 
            this.tsmRemoveCat.Name = "tsmRemoveCat";
            this.tsmRemoveCat.Size = new System.Drawing.Size(172, 22);
            this.tsmRemoveCat.Text = "删除文件夹";
            this.tsmRemoveCat.Click += new System.EventHandler(this.tsmRemoveCat_Click);
            // 
            // tsmSetDefault
            // 
            this.tsmSetDefault.Name = "tsmSetDefault";
            this.tsmSetDefault.Size = new System.Drawing.Size(172, 22);
            this.tsmSetDefault.Text = "设置为默认文件夹";
            this.tsmSetDefault.Click += new System.EventHandler(this.tsmSetDefault_Click);
            // 
            // cmsRecycle
            // 
            this.cmsRecycle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmRemoveRecycle});
            this.cmsRecycle.Name = "cmsRecycle";
            this.cmsRecycle.Size = new System.Drawing.Size(137, 26);
            this.cmsRecycle.Opening += new System.ComponentModel.CancelEventHandler(this.cmsRecycle_Opening);
            // 
            // tsmRemoveRecycle
            // 
            this.tsmRemoveRecycle.Name = "tsmRemoveRecycle";
            this.tsmRemoveRecycle.Size = new System.Drawing.Size(136, 22);
            this.tsmRemoveRecycle.Text = "清空回收站";
            this.tsmRemoveRecycle.Click += new System.EventHandler(this.tsmRemoveRecycle_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tvCat);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(190, 356);
            this.pnlMain.TabIndex = 0;
            this.pnlMain.TabStop = true;
            // 
            // TNLeftControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "TNLeftControl2";
            this.Size = new System.Drawing.Size(190, 356);
            this.cmsTag.ResumeLayout(false);
            this.cmsCategory.ResumeLayout(false);
            this.cmsRecycle.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView tvCat;
        private System.Windows.Forms.ContextMenuStrip cmsCategory;
        private System.Windows.Forms.ContextMenuStrip cmsTag;
        private System.Windows.Forms.ContextMenuStrip cmsRecycle;
        private System.Windows.Forms.ToolStripMenuItem tsmNewNote;
        private System.Windows.Forms.ToolStripSeparator tssCat1;
        private System.Windows.Forms.ToolStripMenuItem tsmNewCat;
        private System.Windows.Forms.ToolStripMenuItem tsmUpdateCat;
        private System.Windows.Forms.ToolStripMenuItem tsmRemoveCat;
        private System.Windows.Forms.ToolStripMenuItem tsmSetDefault;
        private System.Windows.Forms.ToolStripMenuItem tsmNewTag;
        private System.Windows.Forms.ToolStripMenuItem tsmUpdateTag;
        private System.Windows.Forms.ToolStripMenuItem tsmRemoveTag;
        private System.Windows.Forms.ToolStripMenuItem tsmRemoveUselessTag;
        private System.Windows.Forms.ToolStripMenuItem tsmRemoveRecycle;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.Panel pnlMain;
    }
}
