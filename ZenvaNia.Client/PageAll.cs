/*
 * A user control that lists every personal note, with a preview pane below. Loading is lazy:
 * RefreshAllUI calls ShowAllNote only on the first call, or after RefreshIconList is set to true,
 * and ShowAllNote clears that flag. Creating and deleting notes update the local database, the
 * folder counts and any open note windows. They then raise AddNoteEvent or DeleteNoteEvent so
 * other pages can follow. Toolbar buttons, the context menu and keys all lead into NewNote,
 * DeleteNote and ShowLastedNote.
 */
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
    public partial class PageAll : UserControl
    {
        /// <summary>
        /// Set after the first load. Together with m_RefreshIconList, it decides whether
        /// RefreshAllUI reloads.
        /// </summary>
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
            // Starts empty so that a failed or null download still reaches AddRange and the
            // preview is set to null.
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
                // The error is shown with leading '$' stripped, and the method still goes on to
                // mark the page loaded.
                FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
            }
            iconPageAll.AddRange(items, true);
            preViewDocument.SetPreView(items.Count > 0 ? items[0].Tag as TNDataNote : null, "");
            // Both flags are set even after a failed download, so the next RefreshAllUI does
            // nothing unless RefreshIconList is set again.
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
            // Without a default folder, no note is created and no event is raised.
            if (cat == null)
            {
                return;
            }
            TNDataNote note = new TNDataNote(true);
            note.BelongCat = cat;
            // The note is added to the database before it is listed and opened by its NoteLocalId.
            new TNFactory().GetINote().AddNote(note);
            iconPageAll.AddItem(new TNListViewItem(note, EIconType.Note));
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, true, 0, type);
            // Raises the folder count by one. cat is passed by ref, so the event below uses
            // whatever the call leaves in it.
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
                    // Rebuilds the summary text shown in the list row before the row is updated.
                    note.SubContent = note.GetSubContent();
                    item.UpdateContent(note);
                }
                else
                {
                    iconPageAll.Remove(item);
                }
            }
            // The preview is updated even when the note is not in the list.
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
            // When several items are selected, the last one selected drives the preview, opening
            // and copying.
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
            // Only items whose Tag is a note are kept, so other item kinds in the list are never
            // deleted.
            List<TNDataNote> lsNote = iconPageAll.SelectedTNItems.FindAll(item => item.Tag is TNDataNote).ConvertAll(item => item.Tag as TNDataNote);
            // No prompt appears when nothing qualifies; any answer other than Yes cancels.
            if (lsNote.Count == 0 || FrmMsg.ShowYesNo(string.Format("您是否要将{0}条笔记放置到回收站?", lsNote.Count)) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                new TNFactory().GetINote().SetFalseNoteList(lsNote);
                // Each note lowers its own folder's count by one, and the trash count grows by the
                // number moved. For example, three notes from two folders add 3 to TrashNoteNum.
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
            // Runs even if the database call threw. Open windows for these notes are closed, and
            // the list is reloaded.
            ValdeRixUtils.S.CloseForm(lsNote.ConvertAll(note => note.NoteLocalId));
            TNDataUser.S.NotifyCatNumChanged(1);
            ShowAllNote();
            if (DeleteNoteEvent != null)
            {
                // Raised after the reload, with the same notes that were moved.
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
            // With no selection, null is passed and the preview is cleared.
            preViewDocument.SetPreView(iconPageAll.SelectedCount > 0 ? LastSelectedNote() : null, "");
        }

        private void iconPageAll_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A left double-click opens the note in edit mode.
                ShowLastedNote(true);
            }
        }

        private void iconPageAll_MouseClick(object sender, MouseEventArgs e)
        {
            // The menu appears only when a right-click leaves at least one item selected.
            if (e.Button == MouseButtons.Right && iconPageAll.SelectedCount > 0)
            {
                cms.Show(iconPageAll, e.Location);
            }
        }

        private void iconPageAll_KeyDown(object sender, KeyEventArgs e)
        {
            // Any held modifier makes these keys do nothing; for example, Shift+Delete neither
            // deletes nor prompts.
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
            // Both menu items share this handler. The edit item passes editState true; the view
            // item passes false.
            ShowLastedNote(sender.Equals(tsmEditNote));
        }

        private void tsmShareNoteToGroup_Click(object sender, EventArgs e)
        {
            TNDataNote note = LastSelectedNote();
            // Nothing happens if no note is selected or no handler is attached. Only the note id
            // is passed on.
            if (note != null && CopyNoteEvent != null)
            {
                CopyNoteEvent(note.NoteLocalId);
            }
        }

        private void preViewDocument_EditNoteEvent(object sender, EventArgs e)
        {
            // The preview raises this event with the note as sender; any other sender is ignored.
            TNDataNote note = sender as TNDataNote;
            if (note != null)
            {
                ValdeRixUtils.S.ShowNote(note.NoteLocalId, true, 0, 0);
            }
        }

        #endregion
    }
}
