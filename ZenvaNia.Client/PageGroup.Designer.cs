namespace ZenvaNia.Client
{
    partial class PageGroup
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlGroupMain = new System.Windows.Forms.Panel();
            this.pnlGroupRight = new System.Windows.Forms.Panel();
            this.pnlGroupList = new System.Windows.Forms.Panel();
            this.split = new System.Windows.Forms.SplitContainer();
            this.iconPageGroup = new ZenvaNia.Common.TNControl.TNListView();
            this.tnPanelEx = new ZenvaNia.Common.TNControl.TNPanelEx();
            this.preViewDocument = new ZenvaNia.Client.PreViewDocument();
            this.pnlGroupToolBar = new System.Windows.Forms.Panel();
            this.combRank = new System.Windows.Forms.ComboBox();
            this.btnList = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnBig = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnSmall = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnGroupNewCat = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnGroupDel = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnGroupNewNote = new ZenvaNia.Common.TNControl.TNPanel();
            this.pnlGroupTop = new System.Windows.Forms.Panel();
            this.linePageGroup = new ZenvaNia.Common.TNControl.TNLine();
            this.pnlGroupLeft = new ZenvaNia.Common.TNControl.TNBorder();
            this.pnlGroupLeftMain = new System.Windows.Forms.Panel();
            this.btnViewPublic = new ZenvaNia.Common.TNControl.TNProjectButton();
            this.btnViewTop = new ZenvaNia.Common.TNControl.TNProjectButton();
            this.cmsProject = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmSyncAllProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmJoinGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCreateGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmItemViewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemEditNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tssGroup1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNewCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRename = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSync = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMoveNoteTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMoveCatTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tssGroup2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmCopyNoteLink = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCopyNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareToEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNoteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsLog = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmItemLogViewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemLogEditNote = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSetProjectRead = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmIconNoteHide = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmIconCatHide = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlGroupMain.SuspendLayout();
            this.pnlGroupRight.SuspendLayout();
            this.pnlGroupList.SuspendLayout();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.pnlGroupToolBar.SuspendLayout();
            this.pnlGroupTop.SuspendLayout();
            this.pnlGroupLeft.SuspendLayout();
            this.cmsProject.SuspendLayout();
            this.cms.SuspendLayout();
            this.cmsLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlGroupMain
            // 
            this.pnlGroupMain.Controls.Add(this.pnlGroupRight);
            this.pnlGroupMain.Controls.Add(this.pnlGroupLeft);
            this.pnlGroupMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGroupMain.Location = new System.Drawing.Point(0, 0);
            this.pnlGroupMain.Name = "pnlGroupMain";
            this.pnlGroupMain.Size = new System.Drawing.Size(800, 480);
            this.pnlGroupMain.TabIndex = 1;
            // 
            // pnlGroupRight
            // 
            this.pnlGroupRight.Controls.Add(this.pnlGroupList);
            this.pnlGroupRight.Controls.Add(this.pnlGroupToolBar);
            this.pnlGroupRight.Controls.Add(this.pnlGroupTop);
            this.pnlGroupRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGroupRight.Location = new System.Drawing.Point(221, 0);
            this.pnlGroupRight.Name = "pnlGroupRight";
            this.pnlGroupRight.Size = new System.Drawing.Size(579, 480);
            this.pnlGroupRight.TabIndex = 3;
            // 
            // pnlGroupList
            // 
            this.pnlGroupList.Controls.Add(this.split);
            this.pnlGroupList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGroupList.Location = new System.Drawing.Point(0, 84);
            this.pnlGroupList.Name = "pnlGroupList";
            this.pnlGroupList.Size = new System.Drawing.Size(579, 396);
            this.pnlGroupList.TabIndex = 2;
            // 
            // split
            // 
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.Location = new System.Drawing.Point(0, 0);
            this.split.Margin = new System.Windows.Forms.Padding(0);
            this.split.MinimumSize = new System.Drawing.Size(50, 50);
            this.split.Name = "split";
            this.split.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // split.Panel1
            // 
            this.split.Panel1.Controls.Add(this.iconPageGroup);
            this.split.Panel1.Controls.Add(this.tnPanelEx);
            // 
            // split.Panel2
            // 
            this.split.Panel2.Controls.Add(this.preViewDocument);
            this.split.Panel2MinSize = 120;
            this.split.Size = new System.Drawing.Size(579, 396);
            this.split.SplitterDistance = 272;
            this.split.SplitterWidth = 6;
            this.split.TabIndex = 2;
            // 
            // iconPageGroup
            // 
            this.iconPageGroup.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(252)))), ((int)(((byte)(254)))));
            this.iconPageGroup.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.iconPageGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.iconPageGroup.FilterCat = false;
            this.iconPageGroup.FirstPageItemCount = 80;
            this.iconPageGroup.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.iconPageGroup.FullRowSelect = true;
            this.iconPageGroup.ItemCount = 40;
            this.iconPageGroup.Location = new System.Drawing.Point(0, 0);
            this.iconPageGroup.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            this.iconPageGroup.Name = "iconPageGroup";
            this.iconPageGroup.OwnerDraw = true;
            this.iconPageGroup.PageEnable = true;
            this.iconPageGroup.ShowItemToolTips = true;
            this.iconPageGroup.Size = new System.Drawing.Size(579, 272);
            this.iconPageGroup.TabIndex = 0;
            this.iconPageGroup.UseCompatibleStateImageBehavior = false;
            this.iconPageGroup.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.iconPageGroup_ColumnClick);
            this.iconPageGroup.SelectedIndexChanged += new System.EventHandler(this.iconPageGroup_SelectedIndexChanged);
            this.iconPageGroup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.iconPageGroup_KeyDown);
            this.iconPageGroup.MouseClick += new System.Windows.Forms.MouseEventHandler(this.iconPageGroup_MouseClick);
            this.iconPageGroup.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.iconPageGroup_MouseDoubleClick);
            // 
            // tnPanelEx
            // 
            this.tnPanelEx.ButtonSize = new System.Drawing.Size(74, 23);
            this.tnPanelEx.ButtonVisible = false;
            this.tnPanelEx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tnPanelEx.DownTip = "隐藏预览区";
            this.tnPanelEx.ImgDownkey = "btn_cache_down";
            this.tnPanelEx.ImgUpKey = "btn_cache_up";
            this.tnPanelEx.Location = new System.Drawing.Point(0, 0);
            this.tnPanelEx.Margin = new System.Windows.Forms.Padding(21, 103, 21, 103);
            this.tnPanelEx.Name = "tnPanelEx";
            this.tnPanelEx.Position = 4;
            this.tnPanelEx.Size = new System.Drawing.Size(579, 272);
            this.tnPanelEx.TabIndex = 1;
            this.tnPanelEx.UpDown = ZenvaNia.Common.TNControl.EUpDownType.Up;
            this.tnPanelEx.UpTip = "显示预览区";
            this.tnPanelEx.UpDownChangedEvent += new System.EventHandler(this.tnPanelEx_UpDownChangedEvent);
            // 
            // preViewDocument
            // 
            this.preViewDocument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preViewDocument.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.preViewDocument.Location = new System.Drawing.Point(0, 0);
            this.preViewDocument.Margin = new System.Windows.Forms.Padding(0);
            this.preViewDocument.Name = "preViewDocument";
            this.preViewDocument.Size = new System.Drawing.Size(579, 120);
            this.preViewDocument.TabIndex = 1;
            this.preViewDocument.EditNoteEvent += new System.EventHandler(this.preViewDocument_EditNoteEvent);
            // 
            // pnlGroupToolBar
            // 
            this.pnlGroupToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.pnlGroupToolBar.Controls.Add(this.combRank);
            this.pnlGroupToolBar.Controls.Add(this.btnList);
            this.pnlGroupToolBar.Controls.Add(this.btnBig);
            this.pnlGroupToolBar.Controls.Add(this.btnSmall);
            this.pnlGroupToolBar.Controls.Add(this.btnGroupNewCat);
            this.pnlGroupToolBar.Controls.Add(this.btnGroupDel);
            this.pnlGroupToolBar.Controls.Add(this.btnGroupNewNote);
            this.pnlGroupToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlGroupToolBar.Location = new System.Drawing.Point(0, 42);
            this.pnlGroupToolBar.Name = "pnlGroupToolBar";
            this.pnlGroupToolBar.Size = new System.Drawing.Size(579, 42);
            this.pnlGroupToolBar.TabIndex = 1;
            // 
            // combRank
            // 
            this.combRank.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.combRank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combRank.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.combRank.FormattingEnabled = true;
            this.combRank.Items.AddRange(new object[] {
            "名称 ↑ ",
            "名称 ↓",
            "创建时间 ↑",
            "创建时间 ↓",
            "最近更新时间 ↑",
            "最近更新时间 ↓",
            "最近访问时间 ↑",
            "最近访问时间 ↓"});
            this.combRank.Location = new System.Drawing.Point(344, 9);
            this.combRank.Name = "combRank";
            this.combRank.Size = new System.Drawing.Size(128, 25);
            this.combRank.TabIndex = 37;
            this.combRank.TabStop = false;
            // 
            // btnList
            // 
            this.btnList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnList.CanSelected = false;
            this.btnList.Location = new System.Drawing.Point(506, 6);
            this.btnList.Name = "btnList";
            this.btnList.Size = new System.Drawing.Size(30, 30);
            this.btnList.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnList.TabIndex = 36;
            this.btnList.Click += new System.EventHandler(this.btnSmall_Click);
            // 
            // btnBig
            // 
            this.btnBig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBig.CanSelected = false;
            this.btnBig.Location = new System.Drawing.Point(476, 6);
            this.btnBig.Name = "btnBig";
            this.btnBig.Size = new System.Drawing.Size(30, 30);
            this.btnBig.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnBig.TabIndex = 35;
            this.btnBig.Click += new System.EventHandler(this.btnSmall_Click);
            // 
            // btnSmall
            // 
            this.btnSmall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSmall.CanSelected = false;
            this.btnSmall.Location = new System.Drawing.Point(536, 6);
            this.btnSmall.Name = "btnSmall";
            this.btnSmall.Size = new System.Drawing.Size(30, 30);
            this.btnSmall.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnSmall.TabIndex = 34;
            this.btnSmall.Click += new System.EventHandler(this.btnSmall_Click);
            // 
            // btnGroupNewCat
            // 
            this.btnGroupNewCat.CanSelected = false;
            this.btnGroupNewCat.Enabled = false;
            this.btnGroupNewCat.Location = new System.Drawing.Point(122, 6);
            this.btnGroupNewCat.Name = "btnGroupNewCat";
            this.btnGroupNewCat.Size = new System.Drawing.Size(106, 31);
            this.btnGroupNewCat.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnGroupNewCat.TabIndex = 28;
            this.btnGroupNewCat.TabStop = false;
            this.btnGroupNewCat.Click += new System.EventHandler(this.btnGroupNewCat_Click);
            // 
            // btnGroupDel
            // 
            this.btnGroupDel.CanSelected = false;
            this.btnGroupDel.Enabled = false;
            this.btnGroupDel.Location = new System.Drawing.Point(234, 6);
            this.btnGroupDel.Name = "btnGroupDel";
            this.btnGroupDel.Size = new System.Drawing.Size(106, 31);
            this.btnGroupDel.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnGroupDel.TabIndex = 27;
            this.btnGroupDel.TabStop = false;
            this.btnGroupDel.Click += new System.EventHandler(this.btnGroupDel_Click);
            // 
            // btnGroupNewNote
            // 
            this.btnGroupNewNote.CanSelected = false;
            this.btnGroupNewNote.Enabled = false;
            this.btnGroupNewNote.Location = new System.Drawing.Point(10, 6);
            this.btnGroupNewNote.Name = "btnGroupNewNote";
            this.btnGroupNewNote.Size = new System.Drawing.Size(106, 31);
            this.btnGroupNewNote.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnGroupNewNote.TabIndex = 26;
            this.btnGroupNewNote.TabStop = false;
            this.btnGroupNewNote.Click += new System.EventHandler(this.btnGroupNewNote_Click);
            // 
            // pnlGroupTop
            // 
            this.pnlGroupTop.BackColor = System.Drawing.SystemColors.Control;
            this.pnlGroupTop.Controls.Add(this.linePageGroup);
            this.pnlGroupTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlGroupTop.Location = new System.Drawing.Point(0, 0);
            this.pnlGroupTop.Name = "pnlGroupTop";
            this.pnlGroupTop.Size = new System.Drawing.Size(579, 42);
            this.pnlGroupTop.TabIndex = 0;
            // 
            // linePageGroup
            // 
            this.linePageGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linePageGroup.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linePageGroup.Location = new System.Drawing.Point(0, 0);
            this.linePageGroup.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.linePageGroup.Name = "linePageGroup";
            this.linePageGroup.Size = new System.Drawing.Size(579, 42);
            this.linePageGroup.TabIndex = 26;
            this.linePageGroup.ItemClickEvent += new System.EventHandler(this.linePageGroup_ItemClickEvent);
            this.linePageGroup.SearchEvent += new System.EventHandler(this.linePageGroup_SearchEvent);
            this.linePageGroup.CurrentDirectoryChangedEvent += new System.EventHandler(this.linePageGroup_CurrentDirectoryChangedEvent);
            // 
            // pnlGroupLeft
            // 
            this.pnlGroupLeft.Controls.Add(this.pnlGroupLeftMain);
            this.pnlGroupLeft.Controls.Add(this.btnViewPublic);
            this.pnlGroupLeft.Controls.Add(this.btnViewTop);
            this.pnlGroupLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlGroupLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlGroupLeft.Name = "pnlGroupLeft";
            this.pnlGroupLeft.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.pnlGroupLeft.Size = new System.Drawing.Size(221, 480);
            this.pnlGroupLeft.TabIndex = 0;
            // 
            // pnlGroupLeftMain
            // 
            this.pnlGroupLeftMain.AutoScroll = true;
            this.pnlGroupLeftMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGroupLeftMain.Location = new System.Drawing.Point(0, 84);
            this.pnlGroupLeftMain.Name = "pnlGroupLeftMain";
            this.pnlGroupLeftMain.Size = new System.Drawing.Size(220, 396);
            this.pnlGroupLeftMain.TabIndex = 31;
            // 
            // btnViewPublic
            // 
            this.btnViewPublic.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnViewPublic.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnViewPublic.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnViewPublic.Location = new System.Drawing.Point(0, 42);
            this.btnViewPublic.Name = "btnViewPublic";
            this.btnViewPublic.ShowTip = false;
            this.btnViewPublic.Size = new System.Drawing.Size(220, 42);
            this.btnViewPublic.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnViewPublic.TabIndex = 32;
            this.btnViewPublic.TabStop = false;
            // 
            // btnViewTop
            // 
            this.btnViewTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnViewTop.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnViewTop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnViewTop.Location = new System.Drawing.Point(0, 0);
            this.btnViewTop.Name = "btnViewTop";
            this.btnViewTop.ShowTip = false;
            this.btnViewTop.Size = new System.Drawing.Size(220, 42);
            this.btnViewTop.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnViewTop.TabIndex = 30;
            this.btnViewTop.TabStop = false;
            this.btnViewTop.Click += new System.EventHandler(this.btnViewTop_Click);
            // 
            // cmsProject
            // 
            this.cmsProject.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cmsProject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSyncAllProject,
            this.toolStripSeparator4,
            this.tsmJoinGroup,
            this.tsmCreateGroup});
            this.cmsProject.Name = "cmsProject";
            this.cmsProject.Size = new System.Drawing.Size(149, 76);
            // 
            // tsmSyncAllProject
            // 
            this.tsmSyncAllProject.Name = "tsmSyncAllProject";
            this.tsmSyncAllProject.Size = new System.Drawing.Size(148, 22);
            this.tsmSyncAllProject.Text = "同步群组笔记";
            this.tsmSyncAllProject.Click += new System.EventHandler(this.tsmSyncAllProject_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(145, 6);
            // 
            // tsmJoinGroup
            // 
            this.tsmJoinGroup.Name = "tsmJoinGroup";
            this.tsmJoinGroup.Size = new System.Drawing.Size(148, 22);
            this.tsmJoinGroup.Text = "申请加入群组";
            this.tsmJoinGroup.Click += new System.EventHandler(this.tsmJoinGroup_Click);
            // 
            // tsmCreateGroup
            // 
            this.tsmCreateGroup.Name = "tsmCreateGroup";
            this.tsmCreateGroup.Size = new System.Drawing.Size(148, 22);
            this.tsmCreateGroup.Text = "创建群组";
            this.tsmCreateGroup.Click += new System.EventHandler(this.tsmCreateGroup_Click);
            // 
            // cms
            // 
            this.cms.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemViewNote,
            this.tsmItemEditNote,
            this.tssGroup1,
            this.tsmNewNote,
            this.tsmNewCat,
            this.tsmDel,
            this.tsmRename,
            this.tsmSync,
            this.tsmMoveNoteTo,
            this.tsmMoveCatTo,
            this.tssGroup2,
            this.tsmCopyNoteLink,
            this.tsmCopyNote,
            this.tsmShareToEmail,
            this.tsmNoteProperty});
            this.cms.Name = "cms";
            this.cms.Size = new System.Drawing.Size(193, 324);
            this.cms.Opening += new System.ComponentModel.CancelEventHandler(this.cms_Opening);
            // 
            // tsmItemViewNote
            // 
            this.tsmItemViewNote.Name = "tsmItemViewNote";
            this.tsmItemViewNote.Size = new System.Drawing.Size(192, 22);
            this.tsmItemViewNote.Text = "浏览笔记";
            this.tsmItemViewNote.Click += new System.EventHandler(this.tsmItemViewNote_Click);
            // 
            // tsmItemEditNote
            // 
            this.tsmItemEditNote.Name = "tsmItemEditNote";
            this.tsmItemEditNote.Size = new System.Drawing.Size(192, 22);
            this.tsmItemEditNote.Text = "编辑笔记";
            this.tsmItemEditNote.Click += new System.EventHandler(this.tsmItemEditNote_Click);
            // 
            // tssGroup1
            // 
            this.tssGroup1.Name = "tssGroup1";
            this.tssGroup1.Size = new System.Drawing.Size(189, 6);
            // 
            // tsmNewNote
            // 
            this.tsmNewNote.Name = "tsmNewNote";
            this.tsmNewNote.Size = new System.Drawing.Size(192, 22);
            this.tsmNewNote.Text = "新建笔记";
            this.tsmNewNote.Click += new System.EventHandler(this.btnGroupNewNote_Click);
            // 
            // tsmNewCat
            // 
            this.tsmNewCat.Name = "tsmNewCat";
            this.tsmNewCat.Size = new System.Drawing.Size(192, 22);
            this.tsmNewCat.Text = "新建文件夹";
            this.tsmNewCat.Click += new System.EventHandler(this.btnGroupNewCat_Click);
            // 
            // tsmDel
            // 
            this.tsmDel.Name = "tsmDel";
            this.tsmDel.Size = new System.Drawing.Size(192, 22);
            this.tsmDel.Text = "删除";
            this.tsmDel.Click += new System.EventHandler(this.btnGroupDel_Click);
            // 
            // tsmRename
            // 
            this.tsmRename.Name = "tsmRename";
            this.tsmRename.Size = new System.Drawing.Size(192, 22);
            this.tsmRename.Text = "重命名文件夹";
            this.tsmRename.Click += new System.EventHandler(this.tsmRename_Click);
            // 
            // tsmSync
            // 
            this.tsmSync.Name = "tsmSync";
            this.tsmSync.Size = new System.Drawing.Size(192, 22);
            this.tsmSync.Text = "toolStripMenuItem1";
            this.tsmSync.Click += new System.EventHandler(this.tsmSync_Click);
            // 
            // tsmMoveNoteTo
            // 
            this.tsmMoveNoteTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmIconNoteHide});
            this.tsmMoveNoteTo.Name = "tsmMoveNoteTo";
            this.tsmMoveNoteTo.Size = new System.Drawing.Size(192, 22);
            this.tsmMoveNoteTo.Text = "将笔记移动到";
            this.tsmMoveNoteTo.DropDownOpening += new System.EventHandler(this.tsmMoveNoteTo_DropDownOpening);
            // 
            // tsmMoveCatTo
            // 
            this.tsmMoveCatTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmIconCatHide});
            this.tsmMoveCatTo.Name = "tsmMoveCatTo";
            this.tsmMoveCatTo.Size = new System.Drawing.Size(192, 22);
            this.tsmMoveCatTo.Text = "将文件夹移动到";
            this.tsmMoveCatTo.DropDownOpening += new System.EventHandler(this.tsmMoveCatTo_DropDownOpening);
            // 
            // tssGroup2
            // 
            this.tssGroup2.Name = "tssGroup2";
            this.tssGroup2.Size = new System.Drawing.Size(189, 6);
            // 
            // tsmCopyNoteLink
            // 
            this.tsmCopyNoteLink.Name = "tsmCopyNoteLink";
            this.tsmCopyNoteLink.Size = new System.Drawing.Size(192, 22);
            this.tsmCopyNoteLink.Text = "复制笔记链接";
            this.tsmCopyNoteLink.Click += new System.EventHandler(this.tsmCopyNoteLink_Click);
            // 
            // tsmCopyNote
            // 
            this.tsmCopyNote.Name = "tsmCopyNote";
            this.tsmCopyNote.Size = new System.Drawing.Size(192, 22);
            this.tsmCopyNote.Text = "收藏到个人";
            this.tsmCopyNote.Click += new System.EventHandler(this.tsmCopyNote_Click);
            // 
            // tsmShareToEmail
            // 
            this.tsmShareToEmail.Name = "tsmShareToEmail";
            this.tsmShareToEmail.Size = new System.Drawing.Size(192, 22);
            this.tsmShareToEmail.Text = "分享到邮件";
            this.tsmShareToEmail.Click += new System.EventHandler(this.tsmShareToEmail_Click);
            // 
            // tsmNoteProperty
            // 
            this.tsmNoteProperty.Name = "tsmNoteProperty";
            this.tsmNoteProperty.Size = new System.Drawing.Size(192, 22);
            this.tsmNoteProperty.Text = "笔记属性";
            this.tsmNoteProperty.Click += new System.EventHandler(this.tsmNoteProperty_Click);
            // 
            // cmsLog
            // 
            this.cmsLog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemLogViewNote,
            this.tsmItemLogEditNote,
            this.toolStripSeparator1,
            this.tsmSetProjectRead});
            this.cmsLog.Name = "cmsLog";
            this.cmsLog.Size = new System.Drawing.Size(207, 76);
            this.cmsLog.Opening += new System.ComponentModel.CancelEventHandler(this.cmsLog_Opening);
            // 
            // tsmItemLogViewNote
            // 
            this.tsmItemLogViewNote.Name = "tsmItemLogViewNote";
            this.tsmItemLogViewNote.Size = new System.Drawing.Size(206, 22);
            this.tsmItemLogViewNote.Text = "浏览笔记";
            this.tsmItemLogViewNote.Click += new System.EventHandler(this.tsmItemViewNote_Click);
            // 
            // tsmItemLogEditNote
            // 
            this.tsmItemLogEditNote.Name = "tsmItemLogEditNote";
            this.tsmItemLogEditNote.Size = new System.Drawing.Size(206, 22);
            this.tsmItemLogEditNote.Text = "编辑笔记";
            this.tsmItemLogEditNote.Click += new System.EventHandler(this.tsmItemEditNote_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(203, 6);
            // 
            // tsmSetProjectRead
            // 
            this.tsmSetProjectRead.Name = "tsmSetProjectRead";
            this.tsmSetProjectRead.Size = new System.Drawing.Size(206, 22);
            this.tsmSetProjectRead.Text = "标记所有更新提醒为已读";
            this.tsmSetProjectRead.Click += new System.EventHandler(this.tsmSetProjectRead_Click);
            // 
            // tsmIconNoteHide
            // 
            this.tsmIconNoteHide.Name = "tsmIconNoteHide";
            this.tsmIconNoteHide.Size = new System.Drawing.Size(196, 22);
            this.tsmIconNoteHide.Tag = "1";
            this.tsmIconNoteHide.Text = "没有可以移动到的位置";
            // 
            // tsmIconCatHide
            // 
            this.tsmIconCatHide.Name = "tsmIconCatHide";
            this.tsmIconCatHide.Size = new System.Drawing.Size(196, 22);
            this.tsmIconCatHide.Tag = "1";
            this.tsmIconCatHide.Text = "没有可以移动到的位置";
            // 
            // PageGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlGroupMain);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PageGroup";
            this.Size = new System.Drawing.Size(800, 480);
            this.Load += new System.EventHandler(this.PageGroup_Load);
            this.pnlGroupMain.ResumeLayout(false);
            this.pnlGroupRight.ResumeLayout(false);
            this.pnlGroupList.ResumeLayout(false);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            this.split.ResumeLayout(false);
            this.pnlGroupToolBar.ResumeLayout(false);
            this.pnlGroupTop.ResumeLayout(false);
            this.pnlGroupLeft.ResumeLayout(false);
            this.cmsProject.ResumeLayout(false);
            this.cms.ResumeLayout(false);
            this.cmsLog.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlGroupMain;
        private System.Windows.Forms.Panel pnlGroupRight;
        private System.Windows.Forms.Panel pnlGroupToolBar;
        private ZenvaNia.Common.TNControl.TNPanel btnGroupDel;
        private ZenvaNia.Common.TNControl.TNPanel btnGroupNewNote;
        private System.Windows.Forms.Panel pnlGroupTop;
        private ZenvaNia.Common.TNControl.TNBorder pnlGroupLeft;
        private ZenvaNia.Common.TNControl.TNLine linePageGroup;
        private ZenvaNia.Common.TNControl.TNProjectButton btnViewTop;
        private ZenvaNia.Common.TNControl.TNListView iconPageGroup;
        private System.Windows.Forms.Panel pnlGroupLeftMain;
        private ZenvaNia.Common.TNControl.TNPanel btnGroupNewCat;
        private System.Windows.Forms.ContextMenuStrip cmsProject;
        private System.Windows.Forms.ToolStripMenuItem tsmJoinGroup;
        private System.Windows.Forms.ToolStripMenuItem tsmCreateGroup;
        private System.Windows.Forms.Panel pnlGroupList;
        private System.Windows.Forms.ContextMenuStrip cms;
        private System.Windows.Forms.ToolStripMenuItem tsmRename;
        private System.Windows.Forms.ToolStripMenuItem tsmMoveNoteTo;
        private System.Windows.Forms.ToolStripMenuItem tsmMoveCatTo;
        private System.Windows.Forms.ToolStripMenuItem tsmNewNote;
        private System.Windows.Forms.ToolStripMenuItem tsmNewCat;
        private System.Windows.Forms.ToolStripMenuItem tsmDel;
        private PreViewDocument preViewDocument;
        private ZenvaNia.Common.TNControl.TNPanel btnList;
        private ZenvaNia.Common.TNControl.TNPanel btnBig;
        private ZenvaNia.Common.TNControl.TNPanel btnSmall;
        private System.Windows.Forms.SplitContainer split;
        private System.Windows.Forms.ContextMenuStrip cmsLog;
        private System.Windows.Forms.ToolStripMenuItem tsmSetProjectRead;
        private ZenvaNia.Common.TNControl.TNPanelEx tnPanelEx;
        private System.Windows.Forms.ToolStripMenuItem tsmItemLogViewNote;
        private System.Windows.Forms.ToolStripMenuItem tsmItemLogEditNote;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmItemViewNote;
        private System.Windows.Forms.ToolStripMenuItem tsmItemEditNote;
        private System.Windows.Forms.ToolStripSeparator tssGroup1;
        private System.Windows.Forms.ToolStripSeparator tssGroup2;
        private System.Windows.Forms.ToolStripMenuItem tsmCopyNoteLink;
        private System.Windows.Forms.ToolStripMenuItem tsmNoteProperty;
        private System.Windows.Forms.ToolStripMenuItem tsmCopyNote;
        private System.Windows.Forms.ToolStripMenuItem tsmSyncAllProject;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsmSync;
        private System.Windows.Forms.ComboBox combRank;
        private ZenvaNia.Common.TNControl.TNProjectButton btnViewPublic;
        private System.Windows.Forms.ToolStripMenuItem tsmShareToEmail;
        private System.Windows.Forms.ToolStripMenuItem tsmIconNoteHide;
        private System.Windows.Forms.ToolStripMenuItem tsmIconCatHide;
    }
}
