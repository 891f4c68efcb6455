/*
 * A user control that browses the user's groups. A left column of project buttons sits beside a
 * breadcrumb bar (linePageGroup), an icon list of folders, notes or log entries, and a preview
 * pane that shares a SplitContainer with the list. Navigation goes through linePageGroup: its
 * NavigateEvent lands in linePageGroup_NavigateEvent, which returns the breadcrumb path and fills
 * the list. Most commands then read linePageGroup.CurrentHistory to decide what they act on and
 * what they may enable. Folder and project lookups go through the shared caches
 * TNDataUser.S.ProCatList and UserProjectList. Outside code sets the Refresh* flags, and
 * RefreshGroupUI consumes them, and only while the control is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;
using ZenvaNia.Sync;
using ZenvaNia.Common.Framework;
using ZenvaNia.SyncBase;

namespace ZenvaNia.Client
{
    public partial class PageGroup : System.Windows.Forms.UserControl
    {
        #region UI

        /// <summary>
        /// The dynamic project button that is currently Selected. projectButton_StateChanged resets
        /// the previous one to Normal, so only one button in the left column stays selected at a
        /// time.
        /// </summary>
        TNProjectButton m_ActiveButton;
        /// <summary>
        /// A navigation panel docked to fill the left column. ShowAllProject makes it visible only
        /// when the user has no projects at all.
        /// </summary>
        GroupNavigate m_Group;
        /// <summary>
        /// Stays false until the first RefreshGroupUI pass completes. While false, RefreshUI
        /// reports true, so the first visible refresh always does the full build.
        /// </summary>
        bool m_Loaded;

        /// <summary>
        /// 刷新左侧图标数据
        /// </summary>
        bool m_RefreshIconList = false;
        /// <summary>
        /// 刷新navigate
        /// </summary>
        bool m_RefreshNavigate = false;
        /// <summary>
        /// 刷新下面的线路
        /// </summary>
        bool m_RefreshLineList = false;
        /// <summary>
        /// 笔记图标数据已更新
        /// </summary>
        public bool RefreshIconList
        {
            get { return m_RefreshIconList; }
            set { m_RefreshIconList = value; }
        }
        /// <summary>
        /// navigate数据已更新
        /// </summary>
        public bool RefreshNavigate
        {
            get { return m_RefreshNavigate; }
            set { m_RefreshNavigate = value; }
        }
        /// <summary>
        /// 线路数据已更新
        /// </summary>
        public bool RefreshLineList
        {
            get { return m_RefreshLineList; }
            set { m_RefreshLineList = value; }
        }

        /// <summary>
        /// 页面需要更新UI
        /// </summary>
        public bool RefreshUI
        {
            // The getter also reports true before the first load. The setter never touches
            // m_Loaded, so setting RefreshUI to false before that first load still leaves it true.
            get { return m_RefreshIconList || m_RefreshLineList || m_RefreshNavigate || !m_Loaded; }
            set
            {
                m_RefreshIconList = value;
                m_RefreshLineList = value;
                m_RefreshNavigate = value;
            }
        }

        /// <summary>
        /// Raised by tsmCopyNote_Click with the selected note's local id, after the user confirms.
        /// If nobody subscribes, that menu item does nothing.
        /// </summary>
        public event CopyNoteHandler CopyNoteEvent;

        /// <summary>
        /// Index in iconPageGroup.Items of the note that SetFirstNotePreView last previewed. After
        /// a delete and reload, SetNextNotePreView previews whatever item has moved into that slot;
        /// -1 means no remembered note.
        /// </summary>
        int m_PreViewNoteIndex = -1;
        /// <summary>
        /// When false, linePageGroup_CurrentDirectoryChangedEvent skips its automatic preview of
        /// the first note. RefreshGroupUI clears it around refreshes that would otherwise reset the
        /// preview.
        /// </summary>
        bool m_SetPreView = true;

        #endregion

        #region 初始化

        public PageGroup()
        {
            // Skin images, saved settings and event wiring for sort and splitter are applied
            // later, in InitUI from the Load event. The constructor only builds the controls and
            // sets painting styles.
            InitializeComponent();
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();

            // This is added to pnlGroupLeftMain before any project button exists. ShowAllProject
            // only removes TNProjectButton children, so this panel survives every rebuild of the
            // column.
            m_Group = new GroupNavigate();
            m_Group.Location = new Point(0, 0);
            m_Group.Dock = DockStyle.Fill;
            m_Group.BackColor = Color.Transparent;
            pnlGroupLeftMain.Controls.Add(m_Group);

            // Connects breadcrumb navigation to linePageGroup_NavigateEvent. That handler both
            // supplies the path items and loads the icon list for the location navigated to.
            linePageGroup.NavigateEvent += new NavigateHandler(linePageGroup_NavigateEvent);
        }

        void PageGroup_Load(object sender, EventArgs e)
        {
            // Runs once when the control loads: it applies input-method settings to the control
            // tree, then initialises skins, sort order, view mode and event subscriptions.
            TNControlTools.SetIme(this);
            InitUI();
        }

        private void InitUI()
        {
            pnlGroupLeft.Init("line_2", 4, 1, 100);
            btnGroupNewNote.Init("btn_create_note", 4, 14, 14, new Point(31, 5), false);
            btnGroupNewCat.Init("btn_create_cat", 4, 38, -1, new Point(28, 5), false);
            btnGroupDel.Init("btn_delete", 4, 15, 15);
            pnlGroupToolBar.BackgroundImage = TNSkin.S["min_toolbar_background"];
            pnlGroupToolBar.BackgroundImageLayout = ImageLayout.Tile;

            // The top button gets a project object built here, not taken from UserProjectList. It
            // lives in pnlGroupLeft rather than pnlGroupLeftMain, so FindProject never returns it
            // and unread refreshes never touch it.
            btnViewTop.Init(new TNDataProject() { ProjectName = "群组", UnreadCount = -99 }, "pagegroup_project", "projectbutton_menu", "",
                new Point(12, 12), new Point(38, 14), new Rectangle(177, 9, 25, 26));
            btnViewTop.BackgroundImage = TNSkin.S["pagecat_lefttop_background"];
            btnViewTop.BackgroundImageLayout = ImageLayout.Tile;

            btnViewPublic.Init(new TNDataProject() { ProjectName = "大家的公开笔记" }, "pagegroup_project", "", "pagecat_leftItem_background",
                new Point(12, 12), new Point(38, 14), new Rectangle(177, 9, 25, 26));
            // The public-notes button works as a link: when it becomes Selected it opens the web
            // page for "public" and drops straight back to Normal, so it never holds a selected
            // state.
            btnViewPublic.StateChanged += (sender, e) =>
            {
                TNProjectButton btn = sender as TNProjectButton;
                if (btn.State == EButtonState.Selected)
                {
                    ValdeRixUtils.LoginWeb("public");
                    btn.State = EButtonState.Normal;
                }
            };

            pnlGroupLeftMain.BackColor = Color.FromArgb(238, 243, 247);
            btnBig.Init("iconmode_big", 3, -1, 107);
            btnSmall.Init("iconmode_small", 3, -1, 108);
            btnList.Init("iconmode_List", 3, -1, 116);
            // Applied after InitializeComponent has laid out the split; the designer only sets a
            // minimum for Panel2.
            split.Panel1MinSize = 240;
            // Sets the saved sort order first, and only then subscribes to combRank changes.
            // Setting the initial index therefore does not start a reload.
            SetSortParam();
            iconPageGroup.ShowTNGroup();
            // Restores the saved icon mode with delay true. That path also restores the saved
            // splitter distance and the collapsed or expanded state of the preview.
            SetMode((EIconMode)TNAppParam.UserSetting.IconMode1, true);
            split.SplitterMoved += new SplitterEventHandler(split_SplitterMoved);
            // Categories whose note counts change elsewhere are pushed through this event, so
            // their tiles update without a full reload.
            TNDataUser.S.CatNoteNumChanged += new EventHandler(S_CatNoteNumChanged);
        }

        /// <summary>
        /// 设置排序方式
        /// </summary>
        private void SetSortParam()
        {
            // The combo lists each sort field twice, ascending then descending, so the index is
            // field * 2 + direction. For example, field 2 with direction 1 gives index 5, the
            // sixth entry "最近更新时间 ↓".
            int index = (int)TNAppParam.UserSetting.SortFieldNoteList * 2 + (int)TNAppParam.UserSetting.SortTypeNoteList;
            if (index < combRank.Items.Count)
            {
                combRank.SelectedIndex = index;
            }
            else
            {
                // A saved combination past the eight entries falls back to index 4, the fifth
                // entry.
                combRank.SelectedIndex = 4;
            }
            combRank.SelectedIndexChanged += new EventHandler(combRank_SelectedIndexChanged);
        }

        void split_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Saves every splitter move to the user settings, so SetSpliteDistance can restore it
            // the next time delay is true.
            GetSpliteDistance(sender);
        }

        void tnPanelEx_UpDownChangedEvent(object sender, EventArgs e)
        {
            // The preview toggle is ignored in Max and Min modes and while its button is hidden.
            // SetMode and ShowButton only show the button in Tile and Small modes.
            if (iconPageGroup.IconMode == EIconMode.Max ||
                iconPageGroup.IconMode == EIconMode.Min ||
                !(sender as TNPanelEx).ButtonVisible)
            {
                return;
            }
            // Down collapses the preview panel and Up expands it. The choice is stored so that
            // SetMode can restore it on the next start.
            split.Panel2Collapsed = (sender as TNPanelEx).UpDown == EUpDownType.Down;
            TNAppParam.UserSetting.TNPanelExUpDown = (int)(sender as TNPanelEx).UpDown;
        }

        void S_CatNoteNumChanged(object sender, EventArgs e)
        {
            // The sender carries the list of changed categories. A null or empty list is ignored.
            List<TNDataCategory> lsCat = sender as List<TNDataCategory>;
            if (lsCat == null || lsCat.Count == 0)
            {
                return;
            }
            lsCat.ForEach(cat =>
            {
                // Skips categories without a project or without a positive project local id,
                // because only project categories can appear in this page's list.
                if (cat.Project == null || cat.Project.ProjectLocalId <= 0)
                {
                    return;
                }
                UpdateCat(cat);
            });
        }

        #endregion

        #region Control

        private void iconPageGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-evaluates the toolbar buttons against the new selection before updating the
            // preview.
            ControlEnable();
            // Max mode keeps the preview panel collapsed, so the preview is left alone there.
            if (iconPageGroup.IconMode != EIconMode.Max)
            {
                TNDataNote note = null;
                if (iconPageGroup.SelectedCount > 0)
                {
                    TNListViewItem item = iconPageGroup.LastSelected;
                    if (item != null && item.Tag is TNDataNote)
                    {
                        note = item.Tag as TNDataNote;
                    }
                }
                // When nothing is selected, or the last selected item is a folder or log entry, a
                // null note clears the preview. The breadcrumb's search key is passed on with the
                // note.
                preViewDocument.SetPreView(note, linePageGroup.SearchKey);
            }
        }

        private void iconPageGroup_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            // With no current location there is nothing to act on, so no menu is shown.
            TNHistory line = linePageGroup.CurrentHistory;
            if (line == null)
            {
                return;
            }
            // A group log view gets its own, smaller menu instead of the folder and note menu.
            if (line.LineType == ELineType.GroupLog)
            {
                cmsLog.Show(sender as Control, e.Location);
                return;
            }

            List<TNListViewItem> lsSelected = iconPageGroup.SelectedTNItems;
            TNListViewItem item = iconPageGroup.LastSelected;

            // Right-clicking empty space still shows the main menu, so new-note and new-folder
            // stay reachable. The rename and move entries are hidden because they need a
            // selection.
            if (lsSelected == null || lsSelected.Count == 0)
            {
                tsmMoveCatTo.Visible = false;
                tsmMoveNoteTo.Visible = false;
                tsmRename.Visible = false;
                cms.Show(sender as Control, e.Location);
                return;
            }
            // Rename is offered only for exactly one selected folder on which the user has write
            // permission.
            tsmRename.Visible = (lsSelected.Count == 1 && item != null && item.Tag is TNDataCategory && (item.Tag as TNDataCategory).WritePriv == 1);

            List<TNListViewItem> lsCat = lsSelected.FindAll(item1 => item1.Tag is TNDataCategory);
            // Moving a folder needs exactly one selected item, and it must be a folder with delete
            // permission. Selecting one folder together with a note hides this entry.
            tsmMoveCatTo.Visible = (lsSelected.Count == 1 && lsCat != null && lsCat.Count == 1 && (lsCat[0].Tag as TNDataCategory).DeletePriv == 1);

            List<TNListViewItem> lsNote = lsSelected.FindAll(item1 => item1.Tag is TNDataNote);
            // Moving notes needs at least one selected note, and the current location must be a
            // folder with delete permission. For example, two notes selected inside such a folder
            // hide rename and folder move but show this entry.
            tsmMoveNoteTo.Visible = (lsNote.Count > 0 && line.Data is TNDataCategory && (line.Data as TNDataCategory).DeletePriv == 1);
            cms.Show(sender as Control, e.Location);
        }

        private void iconPageGroup_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // Uses the item under the pointer rather than the selection. A double click on empty
            // space gives null, which EnterItem ignores.
            TNListViewItem item = iconPageGroup.GetItemAt(e.X, e.Y) as TNListViewItem;
            EnterItem(item);
        }

        private void iconPageGroup_KeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts apply only with no modifier keys held.
            if (e.Modifiers == 0)
            {
                switch (e.KeyCode)
                {
                    case Keys.Delete:
                        // Delete follows the same permission decision as the toolbar, because it
                        // only runs when ControlEnable left btnGroupDel enabled.
                        if (btnGroupDel.Enabled)
                        {
                            btnGroupDel_Click(sender, e);
                        }
                        break;
                    case Keys.Enter:
                        // Enter opens only a single selection. With several items selected,
                        // nothing happens.
                        if (iconPageGroup.SelectedCount == 1)
                        {
                            EnterItem(iconPageGroup.LastSelected);
                        }
                        break;
                    case Keys.Back:
                        // Backspace moves the breadcrumb up one level.
                        linePageGroup.Up();
                        break;
                }
            }

        }
        private void iconPageGroup_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Only the first three columns correspond to sort fields. Clicks on later columns are
            // ignored.
            if (e.Column > 2)
            {
                return;
            }
            int orderIndex = 0;
            if (combRank.SelectedIndex > -1)
            {
                orderIndex = combRank.SelectedIndex;
            }
            // Flips the direction of the current combo index, whichever field it is on. For
            // example, at index 2 ("创建时间 ↑") the direction becomes (2 + 1) % 2 = 1, so clicking
            // column 0 picks index 1 ("名称 ↓").
            orderIndex++;
            orderIndex %= 2;
            // Setting the index raises combRank_SelectedIndexChanged, which saves the choice and
            // reloads the list. If the computed index equals the current one, no reload happens.
            combRank.SelectedIndex = (e.Column) * 2 + orderIndex;
            iconPageGroup.Focus();
        }

        private void linePageGroup_ItemClickEvent(object sender, EventArgs e)
        {
            // The breadcrumb passes the clicked history entry as the sender. Any other sender is
            // ignored.
            if (!(sender is TNHistory))
            {
                return;
            }
            DownloadByHistory(sender);
            // After reloading the clicked location, the first note in it is previewed.
            SetFirstNotePreView();
        }

        private List<TNLineItem> linePageGroup_NavigateEvent(TNHistory history, bool downloadFlag)
        {
            // Builds the breadcrumb path, root first, for the location being navigated to. When
            // downloadFlag is set it also fills the icon list for folder and project locations;
            // search and log locations always reload their list.
            List<TNLineItem> lsLine = new List<TNLineItem>();

            switch (history.LineType)
            {
                case ELineType.GroupCategory:
                    TNDataCategory catRoot = history.Data as TNDataCategory;
                    if (catRoot == null)
                    {
                        // Only a folder can be the data of a folder location. Anything else throws
                        // here rather than building a wrong path.
                        throw new ArgumentNullException("history data is not TNDataCategory");
                    }
                    if (downloadFlag)
                    {
                        DownloadByCat(catRoot);
                    }

                    // Records visited folder ids so that a cycle in the parent chain ends the walk
                    // instead of looping forever.
                    List<long> lsCat = new List<long>();
                    TNDataCategory cat = catRoot;
                    while (cat != null)
                    {
                        if (lsCat.Contains(cat.CatLocalId))
                        {
                            break;
                        }
                        lsCat.Add(cat.CatLocalId);
                        lsLine.Add(TNLineItem.CreateItem(cat, ELineType.GroupCategory));
                        // Climbs to the parent through the cached folder list. If a parent id is
                        // missing from ProCatList, the path simply stops at the last folder found.
                        if (cat.PCatLocalId > 0)
                        {
                            cat = TNDataUser.S.ProCatList.Find(temp => temp.CatLocalId == cat.PCatLocalId);
                        }
                        else
                        {
                            cat = null;
                        }
                    }
                    // The project is appended after the folders. Reverse then puts it first: for
                    // folder C under B under top-level A, the list goes C, B, A, project and ends
                    // up project, A, B, C.
                    lsLine.Add(TNLineItem.CreateItem((history.Data as TNDataCategory).Project, ELineType.Group));
                    lsLine.Reverse();
                    break;
                case ELineType.Group:
                    TNDataProject pro = history.Data as TNDataProject;
                    if (pro == null)
                    {
                        throw new ArgumentNullException("history data is not TNDataProject");
                    }
                    // The history keeps an older project object, so it is looked up again by local
                    // id. A project no longer in the user's list clears both the breadcrumb and
                    // the icon list, and null is returned as the path.
                    pro = TNDataUser.S.UserProjectList.Find(p => p.ProjectLocalId == pro.ProjectLocalId);
                    if (pro == null)
                    {
                        linePageGroup.ClearControl();
                        iconPageGroup.ClearControl();
                        return null;
                    }

                    lsLine.Add(TNLineItem.CreateItem(pro, ELineType.Group));
                    if (downloadFlag)
                    {
                        DownloadByProject(pro);
                    }
                    SelectedProject(pro);
                    break;
                case ELineType.GroupSearch:
                    // Search and log locations keep their project in history.Project, because
                    // their Data holds the search text or a label. If the project is gone, only
                    // the icon list is cleared and an empty path is returned.
                    TNDataProject proSearch = TNDataUser.S.UserProjectList.Find(p => p.ProjectLocalId == history.Project.ProjectLocalId);
                    if (proSearch != null)
                    {
                        SelectedProject(proSearch);
                        lsLine.Add(TNLineItem.CreateItem(proSearch, ELineType.Group));
                        lsLine.Add(TNLineItem.CreateItem(history.Data, ELineType.GroupSearch, proSearch));
                        DownLoadNoteListByKeyWords(history.Data as String, proSearch, new TNPageInfo());
                    }
                    else
                    {
                        iconPageGroup.ClearControl();
                    }
                    break;
                case ELineType.GroupLog:
                    TNDataProject proLog = TNDataUser.S.UserProjectList.Find(p => p.ProjectLocalId == history.Project.ProjectLocalId);
                    if (proLog != null)
                    {
                        SelectedProject(proLog);
                        lsLine.Add(TNLineItem.CreateItem(proLog, ELineType.Group));
                        // The log location's breadcrumb label comes from the resource table
                        // R.Word, and ShowLog uses the same entry.
                        lsLine.Add(TNLineItem.CreateItem(R.Word[117], ELineType.GroupLog, proLog));
                        DownloadLog(proLog, new TNPageInfo());
                    }
                    else
                    {
                        iconPageGroup.ClearControl();
                    }
                    break;
            }

            return lsLine;
        }

        private void linePageGroup_CurrentDirectoryChangedEvent(object sender, EventArgs e)
        {
            // Runs whenever the breadcrumb location changes, so the toolbar always matches the new
            // location.
            ControlEnable();
            if (m_SetPreView)
            {
                SetFirstNotePreView();
            }
        }

        private void linePageGroup_SearchEvent(object sender, EventArgs e)
        {
            // An empty search text ends the search: the breadcrumb returns to the most recent
            // non-search location and reloads it.
            if (string.IsNullOrEmpty(sender as string))
            {
                TNHistory history = linePageGroup.LineHistory.FindLastNotSearch();
                if (history != null)
                {
                    linePageGroup.NavigateLine(history, true);
                }
            }
            else
            {
                ShowKeyWordsNote(sender as String);
            }
        }

        private void projectButton_Click(object sender, EventArgs e)
        {
            // Recomputes the clicked project's unread count from storage before acting on the
            // click.
            RefreshUnreadCount(sender as TNProjectButton);
            TNDataProject pro = (sender as TNProjectButton).Tag as TNDataProject;
            // The button's cursor tells the click targets apart. The Default cursor opens the
            // project's top-level folders, the Hand cursor opens its update log and queues a
            // background download of that log, and any other cursor only refreshes the unread
            // count.
            if ((sender as TNProjectButton).Cursor == Cursors.Default)
            {
                ShowProject(pro);
                return;
            }
            if ((sender as TNProjectButton).Cursor == Cursors.Hand)
            {
                ShowLog(pro);
                TNTaskInfo task = new TNTaskInfo(ECmdType.SyncDownProjectLog, ECmdType.SyncDownProjectLog, ETNDataType.Project, pro.ProjectLocalId, pro.ProjectId, null, null);
                TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            }
        }

        private void projectButton_StateChanged(object sender, EventArgs e)
        {
            // Only a change to Selected matters. The previously active button is set back to
            // Normal, so one dynamic project button at a time shows as selected.
            if ((sender as TNProjectButton).State == EButtonState.Selected)
            {
                if (m_ActiveButton != null && !sender.Equals(m_ActiveButton))
                {
                    m_ActiveButton.State = EButtonState.Normal;
                }
                m_ActiveButton = sender as TNProjectButton;
            }
        }

        private void btnViewTop_Click(object sender, EventArgs e)
        {
            // The group menu opens only when the cursor is Hand. The point (177, 35) is the left
            // edge and the bottom (9 + 26) of the rectangle passed to btnViewTop.Init.
            if ((sender as TNProjectButton).Cursor == Cursors.Hand)
            {
                cmsProject.Show(btnViewTop, new Point(177, 35));
            }
        }

        #endregion

        #region 右键菜单

        private void cms_Opening(object sender, CancelEventArgs e)
        {
            // Menu entries mirror the toolbar buttons, so ControlEnable's permission decisions
            // apply to both.
            tsmNewNote.Enabled = btnGroupNewNote.Enabled;
            tsmNewCat.Enabled = btnGroupNewCat.Enabled;
            tsmDel.Enabled = btnGroupDel.Enabled;

            #region 将文件夹移动到
            // The placeholder's Tag records the state of the submenu. A non-null Tag means the
            // submenu has not been filled since its last reset. A null Tag means DropDownOpening
            // already filled it, so it is cleared and the placeholder is restored, and the next
            // opening fills it from fresh data.
            if (tsmIconCatHide.Tag == null)
            {
                tsmMoveCatTo.DropDownItems.Clear();
                tsmMoveCatTo.DropDownItems.Add(tsmIconCatHide);
                tsmIconCatHide.Tag = "";
                tsmIconCatHide.Visible = true;
            }
            #endregion

            #region 将笔记移动到

            if (tsmIconNoteHide.Tag == null)
            {
                tsmMoveNoteTo.DropDownItems.Clear();
                tsmMoveNoteTo.DropDownItems.Add(tsmIconNoteHide);
                tsmIconNoteHide.Tag = "";
                tsmIconNoteHide.Visible = true;
            }
            #endregion

            #region 日志菜单

            // Shows or hides the single-note entries and sets the sync entry's text for the
            // current selection.
            SetTsmItemEnable();

            #endregion
        }

        private void tsmMoveCatTo_DropDownOpening(object sender, EventArgs e)
        {
            // A null Tag means this submenu was already filled during the current menu showing, so
            // it is not filled a second time.
            if (tsmIconCatHide.Tag == null)
            {
                return;
            }
            if (iconPageGroup.LastSelected == null || !(iconPageGroup.LastSelected.Tag is TNDataCategory))
            {
                return;
            }
            // Marks the submenu as filled and hides the placeholder. cms_Opening undoes both the
            // next time the menu opens.
            tsmIconCatHide.Tag = null;
            tsmIconCatHide.Visible = false;
            long pCatLocalId = (iconPageGroup.LastSelected.Tag as TNDataCategory).PCatLocalId;
            // A parent id of zero or less marks a top-level folder. Only folders with a parent get
            // the "顶级" entry for moving back to the top.
            bool isTopCat = pCatLocalId > 0 ? false : true;
            long currLocalId = (iconPageGroup.LastSelected.Tag as TNDataCategory).CatLocalId;
            long proLocalId = -1;
            if ((iconPageGroup.LastSelected.Tag as TNDataCategory).Project != null)
            {
                proLocalId = (iconPageGroup.LastSelected.Tag as TNDataCategory).Project.ProjectLocalId;
            }
            List<ToolStripMenuItem> lsItem = new List<ToolStripMenuItem>();
            ToolStripMenuItem item = null;
            if (!isTopCat)
            {
                item = new ToolStripMenuItem();
                item.Text = "顶级";
                item.Tag = "Top";
                item.Click += tsmMoveCatTo_Click;
                lsItem.Add(item);
            }
            // Adds the folders the user may create in, limited to the selected folder's project
            // and leaving out the folder itself by its local id. A folder with no project passes
            // -1.
            List<ToolStripMenuItem> lsCreateItem = TNUtils.GetCreatePrivItem(TNDataUser.S.ProCatList, tsmMoveCatTo_Click, proLocalId, currLocalId);
            if (lsCreateItem != null)
            {
                lsItem.AddRange(lsCreateItem);
            }

            if (lsItem.Count > 0)
            {
                tsmMoveCatTo.DropDownItems.AddRange(lsItem.ToArray());
            }
            else
            {
                // With no destination at all, a disabled entry says so. Its Tag is null, so
                // clicking it would do nothing.
                tsmMoveCatTo.DropDownItems.Add(new ToolStripMenuItem("没有可以移动到的位置") { Enabled = false });
            }
        }

        private void tsmMoveCatTo_Click(object sender, EventArgs e)
        {
            // Closes the context menu before the move runs.
            cms.Hide();
            if ((sender as ToolStripMenuItem).Tag == null)
            {
                return;
            }
            if (iconPageGroup.LastSelected == null || !(iconPageGroup.LastSelected.Tag is TNDataCategory))
            {
                return;
            }
            TNListViewItem item = iconPageGroup.LastSelected;
            TNDataCategory cat = item.Tag as TNDataCategory;
            int deep = -1;
            long pCatLocalId = -1;
            // A folder target places the moved folder one level below it. For example, a target
            // with Deep 1 and local id 42 gives deep 2 and parent 42.
            if ((sender as ToolStripMenuItem).Tag is TNDataCategory)
            {
                deep = ((sender as ToolStripMenuItem).Tag as TNDataCategory).Deep + 1;
                pCatLocalId = ((sender as ToolStripMenuItem).Tag as TNDataCategory).CatLocalId;
            }
            // The "Top" tag moves the folder to the root: depth 0 and parent 0.
            if ((sender as ToolStripMenuItem).Tag.ToString() == "Top")
            {
                deep = 0;
                pCatLocalId = 0;
            }

            // A tag that is neither a folder nor "Top" leaves both values at -1, and nothing is
            // moved.
            if (deep == -1 && pCatLocalId == -1)
            {
                return;
            }
            try
            {
                MoveTo(cat, deep, pCatLocalId);
                // After a successful move the folder leaves the current view, folder totals are
                // recalculated over the cached list, and listeners are told that counts changed.
                iconPageGroup.Remove(item);
                TNUtils.CalculateTotalNums(TNDataUser.S.ProCatList);
                TNDataUser.S.NotifyCatNumChanged(2);
            }
            catch (TNException ex)
            {
                // A failed move is only written to the console. The item stays in the list.
                Console.WriteLine(ex.Message);
            }
        }
        private void tsmRename_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageGroup.LastSelected;
            if (item == null || !(item.Tag is TNDataCategory))
            {
                return;
            }

            // The dialog receives the whole list item. Only an OK result refreshes the shared
            // folder list.
            DialogResult result = new FrmUpdateCategoryAndTag(item).ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            if (item.Tag is TNDataCategory)
            {
                ValdeRixUtils.S.RefreshCatList(ETNDataType.Category);
            }
        }

        private void tsmMoveNoteTo_DropDownOpening(object sender, EventArgs e)
        {
            // Same fill-once protocol as the folder submenu: a null Tag means the entries are
            // already there for this menu showing.
            if (tsmIconNoteHide.Tag == null)
            {
                return;
            }
            tsmIconNoteHide.Tag = null;
            tsmIconNoteHide.Visible = false;

            TNHistory line = linePageGroup.CurrentHistory;
            if (line == null)
            {
                return;
            }
            TNDataProject pro = null;
            // The destination project comes from the current location: a folder's own project, or
            // the project of a search. Other locations leave it null, and no destinations are
            // added.
            if (line.LineType == ELineType.GroupCategory)
            {
                pro = (line.Data as TNDataCategory).Project;
            }
            else if (line.LineType == ELineType.GroupSearch)
            {
                pro = line.Project;
            }
            List<TNDataCategory> catList = TNDataUser.S.ProCatList;
            if (catList == null || catList.Count == 0 || pro == null)
            {
                return;
            }

            // Lists only folders in that project where the user has create permission. Each
            // entry's Tag holds its folder, and tsmMoveNoteTo_Click reads it.
            List<ToolStripMenuItem> lsItem = TNUtils.GetCreatePrivItem(catList, tsmMoveNoteTo_Click, pro.ProjectLocalId);

            // Layout is suspended while the entries are added and resumed once at the end.
            cms.SuspendLayout();
            tsmMoveNoteTo.DropDownItems.AddRange(lsItem.ToArray());
            cms.ResumeLayout(true);
        }

        private void tsmMoveNoteTo_Click(object sender, EventArgs e)
        {
            cms.Hide();
            if (!(sender is ToolStripMenuItem))
            {
                return;
            }
            List<TNListViewItem> lsItem = iconPageGroup.SelectedTNItems;

            // The target folder comes from the clicked entry's Tag. Entries without a folder tag,
            // or an empty selection, do nothing.
            TNDataCategory cat = (sender as ToolStripMenuItem).Tag as TNDataCategory;
            if (lsItem == null || lsItem.Count == 0 || cat == null)
            {
                return;
            }
            TNDataCategory currCat = null;
            TNHistory history = linePageGroup.CurrentHistory;
            if (history != null)
            {
                currCat = history.Data as TNDataCategory;
            }
            // Moving notes into the folder already being shown is refused with a message instead
            // of being sent to storage.
            if (currCat != null && currCat.CatLocalId == cat.CatLocalId)
            {
                FrmMsg.ShowNormal(R.Word[110]);
                return;
            }

            List<TNDataNote> lsNote = new List<TNDataNote>();
            // Only notes are collected. Any folders in the selection are neither moved nor removed
            // from the view.
            foreach (TNListViewItem item in lsItem)
            {
                if (item.Tag is TNDataNote)
                {
                    lsNote.Add(item.Tag as TNDataNote);
                }
            }

            try
            {
                new TNFactory().GetINote().ChangeBelongCategory(lsNote, cat);
                // Counts are adjusted note by note on each note's old folder, then once on the
                // target by the number of notes. For example, three notes from one folder give
                // that folder -1 three times and the target +3.
                lsNote.ForEach(note =>
                {
                    TNDataUser.S.AddCatNum(ref note.BelongCat, -1, false);
                });
                TNDataUser.S.AddCatNum(ref cat, lsNote.Count, true);
                ValdeRixUtils.S.NoteListChangeCat(cat, lsNote);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }

            // Removes the note items from the view in a single layout pass.
            iconPageGroup.SuspendLayout();
            for (int i = 0; i < lsItem.Count; i++)
            {
                if (lsItem[i].Tag is TNDataNote)
                {
                    iconPageGroup.Remove(lsItem[i]);
                }
            }
            iconPageGroup.ResumeLayout(true);
        }

        private void tsmSetProjectRead_Click(object sender, EventArgs e)
        {
            TNHistory line = linePageGroup.CurrentHistory;
            // Applies only while viewing a group's update log with a known project.
            if (line == null || line.LineType != ELineType.GroupLog || line.Project == null)
            {
                return;
            }
            DialogResult dialogResult = FrmMsg.ShowYesNo("此操作将清空此群组所有的更新提醒，并无法恢复，您确定要继续么");
            if (dialogResult != DialogResult.Yes)
            {
                return;
            }
            // After confirmation, marking every update as read is queued as a background task for
            // this project.
            TNTaskInfo task = new TNTaskInfo(ECmdType.ProjectSetLogRead, ECmdType.ProjectSetLogRead, ETNDataType.Project, line.Project.ProjectLocalId, line.Project.ProjectId, null, null);
            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
        }

        private void cmsLog_Opening(object sender, CancelEventArgs e)
        {
            // The log menu uses the same visibility rules as the main menu, so its view and edit
            // entries follow the selected note too.
            SetTsmItemEnable();
        }

        private void tsmItemViewNote_Click(object sender, EventArgs e)
        {
            // Both the main menu and the log menu send their view and edit entries to these two
            // handlers.
            ShowLastedNote();
        }

        private void tsmItemEditNote_Click(object sender, EventArgs e)
        {
            ShowLastedNote(true);
        }

        private void tsmCopyNoteLink_Click(object sender, EventArgs e)
        {
            // The entry is visible only when exactly one note is selected, as SetTsmItemEnable
            // decides.
            TNListViewItem item = iconPageGroup.LastSelected;
            if (item != null)
            {
                ValdeRixUtils.CopyNoteLink(item.Tag as TNDataNote);
            }
        }

        private void tsmNoteProperty_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageGroup.LastSelected;
            if (item != null)
            {
                ValdeRixUtils.ShowNoteProperty(item.Tag as TNDataNote);
            }
        }

        private void tsmCopyNote_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageGroup.LastSelected;
            // Nothing happens unless a listener exists and the last selected item is a note. The
            // listener receives the note's local id only after the user answers Yes.
            if (CopyNoteEvent != null && item != null && item.Tag is TNDataNote)
            {
                DialogResult result = FrmMsg.ShowYesNo("本篇笔记将被收藏到个人默认文件夹，是否继续？\r\n点击“是”，则在个人默认文件夹中创建笔记副本。");
                if (result == DialogResult.Yes)
                {
                    CopyNoteEvent((item.Tag as TNDataNote).NoteLocalId);
                }
            }
        }

        private void preViewDocument_EditNoteEvent(object sender, EventArgs e)
        {
            // The preview sends the note it is showing. The note opens in edit mode.
            TNDataNote note = sender as TNDataNote;
            if (note != null)
            {
                ValdeRixUtils.S.ShowNote(note.NoteLocalId, true);
            }
        }

        private void tsmSyncAllProject_Click(object sender, EventArgs e)
        {
            // The ids of -1 give this upload task no single project.
            TNTaskInfo task = new TNTaskInfo(ECmdType.SyncUploadAll, ECmdType.SyncUploadAll, ETNDataType.Project, -1, -1, null, null);

            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
        }

        private void tsmSync_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageGroup.LastSelected;
            TNTaskInfo task = null;
            // The entry's text was set by SetTsmItemEnable to match what is selected. A note
            // queues a download of that one note, with its project's local id.
            if (item != null && item.Tag is TNDataNote)
            {
                task = new TNTaskInfo(ECmdType.SyncDownOneNote, ECmdType.SyncDownOneNote, ETNDataType.Project,
                    (item.Tag as TNDataNote).NoteLocalId,
                    (item.Tag as TNDataNote).NoteId,
                    null, (item.Tag as TNDataNote).ProjectLocalId);
            }
            else if (item != null && item.Tag is TNDataCategory && (item.Tag as TNDataCategory).Project != null)
            {
                task = new TNTaskInfo(ECmdType.SyncDownOneCat, ECmdType.SyncDownOneCat, ETNDataType.Project,
                    (item.Tag as TNDataCategory).CatLocalId,
                    -1,
                    item.Tag as TNDataCategory,
                    (item.Tag as TNDataCategory).Project.ProjectLocalId);
            }
            if (task != null)
            {
                TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            }
        }

        void tsmShareToEmail_Click(object sender, EventArgs e)
        {
            TNListViewItem item = iconPageGroup.LastSelected;
            if (item != null && item.Tag is TNDataNote)
            {
                ValdeRixUtils.S.ShareNoteToEmail((item.Tag as TNDataNote).NoteLocalId);
            }
        }

        private void tsmJoinGroup_Click(object sender, EventArgs e)
        {
            // If a join window is already open and not being disposed, it is brought forward
            // instead of opening a second one.
            foreach (Form form in Application.OpenForms)
            {
                if (!form.Disposing && !form.IsDisposed && form is FrmJoinProject)
                {
                    form.Activate();
                    form.Focus();
                    return;
                }
            }
            new FrmJoinProject().Show();
        }

        private void tsmCreateGroup_Click(object sender, EventArgs e)
        {
            // Creating a group happens on the web site through ValdeRixUtils.LoginWeb.
            ValdeRixUtils.LoginWeb("creategroup");
        }

        #endregion

        #region 按键

        private void btnGroupNewNote_Click(object sender, EventArgs e)
        {
            // Notes can only be created inside a folder. At the project root, and in search and
            // log views, this does nothing. The context menu's new-note entry also comes here.
            TNHistory line = linePageGroup.CurrentHistory;
            if (line == null || line.LineType != ELineType.GroupCategory)
            {
                return;
            }
            NewNote(line.Data as TNDataCategory);
        }

        private void btnGroupNewCat_Click(object sender, EventArgs e)
        {
            TNHistory line = linePageGroup.CurrentHistory;
            if (line == null)
            {
                return;
            }
            switch (line.LineType)
            {
                case ELineType.Group:
                    // At the project root the new folder has no parent folder. Inside a folder,
                    // the current folder becomes its parent. The handler is attached to each
                    // dialog, and the using block disposes the dialog afterwards.
                    using (FrmNewCatAndTag frm = new FrmNewCatAndTag("Category", null, line.Data as TNDataProject))
                    {
                        frm.AppendCatEvent += new AppendCatHandler(frm_AppendCatEvent);
                        frm.ShowDialog();
                    }
                    break;
                case ELineType.GroupCategory:
                    using (FrmNewCatAndTag frm = new FrmNewCatAndTag("Category", line.Data as TNDataCategory, (line.Data as TNDataCategory).Project))
                    {
                        frm.AppendCatEvent += new AppendCatHandler(frm_AppendCatEvent);
                        frm.ShowDialog();
                    }
                    break;
            }
        }

        /// <summary>
        /// 创建新文件夹
        /// </summary>
        /// <param name="cat"></param>
        private void frm_AppendCatEvent(TNDataCategory cat,TNDataCategory pCat)
        {
            // Runs when the new-folder dialog reports a new folder. The folder is saved first,
            // then added to the user's cached data.
            try
            {
                TNFactory factory = new TNFactory();
                factory.GetICategory().AddCategory(cat);
                TNDataUser.S.AddUserCat(cat, 1);

                // The tile is added only when the folder belongs in the current view. That means a
                // null parent while at a project root, or a parent whose local id matches the
                // folder being shown; for example, inside folder 7, a new folder whose parent is 7
                // appears.
                TNHistory line = linePageGroup.CurrentHistory;
                //只有在当前位置需要显示这个新建的文件夹的时候才显示
                if ((line.LineType == ELineType.Group && pCat == null) ||
                    (line.LineType == ELineType.GroupCategory && line.Data is TNDataCategory && pCat != null && (line.Data as TNDataCategory).CatLocalId == pCat.CatLocalId))
                {
                    iconPageGroup.AddItem(new TNListViewItem(cat, EIconType.Category));
                }
            }
            catch (Exception ex)
            {
                // Any failure is only written to the console, so the view is left unchanged.
                Console.WriteLine(ex.Message);
            }
        }

        private void btnGroupDel_Click(object sender, EventArgs e)
        {
            // An empty selection returns before the confirmation dialog appears.
            List<TNListViewItem> lsItem = iconPageGroup.SelectedTNItems;
            if (lsItem.Count == 0)
            {
                return;
            }
            DialogResult result = FrmMsg.ShowYesNo("您是否要删除所选内容？");
            if (result != DialogResult.Yes)
            {
                return;
            }
            TNFactory factory = new TNFactory();

            DeleteCatAndNote(lsItem, factory);

            // After the delete, the note that moved into the previously previewed slot is
            // previewed.
            SetNextNotePreView();
        }

        /// <summary>
        /// 删除文件夹，并将文件夹下的笔记全部设置为已删除
        /// </summary>
        /// <param name="lsItem"></param>
        /// <param name="factory"></param>
        private void DeleteCatAndNote(List<TNListViewItem> lsItem, TNFactory factory)
        {
            // Which items may be deleted depends on the current location. Without one, nothing is
            // deleted.
            TNHistory line = linePageGroup.CurrentHistory;
            if (line == null)
            {
                return;
            }
            List<TNDataNote> lsNote = new List<TNDataNote>();
            List<TNDataCategory> lsCat = new List<TNDataCategory>();
            bool isFlushCat = false;
            bool isFlushNote = false;
            bool priv = false;
            // Notes may only be deleted when the current location is a folder with delete
            // permission. Folders are checked one by one against their own permission.
            if (line.Data is TNDataCategory && (line.Data as TNDataCategory).DeletePriv == 1)
            {
                priv = true;
            }
            // Items that fail their check are skipped without a message. For example, with one
            // folder without delete permission and two notes in a deletable folder selected, only
            // the two notes are deleted.
            lsItem.ForEach(item =>
            {
                if (item.Type == EIconType.Category && (item.Tag as TNDataCategory).DeletePriv == 1)
                {
                    lsCat.Add(item.Tag as TNDataCategory);
                }
                else if (item.Type == EIconType.Note && priv)
                {
                    lsNote.Add(item.Tag as TNDataNote);
                }
            });
            if (lsNote.Count > 0)
            {
                isFlushNote = true;
                try
                {
                    // Notes are marked deleted in one call, then each note's folder count drops by
                    // one. A storage error is shown with any leading '$' removed.
                    factory.GetINote().SetFalseNoteList(lsNote);
                    lsNote.ForEach(note =>
                    {
                        TNDataUser.S.AddCatNum(ref note.BelongCat, -1, false);
                    });
                }
                catch (TNException ex)
                {
		            FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
                }
                //关闭已打开的窗体
                List<Int64> lsNoteID = lsNote.ConvertAll<Int64>(temp => { return temp.NoteLocalId; });
                // Windows opened for these notes are closed even when marking them deleted failed.
                ValdeRixUtils.S.CloseForm(lsNoteID);
            }
            if (lsCat.Count > 0)
            {
                isFlushCat = true;
                foreach (TNDataCategory item in lsCat)
                {
	                try
	                {
                        // Folders are deleted one at a time. An error on one folder is shown, and
                        // the loop carries on with the next.
                        factory.GetICategory().DelMoreProjectCategory(item);
	                }
	                catch (TNException ex)
                    {
		                FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
	                }
                }
                // After folder deletions, the user's full data is reloaded from storage, so the
                // caches match what is stored.
                factory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 2);
            }
            if (isFlushCat || isFlushNote)
            {
                // Runs only when something was attempted: it reloads the current location,
                // previews the next note and raises a count-change notice.
                ReDownload();
                SetNextNotePreView();
                TNDataUser.S.NotifyCatNumChanged(2);
            }
        }

        private void btnSmall_Click(object sender, EventArgs e)
        {
            // All three view-mode buttons share this handler. The sender picks the mode, and
            // anything that is neither btnBig nor btnList means Small.
            EIconMode mode = EIconMode.Small;
            if (sender.Equals(btnBig))
            {
                mode = EIconMode.Max;
            }
            else if (sender.Equals(btnList))
            {
                mode = EIconMode.Tile;
            }
            // Clicking the current mode does nothing. A change passes delay false to SetMode, so
            // the saved splitter distance is not restored, then reloads the list and previews its
            // first note.
            if (mode != iconPageGroup.IconMode)
            {
                SetMode(mode, false);
                ReDownload();
                SetFirstNotePreView();
                iconPageGroup.Focus();
            }
        }

        private void combRank_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = (sender as ComboBox).SelectedIndex;
            // Reverses the index formula used in SetSortParam: for index 5, the direction is 5 % 2
            // = 1 and the field is (5 - 1) / 2 = 2. Both are saved to the settings and the list
            // reloads in the new order.
            int sortType = index % 2;
            int sortField = (index - sortType) / 2;
            TNAppParam.UserSetting.SortFieldNoteList = (ESortField)sortField;
            TNAppParam.UserSetting.SortTypeNoteList = (ESortType)sortType;
            ReDownload();
            iconPageGroup.Focus();
        }
        #endregion

        #region 功能

        private void ControlEnable()
        {
            TNHistory history = linePageGroup.CurrentHistory;
            if (history == null)
            {
                // Without a current location, the buttons keep whatever state they already had.
                return;
            }
            switch (history.LineType)
            {
                case ELineType.Group:
                    // At a project root no note can be created, because notes need a folder.
                    // Creating a folder depends on the project's CreatePriv.
                    btnGroupNewNote.Enabled = false;
                    TNDataProject pro = history.Data as TNDataProject;
                    if (pro == null)
                    {
                        btnGroupNewCat.Enabled = false;
                        btnGroupDel.Enabled = false;
                        return;
                    }
                    // The project is checked against the current project list. If it has gone, the
                    // buttons are disabled instead of trusting the stale history entry.
                    pro = TNDataUser.S.UserProjectList.Find(temp =>
                    {
                        return temp.ProjectLocalId == pro.ProjectLocalId;
                    });
                    if (pro == null)
                    {
                        btnGroupNewCat.Enabled = false;
                        btnGroupDel.Enabled = false;
                        return;
                    }
                    btnGroupNewCat.Enabled = pro.CreatePriv == 1;
                    switch (iconPageGroup.SelectedTNItems.Count)
                    {
                        case 0:
                            btnGroupDel.Enabled = false;
                            break;
                        case 1:
                            TNListViewItem item = iconPageGroup.LastSelected;
                            if (item == null)
                            {
                                btnGroupDel.Enabled = false;
                                break;
                            }
                            if (item.Tag is TNDataCategory)
                            {
                                // A single selected item can be deleted only if it is a folder
                                // with DeletePriv 1.
                                btnGroupDel.Enabled = (item.Tag as TNDataCategory).DeletePriv == 1;
                            }
                            else
                            {
                                btnGroupDel.Enabled = false;
                            }
                            break;
                        default:
                            // Several selected items always enable delete here. DeleteCatAndNote
                            // then drops whatever the user may not delete.
                            btnGroupDel.Enabled = true;
                            break;
                    }
                    break;
                case ELineType.GroupCategory:
                    TNDataCategory cat = history.Data as TNDataCategory;
                    if (cat == null)
                    {
                        btnGroupNewNote.Enabled = false;
                        btnGroupNewCat.Enabled = false;
                        btnGroupDel.Enabled = false;
                        return;
                    }
                    // Permissions are read from the cached copy of the folder, not from the copy
                    // held by the history entry.
                    cat = TNDataUser.S.ProCatList.Find(c =>
                    {
                        return c.CatLocalId == cat.CatLocalId;
                    });
                    if (cat == null)
                    {
                        btnGroupNewNote.Enabled = false;
                        btnGroupNewCat.Enabled = false;
                        btnGroupDel.Enabled = false;
                        return;
                    }
                    btnGroupNewCat.Enabled = cat.CreatePriv == 1;
                    btnGroupNewNote.Enabled = cat.CreatePriv == 1;
                    switch (iconPageGroup.SelectedTNItems.Count)
                    {
                        case 0:
                            btnGroupDel.Enabled = false;
                            break;
                        case 1:
                            TNListViewItem item = iconPageGroup.LastSelected;
                            if (item == null)
                            {
                                btnGroupDel.Enabled = false;
                                break;
                            }
                            switch (item.Type)
                            {
                                case EIconType.Note:
                                    // A single note can be deleted when the containing folder
                                    // grants delete permission. A single folder needs its own
                                    // permission.
                                    btnGroupDel.Enabled = cat.DeletePriv == 1;
                                    break;
                                case EIconType.Category:
                                    if (item.Tag is TNDataCategory && (item.Tag as TNDataCategory).DeletePriv == 1)
                                    {
                                        btnGroupDel.Enabled = true;
                                    }
                                    else
                                    {
                                        btnGroupDel.Enabled = false;
                                    }
                                    break;
                            }
                            break;
                        default:
                            // Several items can be deleted only if all of them are notes and the
                            // containing folder grants delete permission. A mixed selection
                            // disables delete.
                            if (iconPageGroup.SelectedTNItems.TrueForAll(s => s.Type == EIconType.Note))
                            {
                                btnGroupDel.Enabled = cat.DeletePriv == 1;
                            }
                            else
                            {
                                btnGroupDel.Enabled = false;
                            }
                            break;
                    }
                    break;
                default:
                    // Search and log views, and any other location type, allow none of these
                    // actions.
                    btnGroupNewNote.Enabled = false;
                    btnGroupNewCat.Enabled = false;
                    btnGroupDel.Enabled = false;
                    break;
            }

        }

        private void DownloadByHistory(object sender)
        {
            // Reloads the list for a history entry without changing the breadcrumb. Unknown
            // location types leave the list as it is.
            switch ((sender as TNHistory).LineType)
            {
                case ELineType.Group:
                    // Project existence is checked by local id. The history's own project object
                    // is passed on, and DownloadByProject reads only its local id.
                    TNDataProject pro = TNDataUser.S.UserProjectList.Find(p => p.ProjectLocalId == ((sender as TNHistory).Data as TNDataProject).ProjectLocalId);
                    if (pro != null)
                    {
                        DownloadByProject((sender as TNHistory).Data as TNDataProject);
                    }
                    else
                    {
                        iconPageGroup.ClearControl();
                    }
                    break;
                case ELineType.GroupCategory:
                    // Folder locations are reloaded without checking that the folder still exists
                    // in the cache.
                    DownloadByCat((sender as TNHistory).Data as TNDataCategory);
                    break;
                case ELineType.GroupSearch:
                    TNDataProject proSearch = TNDataUser.S.UserProjectList.Find(p => p.ProjectLocalId == (sender as TNHistory).Project.ProjectLocalId);
                    if (proSearch != null)
                    {
                        // Search and log locations resolve their project through history.Project,
                        // and clear the list if it has gone.
                        DownLoadNoteListByKeyWords((sender as TNHistory).Data as String, proSearch, new TNPageInfo());
                    }
                    else
                    {
                        iconPageGroup.ClearControl();
                    }
                    break;
                case ELineType.GroupLog:
                    TNDataProject proLog = TNDataUser.S.UserProjectList.Find(p => p.ProjectLocalId == (sender as TNHistory).Project.ProjectLocalId);
                    if (proLog != null)
                    {
                        DownloadLog(proLog, new TNPageInfo());
                    }
                    else
                    {
                        iconPageGroup.ClearControl();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据关键字搜索
        /// </summary>
        /// <param name="keyWords"></param>
        private void DownLoadNoteListByKeyWords(String keyWords, TNDataProject project, TNPageInfo pag)
        {
            // Without a project, nothing is searched and the list is left as it is. A null page
            // argument becomes a default page.
            if (project == null)
            {
                return;
            }
            if (pag == null)
            {
                pag = new TNPageInfo();
            }
            try
            {
                List<TNDataNote> lsData = new TNFactory().GetIDownLoad().DownLoadNoteListByKeyWords(project.ProjectLocalId, keyWords,
                    TNDataUser.S.ProCatList, pag);
                // An empty result clears both the list and the preview.
                if (lsData == null || lsData.Count == 0)
                {
                    iconPageGroup.ClearControl();
                    preViewDocument.SetPreView(null, "");
                    return;
                }

                List<TNListViewItem> lsItem = lsData.ConvertAll<TNListViewItem>(note => new TNListViewItem(note, EIconType.Note));
                iconPageGroup.AddRange(lsItem, true);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        /// <summary>
        /// 显示群组的顶级文件夹
        /// </summary>
        private void DownloadByProject(TNDataProject pro)
        {
            List<TNDataCategory> lsCat = TNDataUser.S.ProCatList.FindAll(temp =>
            {
                // Top-level folders are those of this project whose parent local id is below 1.
                return temp.Project.ProjectLocalId == pro.ProjectLocalId && temp.PCatLocalId < 1;
            });
            if (lsCat == null)
            {
                lsCat = new List<TNDataCategory>();
            }
            iconPageGroup.AddRange(lsCat.ConvertAll<TNListViewItem>(cat => new TNListViewItem(cat, EIconType.Category)), true);
        }

        /// <summary>
        /// 显示文件夹下的子文件夹和笔记
        /// </summary>
        private void DownloadByCat(TNDataCategory category)
        {
            List<TNListViewItem> lsItem = new List<TNListViewItem>();
            // Subfolders come from the cache and notes from storage. Folders are added first, so
            // they come before notes in the list, and GetFirstNote skips past them.
            List<TNDataCategory> lsCat = TNDataUser.S.ProCatList.FindAll(cat => cat.PCatLocalId == category.CatLocalId);
            if (lsCat != null && lsCat.Count > 0)
            {
                lsItem.AddRange(lsCat.ConvertAll<TNListViewItem>(cat => new TNListViewItem(cat, EIconType.Category)));
            }
            List<TNDataNote> lsNote = new TNFactory().GetIDownLoad().DownLoadNoteListByCat(category, null, new TNPageInfo());
            if (lsNote != null && lsNote.Count > 0)
            {
                lsItem.AddRange(lsNote.ConvertAll<TNListViewItem>(note => new TNListViewItem(note, EIconType.Note)));
            }
            iconPageGroup.AddRange(lsItem, true);
        }

        /// <summary>
        /// 显示群组的更新日志
        /// </summary>
        private void DownloadLog(TNDataProject pro, TNPageInfo page)
        {
            // Log entries become LogNote items. EnterItem opens those like notes, but GetFirstNote
            // does not count them.
            List<TNDataNote> lsNote = new TNFactory().GetIDownLoad().DownLoadNoteListByProject(pro, TNDataUser.S.ProCatList, page);
            if (lsNote == null || lsNote.Count == 0)
            {
                // An empty log is passed as a null range, and the list treats that as empty.
                iconPageGroup.AddRange(null, true);
                return;
            }
            iconPageGroup.AddRange(lsNote.ConvertAll<TNListViewItem>(note => new TNListViewItem(note, EIconType.LogNote)), true);
        }

        private void ShowCategory(TNDataCategory cat)
        {
            DownloadByCat(cat);
            // Opening a folder adds one breadcrumb level below the current one.
            linePageGroup.Add(TNLineItem.CreateItem(cat, ELineType.GroupCategory));
        }

        private void ShowProject(TNDataProject pro)
        {
            // The breadcrumb is reset so it starts at this project, and its button is marked
            // Selected.
            DownloadByProject(pro);
            linePageGroup.ClearControl();
            linePageGroup.Add(TNLineItem.CreateItem(pro, ELineType.Group));
            SelectedProject(pro);
        }

        private void ShowLog(TNDataProject pro)
        {
            // The breadcrumb becomes the project followed by the log label, and the project's
            // button is marked Selected.
            DownloadLog(pro, new TNPageInfo());
            linePageGroup.ClearControl();
            List<TNLineItem> lsLine = new List<TNLineItem>();
            lsLine.Add(TNLineItem.CreateItem(pro, ELineType.Group));
            lsLine.Add(TNLineItem.CreateItem(R.Word[117], ELineType.GroupLog, pro));
            linePageGroup.AddRange(lsLine, true);
            SelectedProject(pro);
        }

        private void ShowKeyWordsNote(string keyWords)
        {
            TNHistory history = linePageGroup.CurrentHistory;
            TNDataProject project = null;
            if (history == null)
            {
                return;
            }
            // The project is found from whatever the current location is. For a folder location,
            // the search still covers the folder's whole project.
            switch (history.LineType)
            {
                case ELineType.GroupProject:
                    project = history.Data as TNDataProject;
                    break;
                case ELineType.GroupCategory:
                    project = (history.Data as TNDataCategory).Project;
                    break;
                case ELineType.GroupSearch:
                    project = history.Project;
                    break;
                case ELineType.Group:
                    project = history.Data as TNDataProject;
                    break;
                case ELineType.GroupLog:
                    project = history.Project;
                    break;
            }
            if (project == null)
            {
                return;
            }
            // The project is looked up again by local id. If it has left the user's list, the
            // breadcrumb and icon list are cleared.
            project = TNDataUser.S.UserProjectList.Find(p => p.ProjectLocalId == project.ProjectLocalId);
            if (project == null)
            {
                linePageGroup.ClearControl();
                iconPageGroup.ClearControl();
                return;
            }
            DownLoadNoteListByKeyWords(keyWords, project, new TNPageInfo());
            List<TNLineItem> lsLine = new List<TNLineItem>();
            lsLine.Add(TNLineItem.CreateItem(project, ELineType.Group));
            lsLine.Add(TNLineItem.CreateItem(keyWords, ELineType.GroupSearch, project));
            // The breadcrumb becomes the project followed by the search text, so clearing the
            // search can return to the last non-search entry.
            linePageGroup.AddRange(lsLine, true);
        }

        private void SelectedProject(TNDataProject project)
        {
            if (project == null)
            {
                return;
            }
            // Only the dynamic buttons in the left column can be found. When no button matches,
            // nothing is selected.
            TNProjectButton btn = FindProject(project.ProjectLocalId);
            if (btn != null)
            {
                btn.State = EButtonState.Selected;
            }
        }

        private TNProjectButton FindProject(long projectLocalId)
        {
            // A linear scan that compares each TNProjectButton's Tag project by local id. Other
            // child controls, such as the navigation panel, are skipped.
            for (int i = 0; i < pnlGroupLeftMain.Controls.Count; i++)
            {
                TNProjectButton btn = pnlGroupLeftMain.Controls[i] as TNProjectButton;
                if (btn != null)
                {
                    TNDataProject pro = btn.Tag as TNDataProject;
                    if (pro != null && pro.ProjectLocalId == projectLocalId)
                    {
                        return btn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 刷新群组的未读数
        /// </summary>
        private void RefreshUnreadCount(long projectLocalId)
        {
            try
            {
                TNProjectButton btn = FindProject(projectLocalId);
                if (btn == null || !(btn.Tag is TNDataProject))
                {
                    return;
                }
                // The count is recalculated from storage. The button is repainted only when the
                // value actually changed.
                int count = new TNFactory().GetIProject().CalculateUnreadNotesCount(projectLocalId);
                if ((btn.Tag as TNDataProject).UnreadCount != count)
                {
                    (btn.Tag as TNDataProject).UnreadCount = count;
                    btn.Invalidate();
                }
            }
            catch (TNException ex)
            {
                // A storage error is only written to the console, and the old count stays on the
                // button.
                Console.WriteLine(ex.ShowMsg);
            }
        }

        private void RefreshUnreadCount(TNProjectButton btn)
        {
            // A null button, or one without a project tag, is ignored. RefreshProjectLog relies on
            // this when the project has no button.
            if (btn == null || !(btn.Tag is TNDataProject))
            {
                return;
            }
            RefreshUnreadCount((btn.Tag as TNDataProject).ProjectLocalId);
        }

        private TNListViewItem GetFirstNote()
        {
            if (iconPageGroup.Items == null || iconPageGroup.Items.Count == 0)
            {
                return null;
            }
            // Returns the first item of type Note in list order. Folders and LogNote entries are
            // skipped, and null means there is none.
            foreach (TNListViewItem item in iconPageGroup.Items)
            {
                if (item != null && item.Type == EIconType.Note)
                {
                    return item;
                }
            }
            return null;
        }

        private void SetFirstNotePreView()
        {
            // There is no preview in Max mode, without a location, or in a log view. The preview
            // is cleared in those cases.
            if (iconPageGroup.IconMode == EIconMode.Max ||
                linePageGroup.CurrentHistory == null ||
                linePageGroup.CurrentHistory.LineType == ELineType.GroupLog)
            {
                preViewDocument.SetPreView(null, "");
                return;
            }
            TNListViewItem item = GetFirstNote();
            if (item != null && item.Tag is TNDataNote)
            {
                // Selecting the note highlights it in the list, and its index is remembered for
                // SetNextNotePreView.
                item.Selected = true;
                m_PreViewNoteIndex = iconPageGroup.Items.IndexOf(item);
                preViewDocument.SetPreView(item.Tag as TNDataNote, linePageGroup.SearchKey);
                return;
            }
            preViewDocument.SetPreView(null, "");
        }

        private void SetNextNotePreView()
        {
            if (iconPageGroup.IconMode == EIconMode.Max ||
                linePageGroup.CurrentHistory == null ||
                linePageGroup.CurrentHistory.LineType == ELineType.GroupLog)
            {
                m_PreViewNoteIndex = -1;
                preViewDocument.SetPreView(null, "");
                return;
            }
            // Reuses the remembered index. For example, after deleting the note at index 3, the
            // item now at index 3 is previewed. If the list shrank to three items, or that slot
            // holds a folder, the preview clears and the index resets to -1.
            if (m_PreViewNoteIndex > -1 && iconPageGroup.Items != null && iconPageGroup.Items.Count > m_PreViewNoteIndex)
            {
                TNListViewItem item = iconPageGroup.Items[m_PreViewNoteIndex] as TNListViewItem;
                if (item != null && item.Tag is TNDataNote)
                {
                    item.Selected = true;
                    preViewDocument.SetPreView(item.Tag as TNDataNote, linePageGroup.SearchKey);
                    return;
                }
            }
            m_PreViewNoteIndex = -1;
            preViewDocument.SetPreView(null, "");
        }

        /// <summary>
        /// 设置右键菜单项的显示
        /// </summary>
        private void SetTsmItemEnable()
        {
            TNListViewItem item = iconPageGroup.LastSelected;
            int count = iconPageGroup.SelectedCount;
            // A single selected note shows every note entry in both menus.
            if (count == 1 && item != null && item.Tag is TNDataNote)
            {
                TNDataNote note = item.Tag as TNDataNote;
                tssGroup1.Visible = true;
                tssGroup2.Visible = true;
                tsmItemLogViewNote.Visible = true;
                tsmItemViewNote.Visible = true;
                tsmCopyNoteLink.Visible = true;
                tsmNoteProperty.Visible = true;
                tsmCopyNote.Visible = true;
                tsmShareToEmail.Visible = true;
                TNDataCategory cat = null;
                if (note.BelongCat != null)
                {
                    // The note's folder is looked up in the cache to read its permissions. If it
                    // is not found, the edit entries are hidden.
                    cat = TNDataUser.S.ProCatList.Find(p => p.CatLocalId == note.BelongCat.CatLocalId);
                }
                if (cat != null)
                {
                    // Editing is allowed with write permission on the folder, or with create
                    // permission when the current user created the note.
                    bool canEdit = cat.WritePriv == 1 || (cat.CreatePriv == 1 && note.CreateUserId == TNDataUser.S.UserId);
                    tsmItemLogEditNote.Visible = canEdit;
                    tsmItemEditNote.Visible = canEdit;
                }
                else
                {
                    tsmItemLogEditNote.Visible = false;
                    tsmItemEditNote.Visible = false;
                }
                tsmSync.Visible = true;
                // The sync entry's caption comes from the resource table: one entry for a note and
                // another for a single folder.
                tsmSync.Text = R.Word[2504];
                return;
            }
            if (count == 1 && item != null && item.Tag is TNDataCategory)
            {
                tsmSync.Visible = true;
                tsmSync.Text = R.Word[2505];
            }
            else
            {
                // With no selection or several selected items, sync is hidden. Every note-only
                // entry is hidden below in any case that is not a single note.
                tsmSync.Visible = false;
            }
            tssGroup1.Visible = false;
            tssGroup2.Visible = false;
            tsmItemLogViewNote.Visible = false;
            tsmItemLogEditNote.Visible = false;
            tsmItemViewNote.Visible = false;
            tsmItemEditNote.Visible = false;
            tsmCopyNoteLink.Visible = false;
            tsmNoteProperty.Visible = false;
            tsmCopyNote.Visible = false;
            tsmShareToEmail.Visible = false;
        }

        private void ShowLastedNote(bool editState = false)
        {
            // Opens the last selected note through ValdeRixUtils.S.ShowNote, in edit mode when
            // asked. Folders and empty selections do nothing.
            TNListViewItem item = iconPageGroup.LastSelected;
            if (item == null || !(item.Tag is TNDataNote))
            {
                return;
            }
            ValdeRixUtils.S.ShowNote((item.Tag as TNDataNote).NoteLocalId, editState);
        }

        private void EnterItem(TNListViewItem item)
        {
            if (item == null)
            {
                return;
            }
            // A folder navigates into it. Notes and log entries open the note read-only.
            switch (item.Type)
            {
                case EIconType.Category:
                    ShowCategory(item.Tag as TNDataCategory);
                    break;
                case EIconType.LogNote:
                case EIconType.Note:
                    ValdeRixUtils.S.ShowNote((item.Tag as TNDataNote).NoteLocalId, false);
                    break;
            }
        }

        private void UpdateCat(TNDataCategory cat)
        {
            // Only a folder already shown as a tile is refreshed. Folders not in the current view
            // are ignored.
            TNListViewItem item = iconPageGroup.FindTNListViewItem(cat);
            if (item != null)
            {
                item.UpdateContent(cat);
            }
        }

        /// <summary>
        /// 显示左侧的群组列表
        /// </summary>
        private void ShowAllProject()
        {
            pnlGroupLeftMain.SuspendLayout();
            // Projects are keyed by local id, so a project listed twice gets only one button.
            Dictionary<long, TNDataProject> dic = new Dictionary<long, TNDataProject>();
            TNDataUser.S.UserProjectList.ForEach(pro =>
            {
                if (!dic.ContainsKey(pro.ProjectLocalId))
                {
                    dic.Add(pro.ProjectLocalId, pro);
                }
            });
            m_Group.Visible = dic.Count <= 0;
            for (int i = 0; i < pnlGroupLeftMain.Controls.Count; i++)
            {
                TNProjectButton btn = pnlGroupLeftMain.Controls[i] as TNProjectButton;
                if (btn != null && btn.Tag is TNDataProject)
                {
                    long proLocalId = (btn.Tag as TNDataProject).ProjectLocalId;
                    if (!dic.ContainsKey(proLocalId))
                    {
                        // Buttons whose project is gone are removed. The index steps back because
                        // RemoveAt shifts the remaining controls down.
                        pnlGroupLeftMain.Controls.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        // Buttons still wanted get the current project data. Their projects are
                        // removed from the dictionary, so only brand-new projects remain for the
                        // loop below.
                        btn.UpdateProject(dic[proLocalId]);
                        dic.Remove(proLocalId);
                    }
                }
            }
            List<TNProjectButton> lsButton = new List<TNProjectButton>();
            foreach (TNDataProject project in dic.Values)
            {
                TNProjectButton btn = new TNProjectButton();
                btn.Margin = new Padding(0, 2, 0, 2);
                btn.Size = new Size(143, 43);
                btn.Dock = DockStyle.Top;
                btn.StateChanged += new EventHandler(projectButton_StateChanged);
                btn.Click += new EventHandler(projectButton_Click);
                // New buttons are wired to the same click and selection handlers and share the
                // same skin and layout values.
                btn.Init(project, "pagegroup_project", "project_num", "pagecat_leftItem_background",
                    new Point(12, 12), new Point(38, 14), new Rectangle(177, 9, 25, 26));
                btn.ShowTip = true;
                lsButton.Add(btn);
            }
            pnlGroupLeftMain.Controls.AddRange(lsButton.ToArray());
            pnlGroupLeftMain.ResumeLayout(true);
        }

        private void MoveTo(TNDataCategory cat, int deep, long pCatLocalId)
        {
            TNFactory factory = new TNFactory();
            // The move is saved first. The in-memory copies are updated only after MoveParentID
            // returns, so a TNException leaves them untouched.
            factory.GetICategory().MoveParentID(cat, deep, pCatLocalId);
            cat.Deep = deep;
            cat.PCatLocalId = pCatLocalId;
            cat.State = ESyncState.Sync;
            cat.Index = -1;
            // The cached folder list may hold a different object for the same folder, so that copy
            // gets the new depth and parent as well.
            cat = TNDataUser.S.ProCatList.Find(temp =>
            {
                return temp.CatLocalId == cat.CatLocalId;
            });
            if (cat != null)
            {
                cat.Deep = deep;
                cat.PCatLocalId = pCatLocalId;
            }
            // Depths are reset in storage for the whole user's folders after the move.
            factory.GetICategory().ResetDeep(TNDataUser.S.UserLocalId);
        }
        #endregion

        #region 设置参数

        /// <summary>
        /// 设置界面参数
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="delay">是否恢复分隔位置和预览区状态</param>
        private void SetMode(EIconMode mode, bool delay = true)
        {
            // The button for the active mode is disabled and the other two are enabled. Min
            // disables none of them.
            switch (mode)
            {
                case EIconMode.Max:
                    btnBig.Enabled = false;
                    btnList.Enabled = true;
                    btnSmall.Enabled = true;
                    break;
                case EIconMode.Tile:
                    btnBig.Enabled = true;
                    btnList.Enabled = false;
                    btnSmall.Enabled = true;
                    break;
                case EIconMode.Small:
                    btnBig.Enabled = true;
                    btnList.Enabled = true;
                    btnSmall.Enabled = false;
                    break;
                case EIconMode.Min:
                    btnBig.Enabled = true;
                    btnList.Enabled = true;
                    btnSmall.Enabled = true;
                    break;
            }

            #region 修改布局
            bool isMin = mode == EIconMode.Min;
            // Min mode lays the list and preview side by side with the list panel fixed in size.
            // The other modes stack them vertically with neither panel fixed.
            split.FixedPanel = isMin ? FixedPanel.Panel1 : FixedPanel.None;
            // The splitter stays fixed while the list mode and orientation change, and is released
            // again afterwards.
            split.IsSplitterFixed = true;

            //设置显示模式
            iconPageGroup.SetMode(mode, false, 1);
            TNAppParam.UserSetting.IconMode1 = (int)mode;

            // Equality operators group from the left, so this reads (Orientation == Vertical) !=
            // isMin. Orientation changes only when it disagrees with the mode.
            if (split.Orientation == Orientation.Vertical != isMin)
            {
                split.Orientation = isMin ? Orientation.Vertical : Orientation.Horizontal;
            }
            // The preview toggle button appears only in Tile and Small modes.
            tnPanelEx.ButtonVisible = (mode != EIconMode.Max) && (mode != EIconMode.Min);
            split.IsSplitterFixed = false;
            // With delay set, the saved splitter distance and preview state are restored. Mode
            // changes made by a click skip this.
            if (delay)
            {
                SetSpliteDistance();
                tnPanelEx.UpDown = (EUpDownType)TNAppParam.UserSetting.TNPanelExUpDown;
            }
            // Max mode always collapses the preview. The other modes follow the toggle: Up expands
            // the preview and Down collapses it.
            if (mode == EIconMode.Max)
            {
                if (!split.Panel2Collapsed)
                {
                    split.Panel2Collapsed = true;
                }
            }
            else
            {
                if (tnPanelEx.UpDown == EUpDownType.Up)
                {
                    if (split.Panel2Collapsed)
                    {
                        split.Panel2Collapsed = false;
                    }
                }
                else
                {
                    if (!split.Panel2Collapsed)
                    {
                        split.Panel2Collapsed = true;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 将记事本列表 和 预览窗口 的分隔参数读取保存到配置文件
        /// </summary>
        /// <param name="sender"></param>
        private void GetSpliteDistance(object sender)
        {
            // The sender must be a SplitContainer. Its current distance is saved to the user
            // settings.
            TNAppParam.UserSetting.SplitterDistance = (sender as SplitContainer).SplitterDistance;
        }

        private void SetSpliteDistance()
        {
            try
            {
                // Assigning a distance outside the range the panels allow throws. The exception is
                // swallowed, so a bad saved value leaves the current layout in place.
                split.SplitterDistance = TNAppParam.UserSetting.SplitterDistance;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 更新UI

        public void ReDownload()
        {
            // Reloads the current location without changing the breadcrumb. Sorting, mode changes,
            // deletes and refreshes use it.
            TNHistory history = linePageGroup.CurrentHistory;
            if (history == null)
            {
                return;
            }
            DownloadByHistory(history);
        }

        public void UpdateNote(TNDataNote note)
        {
            TNListViewItem item = iconPageGroup.FindTNListViewItem(note);
            if (item != null)
            {
                // A note with a positive user local id gets its summary text regenerated and its
                // tile updated. Any other note's tile is removed from the list.
                if (note.UserLocalId > 0)
                {
                    note.SubContent = note.GetSubContent();
                    item.UpdateContent(note);
                }
                //如果转移到了别的文件夹
                else
                {
                    iconPageGroup.Remove(item);
                }
            }

            // The preview is updated with the note outside Max mode, whether or not the note is in
            // the list.
            if (iconPageGroup.IconMode != EIconMode.Max)
            {
                preViewDocument.UpdatePreView(note);
            }
        }

        /// <summary>
        /// 新建笔记
        /// </summary>
        /// <param name="cat"></param>
        public void NewNote(TNDataCategory cat)
        {
            // New notes need a folder inside a project with a positive local id. Otherwise nothing
            // is created.
            if (cat == null ||
                cat.Project == null ||
                cat.Project.ProjectLocalId < 1)
            {
                return;
            }
            TNDataNote note = new TNDataNote(true);
            note.AllowComment = 1;
            note.BelongCat = cat;
            note.ProjectLocalId = cat.Project.ProjectLocalId;
            TNFactory factory = new TNFactory();
            // The note is saved before its tile is added and its editor opened. The folder's note
            // count is raised afterwards.
            factory.GetINote().AddNote(note);
            iconPageGroup.AddItem(new TNListViewItem(note, EIconType.Note));
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, true);
            TNDataUser.S.AddCatNum(ref note.BelongCat, 1, true);
        }

        #endregion

        #region Page Function

        public void RefreshGroupUI()
        {
            // Nothing happens when no refresh is pending or the control is hidden. The flags stay
            // set, so the next visible call does the work.
            if (!RefreshUI || !Visible)
            {
                return;
            }
            if (!m_Loaded)
            {
                // Docked-top controls stack with the last-added one uppermost. Reversing the list
                // first makes the buttons appear in the list's own order, and the second Reverse
                // restores the shared list so index 0 below is its original first project.
                TNDataUser.S.UserProjectList.Reverse();
                ShowAllProject();
                TNDataUser.S.UserProjectList.Reverse();

                if (TNDataUser.S.UserProjectList.Count > 0)
                {
                    ShowProject(TNDataUser.S.UserProjectList[0]);
                }
                TNListViewItem item = GetFirstNote();
                if (item != null && item.Tag is TNDataNote)
                {
                    // On the first load the preview is set after a 600 delay, using the first note
                    // of the first project shown.
                    preViewDocument.DelaySetPreView(item.Tag as TNDataNote, 600);
                }
                else
                {
                    preViewDocument.DelaySetPreView(null, 600);
                }
            }
            else
            {
                if (m_RefreshNavigate)
                {
                    // Rebuilding the project column suppresses the automatic first-note preview.
                    m_SetPreView = false;
                    ShowAllProject();
                    m_SetPreView = true;
                }
                if (m_RefreshIconList)
                {
                    // When the breadcrumb data also changed, the breadcrumb refresh takes care of
                    // the reload. Otherwise the current location is reloaded and the preview
                    // refreshed.
                    if (m_RefreshLineList)
                    {
                        linePageGroup.RefreshLine(true);
                    }
                    else
                    {
                        ReDownload();
                        preViewDocument.RefreshPreView();
                    }
                }
                else if (m_RefreshLineList)
                {
                    // A breadcrumb-only refresh keeps the current preview, because the automatic
                    // first-note preview is suppressed.
                    m_SetPreView = false;
                    linePageGroup.RefreshLine(false);
                    preViewDocument.RefreshPreView();
                    m_SetPreView = true;
                }
            }

            // Every flag is cleared and the page is marked loaded, whichever branch ran.
            m_Loaded = true;
            m_RefreshNavigate = false;
            m_RefreshLineList = false;
            m_RefreshIconList = false;
        }

        public void IconListFocus()
        {
            iconPageGroup.Focus();
        }

        /// <summary>
        /// 刷新群组的更新日志
        /// </summary>
        public void RefreshProjectLog(TNDataProject pro)
        {
            TNProjectButton btn = null;
            if (pro != null)
            {
                // The unread count is refreshed for this project's button. A null project, or a
                // project without a button, is ignored by RefreshUnreadCount.
                btn = FindProject(pro.ProjectLocalId);
            }
            RefreshUnreadCount(btn);
            TNHistory history = linePageGroup.CurrentHistory;
            // The list reloads only while this project's log is the current view. When hidden, it
            // only sets RefreshIconList, and the next visible RefreshGroupUI reloads the log
            // through ReDownload.
            if (pro != null && history != null && history.LineType == ELineType.GroupLog && history.Project.ProjectLocalId == pro.ProjectLocalId)
            {
                if (!Visible)
                {
                    RefreshIconList = true;
                    return;
                }
                DownloadLog(pro, new TNPageInfo());
            }
        }

        /// <summary>
        /// 显示推送消息对应的群组日志和笔记
        /// </summary>
        public void ShowPushInfo()
        {
            // The push message names the project by server id, and the project is matched on
            // ProjectId, not on the local id. An unknown project is ignored.
            TNDataProject pro = TNDataUser.S.UserProjectList.Find(p => p.ProjectId == TNAppParam.PushInfo.projectId);
            if (pro == null)
            {
                return;
            }
            // The log is shown, and a background download of it is queued.
            ShowLog(pro);
            TNTaskInfo task = new TNTaskInfo(ECmdType.SyncDownProjectLog, ECmdType.SyncDownProjectLog, ETNDataType.Project, pro.ProjectLocalId, pro.ProjectId, null, null);
            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            // The pushed note is looked up by its server id for the current user. If it is already
            // in the log list, it is scrolled into view and selected.
            TNDataNote note = new TNFactory().GetINote().GetNoteByServerId(TNAppParam.PushInfo.noteId, TNDataUser.S.UserLocalId);
            if (note != null)
            {
                TNListViewItem item = iconPageGroup.FindTNListViewItem(note);
                if (item != null)
                {
                    item.EnsureVisible();
                    item.Selected = true;
                }
            }
        }

        public void ShowButton()
        {
            // Shows the preview toggle only in Tile and Small modes, matching SetMode.
            tnPanelEx.ButtonVisible = iconPageGroup.IconMode != EIconMode.Max && iconPageGroup.IconMode != EIconMode.Min;
        }

        public void CloseButton()
        {
            tnPanelEx.ButtonVisible = false;
        }

        #endregion
    }
}
