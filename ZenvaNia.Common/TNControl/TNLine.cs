/*
 * Shows a breadcrumb path of TNLineItem controls in a flow panel, with back, forward and up
 * buttons and a debounced search box. Path changes come from Add, AddRange, Up, clicks on path
 * items or on the overflow menu, and from Navigate, which asks the NavigateEvent subscriber for
 * the item list of a TNHistory. mList mirrors the items in flowLayout in order, and its last entry
 * is the current directory. mHistory records visited TNHistory objects, and its EnableChanged
 * event drives the back and forward buttons. OperateItems hides leading items when the path
 * overflows and shows the "<<" label, whose menu lists the hidden items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.TNControl
{
    public partial class TNLine : UserControl
    {

        /// <summary>
        /// Path items in display order; flowLayout holds the same items after mBackLabel.
        /// </summary>
        private List<TNLineItem> mList;
        /// <summary>
        /// The "&lt;&lt;" label kept as the first control in flowLayout; it is visible only while
        /// some path item is hidden.
        /// </summary>
        private TNLineItem mBackLabel;
        private TNLineHistory mHistory;
        /// <summary>
        /// mIndex counts text changes, mLastIndex is its value at the previous timer tick, and
        /// mUnChangedTimes counts ticks in a row with no change; together they debounce
        /// SearchEvent.
        /// </summary>
        private int mIndex = 0;
        private int mLastIndex = 0;
        private int mUnChangedTimes = 0;

        /// <summary>
        /// Last key sent through SearchEvent, so the same trimmed text is not raised twice in a
        /// row.
        /// </summary>
        private string mLastSearchKey = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public TNLine()
        {
            InitializeComponent();
            Init();
        }

        #region event
        /// <summary>
        /// Raised with the clicked item's Tag as sender, not the item; EventArgs is null when the
        /// clicked item was already the current directory.
        /// </summary>
        EventHandler clickEventHandler;
        /// <summary>
        /// lineitem点击事件
        /// </summary>
        public event EventHandler ItemClickEvent
        {
            add { clickEventHandler += value; }
            remove { clickEventHandler -= value; }
        }


        /// <summary>
        /// Must return the path items for the given history; if no handler is attached, Navigate
        /// gets null and the path is cleared.
        /// </summary>
        NavigateHandler navigateEventHandler;

        /// <summary>
        /// 导航事件
        /// </summary>
        public event NavigateHandler NavigateEvent
        {
            add { navigateEventHandler += value; }
            remove { navigateEventHandler -= value; }
        }

        /// <summary>
        /// Raised with the trimmed search string as sender.
        /// </summary>
        EventHandler searchEventHandler;

        /// <summary>
        /// 搜索栏内容变化事件
        /// </summary>
        public event EventHandler SearchEvent
        {
            add { searchEventHandler += value; }
            remove { searchEventHandler -= value; }
        }

        /// <summary>
        /// Raised after Add, AddRange, RemoveItem and Up change the path.
        /// </summary>
        EventHandler currentDirectoryChangedEventHandler;
        /// <summary>
        /// 目录栏当前目录发生变化
        /// </summary>
        public event EventHandler CurrentDirectoryChangedEvent
        {
            add { currentDirectoryChangedEventHandler += value; }
            remove { currentDirectoryChangedEventHandler -= value; }
        }
        #endregion

        #region 属性

        #region CurrentDirectory
        /// <summary>
        /// 当前目录
        /// </summary>
        public TNLineItem CurrentDirectory
        {
            get
            {
                // The current directory is the last path item; an empty path has none.
                if (mList == null || mList.Count == 0)
                    return null;
                return mList[mList.Count - 1];
            }
        }
        #endregion

        #region CurrentHistory
        /// <summary>
        /// 当前目录历史对象
        /// </summary>
        public TNHistory CurrentHistory
        {
            get
            {
                if (mList == null || mList.Count == 0)
                    return null;
                // Null also when the last item's Tag is not a TNHistory.
                return mList[mList.Count - 1].Tag as TNHistory;
            }
        }
        #endregion

        #region LineHistory
        /// <summary>
        /// 目录栏历史对象
        /// </summary>
        public TNLineHistory LineHistory
        {
            get { return mHistory; }
        }
        #endregion

        #region SearchKey
        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string SearchKey
        {
            get { return this.txtSearch.Text.Trim(); }
        }
        #endregion
        #endregion

        #region 方法

        /// <summary>
        /// 清空
        /// </summary>
        public void ClearControl()
        {
            // The back label is put back hidden after clearing, so it stays the first control in
            // the flow panel.
            this.mList.Clear();
            flowLayout.SuspendLayout();
            flowLayout.Controls.Clear();
            this.mBackLabel.Visible = false;
            flowLayout.Controls.Add(mBackLabel);
            flowLayout.ResumeLayout(true);

            this.btnUp.Enabled = this.mList.Count > 1;
        }

        /// <summary>
        /// 查找是否已存在目录
        /// </summary>
        public TNLineItem FindItem(object tag, ETNDataType type)
        {
            // Only TNDataCategory tags are matched, by CatLocalId against items whose Tag is a
            // TNHistory holding a category; any other tag gives null.
            if (this.mList == null || this.mList.Count == 0)
                return null;
            #region 文件夹(分类)
            if (tag is TNDataCategory)
            {
                return this.mList.Find(delegate(TNLineItem item)
                {
                    return item.Tag is TNHistory && (item.Tag as TNHistory).Data is TNDataCategory &&
                        (tag as TNDataCategory).CatLocalId == ((item.Tag as TNHistory).Data as TNDataCategory).CatLocalId;
                });
            }
            #endregion
            return null;
        }

        /// <summary>
        /// 添加根操作项
        /// </summary>
        public void Add(TNLineItem item)
        {
            // Appends one level to the path, records it in history, and lets OperateItems hide
            // leading items if the path no longer fits.
            this.mList.Add(item);
            this.mHistory.AddHistory(item.Tag as TNHistory);
            item.Click += new EventHandler(TNLineItem_Click);

            flowLayout.SuspendLayout();
            flowLayout.Controls.Add(item);
            flowLayout.ResumeLayout(true);

            OperateItems();
            if (this.currentDirectoryChangedEventHandler != null)
                this.currentDirectoryChangedEventHandler(this, new EventArgs());
        }

        /// <summary>
        /// 添加范围
        /// </summary>
        /// <param name="ls"></param>
        public void AddRange(List<TNLineItem> ls, bool flagAddHistory = true)
        {

            // Replaces the whole path: the list and panel are cleared, the back label is re-added
            // first, then the new items follow it.
            flowLayout.SuspendLayout();
            this.mList.Clear();
            flowLayout.Controls.Clear();
            this.mBackLabel.Visible = false;
            flowLayout.Controls.Add(mBackLabel);

            // With the list just cleared this disables Up; OperateItems sets it again when items
            // are added.
            this.btnUp.Enabled = this.mList.Count > 1;
            if (ls != null && ls.Count > 0)
            {
                this.mList.AddRange(ls.ToArray());
                ls.ForEach((item) =>
                {
                    item.Click += new EventHandler(TNLineItem_Click);
                });
                this.flowLayout.Controls.AddRange(ls.ToArray());
                // Only the last item's history is recorded; Navigate passes false so back, forward
                // and refresh do not push new history entries.
                if (flagAddHistory)
                {
                    TNHistory history = ls[ls.Count - 1].Tag as TNHistory;
                    if (history != null)
                    {
                        this.mHistory.AddHistory(history);
                    }
                }
            }
            flowLayout.ResumeLayout(true);
            OperateItems();
            if (this.currentDirectoryChangedEventHandler != null)
                this.currentDirectoryChangedEventHandler(this, new EventArgs());
        }

        /// <summary>
        /// 清空搜索
        /// </summary>
        public void ClearSearch()
        {
            this.txtSearch.Text = "";
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void RefreshLine(bool downloadFlag = true)
        {
            // Re-requests the current directory's items through NavigateEvent.
            Navigate(this.CurrentHistory, downloadFlag);
        }

        /// <summary>
        /// 跳转
        /// </summary>
        /// <param name="history"></param>
        public void NavigateLine(TNHistory history, bool downloadFlag = true)
        {
            Navigate(history, downloadFlag);
        }

        /// <summary>
        /// 目录栏后退
        /// </summary>
        public void Back()
        {
            // Steps mHistory back and rebuilds the path for that entry without adding history.
            if (!this.mHistory.BackEnable)
                return;
            TNHistory backHistory = this.mHistory.Back();
            Navigate(backHistory, true);
        }

        /// <summary>
        /// 目录栏前进
        /// </summary>
        public void Forward()
        {
            if (!this.mHistory.ForwardEnable)
                return;
            TNHistory forwardHistory = this.mHistory.Forward();
            Navigate(forwardHistory, true);
        }

        /// <summary>
        /// 目录栏向上
        /// </summary>
        public void Up()
        {
            // Does nothing at the root; otherwise drops the last item and makes its parent
            // current.
            if (this.mList.Count <= 1)
                return;
            flowLayout.Controls.Remove(this.mList[mList.Count - 1]);
            this.mList.RemoveAt(mList.Count - 1);
            TNLineItem item = this.mList[mList.Count - 1];

            // Up is recorded as a new history entry, so it can later be undone with Back.
            this.mHistory.AddHistory(item.Tag as TNHistory);
            this.btnUp.Enabled = this.mList.Count > 1;
            if (this.clickEventHandler != null)
            {
                // Here the sender is cast to TNHistory, and EventArgs is non-null, unlike a click
                // on the current item.
                this.clickEventHandler(item.Tag as TNHistory, new EventArgs());
            }
            if (this.currentDirectoryChangedEventHandler != null)
                this.currentDirectoryChangedEventHandler(this, new EventArgs());
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Double buffering with all painting in WM_PAINT cuts flicker while items are shown
            // and hidden.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;
            this.UpdateStyles();

            this.mList = new List<TNLineItem>();
            this.mHistory = new TNLineHistory();
            this.mHistory.EnableChanged += new EventHandler(m_History_EnableChanged);

            // The back label has no tag and is not in mList, so path searches and the overflow
            // menu never include it.
            this.mBackLabel = TNLineItem.CreateItem("<<", ELineType.Back, null);
            this.mBackLabel.Visible = false;
            this.mBackLabel.Click += new EventHandler(m_BackLabel_Click);
            flowLayout.Controls.Add(mBackLabel);
            this.btnForward.Init("arrow_forward", 4, -1, 40);
            this.btnBack.Init("arrow_back", 4, -1, 41);
            this.btnUp.Init("arrow_up", 4, -1, 42);

            // Skin images: the left and right caps are zoomed and the middle strips are tiled,
            // both for the path box and the search box.
            this.pnlLeft.BackgroundImage = TNSkin.S["line_left"];

            this.pnlLeft.BackgroundImageLayout = ImageLayout.Zoom;

            this.pnlSearchLeft.BackgroundImage = TNSkin.S["line_left"];
            this.pnlSearchLeft.BackgroundImageLayout = ImageLayout.Zoom;

            this.pnlRight.BackgroundImage = TNSkin.S["line_right"];
            this.pnlRight.BackgroundImageLayout = ImageLayout.Zoom;

            this.pnlSearchRight.BackgroundImage = TNSkin.S["line_right"];
            this.pnlSearchRight.BackgroundImageLayout = ImageLayout.Zoom;

            this.pnlCenter.BackgroundImage = TNSkin.S["line_center"];
            this.pnlCenter.BackgroundImageLayout = ImageLayout.Tile;

            this.pnlSearch.BackgroundImage = TNSkin.S["line_center"];
            this.pnlSearch.BackgroundImageLayout = ImageLayout.Tile;
            this.BackgroundImage = TNSkin.S["line_background"];

            this.pnlCenter.BackgroundImageLayout = ImageLayout.Tile;

            this.pnlSearchIcon.BackgroundImage = TNSkin.S["search"];
            this.pnlSearchIcon.BackgroundImageLayout = ImageLayout.Zoom;

            flowLayout.BackColor = Color.White;
        }

        /// <summary>
        /// 横向排列控件
        /// </summary>
        private void OperateItems()
        {
            // Fits the path into one row of flowLayout. Items whose Top + 6 exceeds the control
            // height have wrapped to a hidden row.
            if (this.mList == null || this.mList.Count == 0)
                return;
            this.btnUp.Enabled = this.mList.Count > 1;
            int totalVisialLen = 0;
            int totalLen = 0;
            bool isHaveTrash = false;
            this.mList.ForEach(delegate(TNLineItem tTemp)
            {
                // Adds up the widths of visible items that wrapped; this is how much must be freed
                // from the front.
                if (tTemp.Visible && tTemp.Top + 6 > this.Height)
                    totalLen += tTemp.Width;
            });
            if (totalLen > 0)
            {
                flowLayout.SuspendLayout();
                TNLineItem findItem = null;
                // Hides items from the front while the hidden width stays within the overflow.
                // Example: overflow 120 with leading widths 80 and 60 hides the 80-wide item and
                // stops, because 140 > 120.
                while ((findItem = this.mList.Find((temp) => { return temp.Visible; })) != null && totalVisialLen + findItem.Width <= totalLen)
                {
                    totalVisialLen += findItem.Width;
                    findItem.Visible = false;
                }
                isHaveTrash = this.mList.Find((trash) => { return !trash.Visible; }) != null ? true : false;
                if (isHaveTrash != this.mBackLabel.Visible)
                {
                    this.mBackLabel.Visible = isHaveTrash;
                    if (isHaveTrash)
                    {
                        // Showing the back label takes more room, so one more leading item is
                        // hidden when the hidden width is less than overflow plus label width; in
                        // the example 80 < 120 + label, so the 60-wide item is hidden too.
                        if (totalVisialLen < totalLen + this.mBackLabel.Width)
                        {
                            TNLineItem trashItem = this.mList.Find((re) => { return re.Visible; });
                            if (trashItem != null)
                            {
                                trashItem.Visible = false;
                            }
                        }
                    }
                }
                flowLayout.ResumeLayout(true);
                return;
            }
            totalVisialLen = 0;
            totalLen = 0;

            // No overflow: sum the visible first-row widths and turn the remainder of the control
            // width, less the label, into free space.
            this.mList.ForEach(delegate(TNLineItem tTemp)
            {
                if (tTemp.Visible)
                    if (tTemp.Location.Y + 6 <= this.Height)
                        totalLen += tTemp.Width;
            });
            totalLen = this.Width - totalLen - (this.mBackLabel.Visible ? this.mBackLabel.Width : 0);

            flowLayout.SuspendLayout();
            TNLineItem lastItem = null;
            // Re-shows hidden items from the one nearest the current directory backwards while
            // they fit. Example: width 705, visible 500, label 30 gives 175; hidden widths 100
            // then 90 going back show only the 100-wide item, since 190 > 175.
            while ((lastItem = this.mList.FindLast((temp) => { return !temp.Visible; })) != null && (totalVisialLen + lastItem.Width <= totalLen))
            {
                totalVisialLen += lastItem.Width;
                lastItem.Visible = true;
            }
            // The back label is shown exactly when at least one path item stays hidden.
            isHaveTrash = this.mList.Find((trash) => { return !trash.Visible; }) != null ? true : false;
            if (isHaveTrash != this.mBackLabel.Visible)
            {
                this.mBackLabel.Visible = isHaveTrash;
            }
            flowLayout.ResumeLayout(true);
        }

        /// <summary>
        /// 从字段中删除
        /// </summary>
        /// <param name="index"></param>
        private void RemoveItem(int index)
        {
            flowLayout.SuspendLayout();
            // Keeps items 0..index and removes the rest. Example: 5 items and index 1 remove
            // indices 2 to 4, a count of 5 - 1 - 1 = 3.
            for (int i = index + 1; i < this.mList.Count; i++)
            {
                flowLayout.Controls.Remove(this.mList[i]);
            }
            flowLayout.ResumeLayout(true);
            this.mList.RemoveRange(index + 1, this.mList.Count - 1 - index);
            OperateItems();
            if (this.currentDirectoryChangedEventHandler != null)
                this.currentDirectoryChangedEventHandler(this, new EventArgs());
        }

        /// <summary>
        /// 历史记录实际访问
        /// </summary>
        /// <param name="history"></param>
        private void Navigate(TNHistory history, bool downloadFlag = true)
        {
            if (history == null)
                return;
            // The subscriber builds the item list for the history; AddRange then replaces the path
            // without recording history.
            List<TNLineItem> ls = null;
            if (this.navigateEventHandler != null)
            {
                ls = this.navigateEventHandler(history, downloadFlag);
            }
            this.AddRange(ls, false);
            this.btnUp.Enabled = this.mList.Count > 1;
        }

        private void m_BackLabel_Click(object sender, EventArgs e)
        {
            // Builds one menu entry per path item, but only hidden items are visible; each entry
            // carries the item's Tag so BackMenuItem_Click can find it.
            this.cmsBack.Items.Clear();
            List<ToolStripMenuItem> listToolstripMenu = this.mList.ConvertAll<ToolStripMenuItem>(delegate(TNLineItem item)
            {
                ToolStripMenuItem newItem = new ToolStripMenuItem();
                newItem.Text = item.Text;
                newItem.Visible = !item.Visible;
                newItem.Tag = item.Tag;
                newItem.Click += new EventHandler(BackMenuItem_Click);
                return newItem;
            });
            if (listToolstripMenu == null || listToolstripMenu.Count == 0)
                return;
            this.cmsBack.Items.AddRange(listToolstripMenu.ToArray());
            // Opens the menu just below the back label.
            this.cmsBack.Show(this.mBackLabel, new Point(0, this.mBackLabel.Height + 1));
        }
        private void BackMenuItem_Click(object sender, EventArgs e)
        {
            // Finds the item by Tag reference and makes it visible while searching, before the
            // path is cut.
            int findIndex = this.mList.FindIndex(delegate(TNLineItem item)
            {
                if (item.Tag == (sender as ToolStripMenuItem).Tag)
                {
                    item.Visible = true;
                    return true;
                }
                return false;
            });
            if (findIndex == -1)
                return;
            EventArgs eUse = e;
            // As with a direct item click: choosing an earlier item cuts the path after it and
            // records it in history; choosing the current one sends null EventArgs.
            if (findIndex != this.mList.Count - 1)
            {
                RemoveItem(findIndex);
                this.mHistory.AddHistory((sender as ToolStripMenuItem).Tag as TNHistory);
                this.btnUp.Enabled = this.mList.Count > 1;
            }
            else
            {
                eUse = null;
            }
            if (this.clickEventHandler != null)
            {
                this.clickEventHandler((sender as ToolStripMenuItem).Tag, eUse);
            }
        }


        private void TNLineItem_Click(object sender, EventArgs e)
        {
            // A click on an earlier item makes it current by removing every later item; its
            // history is then recorded as a new entry.
            int index = this.mList.LastIndexOf(sender as TNLineItem);
            if (index == -1)
                return;
            EventArgs eUse = e;
            if (index != this.mList.Count - 1)
            {
                RemoveItem(index);
                this.mHistory.AddHistory((sender as TNLineItem).Tag as TNHistory);
                this.btnUp.Enabled = this.mList.Count > 1;
            }
            else
            {
                // Null EventArgs tells ItemClickEvent handlers the current directory was clicked
                // again; the path and history are left unchanged.
                eUse = null;
            }
            if (this.clickEventHandler != null)
            {
                this.clickEventHandler((sender as TNLineItem).Tag, eUse);
            }
        }
        private void m_History_EnableChanged(object sender, EventArgs e)
        {
            // Keeps the buttons in step with whether mHistory can go back or forward.
            this.btnBack.Enabled = (sender as TNLineHistory).BackEnable;
            this.btnForward.Enabled = (sender as TNLineHistory).ForwardEnable;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Back();
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            Forward();
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            Up();
        }

        private void txtSearch_Enter(object sender, EventArgs e)
        {
            this.txtSearch.SelectAll();
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A resize changes the free width, so items are hidden or re-shown again.
            OperateItems();
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Each change bumps the counter and starts the 200 ms timer; the search fires only
            // after the text has stayed unchanged for several ticks.
            this.mIndex++;
            if (!this.timer.Enabled)
                this.timer.Enabled = true;
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            // A change since the last tick restarts the quiet count. Example for a first search:
            // one key press, then ticks at 200 ms sync the counter, at 400 and 600 ms count 1 and
            // 2, and at 800 ms the search fires.
            if (this.mIndex != this.mLastIndex)
            {
                this.mLastIndex = this.mIndex;
                this.mUnChangedTimes = 0;
                return;
            }
            else if (this.mUnChangedTimes >= 2)
            {
                // The timer stops after firing, and TextChanged starts it again.
                this.timer.Enabled = false;
                this.mIndex = 0;
                if (this.searchEventHandler != null)
                {
                    string newLast = this.txtSearch.Text.Trim();
                    // Only a trimmed key that differs from the last one sent is raised, so adding
                    // or removing spaces at the ends does not search again.
                    if (newLast != this.mLastSearchKey)
                    {
                        this.mLastSearchKey = newLast;
                        this.searchEventHandler(newLast, new EventArgs());
                    }

                }
                this.mUnChangedTimes = 0;
                return;
            }
            this.mUnChangedTimes++;

        }
    }
}
