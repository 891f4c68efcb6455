namespace ZenvaNia.Client
{
    partial class PageCat
    {
        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageCat));
            this.pnlCatMain = new System.Windows.Forms.Panel();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.pnlCatLeft = new ZenvaNia.Common.TNControl.TNBorder();
            this.pnlCatLeftBottom = new System.Windows.Forms.Panel();
            this.btnViewTag = new ZenvaNia.Common.TNControl.TNProjectButton();
            this.btnViewPublic = new ZenvaNia.Common.TNControl.TNProjectButton();
            this.tvCat = new ZenvaNia.Common.TNControl.TNTreeView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.btnViewCat = new ZenvaNia.Common.TNControl.TNProjectButton();
            this.btnViewTop = new ZenvaNia.Common.TNControl.TNProjectButton();
            this.pnlCatRight = new System.Windows.Forms.Panel();
            this.pnlCatList = new System.Windows.Forms.Panel();
            this.split = new System.Windows.Forms.SplitContainer();
            this.iconPageCat = new ZenvaNia.Common.TNControl.TNListView();
            this.tnPanelEx = new ZenvaNia.Common.TNControl.TNPanelEx();
            this.preViewDocument = new PreViewDocument();
            this.pnlCatToolBar = new System.Windows.Forms.Panel();
            this.btnThreeCol = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnList = new ZenvaNia.Common.TNControl.TNPanel();
            this.combRank = new System.Windows.Forms.ComboBox();
            this.btnBig = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnSmall = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnCatNewCatTag = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnCatDel = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnCatNewNote = new ZenvaNia.Common.TNControl.TNPanel();
            this.pnlCatTop = new System.Windows.Forms.Panel();
            this.linePageCat = new ZenvaNia.Common.TNControl.TNLine();
            this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmItemViewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemEditNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSendToDesktop = new System.Windows.Forms.ToolStripMenuItem();
            this.tssIcon1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNewCatAndTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRename = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSync = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMoveNoteTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmIconNoteHide = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMoveCatTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmIconCatHide = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSetDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.tssIcon2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmCopyNoteLink = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToQZone = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToSWeibo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToQWeibo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToRenren = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToPublic = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNoteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsRecycle = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmRecycleViewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRevert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRecycleNoteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.tssRecycle = new System.Windows.Forms.ToolStripSeparator();
            this.tsmClearRecycle = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsCategory = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNewNoteCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tssCat1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNewCatCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNewChildCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveCatCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUpdateCatCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSyncSingleCatCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMoveCatToCat = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTvCatHide = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmExport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmExportToChm = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmExportToZip = new System.Windows.Forms.ToolStripMenuItem();
            this.tssCat2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSetDefaultCat = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlCatMain.SuspendLayout();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.pnlCatLeft.SuspendLayout();
            this.pnlCatLeftBottom.SuspendLayout();
            this.pnlCatRight.SuspendLayout();
            this.pnlCatList.SuspendLayout();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.pnlCatToolBar.SuspendLayout();
            this.pnlCatTop.SuspendLayout();
            this.cms.SuspendLayout();
            this.cmsRecycle.SuspendLayout();
            this.cmsCategory.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlCatMain
            // 
            this.pnlCatMain.Controls.Add(this.splitMain);
            this.pnlCatMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCatMain.Location = new System.Drawing.Point(0, 0);
            this.pnlCatMain.Name = "pnlCatMain";
            this.pnlCatMain.Size = new System.Drawing.Size(800, 480);
            this.pnlCatMain.TabIndex = 1;
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitMain.Location = new System.Drawing.Point(0, 0);
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.pnlCatLeft);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.pnlCatRight);
            this.splitMain.Size = new System.Drawing.Size(800, 480);
            this.splitMain.SplitterDistance = 272;
            this.splitMain.TabIndex = 4;
            // 
            // pnlCatLeft
            // 
            this.pnlCatLeft.Controls.Add(this.pnlCatLeftBottom);
            this.pnlCatLeft.Controls.Add(this.btnViewTop);
            this.pnlCatLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCatLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlCatLeft.Name = "pnlCatLeft";
            this.pnlCatLeft.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.pnlCatLeft.Size = new System.Drawing.Size(272, 480);
            this.pnlCatLeft.TabIndex = 0;
            // 
            // pnlCatLeftBottom
            // 
            this.pnlCatLeftBottom.Controls.Add(this.btnViewTag);
            this.pnlCatLeftBottom.Controls.Add(this.btnViewPublic);
            this.pnlCatLeftBottom.Controls.Add(this.tvCat);
            this.pnlCatLeftBottom.Controls.Add(this.btnViewCat);
            this.pnlCatLeftBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCatLeftBottom.Location = new System.Drawing.Point(0, 42);
            this.pnlCatLeftBottom.Name = "pnlCatLeftBottom";
            this.pnlCatLeftBottom.Size = new System.Drawing.Size(271, 438);
            this.pnlCatLeftBottom.TabIndex = 34;
            // 
            // btnViewTag
            // 
            this.btnViewTag.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnViewTag.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnViewTag.ForeColor = System.Drawing.Color.Black;
            this.btnViewTag.Location = new System.Drawing.Point(0, 356);
            this.btnViewTag.Margin = new System.Windows.Forms.Padding(0);
            this.btnViewTag.Name = "btnViewTag";
            this.btnViewTag.ShowTip = false;
            this.btnViewTag.Size = new System.Drawing.Size(271, 41);
            this.btnViewTag.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnViewTag.TabIndex = 33;
            this.btnViewTag.StateChanged += new System.EventHandler(this.btnViewTag_StateChanged);
            this.btnViewTag.Click += new System.EventHandler(this.btnViewCat_Click);
            // 
            // btnViewPublic
            // 
            this.btnViewPublic.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnViewPublic.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnViewPublic.ForeColor = System.Drawing.Color.Black;
            this.btnViewPublic.Location = new System.Drawing.Point(0, 397);
            this.btnViewPublic.Margin = new System.Windows.Forms.Padding(0);
            this.btnViewPublic.Name = "btnViewPublic";
            this.btnViewPublic.ShowTip = false;
            this.btnViewPublic.Size = new System.Drawing.Size(271, 41);
            this.btnViewPublic.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnViewPublic.TabIndex = 35;
            this.btnViewPublic.StateChanged += new System.EventHandler(this.btnViewTag_StateChanged);
            this.btnViewPublic.Click += new System.EventHandler(this.btnViewCat_Click);
            // 
            // tvCat
            // 
            this.tvCat.AllowDrop = true;
            this.tvCat.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.tvCat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvCat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvCat.ImageIndex = 0;
            this.tvCat.ImageList = this.imgList;
            this.tvCat.Indent = 14;
            this.tvCat.Location = new System.Drawing.Point(0, 41);
            this.tvCat.Name = "tvCat";
            this.tvCat.SelectedImageIndex = 0;
            this.tvCat.Size = new System.Drawing.Size(271, 397);
            this.tvCat.TabIndex = 34;
            this.tvCat.LastSelectedNodeChanged += new System.EventHandler<System.Windows.Forms.TreeViewEventArgs>(this.tvCat_LastSelectedNodeChanged);
            this.tvCat.ShowContentMenuStripEvent += new System.EventHandler<System.Windows.Forms.MouseEventArgs>(this.tvCat_ShowContentMenuStripEvent);
            this.tvCat.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvCat_ItemDrag);
            this.tvCat.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvCat_DragDrop);
            this.tvCat.DragOver += new System.Windows.Forms.DragEventHandler(this.tvCat_DragOver);
            this.tvCat.DragLeave += new System.EventHandler(this.tvCat_DragLeave);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "category.png");
            this.imgList.Images.SetKeyName(1, "recycle.png");
            // 
            // btnViewCat
            // 
            this.btnViewCat.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnViewCat.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnViewCat.ForeColor = System.Drawing.Color.Black;
            this.btnViewCat.Location = new System.Drawing.Point(0, 0);
            this.btnViewCat.Margin = new System.Windows.Forms.Padding(0);
            this.btnViewCat.Name = "btnViewCat";
            this.btnViewCat.ShowTip = false;
            this.btnViewCat.Size = new System.Drawing.Size(271, 41);
            this.btnViewCat.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnViewCat.TabIndex = 31;
            this.btnViewCat.StateChanged += new System.EventHandler(this.btnViewTag_StateChanged);
            this.btnViewCat.Click += new System.EventHandler(this.btnViewCat_Click);
            // 
            // btnViewTop
            // 
            this.btnViewTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnViewTop.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnViewTop.ForeColor = System.Drawing.SystemColors.MenuText;
            this.btnViewTop.Location = new System.Drawing.Point(0, 0);
            this.btnViewTop.Margin = new System.Windows.Forms.Padding(0);
            this.btnViewTop.Name = "btnViewTop";
            this.btnViewTop.ShowTip = false;
            this.btnViewTop.Size = new System.Drawing.Size(271, 42);
            this.btnViewTop.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnViewTop.TabIndex = 32;
            // 
            // pnlCatRight
            // 
            this.pnlCatRight.Controls.Add(this.pnlCatList);
            this.pnlCatRight.Controls.Add(this.pnlCatToolBar);
            this.pnlCatRight.Controls.Add(this.pnlCatTop);
            this.pnlCatRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCatRight.Location = new System.Drawing.Point(0, 0);
            this.pnlCatRight.Name = "pnlCatRight";
            this.pnlCatRight.Size = new System.Drawing.Size(524, 480);
            this.pnlCatRight.TabIndex = 3;
            // 
            // pnlCatList
            // 
            this.pnlCatList.Controls.Add(this.split);
            this.pnlCatList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCatList.Location = new System.Drawing.Point(0, 84);
            this.pnlCatList.Name = "pnlCatList";
            this.pnlCatList.Size = new System.Drawing.Size(524, 396);
            this.pnlCatList.TabIndex = 2;
            // 
            // split
            // 
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.split.Location = new System.Drawing.Point(0, 0);
            this.split.Margin = new System.Windows.Forms.Padding(0);
            this.split.MinimumSize = new System.Drawing.Size(50, 50);
            this.split.Name = "split";
            this.split.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // split.Panel1
            // 
            this.split.Panel1.Controls.Add(this.iconPageCat);
            this.split.Panel1.Controls.Add(this.tnPanelEx);
            this.split.Panel1MinSize = 80;
            // 
            // split.Panel2
            // 
            this.split.Panel2.Controls.Add(this.preViewDocument);
            this.split.Panel2MinSize = 120;
            this.split.Size = new System.Drawing.Size(524, 396);
            this.split.SplitterDistance = 206;
            this.split.SplitterWidth = 6;
            this.split.TabIndex = 2;
            this.split.TabStop = false;
            // 
            // iconPageCat
            // 
            this.iconPageCat.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(252)))), ((int)(((byte)(254)))));
            this.iconPageCat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.iconPageCat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.iconPageCat.FilterCat = true;
            this.iconPageCat.FirstPageItemCount = 80;
            this.iconPageCat.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.iconPageCat.FullRowSelect = true;
            this.iconPageCat.ItemCount = 40;
            this.iconPageCat.Location = new System.Drawing.Point(0, 0);
            this.iconPageCat.Margin = new System.Windows.Forms.Padding(21, 103, 21, 103);
            this.iconPageCat.Name = "iconPageCat";
            this.iconPageCat.OwnerDraw = true;
            this.iconPageCat.PageEnable = true;
            this.iconPageCat.ShowItemToolTips = true;
            this.iconPageCat.Size = new System.Drawing.Size(524, 206);
            this.iconPageCat.TabIndex = 0;
            this.iconPageCat.UseCompatibleStateImageBehavior = false;
            this.iconPageCat.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.iconPageCat_ColumnClick);
            this.iconPageCat.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.iconPageCat_ItemDrag);
            this.iconPageCat.SelectedIndexChanged += new System.EventHandler(this.iconPageCat_SelectedIndexChanged);
            this.iconPageCat.KeyDown += new System.Windows.Forms.KeyEventHandler(this.iconPageCat_KeyDown);
            this.iconPageCat.MouseClick += new System.Windows.Forms.MouseEventHandler(this.iconPageCat_MouseClick);
            this.iconPageCat.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.iconPageCat_MouseDoubleClick);
            // 
            // tnPanelEx
            // 
            this.tnPanelEx.ButtonSize = new System.Drawing.Size(74, 23);
            this.tnPanelEx.ButtonVisible = false;
            this.tnPanelEx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tnPanelEx.DownTip = "隐藏笔记预览区";
            this.tnPanelEx.ImgDownkey = "btn_cache_down";
            this.tnPanelEx.ImgUpKey = "btn_cache_up";
            this.tnPanelEx.Location = new System.Drawing.Point(0, 0);
            this.tnPanelEx.Margin = new System.Windows.Forms.Padding(368, 17075, 368, 17075);
            this.tnPanelEx.Name = "tnPanelEx";
            this.tnPanelEx.Position = 4;
            this.tnPanelEx.Size = new System.Drawing.Size(524, 206);
            this.tnPanelEx.TabIndex = 1;
            this.tnPanelEx.UpDown = ZenvaNia.Common.TNControl.EUpDownType.Up;
            this.tnPanelEx.UpTip = "显示笔记预览区";
            this.tnPanelEx.UpDownChangedEvent += new System.EventHandler(this.tnPanelEx_UpDownChangedEvent);
            // 
            // preViewDocument
            // 
            this.preViewDocument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preViewDocument.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.preViewDocument.Location = new System.Drawing.Point(0, 0);
            this.preViewDocument.Margin = new System.Windows.Forms.Padding(37, 287, 37, 287);
            this.preViewDocument.Name = "preViewDocument";
            this.preViewDocument.Size = new System.Drawing.Size(524, 184);
            this.preViewDocument.TabIndex = 1;
            this.preViewDocument.EditNoteEvent += new System.EventHandler(this.preViewDocument_EditNoteEvent);
            // 
            // pnlCatToolBar
            // 
            this.pnlCatToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.pnlCatToolBar.Controls.Add(this.btnThreeCol);
            this.pnlCatToolBar.Controls.Add(this.btnList);
            this.pnlCatToolBar.Controls.Add(this.combRank);
            this.pnlCatToolBar.Controls.Add(this.btnBig);
            this.pnlCatToolBar.Controls.Add(this.btnSmall);
            this.pnlCatToolBar.Controls.Add(this.btnCatNewCatTag);
            this.pnlCatToolBar.Controls.Add(this.btnCatDel);
            this.pnlCatToolBar.Controls.Add(this.btnCatNewNote);
            this.pnlCatToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCatToolBar.Location = new System.Drawing.Point(0, 42);
            this.pnlCatToolBar.Name = "pnlCatToolBar";
            this.pnlCatToolBar.Size = new System.Drawing.Size(524, 42);
            this.pnlCatToolBar.TabIndex = 1;
            // 
            // btnThreeCol
            // 
            this.btnThreeCol.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnThreeCol.CanSelected = false;
            this.btnThreeCol.Location = new System.Drawing.Point(421, 6);
            this.btnThreeCol.Name = "btnThreeCol";
            this.btnThreeCol.Size = new System.Drawing.Size(30, 30);
            this.btnThreeCol.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnThreeCol.TabIndex = 34;
            this.btnThreeCol.Click += new System.EventHandler(this.btnSmall_Click);
            // 
            // btnList
            // 
            this.btnList.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnList.CanSelected = false;
            this.btnList.Location = new System.Drawing.Point(451, 6);
            this.btnList.Name = "btnList";
            this.btnList.Size = new System.Drawing.Size(30, 30);
            this.btnList.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnList.TabIndex = 33;
            this.btnList.Click += new System.EventHandler(this.btnSmall_Click);
            // 
            // combRank
            // 
            this.combRank.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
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
            this.combRank.Location = new System.Drawing.Point(254, 9);
            this.combRank.Name = "combRank";
            this.combRank.Size = new System.Drawing.Size(128, 25);
            this.combRank.TabIndex = 2;
            this.combRank.TabStop = false;
            // 
            // btnBig
            // 
            this.btnBig.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnBig.CanSelected = false;
            this.btnBig.Location = new System.Drawing.Point(391, 6);
            this.btnBig.Name = "btnBig";
            this.btnBig.Size = new System.Drawing.Size(30, 30);
            this.btnBig.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnBig.TabIndex = 32;
            this.btnBig.Click += new System.EventHandler(this.btnSmall_Click);
            // 
            // btnSmall
            // 
            this.btnSmall.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnSmall.CanSelected = false;
            this.btnSmall.Location = new System.Drawing.Point(481, 6);
            this.btnSmall.Name = "btnSmall";
            this.btnSmall.Size = new System.Drawing.Size(30, 30);
            this.btnSmall.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnSmall.TabIndex = 1;
            this.btnSmall.Click += new System.EventHandler(this.btnSmall_Click);
            // 
            // btnCatNewCatTag
            // 
            this.btnCatNewCatTag.CanSelected = false;
            this.btnCatNewCatTag.Location = new System.Drawing.Point(122, 6);
            this.btnCatNewCatTag.Name = "btnCatNewCatTag";
            this.btnCatNewCatTag.Size = new System.Drawing.Size(106, 31);
            this.btnCatNewCatTag.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnCatNewCatTag.TabIndex = 30;
            this.btnCatNewCatTag.TabStop = false;
            this.btnCatNewCatTag.Click += new System.EventHandler(this.btnCatNewCatTag_Click);
            // 
            // btnCatDel
            // 
            this.btnCatDel.CanSelected = false;
            this.btnCatDel.Enabled = false;
            this.btnCatDel.Location = new System.Drawing.Point(234, 6);
            this.btnCatDel.Name = "btnCatDel";
            this.btnCatDel.Size = new System.Drawing.Size(106, 31);
            this.btnCatDel.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnCatDel.TabIndex = 27;
            this.btnCatDel.TabStop = false;
            this.btnCatDel.Click += new System.EventHandler(this.btnCatDel_Click);
            // 
            // btnCatNewNote
            // 
            this.btnCatNewNote.CanSelected = false;
            this.btnCatNewNote.Location = new System.Drawing.Point(10, 6);
            this.btnCatNewNote.Name = "btnCatNewNote";
            this.btnCatNewNote.Size = new System.Drawing.Size(106, 31);
            this.btnCatNewNote.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnCatNewNote.TabIndex = 26;
            this.btnCatNewNote.TabStop = false;
            this.btnCatNewNote.Click += new System.EventHandler(this.btnCatNewNote_Click);
            // 
            // pnlCatTop
            // 
            this.pnlCatTop.BackColor = System.Drawing.SystemColors.Control;
            this.pnlCatTop.Controls.Add(this.linePageCat);
            this.pnlCatTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCatTop.Location = new System.Drawing.Point(0, 0);
            this.pnlCatTop.Name = "pnlCatTop";
            this.pnlCatTop.Size = new System.Drawing.Size(524, 42);
            this.pnlCatTop.TabIndex = 0;
            // 
            // linePageCat
            // 
            this.linePageCat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linePageCat.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linePageCat.Location = new System.Drawing.Point(0, 0);
            this.linePageCat.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.linePageCat.Name = "linePageCat";
            this.linePageCat.Size = new System.Drawing.Size(524, 42);
            this.linePageCat.TabIndex = 26;
            this.linePageCat.ItemClickEvent += new System.EventHandler(this.linePageCat_ItemClickEvent);
            this.linePageCat.NavigateEvent += new ZenvaNia.Common.TNControl.NavigateHandler(this.linePageCat_NavigateEvent);
            this.linePageCat.SearchEvent += new System.EventHandler(this.linePageCat_SearchEvent);
            this.linePageCat.CurrentDirectoryChangedEvent += new System.EventHandler(this.linePageCat_CurrentDirectoryChangedEvent);
            // 
            // cms
            // 
            this.cms.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemViewNote,
            this.tsmItemEditNote,
            this.tsmSendToDesktop,
            this.tssIcon1,
            this.tsmNewNote,
            this.tsmNewCatAndTag,
            this.tsmDel,
            this.tsmRename,
            this.tsmSync,
            this.tsmMoveNoteTo,
            this.tsmMoveCatTo,
            this.tsmSetDefault,
            this.tssIcon2,
            this.tsmCopyNoteLink,
            this.tsmShareNote,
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
            this.tsmItemViewNote.Click += new System.EventHandler(this.tsmViewNote_Click);
            // 
            // tsmItemEditNote
            // 
            this.tsmItemEditNote.Name = "tsmItemEditNote";
            this.tsmItemEditNote.Size = new System.Drawing.Size(192, 22);
            this.tsmItemEditNote.Text = "编辑笔记";
            this.tsmItemEditNote.Click += new System.EventHandler(this.tsmItemEditNote_Click);
            // 
            // tsmSendToDesktop
            // 
            this.tsmSendToDesktop.Name = "tsmSendToDesktop";
            this.tsmSendToDesktop.Size = new System.Drawing.Size(192, 22);
            this.tsmSendToDesktop.Text = "发送快捷方式到桌面";
            this.tsmSendToDesktop.Click += new System.EventHandler(this.tsmSendToDesktop_Click);
            // 
            // tssIcon1
            // 
            this.tssIcon1.Name = "tssIcon1";
            this.tssIcon1.Size = new System.Drawing.Size(189, 6);
            // 
            // tsmNewNote
            // 
            this.tsmNewNote.Name = "tsmNewNote";
            this.tsmNewNote.Size = new System.Drawing.Size(192, 22);
            this.tsmNewNote.Text = "新建笔记";
            this.tsmNewNote.Click += new System.EventHandler(this.btnCatNewNote_Click);
            // 
            // tsmNewCatAndTag
            // 
            this.tsmNewCatAndTag.Name = "tsmNewCatAndTag";
            this.tsmNewCatAndTag.Size = new System.Drawing.Size(192, 22);
            this.tsmNewCatAndTag.Text = "toolStripMenuItem2";
            this.tsmNewCatAndTag.Click += new System.EventHandler(this.btnCatNewCatTag_Click);
            // 
            // tsmDel
            // 
            this.tsmDel.Name = "tsmDel";
            this.tsmDel.Size = new System.Drawing.Size(192, 22);
            this.tsmDel.Text = "删除";
            this.tsmDel.Click += new System.EventHandler(this.btnCatDel_Click);
            // 
            // tsmRename
            // 
            this.tsmRename.Name = "tsmRename";
            this.tsmRename.Size = new System.Drawing.Size(192, 22);
            this.tsmRename.Text = "重命名";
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
            this.tsmMoveNoteTo.Tag = "";
            this.tsmMoveNoteTo.Text = "将笔记移动到";
            this.tsmMoveNoteTo.DropDownOpening += new System.EventHandler(this.tsmMoveNoteTo_DropDownOpening);
            // 
            // tsmIconNoteHide
            // 
            this.tsmIconNoteHide.Name = "tsmIconNoteHide";
            this.tsmIconNoteHide.Size = new System.Drawing.Size(184, 22);
            this.tsmIconNoteHide.Tag = "1";
            this.tsmIconNoteHide.Text = "没有可移动到的位置";
            // 
            // tsmMoveCatTo
            // 
            this.tsmMoveCatTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmIconCatHide});
            this.tsmMoveCatTo.Name = "tsmMoveCatTo";
            this.tsmMoveCatTo.Size = new System.Drawing.Size(192, 22);
            this.tsmMoveCatTo.Tag = "";
            this.tsmMoveCatTo.Text = "将文件夹移动到";
            this.tsmMoveCatTo.DropDownOpening += new System.EventHandler(this.tsmMoveCatTo_DropDownOpening);
            // 
            // tsmIconCatHide
            // 
            this.tsmIconCatHide.Name = "tsmIconCatHide";
            this.tsmIconCatHide.Size = new System.Drawing.Size(184, 22);
            this.tsmIconCatHide.Tag = "1";
            this.tsmIconCatHide.Text = "没有可移动到的位置";
            // 
            // tsmSetDefault
            // 
            this.tsmSetDefault.Name = "tsmSetDefault";
            this.tsmSetDefault.Size = new System.Drawing.Size(192, 22);
            this.tsmSetDefault.Text = "设置为默认文件夹";
            this.tsmSetDefault.Click += new System.EventHandler(this.tsmSetDefault_Click);
            // 
            // tssIcon2
            // 
            this.tssIcon2.Name = "tssIcon2";
            this.tssIcon2.Size = new System.Drawing.Size(189, 6);
            // 
            // tsmCopyNoteLink
            // 
            this.tsmCopyNoteLink.Name = "tsmCopyNoteLink";
            this.tsmCopyNoteLink.Size = new System.Drawing.Size(192, 22);
            this.tsmCopyNoteLink.Text = "复制笔记链接";
            this.tsmCopyNoteLink.Click += new System.EventHandler(this.tsmCopyNoteLink_Click);
            // 
            // tsmShareNote
            // 
            this.tsmShareNote.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmShareNoteToGroup,
            this.tsmShareNoteToQZone,
            this.tsmShareNoteToSWeibo,
            this.tsmShareNoteToQWeibo,
            this.tsmShareNoteToRenren,
            this.tsmShareNoteToEmail,
            this.tsmShareNoteToPublic});
            this.tsmShareNote.Name = "tsmShareNote";
            this.tsmShareNote.Size = new System.Drawing.Size(192, 22);
            this.tsmShareNote.Text = "分享笔记";
            // 
            // tsmShareNoteToGroup
            // 
            this.tsmShareNoteToGroup.Name = "tsmShareNoteToGroup";
            this.tsmShareNoteToGroup.Size = new System.Drawing.Size(172, 22);
            this.tsmShareNoteToGroup.Text = "将笔记复制到群组";
            this.tsmShareNoteToGroup.Click += new System.EventHandler(this.tsmShareNoteToGroup_Click);
            // 
            // tsmShareNoteToQZone
            // 
            this.tsmShareNoteToQZone.Name = "tsmShareNoteToQZone";
            this.tsmShareNoteToQZone.Size = new System.Drawing.Size(172, 22);
            this.tsmShareNoteToQZone.Text = "分享到QQ空间";
            this.tsmShareNoteToQZone.Click += new System.EventHandler(this.tsmShareNoteToQZone_Click);
            // 
            // tsmShareNoteToSWeibo
            // 
            this.tsmShareNoteToSWeibo.Name = "tsmShareNoteToSWeibo";
            this.tsmShareNoteToSWeibo.Size = new System.Drawing.Size(172, 22);
            this.tsmShareNoteToSWeibo.Text = "分享到新浪微博";
            this.tsmShareNoteToSWeibo.Click += new System.EventHandler(this.tsmShareNoteToSWeibo_Click);
            // 
            // tsmShareNoteToQWeibo
            // 
            this.tsmShareNoteToQWeibo.Name = "tsmShareNoteToQWeibo";
            this.tsmShareNoteToQWeibo.Size = new System.Drawing.Size(172, 22);
            this.tsmShareNoteToQWeibo.Text = "分享到腾讯微博";
            this.tsmShareNoteToQWeibo.Click += new System.EventHandler(this.tsmShareNoteToQWeibo_Click);
            // 
            // tsmShareNoteToRenren
            // 
            this.tsmShareNoteToRenren.Name = "tsmShareNoteToRenren";
            this.tsmShareNoteToRenren.Size = new System.Drawing.Size(172, 22);
            this.tsmShareNoteToRenren.Text = "分享到人人网";
            this.tsmShareNoteToRenren.Click += new System.EventHandler(this.tsmShareNoteToRenren_Click);
            // 
            // tsmShareNoteToEmail
            // 
            this.tsmShareNoteToEmail.Name = "tsmShareNoteToEmail";
            this.tsmShareNoteToEmail.Size = new System.Drawing.Size(172, 22);
            this.tsmShareNoteToEmail.Text = "分享到邮件";
            this.tsmShareNoteToEmail.Click += new System.EventHandler(this.tsmShareNoteToEmail_Click);
            // 
            // tsmShareNoteToPublic
            // 
            this.tsmShareNoteToPublic.Name = "tsmShareNoteToPublic";
            this.tsmShareNoteToPublic.Size = new System.Drawing.Size(172, 22);
            this.tsmShareNoteToPublic.Text = "设置此笔记为公开";
            this.tsmShareNoteToPublic.Click += new System.EventHandler(this.tsmShareNoteToPublic_Click);
            // 
            // tsmNoteProperty
            // 
            this.tsmNoteProperty.Name = "tsmNoteProperty";
            this.tsmNoteProperty.Size = new System.Drawing.Size(192, 22);
            this.tsmNoteProperty.Text = "笔记属性";
            this.tsmNoteProperty.Click += new System.EventHandler(this.tsmNoteProperty_Click);
            // 
            // cmsRecycle
            // 
            this.cmsRecycle.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cmsRecycle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmRecycleViewNote,
            this.tsmRevert,
            this.tsmRecycleNoteProperty,
            this.tssRecycle,
            this.tsmClearRecycle});
            this.cmsRecycle.Name = "cmsRecycle";
            this.cmsRecycle.Size = new System.Drawing.Size(137, 98);
            // 
            // tsmRecycleViewNote
            // 
            this.tsmRecycleViewNote.Name = "tsmRecycleViewNote";
            this.tsmRecycleViewNote.Size = new System.Drawing.Size(136, 22);
            this.tsmRecycleViewNote.Text = "浏览笔记";
            this.tsmRecycleViewNote.Click += new System.EventHandler(this.tsmViewNote_Click);
            // 
            // tsmRevert
            // 
            this.tsmRevert.Name = "tsmRevert";
            this.tsmRevert.Size = new System.Drawing.Size(136, 22);
            this.tsmRevert.Text = "还原笔记";
            this.tsmRevert.Click += new System.EventHandler(this.tsmRevert_Click);
            // 
            // tsmRecycleNoteProperty
            // 
            this.tsmRecycleNoteProperty.Name = "tsmRecycleNoteProperty";
            this.tsmRecycleNoteProperty.Size = new System.Drawing.Size(136, 22);
            this.tsmRecycleNoteProperty.Text = "笔记属性";
            this.tsmRecycleNoteProperty.Click += new System.EventHandler(this.tsmRecycleNoteProperty_Click);
            // 
            // tssRecycle
            // 
            this.tssRecycle.Name = "tssRecycle";
            this.tssRecycle.Size = new System.Drawing.Size(133, 6);
            // 
            // tsmClearRecycle
            // 
            this.tsmClearRecycle.Name = "tsmClearRecycle";
            this.tsmClearRecycle.Size = new System.Drawing.Size(136, 22);
            this.tsmClearRecycle.Text = "清空回收站";
            this.tsmClearRecycle.Click += new System.EventHandler(this.tsmClearRecycle_Click);
            // 
            // cmsCategory
            // 
            this.cmsCategory.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewNoteCat,
            this.tssCat1,
            this.tsmNewCatCat,
            this.tsmNewChildCat,
            this.tsmRemoveCatCat,
            this.tsmUpdateCatCat,
            this.tsmSyncSingleCatCat,
            this.tsmMoveCatToCat,
            this.tsmExport,
            this.tssCat2,
            this.tsmSetDefaultCat});
            this.cmsCategory.Name = "cmsCategory";
            this.cmsCategory.Size = new System.Drawing.Size(183, 214);
            this.cmsCategory.Opening += new System.ComponentModel.CancelEventHandler(this.cmsCategory_Opening);
            // 
            // tsmNewNoteCat
            // 
            this.tsmNewNoteCat.Name = "tsmNewNoteCat";
            this.tsmNewNoteCat.Size = new System.Drawing.Size(182, 22);
            this.tsmNewNoteCat.Text = "新建笔记";
            this.tsmNewNoteCat.Click += new System.EventHandler(this.btnCatNewNote_Click);
            // 
            // tssCat1
            // 
            this.tssCat1.Name = "tssCat1";
            this.tssCat1.Size = new System.Drawing.Size(179, 6);
            // 
            // tsmNewCatCat
            // 
            this.tsmNewCatCat.Name = "tsmNewCatCat";
            this.tsmNewCatCat.Size = new System.Drawing.Size(182, 22);
            this.tsmNewCatCat.Text = "新建文件夹";
            this.tsmNewCatCat.Click += new System.EventHandler(this.tsmNewCatCat_Click);
            // 
            // tsmNewChildCat
            // 
            this.tsmNewChildCat.Name = "tsmNewChildCat";
            this.tsmNewChildCat.Size = new System.Drawing.Size(182, 22);
            this.tsmNewChildCat.Text = "新建子文件夹";
            this.tsmNewChildCat.Click += new System.EventHandler(this.tsmNewChildCat_Click);
            // 
            // tsmRemoveCatCat
            // 
            this.tsmRemoveCatCat.Name = "tsmRemoveCatCat";
            this.tsmRemoveCatCat.Size = new System.Drawing.Size(182, 22);
            this.tsmRemoveCatCat.Text = "删除";
            this.tsmRemoveCatCat.Click += new System.EventHandler(this.tsmRemoveCatCat_Click);
            // 
            // tsmUpdateCatCat
            // 
            this.tsmUpdateCatCat.Name = "tsmUpdateCatCat";
            this.tsmUpdateCatCat.Size = new System.Drawing.Size(182, 22);
            this.tsmUpdateCatCat.Text = "重命名";
            this.tsmUpdateCatCat.Click += new System.EventHandler(this.tsmUpdateCatCat_Click);
            // 
            // tsmSyncSingleCatCat
            // 
            this.tsmSyncSingleCatCat.Name = "tsmSyncSingleCatCat";
            this.tsmSyncSingleCatCat.Size = new System.Drawing.Size(182, 22);
            this.tsmSyncSingleCatCat.Text = "同步文件夹下的笔记";
            this.tsmSyncSingleCatCat.Click += new System.EventHandler(this.tsmSyncSingleCatCat_Click);
            // 
            // tsmMoveCatToCat
            // 
            this.tsmMoveCatToCat.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmTvCatHide});
            this.tsmMoveCatToCat.Name = "tsmMoveCatToCat";
            this.tsmMoveCatToCat.Size = new System.Drawing.Size(182, 22);
            this.tsmMoveCatToCat.Tag = "1";
            this.tsmMoveCatToCat.Text = "移动到";
            this.tsmMoveCatToCat.DropDownOpening += new System.EventHandler(this.tsmMoveCatToCat_DropDownOpening);
            // 
            // tsmTvCatHide
            // 
            this.tsmTvCatHide.Name = "tsmTvCatHide";
            this.tsmTvCatHide.Size = new System.Drawing.Size(182, 22);
            this.tsmTvCatHide.Text = "没有可移动到的位置";
            // 
            // tsmExport
            // 
            this.tsmExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmExportToChm,
            this.tsmExportToZip});
            this.tsmExport.Name = "tsmExport";
            this.tsmExport.Size = new System.Drawing.Size(182, 22);
            this.tsmExport.Text = "导出笔记到";
            // 
            // tsmExportToChm
            // 
            this.tsmExportToChm.Name = "tsmExportToChm";
            this.tsmExportToChm.Size = new System.Drawing.Size(174, 22);
            this.tsmExportToChm.Text = "电子书(*.chm格式)";
            this.tsmExportToChm.Click += new System.EventHandler(this.tsmExportToChm_Click);
            // 
            // tsmExportToZip
            // 
            this.tsmExportToZip.Name = "tsmExportToZip";
            this.tsmExportToZip.Size = new System.Drawing.Size(174, 22);
            this.tsmExportToZip.Text = "压缩包(*.zip格式)";
            this.tsmExportToZip.Click += new System.EventHandler(this.tsmExportToZip_Click);
            // 
            // tssCat2
            // 
            this.tssCat2.Name = "tssCat2";
            this.tssCat2.Size = new System.Drawing.Size(179, 6);
            // 
            // tsmSetDefaultCat
            // 
            this.tsmSetDefaultCat.Name = "tsmSetDefaultCat";
            this.tsmSetDefaultCat.Size = new System.Drawing.Size(182, 22);
            this.tsmSetDefaultCat.Text = "设置为默认文件夹";
            this.tsmSetDefaultCat.Click += new System.EventHandler(this.tsmSetDefaultCat_Click);
            // 
            // PageCat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlCatMain);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PageCat";
            this.Size = new System.Drawing.Size(800, 480);
            this.Load += new System.EventHandler(this.PageCat_Load);
            this.pnlCatMain.ResumeLayout(false);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.pnlCatLeft.ResumeLayout(false);
            this.pnlCatLeftBottom.ResumeLayout(false);
            this.pnlCatRight.ResumeLayout(false);
            this.pnlCatList.ResumeLayout(false);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            this.split.ResumeLayout(false);
            this.pnlCatToolBar.ResumeLayout(false);
            this.pnlCatTop.ResumeLayout(false);
            this.cms.ResumeLayout(false);
            this.cmsRecycle.ResumeLayout(false);
            this.cmsCategory.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion
    }

}
