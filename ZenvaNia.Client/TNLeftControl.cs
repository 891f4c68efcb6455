/*
 * Runs the left-hand navigation pane, where three tree views list the user's categories, tags and
 * recycle bin, each under a single root node built in the designer part, and a click on a node
 * asks the note list manager to load the matching notes. The Add*List methods rebuild the child
 * nodes from the user's lists and hook change handlers on each category, tag and on the user, so
 * that node captions follow later name and count changes. One field, mLastSelectedNode, is shared
 * by all three trees and marks the current choice: it is painted white while its tree has focus
 * and ColorLow otherwise. The one-shot mNeedDownLoad flag lets code change a selection without
 * starting a download, and the SplitContainer sizing methods fit the category and tag trees to
 * their content. Create, rename, delete and drag operations are stored through TNApp.Factory
 * before this control raises its public events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    public partial class TNLeftControl : UserControl
    {
        public TNLeftControl()
        {
            InitializeComponent();
            // Init must follow InitializeComponent, because it subscribes to pnlCatList and
            // pnlTagList and checks sort menu items, all of which the designer code creates.
            Init();
        }

        /// <summary>
        /// With categories present, expanding the root raises tvCat_AfterExpand, which refits the
        /// tree and updates the menu check and panel arrow; with none, there is nothing to show, so
        /// only the collapse check and the Down arrow are set.
        /// </summary>
        public void ExpandCat()
        {
            if (tvCat.Nodes[0].Nodes.Count > 0)
            {
                tvCat.Nodes[0].Expand();
            }
            else
            {
                tsmCollapseCat.Checked = true;
                pnlCatList.UpDown = EUpDownType.Down;
            }
        }

        /// <summary>
        /// Same logic as ExpandCat, applied to the tag root, its collapse menu item and its panel.
        /// </summary>
        public void ExpandTag()
        {
            if (tvTag.Nodes[0].Nodes.Count > 0)
            {
                tvTag.Nodes[0].Expand();
            }
            else
            {
                tsmCollapseTag.Checked = true;
                pnlTagList.UpDown = EUpDownType.Down;
            }
        }

        /// <summary>
        /// 开机启动时的处理逻辑
        /// 如果可以绑定到树节点则默认选择树节点
        /// </summary>
        public void SelectDefaultCat()
        {
            // GetNodeCount(true) counts the root as well as every child, so with the root and
            // three categories it returns 4 and the first category is selected.
            if (tvCat.GetNodeCount(true) >= 2)  //如果存在任何分类，即笔记在两条以上
            {
                tvCat.Height = tvCat.Height + 40; //调整下列表，让用户可以看到其他笔记集合

                tvCat.Focus();
                // Set to true so the AfterSelect raised by the assignment below loads that
                // category's notes instead of being skipped; AddCategoryList places the default
                // category first, so Nodes[0].Nodes[0] is the default one after a rebuild.
                mNeedDownLoad = true;
                tvCat.SelectedNode = tvCat.Nodes[0].Nodes[0];
                mLastSelectedNode = tvCat.SelectedNode;
            }
        }

        public void AddCategory(TNDataCategory category)
        {
            try
            {
                // The category is stored first; if AddCategory throws a TNException, its message
                // is shown and neither the handlers, the user list nor the tree are touched.
                TNApp.Factory.GetICategory().AddCategory(category);
                // These subscriptions let later changes reach category_CategoryCacheValueChanged
                // and category_CategoryDBValueChanged, which find this node again through its Tag.
                category.CategoryCacheValueChanged += mCatCacheValueChangedHandler;
                category.CategoryDBValueChanged += mCatDBValueChangedHandler;
                this.mUser.UserCatList.Add(category);

                this.SuspendLayout();
                TreeNode node = new TreeNode();
                // Captions use the "Name(count)" pattern, so a category named Work holding 3 notes
                // reads "Work(3)"; UpdateCategory and AddCategoryList build the same format.
                node.Text = string.Format("{0}({1})", category.CatName, category.CatNoteNum);
                node.ToolTipText = category.CatName;
                node.Tag = category;
                tvCat.Nodes[0].Nodes.Add(node);
                // The height only needs refitting while children are visible; setting
                // mIsExpandState lets the category tree grow into space the tag tree leaves unused
                // in Panel2.
                if (tvCat.Nodes[0].IsExpanded)
                {
                    mIsExpandState = true;
                    SetTvHeight(tvCat);
                }

                this.ResumeLayout(false);

                // Subscribers receive the new category together with the whole user list, after
                // the node is already in the tree.
                if (AddCategoryEvent != null) AddCategoryEvent(category, this.mUser.UserCatList);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.Message);
            }
        }

        //添加分类
        public void AddCategoryList()
        {            
            // The list is sorted in place with TNCategoryComparer, so the user's own list is
            // reordered as well; a null list yields an empty tree.
            List<TNDataCategory> catList = this.mUser.UserCatList;
            if (catList == null) catList = new List<TNDataCategory>();
            catList.Sort(new TNCategoryComparer());

            List<TreeNode> nodes = new List<TreeNode>();
            // -10 stands for "no category selected"; it is replaced by the previous category's
            // local id only when the last chosen node is a child of the category root.
            long catid = -10;
            if (this.mLastSelectedNode != null && this.mLastSelectedNode.Tag is TNDataCategory
                && this.tvCat.Nodes[0].Nodes.Contains(mLastSelectedNode))
            {
                catid = (this.mLastSelectedNode.Tag as TNDataCategory).CatLocalId;
            }
            foreach (TNDataCategory cat in catList)
            {
                TreeNode node = new TreeNode();
                node.Tag = cat;
                node.Text = string.Format("{0}({1})", cat.CatName, cat.CatNoteNum);
                node.ToolTipText = cat.CatName;
                // Every node is replaced on a rebuild, so the new node for the previously selected
                // category takes over as mLastSelectedNode and the old node's marking is cleared
                // to white.
                if (catid != -10 && catid == cat.CatLocalId)
                {
                    if (this.mLastSelectedNode != null)
                    {
                        this.mLastSelectedNode.BackColor = System.Drawing.Color.White;                        
                    }
                    this.mLastSelectedNode = node;
                }
                // The default category is moved to the front and drawn red, which is what
                // SelectDefaultCat relies on when it picks the first child.
                if (cat.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
                {
                    node.ForeColor = Color.Red;
                    nodes.Insert(0, node);
                }
                else
                {
                    nodes.Add(node);
                }
                // Removing before adding keeps exactly one subscription per handler, however often
                // the list is rebuilt for the same category objects.
                cat.CategoryDBValueChanged -= mCatDBValueChangedHandler;
                cat.CategoryDBValueChanged += mCatDBValueChangedHandler;
                cat.CategoryCacheValueChanged -= mCatCacheValueChangedHandler;
                cat.CategoryCacheValueChanged += mCatCacheValueChangedHandler;
            }
            {
                // Focus is captured before the nodes change, to decide later whether to restore
                // the real selection or only paint the remembered node.
                bool isFocused = this.tvCat.Focused;
                // The same remove-then-add pairing keeps a single link from the user's note count
                // to the root caption.
                this.mUser.UserTrueNoteNumChanged -= mUserTrueNoteNumChangedHandler;
                this.mUser.UserTrueNoteNumChanged += mUserTrueNoteNumChangedHandler;
                tvCat.SuspendLayout();
                tvCat.Nodes[0].Text = string.Format("全部笔记({0})", mUser.UserNoteNum);
                // mNeedDownLoad is consumed and reset by the next AfterSelect, so it is set again
                // before each step that may change the selection; clearing, refilling and
                // reselecting therefore never start a note download.
                this.mNeedDownLoad = false;
                tvCat.Nodes[0].Nodes.Clear();
                this.mNeedDownLoad = false;
                tvCat.Nodes[0].Nodes.AddRange(nodes.ToArray());
                if (isFocused)
                {
                    this.mNeedDownLoad = false;
                    // When the tree had focus the matching new node is reselected; otherwise it is
                    // only painted ColorLow, the same marking tvCat_Leave applies.
                    tvCat.SelectedNode = this.mLastSelectedNode;
                }
                else if (this.mLastSelectedNode != null)
                {
                    this.mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
                }
                tvCat.ResumeLayout(false);
            }
        }

        /// <summary> 
        /// 添加标签
        /// </summary>
        /// <param name="tag">添加的标签。</param>
        public void AddTag(TNDataTag tag)
        {
            try
            {
                // Same order as AddCategory: the tag is stored first, and on a TNException only
                // its ShowMsg text is shown and nothing else changes.
                TNApp.Factory.GetITag().AddTag(tag);
                tag.TagCacheValueChanged += mTagCacheValueChangedHandler;
                tag.TagDBValueChanged += mTagDBValueChangedHandler;
                this.mUser.UserTagList.Add(tag);
                this.SuspendLayout(); 
                TreeNode node = new TreeNode();
                node.Text = string.Format("{0}({1})", tag.TagName, tag.TagNoteNum);
                node.ToolTipText = tag.TagName;
                node.Tag = tag;
                tvTag.Nodes[0].Nodes.Add(node);
                // Unlike AddCategory, mIsExpandState is left alone, since only the category height
                // calculation reads it.
                if (tvTag.Nodes[0].IsExpanded)
                {
                    SetTvHeight(tvTag);
                }

                // ResumeLayout without an argument also performs the pending layout, unlike the
                // ResumeLayout(false) used in AddCategory.
                this.ResumeLayout();

                if (AddTagEvent != null) AddTagEvent(tag, this.mUser.UserTagList);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }            
        }

        /// <summary>
        /// 添加标签列表
        /// </summary>
        public void AddTagList()
        {
            // Tags come from TNApp.Singleton().UserCurrent instead of mUser and are sorted in
            // place with TNTagComparer; no tag is moved to the front, so the tree follows the
            // comparer's order exactly.
            List<TNDataTag> tagList = TNApp.Singleton().UserCurrent.UserTagList;
            if (tagList == null) tagList = new List<TNDataTag>();
            tagList.Sort(new TNTagComparer());

            List<TreeNode> nodes = new List<TreeNode>();
            // -10 marks "no tag selected", mirroring the category rebuild; it takes the tag's
            // local id only when the last chosen node is a child of the tag root.
            long tagid = -10;
            if (this.mLastSelectedNode!=null && this.mLastSelectedNode.Tag is TNDataTag
                && this.tvTag.Nodes[0].Nodes.Contains(mLastSelectedNode))
            {
                tagid = (this.mLastSelectedNode.Tag as TNDataTag).TagLocalId;
            }
            foreach (TNDataTag tag in tagList)
            {
                TreeNode node = new TreeNode();
                node.Tag = tag;
                node.Text = string.Format("{0}({1})", tag.TagName, tag.TagNoteNum);
                node.ToolTipText = tag.TagName;                

                nodes.Add(node);
                // As in AddCategoryList, the rebuilt node for the previously selected tag becomes
                // mLastSelectedNode and the old node loses its marking.
                if (tagid != -10 && tagid == tag.TagLocalId)
                {
                    if (this.mLastSelectedNode != null)
                    {
                        this.mLastSelectedNode.BackColor = System.Drawing.Color.White;
                    }
                    this.mLastSelectedNode = node;
                }
                // Remove-then-add keeps one subscription per handler across repeated rebuilds.
                tag.TagDBValueChanged -= mTagDBValueChangedHandler;
                tag.TagDBValueChanged += mTagDBValueChangedHandler;
                tag.TagCacheValueChanged -= mTagCacheValueChangedHandler;
                tag.TagCacheValueChanged += mTagCacheValueChangedHandler;
            }
            {
                bool isFocused = tvTag.Focused;
                tvTag.SuspendLayout();
                // Set before each step that can raise tvTag_AfterSelect, so the rebuild does not
                // reload the note list.
                this.mNeedDownLoad = false;
                tvTag.Nodes[0].Nodes.Clear();
                this.mNeedDownLoad = false;
                tvTag.Nodes[0].Nodes.AddRange(nodes.ToArray());

                // A focused tree gets its selection back; otherwise the remembered node is only
                // painted ColorLow.
                if (isFocused)
                {
                    this.mNeedDownLoad = false;
                    tvTag.SelectedNode = this.mLastSelectedNode;
                }
                else if (this.mLastSelectedNode != null)
                {
                    this.mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
                }
                tvTag.ResumeLayout(false);
            }
        }

        /// <summary>
        /// 添加回收站
        /// </summary>
        public void AddRecycleList()
        {
            // Only the root caption with the trash count is refreshed; the recycle tree never has
            // children.
            tvRecycle.Nodes[0].Text = string.Format("{0}({1})", "回收站", mUser.TrashNoteNum.ToString());
            tvRecycle.Nodes[0].Tag = "Recycle";
            // The recycle root's Tag is the string "Recycle", so this checks whether the recycle
            // bin was the last choice and keeps its ColorLow marking across refreshes.
            if (this.mLastSelectedNode!=null && this.mLastSelectedNode.Tag != null 
                && this.mLastSelectedNode.Tag.ToString() == "Recycle")
            {
                tvRecycle.Nodes[0].BackColor =TNAppParam.UserSetting.ColorLow;
            }
            else
            {
                tvRecycle.Nodes[0].BackColor = System.Drawing.Color.White;
            }
            // Remove-then-add keeps a single subscription to the trash count change.
            this.mUser.UserTrashNoteNumChanged -= this.mUserTrashNoteNumChangedHandler;
            this.mUser.UserTrashNoteNumChanged += this.mUserTrashNoteNumChangedHandler;
        }

        public void RefreshLeftListInvoke()
        {
            // When called from another thread, the method calls itself again on the control's
            // thread through Invoke with no arguments, so all tree work below runs on the thread
            // that owns the controls.
            if (this.InvokeRequired)
            {                
                this.Invoke(new RefreshLeftListHandler(this.RefreshLeftListInvoke), null);
            }
            else
            {
                this.SuspendLayout();
                // Each rebuild reassigns mLastSelectedNode only when the old node belonged to its
                // own tree, so the three calls do not disturb one another's selection.
                AddCategoryList();
                AddTagList();
                AddRecycleList();
                this.ResumeLayout();
            }
        }

        private void Init()
        {
            // The handlers are created once and kept in fields, so each -= in the rebuild methods
            // removes the same delegate an earlier += added.
            mCatCacheValueChangedHandler = new EventHandler(category_CategoryCacheValueChanged);
            mCatDBValueChangedHandler = new EventHandler(category_CategoryDBValueChanged);
            mTagCacheValueChangedHandler = new EventHandler(tag_TagCacheValueChanged);
            mTagDBValueChangedHandler = new EventHandler(tag_TagDBValueChanged);
            mUserTrueNoteNumChangedHandler = new EventHandler(CurrentUser_UserTrueNoteNumChanged);
            mUserTrashNoteNumChangedHandler = new EventHandler(mUser_UserTrashNoteNumChanged);
            // The panel arrows call back into pnlCatUpDownValueChanged and
            // pnlTagUpDownValueChanged to expand or collapse the matching tree.
            this.pnlCatList.UpDownValueChanged += pnlCatUpDownValueChanged;
            this.pnlTagList.UpDownValueChanged += pnlTagUpDownValueChanged;
            // Check marks are set from saved settings before either context menu can be opened.
            SetSortTsmItem();
        }

        /// <summary>
        /// Mirrors the four saved sort settings onto the menu check marks; a sort field matching
        /// none of the three values leaves every field item unchecked, while any sort type other
        /// than Asc checks the descending item.
        /// </summary>
        private void SetSortTsmItem()
        {
            ESortField sortField = TNAppParam.UserSetting.SortFieldCatList;
            if (sortField == ESortField.CreateTime)
            {
                tsmSortCatCreateTime.Checked = true;
            }
            else if (sortField == ESortField.Name)
            {
                tsmSortCatName.Checked = true;
            }
            else if (sortField == ESortField.NoteNum)
            {
                tsmSortCatNoteNum.Checked = true;
            }
            sortField = TNAppParam.UserSetting.SortFieldTagList;
            if (sortField == ESortField.CreateTime)
            {
                tsmSortTagCreateTime.Checked = true;
            }
            else if (sortField == ESortField.Name)
            {
                tsmSortTagName.Checked = true;
            }
            else if (sortField == ESortField.NoteNum)
            {
                tsmSortTagNoteNum.Checked = true;
            }
            ESortType sortType = TNAppParam.UserSetting.SortTypeCatList;
            if (sortType == ESortType.Asc)
            {
                tsmSortCatAsc.Checked = true;
            }
            else
            {
                tsmSortCatDesc.Checked = true;
            }
            sortType = TNAppParam.UserSetting.SortTypeTagList;
            if (sortType == ESortType.Asc)
            {
                tsmSortTagAsc.Checked = true;
            }
            else
            {
                tsmSortTagDesc.Checked = true;
            }
        }

        private void SetTvHeight(TreeView tv)
        {
            // Only the category tree drives the splitter: a height h from GetTvHeight puts the
            // splitter at h + mTvHeadHeight, while the tag tree just receives its new height.
            // Values are assigned only when they differ.
            int height = GetTvHeight(tv);
            if (tv == tvCat)
            {
                if (tvCat.Height != height)
                {
                    tvCat.Height = height;
                }
                // If setting SplitterDistance throws an InvalidOperationException, the message
                // goes to the console and the tree height set above stays.
                try
                {
                    if (split.SplitterDistance != height + mTvHeadHeight)
                    {
                        split.SplitterDistance = height + mTvHeadHeight;
                    }
                }
                catch(InvalidOperationException ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }
            else
            {
                if (tvTag.Height != height )
                {
                    tvTag.Height = height;
                }
            }
        }

        private int GetTvHeight(TreeView tv)
        {
            // A tree with no children or a collapsed root needs only its header, so mTvHeadHeight
            // is returned; otherwise the result is the smaller of the available space and the
            // space the nodes need.
            if (tv.Nodes.Count == 0 || tv.Nodes[0].Nodes.Count == 0
                || !tv.Nodes[0].IsExpanded)
            {
                return mTvHeadHeight;
            }
            int height = 0;

            if (tv == this.tvCat)
            {
                // Worked example with the default mTvHeadHeight of 28: a Panel1 height of 200
                // gives 172. With mIsExpandState, tvCat 100, Panel2 150 and tvTag 60 give 100 +
                // 150 - 60 - 28 = 162, so 172 stays.
                height = split.Panel1.Height - mTvHeadHeight;
                if (mIsExpandState)
                {
                    // Space the tag tree does not use in Panel2 counts toward the category tree,
                    // so the category list can push the splitter down; after a manual splitter
                    // move mIsExpandState is false and the limit is Panel1 alone.
                    int height2 = tv.Height + split.Panel2.Height - tvTag.Height - mTvHeadHeight;
                    if (height2 > height)
                    {
                        height = height2;
                    }
                }
            }
            else
            {
                height = split.Panel2.Height - mTvHeadHeight;
            }

            // The nodes need the last child's bottom edge plus 17: if it ends at y = 120 they need
            // 137, Math.Min(137, 172) returns 137, and SetTvHeight then puts the splitter at 137 +
            // 28 = 165.
            int othereHeight = tv.Nodes[0].Nodes[tv.Nodes[0].Nodes.Count - 1].Bounds.Bottom + 17;
            return Math.Min(othereHeight, height);
            
        }

        private TreeNode GetTreeNodeByPoint(TreeNodeCollection nodes, Point po)
        {
            // Returns null for a null or empty collection; otherwise searches depth first for the
            // node whose Bounds pass ContainsHeight for the point, descending into a node's
            // children when the node itself does not match.
            if (nodes == null || nodes.Count == 0)
            {
                return null;
            }
            // When the first node has children but is collapsed it is returned without testing the
            // point, so a collapsed root catches every click and drop on its tree.
            if (nodes[0].Nodes.Count > 0 && !nodes[0].IsExpanded)
            {                
                return nodes[0];
            }
            foreach (TreeNode nodeTemp2 in nodes)
            {
                if (nodeTemp2.Bounds.ContainsHeight(po))
                {
                    return nodeTemp2;
                }
                else if (nodeTemp2.Nodes.Count > 0)
                {
                    TreeNode nodeTemp = GetTreeNodeByPoint(nodeTemp2.Nodes, po);
                    if (nodeTemp != null)
                    {
                        return nodeTemp;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// These items only make sense on a real category; on the root node the menu keeps only new
        /// folder, sort and collapse.
        /// </summary>
        private void SetCmsCatItemVisible(bool bo)
        {
            this.tsmNewNote.Visible = bo;
            this.tsmRemoveCat.Visible = bo;
            this.tsmSetDefault.Visible = bo;
            this.tsmUpdateCat.Visible = bo;
            this.tssCat1.Visible = bo;            
        }

        /// <summary>
        /// On the tag root only new tag, sort and collapse stay visible.
        /// </summary>
        private void SetCmsTagItemVisible(bool bo)
        {            
            this.tsmUpdateTag.Visible = bo;
            this.tsmRemoveTag.Visible = bo;
            this.tsmRemoveUselessTag.Visible = bo;
        }

        private void UpdateCategory(TreeNode nodeCat, bool isExecSql)
        {
            if (nodeCat == null) return;
            // Nodes that are not direct children of the category root are ignored.
            int index = tvCat.Nodes[0].Nodes.IndexOf(nodeCat);
            if (index == -1) return;            
            TNDataCategory cat = (TNDataCategory)nodeCat.Tag;
            // With isExecSql the rename is stored through RenameCategory, the category is marked
            // NotSync and UpdateCategoryEvent is raised; the database change handler passes true,
            // the cache change handler false.
            if (isExecSql)
            {
                try
                {
                    TNApp.Factory.GetICategory().RenameCategory(cat);
                    cat.State = ESyncState.NotSync;
                    if (UpdateCategoryEvent != null)
                    {
                        UpdateCategoryEvent(cat, this.mUser.UserCatList);
                    }
                }
                catch (TNException ex)
                {
                    FrmMsg.ShowNormal(ex.Message);
                    // A failed store returns before the caption is touched, so the node keeps its
                    // old text.
                    return;
                }
            }
            tvCat.SuspendLayout();
            nodeCat.Text = string.Format("{0}({1})", cat.CatName, cat.CatNoteNum);
            nodeCat.ToolTipText = cat.CatName;
            // Red marks the default category, as in AddCategoryList; other categories get the
            // default text color back, which matters when the default moves elsewhere.
            if (cat.CatLocalId == this.mUser.DefaultCatLocalId)
            {
                nodeCat.ForeColor = Color.Red;
            }
            else
            {
                nodeCat.ForeColor = Control.DefaultForeColor;
            }            
            tvCat.ResumeLayout(false);            
        }

        private void DelCatLastItem()
        {
            // Deletion needs a category that is not the default one and holds no notes, i.e.
            // CatNoteNum of 0; the confirmation opens with the No button focused.
            if (this.mLastSelectedNode == null) return;
            TNDataCategory cat = this.mLastSelectedNode.Tag as TNDataCategory;
            if (cat == null) return;
            if (cat.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
            {
                FrmMsg.ShowNormal("此文件夹为默认文件夹\n不允许被删除!");
                return;
            }
            if (cat.CatNoteNum > 0)
            {
                FrmMsg.ShowNormal("该文件夹下还有笔记\n不可以删除!");
                return;
            }
            DialogResult dr = FrmMsg.ShowYesNo("删除之后文件夹将无法恢复！\n您是否要删除文件夹？",    EFocusButton.NoButton);
            if (dr == DialogResult.Yes)
            {
                try
                {
                    // The default category is handed to DelCategory and later to DelCategoryEvent
                    // along with the deleted one.
                    TNDataCategory catDefault = TNApp.Singleton().UserCurrent.GetDefaultCat();
                    TNApp.Factory.GetICategory().DelCategory(cat, catDefault);
                    this.SuspendLayout();
                    // The tree and user list change only after DelCategory returns, so a
                    // TNException leaves both as they were.
                    tvCat.Nodes[0].Nodes.Remove(mLastSelectedNode);                    
                    TNApp.Singleton().UserCurrent.UserCatList.Remove(cat);
                    // Removing a node frees room, so the height is refitted with mIsExpandState
                    // set, as when a category is added.
                    mIsExpandState = true;
                    SetTvHeight(tvCat);
                    this.ResumeLayout(false);
                    if (DelCategoryEvent != null) DelCategoryEvent(cat, TNApp.Singleton().UserCurrent.UserCatList, catDefault);
                }
                catch (TNException ex)
                {
                    FrmMsg.ShowNormal(ex.ShowMsg);
                }
            }
        }

        private void UpdateCatLastItem()
        {
            // Opens the modal edit dialog on the selected node itself; nothing happens when the
            // last choice is not a category.
            if (this.mLastSelectedNode != null && this.mLastSelectedNode.Tag is TNDataCategory)
            {
                FrmUpdateCategoryAndTag frm = new FrmUpdateCategoryAndTag("Category", mLastSelectedNode);
                frm.ShowDialog();
            }            
        }

        private void DelTagLastItem()
        {
            if (this.mLastSelectedNode == null) return;
            TNDataTag tag = this.mLastSelectedNode.Tag as TNDataTag;
            if (tag == null) return;
            // Unlike categories, tags still in use can be removed: with TagNoteNum above 0 the
            // user must confirm, while an unused tag is removed without asking.
            if (tag.TagNoteNum > 0)
            {
                // The message includes the count, so a tag on 5 notes reports 5 notes that still
                // use it.
                string ss = string.Format("还有{0}条笔记正在使用该标签！\n删除之后的标签将无法恢复！\n是否要删除标签？", tag.TagNoteNum);
                DialogResult dr = FrmMsg.ShowYesNo(ss);
                if (dr != DialogResult.Yes)
                {
                    return;
                }
            }
            RemoveTag(this.mLastSelectedNode);
        }

        private void UpdateTagLastItem()
        {
            // Tag counterpart of UpdateCatLastItem, passing "Tag" to the same dialog.
            if (this.mLastSelectedNode != null && this.mLastSelectedNode.Tag is TNDataTag)
            {
                FrmUpdateCategoryAndTag frm = new FrmUpdateCategoryAndTag("Tag", mLastSelectedNode);
                frm.ShowDialog();
            }
        }
        
        private TreeNode GetTreeNodeByTag(object obj, TreeView tv)
        {
            // Looks only at direct children of the root and matches with Tag.Equals; the change
            // handlers use it to map a category or tag object back to its node, and null means the
            // object has no node.
            if (tv.Nodes.Count == 0 || tv.Nodes[0].Nodes.Count == 0)
            {
                return null;
            }
            TreeNodeCollection tnc = tv.Nodes[0].Nodes;
            foreach (TreeNode nodeCat in tnc)
            {
                if (nodeCat.Tag != null && nodeCat.Tag.Equals(obj))
                {
                    return nodeCat;
                }
            }
            return null;
        }

        private void UpdateTag(TreeNode nodeTag, bool isExecSql)
        {
            if (nodeTag == null) return;                       
            TNDataTag tag = (TNDataTag)nodeTag.Tag;
            // Tag counterpart of UpdateCategory: with isExecSql the rename is stored through
            // RenameTag, the tag is marked NotSync and UpdateTagEvent is raised; a TNException
            // returns before the caption changes.
            if (isExecSql)
            {
                try
                {
                    TNApp.Factory.GetITag().RenameTag(tag);
                    tag.State = ESyncState.NotSync;
                    if (UpdateTagEvent != null)
                    {
                        UpdateTagEvent(tag, this.mUser.UserTagList);
                    }
                }
                catch (TNException ex)
                {
                    FrmMsg.ShowNormal(ex.Message);
                    return;
                }
            }
            nodeTag.Text = string.Format("{0}({1})", tag.TagName, tag.TagNoteNum);
            nodeTag.ToolTipText = tag.TagName;
        }

        private void RemoveTag(TreeNode nodeTag)
        {
            try
            {
                this.SuspendLayout();
                TNDataTag tag = nodeTag.Tag as TNDataTag;
                if (tag == null)
                {
                    FrmMsg.ShowNormal("业务逻辑错误!");
                    return;
                }
                // Removal goes through RemoveTagList with a one-element list; only after it
                // returns does the tag leave the user list and the tree, then DelTagEvent is
                // raised and the height refitted.
                List<TNDataTag> tagList = new List<TNDataTag>();
                tagList.Add(tag);                
                TNApp.Factory.GetITag().RemoveTagList(tagList);
                TNApp.Singleton().UserCurrent.UserTagList.Remove(tag);
                tvTag.Nodes[0].Nodes.Remove(nodeTag);
                if (DelTagEvent != null) DelTagEvent(tag, TNApp.Singleton().UserCurrent.UserTagList);
                SetTvHeight(tvTag);
                this.ResumeLayout(false);
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.Message);
            }
        }        

        private void TNLeftControl_Load(object sender, EventArgs e)
        {
            // mIsAutoChangeHeight starts false, so split_SplitterMoved ignores splitter moves made
            // while the control is being built and docked, until it has loaded.
            mIsAutoChangeHeight = true;
        }

        private void category_CategoryCacheValueChanged(object sender, EventArgs e)
        {
            // A cache change only refreshes the caption and color; nothing is stored.
            TreeNode nodeCat = GetTreeNodeByTag(sender, tvCat);
            if (nodeCat != null)
            {
                UpdateCategory(nodeCat, false);
            }
        }

        private void category_CategoryDBValueChanged(object sender, EventArgs e)
        {
            // A database change also stores the rename through UpdateCategory(node, true).
            TreeNode nodeCat = GetTreeNodeByTag(sender, tvCat);
            if (nodeCat != null)
            {
                UpdateCategory(nodeCat, true);
            }
        }

        private void CurrentUser_UserTrueNoteNumChanged(object sender, EventArgs e)
        {
            string text = string.Format("全部笔记({0})", this.mUser.UserNoteNum);
            // Comparing first avoids rewriting the root caption when the count is unchanged.
            if (tvCat.Nodes[0].Text != text)
                tvCat.Nodes[0].Text = text;
        }       

        private void tag_TagCacheValueChanged(object sender, EventArgs e)
        {
            // A cache change only refreshes the tag caption.
            TreeNode nodeTag = GetTreeNodeByTag(sender, tvTag);
            if (nodeTag != null)
            {
                UpdateTag(nodeTag, false);
            }
        }

        private void tag_TagDBValueChanged(object sender, EventArgs e)
        {
            // A database change also stores the tag rename.
            TreeNode nodeTag = GetTreeNodeByTag(sender, tvTag);
            if (nodeTag != null)
            {
                UpdateTag(nodeTag, true);
            }
        }

        private void mUser_UserTrashNoteNumChanged(object sender, EventArgs e)
        {
            // Keeps the recycle caption in step with the user's trash count, using the same format
            // as AddRecycleList.
            tvRecycle.Nodes[0].Text = string.Format("{0}({1})", "回收站", mUser.TrashNoteNum.ToString());
        }

        private void split_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The flag is cleared while working because adjusting the trees can move the splitter
            // again and would otherwise re-enter this handler.
            if (mIsAutoChangeHeight == true)
            {
                mIsAutoChangeHeight = false;
                // Clearing mIsExpandState makes GetTvHeight cap the category tree at Panel1, so
                // the position the user dragged to is kept.
                mIsExpandState = false;
                // tvCat.Height is set directly rather than through SetTvHeight, so the splitter
                // the user just placed is not moved back.
                tvCat.Height = GetTvHeight(tvCat);
                SetTvHeight(tvTag);
                mIsAutoChangeHeight = true;
            }
        }

        private void split_SizeChanged(object sender, EventArgs e)
        {
            // On resize both trees are refitted with mIsExpandState on, letting the category tree
            // take unused tag space again; the cleared flag keeps split_SplitterMoved from
            // reacting meanwhile.
            this.mIsAutoChangeHeight = false;
            this.mIsExpandState = true;
            SetTvHeight(tvCat);
            SetTvHeight(tvTag);            
            this.mIsAutoChangeHeight = true;
        }

        private void tsmNewNote_Click(object sender, EventArgs e)
        {
            TNDataCategory cat = null;
            TNApp app = TNApp.Singleton();
            // The note goes into the category of the last chosen node, or into the user's default
            // category when the last choice is not a category.
            if (mLastSelectedNode != null && mLastSelectedNode.Tag is TNDataCategory)
            {
                cat = mLastSelectedNode.Tag as TNDataCategory;
            }
            else
            {
                cat = app.UserCurrent.GetDefaultCat();
            }
            // If the note list already shows that category, the editor just creates a note;
            // otherwise the note is created in that category and the note list is reloaded for it.
            if (app.UIManager.NoteListManager.NoteFrom == ENoteFrom.Category
                && cat == app.UIManager.NoteListManager.NoteFromParam)
            {
                app.UIManager.NoteEditManager.NoteEditor.CreateNewNote();
            }
            else
            {
                app.UIManager.NoteEditManager.NoteEditor.CreateNewNote(cat, null, false, false);
                app.UIManager.NoteListManager.DownLoadNoteListByCat(cat);                
            }
        }

        private void tsmNewCat_Click(object sender, EventArgs e)
        {
            // The same append dialog class is opened with "Tag" from tsmNewTag_Click.
            FrmAppendCategoryAndTag frm = new FrmAppendCategoryAndTag("Category");
            frm.ShowDialog();
        }

        private void tsmUpdateCat_Click(object sender, EventArgs e)
        {
            UpdateCatLastItem();
        }

        private void tsmRemoveCat_Click(object sender, EventArgs e)
        {
            DelCatLastItem();
        }

        private void tsmSetDefault_Click(object sender, EventArgs e)
        {
            // The item is visible only when the right-clicked node is a category, as set in
            // tvCat_MouseDown, so the cast expects mLastSelectedNode to hold one.
            if (((TNDataCategory)mLastSelectedNode.Tag).CatLocalId
                == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
            {
                FrmMsg.ShowNormal("此文件夹已经被设置为默认文件夹");
                return;
            }
            // Finds the current default category object by its local id; when none matches, catOld
            // stays null and nothing is changed.
            TNDataCategory catOld = null;
            foreach (TNDataCategory cat in TNApp.Singleton().UserCurrent.UserCatList)
            {
                if (cat.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
                {
                    catOld = cat;
                    break;
                }
            }
            // The old id is kept so that both catch blocks can restore it if storing fails.
            long lngDefaultCatLocalId = TNApp.Singleton().UserCurrent.DefaultCatLocalId;
            try
            {
                if (catOld != null)
                {
                    TreeNode nodeCatOld = GetTreeNodeByTag(catOld, tvCat);
                    if (nodeCatOld != null && nodeCatOld.Tag is TNDataCategory)
                    {
                        // The new id is set before UpdateCategory runs, because that method picks
                        // red by comparing with DefaultCatLocalId; the old default gets the normal
                        // color back and the new one turns red.
                        TNApp.Singleton().UserCurrent.DefaultCatLocalId = (mLastSelectedNode.Tag as TNDataCategory).CatLocalId;
                        tvCat.SuspendLayout();
                        UpdateCategory(nodeCatOld, false);
                        UpdateCategory(mLastSelectedNode, false);
                        tvCat.ResumeLayout(false);
                    }
                    TNDataCategory cat = (TNDataCategory)mLastSelectedNode.Tag;
                    // Stored after the tree is repainted; the user is then marked NotSync.
                    TNApp.Factory.GetICategory().SetDefaultCategory(cat);
                    TNApp.Singleton().UserCurrent.State = ESyncState.NotSync;
                }
            }
            catch (TNException ex)
            {
                TNApp.Singleton().UserCurrent.DefaultCatLocalId = lngDefaultCatLocalId;
                FrmMsg.ShowNormal(ex.ShowMsg);                
            }
            catch (Exception ex)
            {
                // Any other exception also restores the old id, is written to the console and ends
                // in a general failure message.
                TNApp.Singleton().UserCurrent.DefaultCatLocalId = lngDefaultCatLocalId;
                System.Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("设置默认文件夹失败！");
            }
        }

        private void tsmExpandCat_Click(object sender, EventArgs e)
        {
            // With no categories nothing changes; otherwise the check is toggled, and the Collapse
            // or Expand call raises tvCat_AfterCollapse or tvCat_AfterExpand, which set the same
            // check again and update the panel arrow and heights.
            if (tvCat.Nodes[0].Nodes.Count == 0)
            {
                return;
            }
            tsmCollapseCat.Checked = !tsmCollapseCat.Checked;
            if (tsmCollapseCat.Checked == true)
            {
                tvCat.Nodes[0].Collapse();
            }
            else
            {
                tvCat.Nodes[0].Expand();
            }
        }

        private void tsmNewTag_Click(object sender, EventArgs e)
        {
            FrmAppendCategoryAndTag frm = new FrmAppendCategoryAndTag("Tag");
            frm.ShowDialog();
        }

        private void tsmUpdateTag_Click(object sender, EventArgs e)
        {
            UpdateTagLastItem();
        }

        private void tsmRemoveTag_Click(object sender, EventArgs e)
        {
            DelTagLastItem();
        }

        private void tsmRemoveUselessTag_Click(object sender, EventArgs e)
        {
            List<TNDataTag> tagList = new List<TNDataTag>();
            TNApp app = TNApp.Singleton();
            List<TNDataTag> userTagList = app.UserCurrent.UserTagList;

            // Every tag with a TagNoteNum of 0 is collected and removed in one RemoveTagList call;
            // when there are none, storage is not touched.
            foreach (TNDataTag tag in userTagList)
            {
                if (tag.TagNoteNum == 0)
                {
                    tagList.Add(tag);
                }
            }
            if (tagList.Count == 0) return;
            try
            {
                TNApp.Factory.GetITag().RemoveTagList(tagList);
                foreach (TNDataTag tag in tagList)
                {
                    app.UserCurrent.UserTagList.Remove(tag);
                }
                // The tree is rebuilt as a whole instead of removing nodes one by one, then
                // refitted.
                this.AddTagList();
                SetTvHeight(tvTag);
                // When the note list is filtered by a tag, its parameter is swapped for the tag
                // with the same TagLocalId in the user list; List.Find yields null when that tag
                // was among those removed.
                if (app.UIManager.NoteListManager.NoteFrom == ENoteFrom.Tag)
                {
                    TNDataTag tag = app.UIManager.NoteListManager.NoteFromParam as TNDataTag;
                    if (tag != null)
                    {
                        tag = mUser.UserTagList.Find(t => { return t.TagLocalId == tag.TagLocalId; });
                        app.UIManager.NoteListManager.NoteFromParam = tag;
                    }
                }
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);                
            }            
        }        

        private void tsmExpandTag_Click(object sender, EventArgs e)
        {
            if (tvTag.Nodes[0].Nodes.Count == 0)
            {
                return;
            }
            tsmCollapseTag.Checked = !tsmCollapseTag.Checked;
            if (tsmCollapseTag.Checked == true)
            {
                tvTag.Nodes[0].Collapse();
            }
            else
            {
                tvTag.Nodes[0].Expand();
            }
        }

        private void tsmRemoveRecycle_Click(object sender, EventArgs e)
        {
            // Emptying the recycle bin is left entirely to the note list manager.
            TNApp.NoteListManager.ClearRecycle();
        }

        private void tsmSortCatName_Click(object sender, EventArgs e)
        {
            // Shared by the three sort-field items through the designer; clicking the already
            // checked item does nothing.
            if ((sender as ToolStripMenuItem).Checked)
            {
                return;
            }
            else
            {
                tsmSortCatCreateTime.Checked = false;
                tsmSortCatName.Checked = false;
                tsmSortCatNoteNum.Checked = false;
                (sender as ToolStripMenuItem).Checked = true;                
                // Each item's Tag holds "Name", "CreateTime" or "NoteNum", parsed
                // case-insensitively into ESortField, saved, and applied by rebuilding with
                // AddCategoryList.
                string sortField = (sender as ToolStripMenuItem).Tag.ToString();
                TNAppParam.UserSetting.SortFieldCatList 
                    = (ESortField)Enum.Parse(typeof(ESortField), sortField, true);
                this.AddCategoryList();
            }
        }

        private void tsmSortCatAsc_Click(object sender, EventArgs e)
        {
            // Shared by the ascending and descending items; their Tags "Asc" and "Desc" become
            // ESortType in the same way.
            if ((sender as ToolStripMenuItem).Checked)
            {
                return;
            }
            else
            {                
                tsmSortCatAsc.Checked = false;
                tsmSortCatDesc.Checked = false;
                (sender as ToolStripMenuItem).Checked = true;
                string sortType = (sender as ToolStripMenuItem).Tag.ToString();
                TNAppParam.UserSetting.SortTypeCatList
                    = (ESortType)Enum.Parse(typeof(ESortType), sortType, true);
                this.AddCategoryList();
            }            
        }

        private void tsmSortTagName_Click(object sender, EventArgs e)
        {
            // Tag counterpart of tsmSortCatName_Click, rebuilding with AddTagList.
            if ((sender as ToolStripMenuItem).Checked == true)
            {
                return;
            }
            else
            {
                tsmSortTagCreateTime.Checked = false;
                tsmSortTagName.Checked = false;
                tsmSortTagNoteNum.Checked = false;
                (sender as ToolStripMenuItem).Checked = true;                
                string sortField = (sender as ToolStripMenuItem).Tag.ToString();
                TNAppParam.UserSetting.SortFieldTagList
                    = (ESortField)Enum.Parse(typeof(ESortField), sortField, true);
                this.AddTagList();
            }
        }

        private void tsmSortTagAsc_Click(object sender, EventArgs e)
        {
            // Tag counterpart of tsmSortCatAsc_Click.
            if ((sender as ToolStripMenuItem).Checked)
            {
                return;
            }
            else
            {                
                tsmSortTagAsc.Checked = false;
                tsmSortTagDesc.Checked = false;
                (sender as ToolStripMenuItem).Checked = true;
                string sortType = (sender as ToolStripMenuItem).Tag.ToString();
                TNAppParam.UserSetting.SortTypeTagList = 
                    (ESortType)Enum.Parse(typeof(ESortType), sortType, true);
                this.AddTagList();
            }
        }

        #region tlUserNote控件相关事件

        private bool pnlCatUpDownValueChanged(EUpDownType upDown)
        {
            // Up expands the category root and returns true, but returns false without acting when
            // there are no categories or the root is already open; Down always collapses and
            // returns true.
            if (upDown == EUpDownType.Up)
            {
                if (tvCat.Nodes[0].Nodes.Count == 0 || tvCat.Nodes[0].IsExpanded)
                {
                    return false;
                }
                tvCat.Nodes[0].Expand();
                return true;
            }
            else
            {
                tvCat.Nodes[0].Collapse();
                return true;
            }
        }

        private bool pnlTagUpDownValueChanged(EUpDownType upDown)
        {
            // Same rules as pnlCatUpDownValueChanged, applied to the tag root.
            if (upDown == EUpDownType.Up)
            {
                if (tvTag.Nodes[0].Nodes.Count == 0
                    || tvTag.Nodes[0].IsExpanded)
                {
                    return false;
                }
                tvTag.Nodes[0].Expand();
                return true;
            }
            else
            {
                tvTag.Nodes[0].Collapse();
                return true;
            }
        }

        #endregion

        #region tvUserNote控件相关事件

        void tvCat_MouseDown(object sender, MouseEventArgs e)
        {
            // The clicked node becomes mLastSelectedNode and the old node's marking is cleared; a
            // click on empty space only clears the selection.
            TreeNode node = GetTreeNodeByPoint(tvCat.Nodes, e.Location);
            if (node != null)
            {
                if (mLastSelectedNode != null)
                {
                    mLastSelectedNode.BackColor = System.Drawing.Color.White;
                }
                mLastSelectedNode = node;
                if (e.Button == MouseButtons.Left)
                {
                    // A left click on the already selected node first deselects it, so the
                    // reassignment below raises AfterSelect again and reloads the notes even on a
                    // repeated click.
                    mNeedDownLoad = false;
                    if (tvCat.SelectedNode == node)
                        tvCat.SelectedNode = null;
                    mNeedDownLoad = true;
                    tvCat.SelectedNode = node;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // A right click selects the node with mNeedDownLoad false, so the context menu
                    // opens without loading notes.
                    mNeedDownLoad = false;
                    tvCat.SelectedNode = node;
                    // The root carries a string Tag, so its menu hides the category-only items.
                    if (node.Tag == null || !(node.Tag is TNDataCategory))
                    {
                        SetCmsCatItemVisible(false);
                    }
                    else
                    {
                        SetCmsCatItemVisible(true);
                    }
                    cmsCategory.Show(tvCat, e.Location);
                }                
            }
            else
            {
                tvCat.SelectedNode = null;
            }
        }

        void tvTag_MouseDown(object sender, MouseEventArgs e)
        {            
            // Same click handling as tvCat_MouseDown, with the tag menu and tag-only items.
            TreeNode node = GetTreeNodeByPoint(tvTag.Nodes, e.Location);
            if (node != null)
            {
                if (mLastSelectedNode != null)
                {
                    mLastSelectedNode.BackColor = System.Drawing.Color.White;
                }
                mLastSelectedNode = node;
                if (e.Button == MouseButtons.Left)
                {
                    mNeedDownLoad = false;
                    if (tvTag.SelectedNode == node)
                        tvTag.SelectedNode = null;
                    mNeedDownLoad = true;
                    tvTag.SelectedNode = node;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    mNeedDownLoad = false;
                    tvTag.SelectedNode = node;
                    if (node.Tag == null || !(node.Tag is TNDataTag))
                    {
                        SetCmsTagItemVisible(false);
                    }
                    else
                    {
                        SetCmsTagItemVisible(true);
                    }
                    cmsTag.Show(tvTag, e.Location);
                }
            }
            else
            {
                tvTag.SelectedNode = null;
            }
        }

        void tvRecycle_MouseDown(object sender, MouseEventArgs e)
        {
            // Same pattern again; a right click shows the menu whose single item empties the
            // recycle bin.
            TreeNode node = GetTreeNodeByPoint(tvRecycle.Nodes, e.Location);
            if (node != null)
            {
                if (mLastSelectedNode != null)
                {
                    mLastSelectedNode.BackColor = System.Drawing.Color.White;
                }
                mLastSelectedNode = node;
                if (e.Button == MouseButtons.Left)
                {
                    mNeedDownLoad = false;
                    if (tvRecycle.SelectedNode == node)
                        tvRecycle.SelectedNode = null;
                    mNeedDownLoad = true;
                    tvRecycle.SelectedNode = node;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    mNeedDownLoad = false;
                    tvRecycle.SelectedNode = node;
                    cmsRecycle.Show(tvRecycle, e.Location);
                }
            }
            else
            {
                tvRecycle.SelectedNode = null;
            }            
        }

        void tvCat_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A false mNeedDownLoad is reset and nothing loads; this is how selections made by
            // code avoid a download.
            if (mNeedDownLoad == false)
            {
                mNeedDownLoad = true;
                return;
            }

            if (!tvCat.Focused)
            {
                // Taking focus also raises the shared tvCat_Enter handler when focus was
                // elsewhere.
                tvCat.Focus();
            }

            TreeNode nodeCat = tvCat.SelectedNode;
            if (nodeCat != null)
            {
                if (nodeCat != this.mLastSelectedNode)
                {
                    if (mLastSelectedNode != null && mLastSelectedNode.BackColor != System.Drawing.Color.White)
                    {
                        mLastSelectedNode.BackColor = System.Drawing.Color.White;
                    }
                    this.mLastSelectedNode = nodeCat;
                }
                // Notes load for the chosen category, or for all categories when the root, whose
                // Tag is "AllCategory", is selected.
                if (nodeCat.Tag != null && nodeCat.Tag is TNDataCategory)
                {
                    TNApp.NoteListManager.DownLoadNoteListByCat(nodeCat.Tag as TNDataCategory);
                }
                else if (nodeCat.Tag != null && nodeCat.Tag.ToString() == "AllCategory")
                {
                    TNApp.NoteListManager.DownLoadNoteListByAllCat();
                }
            }
        }

        void tvTag_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Same one-shot check as in tvCat_AfterSelect.
            if (mNeedDownLoad == false)
            {
                mNeedDownLoad = true;
                return;
            }

            if (tvTag.Focused == false)
            {
                tvTag.Focus();
            }

            TreeNode nodeTag = tvTag.SelectedNode;
            if (nodeTag != null)
            {
                if (nodeTag != this.mLastSelectedNode)
                {
                    if (mLastSelectedNode != null && mLastSelectedNode.BackColor != System.Drawing.Color.White)
                    {
                        mLastSelectedNode.BackColor = System.Drawing.Color.White;
                    }
                    this.mLastSelectedNode = nodeTag;
                }
                // Notes load for the chosen tag, or for all tags when the root with Tag "AllTag"
                // is selected.
                if (nodeTag.Tag != null && nodeTag.Tag is TNDataTag)
                {
                    TNApp.NoteListManager.DownLoadNoteListByTag(nodeTag.Tag as TNDataTag);
                }
                else if (nodeTag.Tag != null && nodeTag.Tag.ToString() == "AllTag")
                {
                    TNApp.NoteListManager.DownLoadNoteListByAllTag();
                }
            }
        }

        void tvRecycle_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Same one-shot check as the other AfterSelect handlers.
            if (mNeedDownLoad == false)
            {
                mNeedDownLoad = true;
                return;
            }

            if (tvRecycle.Focused == false)
            {
                tvRecycle.Focus();
            }

            TreeNode nodeRecycle = tvRecycle.SelectedNode;
            if (nodeRecycle != null)
            {
                if (nodeRecycle != this.mLastSelectedNode)
                {
                    if (mLastSelectedNode != null && mLastSelectedNode.BackColor != System.Drawing.Color.White)
                    {
                        mLastSelectedNode.BackColor = System.Drawing.Color.White;
                    }
                    this.mLastSelectedNode = nodeRecycle;
                }
                // The recycle tree holds just its root, so any selection there loads the trash.
                TNApp.NoteListManager.DownLoadNoteListByRecycle();
            }
        }

        void tvCat_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete and F2 act on mLastSelectedNode, exactly like the remove and update menu
            // items.
            if (e.KeyCode == Keys.Delete)
            {
                DelCatLastItem();
            }
            else if (e.KeyCode == Keys.F2)
            {
                UpdateCatLastItem();
            }
        }

        void tvTag_KeyUp(object sender, KeyEventArgs e)
        {
            // Tag counterpart of tvCat_KeyUp.
            if (e.KeyCode == Keys.Delete)
            {
                DelTagLastItem();
            }
            else if (e.KeyCode == Keys.F2)
            {
                UpdateTagLastItem();
            }
        }

        void tvCat_Leave(object sender, EventArgs e)
        {
            // The selection is cleared so the system highlight goes away, and the remembered node
            // is painted ColorLow so the active list stays visible.
            tvCat.SelectedNode = null;
            if (mLastSelectedNode != null)
                mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
        }

        void tvTag_Leave(object sender, EventArgs e)
        {
            // Same handling as tvCat_Leave for the tag tree.
            tvTag.SelectedNode = null;
            if (mLastSelectedNode != null)
                mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
        }

        void tvRecycle_Leave(object sender, EventArgs e)
        {
            // Same handling as tvCat_Leave for the recycle tree.
            tvRecycle.SelectedNode = null;
            if (mLastSelectedNode != null)
                mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
        }        

        void tvCat_Enter(object sender, EventArgs e)
        {            
            // The designer wires this to the Enter events of all three trees; it drops the
            // ColorLow marking while a tree has focus.
            if (mLastSelectedNode != null)
                mLastSelectedNode.BackColor = System.Drawing.Color.White;
        }

        void tvCat_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // An expanded category tree may use spare tag space, so mIsExpandState is set before
            // refitting; the menu check and panel arrow follow the new state.
            this.mIsExpandState = true;
            SetTvHeight(tvCat);
            tsmCollapseCat.Checked = false;
            pnlCatList.UpDown = EUpDownType.Up;
        }

        void tvCat_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // GetTvHeight returns mTvHeadHeight for a collapsed root, so the splitter goes to 28 +
            // 28 = 56 with the default header height, the same as the designer's SplitterDistance.
            split.SplitterDistance = GetTvHeight(tvCat) + mTvHeadHeight;
            tsmCollapseCat.Checked = true;
            pnlCatList.UpDown = EUpDownType.Down;
        }

        void tvTag_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // The tag tree only needs its height refitted; the splitter stays where it is.
            SetTvHeight(tvTag);
            tsmCollapseTag.Checked = false;
            pnlTagList.UpDown = EUpDownType.Up;
        }

        void tvTag_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Collapsing shrinks the tag tree to its header height and updates the check and
            // arrow.
            SetTvHeight(tvTag);
            tsmCollapseTag.Checked = true;
            pnlTagList.UpDown = EUpDownType.Down;
        }                

        #region 拖放操作的事件
        //从ListView控件拖动数据到该控件
        void tvCat_DragEnter(object sender, DragEventArgs e)
        {
            // Only a List<ListViewItem> payload (or the list-box list's List<TNListBoxItem>) counts
            // as notes. Other data gets All, which DragOver passes through untouched and DragDrop
            // rejects, because only Copy is accepted there.
            if (e.Data.GetData(typeof(List<ListViewItem>)) != null || e.Data.GetData(typeof(List<TNListBoxItem>)) != null)
                e.Effect = DragDropEffects.Copy;  //设置拖动图标
            else
                e.Effect = DragDropEffects.All;
        }

        //拖动悬停在该控件时的处理事件
        void tvCat_DragOver(object sender, DragEventArgs e)
        {            
            // After DragEnter, All means the data holds no notes and the effect is left unchanged.
            if (e.Effect == DragDropEffects.All)
            {
                return;
            }
            Point po = tvCat.PointToClient(new Point(e.X, e.Y));
            TreeNode node = this.GetTreeNodeByPoint(tvCat.Nodes, po);
            // Copy is allowed only over a category node; over the root or blank space the effect
            // becomes None.
            if (node != null && node.Tag is TNDataCategory)
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }            
            e.Effect = DragDropEffects.None;
        }

        void tvCat_DragDrop(object sender, DragEventArgs e)
        {
            // Only Copy counts, i.e. DragOver last found a category under the cursor.
            if (e.Effect != DragDropEffects.Copy) return;
            Point po = tvCat.PointToClient(new Point(e.X, e.Y));
            TreeNode node = this.GetTreeNodeByPoint(tvCat.Nodes, po);
            // The two payload kinds go to separate events: the ListView event receives the
            // List<ListViewItem> payload, which is null when the data carries only TNListBoxItem
            // items.
            if (node.Tag != null && node.Tag is TNDataCategory
                && DragNoteListToCategoryEvent != null)
            {
                List<ListViewItem> itemList = e.Data.GetData(typeof(List<ListViewItem>)) as List<ListViewItem>;
                DragNoteListToCategoryEvent(node.Tag as TNDataCategory, itemList);
            }
            // The list box event is raised only when the data actually holds a
            // List<TNListBoxItem>.
            List<TNListBoxItem> lsItem = e.Data.GetData(typeof(List<TNListBoxItem>)) as List<TNListBoxItem>;
            if (node.Tag is TNDataCategory && lsItem != null && DragToCategoryEvent != null)
            {
                DragToCategoryEvent(node.Tag as TNDataCategory, lsItem);
            }
        }

        void tvRecycle_DragEnter(object sender, DragEventArgs e)
        {
            // Same payload test as tvCat_DragEnter; the recycle tree has no DragOver handler, so
            // the effect set here is what DragDrop checks.
            if (e.Data.GetData(typeof(List<ListViewItem>)) != null || e.Data.GetData(typeof(List<TNListBoxItem>)) != null)
                e.Effect = DragDropEffects.Copy;  //设置拖动图标
            else
                e.Effect = DragDropEffects.All;
        }

        void tvRecycle_DragDrop(object sender, DragEventArgs e)
        {
            // The recycle tree has one node, so no drop position is tested.
            if (e.Effect != DragDropEffects.Copy) return;
            if (DragNoteListToRecycleEvent != null)
            {
                List<ListViewItem> itemList = e.Data.GetData(typeof(List<ListViewItem>)) as List<ListViewItem>;
                DragNoteListToRecycleEvent(itemList);
            }
            List<TNListBoxItem> lsItem = e.Data.GetData(typeof(List<TNListBoxItem>)) as List<TNListBoxItem>;
            if (lsItem != null && DragToRecycleEvent != null)
            {
                DragToRecycleEvent(lsItem);
            }
        }

        /// <summary>
        /// 列表框样式的笔记列表（TNLBNoteListControl）拖来的笔记：拖到文件夹、回收站（本控件的标签树不接受拖放，DragToTagEvent 不会发出）
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<TNDataCategory, List<TNListBoxItem>> DragToCategoryEvent;
        public event ZenvaNia.Common.Tools.Action<TNDataTag, List<TNListBoxItem>> DragToTagEvent;
        /// <summary>
        /// Declared with System.Action, unlike the two events above, and raised from
        /// tvRecycle_DragDrop.
        /// </summary>
        public event System.Action<List<TNListBoxItem>> DragToRecycleEvent;
        #endregion

        #endregion
    }
}
