/*
 * Drives a page that shows the user's category tree on the left, a path bar with navigation
 * history, an icon list of categories, tags or notes, and a note preview. RefreshCatUI reads the
 * refresh flags. On first load it builds the tree, opens the default category and previews the
 * first note; on later calls it rebuilds only the tree, the path bar or the list. Navigation
 * records a TNHistory in linePageCat and navigates to it. DownloadByHistory turns a history's line
 * type into one of the loaders, each of which fills iconPageCat through AddRange. m_SetPreView is
 * cleared while the tree or path bar is rebuilt and set back to true afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.Framework;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    public partial class PageCat : UserControl
    {
        #region 公共变量属性
        /// <summary>
        /// Marks the icon list for reloading on the next RefreshCatUI call, which clears the flag
        /// again when it finishes.
        /// </summary>
        public bool RefreshIconList
        {
            get { return m_RefreshIconList; }
            set { m_RefreshIconList = value; }
        }

        /// <summary>
        /// Marks the left tree and path bar for rebuilding on the next RefreshCatUI call, which
        /// clears the flag when it finishes.
        /// </summary>
        public bool RefreshLineList
        {
            get { return m_RefreshLineList; }
            set { m_RefreshLineList = value; }
        }

        /// <summary>
        /// Reads true while either flag is set or before the first RefreshCatUI has completed, so
        /// the first call always builds the page. Setting it writes both flags to the same value
        /// but never touches m_Loaded, so assigning false cannot skip the first-load path.
        /// </summary>
        public bool RefreshUI { get { return m_RefreshLineList || m_RefreshIconList || !m_Loaded; } set { m_RefreshLineList = value; m_RefreshIconList = value; } }
        #endregion

        #region 事件
        /// <summary>
        /// Raised by NewNote after the note is stored and shown, with the note's local id, the
        /// category's local id and ETNDataType.None.
        /// </summary>
        public event AddNoteHandler AddNoteEvent
        {
            add { m_AddNoteHandler += value; }
            remove { m_AddNoteHandler -= value; }
        }

        /// <summary>
        /// Like AddNoteEvent, subscribers are combined into a private delegate field with += and
        /// removed with -=, so a handler subscribed twice runs twice.
        /// </summary>
        public event DeleteNoteHandler DeleteNoteEvent
        {
            add { m_DeleteNoteHandler += value; }
            remove { m_DeleteNoteHandler -= value; }
        }

        public event CopyNoteHandler CopyNoteEvent
        {
            add { m_CopyNoteHandler += value; }
            remove { m_CopyNoteHandler -= value; }
        }
        #endregion

        #region 私有变量
        private int m_PreViewNoteIndex = -1;  //预览到的笔记的Index
        /// <summary>
        /// ShowLeftCatList and the line-only branch of RefreshCatUI set this to false around their
        /// rebuild and back to true afterwards.
        /// </summary>
        private bool m_SetPreView = true;  //设置预览{当改变左侧的树的时候，可能会改变中间的笔记列表的内容，这时候不设置此选项。当笔记列表的内容确定后此值设为true}
        #endregion

        #region 构造
        /// <summary>
        /// Only builds the designer controls; skins, saved settings and event hooks are applied
        /// separately in InitUI.
        /// </summary>
        public PageCat()
        {
            InitializeComponent();
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 下载当前界面中
        /// </summary>
        public void ReDownload()
        {
            //刷行单个界面
            TNHistory currentHistory = linePageCat.CurrentHistory;
            // Returns without reloading when the path bar has no current entry.
            if (currentHistory == null) return;
            // Reloads the list for the current entry without resetting the path bar, because
            // DownloadByHistory passes false to the first-level loaders.
            DownloadByHistory(currentHistory);
        }

        /// <summary>
        /// 刷新目录界面的数据
        /// </summary>
        public void RefreshCatUI()
        {
            // Does nothing once the page has loaded and neither refresh flag is set.
            if (!RefreshUI) return;
            if (!m_Loaded)
            {
                //第一次运行程序的时候显示的界面
                ShowLeftCatList();
                //下载指定目录的笔记
                TNDataCategory defaultCat = TNDataUser.S.GetDefaultCat();
                // NavigateToCat returns at once for a null default category, so the list is not
                // filled by this step.
                NavigateToCat(defaultCat);
                //第一次加载选中的笔记
                TNListViewItem item = GetFirstNote();

                // If there is no first item or it does not carry a note, the preview is cleared
                // instead, with the same 600 delay argument.
                if (item != null && item.Tag is TNDataNote)
                    preViewDocument.DelaySetPreView((item.Tag as TNDataNote), 600);
                else
                    preViewDocument.DelaySetPreView(null, 600);

                // Marks the category view button as the active left-side view.
                btnViewCat.State = EButtonState.Checked;
            }
            else
            {
                //刷行单个界面
                if (m_RefreshIconList)
                {
                    // With both flags set, the tree is rebuilt and the path bar refreshed with
                    // true. With only RefreshIconList set, the current entry is reloaded and the
                    // preview refreshed, leaving the tree as it is.
                    if (m_RefreshLineList)
                    {
                        ShowLeftCatList();
                        linePageCat.RefreshLine(true);
                    }
                    else
                    {
                        ReDownload();
                        preViewDocument.RefreshPreView();
                    }
                }
                else if (m_RefreshLineList)
                {
                    ShowLeftCatList();
                    // m_SetPreView is false only for the RefreshLine(false) call, so the path-bar
                    // refresh runs under the rule in the field comment, and the preview is then
                    // refreshed once explicitly.
                    m_SetPreView = false;
                    linePageCat.RefreshLine(false);
                    m_SetPreView = true;
                    preViewDocument.RefreshPreView();
                }
            }
            // The flags are cleared after every branch, so a later call does nothing until a flag
            // is set again.
            m_Loaded = true;
            m_RefreshLineList = false;
            m_RefreshIconList = false;
        }

        /// <summary>
        /// 导航到指定的目录
        /// </summary>
        /// <param name="cat">目录</param>
        public void NavigateToCat(TNDataCategory cat)
        {
            if (cat == null) return;
            // Selects the category in the tree first, then adds a Category entry to the path bar's
            // history and navigates to that same entry.
            SelectCategory(cat, true);
            TNHistory history = new TNHistory(cat, ELineType.Category);
            linePageCat.LineHistory.AddHistory(history);
            linePageCat.NavigateLine(history);
        }

        /// <summary>
        /// 更新note
        /// </summary>
        /// <param name="note"></param>
        public void UpdateNote(TNDataNote note)
        {
            // A note missing from the list skips this block, but the preview below is still
            // updated.
            TNListViewItem item = iconPageCat.FindTNListViewItem(note);
            if (item != null)
            {
                // A note whose UserLocalId is 0 or less is removed from the list. Otherwise its
                // summary text is regenerated from its content before the item is redrawn.
                if (note.UserLocalId > 0)
                {
                    note.SubContent = note.GetSubContent();
                    item.UpdateContent(note);
                }
                else
                    iconPageCat.Remove(item);
            }
            // The preview follows the note in every icon mode except EIconMode.Three.
            if (iconPageCat.IconMode != EIconMode.Three)
            {
                preViewDocument.UpdatePreView(note);
            }
        }

        /// <summary>
        /// Returns null for a null category. Otherwise the note is stored through INote.AddNote,
        /// appended to the list, opened with ShowNote, and the category's count raised by 1. cat is
        /// passed by ref, so the id sent to AddNoteEvent is read from whatever AddCatNum leaves in
        /// it.
        /// </summary>
        public TNDataNote NewNote(TNDataCategory cat)
        {
            if (cat == null) return null;
            TNDataNote note = new TNDataNote(true);
            note.BelongCat = cat;
            new TNFactory().GetINote().AddNote(note);

            TNListViewItem item = new TNListViewItem(note, EIconType.Note);
            iconPageCat.AddItem(item);
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, true);
            TNDataUser.S.AddCatNum(ref cat, 1, true);

            if (m_AddNoteHandler != null)
                m_AddNoteHandler(note.NoteLocalId, cat.CatLocalId, ETNDataType.None);
            return note;
        }

        public void AddTag(TNDataTag tag)
        {
            TNHistory history = linePageCat.CurrentHistory;
            // Tag items are added only while the current entry is the top-level tag list. In any
            // other view, or for a null tag, the call does nothing.
            if (history == null || history.LineType != ELineType.TagFirst || tag == null)
                return;
            TNListViewItem item = new TNListViewItem(tag, EIconType.Tag);
            iconPageCat.AddItem(item);
        }

        public bool CatDirectory(TNDataCategory cat)
        {
            if (cat == null)
                return false;
            TNHistory history = linePageCat.CurrentHistory;
            // True only when the current entry is a Category entry for the same CatLocalId. For
            // example, viewing category 5 and passing category 5 gives true, while passing
            // category 6 gives false.
            if (history == null || history.LineType != ELineType.Category || (history.Data as TNDataCategory).CatLocalId != cat.CatLocalId)
                return false;
            return true;
        }

        /// <summary>
        /// 加载从Evernote中导出的笔记
        /// </summary>
        /// <param name="ls"></param>
        public void AddNoteListForImportEvernote(List<TNDataNote> ls)
        {
            // Null or empty input is ignored. Items are added with AddRange(…, false), unlike the
            // loaders, which pass true.
            if (ls == null || ls.Count == 0) return;
            List<TNListViewItem> noteItems = ls.ConvertAll<TNListViewItem>(note => { return new TNListViewItem(note, EIconType.Note); });
            iconPageCat.AddRange(noteItems, false);        
        }

        /// <summary>
        /// 选中列表的焦点
        /// </summary>
        public void IconListFocus()
        {
            iconPageCat.Focus();
        }

        /// <summary>
        /// 显示按钮
        /// </summary>
        public void ShowButton()
        {
            // The panel buttons show in every icon mode except Three and ListAll.
            tnPanelEx.ButtonVisible = iconPageCat.IconMode != EIconMode.Three && iconPageCat.IconMode != EIconMode.ListAll;
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        public void CloseButton()
        {
            tnPanelEx.ButtonVisible = false;
        }
        #endregion

        /// <summary>
        /// 获取目录的排序
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, int> GetCatIndex()
        {
            // Returns null for an empty tree. Otherwise each category or tag local id maps to its
            // position in a walk of the tree, and child nodes go to GetIndex with the same running
            // counter. Roots A, B and the recycle node with no children give A→0 and B→1. The
            // recycle node has a string Tag, so it gets no entry.
            if (tvCat.Nodes.Count == 0)
                return null;
            Dictionary<long, int> dict = new Dictionary<long, int>();
            int index = 0;
            foreach (TreeNode node in tvCat.Nodes)
            {
                if (node.Tag is TNDataCategory)
                {
                    // Category and tag ids share one dictionary, so a repeated id keeps the first
                    // index it received and does not advance the counter.
                    if (!dict.ContainsKey((node.Tag as TNDataCategory).CatLocalId))
                        dict.Add((node.Tag as TNDataCategory).CatLocalId, index++);
                    if (node.Nodes.Count > 0)
                        GetIndex(node.Nodes, dict, ref index);
                }
                else if (node.Tag is TNDataTag)
                {
                    if (!dict.ContainsKey((node.Tag as TNDataTag).TagLocalId))
                        dict.Add((node.Tag as TNDataTag).TagLocalId, index++);
                }
            }
            return dict;
        }

        #region 私有方法

        #region 界面相关方法
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitUI()
        {
            pnlCatLeft.Init("line_2", 4, 1, 100);
            btnCatNewNote.Init("btn_create_note", 4, 14, 14, new Point(31, 5), false);
            btnCatDel.Init("btn_delete", 4, 15, 15);

            btnCatDel.Enabled = false;

            btnCatNewCatTag.Init("btn_create_cat", 4, 38, -1, new Point(28, 5), false);
            pnlCatToolBar.BackgroundImage = TNSkin.S["min_toolbar_background"];
            pnlCatToolBar.BackgroundImageLayout = ImageLayout.Tile;

            // Each left-side view button gets a TNDataProject whose ProjectName is a localised
            // caption from R.Word.
            btnViewTop.Init(new TNDataProject() { ProjectName = R.Word[2503] }, "pagecat_lefttop", "", "", new Point(12, 12), new Point(38, 14), new Rectangle(133, 9, 25, 26));
            btnViewTop.BackgroundImage = TNSkin.S["pagecat_lefttop_background"];
            btnViewTop.BackgroundImageLayout = ImageLayout.Tile;

            btnViewCat.Init(new TNDataProject() { ProjectName = R.Word[2501] }, "pagecat_leftcat", "", "pagecat_leftItem_background", new Point(12, 12), new Point(38, 14), new Rectangle(133, 9, 25, 26));
            btnViewTag.Init(new TNDataProject() { ProjectName = R.Word[2502] }, "pagecat_lefttag", "", "pagecat_leftItem_background", new Point(12, 12), new Point(38, 14), new Rectangle(133, 9, 25, 26));
            btnViewPublic.Init(new TNDataProject() { ProjectName = R.Word[2500] }, "thumb_share", "", "pagecat_leftItem_background", new Point(12, 12), new Point(38, 14), new Rectangle(133, 9, 25, 26));

            pnlCatLeftBottom.BackColor = Color.FromArgb(238, 243, 247);
            tvCat.BackColor = Color.FromArgb(238, 243, 247);
            btnBig.Init("iconmode_big", 3, -1, 107);
            btnSmall.Init("iconmode_small", 3, -1, 108);
            btnList.Init("iconmode_list", 3, -1, 116);
            btnThreeCol.Init("iconmode_threecol", 3, -1, 128);

            // Minimum pane sizes in pixels. splitMain needs at least 172 + 660 = 832 pixels plus
            // the splitter width to honour both.
            split.Panel1MinSize = 240;
            splitMain.Panel1MinSize = 172;
            splitMain.Panel2MinSize = 660;

            iconPageCat.ShowTNGroup(); //显示分区信息
            //注册事件
            SetSortParam();
            // The sort combo is set in SetSortParam before its change handler is attached, so the
            // initial selection does not run combRank_SelectedIndexChanged.
            SetMode((EIconMode)TNAppParam.UserSetting.IconMode, true, false);

            // Handlers are attached before the saved splitter distance is applied, so applying it
            // may raise splitMain_SplitterMoved. Any exception here, such as one for a distance
            // outside the minimum sizes, is swallowed and the current layout kept.
            try
            {
                split.SplitterMoved += new SplitterEventHandler(split_SplitterMoved);
                splitMain.SplitterMoved += new SplitterEventHandler(splitMain_SplitterMoved);
                splitMain.SplitterDistance = TNAppParam.UserSetting.SplitterDistance1;
            }
            catch (Exception) { }

            // Subscribes to the shared TNDataUser.S instance, so count changes made through it
            // reach this page.
            TNDataUser.S.CatNoteNumChanged += new EventHandler(S_CatNoteNumChanged);
            TNDataUser.S.TagNoteNumChanged += new EventHandler(S_TagNoteNumChanged);
        }

        private void SetSortParam()
        {
            // The combo holds two entries per sort field, one per sort type, so index = field × 2
            // + type. For example, field 1 with type 1 selects index 3. A result past the end of
            // the list falls back to index 4.
            int sortIndex = (int)TNAppParam.UserSetting.SortFieldNoteList * 2 + (int)TNAppParam.UserSetting.SortTypeNoteList;
            if (sortIndex < combRank.Items.Count)
                combRank.SelectedIndex = sortIndex;
            else
                combRank.SelectedIndex = 4;
            combRank.SelectedIndexChanged += new EventHandler(combRank_SelectedIndexChanged);
        }

        /// <summary>
        /// 显示左侧的目录列表
        /// </summary>
        private void ShowLeftCatList()
        {
            m_SetPreView = false;
            //显示左侧目录

            List<TreeNode> nodes = null;
            long defaultCatId = -1;
            TreeNode seleNode = null;
            bool selectNode = false;
            // Only a category selection is restored. If the last selection was the recycle node or
            // nothing, defaultCatId stays -1 and no node is reselected.
            if (tvCat.LastSelectedNode != null && tvCat.LastSelectedNode.Tag is TNDataCategory)
            {
                selectNode = true;
                defaultCatId = (tvCat.LastSelectedNode.Tag as TNDataCategory).CatLocalId;
            }
            // GetTreeNodeList returns the node to reselect through seleNode. A null list is
            // replaced by an empty one so the recycle node is still added.
            nodes = TNUtils.GetTreeNodeList(TNDataUser.S.UserCatList, TNDataUser.S.GetDefaultCat(), defaultCatId, out seleNode);
            if (nodes == null)
                nodes = new List<TreeNode>();
            //加上最近删除笔记
            TreeNode node1 = new TreeNode() { Tag = "Recycle" };
            // The recycle node carries a string Tag rather than a data object, and its label
            // appends the trash count in parentheses.
            node1.Text = string.Format("{0}({1})", R.Word[44], TNDataUser.S.TrashNoteNum);
            node1.SelectedImageKey = "recycle.png";
            node1.ImageKey = "recycle.png";
            nodes.Add(node1);
            //加入TreeView
            tvCat.SuspendLayout();
            tvCat.Nodes.Clear();
            tvCat.Nodes.AddRange(nodes.ToArray());
            // Selection is restored while layout is suspended. Expansion happens after layout
            // resumes and runs whenever seleNode is not null, even if no selection was restored.
            if (selectNode)
            {
                tvCat.SetLastSelectedNode(seleNode, true);
                tvCat.SelectedNode = seleNode;
            }
            tvCat.ResumeLayout(true);
            if (seleNode != null) seleNode.Expand();
            m_SetPreView = true;
        }
        #endregion

        #region 数据
        /// <summary>
        /// 根据切换项下载数据
        /// </summary>
        /// <param name="flagLine">是否需要刷新界面路径</param>
        private void DownloadCatFirst(bool flagLine = true)
        {
            //先把目录列表添加到iconView的控件里
            List<TNDataCategory> list = TNDataUser.S.UserCatList.FindAll(cat => cat.PCatLocalId <= 0);
            // Lists only root categories, those with PCatLocalId of 0 or less.
            List<TNListViewItem> itemlist = list.ConvertAll<TNListViewItem>(cat => { return new TNListViewItem(cat, EIconType.Category); });
            iconPageCat.AddRange(itemlist, true);
            // With flagLine the path bar is cleared and restarted with the category-root item.
            // DownloadByHistory passes false, so the existing path stays.
            if (flagLine)
            {
                linePageCat.ClearControl();
                linePageCat.Add(TNLineItem.CreateItem(R.Word[35], ELineType.CategoryFirst));
            }
        }

        private void DownloadTagFirst(bool flagLine = true)
        {
            TNDataUser TNUser = TNDataUser.S;
            //先把TAG列表添加到iconView的控件里
            List<TNDataTag> list = new TNFactory().GetIDownLoad().DownLoadFullTagList(TNUser.UserLocalId);
            // The user's tag list is emptied before refilling, so a null or empty download leaves
            // no tags in memory or in the list.
            TNUser.UserTagList.Clear();
            if (list != null && list.Count > 0)
                TNUser.AddUserTagRange(list);
            List<TNListViewItem> itemlist = TNUser.UserTagList.ConvertAll<TNListViewItem>(tag => { return new TNListViewItem(tag, EIconType.Tag); });
            iconPageCat.AddRange(itemlist, true);
            if (flagLine)
            {
                linePageCat.ClearControl();
                linePageCat.Add(TNLineItem.CreateItem(R.Word[36], ELineType.TagFirst));
            }
        }

        private void DownloadPublicFirst(bool flagLine = true)
        {
            List<TNListViewItem> itemlist = new List<TNListViewItem>();
            List<TNDataNote> downlist = new TNFactory().GetIDownLoad().DownLoadNoteListByOpen(TNDataUser.S.UserLocalId, new TNPageInfo(), TNDataUser.S.UserCatList, TNDataUser.S.UserTagList);
            // A null or empty download still calls AddRange, with an empty list.
            if (downlist != null && downlist.Count > 0)
            {
                itemlist.AddRange(downlist.ConvertAll<TNListViewItem>(note => { return new TNListViewItem(note, EIconType.Note); }));
            }
            iconPageCat.AddRange(itemlist, true);
            if (flagLine)
            {
                linePageCat.ClearControl();
                linePageCat.Add(TNLineItem.CreateItem(R.Word[2500], ELineType.PublicFirst));
            }
        }

        private void DownloadByCat(TNDataCategory category)
        {
            //先获取他下面的目录
            List<TNListViewItem> itemlist = new List<TNListViewItem>();
            // Child categories are placed before the notes. A null or empty note download still
            // shows the children.
            List<TNDataCategory> catList = TNDataUser.S.UserCatList.FindAll(cat => cat.PCatLocalId == category.CatLocalId);
            if (catList != null && catList.Count > 0)
            {
                itemlist.AddRange(catList.ConvertAll<TNListViewItem>(cat => { return new TNListViewItem(cat, EIconType.Category); }));
            }
            List<TNDataNote> downlist = new TNFactory().GetIDownLoad().DownLoadNoteListByCat(category, TNDataUser.S.UserTagList, new TNPageInfo());
            if (downlist != null && downlist.Count > 0)
            {
                itemlist.AddRange(downlist.ConvertAll<TNListViewItem>(note => { return new TNListViewItem(note, EIconType.Note); }));
            }
            iconPageCat.AddRange(itemlist, true);
        }

        private void DownloadByTag(TNDataTag tag)
        {
            List<TNListViewItem> itemlist = new List<TNListViewItem>();
            List<TNDataNote> downlist = new TNFactory().GetIDownLoad().DownLoadNoteListByTag(tag, TNDataUser.S.UserTagList, TNDataUser.S.UserCatList, new TNPageInfo());
            if (downlist != null && downlist.Count > 0)
            {
                itemlist.AddRange(downlist.ConvertAll<TNListViewItem>(note => { return new TNListViewItem(note, EIconType.Note); }));
            }
            // A null or empty download still calls AddRange, with an empty list.
            iconPageCat.AddRange(itemlist, true);
        }

        private void ShowKeyWordsNote(string keyWords)
        {
            List<TNLineItem> lineItems = new List<TNLineItem>();
            lineItems.Add(TNLineItem.CreateItem(R.Word[35], ELineType.CategoryFirst));
            lineItems.Add(TNLineItem.CreateItem(keyWords, ELineType.Keywords));
            btnViewCat.State = EButtonState.Checked;
            // Results are loaded before the path bar is rebuilt as category root followed by the
            // keyword item.
            DownLoadNoteListByKeyWords(keyWords, new TNPageInfo());
            linePageCat.AddRange(lineItems, true);
        }

        private void ShowCategory(TNDataCategory cat)
        {
            DownloadByCat(cat);
            linePageCat.Add(TNLineItem.CreateItem(cat, ELineType.Category));
        }

        private void ShowTag(TNDataTag tag)
        {
            DownloadByTag(tag);
            linePageCat.Add(TNLineItem.CreateItem(tag, ELineType.Tag));
        }

        private void ShowRecycle()
        {
            DownLoadNoteListByRecycle(new TNPageInfo());
            TNHistory history = linePageCat.CurrentHistory;
            // When the path bar is already at the category root, only the recycle item is
            // appended. Otherwise the path is rebuilt as root then recycle.
            if (history != null && history.LineType == ELineType.CategoryFirst)
                linePageCat.Add(TNLineItem.CreateItem(R.Word[44], ELineType.Recycle));
            else
            {
                List<TNLineItem> lineItems = new List<TNLineItem>();
                lineItems.Add(TNLineItem.CreateItem(R.Word[35], ELineType.CategoryFirst));
                lineItems.Add(TNLineItem.CreateItem(R.Word[44], ELineType.Recycle));
                linePageCat.AddRange(lineItems, true);
            }
        }

        private void DownloadByHistory(object sender)
        {
            // Maps a history's line type to its loader. First-level loaders get false so the path
            // bar is left as it is, and any other line type leaves the list unchanged.
            switch ((sender as TNHistory).LineType)
            {
                case ELineType.PublicFirst: DownloadPublicFirst(false); break;
                case ELineType.CategoryFirst: DownloadCatFirst(false); break;
                case ELineType.TagFirst: DownloadTagFirst(false); break;
                case ELineType.Category: DownloadByCat((sender as TNHistory).Data as TNDataCategory); break;
                case ELineType.Tag: DownloadByTag((sender as TNHistory).Data as TNDataTag); break;
                case ELineType.Recycle: DownLoadNoteListByRecycle(new TNPageInfo()); break;
                case ELineType.Keywords: DownLoadNoteListByKeyWords((sender as TNHistory).Data as string, new TNPageInfo()); break;
                default: break;
            }
        }

        private void DownLoadNoteListByKeyWords(string keyWords, TNPageInfo pag)
        {
            // A null page info falls back to a new TNPageInfo.
            if (pag == null)
                pag = new TNPageInfo();
            try
            {
                List<TNDataNote> downlist = new TNFactory().GetIDownLoad().DownLoadNoteListByKeyWords(TNDataUser.S.UserLocalId, keyWords, TNDataUser.S.UserTagList, TNDataUser.S.UserCatList, pag);
                // No results clears both the list and the preview instead of calling AddRange.
                if (downlist == null || downlist.Count == 0)
                {
                    iconPageCat.ClearControl();
                    preViewDocument.SetPreView(null, "");
                    return;
                }
                List<TNListViewItem> itemlist = downlist.ConvertAll<TNListViewItem>(note => { return new TNListViewItem(note, EIconType.Note); });
                iconPageCat.AddRange(itemlist, true);
            }
            catch (TNException ex)
            {
                // Only TNException is caught and its ShowMsg shown in a message box; other
                // exceptions propagate to the caller.
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }
        #endregion
        #endregion
    }
}
