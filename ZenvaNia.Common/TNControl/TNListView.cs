/*
 * Shows notes, folders and tags as TNListViewItem rows in a details view, either as plain columns
 * (List mode) or as one custom-painted row image per item in the other icon modes. Items come in
 * through AddItem or AddRange. With paging on, everything past the first page waits in m_CacheList
 * and is appended ItemCount at a time. Each load is triggered when the last shown item, held in
 * m_CacheFlagItem, is drawn. SetMode rebuilds the columns and row height and refreshes every
 * existing item, so call it again after changing the mode. ShowTNGroup must run before items are
 * added for SetGroup to place them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Res;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 笔记、文件夹、标签列表（PageCat、PageGroup 使用）
    /// 各项为 TNListViewItem，按 EIconMode 自绘；超过 FirstPageItemCount 项时分页加载，每次再加载 ItemCount 项
    /// </summary>
    public partial class TNListView
    {
        /// <summary>
        /// Changed only by SetMode. It picks the row height and decides whether rows are drawn by
        /// default or painted from a cached image.
        /// </summary>
        private EIconMode m_IconMode = EIconMode.Small;
        /// <summary>
        /// Set by SetMode when type is 1; adds a fourth column in List mode.
        /// </summary>
        private bool m_ShowCreator;
        /// <summary>
        /// Set on selection and cleared by Remove and ClearControl. The LastSelected getter still
        /// checks it because it can go stale.
        /// </summary>
        private TNListViewItem m_LastSelected;
        /// <summary>
        /// Last item of the most recently shown page while items remain cached. Drawing it loads
        /// the next page; null means no load is pending.
        /// </summary>
        private TNListViewItem m_CacheFlagItem;
        /// <summary>
        /// Items not yet shown, in display order. FindTNListViewItem and Remove also cover these.
        /// </summary>
        private List<TNListViewItem> m_CacheList = new List<TNListViewItem>();
        /// <summary>
        /// With the defaults, 200 items show 80 at once and cache 120, which then arrive in three
        /// loads of 40.
        /// </summary>
        private int m_FirstPageItemCount = 80;
        private int m_ItemCount = 40;
        private bool m_PageEnable = true;
        /// <summary>
        /// Shared by all instances; GetItemImage uses them both to measure and to draw text.
        /// </summary>
        private static Font s_TitleFont = new Font("Microsoft YaHei", 9F, FontStyle.Bold);
        private static Font s_TextFont = new Font("Microsoft YaHei", 9F);

        public TNListView()
        {
            // Details view is needed so that the columns apply and the SmallImageList image height
            // sets the row height.
            View = View.Details;
            HeaderStyle = ColumnHeaderStyle.None;
            DoubleBuffered = true;
        }

        #region 属性
        /// <summary>
        /// 是否将文件夹、标签与笔记分区显示（见 ShowTNGroup）
        /// </summary>
        public bool FilterCat { get; set; }

        /// <summary>
        /// 第一页显示的项数
        /// </summary>
        public int FirstPageItemCount
        {
            get { return m_FirstPageItemCount; }
            set { m_FirstPageItemCount = value; }
        }

        /// <summary>
        /// 之后每页加载的项数
        /// </summary>
        public int ItemCount
        {
            get { return m_ItemCount; }
            set { m_ItemCount = value; }
        }

        /// <summary>
        /// 分页开启属性
        /// </summary>
        public bool PageEnable
        {
            get { return m_PageEnable; }
            set { m_PageEnable = value; }
        }

        public EIconMode IconMode
        {
            get { return m_IconMode; }
        }

        /// <summary>
        /// 最后一个被选中的项
        /// </summary>
        public TNListViewItem LastSelected
        {
            get
            {
                // Falls back to the last entry of SelectedItems, which is index order rather than
                // click order. Returns null when nothing is selected.
                if (m_LastSelected != null && m_LastSelected.Selected && m_LastSelected.ListView == this)
                    return m_LastSelected;
                return SelectedItems.Count > 0 ? SelectedItems[SelectedItems.Count - 1] as TNListViewItem : null;
            }
        }

        public int SelectedCount
        {
            get { return SelectedItems.Count; }
        }

        public List<TNListViewItem> SelectedTNItems
        {
            get
            {
                List<TNListViewItem> ls = new List<TNListViewItem>();
                foreach (ListViewItem item in SelectedItems)
                {
                    // Selected items of any other ListViewItem type are skipped.
                    if (item is TNListViewItem) ls.Add(item as TNListViewItem);
                }
                return ls;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 设置显示模式：List 为带列头的详细信息，其余模式每项一行自绘（行高随模式）
        /// </summary>
        /// <param name="type">1 为群组页，详细信息多一列创建者</param>
        public void SetMode(EIconMode mode, bool tagFirstFlag = false, int type = 0)
        {
            m_IconMode = mode;
            m_ShowCreator = type == 1;
            BeginUpdate();
            Columns.Clear();
            int height = 40;
            if (mode == EIconMode.List)
            {
                height = 24;
                HeaderStyle = ColumnHeaderStyle.Clickable;
                Columns.Add(R.Word[111], 260);
                Columns.Add(R.Word[112], 150);
                Columns.Add(R.Word[113], 150);
                if (m_ShowCreator) Columns.Add(R.Word[114], 100);
            }
            else
            {
                // The List branch above uses 24; PreView rows are 100 pixels, ThreeCol rows 64,
                // and all other modes 40.
                height = mode == EIconMode.PreView ? 100 : (mode == EIconMode.ThreeCol ? 64 : 40);
                HeaderStyle = ColumnHeaderStyle.None;
                // The single column fills the client width less 4, never below 100; OnResize keeps
                // it in step.
                Columns.Add("", Math.Max(ClientSize.Width - 4, 100));
            }
            // 详细信息视图的行高取自 SmallImageList 的图片高度
            SmallImageList = new ImageList() { ImageSize = new Size(1, height) };
            // Existing items need new subitems because the column count may have changed, and a
            // fresh image because the row size did.
            foreach (ListViewItem item in Items)
            {
                AddSubItemsForItem(item as TNListViewItem);
                (item as TNListViewItem).ClearCache();
            }
            EndUpdate();
        }

        /// <summary>
        /// 显示分区信息（FilterCat 为 true 时文件夹、标签、笔记各一区）
        /// </summary>
        public void ShowTNGroup()
        {
            Groups.Clear();
            // Groups show only when FilterCat is set. SetGroup needs all three groups, in this
            // order, to assign items.
            ShowGroups = FilterCat;
            if (!FilterCat) return;
            Groups.Add(new ListViewGroup("Category", R.Word[35]));
            Groups.Add(new ListViewGroup("Tag", R.Word[36]));
            Groups.Add(new ListViewGroup("Note", "笔记"));
        }

        /// <summary>
        /// 按列设置项的文字（详细信息模式下显示）
        /// </summary>
        public void AddSubItemsForItem(TNListViewItem item)
        {
            if (item == null) return;
            // Always four slots, but only three columns are filled unless the creator column is
            // shown.
            string[] cols = new string[] { GetTitle(item), "", "", "" };
            if (item.Tag is TNDataNote)
            {
                TNDataNote note = item.Tag as TNDataNote;
                // Times use a 24-hour year-month-day hour:minute format.
                cols[1] = note.CreateTime.ToString("yyyy-MM-dd HH:mm");
                cols[2] = note.LastUpdate.ToString("yyyy-MM-dd HH:mm");
                cols[3] = note.CreatorNickname;
            }
            else if (item.Tag is TNDataCategory)
            {
                cols[1] = (item.Tag as TNDataCategory).CreateTime.ToString("yyyy-MM-dd HH:mm");
                cols[2] = (item.Tag as TNDataCategory).LastUpdate.ToString("yyyy-MM-dd HH:mm");
            }
            item.Text = cols[0];
            while (item.SubItems.Count > 1) item.SubItems.RemoveAt(1);
            for (int i = 1; i < (m_ShowCreator ? 4 : 3); i++) item.SubItems.Add(cols[i]);
            Invalidate();
        }

        /// <summary>
        /// 增加一项（放在最前并选中）
        /// </summary>
        public void AddItem(TNListViewItem item)
        {
            if (item == null) return;
            SetGroup(item);
            AddSubItemsForItem(item);
            // New items go to the top. The selection is cleared first so that the new item ends up
            // the only one selected.
            Items.Insert(0, item);
            SelectedItems.Clear();
            item.Selected = true;
            item.EnsureVisible();
            item.AsyncDownload();
        }

        /// <summary>
        /// 批量增加，clear 为 true 时先清空
        /// </summary>
        public void AddRange(List<TNListViewItem> ls, bool clear = true)
        {
            BeginUpdate();
            if (clear) ClearControl();
            if (ls != null && ls.Count > 0)
            {
                // When appending while cached items remain, the new items join the end of the
                // cache so display order is kept; they appear through later page loads.
                if (!clear && m_CacheList.Count > 0)
                    m_CacheList.AddRange(ls); //还有未显示的项，追加到最后一页之后
                else if (PageEnable && ls.Count > FirstPageItemCount)
                {
                    // For example, 100 items with FirstPageItemCount 80 shows items 0 to 79 and
                    // caches 80 to 99.
                    m_CacheList.AddRange(ls.GetRange(FirstPageItemCount, ls.Count - FirstPageItemCount));
                    AddShown(ls.GetRange(0, FirstPageItemCount));
                }
                else
                    AddShown(ls);
            }
            EndUpdate();
        }

        public void ClearControl()
        {
            Items.Clear();
            m_CacheList.Clear();
            // Dropping the flag stops a later draw from trying to load from the emptied cache.
            m_CacheFlagItem = null;
            m_LastSelected = null;
        }

        public void Remove(TNListViewItem item)
        {
            if (item == null) return;
            if (item == m_LastSelected) m_LastSelected = null;
            // The item may be either shown or cached, so it is removed from both lists.
            m_CacheList.Remove(item);
            Items.Remove(item);
        }

        /// <summary>
        /// 查找数据对应的项（笔记、文件夹、标签按本地 ID 比较），包括未显示的分页项
        /// </summary>
        public TNListViewItem FindTNListViewItem(object tag)
        {
            foreach (ListViewItem item in Items)
            {
                if (IsSame(item.Tag, tag)) return item as TNListViewItem;
            }
            // Find returns null when no cached item matches either.
            return m_CacheList.Find(item => IsSame(item.Tag, tag));
        }
        #endregion

        #region 私有方法
        private static bool IsSame(object a, object b)
        {
            // Only tags of the same type are compared, by local ID; mixed types or any other tag
            // give false.
            if (a is TNDataNote && b is TNDataNote) return (a as TNDataNote).NoteLocalId == (b as TNDataNote).NoteLocalId;
            if (a is TNDataCategory && b is TNDataCategory) return (a as TNDataCategory).CatLocalId == (b as TNDataCategory).CatLocalId;
            if (a is TNDataTag && b is TNDataTag) return (a as TNDataTag).TagLocalId == (b as TNDataTag).TagLocalId;
            return false;
        }

        private static string GetTitle(TNListViewItem item)
        {
            // A folder or tag title carries its note count, so a folder "Work" with 12 notes reads
            // "Work(12)".
            if (item.Tag is TNDataCategory)
                return string.Format("{0}({1})", (item.Tag as TNDataCategory).CatName, (item.Tag as TNDataCategory).TotalNoteNum);
            if (item.Tag is TNDataTag)
                return string.Format("{0}({1})", (item.Tag as TNDataTag).TagName, (item.Tag as TNDataTag).TagNoteNum);
            if (item.Type == EIconType.Note)
                return (item.Tag as TNDataNote).Title;
            return item.Title;
        }

        private void SetGroup(TNListViewItem item)
        {
            // Nothing is assigned unless groups are shown and ShowTNGroup created all three.
            // Folders go to group 0, tags to 1, and every other type to 2.
            if (!ShowGroups || Groups.Count < 3) return;
            item.Group = Groups[item.Type == EIconType.Category ? 0 : (item.Type == EIconType.Tag ? 1 : 2)];
        }

        private void AddShown(List<TNListViewItem> ls)
        {
            ls.ForEach(item => { SetGroup(item); AddSubItemsForItem(item); });
            // Subitems and groups are set before the single AddRange, so each row enters the list
            // with its final columns.
            Items.AddRange(ls.ToArray());
            ls.ForEach(item => item.AsyncDownload());
            //最后一项被绘制时加载下一页
            m_CacheFlagItem = (PageEnable && m_CacheList.Count > 0) ? ls[ls.Count - 1] : null;
        }

        private void LoadNextPage()
        {
            if (m_CacheList.Count == 0) return;
            // With 120 cached and ItemCount 40, this takes 40 and leaves 80. A final batch of 30
            // empties the cache, and AddShown then leaves the flag null.
            int count = Math.Min(ItemCount, m_CacheList.Count);
            List<TNListViewItem> ls = m_CacheList.GetRange(0, count);
            m_CacheList.RemoveRange(0, count);
            BeginUpdate();
            AddShown(ls);
            EndUpdate();
        }

        /// <summary>
        /// 生成项的缓存图片：图标、标题、时间、摘要、附件缩略图
        /// </summary>
        private Image GetItemImage(TNListViewItem item, Size size)
        {
            // Each side is at least 1, so a zero-sized row still yields a valid bitmap.
            Bitmap img = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
            using (Graphics g = Graphics.FromImage(img))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                int left = 6;
                string thumbKey = item.Type == EIconType.Category ? "thumb_cat" : (item.Type == EIconType.Tag ? "thumb_tag" : null);
                Image thumb = thumbKey == null ? null : TNSkin.S[thumbKey];
                if (thumb != null)
                {
                    int h = Math.Min(size.Height - 4, 48);
                    // Only the left third of the skin image is drawn, scaled into a square up to
                    // 48 pixels high.
                    g.DrawImage(thumb, new Rectangle(4, (size.Height - h) / 2, h, h), new Rectangle(0, 0, thumb.Width / 3, thumb.Height), GraphicsUnit.Pixel);
                    left = h + 10;
                }
                int right = size.Width - 4;
                if (item.AttImage != null && m_IconMode == EIconMode.PreView)
                {
                    int h = size.Height - 8;
                    // Keeps the aspect ratio, capped at 132 wide. A 400x300 image in a 100-pixel
                    // row gets h 92 and w 400*92/300 = 122.
                    int w = Math.Min(item.AttImage.Width * h / Math.Max(item.AttImage.Height, 1), 132);
                    g.DrawImage(item.AttImage, new Rectangle(right - w, 4, w, h));
                    right -= w + 6;
                }
                string time = item.Time ?? "";
                SizeF timeSize = g.MeasureString(time, s_TextFont);
                // The time is right-aligned at the current right edge. The title rectangle stops
                // short of it so the two never overlap.
                g.DrawString(time, s_TextFont, Brushes.Gray, right - timeSize.Width, 4);
                g.DrawString(GetTitle(item) ?? "", s_TitleFont, Brushes.Black,
                    new RectangleF(left, 4, Math.Max(right - left - timeSize.Width - 4, 1), s_TitleFont.Height + 2));
                // Only notes and log entries get a summary line under the title.
                if (item.Type == EIconType.Note || item.Type == EIconType.Log)
                {
                    g.DrawString(item.SubContent ?? "", s_TextFont, Brushes.DimGray,
                        new RectangleF(left, 6 + s_TitleFont.Height, Math.Max(right - left, 1), Math.Max(size.Height - 10 - s_TitleFont.Height, 1)));
                }
            }
            return img;
        }
        #endregion

        #region 重写
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // List 模式按列默认绘制，其余模式在 OnDrawSubItem 中绘制整行
            if (m_IconMode == EIconMode.List) e.DrawDefault = true;
            base.OnDrawItem(e);
            if (e.Item == m_CacheFlagItem && m_CacheFlagItem != null)
            {
                // The flag is cleared first so repeated paints of the same item queue at most one
                // load. BeginInvoke defers the load until after painting, so Items is not changed
                // mid-draw.
                m_CacheFlagItem = null;
                BeginInvoke(new MethodInvoker(LoadNextPage));
            }
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            TNListViewItem item = e.Item as TNListViewItem;
            if (m_IconMode == EIconMode.List || item == null)
            {
                e.DrawDefault = true;
                base.OnDrawSubItem(e);
                return;
            }
            Rectangle r = e.Item.Bounds;
            // The row image is rebuilt only when it is missing or the row size changed; SetMode
            // clears it on mode changes.
            if (item.ImgCache == null || item.ImgCache.Size != r.Size)
                item.ImgCache = GetItemImage(item, r.Size);
            // Selected rows get a light blue background; others use the control's BackColor.
            using (Brush back = new SolidBrush(item.Selected ? Color.FromArgb(204, 232, 255) : BackColor))
                e.Graphics.FillRectangle(back, r);
            e.Graphics.DrawImage(item.ImgCache, r.Location);
            e.Graphics.DrawLine(Pens.Gainsboro, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
            item.PaintEvent();
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            // Only selections update the field; deselecting leaves it for the LastSelected getter
            // to check.
            if (e.IsSelected)
                m_LastSelected = e.Item as TNListViewItem;
            base.OnItemSelectionChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only the single-column custom modes resize their column; List mode columns keep
            // their set widths.
            if (m_IconMode != EIconMode.List && Columns.Count == 1)
                Columns[0].Width = Math.Max(ClientSize.Width - 4, 100);
        }
        #endregion
    }
}
