/*
 * Shows one page of notes in a Details ListView and keeps it in step with the note editor, the
 * left-hand folder and tag panel, and any separate editor windows. A load goes through one of the
 * DownLoad methods. Each fetches a page for a source (all notes, a folder, a tag, all tags, a
 * keyword search or the recycle bin) and records that source in NoteFrom and NoteFromParam. It
 * then assigns NoteList, which rebuilds the rows and by default opens the first note, and finally
 * PageInfo, which refreshes the pager. Deletes, restores, moves and folder or tag changes edit the
 * rows in place and adjust the cached note counts on the user, folders and tags, while the
 * mNeedDownLoad flag is lowered around programmatic removals so the resulting selection events do
 * not push a note into the editor. Instantiate must be called once the UI manager exists so that
 * saves and folder or tag changes reach this list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using LONG = System.Int64;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 主窗口左侧的笔记列表
    /// </summary>
    public class TNLVNoteListControl : UserControl
    {
        /// <summary>
        /// Container that owns the three context menus, which are created against it and are
        /// therefore released when Dispose disposes the container.
        /// </summary>
        private IContainer components;
        private ListView listView;
        private ColumnHeader columnTitle;
        private ColumnHeader columnCat;
        private ColumnHeader columnTag;
        private ContextMenuStrip cmsNoteTrue;
        private ContextMenuStrip cmsNewNote;
        private ContextMenuStrip cmsNoteFalse;
        private ToolStripMenuItem tsmOpen;
        private ToolStripMenuItem tsmMoveTo;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem tsmDelete;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tsmNoteProperty;
        private ToolStripMenuItem tsmNoteDetail;
        private ToolStripMenuItem tsmRestore;
        private ToolStripMenuItem tsmRemove;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsmClearRecycle;
        private ToolStripMenuItem tsmNotePropertyFalse;
        private ToolStripMenuItem tsmNewNote;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem tsmTureNewNote;

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the context menus registered with it; the
            // child controls are released by base.Dispose through the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHide = new System.Windows.Forms.ColumnHeader();
            this.columnTitle = new System.Windows.Forms.ColumnHeader();
            this.columnCat = new System.Windows.Forms.ColumnHeader();
            this.columnTag = new System.Windows.Forms.ColumnHeader();
            this.cmsNoteTrue = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTureNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMoveTo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNoteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsNoteFalse = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmClearRecycle = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNotePropertyFalse = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlPageInfo = new System.Windows.Forms.Panel();
            this.lblPageNums = new System.Windows.Forms.Label();
            this.txtPageIndex = new System.Windows.Forms.TextBox();
            this.lLblLast = new System.Windows.Forms.LinkLabel();
            this.lLblUp = new System.Windows.Forms.LinkLabel();
            this.lLblFirst = new System.Windows.Forms.LinkLabel();
            this.lLblDown = new System.Windows.Forms.LinkLabel();
            this.cmsNewNote = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsNoteTrue.SuspendLayout();
            this.cmsNoteFalse.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.pnlPageInfo.SuspendLayout();
            this.cmsNewNote.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.BackColor = System.Drawing.SystemColors.Window;
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHide,
            this.columnTitle,
            this.columnCat,
            this.columnTag});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listView.FullRowSelect = true;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(659, 304);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.livtView_ItemDrag);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.Enter += new System.EventHandler(this.listView_Enter);
            this.listView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView_KeyUp);
            this.listView.Leave += new System.EventHandler(this.listView_Leave);
            this.listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.livtView_MouseClick);
            this.listView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
            this.listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
            // 
            // columnHide
            // 
            this.columnHide.Tag = "Hide";
            this.columnHide.Text = "";
            this.columnHide.Width = 0;
            // 
            // columnTitle
            // 
            this.columnTitle.Tag = "Name";
            this.columnTitle.Text = "笔记标题";
            this.columnTitle.Width = 180;
            // 
            // columnCat
            // 
            this.columnCat.Tag = "BelongCat";
            this.columnCat.Text = "文件夹";
            this.columnCat.Width = 75;
            // 
            // columnTag
            // 
            this.columnTag.Tag = "TagList";
            this.columnTag.Text = "标签";
            this.columnTag.Width = 120;
            // 
            // cmsNoteTrue
            // 
            this.cmsNoteTrue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmOpen,
            this.tsmTureNewNote,
            this.tsmMoveTo,
            this.toolStripSeparator2,
            this.tsmDelete,
            this.toolStripSeparator1,
            this.tsmNoteProperty});
            this.cmsNoteTrue.Name = "cmsNoteTrue";
            this.cmsNoteTrue.Size = new System.Drawing.Size(131, 126);
            // 
            // tsmOpen
            // 
            this.tsmOpen.Name = "tsmOpen";
            this.tsmOpen.Size = new System.Drawing.Size(152, 22);
            this.tsmOpen.Text = "新窗口打开";
            this.tsmOpen.Click += new System.EventHandler(this.tsmOpen_Click);
            // 
            // tsmTureNewNote
            // 
            this.tsmTureNewNote.Name = "tsmTureNewNote";
            this.tsmTureNewNote.Size = new System.Drawing.Size(152, 22);
            this.tsmTureNewNote.Text = "新建笔记";
            this.tsmTureNewNote.Click += new System.EventHandler(this.tsmTureNewNote_Click);
            // 
            // tsmMoveTo
            // 
            this.tsmMoveTo.Name = "tsmMoveTo";
            this.tsmMoveTo.Size = new System.Drawing.Size(152, 22);
            this.tsmMoveTo.Text = "移动到…";
            this.tsmMoveTo.Click += new System.EventHandler(this.tsmMoveTo_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // tsmDelete
            // 
            this.tsmDelete.Name = "tsmDelete";
            this.tsmDelete.Size = new System.Drawing.Size(152, 22);
            this.tsmDelete.Text = "删除笔记";
            this.tsmDelete.Click += new System.EventHandler(this.tsmDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // tsmNoteProperty
            // 
            this.tsmNoteProperty.Name = "tsmNoteProperty";
            this.tsmNoteProperty.Size = new System.Drawing.Size(152, 22);
            this.tsmNoteProperty.Text = "笔记属性";
            this.tsmNoteProperty.Click += new System.EventHandler(this.tsmNoteProperty_Click);
            // 
            // cmsNoteFalse
            // 
            this.cmsNoteFalse.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmRestore,
            this.tsmRemove,
            this.toolStripSeparator3,
            this.tsmClearRecycle,
            this.toolStripSeparator4,
            this.tsmNotePropertyFalse});
            this.cmsNoteFalse.Name = "cmsNoteFalse";
            this.cmsNoteFalse.Size = new System.Drawing.Size(131, 104);
            // 
            // tsmRestore
            // 
            this.tsmRestore.Name = "tsmRestore";
            this.tsmRestore.Size = new System.Drawing.Size(130, 22);
            this.tsmRestore.Text = "还原笔记";
            this.tsmRestore.Click += new System.EventHandler(this.tsmRestore_Click);
            // 
            // tsmRemove
            // 
            this.tsmRemove.Name = "tsmRemove";
            this.tsmRemove.Size = new System.Drawing.Size(130, 22);
            this.tsmRemove.Text = "彻底删除";
            this.tsmRemove.Click += new System.EventHandler(this.tsmRemove_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(127, 6);
            // 
            // tsmClearRecycle
            // 
            this.tsmClearRecycle.Name = "tsmClearRecycle";
            this.tsmClearRecycle.Size = new System.Drawing.Size(130, 22);
            this.tsmClearRecycle.Text = "清空回收站";
            this.tsmClearRecycle.Click += new System.EventHandler(this.tsmClearRecycle_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(127, 6);
            // 
            // tsmNotePropertyFalse
            // 
            this.tsmNotePropertyFalse.Name = "tsmNotePropertyFalse";
            this.tsmNotePropertyFalse.Size = new System.Drawing.Size(130, 22);
            this.tsmNotePropertyFalse.Text = "笔记属性";
            this.tsmNotePropertyFalse.Click += new System.EventHandler(this.tsmNoteProperty_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.listView);
            this.pnlMain.Controls.Add(this.pnlPageInfo);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(659, 330);
            this.pnlMain.TabIndex = 2;
            // 
            // pnlPageInfo
            // 
            this.pnlPageInfo.Controls.Add(this.lblPageNums);
            this.pnlPageInfo.Controls.Add(this.txtPageIndex);
            this.pnlPageInfo.Controls.Add(this.lLblLast);
            this.pnlPageInfo.Controls.Add(this.lLblUp);
            this.pnlPageInfo.Controls.Add(this.lLblFirst);
            this.pnlPageInfo.Controls.Add(this.lLblDown);
            this.pnlPageInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPageInfo.Location = new System.Drawing.Point(0, 304);
            this.pnlPageInfo.Name = "pnlPageInfo";
            this.pnlPageInfo.Size = new System.Drawing.Size(659, 26);
            this.pnlPageInfo.TabIndex = 1;
            // 
            // lblPageNums
            // 
            this.lblPageNums.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPageNums.AutoSize = true;
            this.lblPageNums.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPageNums.Location = new System.Drawing.Point(536, 5);
            this.lblPageNums.Name = "lblPageNums";
            this.lblPageNums.Size = new System.Drawing.Size(39, 17);
            this.lblPageNums.TabIndex = 5;
            this.lblPageNums.Text = "共0页";
            // 
            // txtPageIndex
            // 
            this.txtPageIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPageIndex.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPageIndex.Location = new System.Drawing.Point(498, 2);
            this.txtPageIndex.Name = "txtPageIndex";
            this.txtPageIndex.Size = new System.Drawing.Size(35, 23);
            this.txtPageIndex.TabIndex = 3;
            this.txtPageIndex.Text = "1";
            this.txtPageIndex.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPageIndex_KeyPress);
            // 
            // lLblLast
            // 
            this.lLblLast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblLast.AutoSize = true;
            this.lLblLast.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblLast.Location = new System.Drawing.Point(623, 5);
            this.lLblLast.Name = "lLblLast";
            this.lLblLast.Size = new System.Drawing.Size(32, 17);
            this.lLblLast.TabIndex = 5;
            this.lLblLast.TabStop = true;
            this.lLblLast.Text = "末页";
            this.lLblLast.Click += new System.EventHandler(this.lLblLast_Click);
            // 
            // lLblUp
            // 
            this.lLblUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblUp.AutoSize = true;
            this.lLblUp.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblUp.Location = new System.Drawing.Point(453, 5);
            this.lLblUp.Name = "lLblUp";
            this.lLblUp.Size = new System.Drawing.Size(44, 17);
            this.lLblUp.TabIndex = 2;
            this.lLblUp.TabStop = true;
            this.lLblUp.Text = "上一页";
            this.lLblUp.Click += new System.EventHandler(this.lLblUp_Click);
            // 
            // lLblFirst
            // 
            this.lLblFirst.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblFirst.AutoSize = true;
            this.lLblFirst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblFirst.Location = new System.Drawing.Point(421, 5);
            this.lLblFirst.Name = "lLblFirst";
            this.lLblFirst.Size = new System.Drawing.Size(32, 17);
            this.lLblFirst.TabIndex = 1;
            this.lLblFirst.TabStop = true;
            this.lLblFirst.Text = "首页";
            this.lLblFirst.Click += new System.EventHandler(this.lLblFirst_Click);
            // 
            // lLblDown
            // 
            this.lLblDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblDown.AutoSize = true;
            this.lLblDown.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblDown.Location = new System.Drawing.Point(581, 5);
            this.lLblDown.Name = "lLblDown";
            this.lLblDown.Size = new System.Drawing.Size(44, 17);
            this.lLblDown.TabIndex = 4;
            this.lLblDown.TabStop = true;
            this.lLblDown.Text = "下一页";
            this.lLblDown.Click += new System.EventHandler(this.lLblDown_Click);
            // 
            // cmsNewNote
            // 
            this.cmsNewNote.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewNote});
            this.cmsNewNote.Name = "cmsNewNote";
            this.cmsNewNote.Size = new System.Drawing.Size(119, 26);
            // 
            // tsmNewNote
            // 
            this.tsmNewNote.Name = "tsmNewNote";
            this.tsmNewNote.Size = new System.Drawing.Size(118, 22);
            this.tsmNewNote.Text = "新建笔记";
            this.tsmNewNote.Click += new System.EventHandler(this.tsmNewNote_Click);
            // 
            // TNLVNoteListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Name = "TNNoteListControl";
            this.Size = new System.Drawing.Size(659, 330);
            this.cmsNoteTrue.ResumeLayout(false);
            this.cmsNoteFalse.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlPageInfo.ResumeLayout(false);
            this.pnlPageInfo.PerformLayout();
            this.cmsNewNote.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Zero-width first column: every row's Text is empty and sits here, so the note's title
        /// lands under columnTitle as the first sub-item.
        /// </summary>
        ColumnHeader columnHide;
        /// <summary>
        /// Set when the selection changes and cleared on every mouse-down; while it is set, item
        /// drags and the drag handlers below do nothing.
        /// </summary>
        bool mIsLoading = false;
        /// <summary>
        /// Raised by a right mouse-down and lowered by livtView_MouseClick; if it is still raised
        /// at right mouse-up, the new-note menu is shown instead of the note menu.
        /// </summary>
        bool mNeedShowNewNoteContextMenuStrip = false;
        /// <summary>
        /// While false, listView_SelectedIndexChanged returns at once. It is lowered around
        /// Items.Clear and Items.Remove, and by a right mouse-down, so those selection changes do
        /// not load a note into the editor, and raised again afterwards or on mouse-up.
        /// </summary>
        bool mNeedDownLoad = true;
        private Panel pnlMain;
        private Panel pnlPageInfo;
        private LinkLabel lLblLast;
        private LinkLabel lLblUp;
        private LinkLabel lLblFirst;
        private LinkLabel lLblDown;
        private TextBox txtPageIndex;
        private Label lblPageNums;
        /// <summary>
        /// Backing field for NeedSetFirstNote; it starts true, so the first load opens the top
        /// note.
        /// </summary>
        bool mNeedSetFirstNote = true;

        #region Entity

        /// <summary>
        /// 数据源
        /// </summary>
        private List<TNDataNote> mNoteList;
        /// <summary>
        /// Write-only; assigning binds the rows. A null list becomes an empty one, so the view is
        /// cleared rather than left stale.
        /// </summary>
        private List<TNDataNote> NoteList
        {
            set
            {
                if (value == null)
                {
                    mNoteList = new List<TNDataNote>();
                }
                else
                {
                    mNoteList = value;
                }
                BingdingNoteList();

                // When NeedSetFirstNote is false, the first note is not opened and the flag is
                // reset to true, so the suppression lasts for a single assignment only.
                if (NeedSetFirstNote)
                {
                    SetFirstNote();
                }
                else
                {
                    NeedSetFirstNote = true;
                }
            }

        }

        /// <summary>
        /// 获取或设置分页信息
        /// </summary>
        private TNPageInfo mPageInfo;
        /// <summary>
        /// The getter creates an empty TNPageInfo on first use, so it never returns null. The
        /// setter pushes the values into the pager controls through BindingPageInfo. Assigning null
        /// is allowed: BindingPageInfo reads through the getter, which then creates a fresh
        /// instance.
        /// </summary>
        public TNPageInfo PageInfo
        {
            get
            {
                if (mPageInfo == null)
                {
                    mPageInfo = new TNPageInfo();
                }
                return mPageInfo;
            }
            set
            {
                mPageInfo = value;
                BindingPageInfo();
            }
        }

        /// <summary>
        /// 来源
        /// </summary>
        private ENoteFrom mNoteFrom = ENoteFrom.AllCat;
        /// <summary>
        /// Records which source the rows came from. It decides which context menu is shown, what
        /// ReDownLoadNoteList reloads, and how moved notes and deleted folders or tags are applied.
        /// Setting it alone loads nothing.
        /// </summary>
        public ENoteFrom NoteFrom
        {
            get { return mNoteFrom; }
            set { mNoteFrom = value; }
        }

        /// <summary>
        /// 笔记来源的参数 Cat\Tag
        /// </summary>
        object mNoteFromParam;
        /// <summary>
        /// Holds the folder (TNDataCategory), tag (TNDataTag) or keyword string for the current
        /// source. The recycle, all-notes and all-tags loads leave it untouched, so in those views
        /// it may still hold an earlier value.
        /// </summary>
        public object NoteFromParam
        {
            get { return mNoteFromParam; }
            set { mNoteFromParam = value; }
        }

        /// <summary>
        /// 获取或设置是否Load笔记时自动选择第一条
        /// </summary>
        public bool NeedSetFirstNote
        {
            get { return mNeedSetFirstNote; }
            set { mNeedSetFirstNote = value; }
        }

        /// <summary>
        /// 最后选择的笔记
        /// </summary>
        private ListViewItem mLastSelectedItem;

        /// <summary>
        /// 最后选择的笔记的Index
        /// </summary>
        private int mLastSelectedIndex = -1;
        #endregion

        #region Construct And Init

        /// <summary>
        /// The designer controls are built first because Init sets the list's image list and the
        /// pager colour on them.
        /// </summary>
        public TNLVNoteListControl()
        {
            InitializeComponent();
            Init();

        }

        /// <summary>
        /// 初始化程序
        /// </summary>
        public void Instantiate()
        {
            // Subscribes to editor saves and to folder and tag changes from the left panel. Each
            // call adds another set of handlers, so calling it twice makes every event update the
            // list twice. It must run after TNApp's UIManager and its managers exist.
            TNUIManager uim = TNApp.Singleton().UIManager;

            uim.NoteEditManager.NoteSaved += new EventHandler(NoteEditManager_NoteSaved);

            //关联事件
            uim.LeftManager.DelTagEvent += new DelTagHandler(LeftManrager_DelTagEvent);
            uim.LeftManager.UpdateCategoryEvent += new UpdateCategoryHandler(LeftManrager_UpdateCategoryEvent);
            uim.LeftManager.UpdateTagEvent += new UpdateTagHandler(LeftManrager_UpdateTagEvent);
            uim.LeftManager.DelCategoryEvent += new DelCategoryHandler(LeftManrager_DelCategoryEvent);
        }

        #endregion

        #region Operate

        /// <summary>
        /// 选择笔记列表中的笔记
        /// </summary>
        /// <param name="selectNote"></param>
        public void SelectedNote(TNDataNote selectNote)
        {
            // Finds the row by NoteLocalId, not by reference, and tints it with the low-light
            // colour without changing the ListView selection, so no editor load is triggered.
            ListViewItem item = GetItemByTag(selectNote);
            if (item != null)
            {
                SetLastSelectedItem(item);
                mLastSelectedItem.BackColor = TNAppParam.UserSetting.ColorLow;
            }
        }

        /// <summary>
        /// 增加一条新笔记
        /// </summary>
        /// <param name="note"></param>
        public void AddNoteItem(TNDataNote note)
        {
            // In the recycle view a new note has no row to join. The list switches to the note's
            // folder instead, which reloads page one and by default opens the first note; a null
            // folder falls back to the default folder.
            if (mNoteFrom == ENoteFrom.Recycle)
            {
                DownLoadNoteListByCat(note.BelongCat);
                return;
            }

            // Built like the rows in BingdingNoteList: an empty Text for the hidden column, then
            // the note's strings. It is inserted at index 0, so it becomes the top row whatever
            // the current sort.
            ListViewItem item = new ListViewItem("");
            item.ToolTipText = note.Title;
            item.SubItems.AddRange(EncapNoteListItem(note));
            item.Tag = note;
            item.Font = new Font("微软雅黑", 9F, FontStyle.Regular);
            listView.Items.Insert(0, item);
            // The previously remembered row is reset to white before the new one takes the
            // low-light colour, and mLastSelectedIndex becomes 0.
            SetLastSelectedItem(item);
            mLastSelectedItem.BackColor = TNAppParam.UserSetting.ColorLow; //刷新背景颜色，避免加入新笔记后再加入笔记时编辑器自动保存时，刷新出错
        }

        /// <summary>
        /// 刷新一条笔记显示
        /// </summary>
        /// <param name="note"></param>
        public void UpdateNoteItem(TNDataNote note)
        {
            // Looks the row up by NoteLocalId; a note that is not on the current page is ignored.
            ListViewItem item = GetItemByTag(note);
            if (item != null)
            {
                UpdateNoteItem(item, note);
            }
        }

        /// <summary>
        /// 删除一条笔记
        /// </summary>
        /// <param name="note"></param>
        public void DelNoteItem(TNDataNote note)
        {            
            ListViewItem item = GetItemByTag(note);
            if (item != null)
            {
                // Lowered so that the selection change caused by removing a selected row does not
                // load another note.
                mNeedDownLoad = false;
                listView.Items.Remove(item);
                mNeedDownLoad = true;
            }
        }

        /// <summary>
        /// 根据NoteListControl生成当前笔记的NoteLocalIdList
        /// </summary>
        /// <returns></returns>
        public List<LONG> CollectNoteLocalId()
        {
            // Every row must carry a TNDataNote in Tag; the ids come out in display order.
            List<LONG> list = new List<LONG>();
            foreach (ListViewItem item in listView.Items)
            {
                list.Add((item.Tag as TNDataNote).NoteLocalId);
            }

            return list;
        }
        #endregion


        #region NoteListController

        /// <summary>
        /// 选中第一条符合条件的笔记
        /// </summary>
        public void SetFirstNote()
        {
            // With an empty list the editor is cleared and the last-selected record is reset, so
            // no note from the old list stays open.
            if (listView == null || listView.Items.Count == 0)
            {
                TNApp.NoteEditor.SetNoteCurrent(null, true);
                SetLastSelectedItem(null);
                return;
            }

            // Unlike SelectedNote, this also loads the note into the editor. The row is tinted
            // rather than selected, so SelectedIndexChanged does not fire.
            SetLastSelectedItem(listView.Items[0]);
            if (mLastSelectedItem != null && mLastSelectedItem.Tag != null)
            {
                TNApp.NoteEditor.SetNoteCurrent(mLastSelectedItem.Tag as TNDataNote, true);
                mLastSelectedItem.BackColor = TNAppParam.UserSetting.ColorLow;
            }
        }

        /// <summary>
        /// 锁定笔记列表中的下一条
        /// </summary>
        public void SetNextNote()
        {
            if (listView == null || listView.Items.Count == 0)
            {
                TNApp.NoteEditor.SetNoteCurrent(null, true);
                SetLastSelectedItem(null);
                return;
            }

            // mLastSelectedIndex still holds the position of the row chosen before a deletion, and
            // it is clamped into range. If the row at index 4 is deleted from five rows, four
            // remain; 4 >= 4, so index 3 is picked. If more rows remain, the row that moved up
            // into index 4 is picked. A value of -1 becomes 0.
            if (mLastSelectedIndex < 0)
            {
                mLastSelectedIndex = 0;
            }
            else if (mLastSelectedIndex >= listView.Items.Count)
            {
                mLastSelectedIndex = listView.Items.Count - 1;
            }
            SetLastSelectedItem(listView.Items[mLastSelectedIndex]);
            if (mLastSelectedItem != null && mLastSelectedItem.Tag != null)
            {
                TNApp.NoteEditor.SetNoteCurrent(mLastSelectedItem.Tag as TNDataNote, true);
                // Here the row is really selected, not just tinted.
                mLastSelectedItem.Selected = true;
            }
        }


        /// <summary>
        /// 获取列表中第一条笔记
        /// </summary>
        /// <returns></returns>
        public TNDataNote GetFirstNote()
        {
            // Besides returning the note, this makes the first row the remembered one, which
            // resets the previous row's colour, without loading the note or tinting the row.
            if (listView == null || listView.Items.Count == 0)
            {
                return null;
            }

            SetLastSelectedItem(listView.Items[0]);
            return listView.Items[0].Tag as TNDataNote;
        }


        /// <summary>
        /// 清空笔记列表数据源
        /// </summary>
        public void ClearNoteList()
        {
            // Replaces the source list and removes every row; NoteFrom, NoteFromParam and the
            // pager keep their values.
            mNoteList = new List<TNDataNote>();
            listView.Items.Clear();
        }

        /// <summary>
        /// 清空笔记列表中的回收站笔记
        /// </summary>
        public void ClearRecycle()
        {
            try
            {
                // Asks first; any answer other than Yes leaves everything untouched. The store is
                // emptied before any editor is touched, so if ClearRecycle throws TNException, no
                // editor and no count changes.
                DialogResult res = FrmMsg.ShowYesNo("您是否要清空回收站？");
                if (res != DialogResult.Yes)
                {
                    return;
                }
                TNApp.Factory.GetINote().ClearRecycle(TNApp.Singleton().UserCurrent.UserLocalId);

                //关闭主窗体中的回收站笔记
                if (TNApp.NoteEditor.NoteTrashCurrent == (int)ETNTrash.Recycle)
                {
                    TNApp.NoteEditor.SetNoteCurrent(null, true);
                }

                //关闭新窗体中的回收站笔记
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    // Separate windows showing a recycled note are emptied here, not closed.
                    Form frm = Application.OpenForms[i];
                    if (!frm.IsDisposed && !frm.Disposing && frm is FrmNoteEditor
                        && (frm as FrmNoteEditor).NoteEditor.NoteTrashCurrent == (int)ETNTrash.Recycle)
                    {
                        (frm as FrmNoteEditor).NoteEditor.SetNoteCurrent(null, true);
                    }
                }

                // Set to zero rather than reduced, since the bin was emptied as a whole.
                TNApp.Singleton().UserCurrent.TrashNoteNum = 0;
                // Reads NoteFrom through TNApp.NoteListManager rather than this control. The
                // default folder is loaded in place of the recycle view only when that view is
                // showing.
                if (TNApp.NoteListManager.NoteFrom == ENoteFrom.Recycle)
                {
                    DownLoadNoteListByDefaultCat();
                }
                // Resets the pager to a fresh TNPageInfo after any reload above.
                PageInfo = new TNPageInfo();
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.Message);
            }
        }

        #endregion

        #region OutInterface

        /// <summary>
        /// 根据来源下载笔记
        /// </summary>
        public void ReDownLoadNoteList()
        {
            // Sort settings are copied into the live PageInfo, so column clicks and page links
            // reload with the current order and page.
            PageInfo.SortField = TNAppParam.UserSetting.SortFieldNoteList;
            PageInfo.SortType = TNAppParam.UserSetting.SortTypeNoteList;

            switch (mNoteFrom)
            {
                case ENoteFrom.AllCat:
                    DownLoadNoteListByAllCat(PageInfo);
                    return;
                case ENoteFrom.BelongCat:
                    // The stored folder is looked up again by CatLocalId in the user's current
                    // list, so the current object with its current count is used. If the folder no
                    // longer exists, nothing is reloaded and the old rows stay.
                    TNDataCategory cat = NoteFromParam as TNDataCategory;
                    if (cat != null)
                    {
                        cat = TNApp.Singleton().UserCurrent.UserCatList.Find(e => { return e.CatLocalId == cat.CatLocalId; });
                    }
                    if (cat != null)
                    {
                        DownLoadNoteListByCat(cat, PageInfo);
                        return;
                    }
                    break;
                // Unlike the other cases, this passes a fresh TNPageInfo rather than PageInfo, so
                // the page and sort held in PageInfo are not used here.
                case ENoteFrom.Recycle:
                    DownLoadNoteListByRecycle();
                    return;
                case ENoteFrom.SearchKeyWord:
                    // NoteFromParam must be non-null here, because ToString is called on it.
                    string keyWords = NoteFromParam.ToString();
                    DownLoadNoteListByKeyWords(keyWords, PageInfo);
                    return;
                case ENoteFrom.SelectTag:
                    // Same re-lookup as for folders, by TagLocalId in the user's tag list; a tag
                    // that no longer exists leaves the rows unchanged.
                    TNDataTag tag = NoteFromParam as TNDataTag;
                    if (tag != null)
                    {
                        tag = TNApp.Singleton().UserCurrent.UserTagList.Find(e => { return e.TagLocalId == tag.TagLocalId; });
                    }
                    if (tag != null)
                    {
                        DownLoadNoteListByTag(tag, PageInfo);
                        return;
                    }
                    break;
                case ENoteFrom.AllTag:
                    DownLoadNoteListByAllTag(PageInfo);
                    return;
            }
        }

        /// <summary>
        /// 根据关键字查找笔记  FromKeyWords
        /// </summary>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        public void DownLoadNoteListByKeyWords(string keyWords)
        {
            // Each public overload starts from a new TNPageInfo, dropping the current page and
            // sort.
            DownLoadNoteListByKeyWords(keyWords, new TNPageInfo());
        }

        /// <summary>
        /// 根据标签查找笔记  FromTag
        /// </summary>
        /// <returns></returns>
        public void DownLoadNoteListByTag(TNDataTag tag)
        {
            DownLoadNoteListByTag(tag, new TNPageInfo());
        }

        /// <summary>
        /// 根据Note的LocalId集合查找笔记
        /// </summary>
        /// <param name="noteLocalIdList"></param>
        public void DownLoadNoteListByNoteLocalIdList(List<LONG> noteLocalIdList)
        {
            try
            {
                // Fetches the notes by id and hands them to
                // NoteEditManager.SetNoteListWhenSycnOver instead of binding them here; NoteFrom
                // and the rows are not changed by this method.
                List<TNDataNote> list = TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByNoteLocalIdList(noteLocalIdList,
                    TNApp.Singleton().UserCurrent.UserTagList, TNApp.Singleton().UserCurrent.UserCatList, new TNPageInfo());
                TNApp.NoteEditManager.SetNoteListWhenSycnOver(list);
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        /// <summary>
        /// 根据目录查找笔记  FromCat
        /// </summary>
        /// <returns></returns>
        public void DownLoadNoteListByCat(TNDataCategory cat)
        {
            DownLoadNoteListByCat(cat, new TNPageInfo());
        }

        /// <summary>
        ///  按标签下载  FromAllTag
        /// </summary>
        public void DownLoadNoteListByAllTag()
        {
            DownLoadNoteListByAllTag(new TNPageInfo());
        }

        /// <summary>
        ///  按回收站下载  FromRecycle
        /// </summary>
        public void DownLoadNoteListByRecycle()
        {
            DownLoadNoteListByRecycle(new TNPageInfo());
        }

        /// <summary>
        ///  下载所有文件夹  FromAllCat
        /// </summary>
        public void DownLoadNoteListByAllCat()
        {
            DownLoadNoteListByAllCat(new TNPageInfo());
        }

        /// <summary>
        /// 下载默认文件夹下的笔记
        /// </summary>
        public void DownLoadNoteListByDefaultCat()
        {
            // If the default folder id is not in the user's folder list, nothing is loaded and the
            // current rows stay.
            LONG defaultLocalCatId = TNApp.Singleton().UserCurrent.DefaultCatLocalId;
            TNDataCategory cat = TNApp.Singleton().UserCurrent.UserCatList.Find(e => { return e.CatLocalId == defaultLocalCatId; });
            if (cat != null)
            {
                DownLoadNoteListByCat(cat, new TNPageInfo());
            }
        }

        /// <summary>
        /// 如果已经打开窗口则显示
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        public bool IsOpenNewWindow(TNDataNote note, out FrmNoteEditor frmNoteEdit)
        {
            // Besides checking, it acts: the first live FrmNoteEditor showing the note, matched by
            // NoteLocalId, is restored, activated and focused before true is returned. Forms that
            // are disposed or disposing are skipped. frmNoteEdit is null whenever false is
            // returned.
            if (note == null)
            {
                frmNoteEdit = null;
                return false;
            }
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                Form frm = Application.OpenForms[i];
                if (!frm.IsDisposed && !frm.Disposing && frm is FrmNoteEditor
                    && note.NoteLocalId == (frm as FrmNoteEditor).NoteEditor.NoteLocalIdCurrent)
                {
                    frm.WindowState = FormWindowState.Normal;
                    frm.Activate();
                    frm.Focus();
                    frmNoteEdit = frm as FrmNoteEditor;
                    return true;
                }
            }
            frmNoteEdit = null;
            return false;
        }

        /// <summary>
        /// 新打开窗口
        /// </summary>
        /// <param name="note"></param>
        public void OpenNewWindow(TNDataNote note)
        {
            if (note == null)
            {
                return;
            }
            FrmNoteEditor fne;
            // A window that is already open for the note has just been brought forward by
            // IsOpenNewWindow, so nothing more is done.
            if (IsOpenNewWindow(note, out fne))
            {
                return;
            }

            TNNoteEditManager nem = TNApp.Singleton().UIManager.NoteEditManager;

            //如果当前笔记编辑器正是要新开窗口打开的笔记，则关闭当前编辑器
            LONG noteLocalIdOld = nem.NoteEditor.NoteLocalIdCurrent;
            // The main editor is emptied first, so the note is then open only in the new window.
            if (noteLocalIdOld == note.NoteLocalId)
            {
                nem.NoteEditor.SetNoteCurrent(null, true);
            }

            nem.OpenNoteNewWindow(note);
        }


        #endregion

        #region Initialize

        private void Init()
        {
            // A 1x28 image list makes every row 28 pixels tall in Details view; no images are
            // added, so only its height is used.
            ImageList imgList2 = new ImageList();
            imgList2.ImageSize = new Size(1, 28);
            listView.SmallImageList = imgList2;

            pnlPageInfo.BackColor = TNAppParam.UserSetting.ColorBack;
        }

        #endregion

        #region PrivateMethod

        /// <summary>
        /// 设置笔记来源信息
        /// </summary>
        private void SetNoteFromTip()
        {
            switch (mNoteFrom)
            {
                case ENoteFrom.AllCat:  //所有笔记
                    string tip1 = string.Format("全部笔记");
                    return;
                case ENoteFrom.AllTag:  //所有标签
                    string tip2 = string.Format("所有标签");
                    return;
                case ENoteFrom.BelongCat:   //按照分类
                    if (mNoteFromParam is TNDataCategory)
                    {
                        string tip3 = string.Format("文件夹[ {0} ]", (mNoteFromParam as TNDataCategory).CatName);
                    }
                    return;
                case ENoteFrom.SelectTag:   //按照标签
                    if (mNoteFromParam is TNDataTag)
                    {
                        string tip4 = string.Format("标签[ {0} ]", (mNoteFromParam as TNDataTag).TagName);
                    }
                    return;
                case ENoteFrom.Recycle: //来自回收站
                    string tip5 = string.Format("笔记来源 : 回收站");
                    return;
                case ENoteFrom.SearchKeyWord: //搜索的关键字
                    if (mNoteFromParam != null)
                    {
                        string tip6 = string.Format("搜索笔记[ {0} ]", mNoteFromParam.ToString());
                    }
                    return;
            }
        }

        /// <summary>
        /// 绑定笔记列表的数据源
        /// </summary>
        private void BingdingNoteList()
        {
            // Every row is built before the ListView is touched, so the clear and the add happen
            // together in one suspended block.
            if (mNoteList == null)
            {
                return;
            }
            SetNoteFromTip();   //设置 分类(标签)的标题

            List<ListViewItem> newList = new List<ListViewItem>();
            foreach (TNDataNote note in mNoteList)
            {
                ListViewItem item = new ListViewItem("");
                item.ToolTipText = note.Title;
                item.SubItems.AddRange(EncapNoteListItem(note));
                // Notes marked RecycleRemove are struck through and Normal notes are regular; any
                // other Trash value leaves the row on the ListView's own font.
                if (note.Trash == (int)ETNTrash.RecycleRemove)
                {
                    item.Font = new Font("微软雅黑", 9F, FontStyle.Strikeout);
                }
                else if (note.Trash == (int)ETNTrash.Normal)
                {
                    item.Font = new Font("微软雅黑", 9F, FontStyle.Regular);
                }
                item.Tag = note;
                newList.Add(item);
            }

            listView.SuspendLayout();
            // Clearing rows that were selected raises SelectedIndexChanged. With the flag lowered,
            // that handler returns early and no note is opened in the middle of the rebuild; the
            // NoteList setter opens one afterwards.
            mNeedDownLoad = false;

            listView.Items.Clear();
            if (newList.Count != 0)
            {
                listView.Items.AddRange(newList.ToArray());
            }
            mNeedDownLoad = true;
            listView.ResumeLayout(false);
        }

        /// <summary>
        /// 封装一条笔记显示格式
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        private string[] EncapNoteListItem(TNDataNote note)
        {
            // Returns seven strings: title, folder name, tags, client, then the creation, last
            // access and last update times as yy年MM月dd日 HH:mm. Only the first three fall under a
            // column; the rest are carried on the row without one.
            string belongClient = note.Client;

            StringBuilder sbl = new StringBuilder();
            // Tags are joined with ", " and the trailing separator is cut: tags A and B give "A,
            // B, " and then "A, B". The cut happens only above 2 characters, so a single tag with
            // an empty name leaves ", ", and no tags give "".
            if (note.NoteTagList != null)
            {
                foreach (TNDataTag tag in note.NoteTagList)
                {
                    sbl.Append(tag.TagName);
                    sbl.Append(", ");
                }
                if (sbl.Length > 2)
                {
                    sbl.Remove(sbl.Length - 2, 2);
                }
            }

            // A note with no folder shows an empty folder cell.
            string sCat = "";
            if (note.BelongCat != null)
            {
                sCat = note.BelongCat.CatName;
            }

            string[] arr = new string[] { 
                note.Title, sCat,sbl.ToString(), belongClient, 
                note.CreateTime.ToString("yy年MM月dd日 HH:mm"), note.LastAccess.ToString("yy年MM月dd日 HH:mm"), note.LastUpdate.ToString("yy年MM月dd日 HH:mm"), 
            };
            return arr;
        }

        /// <summary>
        /// 根据 tag 获取item
        /// </summary>
        /// <returns></returns>
        private ListViewItem GetItemByTag(Object tag)
        {
            // Matches by NoteLocalId, so a different object for the same note still finds its row.
            // Rows whose Tag is some other non-null type are skipped. A row with a null Tag stops
            // the search with a message box and a null result, even if a later row would match.
            if (listView != null && listView.Items.Count != 0)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (item.Tag is TNDataNote && tag is TNDataNote
                        && (item.Tag as TNDataNote).NoteLocalId == (tag as TNDataNote).NoteLocalId)
                    {
                        return item;
                    }
                    else if (item.Tag == null)
                    {
                        FrmMsg.ShowNormal("业务逻辑出现错误，tag属性未赋值。");
                        return null;
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// 根据坐标获取item
        /// </summary>
        /// <returns></returns>
        private ListViewItem GetItemByPoint(Point po)
        {
            // Tests each row's bounds against the point with TNExtension.ContainsHeight; the first
            // row that passes wins, and null is returned if none does.
            foreach (ListViewItem item in listView.Items)
            {
                if (TNExtension.ContainsHeight(item.Bounds, po))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 显示笔记列表的右键菜单
        /// </summary>
        /// <param name="e"></param>
        private void ShowContextMenuStrip(MouseEventArgs e)
        {
            // Nothing is shown until a row has been remembered; livtView_MouseClick records the
            // clicked row just before calling here.
            if (mLastSelectedItem == null)
            {
                return;
            }
            // With several rows selected, the open and property entries are disabled because their
            // handlers act on mLastSelectedItem alone. Entries are found by Name, which must match
            // the names set in InitializeComponent.
            if (listView.SelectedItems.Count > 1)
            {
                cmsNoteTrue.Items["tsmOpen"].Enabled = false;
                cmsNoteTrue.Items["tsmNoteProperty"].Enabled = false;
                cmsNoteFalse.Items["tsmNotePropertyFalse"].Enabled = false;
            }
            else
            {
                cmsNoteTrue.Items["tsmOpen"].Enabled = true;
                cmsNoteTrue.Items["tsmNoteProperty"].Enabled = true;
                cmsNoteFalse.Items["tsmNotePropertyFalse"].Enabled = true;
            }
            // The recycle view gets restore, permanent delete and clear; every other view gets
            // open, new, move and delete.
            if (mNoteFrom == ENoteFrom.Recycle)
            {
                cmsNoteFalse.Show(listView, e.Location);
            }
            else
            {
                cmsNoteTrue.Show(listView, e.Location);
            }
        }

        /// <summary>
        /// 删除删除选中笔记
        /// </summary>
        /// <param name="lsNoteTemp"></param>
        /// <param name="itemListTemp"></param>
        private void RemoveNoteListToRecycle(List<TNDataNote> lsNoteTemp, List<ListViewItem> itemListTemp)
        {
            try
            {
                if (lsNoteTemp == null || itemListTemp == null)
                {
                    return;
                }
                // The change is stored first. If SetFalseNoteList throws TNException, no counter,
                // flag or row has changed yet, and only the message is shown.
                TNApp.Factory.GetINote().SetFalseNoteList(lsNoteTemp);

                // Cached counts are kept in step by hand: each note takes one off its folder's
                // count and off each of its tags' counts. For example, a folder at 10 with three
                // of its notes deleted ends at 7.
                foreach (TNDataNote note in lsNoteTemp)
                {
                    if (note.BelongCat != null)
                    {
                        note.BelongCat.CatNoteNum -= 1;
                    }
                    if (note.NoteTagList != null)
                    {
                        foreach (TNDataTag tag in note.NoteTagList)
                        {
                            tag.TagNoteNum -= 1;
                        }
                    }
                    note.Trash = (int)ETNTrash.RecycleRemove; //设置回收站标记
                }

                mNeedDownLoad = false;
                listView.SuspendLayout();

                foreach (ListViewItem lvi in itemListTemp)
                {
                    listView.Items.Remove(lvi);
                }

                listView.ResumeLayout();
                mNeedDownLoad = true;
                // The user totals move the same number from notes to trash.
                TNApp.Singleton().UserCurrent.UserNoteNum -= lsNoteTemp.Count;
                TNApp.Singleton().UserCurrent.TrashNoteNum += lsNoteTemp.Count;
                PageInfo.Up();
                // Passing the deleted notes makes the editor move to the row at the remembered
                // index if it showed one of them, and closes a separate window showing any of the
                // others.
                SetNewMainNoteAndCloseNewWindow(lsNoteTemp, null);
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        /// <summary>
        /// 根据Tag刷新Item的显示
        /// </summary>
        /// <param name="item"></param>
        /// <param name="noteChanged"></param>
        private void UpdateNoteItem(ListViewItem item, TNDataNote noteChanged)
        {
            listView.SuspendLayout();

            TNDataNote note = item.Tag as TNDataNote;
            // A non-null, different object replaces the row's Tag, so later lookups see the newer
            // note. Passing null just redraws the row from the note already attached.
            if (!System.Object.ReferenceEquals(noteChanged, null) && !System.Object.ReferenceEquals(note, noteChanged))
            {
                note = noteChanged;
                item.Tag = noteChanged;
            }

            Color color = item.BackColor;
            if (note != null)
            {
                // Text is set after Clear so the first entry, under the zero-width column, exists
                // again before the note's strings are appended, which gives the same layout
                // BingdingNoteList builds.
                item.SubItems.Clear();
                item.Text = "";
                item.ToolTipText = note.Title;
                item.SubItems.AddRange(EncapNoteListItem(note));


                // The current font is cloned only to keep its family and size while the style
                // changes.
                Font f = item.Font.Clone() as Font;
                if (note.Trash == (int)ETNTrash.RecycleRemove)
                {
                    item.Font = new Font(f.FontFamily, f.Size, FontStyle.Strikeout);
                }
                else if (note.Trash == (int)ETNTrash.Normal)
                {
                    item.Font = new Font(f.FontFamily, f.Size, FontStyle.Regular);
                }

                if (item.BackColor != color)
                {
                    item.BackColor = color; //线程中刷新会导致单击选中和单击对号的颜色随机，故在此重新赋值颜色
                }
            }

            listView.ResumeLayout(false);
        }

        /// <summary>
        /// 更新一条笔记显示,如果可以删除则删除笔记
        /// </summary>
        /// <param name="itemListTemp"></param>
        private void UpdateOrDelNoteItem(List<ListViewItem> itemListTemp)
        {
            // Called after notes change folder. Views not tied to one folder keep every row and
            // only redraw it; the recycle view matches no case and nothing changes.
            switch (NoteFrom)
            {
                case ENoteFrom.AllCat:
                case ENoteFrom.SearchKeyWord:
                case ENoteFrom.SelectTag:
                case ENoteFrom.AllTag:
                    itemListTemp.ForEach(e => UpdateNoteItem(e, null));
                    break;
                case ENoteFrom.BelongCat:
                    TNDataCategory cat = NoteFromParam as TNDataCategory;
                    // With no folder in NoteFromParam the id stays 0, and only notes whose folder
                    // id is 0 are kept.
                    LONG catLocalId = 0;
                    if (cat != null)
                    {
                        catLocalId = cat.CatLocalId;
                    }
                    mNeedDownLoad = false;
                    itemListTemp.ForEach(e =>
                    {
                        // Each note's BelongCat must be set, because its CatLocalId is read here.
                        if (e.Tag is TNDataNote && catLocalId == (e.Tag as TNDataNote).BelongCat.CatLocalId)
                        {
                            UpdateNoteItem(e, null);
                        }
                        else
                        {
                            listView.Items.Remove(e);   //如果该笔记不再属于当前文件夹则删除
                        }

                        //如果该笔记正好在编辑器里打开
                        if (e.Tag is TNDataNote && !TNApp.NoteEditor.IsPnlNull && TNApp.NoteEditor.NoteLocalIdCurrent == (e.Tag as TNDataNote).NoteLocalId)
                        {
                            // An editor showing the moved note is reloaded with it. The return
                            // ends only this row's lambda, so ForEach goes on with the next row,
                            // and the window scan is skipped for this one.
                            TNApp.NoteEditor.SetNoteCurrent(e.Tag as TNDataNote, true);
                            return;
                        }
                        //如果该笔记正好在新窗体里打开
                        for (int i = 0; i < Application.OpenForms.Count; i++)
                        {
                            Form frm = Application.OpenForms[i];
                            if (!frm.IsDisposed && !frm.Disposing && frm is FrmNoteEditor && e.Tag is TNDataNote
                                && (frm as FrmNoteEditor).NoteEditor.NoteLocalIdCurrent == (e.Tag as TNDataNote).NoteLocalId)
                            {
                                (frm as FrmNoteEditor).NoteEditor.SetNoteCurrent(e.Tag as TNDataNote, true);
                                return;
                            }
                        }
                    });
                    mNeedDownLoad = true;
                    break;
            }
        }

        /// <summary>
        /// 删除选中的笔记
        /// </summary>
        private void DelSelectedNoteList()
        {
            // Rows whose Tag is not a note are still removed from the list, but they are not sent
            // to the store or counted.
            if (listView.SelectedItems == null || listView.SelectedItems.Count == 0)
            {
                return;
            }

            List<TNDataNote> lsNoteTemp = new List<TNDataNote>();
            List<ListViewItem> itemListTemp = new List<ListViewItem>();
            foreach (ListViewItem item in listView.SelectedItems)
            {
                TNDataNote noteTemp = item.Tag as TNDataNote;
                if (noteTemp != null)
                {
                    lsNoteTemp.Add(noteTemp);
                }
                itemListTemp.Add(item);
            }

            RemoveNoteListToRecycle(lsNoteTemp, itemListTemp);
            PageInfo.Up();
        }

        /// <summary>
        /// 彻底删除选中的笔记
        /// </summary>
        private void RemoveSelectedNoteList()
        {
            if (listView.SelectedItems == null || listView.SelectedItems.Count == 0)
            {
                return;
            }
            try
            {
                List<TNDataNote> lsNoteTemp = new List<TNDataNote>();
                List<ListViewItem> itemListTemp = new List<ListViewItem>();
                foreach (ListViewItem item in listView.SelectedItems)
                {
                    TNDataNote noteTemp = item.Tag as TNDataNote;
                    if (noteTemp != null)
                    {
                        lsNoteTemp.Add(noteTemp);
                    }
                    itemListTemp.Add(item);
                }

                // The prompt counts notes, not rows, and focus starts on the No button.
                DialogResult res = FrmMsg.ShowYesNo(string.Format("您是否要彻底删除这{0}条笔记", lsNoteTemp.Count)
                    , EFocusButton.No);
                if (res != DialogResult.Yes)
                {
                    return;
                }

                // Permanent removal in the store happens before any local change, so on
                // TNException the rows and counts stay as they were.
                TNApp.Factory.GetINote().RemoveNoteList(lsNoteTemp);

                mNeedDownLoad = false;
                listView.SuspendLayout();
                foreach (ListViewItem lvi in itemListTemp)
                {
                    listView.Items.Remove(lvi);
                }
                listView.ResumeLayout(false);
                mNeedDownLoad = true;
                // Only the trash count drops, because these notes were taken off the note total
                // when they were recycled.
                TNApp.Singleton().UserCurrent.TrashNoteNum -= lsNoteTemp.Count;

                //设置删除笔记的回收站标记
                foreach (TNDataNote note in lsNoteTemp)
                {
                    note.Trash = (int)ETNTrash.Remove;
                }
                SetNewMainNoteAndCloseNewWindow(lsNoteTemp, null);
                mPageInfo.Up();
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        /// <summary>
        /// 绑定页码
        /// </summary>
        private void BindingPageInfo()
        {
            // The page is clamped before display: PageIndex 5 with PageNums 3 shows 3, and 3 is
            // also written back into PageInfo.
            if (PageInfo.PageIndex > PageInfo.PageNums)
            {
                PageInfo.PageIndex = PageInfo.PageNums;
            }

            txtPageIndex.Text = PageInfo.PageIndex.ToString();
            lblPageNums.Text = string.Format("共{0}页", PageInfo.PageNums);
            // The pager strip is visible only when PageInfo.UsePage is true; the comparison avoids
            // setting Visible when it would not change.
            if (pnlPageInfo.Visible != PageInfo.UsePage)
            {
                pnlPageInfo.Visible = PageInfo.UsePage;
            }
        }

        /// <summary>
        /// 设置最后选择的 ListViewItem
        /// </summary>
        /// <param name="item"></param>
        private void SetLastSelectedItem(ListViewItem item)
        {
            // The previous row goes back to white and the index to -1 before the new row is
            // recorded. With null that reset still happens, but mLastSelectedItem keeps its old
            // row.
            if (mLastSelectedItem != null)
            {
                if (mLastSelectedItem.BackColor != Color.White)
                {
                    mLastSelectedItem.BackColor = Color.White;
                }
                mLastSelectedIndex = -1;
            }

            if (item != null)
            {
                mLastSelectedItem = item;
                mLastSelectedIndex = item.Index;
            }
        }

        /// <summary>
        /// 设置当前笔记为笔记列表中的一条，并关闭新窗口中的要删除的笔记
        /// </summary>
        /// <param name="lsNoteDelete"></param>
        /// <param name="noteNewMain"></param>
        private void SetNewMainNoteAndCloseNewWindow(List<TNDataNote> lsNoteDelete, TNDataNote noteNewMain)
        {
            // Any exception in here is only written to the log and is not shown to the user.
            try
            {
                // A null list means the whole recycle bin is gone: the main editor is emptied if
                // it shows a recycled note, and every separate editor window showing one is
                // closed.
                if (lsNoteDelete == null)
                {
                    //关闭主窗体中的回收站笔记
                    TNNoteEditorControl nec = TNApp.NoteEditor;
                    if (nec.NoteTrashCurrent == (int)ETNTrash.Recycle)
                    {
                        nec.SetNoteCurrent(null, true);
                    }
                    //筛选需要关闭的编辑窗体
                    List<Form> closeList = new List<Form>();
                    // Windows are collected first and closed afterwards, because Close removes a
                    // form from Application.OpenForms, which would shift the indexes this loop
                    // walks.
                    for (int i = 0; i < Application.OpenForms.Count; i++)
                    {
                        Form frm = Application.OpenForms[i];
                        if (!frm.IsDisposed && !frm.Disposing && frm is FrmNoteEditor
                            && (frm as FrmNoteEditor).NoteEditor.NoteTrashCurrent == (int)ETNTrash.Recycle)
                        {
                            closeList.Add(frm);
                        }
                    }

                    //关闭新窗体中的回收站笔记
                    for (int i = 0; i < closeList.Count; i++)
                    {
                        closeList[i].Close();
                    }
                    return;
                }

                // Read once before the loop, so even after SetNextNote loads another note, later
                // deleted notes are still compared with the note that was open at the start.
                LONG noteLocalIdCurrent = TNApp.NoteEditor.NoteLocalIdCurrent;
                foreach (TNDataNote note in lsNoteDelete)
                {
                    if (note.NoteLocalId == noteLocalIdCurrent)
                    {
                        // noteNewMain is used when it is given; otherwise the row at the
                        // remembered index is opened.
                        if (noteNewMain != null)
                        {
                            TNApp.NoteEditor.SetNoteCurrent(noteNewMain, true);
                        }
                        else
                        {
                            SetNextNote();
                        }
                    }
                    else
                    {
                        // Only the first window showing the note is closed.
                        for (int i = 0; i < Application.OpenForms.Count; i++)
                        {
                            Form frm = Application.OpenForms[i];
                            if (!frm.IsDisposed && !frm.Disposing && frm is FrmNoteEditor
                                && (frm as FrmNoteEditor).NoteEditor.NoteLocalIdCurrent == note.NoteLocalId)
                            {
                                frm.Close();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                (new TNUtils()).WriteLog(string.Format("TNNoteListControl.CloseNewWindowAndSetNewMainNote() {0}", e.Message), ELogType.Log);
            }
        }

        #endregion

        #region DownLoad

        /// <summary>
        /// 根据 TAG 下载笔记到本地
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private void DownLoadNoteListByTag(TNDataTag tag, TNPageInfo pag)
        {
            // With no tag, the load falls back to the all-tags view.
            if (tag == null)
            {
                DownLoadNoteListByAllTag();
                return;
            }
            if (pag == null)
            {
                pag = new TNPageInfo();
            }
            // The total record count comes from the tag's cached TagNoteNum, so the page count is
            // only as accurate as that counter.
            pag.SetTotalRecords(tag.TagNoteNum);

            try
            {
                List<TNDataNote> noteList = TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByTag(tag
                    , TNApp.Singleton().UserCurrent.UserTagList, TNApp.Singleton().UserCurrent.UserCatList, pag);
                // The source is recorded before NoteList is assigned, because that assignment
                // rebuilds the rows and may open the first note at once; PageInfo goes last to
                // refresh the pager. On TNException none of the four are changed.
                NoteFrom = ENoteFrom.SelectTag;
                NoteFromParam = tag;
                NoteList = noteList;
                PageInfo = pag;
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        /// <summary>
        /// 根据关键字下载笔记到本地
        /// </summary>
        /// <returns></returns>
        private void DownLoadNoteListByKeyWords(string keyWords, TNPageInfo pag)
        {
            // No total is set here from a cached counter; whatever the download does with pag
            // decides the page count.
            if (pag == null)
            {
                pag = new TNPageInfo();
            }

            try
            {
                List<TNDataNote> noteList = TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByKeyWords(TNApp.Singleton().UserCurrent.UserLocalId, keyWords
                    , TNApp.Singleton().UserCurrent.UserTagList, TNApp.Singleton().UserCurrent.UserCatList, pag);
                NoteFrom = ENoteFrom.SearchKeyWord;
                NoteFromParam = keyWords;
                NoteList = noteList;
                PageInfo = pag;
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        /// <summary>
        /// 根据分类下载笔记到本地
        /// </summary>
        /// <returns></returns>
        private void DownLoadNoteListByCat(TNDataCategory cat, TNPageInfo pag)
        {
            // With no folder, the load falls back to the default folder, and does nothing if that
            // folder cannot be found.
            if (cat == null)
            {
                DownLoadNoteListByDefaultCat();
                return;
            }
            if (pag == null)
            {
                pag = new TNPageInfo();
            }
            // The total comes from the folder's cached CatNoteNum.
            pag.SetTotalRecords(cat.CatNoteNum);

            try
            {
                List<TNDataNote> noteList = TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByCat(cat
                    , TNApp.Singleton().UserCurrent.UserTagList, pag);
                NoteFrom = ENoteFrom.BelongCat;
                NoteFromParam = cat;
                NoteList = noteList;
                PageInfo = pag;
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        /// <summary>
        /// 根据回收站下载笔记到本地
        /// </summary>
        /// <returns></returns>
        private void DownLoadNoteListByRecycle(TNPageInfo pag)
        {
            if (pag == null)
            {
                pag = new TNPageInfo();
            }
            // Paging uses the user's trash count; NoteFromParam is not touched by this load.
            pag.SetTotalRecords(TNApp.Singleton().UserCurrent.TrashNoteNum);

            try
            {
                List<TNDataNote> noteList = TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByRecycle(TNApp.Singleton().UserCurrent.UserLocalId
                    , TNApp.Singleton().UserCurrent.UserTagList, TNApp.Singleton().UserCurrent.UserCatList, pag);
                NoteFrom = ENoteFrom.Recycle;
                NoteList = noteList;
                PageInfo = pag;
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        /// <summary>
        /// 根据标签下载笔记到本地
        /// </summary>
        /// <returns></returns>
        private void DownLoadNoteListByAllTag(TNPageInfo pag)
        {
            // No total is set from a counter here, and NoteFromParam keeps its earlier value.
            if (pag == null)
            {
                pag = new TNPageInfo();
            }

            try
            {
                List<TNDataNote> noteList = TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByAllTag(TNApp.Singleton().UserCurrent.UserLocalId
                    , TNApp.Singleton().UserCurrent.UserTagList, TNApp.Singleton().UserCurrent.UserCatList, pag);
                NoteFrom = ENoteFrom.AllTag;
                NoteList = noteList;
                PageInfo = pag;
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        /// <summary>
        /// 根据所有分类下载笔记到本地
        /// </summary>
        /// <returns></returns>
        private void DownLoadNoteListByAllCat(TNPageInfo pag)
        {
            if (pag == null)
            {
                pag = new TNPageInfo();
            }
            // Paging uses the user's cached total note count.
            pag.SetTotalRecords(TNApp.Singleton().UserCurrent.UserNoteNum);

            try
            {
                List<TNDataNote> noteList = TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByAllCat(TNApp.Singleton().UserCurrent.UserLocalId
                    , TNApp.Singleton().UserCurrent.UserTagList, TNApp.Singleton().UserCurrent.UserCatList, pag);
                NoteFrom = ENoteFrom.AllCat;
                NoteList = noteList;
                PageInfo = pag;
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }

        #endregion

        #region NoteList Events

        private void LeftManrager_DelTagEvent(TNDataTag delTag, List<TNDataTag> userTagList)
        {
            // If either argument is null, nothing happens.
            if (delTag == null || userTagList == null)
            {
                return;
            }

            if (mNoteFrom == ENoteFrom.SelectTag) //如果当前笔记来自标签：
            {
                // Compared by reference. The first entry in userTagList becomes the source, or
                // null if the list is empty, but the rows are not reloaded for it.
                if (mNoteFromParam == delTag)  //如果被删除的标签是当前标签，设置另一个标签作为当前标签
                {
                    if (userTagList.Count > 0)
                    {
                        mNoteFromParam = userTagList[0];
                    }
                    else
                    {
                        mNoteFromParam = null;
                    }
                    SetNoteFromTip();
                }
            }

            // Every row must hold a TNDataNote with a non-null NoteTagList; otherwise TNException
            // is thrown in the middle of the loop, and the rows before it stay updated.
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Tag != null && item.Tag is TNDataNote)
                {
                    TNDataNote nd = item.Tag as TNDataNote;
                    if (nd.NoteTagList != null)
                    {
                        foreach (TNDataTag delTagTemp in nd.NoteTagList)
                        {
                            if (delTag == delTagTemp)
                            {
                                // The break right after Remove is required, because continuing to
                                // enumerate a List<T> after changing it throws
                                // InvalidOperationException.
                                nd.NoteTagList.Remove(delTagTemp);
                                UpdateNoteItem(item, null);
                                break;
                            }
                        }
                    }
                    else
                    {
                        throw new TNException("系统逻辑出现异常", null,"PanelNoteListManager","Client");
                    }
                }
                else
                {
                    throw new TNException("系统逻辑出现异常", null,"PanelNoteListManager","Client");
                }
            }
        }

        private void LeftManrager_UpdateTagEvent(TNDataTag tag, List<TNDataTag> userTagList)
        {
            if (tag == null)
            {
                return;
            }

            if (mNoteFrom == ENoteFrom.SelectTag) //如果当前笔记来自标签：
            {
                if (mNoteFromParam == tag)  //如果当前标签被更新
                {
                    SetNoteFromTip();
                }
            }

            // Rows are matched by object identity with the tag; rows without a note or a tag list
            // are skipped here, unlike in the delete handler.
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Tag != null && item.Tag is TNDataNote)
                {
                    TNDataNote nd = item.Tag as TNDataNote;
                    if (nd.NoteTagList != null)
                    {
                        foreach (TNDataTag tagTemp in nd.NoteTagList)
                        {
                            if (tag == tagTemp)
                            {
                                UpdateNoteItem(item, null);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void LeftManrager_UpdateCategoryEvent(TNDataCategory cat, List<TNDataCategory> userCatList)
        {
            if (cat == null)
            {
                return;
            }

            if (mNoteFrom == ENoteFrom.BelongCat) //如果当前笔记来自目录：
            {
                if (mNoteFromParam == cat)  //如果当前目录被更新
                {
                    SetNoteFromTip();
                }
            }

            // Only notes whose BelongCat is the same object as cat are redrawn.
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Tag != null && item.Tag is TNDataNote)
                {
                    TNDataNote nd = item.Tag as TNDataNote;
                    if (cat == nd.BelongCat)
                    {
                        UpdateNoteItem(item, null);
                    }
                }
            }
        }

        private void LeftManrager_DelCategoryEvent(TNDataCategory delCat, List<TNDataCategory> userCatList, TNDataCategory defaultCat)
        {
            if (mNoteFrom == ENoteFrom.BelongCat) //如果当前笔记来自的文件夹被删除
            {
                // The source switches to the default folder by reference; the rows are redrawn
                // below but not reloaded.
                if (mNoteFromParam == delCat)   //如果删除的文件夹就是当前界面显示笔记的文件夹
                {
                    //则设置笔记列表的数据源为默认分类
                    mNoteFromParam = defaultCat;
                    SetNoteFromTip();
                }
            }

            //如果笔记所属的文件夹被删除,应该显示为默认分类
            TNDataNote note = null;
            // delCat must not be null, and every row's Tag must be a note, since both are read in
            // the loop.
            for (int i = 0; i < listView.Items.Count; i++)
            {
                note = listView.Items[i].Tag as TNDataNote;
                // Here the match is by CatLocalId, and notes with no folder are also moved to
                // defaultCat.
                if (note.BelongCat == null || delCat.CatLocalId == note.BelongCat.CatLocalId)
                {
                    note.BelongCat = defaultCat;
                    UpdateNoteItem(listView.Items[i], null);
                }
            }
        }

        private void NoteEditManager_NoteSaved(object sender, EventArgs e)
        {
            // The saved note arrives as sender. Its row, if it is on this page, is redrawn, and
            // the row's Tag is replaced by this object.
            TNDataNote noteNew = sender as TNDataNote;

            if (noteNew == null)
            {
                return;
            }

            UpdateNoteItem(noteNew);
        }
        #endregion         

        #region ListView Events

        private void listView_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete sends the selection to the recycle bin or, in the recycle view, removes it
            // permanently after a confirmation.
            if (e.KeyCode == Keys.Delete)
            {
                if (mNoteFrom == ENoteFrom.Recycle)
                {
                    RemoveSelectedNoteList();
                }
                else
                {
                    DelSelectedNoteList();
                }
                return;
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                // Selects every row one by one; each change raises SelectedIndexChanged, which
                // acts only while exactly one row is selected.
                foreach (ListViewItem item in listView.Items)
                {
                    item.Selected = true;
                }
            }
        }

        private void listView_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Set before the guard, so even a suppressed change blocks a following drag until the
            // next mouse-down.
            mIsLoading = true;
            if (!mNeedDownLoad) 
            {
                return;
            }
            // Only a single selection loads a note; a multi-selection leaves the editor as it is.
            if (listView.SelectedItems != null && listView.SelectedItems.Count == 1)
            {
                ListViewItem selectedItemTemp = listView.SelectedItems[0];
                SetLastSelectedItem(selectedItemTemp);

                TNDataNote noteTemp = (TNDataNote)selectedItemTemp.Tag;
                FrmNoteEditor frmNE;
                // If the note already has its own window, that window is brought forward and the
                // main editor keeps its note.
                if (IsOpenNewWindow(noteTemp, out frmNE))
                {
                    return;
                }
                TNApp.NoteEditor.SetNoteCurrent(noteTemp, true);

                // After the editor load, pending messages are processed, and focus and selection
                // are put back on this row.
                System.Windows.Forms.Application.DoEvents();
                listView.Focus();
                selectedItemTemp.Selected = true;
            }
        }

        private void listView_Enter(object sender, EventArgs e)
        {
            // Reselects the remembered row when the list gets focus.
            if (mLastSelectedItem != null)
            {
                mLastSelectedItem.Selected = true;
            }
        }

        private void listView_Leave(object sender, EventArgs e)
        {
            // The low-light colour keeps the remembered row visible after the list loses focus.
            if (mLastSelectedItem != null)
            {
                mLastSelectedItem.BackColor = TNAppParam.UserSetting.ColorLow;
            }
        }

        private void listView_MouseDown(object sender, MouseEventArgs e)
        {
            mIsLoading = false;
            // A left press lets the next selection change load a note, and a right press blocks
            // it, so right-clicking a row opens a menu without switching the editor.
            // listView_MouseUp raises the flag again.
            if (e.Button == MouseButtons.Left)
            {
                mNeedDownLoad = true;
                mNeedShowNewNoteContextMenuStrip = false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                mNeedDownLoad = false;
                mNeedShowNewNoteContextMenuStrip = true;
            }
        }

        private void livtView_MouseClick(object sender, MouseEventArgs e)
        {
            // A click that lands on a row clears the new-note flag and records the row; a right
            // click then shows the note menu for that row.
            mNeedShowNewNoteContextMenuStrip = false;

            ListViewItem item = GetItemByPoint(e.Location);
            if (item != null)
            {
                SetLastSelectedItem(item);
                if (e.Button == MouseButtons.Right)
                {
                    ShowContextMenuStrip(e);
                }
            }
        }

        private void listView_MouseUp(object sender, MouseEventArgs e)
        {
            // Shown only while the flag set by the right press is still raised.
            if (mNeedShowNewNoteContextMenuStrip && e.Button == MouseButtons.Right)
            {
                cmsNewNote.Show(listView, e.Location);
            }
            // From here on, selection changes load notes again.
            mNeedDownLoad = true;
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Only a Tag of Name, LastAccess, LastUpdate or CreateTime sorts. Of the four columns
            // here, only the title column (Tag "Name") qualifies, so other clicks return.
            if (listView.Columns[e.Column].Tag == null)
            {
                return;
            }

            string tag = listView.Columns[e.Column].Tag.ToString();
            string sortField = "";

            if (tag == "Name" || tag == "LastAccess" || tag == "LastUpdate" || tag == "CreateTime")
            {
                sortField = tag;
            }
            else 
            {
                return;
            }

            // Parsed case-insensitively into ESortField by name. Clicking the current sort field
            // flips Asc and Desc; a new field keeps the current direction. The choice is stored in
            // the user settings, and ReDownLoadNoteList copies it into PageInfo and reloads.
            ESortField sf = (ESortField)Enum.Parse(typeof(ESortField), sortField, true);
            if (TNAppParam.UserSetting.SortFieldNoteList == sf)
            {
                TNAppParam.UserSetting.SortTypeNoteList = TNAppParam.UserSetting.SortTypeNoteList == ESortType.Asc ? ESortType.Desc : ESortType.Asc;
            }
            else
            {
                TNAppParam.UserSetting.SortFieldNoteList = sf;
            }

            ReDownLoadNoteList();
        }

        #endregion

        #region ContextMenuStrip Events

        private void tsmRestore_Click(object sender, EventArgs e)
        {
            if (listView.SelectedItems == null || listView.SelectedItems.Count == 0)
            {
                return;
            }
            try
            {
                List<TNDataNote> lsNoteTemp = new List<TNDataNote>();
                List<ListViewItem> itemListTemp = new List<ListViewItem>();
                foreach (ListViewItem item in listView.SelectedItems)
                {
                    TNDataNote noteTemp = item.Tag as TNDataNote;
                    if (noteTemp != null)
                    {
                        lsNoteTemp.Add(noteTemp);
                    }
                    itemListTemp.Add(item);
                }

                // Restored notes need the default folder; if its id is not in the user's folder
                // list, a message is shown and nothing changes.
                TNDataCategory defaultCat = null;
                foreach (TNDataCategory cat in TNApp.Singleton().UserCurrent.UserCatList)
                {
                    if (cat.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
                    {
                        defaultCat = cat;
                        break;
                    }
                }
                if (defaultCat == null)
                {
                    FrmMsg.ShowNormal("系统提示：业务逻辑存在缺陷！");
                    return;
                }

                // Stored first, then the counts are updated: a note without a folder adds one to
                // the default folder, otherwise to its own folder, and each of its tags gains one.
                // For example, two notes restored to folder A at 4 bring it to 6.
                TNApp.Factory.GetINote().SetTrueNoteList(lsNoteTemp, defaultCat);
                foreach (TNDataNote note in lsNoteTemp)
                {
                    if (note.BelongCat == null)
                    {
                        defaultCat.CatNoteNum += 1;
                    }
                    else
                    {
                        note.BelongCat.CatNoteNum += 1;
                    }

                    if (note.NoteTagList != null)
                    {
                        foreach (TNDataTag tag in note.NoteTagList)
                        {
                            tag.TagNoteNum += 1;
                        }

                    }

                    note.Trash = (int)ETNTrash.Normal; //设置回收站标记
                }

                // Restored rows leave the recycle view.
                foreach (ListViewItem lvi in itemListTemp)
                {
                    listView.Items.Remove(lvi);
                }

                // The user totals move the same number from trash back to notes.
                TNApp.Singleton().UserCurrent.UserNoteNum += lsNoteTemp.Count;
                TNApp.Singleton().UserCurrent.TrashNoteNum -= lsNoteTemp.Count;
                PageInfo.Up();
                // The editor moves off any restored note it was showing, and windows showing the
                // other restored notes are closed.
                SetNewMainNoteAndCloseNewWindow(lsNoteTemp, null);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        private void tsmRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedNoteList();
        }

        private void tsmMoveTo_Click(object sender, EventArgs e)
        {
            if (listView.SelectedItems == null || listView.SelectedItems.Count == 0)
            {
                return;
            }

            List<TNDataNote> lsNoteTemp = new List<TNDataNote>();
            List<ListViewItem> itemListTemp = new List<ListViewItem>();
            foreach (ListViewItem item in listView.SelectedItems)
            {
                TNDataNote noteTemp = item.Tag as TNDataNote;
                lsNoteTemp.Add(noteTemp);
                itemListTemp.Add(item);
            }

            // The dialog receives the notes. On OK, UpdateOrDelNoteItem redraws or removes the
            // rows according to the view; any other result changes nothing here.
            FrmChangeCategory frmChangeCat = new FrmChangeCategory(lsNoteTemp);
            DialogResult dr = frmChangeCat.ShowDialog();
            if (dr == DialogResult.OK)
            {
                UpdateOrDelNoteItem(itemListTemp);
                PageInfo.Up();
            }
        }

        private void tsmDelete_Click(object sender, EventArgs e)
        {
            DelSelectedNoteList();
        }

        private void tsmClearRecycle_Click(object sender, EventArgs e)
        {
            ClearRecycle();
        }

        private void tsmNoteProperty_Click(object sender, EventArgs e)
        {
            // Shared by both note menus; it acts on the row recorded by the last click, and the
            // menus disable it when several rows are selected.
            TNDataNote note = mLastSelectedItem.Tag as TNDataNote;
            TNApp.NoteEditManager.ShowProperty(note);
        }

        private void tsmOpen_Click(object sender, EventArgs e)
        {
            // Opens the remembered row in its own window, or brings that note's existing window
            // forward.
            if (mLastSelectedItem == null)
            {
                return;
            }

            TNDataNote noteTemp = mLastSelectedItem.Tag as TNDataNote;
            OpenNewWindow(noteTemp);
        }
        #endregion

        #region cmsNewNote

        private void tsmNewNote_Click(object sender, EventArgs e)
        {
            // Both new-note entries call the editor with null.
            TNApp.NoteEditor.CreateNewNote(null);
        }

        private void tsmTureNewNote_Click(object sender, EventArgs e)
        {
            TNApp.NoteEditor.CreateNewNote(null);
        }

        #endregion

        #region Drag Events

        private void livtView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // No drag starts from the recycle view or while mIsLoading is set. The payload is a
            // List<ListViewItem> of the selected rows with the Copy effect, so a drop target
            // receives the rows themselves.
            if (mNoteFrom == ENoteFrom.Recycle || mIsLoading)
            {
                return;
            }
            try
            {
                List<ListViewItem> itemList = new List<ListViewItem>();
                foreach (ListViewItem item in listView.SelectedItems)
                {
                    itemList.Add(item);
                }
                listView.DoDragDrop(itemList, DragDropEffects.Copy);
            }
            catch (Exception ex)
            {
                // Drag errors are only written to the console.
                Console.WriteLine(ex.Message);
            }
        }

        private void LeftManrager_DragNoteListToRecycleEvent(List<ListViewItem> itemList)
        {
            // Nothing happens for an empty list, while mIsLoading is set, or when the first row is
            // not in this ListView, which rejects rows from another list. Only the first row is
            // checked.
            if (itemList == null || itemList.Count == 0 || mIsLoading)
            {
                return;
            }
            if (!listView.Items.Contains(itemList[0]))
            {
                return;
            }

            List<TNDataNote> lsNote = new List<TNDataNote>();
            foreach (ListViewItem item in itemList)
            {
                lsNote.Add(item.Tag as TNDataNote);
            }

            // Goes through the same path as the Delete key, so counts, flags and editors are
            // updated in the same way.
            RemoveNoteListToRecycle(lsNote, itemList);
        }

        private void LeftManrager_DragNoteListToCategoryEvent(TNDataCategory catNew, List<ListViewItem> itemList)
        {
            if (itemList == null || itemList.Count == 0 || catNew == null || mIsLoading)
            {
                return;
            }
            if (!listView.Items.Contains(itemList[0]))
            {
                return;
            }

            // The prompt counts the rows and names the target folder; any answer but Yes cancels.
            DialogResult res = FrmMsg.ShowYesNo(string.Format("您是否要拖拽{0}条笔记到[{1}]文件夹?", itemList.Count, catNew.CatName));
            if (res != DialogResult.Yes)
            {
                return;
            }

            List<TNDataNote> lsNote = new List<TNDataNote>();
            foreach (ListViewItem item in itemList)
            {
                lsNote.Add(item.Tag as TNDataNote);
            }

            try
            {
                // Stored first. Then each note is marked ESyncState.Update and moved: the old
                // folder's count drops by one and the new folder's rises by one, so two notes
                // moved from A at 5 into B at 3 leave A at 3 and B at 5. Each note must already
                // have a BelongCat.
                TNApp.Factory.GetINote().ChangeBelongCategory(lsNote, catNew);

                lsNote.ForEach(e =>
                {
                    e.State = ESyncState.Update;
                    e.BelongCat.CatNoteNum -= 1;
                    e.BelongCat = catNew;
                    e.BelongCat.CatNoteNum += 1;
                });

                // Redraws or drops the rows according to the current view.
                UpdateOrDelNoteItem(itemList);  
            }
            catch (TNException e)
            {
                FrmMsg.ShowNormal(e.ShowMsg);
            }
        }
        #endregion

        #region PageInfo

        private void lLblFirst_Click(object sender, EventArgs e)
        {
            // Each page link changes PageInfo, and the list reloads only when the call returns
            // true.
            if (PageInfo.First())
            {
                ReDownLoadNoteList();
            }
        }

        private void lLblUp_Click(object sender, EventArgs e)
        {
            if (PageInfo.Up())
            {
                ReDownLoadNoteList();
            }
        }

        private void lLblDown_Click(object sender, EventArgs e)
        {
            if (PageInfo.Down())
            {
                ReDownLoadNoteList();
            }
        }

        private void lLblLast_Click(object sender, EventArgs e)
        {
            if (PageInfo.Last())
            { 
                ReDownLoadNoteList();
            }
        }

        private void txtPageIndex_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits, Backspace and Enter reach the box; other keys are swallowed by setting
            // Handled.
            if (!char.IsNumber(e.KeyChar) && e.KeyChar != (char)Keys.Back && e.KeyChar != (char)Keys.Enter)
            {
                e.Handled = true;
            }
            if (e.KeyChar == (char)Keys.Enter)  //如果是回车
            {
                // Enter on an empty box means page 1. The text goes to PageInfo.SetIndex, and the
                // list reloads only if that returns true.
                if (txtPageIndex.Text.Trim() == "")
                {
                    txtPageIndex.Text = "1";
                }
                if (PageInfo.SetIndex(txtPageIndex.Text.Trim()))
                {
                    ReDownLoadNoteList();
                }
            }
        }

        #endregion
    }
}
