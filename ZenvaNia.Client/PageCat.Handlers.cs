using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.Sync;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 界面设计器绑定的事件处理
    /// </summary>
    public partial class PageCat : UserControl
    {
        #region 目录栏
        /// <summary>
        /// Builds the breadcrumb items for a history entry. When downloadFlag is set, the list for
        /// that position is reloaded as well. Every branch adds at least one item, so the last one
        /// always exists.
        /// </summary>
        private List<TNLineItem> linePageCat_NavigateEvent(TNHistory history, bool downloadFlag)
        {
            List<TNLineItem> lsLine = new List<TNLineItem>();
            TNLineItem root = TNLineItem.CreateItem(R.Word[35], ELineType.CategoryFirst);
            switch (history.LineType)
            {
                case ELineType.PublicFirst:
                    if (downloadFlag) DownloadPublicFirst(false);
                    lsLine.Add(TNLineItem.CreateItem(R.Word[2500], ELineType.PublicFirst));
                    break;
                case ELineType.TagFirst:
                    if (downloadFlag) DownloadTagFirst(false);
                    lsLine.Add(TNLineItem.CreateItem(R.Word[36], ELineType.TagFirst));
                    break;
                case ELineType.Tag:
                    if (downloadFlag) DownloadByTag(history.Data as TNDataTag);
                    // A tag position shows the tag root followed by the tag itself.
                    lsLine.Add(TNLineItem.CreateItem(R.Word[36], ELineType.TagFirst));
                    lsLine.Add(TNLineItem.CreateItem(history.Data, ELineType.Tag));
                    break;
                case ELineType.Recycle:
                    if (downloadFlag) DownLoadNoteListByRecycle(new TNPageInfo());
                    // The recycle bin and keyword results are shown under the folder root.
                    lsLine.Add(root);
                    lsLine.Add(TNLineItem.CreateItem(R.Word[44], ELineType.Recycle));
                    break;
                case ELineType.Keywords:
                    if (downloadFlag) DownLoadNoteListByKeyWords(history.Data as string, new TNPageInfo());
                    lsLine.Add(root);
                    lsLine.Add(TNLineItem.CreateItem(history.Data, ELineType.Keywords));
                    break;
                case ELineType.Category:
                    // The folder is looked up again by CatLocalId, so the current entry from the
                    // user's folder list is used rather than the object stored in the history.
                    TNDataCategory cat = TNDataUser.S.UserCatList.Find(temp => temp.CatLocalId == (history.Data as TNDataCategory).CatLocalId);
                    if (cat == null)
                    {
                        //文件夹已被删除，回到文件夹根目录
                        if (downloadFlag) DownloadCatFirst(false);
                        lsLine.Add(root);
                        break;
                    }
                    if (downloadFlag) DownloadByCat(cat);
                    // 从当前文件夹沿父文件夹向上，遇到循环或找不到父文件夹时停止
                    List<long> lsId = new List<long>();
                    // Insert(0) reverses the walk order. For example, C inside B inside A gives
                    // root > A > B > C. The id list also ends the loop if the parent links form a
                    // cycle.
                    while (cat != null && !lsId.Contains(cat.CatLocalId))
                    {
                        lsId.Add(cat.CatLocalId);
                        lsLine.Insert(0, TNLineItem.CreateItem(cat, ELineType.Category));
                        long pCatLocalId = cat.PCatLocalId;
                        // A PCatLocalId of 0 or less marks a top-level folder and ends the walk.
                        cat = pCatLocalId > 0 ? TNDataUser.S.UserCatList.Find(temp => temp.CatLocalId == pCatLocalId) : null;
                    }
                    lsLine.Insert(0, root);
                    break;
                default:
                    if (downloadFlag) DownloadCatFirst(false);
                    lsLine.Add(root);
                    break;
            }
            // The last breadcrumb item decides which left-hand button and tree node are selected.
            SelectByHistory(lsLine[lsLine.Count - 1].Tag as TNHistory);
            return lsLine;
        }

        private void linePageCat_ItemClickEvent(object sender, EventArgs e)
        {
            // The clicked breadcrumb passes its history entry as the sender.
            if (!(sender is TNHistory))
            {
                return;
            }
            DownloadByHistory(sender);
            SelectByHistory(sender as TNHistory);
            SetFirstNotePreView();
        }

        private void linePageCat_CurrentDirectoryChangedEvent(object sender, EventArgs e)
        {
            EnableControl();
            // The first note is previewed only while m_SetPreView is set.
            if (m_SetPreView)
            {
                SetFirstNotePreView();
            }
        }

        private void linePageCat_SearchEvent(object sender, EventArgs e)
        {
            // A null or empty key means the search was cleared.
            if (string.IsNullOrEmpty(sender as string))
            {
                // 清空搜索时回到最后一个非搜索的位置
                TNHistory history = linePageCat.LineHistory.FindLastNotSearch();
                if (history != null)
                {
                    linePageCat.NavigateLine(history, true);
                }
            }
            else
            {
                ClearSelected();
                ShowKeyWordsNote(sender as string);
            }
        }

        /// <summary>
        /// 按当前位置选中左侧的按钮和文件夹树结点
        /// </summary>
        private void SelectByHistory(TNHistory history)
        {
            if (history == null)
            {
                return;
            }
            switch (history.LineType)
            {
                case ELineType.PublicFirst:
                    btnViewPublic.State = EButtonState.Checked;
                    break;
                case ELineType.TagFirst:
                case ELineType.Tag:
                    btnViewTag.State = EButtonState.Checked;
                    break;
                case ELineType.Category:
                    btnViewCat.State = EButtonState.Checked;
                    SelectCategory(history.Data as TNDataCategory, true);
                    break;
                case ELineType.Recycle:
                    btnViewCat.State = EButtonState.Checked;
                    SelectRecycle();
                    break;
                default:
                    btnViewCat.State = EButtonState.Checked;
                    ClearSelected();
                    break;
            }
        }
        #endregion

        #region 笔记列表
        private void iconPageCat_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControl();
            // The side preview is not updated while it is suppressed or while the list is in
            // PreView icon mode.
            if (!m_SetPreView || iconPageCat.IconMode == EIconMode.PreView)
            {
                return;
            }
            TNDataNote note = null;
            TNListViewItem item = iconPageCat.LastSelected;
            if (item != null && item.Tag is TNDataNote)
            {
                note = item.Tag as TNDataNote;
                // Remembers the position of the previewed note in the list.
                m_PreViewNoteIndex = iconPageCat.Items.IndexOf(item);
            }
            preViewDocument.SetPreView(note, linePageCat.SearchKey);
        }

        private void iconPageCat_MouseClick(object sender, MouseEventArgs e)
        {
            TNHistory history = linePageCat.CurrentHistory;
            if (e.Button != MouseButtons.Right || history == null)
            {
                return;
            }
            // Outside the recycle bin, the normal menu is shown. Inside it, the recycle menu's
            // items are fitted to the selection first.
            if (history.LineType != ELineType.Recycle)
            {
                cms.Show(sender as Control, e.Location);
                return;
            }
            TNListViewItem item = iconPageCat.LastSelected;
            bool oneNote = iconPageCat.SelectedCount == 1 && item != null && item.Tag is TNDataNote;
            tsmRecycleViewNote.Visible = oneNote;
            tsmRecycleNoteProperty.Visible = oneNote;
            tsmRevert.Visible = iconPageCat.SelectedCount > 0;
            tssRecycle.Visible = true;
            // Clearing the recycle bin is enabled only while the trash count is above zero.
            tsmClearRecycle.Enabled = TNDataUser.S.TrashNoteNum > 0;
            cmsRecycle.Show(sender as Control, e.Location);
        }

        private void iconPageCat_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Uses the item under the cursor, which may be null when empty space is
                // double-clicked.
                EnterItem(iconPageCat.GetItemAt(e.X, e.Y) as TNListViewItem);
            }
        }

        private void iconPageCat_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers != 0)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    // Delete follows the same enabled state as the delete button.
                    if (btnCatDel.Enabled) btnCatDel_Click(sender, e);
                    break;
                case Keys.Enter:
                    if (iconPageCat.SelectedCount == 1) EnterItem(iconPageCat.LastSelected);
                    break;
                case Keys.Back:
                    // Backspace moves up one breadcrumb level.
                    linePageCat.Up();
                    break;
            }
        }

        private void iconPageCat_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // 前三列对应排序字段，再次点击切换升降序
            if (e.Column > 2)
            {
                return;
            }
            int orderIndex = combRank.SelectedIndex > -1 ? combRank.SelectedIndex : 0;
            combRank.SelectedIndex = e.Column * 2 + (orderIndex + 1) % 2;
            iconPageCat.Focus();
        }
        #endregion

        #region 新建、删除
        private void btnCatNewNote_Click(object sender, EventArgs e)
        {
            TNHistory history = linePageCat.CurrentHistory;
            TNDataCategory cat = null;
            // From the tree's context menu, the note goes into the tree's folder. Otherwise it
            // goes into the current folder, or null when the current position is not a folder.
            if (sender == tsmNewNoteCat && tvCat.LastSelectedNode != null)
            {
                cat = tvCat.LastSelectedNode.Tag as TNDataCategory;
            }
            else if (history != null && history.LineType == ELineType.Category)
            {
                cat = history.Data as TNDataCategory;
            }
            NewNote(cat);
        }

        private void btnCatNewCatTag_Click(object sender, EventArgs e)
        {
            TNHistory history = linePageCat.CurrentHistory;
            if (history == null)
            {
                return;
            }
            // In tag views the button creates a tag instead of a folder.
            if (history.LineType == ELineType.TagFirst || history.LineType == ELineType.Tag)
            {
                using (FrmNewCatAndTag frm = new FrmNewCatAndTag("Tag"))
                {
                    frm.AppendTagEvent += new AppendTagHandler(frm_AppendTagEvent);
                    frm.ShowDialog();
                }
                return;
            }
            // Outside a folder, the parent is null, which makes the new folder top-level.
            NewCategory(history.LineType == ELineType.Category ? history.Data as TNDataCategory : null);
        }

        private void tsmNewCatCat_Click(object sender, EventArgs e)
        {
            TNDataCategory cat = SelectedTreeCat();
            if (cat != null)
            {
                // Creates a sibling of the selected folder. For a top-level folder, the predicate
                // matches nothing, so the parent is null.
                NewCategory(TNDataUser.S.UserCatList.Find(temp => cat.PCatLocalId > 0 && temp.CatLocalId == cat.PCatLocalId));
            }
        }

        private void tsmNewChildCat_Click(object sender, EventArgs e)
        {
            TNDataCategory cat = SelectedTreeCat();
            if (cat != null)
            {
                NewCategory(cat);
            }
        }

        private void NewCategory(TNDataCategory pCat)
        {
            using (FrmNewCatAndTag frm = new FrmNewCatAndTag("Category", pCat))
            {
                frm.AppendCatEvent += new AppendCatHandler(frm_AppendCatEvent);
                frm.ShowDialog();
            }
        }

        private void frm_AppendCatEvent(TNDataCategory cat, TNDataCategory pCat)
        {
            try
            {
                new TNFactory().GetICategory().AddCategory(cat);
                TNDataUser.S.AddUserCat(cat, 0);
                ShowLeftCatList();
                //只有在当前位置需要显示这个新建的文件夹的时候才显示
                TNHistory history = linePageCat.CurrentHistory;
                // At the folder root only a top-level folder is added to the list; inside a folder
                // only a direct child of that folder is added.
                if (history != null && ((history.LineType == ELineType.CategoryFirst && pCat == null) ||
                    (history.LineType == ELineType.Category && pCat != null && (history.Data as TNDataCategory).CatLocalId == pCat.CatLocalId)))
                {
                    iconPageCat.AddItem(new TNListViewItem(cat, EIconType.Category));
                }
                ValdeRixUtils.S.RefreshCatList(ETNDataType.Category);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        private void frm_AppendTagEvent(TNDataTag tag)
        {
            try
            {
                new TNFactory().GetITag().AddTag(tag);
                TNDataUser.S.AddUserTag(tag);
                AddTag(tag);
                ValdeRixUtils.S.RefreshUserTagList();
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        private void btnCatDel_Click(object sender, EventArgs e)
        {
            List<TNListViewItem> lsItem = iconPageCat.SelectedTNItems;
            if (lsItem.Count == 0 || FrmMsg.ShowYesNo("您是否要删除所选内容？") != DialogResult.Yes)
            {
                return;
            }
            TNFactory factory = new TNFactory();
            // Tags are removed first. A failure here is reported, but the selected folders and
            // notes are still handled below.
            List<TNDataTag> lsTag = lsItem.FindAll(item => item.Tag is TNDataTag).ConvertAll(item => item.Tag as TNDataTag);
            if (lsTag.Count > 0)
            {
                try
                {
                    factory.GetITag().RemoveTagList(lsTag);
                    lsTag.ForEach(tag => ValdeRixUtils.S.RemoveTag(tag));
                    ReDownload();
                }
                catch (TNException ex)
                {
                    FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
                }
            }
            DeleteCatAndNote(lsItem, factory);
        }

        private void tsmRemoveCatCat_Click(object sender, EventArgs e)
        {
            TNDataCategory cat = SelectedTreeCat();
            if (cat == null || FrmMsg.ShowYesNo(string.Format("您是否要删除文件夹[{0}]？", cat.CatName)) != DialogResult.Yes)
            {
                return;
            }
            // Whether the deleted folder is the current one is checked before deleting. When it
            // is, the view moves to the default folder afterwards.
            bool current = CatDirectory(cat);
            // The folder is wrapped in a temporary list item so the list-based delete path can be
            // reused.
            DeleteCatAndNote(new List<TNListViewItem> { new TNListViewItem(cat, EIconType.Category) }, new TNFactory());
            if (current)
            {
                NavigateToCat(TNDataUser.S.GetDefaultCat());
            }
            ValdeRixUtils.S.RefreshCatList(ETNDataType.Category);
        }
        #endregion

        #region 重命名、默认文件夹、同步
        private void tsmRename_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageCat.LastSelected;
            if (item != null && (item.Tag is TNDataCategory || item.Tag is TNDataTag))
            {
                Rename(item);
            }
        }

        private void tsmUpdateCatCat_Click(object sender, EventArgs e)
        {
            TNDataCategory cat = SelectedTreeCat();
            if (cat != null)
            {
                // Falls back to a temporary item when the folder is not shown in the list.
                Rename(iconPageCat.FindTNListViewItem(cat) ?? new TNListViewItem(cat, EIconType.Category));
            }
        }

        private void Rename(TNListViewItem item)
        {
            // Nothing is refreshed unless the dialog returns OK.
            if (new FrmUpdateCategoryAndTag(item).ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (item.Tag is TNDataCategory)
            {
                ShowLeftCatList();
                UpdateLineItem(item.Tag);
                ValdeRixUtils.S.RefreshCatList(ETNDataType.Category);
            }
            else if (item.Tag is TNDataTag)
            {
                ValdeRixUtils.S.UpdateTag(item.Tag as TNDataTag);
                ValdeRixUtils.S.RefreshUserTagList();
            }
        }

        private void tsmSetDefault_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageCat.LastSelected;
            if (item != null)
            {
                SetDefaultCat(item.Tag as TNDataCategory);
            }
        }

        private void tsmSetDefaultCat_Click(object sender, EventArgs e)
        {
            SetDefaultCat(SelectedTreeCat());
        }

        private void SetDefaultCat(TNDataCategory cat)
        {
            if (cat == null)
            {
                return;
            }
            try
            {
                new TNFactory().GetICategory().SetDefaultCategory(cat);
                TNDataUser.S.DefaultCatLocalId = cat.CatLocalId;
                // Marks the user as waiting to sync after the default folder changes.
                TNDataUser.S.State = ESyncState.SS_WAIT_SYNC;
                ShowLeftCatList();
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        private void tsmSync_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageCat.LastSelected;
            if (item != null && item.Tag is TNDataNote)
            {
                TNDataNote note = item.Tag as TNDataNote;
                // A note is synced on its own. Any other item goes to SyncCat, which ignores
                // values that are not folders, such as tags.
                TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncDownOneNote, ECmdType.SyncDownOneNote, ETNDataType.Note,
                    note.NoteLocalId, note.NoteId, null, note.ProjectLocalId));
            }
            else if (item != null)
            {
                SyncCat(item.Tag as TNDataCategory);
            }
        }

        private void tsmSyncSingleCatCat_Click(object sender, EventArgs e)
        {
            SyncCat(SelectedTreeCat());
        }

        private void SyncCat(TNDataCategory cat)
        {
            if (cat != null)
            {
                TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncDownOneCat, ECmdType.SyncDownOneCat, ETNDataType.Note,
                    cat.CatLocalId, -1, cat, cat.Project.ProjectLocalId));
            }
        }
        #endregion

        #region 移动
        private void tsmMoveNoteTo_DropDownOpening(object sender, EventArgs e)
        {
            // The first selected note decides the project whose folders are offered as move
            // targets.
            TNListViewItem item = iconPageCat.SelectedTNItems.Find(temp => temp.Tag is TNDataNote);
            List<ToolStripMenuItem> lsItem = null;
            // When the note has no folder, lsItem stays null and the menu shows the placeholder
            // item.
            if (item != null && (item.Tag as TNDataNote).BelongCat != null)
            {
                lsItem = TNUtils.GetCreatePrivItem(TNDataUser.S.UserCatList, tsmMoveNoteTo_Click, (item.Tag as TNDataNote).BelongCat.Project.ProjectLocalId);
            }
            FillMoveMenu(tsmMoveNoteTo, tsmIconNoteHide, lsItem);
        }

        private void tsmMoveNoteTo_Click(object sender, EventArgs e)
        {
            // The context menu is closed before the move starts.
            cms.Hide();
            TNDataCategory cat = (sender as ToolStripMenuItem).Tag as TNDataCategory;
            if (cat != null)
            {
                ChangeBelongCat(iconPageCat.SelectedTNItems, cat);
            }
        }

        private void tsmMoveCatTo_DropDownOpening(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageCat.LastSelected;
            FillMoveMenu(tsmMoveCatTo, tsmIconCatHide, item == null ? null : GetMoveCatItems(item.Tag as TNDataCategory, tsmMoveCatTo_Click));
        }

        private void tsmMoveCatTo_Click(object sender, EventArgs e)
        {
            cms.Hide();
            TNListViewItem item = iconPageCat.LastSelected;
            if (item != null)
            {
                MoveCatByMenu(item.Tag as TNDataCategory, sender);
            }
        }

        private void tsmMoveCatToCat_DropDownOpening(object sender, EventArgs e)
        {
            FillMoveMenu(tsmMoveCatToCat, tsmTvCatHide, GetMoveCatItems(SelectedTreeCat(), tsmMoveCatToCat_Click));
        }

        private void tsmMoveCatToCat_Click(object sender, EventArgs e)
        {
            cmsCategory.Hide();
            MoveCatByMenu(SelectedTreeCat(), sender);
        }

        /// <summary>
        /// 文件夹可移动到的位置：不是顶级文件夹时有“顶级”，以及有创建权限的其他文件夹
        /// </summary>
        private List<ToolStripMenuItem> GetMoveCatItems(TNDataCategory cat, EventHandler click)
        {
            if (cat == null)
            {
                return null;
            }
            List<ToolStripMenuItem> lsItem = new List<ToolStripMenuItem>();
            if (cat.PCatLocalId > 0)
            {
                // The "Top" tag string is what MoveCatByMenu checks to move a folder to the top
                // level.
                ToolStripMenuItem top = new ToolStripMenuItem("顶级") { Tag = "Top" };
                top.Click += click;
                lsItem.Add(top);
            }
            List<ToolStripMenuItem> lsCreateItem = TNUtils.GetCreatePrivItem(TNDataUser.S.UserCatList, click, cat.Project.ProjectLocalId, cat.CatLocalId);
            if (lsCreateItem != null)
            {
                lsItem.AddRange(lsCreateItem);
            }
            return lsItem;
        }

        private void FillMoveMenu(ToolStripMenuItem menu, ToolStripMenuItem hideItem, List<ToolStripMenuItem> lsItem)
        {
            menu.DropDownItems.Clear();
            if (lsItem != null && lsItem.Count > 0)
            {
                menu.DropDownItems.AddRange(lsItem.ToArray());
            }
            else
            {
                // The placeholder is shown disabled when there is no target to move to.
                hideItem.Visible = true;
                hideItem.Enabled = false;
                menu.DropDownItems.Add(hideItem);
            }
        }

        private void MoveCatByMenu(TNDataCategory cat, object sender)
        {
            // The clicked menu item's Tag holds the target: a folder or the "Top" string.
            object target = (sender as ToolStripMenuItem).Tag;
            if (cat == null || target == null)
            {
                return;
            }
            // A depth of 0 and parent 0 mean top level. Under a target folder, the depth is one
            // more than the target's, so a target with Deep 2 gives Deep 3.
            int deep = 0;
            long pCatLocalId = 0;
            if (target is TNDataCategory)
            {
                deep = (target as TNDataCategory).Deep + 1;
                pCatLocalId = (target as TNDataCategory).CatLocalId;
            }
            else if (target.ToString() != "Top")
            {
                // Any Tag other than a folder or "Top" is ignored.
                return;
            }
            try
            {
                MoveTo(cat, deep, pCatLocalId);
                // Totals are recalculated over all folders, because the totals of both the old and
                // the new ancestors change.
                TNUtils.CalculateTotalNums(TNDataUser.S.UserCatList);
                TNDataUser.S.NotifyCatNumChanged(1);
                ShowLeftCatList();
                ReDownload();
                ValdeRixUtils.S.RefreshCatList(ETNDataType.Category);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        /// <summary>
        /// 将选中的笔记移动到文件夹
        /// </summary>
        private void ChangeBelongCat(List<TNListViewItem> itemList, TNDataCategory catNew)
        {
            List<TNDataNote> lsNote = itemList.FindAll(item => item.Tag is TNDataNote).ConvertAll(item => item.Tag as TNDataNote);
            if (lsNote.Count == 0)
            {
                return;
            }
            // When every note is already in the target folder, a message is shown and nothing is
            // moved. A note without a folder always counts as not in the target.
            if (lsNote.TrueForAll(note => note.BelongCat != null && note.BelongCat.CatLocalId == catNew.CatLocalId))
            {
                FrmMsg.ShowNormal(R.Word[110]);
                return;
            }
            try
            {
                new TNFactory().GetINote().ChangeBelongCategory(lsNote, catNew);
                // Each source folder loses one per note, and the target gains the whole count.
                lsNote.ForEach(note => TNDataUser.S.AddCatNum(ref note.BelongCat, -1, false));
                TNDataUser.S.AddCatNum(ref catNew, lsNote.Count, true);
                ValdeRixUtils.S.NoteListChangeCat(catNew, lsNote);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
            // The list is reloaded whether or not the move succeeded.
            ReDownload();
            SetNextNotePreView();
        }
        #endregion

        #region 右键菜单
        private void cms_Opening(object sender, CancelEventArgs e)
        {
            TNHistory history = linePageCat.CurrentHistory;
            TNListViewItem item = iconPageCat.LastSelected;
            int count = iconPageCat.SelectedCount;
            bool oneNote = count == 1 && item != null && item.Tag is TNDataNote;
            bool oneCat = count == 1 && item != null && item.Tag is TNDataCategory;
            bool tagView = history != null && (history.LineType == ELineType.TagFirst || history.LineType == ELineType.Tag);

            tsmItemViewNote.Visible = oneNote;
            tsmItemEditNote.Visible = oneNote;
            tsmSendToDesktop.Visible = oneNote;
            tssIcon1.Visible = oneNote;
            tsmNewNote.Enabled = btnCatNewNote.Enabled;
            // The create item's text switches between the tag and folder wording.
            tsmNewCatAndTag.Text = R.Word[tagView ? 39 : 38];
            tsmNewCatAndTag.Enabled = btnCatNewCatTag.Enabled;
            tsmDel.Enabled = btnCatDel.Enabled;
            tsmRename.Visible = count == 1 && item != null && (item.Tag is TNDataCategory || item.Tag is TNDataTag);
            tsmSync.Visible = oneNote || oneCat;
            tsmSync.Text = R.Word[oneNote ? 2504 : 2505];
            tsmMoveNoteTo.Visible = iconPageCat.SelectedTNItems.Exists(temp => temp.Tag is TNDataNote);
            tsmMoveCatTo.Visible = oneCat;
            // oneCat ensures that item is non-null and holds a folder.
            tsmSetDefault.Visible = oneCat && (item.Tag as TNDataCategory).CatLocalId != TNDataUser.S.DefaultCatLocalId;
            tssIcon2.Visible = oneNote;
            tsmCopyNoteLink.Visible = oneNote;
            tsmShareNote.Visible = oneNote;
            tsmNoteProperty.Visible = oneNote;
            if (oneNote)
            {
                // A Share value of 0 gets the make-public text, and any other value gets the
                // cancel-public text.
                tsmShareNoteToPublic.Text = (item.Tag as TNDataNote).Share == 0 ? "设置此笔记为公开" : "取消公开此笔记";
            }
        }

        private void cmsCategory_Opening(object sender, CancelEventArgs e)
        {
            TNDataCategory cat = SelectedTreeCat();
            if (cat == null)
            {
                // The menu is not shown when no tree folder is selected.
                e.Cancel = true;
                return;
            }
            tsmSetDefaultCat.Enabled = cat.CatLocalId != TNDataUser.S.DefaultCatLocalId;
        }

        /// <summary>
        /// 文件夹树中当前的文件夹
        /// </summary>
        private TNDataCategory SelectedTreeCat()
        {
            return tvCat.LastSelectedNode == null ? null : tvCat.LastSelectedNode.Tag as TNDataCategory;
        }

        private TNDataNote SelectedNote()
        {
            TNListViewItem item = iconPageCat.LastSelected;
            return item == null ? null : item.Tag as TNDataNote;
        }

        private void tsmViewNote_Click(object sender, EventArgs e)
        {
            ShowLastedNote();
        }

        private void tsmItemEditNote_Click(object sender, EventArgs e)
        {
            ShowLastedNote(true);
        }

        private void tsmCopyNoteLink_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.CopyNoteLink(SelectedNote());
        }

        private void tsmNoteProperty_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.ShowNoteProperty(SelectedNote());
        }

        private void tsmRecycleNoteProperty_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.ShowNoteProperty(SelectedNote());
        }

        private void tsmSendToDesktop_Click(object sender, EventArgs e)
        {
            TNDataNote note = SelectedNote();
            if (note != null)
            {
                TNShortcutTools.CreateShortcut(note.Title, note.NoteLocalId, new TNUtils().EHash17(TNDataUser.S.UserId));
            }
        }
        #endregion

        #region 分享
        private void tsmShareNoteToGroup_Click(object sender, EventArgs e)
        {
            TNDataNote note = SelectedNote();
            if (note != null && m_CopyNoteHandler != null)
            {
                m_CopyNoteHandler(note.NoteLocalId);
            }
        }

        private void tsmShareNoteToQZone_Click(object sender, EventArgs e)
        {
            ShareNoteWithJiathis(0);
        }

        private void tsmShareNoteToSWeibo_Click(object sender, EventArgs e)
        {
            ShareNoteWithJiathis(1);
        }

        private void tsmShareNoteToQWeibo_Click(object sender, EventArgs e)
        {
            ShareNoteWithJiathis(2);
        }

        private void tsmShareNoteToRenren_Click(object sender, EventArgs e)
        {
            ShareNoteWithJiathis(3);
        }

        private void tsmShareNoteToEmail_Click(object sender, EventArgs e)
        {
            TNDataNote note = SelectedNote();
            if (note != null)
            {
                ValdeRixUtils.S.ShareNoteToEmail(note.NoteLocalId);
            }
        }

        private void tsmShareNoteToPublic_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.S.ShareNoteToPublicOrUnPublic(iconPageCat);
        }
        #endregion

        #region 回收站
        private void tsmRevert_Click(object sender, EventArgs e)
        {
            List<TNDataNote> lsNote = iconPageCat.SelectedTNItems.FindAll(item => item.Tag is TNDataNote).ConvertAll(item => item.Tag as TNDataNote);
            if (lsNote.Count == 0)
            {
                return;
            }
            try
            {
                new TNFactory().GetINote().SetTrueNoteList(lsNote, TNDataUser.S.GetDefaultCat());
                lsNote.ForEach(note => TNDataUser.S.AddCatNum(ref note.BelongCat, 1, false));
                // Each restored note is added back to its BelongCat count, and the trash count
                // drops by the number restored.
                TNDataUser.S.TrashNoteNum -= lsNote.Count;
                TNDataUser.S.NotifyCatNumChanged(1);
                if (m_AddNoteHandler != null)
                {
                    // Notes without a folder are reported with -1 as the folder id.
                    lsNote.ForEach(note => m_AddNoteHandler(note.NoteLocalId, note.BelongCat == null ? -1 : note.BelongCat.CatLocalId, ETNDataType.None));
                }
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
            }
            ReDownload();
            SetNextNotePreView();
        }

        private void tsmClearRecycle_Click(object sender, EventArgs e)
        {
            if (FrmMsg.ShowYesNo("清空回收站后笔记将无法恢复，您是否要继续？") != DialogResult.Yes)
            {
                return;
            }
            try
            {
                new TNFactory().GetINote().ClearRecycle(TNDataUser.S.UserLocalId);
                TNDataUser.S.TrashNoteNum = 0;
                TNDataUser.S.NotifyCatNumChanged(1);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
            }
            // The list is reloaded whether or not clearing succeeded.
            ReDownload();
            SetNextNotePreView();
        }
        #endregion

        #region 导出
        private void tsmExportToChm_Click(object sender, EventArgs e)
        {
            ExportTo(0);
        }

        private void tsmExportToZip_Click(object sender, EventArgs e)
        {
            ExportTo(1);
        }
        #endregion
    }
}
