using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 我的笔记页：所有个人笔记的列表与预览(与 PageCat 的笔记列表部分相同的控件)
    /// </summary>
    public class PageAll : UserControl
    {
        private bool m_Loaded;
        private bool m_RefreshIconList = true;

        public event AddNoteHandler AddNoteEvent;
        public event DeleteNoteHandler DeleteNoteEvent;
        public event CopyNoteHandler CopyNoteEvent;

        /// <summary>
        /// 置为 true 后，下一次 RefreshAllUI 重新加载列表
        /// </summary>
        public bool RefreshIconList
        {
            get { return m_RefreshIconList; }
            set { m_RefreshIconList = value; }
        }

        private Panel pnlToolBar;
        private TNPanel btnNewNote;
        private TNPanel btnDel;
        private SplitContainer split;
        private TNListView iconPageAll;
        private PreViewDocument preViewDocument;
        private ContextMenuStrip cms;
        private ToolStripMenuItem tsmViewNote;
        private ToolStripMenuItem tsmEditNote;
        private ToolStripMenuItem tsmDel;
        private ToolStripMenuItem tsmShareNoteToGroup;

        public PageAll()
        {
            InitializeComponent();
        }

        #region 公共方法

        /// <summary>
        /// 加载全部个人笔记并预览第一篇
        /// </summary>
        public void ShowAllNote()
        {
            List<TNListViewItem> items = new List<TNListViewItem>();
            try
            {
                List<TNDataNote> notes = new TNFactory().GetIDownLoad().DownLoadNoteListByAllCat(TNDataUser.S.UserLocalId,
                    TNDataUser.S.UserTagList, TNDataUser.S.UserCatList, new TNPageInfo());
                if (notes != null)
                {
                    items = notes.ConvertAll(note => new TNListViewItem(note, EIconType.Note));
                }
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
            }
            iconPageAll.AddRange(items, true);
            preViewDocument.SetPreView(items.Count > 0 ? items[0].Tag as TNDataNote : null, "");
            m_Loaded = true;
            m_RefreshIconList = false;
        }

        /// <summary>
        /// 首次显示或列表标记为需要刷新时重新加载
        /// </summary>
        public void RefreshAllUI()
        {
            if (m_Loaded && !m_RefreshIconList)
            {
                return;
            }
            ShowAllNote();
        }

        /// <summary>
        /// 在默认文件夹中新建笔记并打开；type 为 1 时编辑器接收“发送到”的内容
        /// </summary>
        public void NewNote(int type)
        {
            TNDataCategory cat = TNDataUser.S.GetDefaultCat();
            if (cat == null)
            {
                return;
            }
            TNDataNote note = new TNDataNote(true);
            note.BelongCat = cat;
            new TNFactory().GetINote().AddNote(note);
            iconPageAll.AddItem(new TNListViewItem(note, EIconType.Note));
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, true, 0, type);
            TNDataUser.S.AddCatNum(ref cat, 1, true);
            if (AddNoteEvent != null)
            {
                AddNoteEvent(note.NoteLocalId, cat.CatLocalId, ETNDataType.None);
            }
        }

        public void UpdateNote(TNDataNote note)
        {
            TNListViewItem item = iconPageAll.FindTNListViewItem(note);
            if (item != null)
            {
                // 已删除的笔记(UserLocalId<=0)从列表中移除
                if (note.UserLocalId > 0)
                {
                    note.SubContent = note.GetSubContent();
                    item.UpdateContent(note);
                }
                else
                {
                    iconPageAll.Remove(item);
                }
            }
            preViewDocument.UpdatePreView(note);
        }

        public void IconListFocus()
        {
            iconPageAll.Focus();
        }

        #endregion

        #region 私有方法

        private TNDataNote LastSelectedNote()
        {
            TNListViewItem item = iconPageAll.LastSelected;
            return item == null ? null : item.Tag as TNDataNote;
        }

        private void ShowLastedNote(bool editState)
        {
            TNDataNote note = LastSelectedNote();
            if (note != null)
            {
                ValdeRixUtils.S.ShowNote(note.NoteLocalId, editState, 0, 0);
            }
        }

        /// <summary>
        /// 把选中的笔记放入回收站，并关闭已打开的这些笔记
        /// </summary>
        private void DeleteNote()
        {
            List<TNDataNote> lsNote = iconPageAll.SelectedTNItems.FindAll(item => item.Tag is TNDataNote).ConvertAll(item => item.Tag as TNDataNote);
            if (lsNote.Count == 0 || FrmMsg.ShowYesNo(string.Format("您是否要将{0}条笔记放置到回收站?", lsNote.Count)) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                new TNFactory().GetINote().SetFalseNoteList(lsNote);
                lsNote.ForEach(delegate(TNDataNote note)
                {
                    TNDataUser.S.AddCatNum(ref note.BelongCat, -1, false);
                });
                TNDataUser.S.TrashNoteNum += lsNote.Count;
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
            }
            ValdeRixUtils.S.CloseForm(lsNote.ConvertAll(note => note.NoteLocalId));
            TNDataUser.S.NotifyCatNumChanged(1);
            ShowAllNote();
            if (DeleteNoteEvent != null)
            {
                DeleteNoteEvent(lsNote, -1, ETNDataType.None);
            }
        }

        #endregion

        #region 事件

        private void PageAll_Load(object sender, EventArgs e)
        {
            TNControlTools.SetIme(this);
            btnNewNote.Init("btn_create_note", 4, 14, 14, new Point(31, 5), false);
            btnDel.Init("btn_delete", 4, 15, 15);
            pnlToolBar.BackgroundImage = TNSkin.S["min_toolbar_background"];
            pnlToolBar.BackgroundImageLayout = ImageLayout.Tile;
            iconPageAll.SetMode(EIconMode.List, false);
        }

        private void btnNewNote_Click(object sender, EventArgs e)
        {
            NewNote(0);
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            DeleteNote();
        }

        private void iconPageAll_SelectedIndexChanged(object sender, EventArgs e)
        {
            preViewDocument.SetPreView(iconPageAll.SelectedCount > 0 ? LastSelectedNote() : null, "");
        }

        private void iconPageAll_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ShowLastedNote(true);
            }
        }

        private void iconPageAll_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && iconPageAll.SelectedCount > 0)
            {
                cms.Show(iconPageAll, e.Location);
            }
        }

        private void iconPageAll_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers != 0)
            {
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                DeleteNote();
            }
            else if (e.KeyCode == Keys.Enter && iconPageAll.SelectedCount == 1)
            {
                ShowLastedNote(true);
            }
        }

        private void tsmViewNote_Click(object sender, EventArgs e)
        {
            ShowLastedNote(sender.Equals(tsmEditNote));
        }

        private void tsmShareNoteToGroup_Click(object sender, EventArgs e)
        {
            TNDataNote note = LastSelectedNote();
            if (note != null && CopyNoteEvent != null)
            {
                CopyNoteEvent(note.NoteLocalId);
            }
        }

        private void preViewDocument_EditNoteEvent(object sender, EventArgs e)
        {
            TNDataNote note = sender as TNDataNote;
            if (note != null)
            {
                ValdeRixUtils.S.ShowNote(note.NoteLocalId, true, 0, 0);
            }
        }

        #endregion

        private void InitializeComponent()
        {
            this.pnlToolBar = new Panel();
            this.btnNewNote = new TNPanel();
            this.btnDel = new TNPanel();
            this.split = new SplitContainer();
            this.iconPageAll = new TNListView();
            this.preViewDocument = new PreViewDocument();
            this.cms = new ContextMenuStrip();
            this.tsmViewNote = new ToolStripMenuItem();
            this.tsmEditNote = new ToolStripMenuItem();
            this.tsmDel = new ToolStripMenuItem();
            this.tsmShareNoteToGroup = new ToolStripMenuItem();
            this.pnlToolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.cms.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlToolBar
            // 
            this.pnlToolBar.Controls.Add(this.btnDel);
            this.pnlToolBar.Controls.Add(this.btnNewNote);
            this.pnlToolBar.Dock = DockStyle.Top;
            this.pnlToolBar.Name = "pnlToolBar";
            this.pnlToolBar.Size = new Size(960, 40);
            // 
            // btnNewNote
            // 
            this.btnNewNote.BackColor = Color.Transparent;
            this.btnNewNote.Location = new Point(8, 4);
            this.btnNewNote.Name = "btnNewNote";
            this.btnNewNote.Size = new Size(106, 31);
            this.btnNewNote.TabStop = false;
            this.btnNewNote.Click += new EventHandler(this.btnNewNote_Click);
            // 
            // btnDel
            // 
            this.btnDel.BackColor = Color.Transparent;
            this.btnDel.Location = new Point(122, 4);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new Size(31, 31);
            this.btnDel.TabStop = false;
            this.btnDel.Click += new EventHandler(this.btnDel_Click);
            // 
            // split
            // 
            this.split.Dock = DockStyle.Fill;
            this.split.Name = "split";
            this.split.Orientation = Orientation.Horizontal;
            this.split.Panel1.Controls.Add(this.iconPageAll);
            this.split.Panel2.Controls.Add(this.preViewDocument);
            this.split.Size = new Size(960, 560);
            this.split.SplitterDistance = 300;
            this.split.TabIndex = 0;
            // 
            // iconPageAll
            // 
            this.iconPageAll.BackColor = Color.FromArgb(248, 252, 254);
            this.iconPageAll.BorderStyle = BorderStyle.None;
            this.iconPageAll.Dock = DockStyle.Fill;
            this.iconPageAll.FirstPageItemCount = 80;
            this.iconPageAll.FullRowSelect = true;
            this.iconPageAll.ItemCount = 40;
            this.iconPageAll.Name = "iconPageAll";
            this.iconPageAll.OwnerDraw = true;
            this.iconPageAll.PageEnable = true;
            this.iconPageAll.ShowItemToolTips = true;
            this.iconPageAll.TabIndex = 0;
            this.iconPageAll.SelectedIndexChanged += new EventHandler(this.iconPageAll_SelectedIndexChanged);
            this.iconPageAll.KeyDown += new KeyEventHandler(this.iconPageAll_KeyDown);
            this.iconPageAll.MouseClick += new MouseEventHandler(this.iconPageAll_MouseClick);
            this.iconPageAll.MouseDoubleClick += new MouseEventHandler(this.iconPageAll_MouseDoubleClick);
            // 
            // preViewDocument
            // 
            this.preViewDocument.Dock = DockStyle.Fill;
            this.preViewDocument.Name = "preViewDocument";
            this.preViewDocument.TabIndex = 1;
            this.preViewDocument.EditNoteEvent += new EventHandler(this.preViewDocument_EditNoteEvent);
            // 
            // cms
            // 
            this.cms.Items.AddRange(new ToolStripItem[] { this.tsmViewNote, this.tsmEditNote, this.tsmDel, this.tsmShareNoteToGroup });
            this.cms.Name = "cms";
            this.tsmViewNote.Text = "查看笔记";
            this.tsmViewNote.Click += new EventHandler(this.tsmViewNote_Click);
            this.tsmEditNote.Text = "编辑笔记";
            this.tsmEditNote.Click += new EventHandler(this.tsmViewNote_Click);
            this.tsmDel.Text = "删除";
            this.tsmDel.Click += new EventHandler(this.btnDel_Click);
            this.tsmShareNoteToGroup.Text = "复制到群组";
            this.tsmShareNoteToGroup.Click += new EventHandler(this.tsmShareNoteToGroup_Click);
            // 
            // PageAll
            // 
            this.Controls.Add(this.split);
            this.Controls.Add(this.pnlToolBar);
            this.Name = "PageAll";
            this.Size = new Size(960, 600);
            this.Load += new EventHandler(this.PageAll_Load);
            this.pnlToolBar.ResumeLayout(false);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            this.cms.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
