/*
 * Wraps a note, update-log note, category or tag object as a ListView item. The constructor checks
 * that the object stored in Tag matches the EIconType, then fills title, summary, time and share
 * fields that are exposed through read-only properties. For notes whose NeedDownloadContent flag
 * is not 1, AsyncDownload runs Download on a thread-pool thread, which fills the summary and
 * attachment thumbnail and then calls Refresh. UpdateContent swaps in a new data object and either
 * lets a TNListView in List mode rebuild the sub-items or updates the fields through UpdateNote.
 * Refresh is the one place that repaints, and it marshals to the UI thread before clearing
 * ImgCache and invalidating the item's bounds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Res;

namespace ZenvaNia.Common.TNControl
{
    public class TNListViewItem : ListViewItem
    {   
        /// <summary>
        /// Raised synchronously by PaintEvent with EventArgs.Empty; nothing else in this class
        /// raises it.
        /// </summary>
        public event EventHandler ItemDrawEvent;

        /// <summary>
        /// Set once in the constructor and never changed; UpdateContent validates new data against
        /// it, so an item never changes kind.
        /// </summary>
        private EIconType m_Type;//类型

        /// <summary>
        /// Set to null by ClearCache, which Refresh calls before repainting or when the item has no
        /// ListView.
        /// </summary>
        public Image ImgCache { get; set; }//Item Image缓存 

        public EIconType Type { get { return m_Type; } }//当前类型

        #region 列信息
	        private Image m_ImgAtt;
	        /// <summary>
	        /// 笔记附件图标
	        /// </summary>
	        public Image AttImage{ get { return m_ImgAtt; } set { m_ImgAtt = value; } } 

	        private string m_Title;//标题

	        private string m_SubContent;//摘要

            /// <summary>
            /// Compared by AttLocalId in UpdateNote; Download also writes it from the worker
            /// thread.
            /// </summary>
            private TNDataAttachment m_Att; //用于记录附件是否发生改变
		
	        /// <summary>
	        /// 标题
	        /// </summary>
	        public string Title{get{return m_Title;}}

	        /// <summary>
	        /// 摘要
	        /// </summary>
	        public string SubContent{get{return m_SubContent;}}  

	        /// <summary>
	        /// Two-digit year-month-day text (yy-MM-dd), taken from CreateTime for notes and
	        /// UnreadTime for logs; left null for categories and tags.
	        /// </summary>
	        private string m_Time;
	        /// <summary>
	        /// 时间
	        /// </summary>
	        public string Time { get { return m_Time; } }

            /// <summary>
            /// Copied from the note's Share for notes and fixed to 0 for logs.
            /// </summary>
            private int m_Share;
            /// <summary>
            /// 表示当前需要显示的状态
            /// -1 未读
            /// </summary>
            public int Share { get { return m_Share; } }

        #endregion 列信息

        /// <summary>
        /// 计算Item内容异步下载
        /// </summary>
        private Action<TNListViewItem> m_Download;

        /// <summary>
        /// The type checks run before any field is set, so a mismatched pair throws
        /// ArgumentException with nothing half built; null data also throws for these four kinds,
        /// because the is test is false for null.
        /// </summary>
        public TNListViewItem(object data, EIconType type)
        {
            if (type == EIconType.Note || type == EIconType.Log)
            {
                if (!(data is TNDataNote))
                {
                    throw new ArgumentException(" data or type is error ");
                }
            }
            if (type == EIconType.Category)
            {
                if (!(data is TNDataCategory))
                {
                    throw new ArgumentException(" data or type is error ");
                }
            }
            if (type == EIconType.Tag)
            {
                if (!(data is TNDataTag))
                {
                    throw new ArgumentException(" data or type is error ");
                }
            }
            // The data object lives in ListViewItem.Tag; SetToolTip, Download and UpdateContent
            // all read it back from there.
            this.Tag = data;
            this.m_Type = type;
            this.m_Att = null;
            this.ImgCache = null;
            this.m_Download = null;

            switch (type)
            {
                case  EIconType.Note:
		        {
			        this.m_Title = (data as TNDataNote).Title;
                    this.m_Time = (data as TNDataNote).CreateTime.ToString("yy-MM-dd");
                    this.m_Share = (data as TNDataNote).Share;

                    //检查当前摘要内容是否完整
                    if ((data as TNDataNote).NeedDownloadContent==1)
                    {
                        // When NeedDownloadContent is 1, the summary shows a fixed text from
                        // R.Word and no download delegate is set, so AsyncDownload does nothing
                        // for this item.
                        this.m_SubContent=R.Word[115];//正在下载中...
                    }
                    else
                    {
                        this.m_SubContent = "";
                        // Only this branch arms AsyncDownload; the summary stays empty until
                        // Download fills it.
                        this.m_Download = this.Download;
                    }
                    this.ImageKey = "note";
			        break;
		        }
                case EIconType.Log:
                {
                    // A log item shows who changed which note, is dated by UnreadTime, and always
                    // has Share 0.
                    this.m_Title = "【更新提醒】";
                    this.m_SubContent = string.Format("修改人：{0}\r\n笔记标题：{1}",
                        (data as TNDataNote).UpdateNickname, (data as TNDataNote).Title);
                    this.m_Time = (data as TNDataNote).UnreadTime.ToString("yy-MM-dd");
                    this.m_Share = 0;
                    this.ImageKey = "log";
                    break;
                }
                case  EIconType.Category:
		        {
                    // Categories and tags fill no title, summary or time; only the icon key and,
                    // below, the tooltip are set.
                    this.ImageKey = "category";
			        break;
		        }
		        case EIconType.Tag:
		        {
                    this.ImageKey = "tag";
			        break;
		        }
            }
            this.SetToolTip();
        }

        /// <summary>
        ///  设置ToolTip内容
        /// </summary>
        public void SetToolTip()
        {
            // Reads the current Tag, so it must run after Tag is replaced; Log items have no case
            // and keep whatever tooltip they already had.
            switch (m_Type)
            {
                case EIconType.Note:
                    {
                        this.ToolTipText = (this.Tag as TNDataNote).Title;
                        break;
                    }
                case EIconType.Category:
                    {
                        this.ToolTipText = string.Format("文件夹名：{0}\r\n笔记总数：{1}",
                        (this.Tag as TNDataCategory).CatName, (this.Tag as TNDataCategory).TotalNoteNum);
                        break;
                    }
                case EIconType.Tag:
                    {
                        this.ToolTipText = string.Format("标签名：{0}\r\n笔记总数：{1}",
                        (this.Tag as TNDataTag).TagName, (this.Tag as TNDataTag).TagNoteNum);
                        break;
                    }
            }
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public void ClearCache()
        {
            this.ImgCache = null;//清空图标缓存
        }

        /// <summary>
        /// 异步下载
        /// </summary>
        public void AsyncDownload()
        {
            // The delegate runs on a thread-pool thread and nothing waits for it; a null delegate,
            // as for logs, categories, tags and notes with NeedDownloadContent 1, makes this call
            // do nothing.
            if (m_Download != null)
            {
                m_Download.BeginInvoke(this, null, null);
            }
        }

        /// <summary>
        /// 更新内容
        /// </summary>
        public void UpdateContent(object data)
        {
            // Same checks as the constructor, made against the stored kind before Tag is
            // overwritten.
            if (m_Type == EIconType.Note || m_Type == EIconType.Log)
            {
                if (!(data is TNDataNote))
                {
                    throw new ArgumentException(" data or type is error ");
                }
            }
            if (m_Type == EIconType.Category)
            {
                if (!(data is TNDataCategory))
                {
                    throw new ArgumentException(" data or type is error ");
                }
            }
            if (m_Type == EIconType.Tag)
            {
                if (!(data is TNDataTag))
                {
                    throw new ArgumentException(" data or type is error ");
                }
            }
            this.Tag = data;

            //列表模式下由ListView重新添加子项
            if (this.ListView is TNListView && (this.ListView as TNListView).IconMode == EIconMode.List)
            {
                (this.ListView as TNListView).AddSubItemsForItem(this);
            }
            else
            {
                // Outside List mode, notes compare their fields in UpdateNote and repaint only on
                // a change, categories and tags always repaint, and Log items match no case and
                // get no refresh.
                switch (m_Type)
                {
                    case EIconType.Note:
                        {
                            UpdateNote(data);
                            break;
                        }
                    case EIconType.Category:
                    case EIconType.Tag:
                        {
                            this.Refresh(this);
                            break;
                        }
                }
            }
            // Runs last so the tooltip reflects the new Tag in every branch.
            this.SetToolTip();
        }

        /// <summary>
        /// 立刻演示该控制
        /// </summary>
        public void PaintEvent()
        {
            if (ItemDrawEvent != null)
            {
                ItemDrawEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 更新Note类型
        /// </summary>
        private void UpdateNote(object data)
        {
            // UpdateContent has already checked the type, so target is a note here; be_changed
            // collects whether any shown field differs, so Refresh runs at most once per update.
            TNDataNote target = data as TNDataNote;
            bool be_changed = false;

            //标题
            if (this.m_Title != target.Title)
            {
                this.m_Title = target.Title;
                be_changed = true;
            }

            //状态
            if (this.m_Share != target.Share)
            {
                this.m_Share = target.Share;
                be_changed = true;
            }

            //摘要
            if (this.m_SubContent != target.SubContent)
            {
                this.m_SubContent = target.SubContent;
                be_changed = true;
            }

            //时间
            if (!string.IsNullOrEmpty(this.m_Time) && !this.m_Time.Equals(target.CreateTime.ToString("yy-MM-dd")))
            {
                // The time is compared only when one was shown before, so an empty or null m_Time
                // stays as it is; both sides use yy-MM-dd, so a new CreateTime on the same day
                // counts as no change.
                this.m_Time = target.CreateTime.ToString("yy-MM-dd");
                be_changed = true;
            }

            //附件是否变化
            TNDataAttachment att = target.GetThumbnailAtt();
            if (att == null)//当前没有附件
            {
                if (this.AttImage != null)//以前有附件 
                {
                    // Going from an image to no attachment is a visible change.
                    be_changed = true;
                }
                this.m_Att = null;
                this.AttImage = null;
            }
            else
            {
                //当前的附件和以前的附件不一致
                if (this.m_Att == null)//以前没有附件
                {
                    this.m_Att = att;
                    // A new attachment counts as a change only if GetThumbnail returns an image;
                    // with a null AttImage the row looks the same as before.
                    this.AttImage = att.GetThumbnail();
                    if (this.AttImage != null)
                    {
                        be_changed = true;
                    }
                }
                else if (att.AttLocalId != this.m_Att.AttLocalId )// 前后附件不一致
                {
                    this.m_Att = att;
                    this.AttImage = att.GetThumbnail();
                    if (this.AttImage != null)
                    {
                        be_changed = true;
                    }
                }
            }
            if (be_changed)
            {
                this.Refresh(this);
            }
        }

        /// <summary>
        /// 更新Item
        /// </summary>
        private void Refresh(TNListViewItem item)
        {
            // Called from the UI thread and, through Download, from a worker thread; with no
            // ListView (not added yet or already removed), only the cache is dropped because there
            // is nothing to repaint.
            if (item == null || item.ListView == null)
            {
                if (item!=null)
                {
                    item.ClearCache();  
                }
                return;
            }
            //防止线程安全,若非同一线程，则通过委派处理
            if (item.ListView.InvokeRequired)
            {
                // Invoke blocks the worker until the UI thread has run this same method, where
                // InvokeRequired is then false.
                item.ListView.Invoke(new Action<TNListViewItem>(this.Refresh), item);
            }
            else
            {
                try
                {
                    item.ClearCache();
                    // Invalidate marks only this item's rectangle, and Update paints it at once
                    // instead of waiting for the message loop.
                    item.ListView.Invalidate(item.Bounds);
                    item.ListView.Update();
                }
                catch (Exception)
                {
                    //子线程加载完该item后可能主线程已经销毁该item
                }
            }
        }

        /// <summary>
        /// 异步下载含附件笔记变化
        /// </summary>
        private void Download(TNListViewItem item)
        {
            // Runs on a worker thread: it reads Tag, writes this item's fields directly, and
            // copies the computed summary back into the note object.
            m_SubContent = (item.Tag as TNDataNote).GetSubContent();
            (item.Tag as TNDataNote).SubContent = item.SubContent;
            m_Att = (item.Tag as TNDataNote).GetThumbnailAtt();
            // With no thumbnail attachment, m_ImgAtt keeps its previous value.
            if (m_Att != null)
            {
                m_ImgAtt = m_Att.GetThumbnail();
            }
            // Refresh moves the repaint onto the UI thread.
            Refresh(item);
        }
    }
}
