/*
 * Draws one tile of an icon view for a note, change log entry, category, tag or recycle bin. The
 * bound object is kept in Tag, and its type is checked against EIconType. Note tiles load their
 * preview text and thumbnail on a pool thread through AsyncDownload, then hand back to the UI
 * thread through Refresh, which drops the cached picture and repaints. Painting picks one of three
 * skin frames by state: selected wins over hovered, which wins over normal. Note tiles compose
 * their text and thumbnail once into m_ImgCache and reuse it until ClearCache or UpdateContent
 * resets it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Res;

namespace ZenvaNia.Common.TNControl
{
    public class TNIconItem : UserControl
    {
        #region Event
        /// <summary>
        /// The arguments are EventArgs.Empty when the right button started the click and null
        /// otherwise, so handlers can tell a right-click selection apart.
        /// </summary>
        public event EventHandler SelectedStateChaged;
        /// <summary>
        /// Raised from OnMouseClick only for right-button clicks, after the item has been selected.
        /// </summary>
        public event MouseEventHandler ShowContentMenu;
        /// <summary>
        /// Raised at the start of every OnPaint, before anything is drawn.
        /// </summary>
        public event EventHandler ItemRefreshEvent;
        #endregion
        #region Value
        /// <summary>
        /// One tooltip per item, refilled by SetToolTip from the current Tag.
        /// </summary>
        ToolTip m_Tip;
        /// <summary>
        /// Both delegates are set only for Note tiles; for every other type they stay null, so
        /// AsyncDownload does nothing.
        /// </summary>
        Action<TNIconItem> m_Refresh;
        Action<TNIconItem> m_Download;
        EIconType m_Type;
        string m_Title;
        string m_SubContent;
        /// <summary>
        /// Its AttLocalId is compared in UpdateType_AllNote to decide whether the thumbnail has to
        /// be reloaded.
        /// </summary>
        TNDataAttachment m_Att;
        Image m_ImgAtt;
        /// <summary>
        /// Creation date (unread date for Log tiles) formatted as two-digit year, month and day.
        /// </summary>
        string m_Time;
        int m_Share;
        /// <summary>
        /// Composed Note picture of title, date, preview text and thumbnail, without the state
        /// frame; null means the next paint rebuilds it.
        /// </summary>
        Image m_ImgCache;
        bool m_EnterState;
        bool m_Selected;
        /// <summary>
        /// Set in OnMouseDown and cleared at the end of OnMouseClick, so it is true only while a
        /// right-button click is being handled.
        /// </summary>
        bool m_MouseRight;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Property
        public EIconType Type { get { return m_Type; } }
        public Image AttImage { get { return m_ImgAtt; } set { this.m_ImgAtt = value; } }
        public String Title { get { return m_Title; } }
        public String SubContent { get { return m_SubContent; } }
        public Image ImageCache { get { return m_ImgCache; } }
        public String Time { get { return m_Time; } }
        public Int32 Share { get { return m_Share; } }
        /// <summary>
        /// Invalidates only when not selected, because a selected tile paints the pressed frame
        /// whatever the hover state.
        /// </summary>
        public bool EnterState { get { return m_EnterState; } set { if (m_EnterState != value) { m_EnterState = value; if(!Selected){ this.Invalidate(); } } } }
        /// <summary>
        /// Repaints only on a real change, but raises SelectedStateChaged on every assignment, so
        /// setting true on an already selected item still notifies listeners.
        /// </summary>
        public bool Selected { get { return m_Selected; } set { if (m_Selected != value) { m_Selected = value; this.Invalidate(); } if(SelectedStateChaged != null){ EventArgs e = m_MouseRight ?EventArgs.Empty : null; SelectedStateChaged(this, e); } } }
        
        /// <summary>
        /// Fonts shared by every instance, created once by the static constructor.
        /// </summary>
        static Font s_TitleFont;
        static Font s_DetailsFont;
        static Font s_TimeFont;
        static Font s_ThumbFont;
        /// <summary>
        /// Grey for the preview text and blue for the date; GetAllNoteImageCache is the only user.
        /// </summary>
        static Color s_DetailsColor = Color.FromArgb(119, 119, 119);
        static Color s_timeColor = Color.FromArgb(0, 153, 224);

        static TNIconItem()
        {
            s_TitleFont = new Font("Microsoft YaHei", 8f, FontStyle.Bold);
            s_DetailsFont = new Font("Microsoft YaHei", 7.5f, FontStyle.Regular);
            s_TimeFont = new Font("Microsoft YaHei", 7f, FontStyle.Regular);
            s_ThumbFont = new Font("Microsoft YaHei", 9f, FontStyle.Regular);
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Throws ArgumentException when data does not match type: Note and Log need TNDataNote,
        /// Category needs TNDataCategory and Tag needs TNDataTag. Other types, such as Recycle,
        /// accept any object, and a Recycle tile paints Tag as a string.
        /// </summary>
        public TNIconItem(object data, EIconType type = EIconType.Note)
        {
            InitializeComponent();
            m_Tip = new ToolTip();
            if (type == EIconType.Note || type == EIconType.Log)
            {
                if (!(data is TNDataNote))
                {
                    throw new System.ArgumentException(" data or type is error ");
                }
            }
            if (type == EIconType.Category && !(data is TNDataCategory))
            {
                throw new System.ArgumentException(" data or type is error ");
            }
            if (type == EIconType.Tag && !(data is TNDataTag))
            {
                throw new System.ArgumentException(" data or type is error ");
            }

            // Double buffering plus a full repaint on resize, so the state frame is restretched to
            // the new size without flicker.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;
            this.Tag = data;
            m_Type = type;
            m_Att = null;
            m_ImgCache = null;
            m_Download = null;
            // Note tiles start with empty preview text and no thumbnail, which AsyncDownload fills
            // later. They are sized 139×144.
            if (type == EIconType.Note)
            {
                m_Title = (data as TNDataNote).Title;
                m_Time = (data as TNDataNote).CreateTime.ToString("yy-MM-dd"); ;
                m_Download = Download;
                m_Refresh = Refresh;
                m_Share = (data as TNDataNote).Share;
                m_SubContent = "";
                this.Size = new Size(139, 144);
            }
            else if (type == EIconType.Log)
            {
                // Log tiles keep the 166×166 size from InitializeComponent and take their text
                // from the note's updater and title. They get no download or refresh delegate.
                m_Title = "【更新提醒】";
                m_SubContent = String.Format("修改人：{0}\r\n笔记标题：{1}", (data as TNDataNote).UpdateNickname, (data as TNDataNote).Title);
                m_Time = (data as TNDataNote).UnreadTime.ToString("yy-MM-dd"); 
                m_Share = 0;
            }
            else
            {
                // Category, tag, recycle and any other type use a square 89×89 tile.
                this.Size = new Size(89, 89);
            }
            // Runs last because it reads Tag and m_Type, which are assigned above.
            SetToolTip();
        }
        #endregion
        #region Function
        /// <summary>
        /// Shows the category name, note title or tag name from Tag, or a fixed resource word for
        /// the recycle bin. Log and other types keep whatever tooltip they already had.
        /// </summary>
        public void SetToolTip()
        {
            switch (m_Type)
            {
                case EIconType.Category:
                    {
                        m_Tip.SetToolTip(this, (this.Tag as TNDataCategory).CatName);
                        break;
                    }
                case EIconType.Note:
                    {
                        m_Tip.SetToolTip(this, (this.Tag as TNDataNote).Title);
                        break;
                    }
                case EIconType.Tag:
                    {
                        m_Tip.SetToolTip(this, (this.Tag as TNDataTag).TagName);
                        break;
                    }
                case EIconType.Recycle:
                    {
                        this.m_Tip.SetToolTip(this, R.Word[44]);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
      
        /// <summary> 
        /// 清除缓存
        /// </summary>
        public void ClearCache()
        {
            // The next paint of a Note tile rebuilds the picture from the current fields.
            m_ImgCache = null;
        }

        /// <summary>
        ///  异步实现下载或者更新
        /// </summary>
        public void AsyncDownload()
        {
            // Runs Download on a thread-pool thread through the delegate's BeginInvoke. Completed
            // then runs on that worker thread and calls Refresh, which switches to the UI thread.
            if (m_Download != null)
            {
                m_Download.BeginInvoke(this, new AsyncCallback(Completed), null);
            }
        }
        /// <summary>
        /// 更新控件
        /// </summary>
        public void UpdateContent(object data)
        {
            // Same type checks as the constructor, so a call that throws leaves Tag unchanged.
            if(m_Type == EIconType.Note || m_Type == EIconType.Log)
            {
                if(!(data is TNDataNote))
                {
                    throw new System.ArgumentException(" data or type is error ");
                }
            }
            if (m_Type == EIconType.Category && !(data is TNDataCategory))
            {
                throw new System.ArgumentException(" data or type is error ");
            }
            if (m_Type == EIconType.Tag && !(data is TNDataTag))
            {
                throw new System.ArgumentException(" data or type is error ");
            }
            // Stored before redrawing, because Category and Tag tiles paint straight from Tag and
            // SetToolTip reads it too.
            this.Tag = data;
            //----绘制Item
            switch (m_Type)
            {
                case EIconType.Note:
                    {
                        // Note tiles compare field by field and repaint only on change; Log and
                        // other types only get the new Tag and tooltip.
                        UpdateType_AllNote(data);
                        break;
                    }
                case EIconType.Category:
                case EIconType.Tag:
                    {
                        this.Invalidate();
                        break;
                    }
                default:
                    break;
            }
            
            SetToolTip();
        }
        /// <summary>
        /// Copies any changed title, preview text, date and thumbnail from the new note into the
        /// fields, and on any change drops the cache and invalidates once.
        /// </summary>
        private void UpdateType_AllNote(object data)
        {
            TNDataNote newNote = data as TNDataNote;
            bool updateUI = false;
            //---- 标题
            if (this.m_Title != newNote.Title)
            {
                this.m_Title = newNote.Title;
                updateUI = true;
            }
            //---- 内容
            if (this.m_SubContent != newNote.SubContent)
            {
                this.m_SubContent = newNote.SubContent;
                updateUI = true;
            }
            //---- 时间
            if (!String.IsNullOrEmpty(this.m_Time) && !this.m_Time.Equals(newNote.CreateTime.ToString("yy-MM-dd")))
            {
                // Compared only when a date is already shown, so an empty m_Time is never filled
                // here.
                this.m_Time = newNote.CreateTime.ToString("yy-MM-dd");
                updateUI = true;
            }
            //---- 缩略图
            TNDataAttachment att = newNote.GetThumbnailAtt();
            // A note that has lost its thumbnail forces a redraw only if a cached image existed.
            // m_ImgAtt is cleared as well, so the old picture is not drawn when the cache is
            // rebuilt.
            if (att == null)
            {
                if (m_ImgCache != null) { updateUI = true; }
                m_Att = null;
                m_ImgAtt = null;
                m_ImgCache = null;
            }
            else if ((m_Att == null) || att.AttLocalId != m_Att.AttLocalId)
            {
                // A first or different attachment reloads the thumbnail, and a redraw follows only
                // if an image came back. An attachment with the same AttLocalId keeps the image
                // already loaded.
                m_Att = att;
                m_ImgAtt = m_Att.GetThumbnail();
                if (m_ImgAtt != null)
                {
                    updateUI = true;
                }
            }
            //---- 如果更新了，直接绘制
            if (updateUI)
            {
                // Clearing the cache before Invalidate makes OnPaint rebuild the picture from the
                // new fields.
                ClearCache();
                this.Invalidate();
            }
        }

        /// <summary>
        /// 子线程更新行为
        /// </summary>
        /// <param name="item"></param>
        private void Refresh(TNIconItem item)
        {
            // When called from the worker thread in Completed, this re-runs itself on the UI
            // thread through a blocking Invoke, so ClearCache and Invalidate always run on the
            // thread that owns the control.
            if (this.InvokeRequired)
            {
                Invoke(new Action<TNIconItem>(Refresh), item);
                return;
            }
            if (item != null)
            {
                item.ClearCache();
                item.Invalidate();
            }
        }
        /// <summary>
        /// 异步下载缩略图和及其他属性
        /// </summary>
        /// <param name="item"></param>
        private void Download(TNIconItem item)
        {
            // Runs on a pool thread and loads the preview text and thumbnail. It writes the text
            // back into the note, so a later UpdateType_AllNote with that note sees no text
            // change.
            m_SubContent = (item.Tag as TNDataNote).GetSubContent();
            (item.Tag as TNDataNote).SubContent = item.SubContent;
            m_Att = (item.Tag as TNDataNote).GetThumbnailAtt();
            if (m_Att != null)
            {
                m_ImgAtt = m_Att.GetThumbnail();
            }
        }
        /// <summary>
        /// 异步缩略图完成回调函数
        /// </summary>
        /// <param name="result"></param>
        private void Completed(IAsyncResult result)
        {
            Action<TNIconItem> async = result.AsyncState as Action<TNIconItem>;
            // Asks the UI thread to drop the cache and repaint with the downloaded data.
            if (m_Refresh != null)
            {
                m_Refresh(this);
            }
            if (async != null)
            {
                async.EndInvoke(result);
            }
        }
        /// <summary>
        /// 生成全部笔记的缓存图片
        /// </summary>
        private Image GetAllNoteImageCache()
        {
            // Lays out a Note tile on a bitmap the size of the tile: title at top left, date in a
            // 47-pixel column at top right, thumbnail centred near the bottom, and preview text in
            // between.
            Rectangle titleRect, subTxtRect, timeRect;
            Image img = new Bitmap(this.Width, this.Height);
            using (Graphics gt = Graphics.FromImage(img))
            {
                gt.SmoothingMode = SmoothingMode.HighQuality;
                gt.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                gt.CompositingQuality = CompositingQuality.HighQuality;
                //--- 绘制标题
                titleRect = new Rectangle(3, 3, img.Width - 48, 14);
                // With the 139-pixel Note width, the title is 91 pixels wide and the date starts
                // at x 92.
                timeRect = new Rectangle(img.Width - 47, 5, 47, 12);
                //--- 绘制图片
                if (AttImage != null)
                {
                    Image imgAtt = AttImage;
                    // The thumbnail is drawn at most 132×99 and keeps its own size when smaller.
                    // Each side is capped separately, so an image larger on only one side is
                    // squashed along that side.
                    int wImg = 132;
                    int hImg = 99;
                    if (imgAtt.Width < wImg)
                    {
                        wImg = imgAtt.Width;
                    }
                    if (imgAtt.Height < hImg)
                    {
                        hImg = imgAtt.Height;
                    }
                    // For a full 132×99 thumbnail on a 139×144 tile: x = (139 − 132) / 2 = 3, and
                    // y = 144 − 99 − 8 = 37.
                    Rectangle rect = new Rectangle((img.Width - wImg) / 2, img.Height - hImg - 8, wImg, hImg);
                    gt.DrawImage(imgAtt, rect);
                    //--- 排版文字
                    int height = rect.Top - 4 - titleRect.Bottom;
                    int heightsub = 0;
                    int w = img.Width - 6;
                    StringBuilder sb = new StringBuilder();
                    // Measures sample text of 1, 2, … up to 10 lines wrapped to width w and keeps
                    // the height of the largest count that fits, so the preview rectangle holds
                    // only whole lines. If not even one line fits, heightsub stays 0.
                    for (int i = 0; i < 10; i++)
                    {
                        sb = new StringBuilder();
                        sb.Append("1");
                        for (int j = 0; j < i; j++)
                        {
                            sb.Append("\r\n");
                        }
                        sb.Append("2");
                        SizeF size = gt.MeasureString(sb.ToString(), s_DetailsFont, w);
                        if (size.Height > height)
                        {
                            break;
                        }
                        heightsub = (int)Math.Ceiling(size.Height);
                    }
                    subTxtRect = new Rectangle(3, titleRect.Bottom + 3, w, heightsub);
                }
                else
                {
                    // Without a thumbnail, the preview runs from 8 pixels below the title to 20
                    // pixels above the bottom, for example 107 pixels high on a 144-pixel tile.
                    subTxtRect = new Rectangle(3, titleRect.Bottom + 8, img.Width - 6, img.Height - titleRect.Bottom - 20);
                }

                // Text is drawn after the thumbnail; each string wraps within its rectangle and is
                // clipped where it does not fit.
                gt.DrawString(Title, s_TitleFont, Brushes.Black, titleRect);
                gt.DrawString(Time, s_TimeFont, new SolidBrush(s_timeColor), timeRect);
                gt.DrawString(SubContent, s_DetailsFont, new SolidBrush(s_DetailsColor), subTxtRect);
            }
            return img;
        }
        /// <summary>
        /// 绘制分类，标签图片
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="imgKey"></param>
        /// <param name="index"></param>
        /// <param name="e"></param>
        private void DrawThumbImage(string txt, string imgKey, int index, PaintEventArgs e)
        {
            // Builds the frame and caption off-screen and draws them in one step. If the skin has
            // no image under imgKey, it returns without painting anything.
            using (Image img = new Bitmap(this.Width, this.Height))
            {
                using (Graphics g = Graphics.FromImage(img))
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    Image imgthumb = TNSkin.S[imgKey];
                    if (imgthumb == null)
                    {
                        return;
                    }
                    // The skin image holds three equal frames side by side, chosen by index (0
                    // normal, 1 hovered, 2 pressed) and stretched over the tile. For example, a
                    // 267-pixel-wide image gives 89-pixel frames, with the pressed one starting at
                    // x 178.
                    g.DrawImage(imgthumb, new Rectangle(0, 0, img.Width, img.Height), new Rectangle((index) * (imgthumb.Width / 3), 0, imgthumb.Width / 3, imgthumb.Height),GraphicsUnit.Pixel);

                    // The caption wraps at 87 pixels. A measured height above 18 counts as two
                    // lines and moves the caption up from y 72 to y 58 so both lines fit; it is
                    // centred horizontally by its measured width.
                    SizeF size = g.MeasureString(txt, s_ThumbFont, 87);
                    bool is2Lines = false;
                    if (size.Height > 18) 
                    {
                        is2Lines = true;
                    }
                    g.DrawString(txt, s_ThumbFont, SystemBrushes.ControlText, new Rectangle((this.Width - (int)size.Width) / 2, is2Lines ? 58 : 72, 1 + (int)size.Width, this.Height - (is2Lines ? 58 : 72)));

                    g.Flush();
                }
                e.Graphics.DrawImage(img, new Point(0, 0));
            }
        }
        private Image GetLogImageCache()
        {
            return null;
        }
        /// <summary>
        /// Builds m_ImgCache on first use, then draws the "thumb_allnote" state frame with the
        /// cached picture on top. If either is missing, it falls back to the base paint.
        /// </summary>
        private void DrawAllNoteImage(int index, PaintEventArgs e)
        {
            if (m_ImgCache == null)
            {
                m_ImgCache = GetAllNoteImageCache();
            }
            Image imgthumb = TNSkin.S["thumb_allnote"];
            if (m_ImgCache == null || imgthumb == null)
            {
                base.OnPaint(e);
                return;
            }
            using (Bitmap img = new Bitmap(this.Width, this.Height))
            {
                using (Graphics g = Graphics.FromImage(img))
                {
                    g.DrawImage(imgthumb, new Rectangle(0, 0, img.Width, img.Height), new Rectangle((index) * (imgthumb.Width / 3), 0, imgthumb.Width / 3, imgthumb.Height),
                        GraphicsUnit.Pixel);
                    g.DrawImage(m_ImgCache, new Point(0, 0));
                    g.Flush();
                }
                e.Graphics.DrawImage(img, new Point(0, 0));
            }
        }
        #endregion
        #region 事件
        /// <summary>
        /// 鼠标进入控件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(EventArgs e)
        {
            EnterState = true;
            base.OnMouseEnter(e);
        }
        /// <summary>
        /// 鼠标离开控件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            EnterState = false;
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Remembered here because Selected, set in OnMouseClick, reports the button to
            // SelectedStateChaged handlers.
            m_MouseRight = e.Button == MouseButtons.Right;
            base.OnMouseDown(e);
        }
        /// <summary>
        /// 绘制控件图形
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ItemRefreshEvent != null)
            {
                ItemRefreshEvent(this, System.EventArgs.Empty);
            }
            // The frame index follows EState: 2 when selected, otherwise 1 when hovered, otherwise
            // 0.
            int index = 0;
            if (Selected)
            {
                index = (int)EState.Pressed;
            }
            else if (EnterState)
            {
                index = (int)EState.MouserEnter;
            }
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            switch (m_Type)
            {
                case EIconType.Note:
                        {
                            DrawAllNoteImage(index, e);
                            break;
                        }
                case EIconType.Category:
                    {
                        string key = "thumb_cat";
                        long nLocalId = (this.Tag as TNDataCategory).CatLocalId;
                        // The user's default category is drawn with its own skin image.
                        if (nLocalId == TNDataUser.S.DefaultCatLocalId)
                        {
                            key = "thumb_def_cat";
                        }
                        DrawThumbImage((this.Tag as TNDataCategory).CatName, key, index, e);
                        break;
                    }
                case EIconType.Tag:
                    {
                        DrawThumbImage((this.Tag as TNDataTag).TagName, "thumb_tag", index, e);
                        break;
                    }
                case EIconType.Recycle:
                    {
                        // Recycle tiles expect Tag to hold the caption string.
                        DrawThumbImage((this.Tag as String), "thumb_recycle", index, e);
                        break;
                    }
                case EIconType.Log:
                    {
                        // Log tiles paint nothing here.
                        break;
                    }
                default:
                    break;
            }
            
        }
        /// <summary>
        /// 鼠标弹起
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Ctrl alone toggles the selection; any other click, including Ctrl with Shift or Alt,
            // selects. The context menu is shown after the selection changes, and m_MouseRight is
            // cleared only afterwards, so SelectedStateChaged still sees the right button.
            if (Control.ModifierKeys == (Keys.Control))
            {
                Selected = !Selected;
            }
            else
            {
                Selected = true;
            }
            if (e.Button == MouseButtons.Right && ShowContentMenu != null)
            {
                ShowContentMenu(this, e);
            }
            m_MouseRight = false;
            base.OnMouseClick(e);
        }
        /// <summary>
        /// 资源释放
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Designer
        /// <summary>
        /// Designer defaults. The 166×166 size stays only for Log tiles, because the constructor
        /// resizes the other types.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(16, 12, 0, 0);
            this.Name = "TNIconItem";
            this.Size = new System.Drawing.Size(166, 166);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
