/*
 * Shows TNIconItem tiles in a scrolling flow panel, tracks which are selected, and passes their
 * double-click and context-menu requests on through its own events. AddRange shows the first page
 * of a large batch and keeps the rest in m_CacheList. AddEvents wires each shown tile and marks
 * the last tile of a full page as a flag. When that tile raises ItemRefreshEvent, the next
 * ItemCount tiles move from the cache into the panel. item_SelectedStateChaged keeps m_LsSelected
 * and m_LastSelected up to date using plain, Ctrl and Shift rules read from ModifierKeys.
 */
using ZenvaNia.Common.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 实现图标列表视图
    /// </summary>
    public partial class TNIconList : UserControl
    {
        /// <summary>
        /// 图标项被双击事件
        /// </summary>
        public event EventHandler ItemDoubleClickEvent;
        /// <summary>
        /// 最后一个被选中项的状态改变事件
        /// </summary>
        public event EventHandler LastSelectedChangedEvent;
        /// <summary>
        /// 被选中项数量改变事件
        /// </summary>
        public event EventHandler SelectedCountChangedEvent;
        /// <summary>
        /// 项改变请求显示快捷菜单事件处理器
        /// </summary>
        public event MouseEventHandler ShowContentMenuEvent;

        /// <summary>
        /// Items this control counts as selected, kept by item_SelectedStateChaged; the plain and
        /// Ctrl paths add without checking for duplicates.
        /// </summary>
        private List<TNIconItem> m_LsSelected;
        /// <summary>
        /// Most recent item chosen by a plain or Ctrl click; it also serves as the anchor of a
        /// Shift range, which leaves it unchanged.
        /// </summary>
        private TNIconItem m_LastSelected;
        /// <summary>
        /// Set only while a Shift range is being applied, so nested selection notifications in that
        /// window return at once.
        /// </summary>
        private bool m_ShiftKey;
        /// <summary>
        /// Tiles from AddRange that are not shown yet, in their original order, waiting to be added
        /// page by page.
        /// </summary>
        private List<TNIconItem> m_CacheList;
        /// <summary>
        /// The only tile whose ItemRefreshEvent may pull in the next page; older flag tiles are
        /// ignored by the handler.
        /// </summary>
        private TNIconItem m_CacheFlagItem;

        /// <summary>
        /// Number of tiles AddRange shows at once before it starts caching; the setter accepts any
        /// value without checking it.
        /// </summary>
        private int m_FirstPageItemCount = 80;
        /// <summary>
        /// 容器内第一页图标缺省数量值
        /// </summary>
        public int FirstPageItemCount
        {
            get { return m_FirstPageItemCount; }
            set { m_FirstPageItemCount = value; }
        }
        /// <summary>
        /// Number of tiles moved from the cache each time the flag tile fires; also one of the
        /// batch sizes that makes AddEvents set a flag.
        /// </summary>
        private int m_ItemCount = 40;
        /// <summary>
        /// 容器内图标缺省数量值
        /// 当图标数量少于此数量时不开启分页加载模式
        /// </summary>
        public int ItemCount
        {
            get { return m_ItemCount; }
            set { m_ItemCount = value; }
        }
        /// <summary>
        /// Read by AddRange and AddEvents only, so changing it affects later batches, not tiles
        /// already cached.
        /// </summary>
        private bool m_PageEnable = true;
        /// <summary>
        /// 分页开启属性
        /// </summary>
        public bool PageEnable
        {
            get { return m_PageEnable; }
            set { m_PageEnable = value; }
        }
        /// <summary>
        /// 最后一个被选中的图标。
        /// </summary>
        public TNIconItem LastSelected
        {
            get { return m_LastSelected; }
        }
        /// <summary>
        /// 被选中的图标列表。
        /// </summary>
        public List<TNIconItem> LsSelected
        {
            // Returns the live list, not a copy, so callers that change it change the control's
            // own selection record.
            get
            {
                if (m_LsSelected == null)
                { m_LsSelected = new List<TNIconItem>(); }
                return m_LsSelected;
            }
        }

        /// <summary>
        /// 构造函数，初始化实例
        /// </summary>
        public TNIconList()
        {
            InitializeComponent();
            m_LsSelected = new List<TNIconItem>();
            m_CacheList = new List<TNIconItem>();
            m_ShiftKey = false;
            // Must follow InitializeComponent, which is where flowLayout is created.
            flowLayout.BackColor = System.Drawing.Color.FromArgb(248, 252, 254);
        }

        /// <summary>
        /// 增加一个图标至控件列表
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index">插入的位置</param>
        public void AddItem(TNIconItem item, int index = 0)
        {
            if (item == null)
            { return; }
            // The tile goes in front by default (index 0) and never passes through the paging
            // cache or flag logic.
            flowLayout.SuspendLayout();
            flowLayout.Controls.Add(item);
            flowLayout.Controls.SetChildIndex(item, index);
            flowLayout.ResumeLayout();
            // Handlers are attached before Selected is set, so any SelectedStateChaged the item
            // raises for that change reaches this list.
            item.SelectedStateChaged += item_SelectedStateChaged;
            item.ShowContentMenu += item_ShowContentMenu;
            item.DoubleClick += item_DoubleClick;
            item.Selected = true;
            item.AsyncDownload();
        }

        /// <summary>
        /// 批量增加图标至容器内
        /// clear为true时增加前将清空容器
        /// </summary>
        /// <param name="ls"></param>
        /// <param name="clear"></param>
        public void AddRange(List<TNIconItem> ls, bool clear = true)
        {
            // With clear true the panel, cache and selection are emptied first, and both selection
            // events fire.
            flowLayout.SuspendLayout();
            if (clear)
            { ClearControl(); }
            if (ls == null || ls.Count == 0)
            {
                flowLayout.ResumeLayout();
                return;
            }

            // Example: 200 tiles, FirstPageItemCount 80 and ItemCount 40 give 80 shown and 120
            // cached; later pages then add 40 at a time until the cache is empty. Exactly 80 tiles
            // take the else branch and are all shown.
            if (ls.Count > FirstPageItemCount && m_PageEnable)
            {
                List<TNIconItem> lsCurrent = new List<TNIconItem>();
                for (int i = 0; i < ls.Count; i++)
                {
                    if (i >= FirstPageItemCount)
                    { break; }
                    lsCurrent.Add(ls[i]);
                }
                // The caller's list is shortened in place, and what is left of it is appended to
                // the cache.
                ls.RemoveRange(0, FirstPageItemCount);
                m_CacheList.AddRange(ls);
                flowLayout.Controls.AddRange(lsCurrent.ToArray());
                AddEvents(lsCurrent);
            }
            else
            {
                flowLayout.Controls.AddRange(ls.ToArray());
                AddEvents(ls);
            }
            flowLayout.ResumeLayout();
            flowLayout.Invalidate();
           
        }

        /// <summary>
        /// 设置是否让指定容器项开始新的一行
        /// 用于排序
        /// </summary>
        /// <param name="control"></param>
        /// <param name="value"></param>
        public void SetBreak(Control control, bool value)
        {
            if (control != null)
            {
                flowLayout.SetFlowBreak(control, value);
            }
        }

        /// <summary>
        /// 获取分割项，如果没有返回-1
        /// </summary>
        /// <returns></returns>
        public int GetBreak()
        {
            // Only the first 30 tiles are checked, so a break further on still yields -1.
            for (int i = 0; i < flowLayout.Controls.Count && i < 30; i++)
            {
                if (flowLayout.GetFlowBreak(flowLayout.Controls[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取第二个控件的Tag类型是否为指定类型
        /// </summary>
        /// <returns></returns>
        public bool SecondControlIsTagType(Type type)
        {
            if (flowLayout.Controls.Count < 2)
            { return false; }
            if (flowLayout.Controls[1].Tag == null)
            { return false; }
            // Compares exact runtime types, so a Tag of a derived type gives false.
            return flowLayout.Controls[1].Tag.GetType() == type;
        }

        /// <summary>
        /// Disposes shown tiles from the end backwards, because disposing a WinForms child removes
        /// it from its parent's Controls and a forward index would skip tiles. Then it resets all
        /// selection state and raises both selection events.
        /// </summary>
        public void ClearControl()
        {
            // The cleared tiles, shown and cached, are disposed, so their handles are freed.
            for (int i = flowLayout.Controls.Count - 1; i >= 0; i--)
            { flowLayout.Controls[i].Dispose(); }
            m_CacheList.ForEach(item => item.Dispose());
            flowLayout.Controls.Clear();
            m_LsSelected.Clear();
            m_CacheList.Clear();
            m_LastSelected = null;
            if (LastSelectedChangedEvent != null)
            { LastSelectedChangedEvent(this, EventArgs.Empty); }
            if (SelectedCountChangedEvent != null)
            { SelectedCountChangedEvent(this, EventArgs.Empty); }
        }

        public void ClearSelected()
        {
            // Only the record is cleared: the tiles keep their Selected state, and no item is
            // deselected.
            m_LsSelected.Clear();
            m_LastSelected = null;
            if (LastSelectedChangedEvent != null)
            { LastSelectedChangedEvent(this, EventArgs.Empty); }
            if (SelectedCountChangedEvent != null)
            { SelectedCountChangedEvent(this, EventArgs.Empty); }
        }

        public void Remove(TNIconItem item)
        {
            // Takes the tile out of the panel only; it is not disposed, and it stays in
            // m_LsSelected and keeps its handlers.
            flowLayout.Controls.Remove(item);
        }

        public TNIconItem Find(object tag)
        {
            // Searches shown tiles only, not cached ones, and returns the first match by Equals;
            // any other tag type gives null.
            if (tag is TNDataNote)
            {
                for (int i = 0; i < flowLayout.Controls.Count; i++)
                {
                    TNIconItem item = flowLayout.Controls[i] as TNIconItem;
                    if (item.Type == EIconType.Note && item.Tag is TNDataNote
                        && (item.Tag as TNDataNote).Equals(tag as TNDataNote)
                        )
                    { return item; }
                }
            }
            else if (tag is TNDataCategory)
            {
                for (int i = 0; i < flowLayout.Controls.Count; i++)
                {
                    TNIconItem item = flowLayout.Controls[i] as TNIconItem;
                    if (item.Type == EIconType.Category && (item.Tag as TNDataCategory).Equals(tag as TNDataCategory)
                        )
                    { return item; }
                }
            }
            return null;
        }

        /// <summary>
        /// 增加事件绑定
        /// </summary>
        /// <param name="ls"></param>
        private void AddEvents(List<TNIconItem> ls)
        {
            // Each tile in the batch gets the three handlers and starts AsyncDownload as soon as
            // it is wired.
            ls.ForEach(item =>
            {
                item.SelectedStateChaged += item_SelectedStateChaged;
                item.DoubleClick += item_DoubleClick;
                item.ShowContentMenu += item_ShowContentMenu;
                item.AsyncDownload();
            });
            if (m_PageEnable)
            {
                // Only a batch whose size equals a page size gets a flag, which is its last tile;
                // a smaller batch means nothing is left to page in.
                if (ls.Count == m_ItemCount || ls.Count == m_FirstPageItemCount)
                {
                    m_CacheFlagItem = ls[ls.Count-1];
                    m_CacheFlagItem.ItemRefreshEvent += m_FlagItem_ItemRefreshEvent;
                }
            }
        }

        /// <summary>
        /// Unsubscribing first means each flag tile can trigger at most one page, even when it is
        /// stale and ignored below.
        /// </summary>
        private void m_FlagItem_ItemRefreshEvent(object sender, EventArgs e)
        {
            (sender as TNIconItem).ItemRefreshEvent -= m_FlagItem_ItemRefreshEvent;
            if (m_CacheFlagItem == null || sender != m_CacheFlagItem)
            { return; }
            m_CacheFlagItem = null;

            if (m_CacheList.Count == 0)
            { return; }
            // With 40 cached and ItemCount 40, the else branch adds all 40; AddEvents still sets a
            // flag, which later finds the cache empty and returns.
            if (m_CacheList.Count > m_ItemCount)
            {
                List<TNIconItem> lsCurrent = new List<TNIconItem>();
                for (int i = 0; i < m_CacheList.Count; i++)
                {
                    if (i >= m_ItemCount)
                    { break; }
                    lsCurrent.Add(m_CacheList[i]);
                }
                flowLayout.SuspendLayout();
                flowLayout.Controls.AddRange(lsCurrent.ToArray());
                flowLayout.ResumeLayout();
                AddEvents(lsCurrent);
                m_CacheList.RemoveRange(0, m_ItemCount);
            }
            else
            {
                flowLayout.SuspendLayout();
                flowLayout.Controls.AddRange(m_CacheList.ToArray());
                flowLayout.ResumeLayout();
                // AddEvents reads m_CacheList for its flag, so it has to run before the Clear
                // below.
                AddEvents(m_CacheList);
                m_CacheList.Clear();
            }
        }

        /// <summary>
        /// Forwards the tile itself as sender, not this control.
        /// </summary>
        void item_DoubleClick(object sender, EventArgs e)
        {
            if (ItemDoubleClickEvent != null)
            { ItemDoubleClickEvent(sender, e); }
        }

        void item_SelectedStateChaged(object sender, EventArgs e)
        {
            if (!(sender is TNIconItem))
            { return; }
            // A deselected item leaves the record, but m_LastSelected may still point at it.
            if (!(sender as TNIconItem).Selected)//未选中
            {
                m_LsSelected.Remove(sender as TNIconItem);
                if (SelectedCountChangedEvent != null)
                { SelectedCountChangedEvent(this, EventArgs.Empty); }
            }
            else//选中
            {
                // A notification with EventArgs.Empty for an item already in the selection only
                // moves m_LastSelected and raises no events.
                if (e == EventArgs.Empty && m_LsSelected.Count > 0 && m_LsSelected.Contains(sender as TNIconItem))
                {
                    m_LastSelected = sender as TNIconItem;
                    return;
                }
                if (ModifierKeys == Keys.None)//未按住任何控制键，清空所有选中。单选
                {
                    if (m_LsSelected.Count > 0)
                    {
                        // Each Selected = false is followed by i--, so the same index is read
                        // again. This needs the deselect branch above to remove that entry, which
                        // leaves only the sender.
                        for (int i = 0; i < m_LsSelected.Count; i++)
                        {
                            if (!m_LsSelected[i].Equals(sender as TNIconItem))
                            {
                                m_LsSelected[i].Selected = false;
                                i--;
                            }
                        }
                    }

                    if (m_LastSelected != null)
                    {
                        // Reselecting the current last item returns before any event is raised,
                        // unless a Ctrl-click had taken it out of the selection.
                        if (m_LastSelected.Equals(sender as TNIconItem))
                        {
                            if (m_LsSelected.Contains(m_LastSelected))
                            { return; }
                        }
                        else
                        { m_LastSelected.Selected = false; }
                    }
                    m_LastSelected = sender as TNIconItem;
                    m_LsSelected.Add(sender as TNIconItem);
                    if (LastSelectedChangedEvent != null)
                    { LastSelectedChangedEvent(this, EventArgs.Empty); }
                    if (SelectedCountChangedEvent != null)
                    { SelectedCountChangedEvent(this, EventArgs.Empty); }
                }
                else if (ModifierKeys == Keys.Control)//按下ctrl，追加选中
                {
                    m_LastSelected = sender as TNIconItem;
                    m_LsSelected.Add(sender as TNIconItem);
                    if (LastSelectedChangedEvent != null)
                    { LastSelectedChangedEvent(this, EventArgs.Empty); }
                    if (SelectedCountChangedEvent != null)
                    { SelectedCountChangedEvent(this, EventArgs.Empty); }
                }
                else if (ModifierKeys == Keys.Shift)//按住shift，批量选中项目在最后一选中项和最新选中项之间的全部选中
                {
                    // Any other modifier combination, such as Ctrl+Shift, matches none of these
                    // branches and records nothing.
                    if (m_ShiftKey)
                        return;
                    m_ShiftKey = true;
                    int start = 0;
                    int end = 0;
                    // Example: sender at index 7 and last selected at 3 select tiles 3 to 7. With
                    // no last selected, end stays 0 and the range runs from 0 to the sender.
                    start = flowLayout.Controls.IndexOf(sender as TNIconItem);
                    if (m_LastSelected != null)
                    {
                        end = flowLayout.Controls.IndexOf(m_LastSelected);
                    }
                    if (start > end)
                    { int temp = start; start = end; end = temp; }
                    // i--, i++ keeps i at 0, so each pass deselects the first entry until the
                    // deselect branch has emptied the list.
                    for (int i = 0; i < m_LsSelected.Count; i--, i++)
                    { m_LsSelected[i].Selected = false; }
                    for (int i = start; i < flowLayout.Controls.Count && i <= end; i++)
                    {
                        (flowLayout.Controls[i] as TNIconItem).Selected = true;
                        m_LsSelected.Add(flowLayout.Controls[i] as TNIconItem);
                    }
                    if (LastSelectedChangedEvent != null)
                    { LastSelectedChangedEvent(this, EventArgs.Empty); }
                    if (SelectedCountChangedEvent != null)
                    { SelectedCountChangedEvent(this, EventArgs.Empty); }
                    m_ShiftKey = false;
                }
            }
        }

        /// <summary>
        /// Forwards the tile as sender together with its mouse arguments, so handlers can place the
        /// menu.
        /// </summary>
        void item_ShowContentMenu(object sender, MouseEventArgs e)
        {
            if (ShowContentMenuEvent!=null)
            {
                ShowContentMenuEvent(sender,e);
            }
        }
    }
}
