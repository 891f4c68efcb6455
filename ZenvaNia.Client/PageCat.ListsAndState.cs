/*
 * Holds the PageCat user control's helpers for the recycle-bin list, category moves, toolbar and
 * tree selection state, view-mode and splitter layout, the preview pane, count refreshes, export,
 * sharing and UI event handlers. Most methods read shared state: linePageCat.CurrentHistory
 * decides which buttons apply, iconPageCat holds the listed items and selection, and tvCat's last
 * selected node picks the category. TNDataUser.S supplies user data and counts, and
 * TNAppParam.UserSetting stores view mode, splitter distances and panel up/down state between
 * sessions. Selecting a tree node adds a navigation history entry, and m_SetPreView gates both
 * that reaction and first-note preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    public partial class PageCat : UserControl
    {
        #region 下载笔记列表
        /// <summary>
        /// 获取废纸篓可见的笔记列表
        /// </summary>
        /// <param name="pag">下载范围限定</param>
        void DownLoadNoteListByRecycle(TNPageInfo pag)
        {
            // A null range is replaced by a default TNPageInfo, so the download call always
            // receives a page range object.
            if (pag == null)
            {
                pag = new TNPageInfo();
            }

            // The list is created outside the try so that after a TNException, once the message is
            // shown, an empty list is still passed to iconPageCat.
            List<TNListViewItem> list = new List<TNListViewItem>();
            try
            {
                // The download takes the user's local id together with their tag and category
                // lists.
                List<TNDataNote> notes = new TNFactory().GetIDownLoad()
                    .DownLoadNoteListByRecycle(TNDataUser.S.UserLocalId, TNDataUser.S.UserTagList, TNDataUser.S.UserCatList, pag);
                if (notes != null && notes.Count > 0)
                {
                    // Each returned note becomes a Note-typed list item; a null or empty result
                    // leaves the list empty.
                    list.AddRange(notes.ConvertAll(note => new TNListViewItem(note, EIconType.Note)));
                }
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
            // Runs whether or not the download failed, so the view is refilled even with zero
            // items.
            iconPageCat.AddRange(list, true);
        }
        #endregion

        #region 笔记，类别的移动操作

        /// <summary>
        /// 移动类别
        /// </summary>
        void MoveTo(TNDataCategory cat, int deep, long pCatLocalId)
        {
            TNFactory factory = new TNFactory();
            // The stored move runs first; if it throws, none of the in-memory fields below change.
            factory.GetICategory().MoveParentID(cat, deep, pCatLocalId);

            //更新内存中的数据
            cat.Deep = deep;
            // Only the passed object gets the Modify state and an Index of -1; the cached list
            // entry below gets just depth and parent.
            cat.PCatLocalId = pCatLocalId;
            cat.State = ESyncState.Modify;
            cat.Index = -1;

            // The predicate runs before the assignment, so it compares against the moved
            // category's own id. A matching entry in UserCatList, which may be another instance,
            // is kept consistent. If none matches, cat becomes null and only the entry update is
            // skipped. ResetDeep then recomputes depths for all of the user's categories.
            cat = TNDataUser.S.UserCatList.Find(delegate(TNDataCategory temp)
            {
                return temp.CatLocalId == cat.CatLocalId;
            });
            if (cat != null)
            {
                cat.Deep = deep;
                cat.PCatLocalId = pCatLocalId;
            }

            //更新数据库里所有类别的层级
            factory.GetICategory().ResetDeep(TNDataUser.S.UserLocalId);
        }
        #endregion

        #region 菜单状态管理
        /// <summary>
        /// 设置按钮状态
        /// </summary>
        void EnableControl()
        {
            // A null history means nothing has been navigated yet, and both creation buttons end
            // up disabled.
            TNHistory history = linePageCat.CurrentHistory;
            if (history != null && history.LineType == ELineType.Recycle)
            {
                // Inside the recycle bin, neither a note nor a category or tag can be created.
                btnCatNewNote.Enabled = false;
                btnCatNewCatTag.Enabled = false;
            }
            else
            {
                //新建笔记按钮
                if (history == null || history.LineType != ELineType.Category)
                {
                    // New notes are allowed only while a category is shown.
                    btnCatNewNote.Enabled = false;
                }
                else
                {
                    btnCatNewNote.Enabled = true;
                }

                //新建类别标签
                if (history == null || history.LineType == ELineType.SearchCat
                    || history.LineType == ELineType.SearchTag || history.LineType == ELineType.SearchNote)
                {
                    // Search results and the no-history case disable creating a category or tag.
                    // Every other view enables it, including Tag and Category.
                    btnCatNewCatTag.Enabled = false;
                }
                else
                {
                    btnCatNewCatTag.Enabled = true;
                }
            }

            // Delete depends only on the selection count, so it stays enabled in the recycle bin
            // too.
            int selCount = iconPageCat.SelectedCount;

            //删除按钮
            btnCatDel.Enabled = selCount > 0;
        }
        #endregion

        #region TreeView 选择状态的操作
        /// <summary>
        /// 反选类别树结点
        /// </summary>
        void SelectCategory(TNDataCategory cat, bool flagExpandParent = false)
        {
            if (cat == null)
            {
                // A null category clears the tree selection.
                tvCat.SetLastSelectedNode(null, false);
                return;
            }
            // When the category has no node, node is null and the call below clears the selection,
            // as for a null category.
            TreeNode node = TNUtils.Search(tvCat.Nodes, cat);
            // Only the direct parent is expanded, and only when asked and still collapsed; higher
            // ancestors are left as they are.
            if (flagExpandParent && node != null && node.Parent != null && !node.Parent.IsExpanded)
            {
                node.Parent.Expand();
            }
            tvCat.SetLastSelectedNode(node, false);
        }
        /// <summary>
        /// 反选废纸篓
        /// </summary>
        void SelectRecycle()
        {
            // The recycle bin is taken to be the last root node, so the tree must have at least
            // one root node.
            TreeNode node = tvCat.Nodes[tvCat.Nodes.Count - 1];
            tvCat.SetLastSelectedNode(node, false);
        }
        /// <summary>
        /// 没有结点被选中
        /// </summary>
        void ClearSelected()
        {
            tvCat.SetLastSelectedNode(null, false);
        }
        #endregion

        #region ListView 加载模式的切换
        /// <summary>
        /// 设置视图模式
        /// </summary>
        /// <param name="mode">视图模式</param>
        /// <param name="delay">是否延迟设置分割条的距离</param>        
        void SetMode(EIconMode mode, bool delay = true, bool tagFirstFlag = false)
        {
            #region MyRegion
            // Exactly the button of the chosen mode is disabled so it cannot be chosen again. A
            // mode outside these four cases leaves all buttons unchanged.
            switch (mode)
            {
                case EIconMode.PreView:
                    btnBig.Enabled = false;
                    btnList.Enabled = true;
                    btnSmall.Enabled = true;
                    btnThreeCol.Enabled = true;
                    break;
                case EIconMode.List:
                    btnThreeCol.Enabled = true;
                    btnBig.Enabled = true;
                    btnList.Enabled = false;
                    btnSmall.Enabled = true;
                    break;
                case EIconMode.IconSmall:
                    btnThreeCol.Enabled = true;
                    btnBig.Enabled = true;
                    btnList.Enabled = true;
                    btnSmall.Enabled = false;
                    break;
                case EIconMode.ThreeCol:
                    btnBig.Enabled = true;
                    btnList.Enabled = true;
                    btnSmall.Enabled = true;
                    btnThreeCol.Enabled = false;
                    break;
            }
            #endregion
			
            // Only ThreeCol uses the side-by-side layout.
            bool searchList = (mode == EIconMode.ThreeCol);//切换状态
    
            // In ThreeCol the left panel keeps its size when the control resizes; other modes let
            // both panels scale.
            split.FixedPanel = searchList ? FixedPanel.Panel1 : FixedPanel.None;//分割条的位置
            // The splitter stays locked while mode and orientation change and is unlocked again
            // afterwards.
            split.IsSplitterFixed = true;
    
            iconPageCat.SetMode(mode, tagFirstFlag); //视图样式
            // The mode is stored as an int, so the next session can restore it.
            TNAppParam.UserSetting.IconMode = (int)mode;//记录视图样式
    
            // Orientation is written only when it differs. For example, going from List
            // (horizontal, searchList false) to ThreeCol gives false != true, so it switches to
            // vertical.
            if ((split.Orientation == Orientation.Vertical) != searchList)//切换分割条的方向
            {
                split.Orientation = searchList ? Orientation.Vertical : Orientation.Horizontal;
            }
			
			// The up/down toggle is shown only in List and IconSmall.
			tnPanelEx.ButtonVisible = ((mode != EIconMode.PreView) && (mode != EIconMode.ThreeCol));
			
            split.IsSplitterFixed = false;
            // With delay true, the saved splitter distance and up/down state are applied now; with
            // false, both keep their current values.
            if (delay)
            {
                SetSpliteDistance();
                tnPanelEx.UpDown = (EUpDownType)TNAppParam.UserSetting.TNPanelExUpDown;
            }

            // PreView always hides the lower panel and ThreeCol always shows it. The checks avoid
            // re-assigning a value that is already set.
            if (mode == EIconMode.PreView)
            {
                if (split.Panel2Collapsed == false)
                {
                    split.Panel2Collapsed = true;
                }
            }
            else if(mode == EIconMode.ThreeCol)
            {
                if (split.Panel2Collapsed == true)
                {
                    split.Panel2Collapsed = false;
                }

            }
            else
            {
                // In List and IconSmall the panel follows the toggle: only UpDown shows it, and
                // any other state collapses it.
                if (tnPanelEx.UpDown == EUpDownType.UpDown)
                {
                    if (split.Panel2Collapsed == true)
                    {
                        split.Panel2Collapsed = false;
                    }
                }
                else if (split.Panel2Collapsed == false)
                {
                    split.Panel2Collapsed = true;
                }
            }
        }

        /// <summary>
        /// 获取笔记视窗的分割条距离
        /// </summary>
        /// <param name="sender"></param>
        void GetSpliteDistance(object sender)
        {
            // The sender must be a SplitContainer; any other sender makes the cast yield null and
            // the read fail.
            TNAppParam.UserSetting.SplitterDistance = (sender as SplitContainer).SplitterDistance;
        }
        /// <summary>
        /// 设置笔记视窗的分割条距离
        /// </summary>
        void SetSpliteDistance()
        {
			try
			{
			// A saved distance outside what the container allows at its current size throws, and
			// is swallowed here, keeping the current distance.
			split.SplitterDistance = TNAppParam.UserSetting.SplitterDistance;
				
			}
			catch (Exception ex)
			{
				Console.WriteLine();
			}
        }
        #endregion

        #region 编辑笔记辅助方法

        /// <summary>
        /// 获取笔记列表中的第一条笔记记录
        /// </summary>
        TNListViewItem GetFirstNote()
        {
            // Returns the first Note-typed item, skipping categories and tags, or null when the
            // list has no notes.
            if (iconPageCat.Items == null || iconPageCat.Items.Count == 0)
            {
                return null;
            }
            foreach (TNListViewItem item in iconPageCat.Items)
            {
                if (item != null && item.Type == EIconType.Note)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 设置第一条笔记为预览状态
        /// </summary>
        void SetFirstNotePreView()
        {
            // Nothing is done unless previewing is enabled and the view is not PreView, where
            // SetMode keeps the preview panel collapsed.
            if (!m_SetPreView || iconPageCat.IconMode == EIconMode.PreView)
            {
                return;
            }
			TNListViewItem item = GetFirstNote();
			// The index is remembered so SetNextNotePreView can pick up from this position;
			// without a note, the preview is cleared with an empty search key.
			if (item != null && (item.Tag is TNDataNote))
			{
				item.Selected = true;
				m_PreViewNoteIndex = iconPageCat.Items.IndexOf(item);

				preViewDocument.SetPreView(item.Tag as TNDataNote, linePageCat.SearchKey);
			}
			else
			{
				preViewDocument.SetPreView(null,"");
			}
        }
        /// <summary>
        /// 列表向下移动1格
        /// </summary>
        void SetNextNotePreView() 
        {
            if (iconPageCat.IconMode == EIconMode.PreView)
            {
                //预览模式下笔记列表没有滚动条
                return;
            }

            // The stored index is clamped into 0..Count-1. With 5 items, an index of 7 becomes 4
            // and -1 becomes 0, so the item at that position is previewed.
            if (iconPageCat.Items != null && iconPageCat.Items.Count > 0)
            {
                if (iconPageCat.Items.Count <= m_PreViewNoteIndex)
                {
                    m_PreViewNoteIndex = iconPageCat.Items.Count - 1;
                }
                if (m_PreViewNoteIndex < 0)
                {
                    m_PreViewNoteIndex = 0;
                }
                TNListViewItem item = iconPageCat.Items[m_PreViewNoteIndex] as TNListViewItem;
                if (item != null && (item.Tag is TNDataNote))
                {
                    item.Selected = true;
                    preViewDocument.SetPreView(item.Tag as TNDataNote, linePageCat.SearchKey);
                    return;
                }
            }
            // An empty list, or a non-note at that position, resets the index to -1 and clears the
            // preview.
            m_PreViewNoteIndex = -1;//笔记列表首条记录不是笔记,
            preViewDocument.SetPreView(null, "");
        }
        #endregion

        #region 打开最后一个被选中的笔记
        /// <summary>
        /// 打开最后一个选中的笔记
        /// </summary>
        void ShowLastedNote(bool editState = false)
        {
            // Acts only when the last selected item is a note; anything else is ignored.
            TNListViewItem item = iconPageCat.LastSelected;
            if (item == null || !(item.Tag is TNDataNote))
            {
                return;
            }

			ValdeRixUtils.S.ShowNote((item.Tag as TNDataNote).NoteLocalId, editState, 0, 0);
        }
        #endregion

        #region 更新显示
        /// <summary>
        /// 用户类别统计更新，更新类别树中的类别显示
        /// </summary>
        /// <param name="cat">需要更新的类别</param>
        void UpdateTVCat(TNDataCategory cat)
        {
            TreeNode node = TNUtils.Search(tvCat.Nodes, cat);
            if (node != null)
            {
                // The label is the name followed by the count in parentheses, e.g. "Work(12)", and
                // is written only when it changes.
                string newLabel = string.Format("{0}({1})", cat.CatName, cat.TotalNoteNum);
                if (node.Text != newLabel)
                {
                    node.Text = newLabel;
                }
            }
        }
        /// <summary>
        /// 用户类别统计更新，更新类别列表中的相关项
        /// </summary>
        void UpdateIconItem(object tag)
        {
            // Items not in the current list are skipped, so counts refresh only for what is
            // visible.
            TNListViewItem item = iconPageCat.FindTNListViewItem(tag);
            if (item != null)
            {
                item.UpdateContent(tag);
            }
        }
        /// <summary>
        /// 更新导航栏中的项目
        /// </summary>
        void UpdateLineItem(object tag)
        {
            // The found item's Tag must be a TNHistory, because its line type and project are
            // passed back in.
            TNLineItem item = linePageCat.FindItem(tag, ETNDataType.Note);
            if (item != null)
            {
                item.UpdateLineItem(tag, (item.Tag as TNHistory).LineType, (item.Tag as TNHistory).Project);
            }
        }
        #endregion

        #region 类别列表双击
        /// <summary>
        /// 进入某个 Explorer 项
        /// </summary>
        /// <param name="item"></param>
        void EnterItem(TNListViewItem item)
        {
            if (item == null)
            {
                return;
            }
            // Categories and tags navigate into their content, notes open with the edit flag set,
            // and other types do nothing.
            switch (item.Type)
            {
				case EIconType.Category:
					ShowCategory(item.Tag as TNDataCategory);
                    break;
				case EIconType.Tag:
					ShowTag(item.Tag as TNDataTag);
                    break;
                case EIconType.Note:
					ValdeRixUtils.S.ShowNote((item.Tag as TNDataNote).NoteLocalId, true, 0, 0);
                    break;
            }
        }
        #endregion

        #region 网页方法
        /// <summary>
        /// 获取类别的 ID 值
        /// </summary>
        /// <param name="nodes">结点参数</param>
        /// <param name="dic">准备 ID 映射含有所有类别结点的字典</param>
        /// <param name="index"></param>
        void GetIndex(TreeNodeCollection nodes, Dictionary<long, int> dic, ref int index)
        {
            // Numbers category nodes depth-first in pre-order, with index passed by ref so
            // numbering continues across recursion. Roots A (children B, C) and D give A=0, B=1,
            // C=2, D=3.
            foreach (TreeNode node in nodes)
            {
                // A repeated id keeps its first number without using one up; non-category nodes
                // get no number, but their children are still walked.
                if (node.Tag is TNDataCategory && !dic.ContainsKey((node.Tag as TNDataCategory).CatLocalId))
                {
                    dic.Add((node.Tag as TNDataCategory).CatLocalId, index++);
                }
                if (node.Nodes.Count > 0)
                {
                    GetIndex(node.Nodes, dic, ref index);
                }
            }
        }
        #endregion

        #region 类别树拖拽状态的操作
        /// <summary>
        /// 记录拖拽状态下的拖拽对象,使拖拽对象有高亮的显示
        /// </summary>
        /// <param name="node">拖拽节点</param>
        void SetDragNode(TreeNode node)
        {
            // Repeating the same node changes nothing, so repeated drag-over events do not
            // repaint.
            if (m_DragNode == node)
            {
                return;//已经是拖拽状态下了
            }

            if (m_DragNode != null)
            {
                // The previous drag target returns to the tree's background colour before the new
                // one is highlighted.
                m_DragNode.BackColor = tvCat.BackColor;//重复拖到一个节点上
            }
            m_DragNode = node;

            if (m_DragNode != null)
            {
                m_DragNode.BackColor = SystemColors.Highlight;//拖到新的节点，提供高亮效果
            }
            else if (tvCat.LastSelectedNode != null)
            {
                // When the drag leaves all nodes, the last selected node is highlighted again,
                // since the reset above may have cleared its colour.
                tvCat.LastSelectedNode.BackColor = SystemColors.Highlight;//恢复下原来的选中的节点
            }
        }
        #endregion

        #region  笔记分享
        void ShareNoteWithJiathis(int type)
        {
            TNListViewItem item = iconPageCat.LastSelected;
            if (item == null || !(item.Tag is TNDataNote))
            {
                return;
            }
            // The share flag is read before the call so the note is saved only on a change.
            int oldshare = (item.Tag as TNDataNote).Share;
            long notelocalid = (item.Tag as TNDataNote).NoteLocalId;
			bool result = ValdeRixUtils.S.ShareNote(notelocalid, type, "");

            // Only a successful share of a note not yet shared sets Share to 1 and saves it; an
            // already shared note is not saved again.
            if (result && oldshare == 0)
            {
                (item.Tag as TNDataNote).Share = 1;
                ValdeRixUtils.S.SaveNote(item.Tag as TNDataNote, ETNDataType.Note);
            }
        }
        #endregion
		
        #region 导出
        /// <summary>
        /// 导出完成回调
        /// </summary>
        void FinishExport(TNDataExportLog log)
        {
            // A Result of 0 shows that the export is still running in the background, and no
            // summary is built.
            if (log.Result == 0)
            {
				TNAction.RunAction(ECmdType.ShowProgress, new object[] { "正在后台导出笔记,请稍后!" });
				return;
            }

            string errorInfo = "";
            string result = "导出笔记成功";
            // Any error changes the headline and appends the count. Exactly one error adds a hint
            // about the note title, and the output log is written.
            if (log.ErrorTimes > 0)
            {
                result = "导出笔记完成";
                string errorTip = "";
                if (log.ErrorTimes == 1)
                {
                    errorTip = "\r\n该错误有可能是由于笔记标题中含有特殊字符导致的!";
                }

                errorInfo = string.Format("\r\n导出笔记过程中发生了{0}个错误.{1}", log.ErrorTimes,errorTip);
                //记录日志
                new TNUtils().WriteLog(log.OutputLog, ELogType.ExportLogInfo, "ExportLog");
            }
            // Type 0 reports notes only and type 1 also reports attachments; any other type shows
            // no message.
            if (log.Type == 0)//导出笔记
            {
				TNAction.RunAction(ECmdType.ShowProgress, new object[] { string.Format("{0},共导出{1}篇笔记.{2}", result, log.ExportNoteNum, errorInfo) });
            }
            if (log.Type == 1) //导出笔记和附件
            {
				TNAction.RunAction(ECmdType.ShowProgress, new object[] { string.Format("{0},共导出{1}篇笔记,{2}个附件.{3}", result, log.ExportNoteNum, log.ExportAttNum, errorInfo) });
            }

        }
        /// <summary>
        /// 导出当前类别下的笔记
        /// </summary>
        /// <param name="type"></param>
        void ExportTo(int type)
        {
            // Export runs only when a category node is selected; FinishExport is the completion
            // callback.
            if (tvCat.LastSelectedNode == null || !(tvCat.LastSelectedNode.Tag is TNDataCategory))
            {
                return;
            }
            TNDataCategory cat = tvCat.LastSelectedNode.Tag as TNDataCategory;
            TNExport t = new TNExport();
            t.ExportTo(cat, type, FinishExport);
        }
        #endregion
        
        #region 事件回调
        private void PageCat_Load(object sender, EventArgs e)
        {
            // The input method is set before the UI is built.
            TNControlTools.SetIme(this);
            InitUI();
        }

        private void split_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The note-view splitter position is saved as the user moves it.
            GetSpliteDistance(sender);
        }

        private void splitMain_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The main splitter has its own setting, SplitterDistance1.
            TNAppParam.UserSetting.SplitterDistance1 = (sender as SplitContainer).SplitterDistance;
        }

        private void tnPanelEx_UpDownChangedEvent(object sender, EventArgs e)
        {
            // PreView and ThreeCol ignore the toggle because SetMode fixes the lower panel there,
            // and so does a hidden toggle.
            if (iconPageCat.IconMode == EIconMode.PreView || iconPageCat.IconMode == EIconMode.ThreeCol
                || !(sender as TNPanelEx).ButtonVisible)
            {
                return;
            }
            // Up collapses the lower panel; the state is saved for SetMode to restore.
            split.Panel2Collapsed = (sender as TNPanelEx).UpDown == EUpDownType.Up;
            TNAppParam.UserSetting.TNPanelExUpDown = (int)(sender as TNPanelEx).UpDown;
        }

        void S_CatNoteNumChanged(object sender, EventArgs e)
        {
            // The sender carries the list of categories whose note counts changed; a missing or
            // empty list does nothing.
            List<TNDataCategory> updateCatList = sender as List<TNDataCategory>;
            if (updateCatList == null || updateCatList.Count == 0)
            {
                return;
            }
            // Begin/EndUpdate group all label and item changes into one repaint per control.
            tvCat.BeginUpdate();
            iconPageCat.BeginUpdate();
            updateCatList.ForEach((cat) =>
            {
                // Categories with a positive project id are skipped, and only the others are
                // refreshed.
                if (cat.Project != null && cat.Project.ProjectLocalId > 0)
                {
                    return;
                }
                UpdateTVCat(cat);
                UpdateIconItem(cat);
            });

            //废纸篓笔记更新同步
            if (TNDataUser.S.TrashNoteNumChanged && tvCat.Nodes.Count > 1)
            {
                // The recycle bin is the last root node; the Count > 1 check requires another root
                // node besides it.
                TreeNode tNode = tvCat.Nodes[tvCat.Nodes.Count - 1];
                // The label is rewritten only when its "(n)" suffix no longer matches the trash
                // count, and the tooltip is updated with it.
                if (!tNode.Text.EndsWith(string.Format("({0})", TNDataUser.S.TrashNoteNum)))
                {
                    tNode.Text = string.Format("{0}({1})", R.Word[44], TNDataUser.S.TrashNoteNum);
                    tNode.ToolTipText = string.Format("{0}\r\n笔记总数:{1}", R.Word[44], TNDataUser.S.TrashNoteNum);
                }
            }

            tvCat.EndUpdate();
            iconPageCat.EndUpdate();
        }
        void S_TagNoteNumChanged(object sender, EventArgs e)
        {
            List<TNDataTag> updateTagList = sender as List<TNDataTag>;
            if (updateTagList == null || updateTagList.Count == 0)
            {
                return;
            }
            TNHistory history = linePageCat.CurrentHistory;
            // Tag counts are refreshed only while the list shows a tag view.
            if (history == null || history.LineType != ELineType.Tag)
            {
                return;
            }
            iconPageCat.BeginUpdate();
            updateTagList.ForEach((t) =>
            {
                UpdateIconItem(t);
            });
            iconPageCat.EndUpdate();
        }

        private void btnViewCat_Click(object sender, EventArgs e)
        {
            // One handler serves all three view buttons, each loading its own view with the flag
            // set to true.
            if (sender.Equals(btnViewCat))
            {
                DownloadCatFirst(true);
            }
            else if (sender.Equals(btnViewTag))
            {
                DownloadTagFirst(true);
            }
            else if (sender.Equals(btnViewPublic))
            {
                DownloadPublicFirst(true);
            }
        }

        private void btnViewTag_StateChanged(object sender, EventArgs e)
        {
            // Reacts only to a button becoming Selected. The previously active one is set back to
            // Normal, so only one stays Selected.
            if ((sender as TNProjectButton).State != EButtonState.Selected)
            {
                return;
            }
            if (m_ActiveButton != null && !sender.Equals(m_ActiveButton))
            {
                m_ActiveButton.State = EButtonState.Normal;
            }
            m_ActiveButton = sender as TNProjectButton;

            // The category view shows the tree with the tag and public buttons docked at the
            // bottom. The tag view hides the tree and docks its button on top, and the public view
            // docks both on top.
            if (m_ActiveButton.Equals(btnViewCat))
            {
                btnCatNewCatTag.Init("btn_create_cat", 4, 38, -1, new Point(28, 5), false);
                tvCat.Visible = true;
                btnViewPublic.Dock = DockStyle.Bottom;
                btnViewTag.Dock = DockStyle.Bottom;
                btnViewTag.BringToFront();
                tvCat.BringToFront();
            }
            else if (m_ActiveButton.Equals(btnViewTag))
            {
                btnCatNewCatTag.Init("btn_create_tag", 4, 39, -1, new Point(31, 5), false);
                tvCat.Visible = false;
                btnViewTag.Dock = DockStyle.Top;
                btnViewPublic.Dock = DockStyle.Bottom;
            }
            else if (m_ActiveButton.Equals(btnViewPublic))
            {
                btnCatNewCatTag.Init("btn_create_cat", 4, 38, -1, new Point(28, 5), false);
                tvCat.Visible = false;
                btnViewTag.Dock = DockStyle.Top;
                btnViewPublic.Dock = DockStyle.Top;
                btnViewPublic.BringToFront();
            }
        }

        private void tvCat_LastSelectedNodeChanged(object sender, TreeViewEventArgs e)
        {
            // Selection changes are ignored while previewing is disabled or when the node carries
            // no tag.
            if (!m_SetPreView || e == null || e.Node == null || e.Node.Tag == null)
            {
                return;
            }
            TNHistory history = null;
            // Category nodes open a Category history and the node whose tag reads "Recycle" opens
            // the recycle bin; other nodes add no history.
            if (e.Node.Tag is TNDataCategory)
            {
                history = new TNHistory(e.Node.Tag, ELineType.Category, null);
            }
            else if (e.Node.Tag.ToString() == "Recycle")
            {
                history = new TNHistory(R.Word[44], ELineType.Recycle, null);
            }
            if (history != null)
            {
                // The entry is added to the history before navigating to it.
                linePageCat.LineHistory.AddHistory(history);
                linePageCat.NavigateLine(history, true);
            }
        }

        private void tvCat_ShowContentMenuStripEvent(object sender, MouseEventArgs e)
        {
            // The context menu depends on the node type, and nothing appears without a selected,
            // tagged node.
            TreeNode node = tvCat.LastSelectedNode;
            if (node == null || node.Tag == null)
            {
                return;
            }
            if (node.Tag is TNDataCategory)
            {
                cmsCategory.Show(Control.MousePosition);
            }
            else if (node.Tag.ToString() == "Recycle")
            {
                // Item-specific entries are hidden for the bin node itself, and clearing is
                // enabled only when the trash holds notes.
                tsmRecycleViewNote.Visible = false;
                tssRecycle.Visible = false;
                tsmRevert.Visible = false;
                tsmRecycleNoteProperty.Visible = false;
                tsmClearRecycle.Enabled = TNDataUser.S.TrashNoteNum > 0;
                cmsRecycle.Show(Control.MousePosition);
            }
        }
        #endregion
    }
}
