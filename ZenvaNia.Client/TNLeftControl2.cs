/*
 * Shows a left-hand tree with three fixed roots: all notes with the user's folders beneath it, all
 * tags with the tags beneath it, and the recycle bin. The branches are built from the lists on
 * TNApp.Singleton().UserCurrent. AddCategoryList, AddTagList and AddRecycleList rebuild the
 * branches, and RefreshLeftListInvoke runs all three on the UI thread. They also subscribe stored
 * handler delegates to folder, tag and user count events, so node text follows later changes.
 * tvCat_AfterSelect loads the matching note list unless the shared mNeedDownLoad flag was cleared,
 * which suppresses exactly one load. Context menus, Delete/F2 and drag and drop add, rename,
 * delete, reorder and set the default for folders and tags, or pass dropped notes on through
 * events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// Raised by AddCategory after the folder has been saved and appended to UserCatList, so the
    /// list passed along already contains the new folder.
    /// </summary>
    public delegate void AddCategoryHandler(TNDataCategory category, List<TNDataCategory> categoryList);
    /// <summary>
    /// Raised by AddTag after the tag has been saved and appended to UserTagList, so the list
    /// passed along already contains it.
    /// </summary>
    public delegate void AddTagHandler(TNDataTag tag, List<TNDataTag> tagList);
    /// <summary>
    /// Raised by DelCatLastItem after the folder has been removed from UserCatList; defaultCategory
    /// is the same default folder that was handed to DelCategory.
    /// </summary>
    public delegate void DelCategoryHandler(TNDataCategory category, List<TNDataCategory> categoryList, TNDataCategory defaultCategory);
    /// <summary>
    /// Raised by RemoveTag after the tag has been removed from UserTagList, so the list no longer
    /// contains it.
    /// </summary>
    public delegate void DelTagHandler(TNDataTag tag, List<TNDataTag> tagList);
    /// <summary>
    /// Raised by UpdateCategory only on the saving path, after RenameCategory has succeeded and the
    /// folder has been marked Updated.
    /// </summary>
    public delegate void UpdateCategoryHandler(TNDataCategory category, List<TNDataCategory> categoryList);
    /// <summary>
    /// Raised by UpdateTag only on the saving path, after RenameTag has succeeded and the tag has
    /// been marked Updated.
    /// </summary>
    public delegate void UpdateTagHandler(TNDataTag tag, List<TNDataTag> tagList);

    public partial class TNLeftControl2 : UserControl
    {
        #region Constructor and dispose
        /// <summary>
        /// 构造函数
        /// </summary>
        public TNLeftControl2()
        {
            // Must run first, because Init sets colors on pnlMain and tvCat and attaches a scroll
            // bar manager to tvCat.
            InitializeComponent();

            // Creates the handler delegates that every later subscription uses, so it has to run
            // before any of the list builders.
            Init();
        }

        /// <summary>
        /// 清理资源时调用
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases what the designer container owns, such as the image list and the context
            // menus; base.Dispose then handles the control itself and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Define Components

        /// <summary>
        /// Position of the all-notes root in tvCat.Nodes; the recycle root is always addressed with
        /// the literal index 2.
        /// </summary>
        private const int CAT_INDEX = 0;
        /// <summary>
        /// Position of the all-tags root; GetIndex and SaveIndex use it to read the tag order.
        /// </summary>
        private const int TAG_INDEX = 1;

        /// <summary>
        /// 记录拖动的节点
        /// </summary>
        TreeNode mDragNode;

        /// <summary>
        /// Holds one delegate each for the life of the control; the list builders remove and re-add
        /// these, so rebuilding the branches again and again does not pile up subscriptions on the
        /// same object.
        /// </summary>
        EventHandler mCatCacheValueChangedHandler = null;
        EventHandler mCatDBValueChangedHandler = null;
        EventHandler mTagCacheValueChangedHandler = null;
        EventHandler mTagDBValueChangedHandler = null;
        /// <summary>
        /// Subscribed to the current user by AddCategoryList and AddRecycleList, using the same
        /// remove-then-add pattern.
        /// </summary>
        EventHandler mUserTrueNoteNumChangedHandler = null;
        EventHandler mUserTrashNoteNumChangedHandler = null;

        /// <summary>
        /// The node that the menu actions, Delete/F2, SelectedCategory and SelectedType act on. A
        /// rebuild repoints it to the new node with the same local id. SetLastSelectedNode resets
        /// the old node's back color before replacing it.
        /// </summary>
        TreeNode mLastSelectedNode;

        #endregion

        #region All Event

        /// <summary>
        /// Raised only after the change has been saved and the tree updated; a TNException stops
        /// the method before this point.
        /// </summary>
        public event AddCategoryHandler AddCategoryEvent;
        public event AddTagHandler AddTagEvent;
        public event DelCategoryHandler DelCategoryEvent;
        public event DelTagHandler DelTagEvent;
        public event UpdateCategoryHandler UpdateCategoryEvent;
        public event UpdateTagHandler UpdateTagEvent;
        /// <summary>
        /// Raised when notes dragged from the note list are dropped on a folder node; this control
        /// only reports the drop and moves nothing itself.
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<TNDataCategory, List<TNListBoxItem>> DragToCategoryEvent;
        public event ZenvaNia.Common.Tools.Action<TNDataTag, List<TNListBoxItem>> DragToTagEvent;
        /// <summary>
        /// Raised for notes dropped on the recycle root; the handler receives only the dragged
        /// items.
        /// </summary>
        public event System.Action<List<TNListBoxItem>> DragToRecycleEvent;

        #endregion

        #region Property

        /// <summary>
        /// 获取树状图上选中的文件夹
        /// </summary>
        public TNDataCategory SelectedCategory
        {
            // Returns a folder only while the last selected node is still a direct child of the
            // all-notes root. A node removed by a deletion gives null, even though the field may
            // still point at it.
            get
            {
                if (mLastSelectedNode != null
                    && mLastSelectedNode.Tag is TNDataCategory
                    && this.tvCat.Nodes[0].Nodes.Contains(mLastSelectedNode))
                {
                    return mLastSelectedNode.Tag as TNDataCategory;
                }
                return null;
            }
        }

        /// <summary>
        /// 左边树图上选中的类别，包括文件夹和标签
        /// </summary>
        public ENoteFrom SelectedType
        {
            get
            {
                // Type checks for folder and tag objects come before the string checks, so the
                // three root strings are compared only for nodes that do not carry a data object.
                if (mLastSelectedNode == null)
                {
                    return ENoteFrom.None;
                }
                else if (mLastSelectedNode.Tag is TNDataCategory)
                {
                    return ENoteFrom.Category;
                }
                else if (mLastSelectedNode.Tag is TNDataTag)
                {
                    return ENoteFrom.Tag;
                }
                else if (mLastSelectedNode.Tag.ToString() == "AllCategory")
                {
                    return ENoteFrom.AllCategory;
                }
                else if (mLastSelectedNode.Tag.ToString() == "AllTag")
                {
                    return ENoteFrom.AllTag;
                }
                else if (mLastSelectedNode.Tag.ToString() == "Recycle")
                {
                    return ENoteFrom.Recycle;
                }
                else
                {
                    // Any other Tag string maps to None.
                    return ENoteFrom.None;
                }
            }
        }

        #endregion

        #region Funtion

        /// <summary>
        /// Does nothing when there are no folders. The tree takes focus before expanding, and
        /// DoEvents processes pending window messages so the expansion is drawn before the method
        /// returns.
        /// </summary>
        public void ExpandCat()
        {
            if (this.tvCat.Nodes[0].Nodes.Count > 0)
            {
                this.tvCat.Focus();
                this.tvCat.Nodes[0].Expand();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Unlike ExpandCat, this neither focuses the tree nor pumps messages.
        /// </summary>
        public void ExpandTag()
        {
            if (this.tvCat.Nodes[1].Nodes.Count > 0)
            {
                this.tvCat.Nodes[1].Expand();
            }
        }

        /// <summary>
        /// A one-shot switch read by tvCat_AfterSelect. When it is false, the next AfterSelect sets
        /// it back to true and returns without loading notes. Code clears it just before a
        /// programmatic selection or focus change that could raise AfterSelect, then sets it true
        /// again in case no event consumed it.
        /// </summary>
        bool mNeedDownLoad = true;
        /// <summary>
        /// 选中默认文件夹
        /// </summary>
        public void SelectDefaultCat(bool typeNeedDownLoad = true)
        {
            // GetNodeCount(true) counts every node in the tree, the roots and all nested nodes
            // included.
            if (this.tvCat.GetNodeCount(true) >= 2)
            {
                // Focusing the tree can raise a selection event, so the flag is cleared first;
                // that event then only resets the flag and loads nothing.
                if (!this.tvCat.Focused)
                {
                    mNeedDownLoad = false;
                    this.tvCat.Focus();
                    Application.DoEvents();
                }
                // With typeNeedDownLoad false, the AfterSelect raised by the assignment below is
                // swallowed and the default folder is selected without loading its notes.
                this.mNeedDownLoad = typeNeedDownLoad;
                // GetTreeNodeByTag compares by reference, so the default folder returned here must
                // be the same object that is the Tag of its node, or nothing is selected.
                TreeNode tn = GetTreeNodeByTag(TNApp.Singleton().UserCurrent.GetDefaultCat());
                if (tn != null)
                {
                    this.tvCat.SelectedNode = tn;
                    // Recorded here as well, because when the load is suppressed AfterSelect
                    // returns before it can call SetLastSelectedNode itself.
                    SetLastSelectedNode(tn);
                    Application.DoEvents();
                }
                // Set true on every path, so a value that no event consumed cannot silence the
                // user's next click.
                this.mNeedDownLoad = true;
            }
        }

        /// <summary>
        /// 保存左边列表的Index
        /// </summary>
        public void SaveIndex()
        {
            // Writes the current on-screen order of each branch as a map from local id to
            // position; a branch with no nodes stores null.
            TNAppParam.UserSetting.CatIndex = GetIndex(CAT_INDEX);
            TNAppParam.UserSetting.TagIndex = GetIndex(TAG_INDEX);
        }

        #region 界面显示

        /// <summary>
        /// 创建单个文件夹
        /// </summary>
        public void AddCategory(TNDataCategory category)
        {
            //创建
            try
            {

                // The persistence call comes first. If it throws TNException, nothing below runs:
                // the list, the tree and AddCategoryEvent stay untouched, and only the message is
                // shown.
                TNApp.Factory.GetICategory().AddCategory(category);

                //分别监视TNDataCategory的CatCacheValueChanged和CatDBValueChanged事件
                category.CategoryCacheValueChanged += mCatCacheValueChangedHandler;
                category.CategoryDBValueChanged += mCatDBValueChangedHandler;

                // After the in-memory list, the new node is appended at the end of the folder
                // branch. Its text is the name followed by the note count, for example "Work(3)"
                // for a folder named Work holding three notes.
                TNApp.Singleton().UserCurrent.UserCatList.Add(category);
                this.SuspendLayout();
                TreeNode newnode = new TreeNode();
                newnode.Text = string.Format("{0}({1})", category.CatName, category.CatNoteNum);
                newnode.ToolTipText = category.CatName;
                newnode.Tag = category;
                newnode.ImageIndex = 0;
                newnode.SelectedImageIndex = 0;
                this.tvCat.Nodes[0].Nodes.Add(newnode);
                // ResumeLayout(false) resumes layout without forcing an immediate pass.
                this.ResumeLayout(false);

                //返回值
                if (AddCategoryEvent != null)
                {
                    AddCategoryEvent(category, TNApp.Singleton().UserCurrent.UserCatList);
                }


            }
            catch (TNException tne)
            {
                FrmMsg.ShowNormal(tne.Message);
            }
        }

        /// <summary>
        /// 创建文件夹列表
        /// </summary>
        public void AddCategoryList()
        {
            // Stores the order of the current folder nodes on the user before those nodes are
            // thrown away and rebuilt from UserCatList.
            TNApp.Singleton().UserCurrent.CatIndex = GetIndex(CAT_INDEX);

            List<TNDataCategory> categoryList = TNApp.Singleton().UserCurrent.UserCatList;
            // A null list is treated as empty, which leaves the folder branch cleared.
            if (categoryList == null)
            {
                categoryList = new List<TNDataCategory>();
            }

            List<TreeNode> newNodeList = new List<TreeNode>();
            // -10 is the sentinel for "no folder was selected".
            long selectCatLocalId = -10;
            // The selection is remembered by CatLocalId rather than by node, because every node is
            // recreated; the loop below repoints mLastSelectedNode at the new node whose id
            // matches.
            if (mLastSelectedNode != null
                && mLastSelectedNode.Tag is TNDataCategory
                && this.tvCat.Nodes[0].Nodes.Contains(mLastSelectedNode))
            {
                //记录最后一次选择的文件夹ID,用于在创建左边的集合时选中，这样操作可以不必与用户自己上次选中的状态保持一致，让用户更加方便。
                //这样操作需要特别注意:List<TNDataCategory> categoryList中的每一个文件夹的文件夹ID都要在第一时间更新到最新的记录，所有流程中的相关断点才用此ID！
                selectCatLocalId = (mLastSelectedNode.Tag as TNDataCategory).CatLocalId;
            }
            // Used in the loop to bold the default folder; UpdateCategory applies the same rule
            // when a single node is refreshed.
            long defaultCatLocalId = TNApp.Singleton().UserCurrent.DefaultCatLocalId;

            TreeNode newNode;

            foreach (TNDataCategory category in categoryList)
            {
                newNode = new TreeNode();
                newNode.Tag = category;
                newNode.Text = string.Format("{0}({1})", category.CatName, category.CatNoteNum);
                newNode.ToolTipText = category.CatName;
                newNode.ImageIndex = 0;
                newNode.SelectedImageIndex = 0;

                //判断此文件夹是否是刚才被选中的文件夹ID
                if (selectCatLocalId != -10
                    && selectCatLocalId == category.CatLocalId)
                {
                    // Assigned directly rather than through SetLastSelectedNode, since the old
                    // node is about to be cleared from the tree.
                    mLastSelectedNode = newNode;
                }

                //如果是默认文件夹，则加粗
                if (category.CatLocalId == defaultCatLocalId)
                {
                    newNode.NodeFont = new Font("微软雅黑", 9, FontStyle.Bold);
                }

                newNodeList.Add(newNode);
                // Remove then add leaves exactly one subscription from this handler per folder
                // after each rebuild, instead of one more per rebuild.
                category.CategoryDBValueChanged -= mCatDBValueChangedHandler;
                category.CategoryDBValueChanged += mCatDBValueChangedHandler;
                category.CategoryCacheValueChanged -= mCatCacheValueChangedHandler;
                category.CategoryCacheValueChanged += mCatCacheValueChangedHandler;
            }

            // Focus is read before the tree changes. It decides below whether the selection is
            // restored or the remembered node is only painted in the low color.
            bool focus = this.tvCat.Focused;
            // Same remove-then-add pattern for the user's total note count, which keeps the
            // all-notes root label current.
            TNApp.Singleton().UserCurrent.UserTrueNoteNumChanged -= mUserTrueNoteNumChangedHandler;
            TNApp.Singleton().UserCurrent.UserTrueNoteNumChanged += mUserTrueNoteNumChangedHandler;

            this.tvCat.SuspendLayout();

            // The root label shows the user's total note count in parentheses, in the same style
            // as the folder nodes.
            this.tvCat.Nodes[0].Text = string.Format("全部笔记({0})", TNApp.Singleton().UserCurrent.UserNoteNum.ToString());

            // Clearing and re-adding the children can change the selection and raise AfterSelect,
            // so the flag is cleared before each step to keep those events from loading notes.
            mNeedDownLoad = false;
            this.tvCat.Nodes[0].Nodes.Clear();
            mNeedDownLoad = false;
            this.tvCat.Nodes[0].Nodes.AddRange(newNodeList.ToArray());

            // With focus, the selection returns to the remembered node without loading its notes
            // and the tree is focused again. The flag is set true at the end in case no
            // AfterSelect consumed it.
            if (focus)
            {
                mNeedDownLoad = false;
                this.tvCat.SelectedNode = mLastSelectedNode;
                mNeedDownLoad = false;
                this.tvCat.Focus();
                mNeedDownLoad = true;
            }
            else
            {
                // Without focus, nothing is selected here. The remembered node only gets the low
                // color that tvCat_Leave uses for a selection outside the focused tree.
                if (mLastSelectedNode != null)
                {
                    mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
                }
            }
            this.tvCat.ResumeLayout(false);
        }

        /// <summary>
        /// 创建单个标签
        /// </summary>
        public void AddTag(TNDataTag tag)
        {
            //创建
            try
            {
                // Follows the same order as AddCategory: save, subscribe, append to the list, add
                // the node, raise the event. It differs in showing tne.ShowMsg on failure and in
                // calling ResumeLayout with a layout pass.
                TNApp.Factory.GetITag().AddTag(tag);

                //分别监视TNDataTag的TagCacheValueChanged和TagDBValueChanged事件
                tag.TagCacheValueChanged += mTagCacheValueChangedHandler;
                tag.TagDBValueChanged += mTagDBValueChangedHandler;

                //添加到List并绑定TreeView
                TNApp.Singleton().UserCurrent.UserTagList.Add(tag);
                this.SuspendLayout();
                TreeNode newnode = new TreeNode();
                newnode.Text = string.Format("{0}({1})", tag.TagName, tag.TagNoteNum);
                newnode.ToolTipText = tag.TagName;
                newnode.Tag = tag;
                newnode.SelectedImageIndex = 1;
                newnode.ImageIndex = 1;
                this.tvCat.Nodes[1].Nodes.Add(newnode);
                this.ResumeLayout();

                //返回值
                if (AddTagEvent != null)
                {
                    AddTagEvent(tag, TNApp.Singleton().UserCurrent.UserTagList);
                }
            }
            catch (TNException tne)
            {
                FrmMsg.ShowNormal(tne.ShowMsg);
            }
        }

        /// <summary>
        /// 创建标签列表
        /// </summary>
        public void AddTagList()
        {
            TNApp.Singleton().UserCurrent.TagIndex = GetIndex(TAG_INDEX);

            List<TNDataTag> tagList = TNApp.Singleton().UserCurrent.UserTagList;
            if (tagList == null)
            {
                tagList = new List<TNDataTag>();
            }

            // Sorts the user's shared tag list in place with TNTagComparer, so the list and the
            // rebuilt branch have the same order.
            tagList.Sort(new TNTagComparer());

            List<TreeNode> newNodeList = new List<TreeNode>();
            // -10 is the sentinel for "no tag was selected"; a match below repoints
            // mLastSelectedNode at the new node with the same TagLocalId.
            long selectTagLocalId = -10;
            if (mLastSelectedNode != null
                && mLastSelectedNode.Tag is TNDataTag
                && this.tvCat.Nodes[1].Nodes.Contains(mLastSelectedNode))
            {
                //记录最后一次选择的标签ID,用于在创建左边的集合时选中，这样操作可以不必与用户自己上次选中的状态保持一致，让用户更加方便。
                //这样操作需要特别注意:List<TNDataTag> tagList中的每一个标签的标签ID都要在第一时间更新到最新的记录，所有流程中的相关断点才用此ID！
                selectTagLocalId = (mLastSelectedNode.Tag as TNDataTag).TagLocalId;
            }

            TreeNode newNode;

            foreach (TNDataTag tag in tagList)
            {
                newNode = new TreeNode();
                newNode.Tag = tag;
                newNode.Text = string.Format("{0}({1})", tag.TagName, tag.TagNoteNum);
                newNode.ToolTipText = tag.TagName;
                newNode.ImageIndex = 1;
                newNode.SelectedImageIndex = 1;
                newNodeList.Add(newNode);

                //判断此标签是否是刚才被选中的标签ID
                if (selectTagLocalId != -10
                    && selectTagLocalId == tag.TagLocalId)
                {
                    mLastSelectedNode = newNode;
                }

                // Remove then add keeps each tag at one subscription per handler, however often
                // the branch is rebuilt.
                tag.TagDBValueChanged -= mTagDBValueChangedHandler;
                tag.TagDBValueChanged += mTagDBValueChangedHandler;
                tag.TagCacheValueChanged -= mTagCacheValueChangedHandler;
                tag.TagCacheValueChanged += mTagCacheValueChangedHandler;
            }

            // Read before the tree changes; it decides below whether the selection is restored or
            // the node is only painted in the low color.
            bool focus = this.tvCat.Focused;

            this.tvCat.SuspendLayout();
            // Cleared before clearing and re-adding the children, so any AfterSelect they raise is
            // swallowed instead of loading a note list.
            mNeedDownLoad = false;
            this.tvCat.Nodes[1].Nodes.Clear();

            mNeedDownLoad = false;
            this.tvCat.Nodes[1].Nodes.AddRange(newNodeList.ToArray());

            // Same restore as in AddCategoryList: select and focus with loading suppressed, then
            // set the flag true again.
            if (focus)
            {
                mNeedDownLoad = false;
                this.tvCat.SelectedNode = mLastSelectedNode;
                mNeedDownLoad = false;
                this.tvCat.Focus();
                mNeedDownLoad = true;
            }
            else
            {
                if (mLastSelectedNode != null)
                {
                    mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
                }
            }
            this.tvCat.ResumeLayout(false);
        }

        /// <summary>
        /// 创建垃圾桶列表
        /// </summary>
        public void AddRecycleList()
        {
            //垃圾桶数据，目前不用单独缓存
            this.tvCat.Nodes[2].Text = string.Format("{0}({1})", "回收站", TNApp.Singleton().UserCurrent.TrashNoteNum.ToString());
            // Resets the root's Tag to the string that SelectedType, the right-click menu and drop
            // handling compare against.
            this.tvCat.Nodes[2].Tag = "Recycle";

            // Shows the low selection color on the recycle root only when it is the last selected
            // node; otherwise it gets the normal background.
            if (mLastSelectedNode != null && mLastSelectedNode.Tag != null && mLastSelectedNode.Tag.ToString() == "Recycle")
            {
                this.tvCat.Nodes[2].BackColor = TNAppParam.UserSetting.ColorLow;
            }
            else
            {
                this.tvCat.Nodes[2].BackColor = TNAppParam.UserSetting.ColorBack;
            }


            // Remove then add keeps one subscription to the trash count, so the root label follows
            // later count changes.
            TNApp.Singleton().UserCurrent.UserTrashNoteNumChanged -= mUserTrashNoteNumChangedHandler;
            TNApp.Singleton().UserCurrent.UserTrashNoteNumChanged += mUserTrashNoteNumChangedHandler;
        }

        /// <summary>
        /// 刷新所有左边列表的值
        /// </summary>
        public void RefreshLeftListInvoke()
        {
            //线程安全
            if (this.InvokeRequired)
            {
                // Runs the whole refresh again on the control's owning thread and returns, so the
                // three builders only ever touch the tree on the UI thread.
                this.Invoke(new RefreshLeftListHandler(RefreshLeftListInvoke), null);
                return;
            }

            this.SuspendLayout();
            // Folders first, then tags, then the recycle bin. Each builder may repoint
            // mLastSelectedNode, and AddRecycleList reads it last to choose its color.
            AddCategoryList();
            AddTagList();
            AddRecycleList();
            this.ResumeLayout();
        }

        #endregion

        #region InitForm
        /// <summary>
        /// 窗体初始化
        /// </summary>
        void Init()
        {
            //主要用于对象的事件绑定等操作
            //为字典绑定相应的值
            //注意把自己的事件处理器先保存到变量里来，避免出现解绑问题
            mCatCacheValueChangedHandler = new EventHandler(category_CategoryCacheValueChanged);
            // Each handler is created once here and reused for every subscription and removal made
            // by the list builders and the Add methods.
            mCatDBValueChangedHandler = new EventHandler(category_CategoryDBValueChanged);
            mTagCacheValueChangedHandler = new EventHandler(tag_TagCacheValueChanged);
            mTagDBValueChangedHandler = new EventHandler(tag_TagDBValueChanged);
            mUserTrueNoteNumChangedHandler = new EventHandler(CurrentUser_UserTrueNoteNumChanged);
            mUserTrashNoteNumChangedHandler = new EventHandler(mUser_UserTrashNoteNumChanged);

            //美化TreeView(TreeView框架滚动条遮住选择框)
            this.pnlMain.BackColor = TNAppParam.UserSetting.ColorBack;
            // The panel and the tree share the configured background color, the same color
            // SetLastSelectedNode and SetDragNode restore on nodes.
            this.tvCat.BackColor = TNAppParam.UserSetting.ColorBack;
            // The manager is constructed with the tree and is not kept in a field.
            new TNScrollBarManager(this.tvCat, SB.VScrollBar);
        }

        #endregion

        #region Function For Event Use
        #region Private
        /// <summary>
        /// 根据当前父级系数遍历找出当前鼠标坐标在哪一个节点上
        /// </summary>
        /// <param name="nodes">树状图</param>
        /// <param name="po">鼠标坐标</param>
        TreeNode GetTreeNodeByPoint(TreeNodeCollection nodes, Point po)
        {
            //容错
            if (nodes == null
                || nodes.Count == 0)
            {
                // A null or empty collection gives null.
                return null;
            }

            //根节点
            if (nodes[0].Nodes.Count > 0
                && !nodes[0].IsExpanded)
            {
                // When the first node has children and is collapsed, it is returned at once,
                // without testing the point at all.
                return nodes[0];
            }

            //优先最表层节点
            foreach (TreeNode tn in nodes)
            {
                // Each node's own bounds are tested with ContainsHeight before its children are
                // searched depth-first, and the first hit in tree order is returned.
                if (tn.Bounds.ContainsHeight(po))
                {
                    return tn;
                }
                //没有找到就查找是否有子节点
                else
                {
                    if (tn.Nodes.Count > 0)
                    {
                        TreeNode tnChild = GetTreeNodeByPoint(tn.Nodes, po);
                        if (tnChild != null)
                        {
                            return tnChild;
                        }
                    }
                }
            }
            // Null when neither a node nor any descendant matched.
            return null;
        }

        /// <summary>
        /// Hides or shows every folder-menu entry except tsmNewCat, so on the all-notes root only
        /// the new-folder entry remains.
        /// </summary>
        void SetCmsCatItemVisible(bool bo)
        {
            this.tsmNewNote.Visible = bo;
            this.tsmRemoveCat.Visible = bo;
            this.tsmSetDefault.Visible = bo;
            this.tsmUpdateCat.Visible = bo;
            this.tssCat1.Visible = bo;
        }

        /// <summary>
        /// Hides or shows every tag-menu entry except tsmNewTag, so on the all-tags root only the
        /// new-tag entry remains.
        /// </summary>
        void SetCmsTagItemVisible(bool bo)
        {
            this.tsmUpdateTag.Visible = bo;
            this.tsmRemoveTag.Visible = bo;
            this.tsmRemoveUselessTag.Visible = bo;
        }

        /// <summary>
        /// 获取左边的排行，返回字典
        /// </summary>
        Dictionary<long, int> GetIndex(int index)
        {
            // Returns null for an empty branch. Otherwise the result maps each folder or tag local
            // id to its position among such nodes; for example, folders with ids 7 then 3 give {7:
            // 0, 3: 1}. Nodes with other Tags are skipped and use no position, and a repeated id
            // would make Dictionary.Add throw.
            if (this.tvCat.Nodes[index].Nodes.Count == 0)
            {
                return null;
            }
            Dictionary<long, int> list = new Dictionary<long, int>();
            int i = 0;
            foreach (TreeNode node in this.tvCat.Nodes[index].Nodes)
            {
                if (node != null)
                {
                    if (node.Tag is TNDataCategory)
                    {
                        list.Add((node.Tag as TNDataCategory).CatLocalId, i++);
                    }
                    else if (node.Tag is TNDataTag)
                    {
                        list.Add((node.Tag as TNDataTag).TagLocalId, i++);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 更新文件夹
        /// </summary>
        /// <param name="isExecSql">是否更新SQL</param>
        void UpdateCategory(TreeNode nodeCat, bool isExecSql)
        {
            // A null node, or one that is not a direct child of the folder branch, is ignored.
            if (nodeCat == null)
            {
                return;
            }

            int x = this.tvCat.Nodes[0].Nodes.IndexOf(nodeCat);
            if (x == -1)
            {
                return;
            }

            TNDataCategory category = (TNDataCategory)nodeCat.Tag;
            // When isExecSql is true, the current name is saved through RenameCategory, the folder
            // is marked Updated and UpdateCategoryEvent is raised. A TNException shows the message
            // and returns before the node text changes. When isExecSql is false, only the node
            // text is refreshed from the object.
            if (isExecSql)
            {
                try
                {
                    TNApp.Factory.GetICategory().RenameCategory(category);
                    category.State = ESyncState.Updated;
                    if (UpdateCategoryEvent != null)
                    {
                        UpdateCategoryEvent(category, TNApp.Singleton().UserCurrent.UserCatList);
                    }
                }
                catch (TNException tne)
                {
                    FrmMsg.ShowNormal(tne.Message);
                    return;
                }
            }
            this.tvCat.SuspendLayout();
            nodeCat.Text = string.Format("{0}({1})", category.CatName, category.CatNoteNum);
            nodeCat.ToolTipText = category.CatName;
            // The font is recomputed on every refresh: bold for the user's current default folder,
            // regular for any other.
            if (category.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
            {
                nodeCat.NodeFont = new Font("微软雅黑", 9, FontStyle.Bold);
            }
            else
            {
                nodeCat.NodeFont = new Font("微软雅黑", 9, FontStyle.Regular);
            }
            this.tvCat.ResumeLayout(false);
        }

        /// <summary>
        /// 删除左侧文件夹
        /// </summary>
        void DelCatLastItem()
        {
            // Acts on the last selected node; a node that is not a folder returns without a
            // message.
            TNDataCategory category = mLastSelectedNode.Tag as TNDataCategory;

            if (category == null)
            {
                return;
            }

            //判断是否是默认文件夹
            if (category.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
            {
                FrmMsg.ShowNormal("此文件夹为默认文件夹\n不允许被删除!");
                return;
            }

            if (category.CatNoteNum > 0)
            {
                FrmMsg.ShowNormal("该文件夹下还有笔记\n不可以删除!");
                return;
            }

            // No is the focused button, so pressing Enter cancels the deletion.
            DialogResult re = FrmMsg.ShowYesNo("删除之后文件夹将无法恢复！\n您是否要删除文件夹？", EFocusButton.No);
            if (re == DialogResult.Yes)
            {
                try
                {
                    // The default folder is passed to DelCategory and to DelCategoryEvent together
                    // with the folder being deleted.
                    TNDataCategory defaultCategory = TNApp.Singleton().UserCurrent.GetDefaultCat();
                    TNApp.Factory.GetICategory().DelCategory(category, defaultCategory);

                    // The tree node and the list entry are removed only after DelCategory
                    // succeeds; a TNException leaves both in place.
                    this.SuspendLayout();
                    this.tvCat.Nodes[0].Nodes.Remove(mLastSelectedNode);
                    TNApp.Singleton().UserCurrent.UserCatList.Remove(category);
                    this.ResumeLayout(false);

                    if (DelCategoryEvent != null)
                    {
                        DelCategoryEvent(category, TNApp.Singleton().UserCurrent.UserCatList, defaultCategory);
                    }
                }
                catch (TNException tne)
                {
                    FrmMsg.ShowNormal(tne.ShowMsg);
                }
            }
        }

        /// <summary>
        /// 修改左侧文件夹
        /// </summary>
        void UpdateCatLastItem()
        {
            if (mLastSelectedNode != null
                && mLastSelectedNode.Tag is TNDataCategory)
            {
                // Opens the modal rename dialog with the node itself rather than with the folder
                // object.
                new FrmUpdateCategoryAndTag("Category", mLastSelectedNode).ShowDialog();
            }
        }

        /// <summary>
        /// 删除左侧标签
        /// </summary>
        void DelTagLastItem()
        {
            // Unlike folders, a tag still in use can be deleted after a confirmation that names
            // the count, for example "4 notes" for a tag on four notes. A tag with zero notes is
            // removed without asking.
            TNDataTag tag = mLastSelectedNode.Tag as TNDataTag;

            if (tag != null)
            {
                if (tag.TagNoteNum > 0)
                {
                    string str = string.Format("还有{0}条笔记正在使用该标签！\n删除之后的标签将无法恢复！\n是否要删除标签？", tag.TagNoteNum);
                    DialogResult re = FrmMsg.ShowYesNo(str);
                    if (re != DialogResult.Yes)
                    {
                        return;
                    }
                }
                RemoveTag(mLastSelectedNode);
            }
        }

        /// <summary>
        /// 修改左侧标签
        /// </summary>
        void UpdateTagLastItem()
        {
            if (mLastSelectedNode != null
                && mLastSelectedNode.Tag is TNDataTag)
            {
                // Opens the modal rename dialog with the tag's node.
                new FrmUpdateCategoryAndTag("Tag", mLastSelectedNode).ShowDialog();
            }
        }

        /// <summary>
        /// 根据Tag找到Node
        /// </summary>
        TreeNode GetTreeNodeByTag(object obj)
        {
            // Only folder and tag objects can be found; any other value, including null, gives
            // null.
            if (obj == null
                || !(obj is TNDataCategory) && !(obj is TNDataTag))
            {
                return null;
            }

            // Folders are searched under root 0 and tags under root 1, direct children only.
            int tvIndex = 0;
            if (obj is TNDataCategory)
            {
                tvIndex = 0;//父级
            }
            else if (obj is TNDataTag)
            {
                //父级
                tvIndex = 1;
            }
            TreeNodeCollection tnc = this.tvCat.Nodes[tvIndex].Nodes;

            foreach (TreeNode nodeTemp in tnc)
            {
                // The comparison is by reference, so a different object carrying the same local id
                // is not found.
                if (nodeTemp.Tag != null && nodeTemp.Tag == obj)
                {
                    return nodeTemp;
                }
            }

            return null;
        }

        /// <summary>
        /// 修改标签，isExecSql=true代表更新SQL，否则代表更新缓存后的值
        /// </summary>
        void UpdateTag(TreeNode nodeTag, bool isExecSql)
        {
            // Unlike UpdateCategory, this does not check which branch the node belongs to and does
            // not change the font.
            if (nodeTag == null)
            {
                return;
            }

            TNDataTag tag = (TNDataTag)nodeTag.Tag;
            // When isExecSql is true, RenameTag saves the name, the tag is marked Updated and
            // UpdateTagEvent is raised. A TNException shows the message and leaves the node text
            // as it was.
            if (isExecSql)
            {
                try
                {
                    TNApp.Factory.GetITag().RenameTag(tag);
                    tag.State = ESyncState.Updated;
                    if (UpdateTagEvent != null)
                    {
                        UpdateTagEvent(tag, TNApp.Singleton().UserCurrent.UserTagList);
                    }
                }
                catch (TNException tne)
                {
                    FrmMsg.ShowNormal(tne.Message);
                    return;
                }
            }
            nodeTag.Text = string.Format("{0}({1})", tag.TagName, tag.TagNoteNum);
            nodeTag.ToolTipText = tag.TagName;
        }

        /// <summary>
        /// 删除标签
        /// </summary>
        void RemoveTag(TreeNode nodeTag)
        {
            //执行SQL
            try
            {
                this.SuspendLayout();

                // A node whose Tag is not a tag shows an error message and nothing is removed.
                TNDataTag tag = nodeTag.Tag as TNDataTag;
                if (tag == null)
                {
                    FrmMsg.ShowNormal("业务逻辑错误!");
                    return;
                }
                // RemoveTagList takes a list, so the single tag is wrapped in a one-element list.
                List<TNDataTag> tagList = new List<TNDataTag>();
                tagList.Add(tag);

                TNApp.Factory.GetITag().RemoveTagList(tagList);

                // The list entry and the node are removed only after RemoveTagList succeeds, and
                // DelTagEvent then receives the reduced list.
                TNApp.Singleton().UserCurrent.UserTagList.Remove(tag);
                this.tvCat.Nodes[1].Nodes.Remove(nodeTag);

                if (DelTagEvent != null)
                {
                    DelTagEvent(tag, TNApp.Singleton().UserCurrent.UserTagList);
                }

                this.ResumeLayout(false);
            }
            catch (TNException tne)
            {
                FrmMsg.ShowNormal(tne.Message);
            }

        }

        /// <summary>
        /// 设置无法选中的节点被拖拽
        /// </summary>
        /// <param name="node"></param>
        void SetDragNode(TreeNode node)
        {
            //是否是重复值
            if (mDragNode == node)
            {
                // DragOver fires repeatedly while the cursor stays on one node; when the node is
                // unchanged, nothing needs repainting.
                return;
            }
            //给前一个无法选中的节点设置背景色
            if (mDragNode != null)
            {
                // The node highlighted before goes back to the normal background and the window
                // text color.
                mDragNode.BackColor = TNAppParam.UserSetting.ColorBack;
                mDragNode.ForeColor = SystemColors.WindowText;
            }
            //传值并设置背景颜色
            mDragNode = node;
            if (node != null)
            {
                // The node under the cursor is painted with the system highlight colors while a
                // drag passes over it.
                mDragNode.BackColor = SystemColors.Highlight;
                mDragNode.ForeColor = SystemColors.HighlightText;
            }
            else
            {
                // A null node means the drag left the tree or ended; the last selected node gets
                // the low selection color again.
                if (mLastSelectedNode != null)
                {
                    mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
                }
            }
        }

        void SetLastSelectedNode(TreeNode node)
        {
            // Only the old node's color is reset here; the new node's color is set elsewhere, by
            // the tree or by the callers that paint it.
            if (mLastSelectedNode != null
                && mLastSelectedNode.BackColor != TNAppParam.UserSetting.ColorBack)
            {
                mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorBack;
            }
            mLastSelectedNode = node;
        }
        #endregion

        #endregion

        #region Event From Object

        #region 事件处理器

        #region TNDataCategory class

        /// <summary>
        /// 当文件夹更改时刷新
        /// </summary>
        void category_CategoryCacheValueChanged(object sender, EventArgs e)
        {
            // The sender is looked up as a folder. A sender that is not a folder, or a folder with
            // no node in the tree, changes nothing.
            TreeNode tn = GetTreeNodeByTag(sender);
            if (tn != null)
            {
                // A cache change only refreshes the node text and font and saves nothing.
                UpdateCategory(tn, false);
            }
        }

        /// <summary>
        /// 当文件夹更改时刷新
        /// </summary>
        void category_CategoryDBValueChanged(object sender, EventArgs e)
        {
            TreeNode tn = GetTreeNodeByTag(sender);
            if (tn != null)
            {
                // A database change also saves the name through RenameCategory and raises
                // UpdateCategoryEvent.
                UpdateCategory(tn, true);
            }
        }

        /// <summary>
        /// 当笔记总数更时刷新
        /// </summary>
        void CurrentUser_UserTrueNoteNumChanged(object sender, EventArgs e)
        {
            // The text is reassigned only when it differs, which avoids needless repaints.
            string str = string.Format("全部笔记({0})", TNApp.Singleton().UserCurrent.UserNoteNum);
            if (this.tvCat.Nodes[0].Text != str)
            {
                this.tvCat.Nodes[0].Text = str;
            }
        }
        #endregion

        #region TNDataTag class

        /// <summary>
        /// 当标签更改时刷新
        /// </summary>
        void tag_TagCacheValueChanged(object sender, EventArgs e)
        {
            TreeNode tn = GetTreeNodeByTag(sender);
            if (tn != null)
            {
                // A cache change only refreshes the tag node's text and saves nothing.
                UpdateTag(tn, false);
            }
        }

        /// <summary>
        /// 当标签更改时刷新
        /// </summary>
        void tag_TagDBValueChanged(object sender, EventArgs e)
        {
            TreeNode tn = GetTreeNodeByTag(sender);
            if (tn != null)
            {
                // A database change also saves the name through RenameTag and raises
                // UpdateTagEvent.
                UpdateTag(tn, true);
            }
        }
        #endregion

        #region TNDataTrash class
        /// <summary>
        /// 当垃圾箱笔记总数更时刷新
        /// </summary>
        void mUser_UserTrashNoteNumChanged(object sender, EventArgs e)
        {
            // Refreshes the recycle label from the user's trash count whenever that count changes.
            this.tvCat.Nodes[2].Text = string.Format("{0}({1})", "回收站", TNApp.Singleton().UserCurrent.TrashNoteNum.ToString());
        }
        #endregion

        #endregion

        #region 个性菜单（文件夹右键）

        /// <summary>
        /// 新建笔记
        /// </summary>
        private void tsmNewNote_Click(object sender, EventArgs e)
        {
            //暂时用编辑器的创建方法
            //得到当前笔记列表的类别，另外还有指定创建是在哪个文件夹内，标签和创建时间
            TNDataCategory category = null;
            TNApp app = TNApp.Singleton();
            // The target folder is the last selected folder, or the user's default folder when the
            // last selected node is not a folder, such as a root or a tag.
            if (this.mLastSelectedNode != null
                && this.mLastSelectedNode.Tag is TNDataCategory)
            {
                category = this.mLastSelectedNode.Tag as TNDataCategory;
            }
            else
            {
                category = app.UserCurrent.GetDefaultCat();
            }

            //如果是文件夹内新建，需要判断列表文件夹是不是选中的文件夹，如果是相同的，那么需要插入新建笔记
            //如果不相同，那么需要清空当前缓存和列表，加载选中文件夹的笔记
            if (app.UIManager.NoteListManager.NoteFrom == ENoteFrom.Category
                && category == app.UIManager.NoteListManager.NoteFromParam)
            {
                // The note list already shows this folder, so the note is created there without
                // reloading the list.
                app.UIManager.NoteEditManager.NoteEditor.CreateNewNote(null);
            }
            else
            {
                // Another source is showing, so the note is created for the chosen folder and the
                // list is then reloaded from that folder.
                app.UIManager.NoteEditManager.NoteEditor.CreateNewNote(category, null, false, false);
                //刷新列表
                app.UIManager.NoteListManager.DownLoadNoteListByCat(category);
            }

            //并选中标题
            app.UIManager.NoteEditManager.NoteEditor.SelectedTitle();
        }

        /// <summary>
        /// 在左侧文件夹下新建文件夹
        /// </summary>
        private void tsmNewCat_Click(object sender, EventArgs e)
        {
            // Opens the modal add dialog with the "Category" string.
            new FrmAppendCategoryAndTag("Category").ShowDialog();
        }

        /// <summary>
        /// 在左侧文件夹下修改文件夹
        /// </summary>
        private void tsmUpdateCat_Click(object sender, EventArgs e)
        {
            UpdateCatLastItem();
        }

        /// <summary>
        /// 在左侧文件夹下删除文件夹
        /// </summary>
        private void tsmRemoveCat_Click(object sender, EventArgs e)
        {
            DelCatLastItem();
        }

        /// <summary>
        /// 设置默认文件夹
        /// </summary>
        private void tsmSetDefault_Click(object sender, EventArgs e)
        {
            // The entries that lead here are shown only on folder nodes, so the last selected node
            // is expected to hold a folder.
            TNDataCategory newCat = (TNDataCategory)mLastSelectedNode.Tag;

            if (newCat.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
            {
                FrmMsg.ShowNormal("此文件夹已经被设置为默认文件夹");
                return;
            }

            TNDataCategory lastCat = null;

            // Finds the folder object of the current default by id, so its node can be located
            // below.
            foreach (TNDataCategory cat in TNApp.Singleton().UserCurrent.UserCatList)
            {
                if (cat.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
                {
                    lastCat = cat;
                    break;
                }
            }

            // The old default id is saved so that either catch block can restore it.
            long lastID = TNApp.Singleton().UserCurrent.DefaultCatLocalId;
            try
            {
                // When no folder in UserCatList has the current default id, nothing is changed and
                // nothing is saved.
                if (lastCat != null)
                {
                    TreeNode catTN = this.GetTreeNodeByTag(lastCat);
                    if (catTN != null && catTN.Tag is TNDataCategory)
                    {
                        // The in-memory default id is switched before saving, so the
                        // AddCategoryList call below already draws the new folder in bold and the
                        // old one in regular.
                        TNApp.Singleton().UserCurrent.DefaultCatLocalId = (mLastSelectedNode.Tag as TNDataCategory).CatLocalId;

                        // The rebuild replaces every folder node, but mLastSelectedNode is
                        // repointed to the new node with the same id, so the next line still
                        // reaches the chosen folder.
                        this.AddCategoryList();
                    }

                    TNDataCategory cat = mLastSelectedNode.Tag as TNDataCategory;

                    // Saves the new default, then marks the user Updated.
                    TNApp.Factory.GetICategory().SetDefaultCategory(cat);
                    TNApp.Singleton().UserCurrent.State = ESyncState.Updated;
                }
            }
            catch (TNException tne)
            {
                // On a TNException, the previous default id is restored in memory and the message
                // is shown.
                TNApp.Singleton().UserCurrent.DefaultCatLocalId = lastID;
                FrmMsg.ShowNormal(tne.ShowMsg);
                return;
            }
            catch (Exception ex)
            {
                // Any other exception also restores the previous id; its message goes to the
                // console and a general failure message is shown.
                TNApp.Singleton().UserCurrent.DefaultCatLocalId = lastID;
                Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("设置默认文件夹失败！");
                return;
            }
        }
        #endregion

        #region 个性菜单（标签右键）
        /// <summary>
        /// 新建标签
        /// </summary>
        private void tsmNewTag_Click(object sender, EventArgs e)
        {
            // Opens the modal add dialog with the "Tag" string.
            new FrmAppendCategoryAndTag("Tag").ShowDialog();
        }

        /// <summary>
        /// 修改标签
        /// </summary>
        private void tsmUpdateTag_Click(object sender, EventArgs e)
        {
            UpdateTagLastItem();
        }

        /// <summary>
        /// 删除标签
        /// </summary>
        private void tsmRemoveTag_Click(object sender, EventArgs e)
        {
            DelTagLastItem();
        }

        /// <summary>
        /// 删除未使用的标签
        /// </summary>
        private void tsmRemoveUselessTag_Click(object sender, EventArgs e)
        {
            // Collects every tag whose note count is zero; when there is none, the method returns
            // and nothing is saved.
            List<TNDataTag> list = new List<TNDataTag>();
            TNApp app = TNApp.Singleton();
            List<TNDataTag> tagList = app.UserCurrent.UserTagList;

            foreach (TNDataTag tag in tagList)
            {
                if (tag.TagNoteNum == 0)
                {
                    list.Add(tag);
                }
            }

            if (list.Count == 0)
            {
                return;
            }

            try
            {
                // All unused tags are removed with one call. They then leave the user's list, and
                // AddTagList rebuilds the branch from what remains.
                TNApp.Factory.GetITag().RemoveTagList(list);

                foreach (TNDataTag tag in list)
                {
                    app.UserCurrent.UserTagList.Remove(tag);
                }

                AddTagList();

                //对笔记窗口进行修正
                if (app.UIManager.NoteListManager.NoteFrom == ENoteFrom.Tag)
                {
                    // When the note list is showing a tag, its parameter is looked up again by
                    // TagLocalId in the reduced list. If that tag was just removed, Find returns
                    // null, so the parameter becomes null.
                    TNDataTag tag = app.UIManager.NoteListManager.NoteFromParam as TNDataTag;
                    if (tag != null)
                    {
                        tag = app.UserCurrent.UserTagList.Find(t => t.TagLocalId == tag.TagLocalId);
                        app.UIManager.NoteListManager.NoteFromParam = tag;
                    }
                }
            }
            catch (TNException tne)
            {
                FrmMsg.ShowNormal(tne.ShowMsg);
            }
        }
        #endregion

        #region cmsRecycle
        private void cmsRecycle_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The single entry is enabled only while the trash holds notes; with a count of zero
            // it is disabled.
            if (TNApp.Singleton().UserCurrent.TrashNoteNum > 0)
            {
                this.cmsRecycle.Items[0].Enabled = true;
            }
            else
            {
                this.cmsRecycle.Items[0].Enabled = false;
            }
        }

        /// <summary>
        /// 清空回收站
        /// </summary>
        private void tsmRemoveRecycle_Click(object sender, EventArgs e)
        {
            // Emptying is delegated entirely to the note list manager; the label updates through
            // the trash count handler.
            TNApp.NoteListManager.ClearRecycle();
        }
        #endregion

        #region 事件处理

        /// <summary>
        /// 鼠标按下时选中指定的文件夹
        /// 右键将显示菜单
        /// </summary>
        private void tvCat_MouseDown(object sender, MouseEventArgs e)
        {
            // GetNodeAt returns null for a click below the last node.
            TreeNode node = (sender as TreeView).GetNodeAt(e.Location);
            // A click within 20 pixels of the left edge only records the node, which may be null,
            // and clears the flag. Any selection this click causes then loads no notes.
            if (e.X < 20)
            {
                SetLastSelectedNode(node);
                this.mNeedDownLoad = false;
                return;
            }

            this.mNeedDownLoad = true;
            if (node != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Clicking the already selected node clears the selection with loading
                    // suppressed, then selects it again with loading allowed. This raises
                    // AfterSelect so the same note list is loaded again.
                    this.mNeedDownLoad = false;
                    if ((sender as TreeView).SelectedNode == node)
                    {
                        (sender as TreeView).SelectedNode = null;
                    }
                    this.mNeedDownLoad = true;
                    (sender as TreeView).SelectedNode = node;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // A right click selects and records the node without loading notes, then
                    // chooses a menu.
                    this.mNeedDownLoad = false;
                    (sender as TreeView).SelectedNode = node;
                    SetLastSelectedNode(node);
                    // The menu follows the node's own Tag for a root, or its parent's Tag for a
                    // child. Folders and the all-notes root get the folder menu, tags and the
                    // all-tags root get the tag menu, and the recycle root gets the recycle menu;
                    // the roots see only the "new" entry.
                    if ((node.Parent == null && node.Tag != null)
                        || (node.Parent != null && node.Parent.Tag != null))
                    {
                        if ((node.Parent == null && node.Tag.ToString() == "AllCategory")
                            || (node.Parent != null && node.Parent.Tag.ToString() == "AllCategory"))
                        {
                            if (node.Tag == null || !(node.Tag is TNDataCategory))
                            {
                                SetCmsCatItemVisible(false);
                            }
                            else
                            {
                                SetCmsCatItemVisible(true);
                            }
                            // The menu opens at the click point in tree coordinates.
                            cmsCategory.Show(tvCat, e.Location);
                        }
                        else if ((node.Parent == null && node.Tag.ToString() == "AllTag")
                            || (node.Parent != null && node.Parent.Tag.ToString() == "AllTag"))
                        {
                            if (node.Tag == null || !(node.Tag is TNDataTag))
                            {
                                SetCmsTagItemVisible(false);
                            }
                            else
                            {
                                SetCmsTagItemVisible(true);
                            }
                            cmsTag.Show(tvCat, e.Location);
                        }
                        else if (node.Parent == null && node.Tag.ToString() == "Recycle")
                        {
                            cmsRecycle.Show(tvCat, e.Location);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选中后的事件
        /// </summary>
        private void tvCat_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Consumes the one-shot suppression: the flag returns to true and this selection loads
            // nothing.
            if (!mNeedDownLoad)
            {
                mNeedDownLoad = true;
                return;
            }

            TreeNode node = (sender as TreeView).SelectedNode;
            if (node != null)
            {
                // Also repaints the previously recorded node with the normal background.
                SetLastSelectedNode(node);

                //非大类
                if (node.Parent == null && node.Tag != null
                    || (node.Parent != null && node.Parent.Tag != null))
                {
                    //全部笔记
                    if ((node.Parent == null && node.Tag.ToString() == "AllCategory")
                        || (node.Parent != null && node.Parent.Tag.ToString() == "AllCategory"))
                    {
                        // A folder loads its own notes and the all-notes root loads all folders;
                        // tags and the all-tags root work the same way, and the recycle root loads
                        // the trash.
                        if (node.Tag != null && node.Tag is TNDataCategory)
                        {
                            TNApp.NoteListManager.DownLoadNoteListByCat(node.Tag as TNDataCategory);
                        }
                        else if (node.Tag != null && node.Tag.ToString() == "AllCategory")
                        {
                            TNApp.NoteListManager.DownLoadNoteListByAllCat();
                        }
                    }
                    //所有标签
                    else if ((node.Parent == null && node.Tag.ToString() == "AllTag")
                        || (node.Parent != null && node.Parent.Tag.ToString() == "AllTag"))
                    {
                        if (node.Tag != null && node.Tag is TNDataTag)
                        {
                            TNApp.NoteListManager.DownLoadNoteListByTag(node.Tag as TNDataTag);
                        }
                        else if (node.Tag != null && node.Tag.ToString() == "AllTag")
                        {
                            TNApp.NoteListManager.DownLoadNoteListByAllTag();
                        }
                    }
                    //回收站
                    else if (node.Parent == null && node.Tag.ToString() == "Recycle")
                    {
                        TNApp.NoteListManager.DownLoadNoteListByRecycle();
                    }
                }
                // Focusing may raise another selection, so it is done with loading suppressed; the
                // flag is then set true again.
                this.mNeedDownLoad = false;
                (sender as TreeView).Focus();
                this.mNeedDownLoad = true;
            }
        }

        /// <summary>
        /// 键盘释放之后执行此委托删除和编辑
        /// </summary>    
        private void tvCat_KeyUp(object sender, KeyEventArgs e)
        {

            // Delete and F2 act on the last selected folder or tag, while roots ignore both keys.
            // The action fires when the key is released.
            if (mLastSelectedNode != null)
            {
                //删除左侧文件夹
                //并不是所有的左侧item都能使用文件夹的功能
                if (mLastSelectedNode.Tag is TNDataCategory)
                {
                    if (e.KeyCode == Keys.Delete)
                    {
                        DelCatLastItem();
                    }
                    else if (e.KeyCode == Keys.F2)
                    {
                        UpdateCatLastItem();
                    }
                }
                else if (mLastSelectedNode.Tag is TNDataTag)
                {
                    if (e.KeyCode == Keys.Delete)
                    {
                        DelTagLastItem();
                    }
                    else if (e.KeyCode == Keys.F2)
                    {
                        UpdateTagLastItem();
                    }
                }

            }
        }

        /// <summary>
        /// 离开TreeView时执行,也就是能够转移到搜索框时执行
        /// </summary>        
        private void tvCat_Leave(object sender, EventArgs e)
        {
            //显示焦点置于搜索框时的背景色
            if (mLastSelectedNode != null
                && mLastSelectedNode.BackColor != TNAppParam.UserSetting.ColorLow)
            {
                // When the tree loses focus, the selection is kept visible in the low color;
                // SetLastSelectedNode resets it on the next selection.
                mLastSelectedNode.BackColor = TNAppParam.UserSetting.ColorLow;
            }
        }

        /// <summary>
        /// 拖动过树状图中的某个节点
        /// </summary>
        private void tvCat_DragOver(object sender, DragEventArgs e)
        {
            // The drag position arrives in screen coordinates and is converted to tree coordinates
            // before the hit test.
            Point targetPoint = (sender as TreeView).PointToClient(new Point(e.X, e.Y));
            TreeNode node = (sender as TreeView).GetNodeAt(targetPoint);

            //设置无法选中的节点被拖拽
            SetDragNode(node);

            // Off any node the drop is refused; SetDragNode(null) has already cleared the
            // highlight.
            if (node == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Notes from the note list may land on a folder, a tag or the recycle root, but never
            // on the all-notes or all-tags roots.
            if (e.Data.GetDataPresent(typeof(List<TNListBoxItem>)))
            {
                //如果item来源是笔记列表
                //说明正在拖动笔记，判断光标当前Node是否可以的移入效果
                //文件夹 or 标签 or 回收站
                if (node.Tag is TNDataCategory
                    || node.Tag is TNDataTag
                    || (node.Tag != null && node.Tag.ToString() == "Recycle"))
                {
                    e.Effect = DragDropEffects.Move;
                    return;
                }
            }
            else if (e.Data.GetDataPresent(typeof(TreeNode)))
            {
                //如果item来源是树状图
                //如果是同类下移动，则可以
                if (node.Tag is TNDataCategory)
                {
                    // A dragged tree node is accepted only over another node of the same kind with
                    // a different local id, so folders reorder among folders and tags among tags.
                    // Dropping a node on itself is refused.
                    TreeNode nodeSelf = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                    if (nodeSelf != null
                        && nodeSelf.Tag is TNDataCategory
                        && (nodeSelf.Tag as TNDataCategory).CatLocalId
                            != (node.Tag as TNDataCategory).CatLocalId)
                    {
                        e.Effect = DragDropEffects.Move;
                        return;
                    }
                }
                else if (node.Tag is TNDataTag)
                {
                    TreeNode nodeSelf = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                    if (nodeSelf != null
                        && nodeSelf.Tag is TNDataTag
                        && (nodeSelf.Tag as TNDataTag).TagLocalId
                            != (node.Tag as TNDataTag).TagLocalId)
                    {
                        e.Effect = DragDropEffects.Move;
                        return;
                    }
                }
            }
            //否则不接受拖动
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// 解决无法选中的节点被拖拽
        /// </summary>
        private void tvTag_DragLeave(object sender, EventArgs e)
        {
            // Leaving the tree during a drag removes the drag highlight and restores the selection
            // color.
            SetDragNode(null);
        }

        /// <summary>
        /// 在左侧树状图中拖动全部都在在这个
        /// </summary>
        private void tvCat_DragDrop(object sender, DragEventArgs e)
        {
            // Only note lists and tree nodes are handled; any other data is ignored, including the
            // highlight reset at the end.
            if (e.Data.GetDataPresent(typeof(List<TNListBoxItem>))
                || e.Data.GetDataPresent(typeof(TreeNode)))
            {
                Point targetPoint = (sender as TreeView).PointToClient(new Point(e.X, e.Y));
                TreeNode node = (sender as TreeView).GetNodeAt(targetPoint);
                if (node == null)
                {
                    return;
                }

                //拖动笔记列表，分类讨论
                if (e.Data.GetDataPresent(typeof(List<TNListBoxItem>)))
                {
                    // Dropped notes are reported through the event that matches the target, and
                    // this control moves nothing itself.
                    if (node.Tag is TNDataCategory)
                    {
                        if (DragToCategoryEvent != null)
                        {
                            DragToCategoryEvent(node.Tag as TNDataCategory, e.Data.GetData(typeof(List<TNListBoxItem>)) as List<TNListBoxItem>);
                        }
                    }
                    else if (node.Tag is TNDataTag)
                    {
                        if (DragToTagEvent != null)
                        {
                            DragToTagEvent(node.Tag as TNDataTag, e.Data.GetData(typeof(List<TNListBoxItem>)) as List<TNListBoxItem>);
                        }
                    }
                    else if (node.Tag != null && node.Tag.ToString() == "Recycle")
                    {
                        if (DragToRecycleEvent != null)
                        {
                            DragToRecycleEvent(e.Data.GetData(typeof(List<TNListBoxItem>)) as List<TNListBoxItem>);
                        }
                    }
                }

                //拖动树状图节点，则进行树节点保存
                else if (e.Data.GetDataPresent(typeof(TreeNode)))
                {
                    if (node.Tag is TNDataCategory)
                    {
                        TreeNode nodeSelf = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                        if (nodeSelf != null
                            && nodeSelf.Tag is TNDataCategory
                            && (nodeSelf.Tag as TNDataCategory).CatLocalId
                                    != (node.Tag as TNDataCategory).CatLocalId)
                        {
                            // The dragged node must still be in the folder branch. A rebuild
                            // during the drag replaces every node, so the dragged instance is
                            // stale and the user is asked to drag again.
                            if (!this.tvCat.Nodes[0].Nodes.Contains(nodeSelf))
                            {
                                FrmMsg.ShowNormal("拖动的数据已发生更改，请重新拖动!");
                            }
                            else
                            {
                                // The node is removed first, and the target's Index is read after
                                // that. With folders [A,B,C], dragging C onto A gives [C,A,B], and
                                // dragging A onto C gives [B,A,C]. Loading is suppressed around
                                // each step, and the new order lives only in the tree until
                                // GetIndex reads it.
                                this.mNeedDownLoad = false;
                                nodeSelf.Remove();
                                this.mNeedDownLoad = false;
                                this.tvCat.Nodes[0].Nodes.Insert(node.Index, nodeSelf);
                                this.mNeedDownLoad = false;
                                this.tvCat.SelectedNode = nodeSelf;
                                SetLastSelectedNode(nodeSelf);
                                this.mNeedDownLoad = true;
                            }
                        }
                    }
                    else if (node.Tag is TNDataTag)
                    {
                        TreeNode nodeSelf = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                        if (nodeSelf != null
                            && nodeSelf.Tag is TNDataTag
                            && (nodeSelf.Tag as TNDataTag).TagLocalId
                                != (node.Tag as TNDataTag).TagLocalId)
                        {
                            // Same staleness check for tags: the dragged node must still be a
                            // child of the all-tags root.
                            if (!this.tvCat.Nodes[1].Nodes.Contains(nodeSelf))
                            {
                                FrmMsg.ShowNormal("拖动的数据已发生更改，请重新拖动!");
                            }
                            else
                            {
                                // Same remove-then-insert move as for folders, with loading
                                // suppressed around each step that can change the selection.
                                this.mNeedDownLoad = false;
                                nodeSelf.Remove();
                                this.mNeedDownLoad = false;
                                this.tvCat.Nodes[1].Nodes.Insert(node.Index, nodeSelf);
                                this.mNeedDownLoad = false;
                                this.tvCat.SelectedNode = nodeSelf;
                                SetLastSelectedNode(nodeSelf);
                                this.mNeedDownLoad = true;
                            }
                        }
                    }
                }

                //设置无法选中的节点被拖拽
                SetDragNode(null);
            }
        }

        /// <summary>
        /// 拖动左边树状图节点时触发的事件
        /// </summary>
        private void tvCat_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only left-button drags of folder or tag nodes start a drag. The node itself is the
            // drag data, which DragOver and DragDrop read back with GetData(typeof(TreeNode)).
            // Roots cannot be dragged.
            if (e.Button == MouseButtons.Left && e.Item is TreeNode)
            {
                //只有文件夹和标签可以拖动
                if ((e.Item as TreeNode).Tag is TNDataTag
                    || (e.Item as TreeNode).Tag is TNDataCategory)
                {
                    (sender as TreeView).DoDragDrop(e.Item as TreeNode, DragDropEffects.All);
                }
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
