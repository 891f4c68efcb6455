using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using System.Collections.Generic;

namespace ZenvaNia.Client
{
    partial class TNLeftControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private SplitContainer split;
        private TreeView tvCat;
        private ContextMenuStrip cmsCategory;
        private ContextMenuStrip cmsTag;
        private ToolStripMenuItem tsmNewNote;
        private ToolStripSeparator tssCat1;
        private ToolStripMenuItem tsmNewCat;
        private ToolStripMenuItem tsmUpdateCat;
        private ToolStripMenuItem tsmRemoveCat;
        private ToolStripMenuItem tsmSetDefault;
        private ToolStripSeparator tssCat2;
        private ToolStripMenuItem tsmCollapseCat;
        private ToolStripMenuItem tsmNewTag;
        private ToolStripMenuItem tsmUpdateTag;
        private ToolStripMenuItem tsmRemoveTag;
        private ToolStripMenuItem tsmRemoveUselessTag;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsmCollapseTag;
        private ContextMenuStrip cmsRecycle;
        private ToolStripMenuItem tsmRemoveRecycle;
        private TreeView tvRecycle;
        private TNUpDown pnlCatList;
        private TNUpDown pnlTagList;
        private ImageList imgList;
        private bool mIsAutoChangeHeight = false;
        private TreeView tvTag;
        EventHandler mCatCacheValueChangedHandler;
        EventHandler mCatDBValueChangedHandler;
        EventHandler mTagCacheValueChangedHandler;
        EventHandler mTagDBValueChangedHandler;
        EventHandler mUserTrueNoteNumChangedHandler;
        EventHandler mUserTrashNoteNumChangedHandler;

        int mTvHeadHeight = 28;
        bool mIsExpandState = true;
        bool mNeedDownLoad = true;
        TreeNode mLastSelectedNode;
        TNDataUser mUser;

        private ToolStripMenuItem tsmSortCat;
        private ToolStripMenuItem tsmSortCatCreateTime;
        private ToolStripMenuItem tsmSortCatName;
        private ToolStripMenuItem tsmSortCatNoteNum;
        private ToolStripSeparator tsmSortCatSeparator;
        private ToolStripMenuItem tsmSortCatAsc;
        private ToolStripMenuItem tsmSortCatDesc;
        private ToolStripMenuItem tsmSortTag;
        private ToolStripMenuItem tsmSortTagName;
        private ToolStripMenuItem tsmSortTagCreateTime;
        private ToolStripMenuItem tsmSortTagNoteNum;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tsmSortTagAsc;
        private ToolStripMenuItem tsmSortTagDesc;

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

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("全部笔记");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TNLeftControl));
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("所有标签");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("回收站");
            this.split = new System.Windows.Forms.SplitContainer();
            this.tvCat = new System.Windows.Forms.TreeView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.pnlCatList = new TNUpDown();
            this.tvTag = new System.Windows.Forms.TreeView();
            this.cmsTag = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNewTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUpdateTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveUselessTag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSortTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortTagName = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortTagCreateTime = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortTagNoteNum = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSortTagAsc = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortTagDesc = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCollapseTag = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlTagList = new TNUpDown();
            this.cmsCategory = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tssCat1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNewCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUpdateCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSetDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.tssCat2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSortCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortCatName = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortCatCreateTime = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortCatNoteNum = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortCatSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSortCatAsc = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSortCatDesc = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCollapseCat = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsRecycle = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmRemoveRecycle = new System.Windows.Forms.ToolStripMenuItem();
            this.tvRecycle = new System.Windows.Forms.TreeView();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.cmsTag.SuspendLayout();
            this.cmsCategory.SuspendLayout();
            this.cmsRecycle.SuspendLayout();
            this.SuspendLayout();
            // 
            // split
            // 
            this.split.BackColor = System.Drawing.SystemColors.Control;
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.Location = new System.Drawing.Point(0, 0);
            this.split.Name = "split";
            this.split.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.split.Panel1.BackColor = System.Drawing.Color.White;
            this.split.Panel1.Controls.Add(this.tvCat);
            this.split.Panel1.Controls.Add(this.pnlCatList);
            this.split.Panel2.BackColor = System.Drawing.Color.White;
            this.split.Panel2.Controls.Add(this.tvTag);
            this.split.Panel2.Controls.Add(this.pnlTagList);
            this.split.Size = new System.Drawing.Size(188, 329);
            this.split.SplitterDistance = 56;
            this.split.SplitterWidth = 5;
            this.split.TabIndex = 2;
            this.split.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.split_SplitterMoved);
            this.split.SizeChanged += new System.EventHandler(this.split_SizeChanged);
            // 
            // tvCat
            // 
            this.tvCat.AllowDrop = true;
            this.tvCat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvCat.Dock = System.Windows.Forms.DockStyle.Top;
            this.tvCat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tvCat.FullRowSelect = true;
            this.tvCat.ImageKey = "LeftSingleCat.png";
            this.tvCat.ImageList = this.imgList;
            this.tvCat.Indent = 20;
            this.tvCat.Location = new System.Drawing.Point(0, 25);
            this.tvCat.Name = "tvCat";
            treeNode1.Name = "nodeAllCat";
            treeNode1.Tag = "AllCategory";
            treeNode1.Text = "全部笔记";
            treeNode1.ToolTipText = "全部笔记";
            this.tvCat.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.tvCat.SelectedImageKey = "LeftSingleCat.png";
            this.tvCat.ShowLines = false;
            this.tvCat.ShowNodeToolTips = true;
            this.tvCat.ShowPlusMinus = false;
            this.tvCat.ShowRootLines = false;
            this.tvCat.Size = new System.Drawing.Size(188, 25);
            this.tvCat.TabIndex = 1;
            this.tvCat.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvCat_AfterCollapse);
            this.tvCat.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvCat_AfterExpand);
            this.tvCat.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvCat_AfterSelect);
            this.tvCat.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvCat_DragDrop);
            this.tvCat.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvCat_DragEnter);
            this.tvCat.DragOver += new System.Windows.Forms.DragEventHandler(this.tvCat_DragOver);
            this.tvCat.Enter += new System.EventHandler(this.tvCat_Enter);
            this.tvCat.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvCat_KeyUp);
            this.tvCat.Leave += new System.EventHandler(this.tvCat_Leave);
            this.tvCat.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvCat_MouseDown);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "LeftTagList.png");
            this.imgList.Images.SetKeyName(1, "LeftCatList.png");
            this.imgList.Images.SetKeyName(2, "LeftRecycleList.png");
            this.imgList.Images.SetKeyName(3, "LeftSingleTag.png");
            this.imgList.Images.SetKeyName(4, "LeftSingleCat.png");
            // 
            // pnlCatList
            // 
            this.pnlCatList.BackColor = System.Drawing.SystemColors.Control;
            this.pnlCatList.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlCatList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlCatList.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCatList.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pnlCatList.Location = new System.Drawing.Point(0, 0);
            this.pnlCatList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlCatList.Name = "pnlCatList";
            this.pnlCatList.Size = new System.Drawing.Size(188, 25);
            this.pnlCatList.TabIndex = 7;
            this.pnlCatList.TxtTip = "文件夹列表";
            this.pnlCatList.UpDown = EUpDownType.Down;
            // 
            // tvTag
            // 
            this.tvTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvTag.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvTag.ContextMenuStrip = this.cmsTag;
            this.tvTag.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tvTag.FullRowSelect = true;
            this.tvTag.ImageKey = "LeftSingleTag.png";
            this.tvTag.ImageList = this.imgList;
            this.tvTag.Indent = 20;
            this.tvTag.ItemHeight = 20;
            this.tvTag.Location = new System.Drawing.Point(1, 25);
            this.tvTag.Name = "tvTag";
            treeNode2.Name = "nodeAllTag";
            treeNode2.Tag = "AllTag";
            treeNode2.Text = "所有标签";
            treeNode2.ToolTipText = "所有标签";
            this.tvTag.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2});
            this.tvTag.SelectedImageKey = "LeftSingleTag.png";
            this.tvTag.ShowLines = false;
            this.tvTag.ShowNodeToolTips = true;
            this.tvTag.ShowPlusMinus = false;
            this.tvTag.ShowRootLines = false;
            this.tvTag.Size = new System.Drawing.Size(184, 25);
            this.tvTag.TabIndex = 6;
            this.tvTag.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvTag_AfterCollapse);
            this.tvTag.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvTag_AfterExpand);
            this.tvTag.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTag_AfterSelect);
            this.tvTag.Enter += new System.EventHandler(this.tvCat_Enter);
            this.tvTag.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvTag_KeyUp);
            this.tvTag.Leave += new System.EventHandler(this.tvTag_Leave);
            this.tvTag.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvTag_MouseDown);
            // 
            // cmsTag
            // 
            this.cmsTag.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewTag,
            this.tsmUpdateTag,
            this.tsmRemoveTag,
            this.tsmRemoveUselessTag,
            this.toolStripSeparator3,
            this.tsmSortTag,
            this.tsmCollapseTag});
            this.cmsTag.Name = "cmsTag";
            this.cmsTag.Size = new System.Drawing.Size(167, 142);
            // 
            // tsmNewTag
            // 
            this.tsmNewTag.Name = "tsmNewTag";
            this.tsmNewTag.Size = new System.Drawing.Size(166, 22);
            this.tsmNewTag.Text = "新建标签";
            this.tsmNewTag.Click += new System.EventHandler(this.tsmNewTag_Click);
            // 
            // tsmUpdateTag
            // 
            this.tsmUpdateTag.Name = "tsmUpdateTag";
            this.tsmUpdateTag.Size = new System.Drawing.Size(166, 22);
            this.tsmUpdateTag.Text = "修改标签";
            this.tsmUpdateTag.Click += new System.EventHandler(this.tsmUpdateTag_Click);
            // 
            // tsmRemoveTag
            // 
            this.tsmRemoveTag.Name = "tsmRemoveTag";
            this.tsmRemoveTag.Size = new System.Drawing.Size(166, 22);
            this.tsmRemoveTag.Text = "删除标签";
            this.tsmRemoveTag.Click += new System.EventHandler(this.tsmRemoveTag_Click);
            // 
            // tsmRemoveUselessTag
            // 
            this.tsmRemoveUselessTag.Name = "tsmRemoveUselessTag";
            this.tsmRemoveUselessTag.Size = new System.Drawing.Size(166, 22);
            this.tsmRemoveUselessTag.Text = "删除不使用的标签";
            this.tsmRemoveUselessTag.Click += new System.EventHandler(this.tsmRemoveUselessTag_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(163, 6);
            // 
            // tsmSortTag
            // 
            this.tsmSortTag.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSortTagName,
            this.tsmSortTagCreateTime,
            this.tsmSortTagNoteNum,
            this.toolStripSeparator1,
            this.tsmSortTagAsc,
            this.tsmSortTagDesc});
            this.tsmSortTag.Name = "tsmSortTag";
            this.tsmSortTag.Size = new System.Drawing.Size(166, 22);
            this.tsmSortTag.Text = "排序列表";
            // 
            // tsmSortTagName
            // 
            this.tsmSortTagName.Name = "tsmSortTagName";
            this.tsmSortTagName.Size = new System.Drawing.Size(154, 22);
            this.tsmSortTagName.Tag = "Name";
            this.tsmSortTagName.Text = "按名称排序";
            this.tsmSortTagName.Click += new System.EventHandler(this.tsmSortTagName_Click);
            // 
            // tsmSortTagCreateTime
            // 
            this.tsmSortTagCreateTime.Name = "tsmSortTagCreateTime";
            this.tsmSortTagCreateTime.Size = new System.Drawing.Size(154, 22);
            this.tsmSortTagCreateTime.Tag = "CreateTime";
            this.tsmSortTagCreateTime.Text = "按创建时间排序";
            this.tsmSortTagCreateTime.Click += new System.EventHandler(this.tsmSortTagName_Click);
            // 
            // tsmSortTagNoteNum
            // 
            this.tsmSortTagNoteNum.Name = "tsmSortTagNoteNum";
            this.tsmSortTagNoteNum.Size = new System.Drawing.Size(154, 22);
            this.tsmSortTagNoteNum.Tag = "NoteNum";
            this.tsmSortTagNoteNum.Text = "按笔记数量排序";
            this.tsmSortTagNoteNum.Click += new System.EventHandler(this.tsmSortTagName_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(151, 6);
            // 
            // tsmSortTagAsc
            // 
            this.tsmSortTagAsc.Name = "tsmSortTagAsc";
            this.tsmSortTagAsc.Size = new System.Drawing.Size(154, 22);
            this.tsmSortTagAsc.Tag = "Asc";
            this.tsmSortTagAsc.Text = "按升序排序";
            this.tsmSortTagAsc.Click += new System.EventHandler(this.tsmSortTagAsc_Click);
            // 
            // tsmSortTagDesc
            // 
            this.tsmSortTagDesc.Name = "tsmSortTagDesc";
            this.tsmSortTagDesc.Size = new System.Drawing.Size(154, 22);
            this.tsmSortTagDesc.Tag = "Desc";
            this.tsmSortTagDesc.Text = "按降序排序";
            this.tsmSortTagDesc.Click += new System.EventHandler(this.tsmSortTagAsc_Click);
            // 
            // tsmCollapseTag
            // 
            this.tsmCollapseTag.Name = "tsmCollapseTag";
            this.tsmCollapseTag.Size = new System.Drawing.Size(166, 22);
            this.tsmCollapseTag.Text = "折叠列表";
            this.tsmCollapseTag.Click += new System.EventHandler(this.tsmExpandTag_Click);
            // 
            // pnlTagList
            // 
            this.pnlTagList.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTagList.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlTagList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTagList.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTagList.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pnlTagList.Location = new System.Drawing.Point(0, 0);
            this.pnlTagList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlTagList.Name = "pnlTagList";
            this.pnlTagList.Size = new System.Drawing.Size(188, 25);
            this.pnlTagList.TabIndex = 8;
            this.pnlTagList.TxtTip = "标签列表";
            this.pnlTagList.UpDown = EUpDownType.Down;
            // 
            // cmsCategory
            // 
            this.cmsCategory.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewNote,
            this.tssCat1,
            this.tsmNewCat,
            this.tsmUpdateCat,
            this.tsmRemoveCat,
            this.tsmSetDefault,
            this.tssCat2,
            this.tsmSortCat,
            this.tsmCollapseCat});
            this.cmsCategory.Name = "cmsCategory";
            this.cmsCategory.Size = new System.Drawing.Size(167, 192);
            // 
            // tsmNewNote
            // 
            this.tsmNewNote.Name = "tsmNewNote";
            this.tsmNewNote.Size = new System.Drawing.Size(166, 22);
            this.tsmNewNote.Text = "新建笔记";
            this.tsmNewNote.Click += new System.EventHandler(this.tsmNewNote_Click);
            // 
            // tssCat1
            // 
            this.tssCat1.Name = "tssCat1";
            this.tssCat1.Size = new System.Drawing.Size(163, 6);
            // 
            // tsmNewCat
            // 
            this.tsmNewCat.Name = "tsmNewCat";
            this.tsmNewCat.Size = new System.Drawing.Size(166, 22);
            this.tsmNewCat.Text = "新建文件夹";
            this.tsmNewCat.Click += new System.EventHandler(this.tsmNewCat_Click);
            // 
            // tsmUpdateCat
            // 
            this.tsmUpdateCat.Name = "tsmUpdateCat";
            this.tsmUpdateCat.Size = new System.Drawing.Size(166, 22);
            this.tsmUpdateCat.Text = "修改文件夹";
            this.tsmUpdateCat.Click += new System.EventHandler(this.tsmUpdateCat_Click);
            // 
            // tsmRemoveCat
            // 
            this.tsmRemoveCat.Name = "tsmRemoveCat";
            this.tsmRemoveCat.Size = new System.Drawing.Size(166, 22);
            this.tsmRemoveCat.Text = "删除文件夹";
            this.tsmRemoveCat.Click += new System.EventHandler(this.tsmRemoveCat_Click);
            // 
            // tsmSetDefault
            // 
            this.tsmSetDefault.Name = "tsmSetDefault";
            this.tsmSetDefault.Size = new System.Drawing.Size(166, 22);
            this.tsmSetDefault.Text = "设置为默认文件夹";
            this.tsmSetDefault.Click += new System.EventHandler(this.tsmSetDefault_Click);
            // 
            // tssCat2
            // 
            this.tssCat2.Name = "tssCat2";
            this.tssCat2.Size = new System.Drawing.Size(163, 6);
            // 
            // tsmSortCat
            // 
            this.tsmSortCat.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSortCatName,
            this.tsmSortCatCreateTime,
            this.tsmSortCatNoteNum,
            this.tsmSortCatSeparator,
            this.tsmSortCatAsc,
            this.tsmSortCatDesc});
            this.tsmSortCat.Name = "tsmSortCat";
            this.tsmSortCat.Size = new System.Drawing.Size(166, 22);
            this.tsmSortCat.Text = "排序列表";
            // 
            // tsmSortCatName
            // 
            this.tsmSortCatName.Name = "tsmSortCatName";
            this.tsmSortCatName.Size = new System.Drawing.Size(154, 22);
            this.tsmSortCatName.Tag = "Name";
            this.tsmSortCatName.Text = "按名称排序";
            this.tsmSortCatName.Click += new System.EventHandler(this.tsmSortCatName_Click);
            // 
            // tsmSortCatCreateTime
            // 
            this.tsmSortCatCreateTime.Name = "tsmSortCatCreateTime";
            this.tsmSortCatCreateTime.Size = new System.Drawing.Size(154, 22);
            this.tsmSortCatCreateTime.Tag = "CreateTime";
            this.tsmSortCatCreateTime.Text = "按创建时间排序";
            this.tsmSortCatCreateTime.Click += new System.EventHandler(this.tsmSortCatName_Click);
            // 
            // tsmSortCatNoteNum
            // 
            this.tsmSortCatNoteNum.Name = "tsmSortCatNoteNum";
            this.tsmSortCatNoteNum.Size = new System.Drawing.Size(154, 22);
            this.tsmSortCatNoteNum.Tag = "NoteNum";
            this.tsmSortCatNoteNum.Text = "按笔记数量排序";
            this.tsmSortCatNoteNum.Click += new System.EventHandler(this.tsmSortCatName_Click);
            // 
            // tsmSortCatSeparator
            // 
            this.tsmSortCatSeparator.Name = "tsmSortCatSeparator";
            this.tsmSortCatSeparator.Size = new System.Drawing.Size(151, 6);
            // 
            // tsmSortCatAsc
            // 
            this.tsmSortCatAsc.Name = "tsmSortCatAsc";
            this.tsmSortCatAsc.Size = new System.Drawing.Size(154, 22);
            this.tsmSortCatAsc.Tag = "Asc";
            this.tsmSortCatAsc.Text = "按升序排序";
            this.tsmSortCatAsc.Click += new System.EventHandler(this.tsmSortCatAsc_Click);
            // 
            // tsmSortCatDesc
            // 
            this.tsmSortCatDesc.Name = "tsmSortCatDesc";
            this.tsmSortCatDesc.Size = new System.Drawing.Size(154, 22);
            this.tsmSortCatDesc.Tag = "Desc";
            this.tsmSortCatDesc.Text = "按降序排序";
            this.tsmSortCatDesc.Click += new System.EventHandler(this.tsmSortCatAsc_Click);
            // 
            // tsmCollapseCat
            // 
            this.tsmCollapseCat.Name = "tsmCollapseCat";
            this.tsmCollapseCat.Size = new System.Drawing.Size(166, 22);
            this.tsmCollapseCat.Text = "折叠列表";
            this.tsmCollapseCat.Click += new System.EventHandler(this.tsmExpandCat_Click);
            // 
            // cmsRecycle
            // 
            this.cmsRecycle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmRemoveRecycle});
            this.cmsRecycle.Name = "cmsRecycle";
            this.cmsRecycle.Size = new System.Drawing.Size(131, 26);
            // 
            // tsmRemoveRecycle
            // 
            this.tsmRemoveRecycle.Name = "tsmRemoveRecycle";
            this.tsmRemoveRecycle.Size = new System.Drawing.Size(130, 22);
            this.tsmRemoveRecycle.Text = "清空回收站";
            this.tsmRemoveRecycle.Click += new System.EventHandler(this.tsmRemoveRecycle_Click);
            // 
            // tvRecycle
            // 
            this.tvRecycle.AllowDrop = true;
            this.tvRecycle.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tvRecycle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tvRecycle.ImageKey = "LeftRecycleList.png";
            this.tvRecycle.ImageList = this.imgList;
            this.tvRecycle.Location = new System.Drawing.Point(0, 329);
            this.tvRecycle.MinimumSize = new System.Drawing.Size(100, 25);
            this.tvRecycle.Name = "tvRecycle";
            treeNode3.Name = "nodeRecycle";
            treeNode3.Tag = "Recycle";
            treeNode3.Text = "回收站";
            treeNode3.ToolTipText = "回收站";
            this.tvRecycle.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3});
            this.tvRecycle.SelectedImageKey = "LeftRecycleList.png";
            this.tvRecycle.ShowLines = false;
            this.tvRecycle.ShowNodeToolTips = true;
            this.tvRecycle.ShowPlusMinus = false;
            this.tvRecycle.ShowRootLines = false;
            this.tvRecycle.Size = new System.Drawing.Size(188, 25);
            this.tvRecycle.TabIndex = 8;
            this.tvRecycle.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRecycle_AfterSelect);
            this.tvRecycle.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvRecycle_DragDrop);
            this.tvRecycle.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvRecycle_DragEnter);
            this.tvRecycle.Enter += new System.EventHandler(this.tvCat_Enter);
            this.tvRecycle.Leave += new System.EventHandler(this.tvRecycle_Leave);
            this.tvRecycle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvRecycle_MouseDown);
            // 
            // TNLeftControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.split);
            this.Controls.Add(this.tvRecycle);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "TNLeftControl";
            this.Size = new System.Drawing.Size(188, 354);
            this.Load += new System.EventHandler(this.TNLeftControl_Load);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            this.split.ResumeLayout(false);
            this.cmsTag.ResumeLayout(false);
            this.cmsCategory.ResumeLayout(false);
            this.cmsRecycle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public TNDataUser User
        {
            get { return mUser; }
            set { mUser = value; }
        }

        /// <summary>
        /// TreeView标头的高度
        /// </summary>
        public int TvHeadHeight
        {
            get { return mTvHeadHeight; }
            set { mTvHeadHeight = value; }
        }
                
        public TNDataCategory SelectedCategory
        {
            get
            {
                if (mLastSelectedNode != null && mLastSelectedNode.Tag is TNDataCategory
                    && tvCat.Nodes[0].Nodes.Contains(mLastSelectedNode))
                {
                    return mLastSelectedNode.Tag as TNDataCategory;
                }
                return null;
            }
        }
        
        public event AddCategoryHandler AddCategoryEvent;

        public event AddTagHandler AddTagEvent;

        public event DelCategoryHandler DelCategoryEvent;

        public event DelTagHandler DelTagEvent;

        public event UpdateCategoryHandler UpdateCategoryEvent;

        public event UpdateTagHandler UpdateTagEvent;

        public event DragNoteListToCategoryHanlder DragNoteListToCategoryEvent;

        public event Action<List<ListViewItem>> DragNoteListToRecycleEvent;

        #endregion
    }
}
