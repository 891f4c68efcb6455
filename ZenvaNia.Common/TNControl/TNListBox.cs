/*
 * Renders notes in a list box as cached bitmaps. Each TNListBoxItem copies a note's title,
 * creation date, summary and thumbnail, and holds two rendered bitmaps, one for the normal and one
 * for the selected state. OnDrawItem passes each item to DrawTNListBoxItem, which builds a missing
 * bitmap with GetImageCache on first need and afterwards just draws it. The caches are dropped
 * when the list is resized, because each bitmap has the item size from when it was drawn. They are
 * also dropped when the Note setter sees a change that alters the picture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.TNControl
{
    public class TNListBoxItem
    {
        public TNListBoxItem(TNDataNote note)
        {
            mNote = note; 
            mTtitle = note.Title;
            // The date is shown as a four-digit year, two-digit month and two-digit day separated
            // by dots. The Note setter does not recompute it.
            mTime = note.CreateTime.ToString("yyyy.MM.dd");
            mSubContent = note.GetSubContent();
            // The computed summary is written back to the note, so the Note setter later compares
            // against note.SubContent instead of calling GetSubContent again.
            note.SubContent = mSubContent;
            mAtt = note.GetThumbnailAtt();
            if (mAtt != null)
            {
                // An attachment that yields no thumbnail leaves mImage null while mAtt is still
                // set.
                mImage = mAtt.GetThumbnail();
            }
        }
        #region 基础属性

        /// <summary>
        /// 普通状态的图
        /// </summary>
        public Image NormalImage
        {
            get { return mNormalImage; }
            set { mNormalImage = value; }
        }
        private Image mNormalImage;

        /// <summary>
        /// 选中状态的图
        /// </summary>
        public Image SelectedImage
        {
            get { return mSelectedImage; }
            set { mSelectedImage = value; }
        }
        private Image mSelectedImage;

        private TNDataNote mNote;
        /// <summary>
        /// 对应记事
        /// </summary> 
        public TNDataNote Note
        {
            get { return mNote; }
            set
            {
                mNote = value;
                // boDelImage collects every change that alters the rendered bitmaps, so both
                // caches are cleared once at the end.
                bool boDelImage = false;
                if (mTtitle != value.Title)
                {
                    mTtitle = value.Title;
                    boDelImage = true;
                }
                if (mSubContent != value.SubContent)
                {
                    mSubContent = value.SubContent;
                    boDelImage = true;
                }

                TNDataAttachment newAtt = value.GetThumbnailAtt();
                // With no thumbnail attachment now, the caches are cleared only if an image had
                // been shown before.
                if (newAtt == null)
                {
                    if (mImage != null)
                    {
                        boDelImage = true;
                    } 
                    mAtt = null;
                    mImage = null;
                }
                else
                {
                    // With no image before, the new attachment is loaded, and the caches are
                    // cleared only if it yields an image.
                    if (mImage == null)
                    {
                        mAtt = newAtt;
                        mImage = newAtt.GetThumbnail();
                        if (mImage != null)
                        {
                            boDelImage = true;
                        }
                    }
                    else
                    {
                        // With an image already shown, the thumbnail is reloaded only when
                        // AttLocalId differs. The caches are then cleared only if the reload
                        // yields an image.
                        if (newAtt.AttLocalId != mAtt.AttLocalId)
                        {
                            mAtt = newAtt;
                            mImage = newAtt.GetThumbnail();
                            if (mImage != null)
                            {
                                boDelImage = true;
                            }
                        }
                    }
                }

                if (boDelImage)
                {
                    ClearCache();
                }
            }
        }

        private TNDataAttachment mAtt;

        /// <summary>
        /// 标题名称
        /// </summary>
        public string Title
        {
            get { return mTtitle; }
        }
        private string mTtitle;

        /// <summary>
        /// 记事内容  摘要
        /// </summary>
        public string SubContent
        {
            get { return mSubContent; }
        }
        private string mSubContent;

        /// <summary>
        /// 图片（仅供显示）
        /// </summary>
        public Image Image
        {
            get { return mImage; }
        }
        private Image mImage;

        /// <summary>
        /// 时间
        /// </summary>
        public string Time
        {
            get { return mTime; }
        }
        private string mTime;

        #endregion
 
        /// <summary>
        /// 清除图片缓存
        /// </summary>
        public void ClearCache()
        {
            // Dropping both bitmaps makes DrawTNListBoxItem render them again on the next draw.
            mNormalImage = null;
            mSelectedImage = null;
        }
    }

    public class TNListBox : ListBox
    {
        #region 对象
        private Font _titleFont;
        private Font _detailsFont;
        private Font _timeFont;
        private IContainer components;
        private Color _timeColor = Color.FromArgb(0x00, 0x99, 0xe0);
        private Color _detailsColor = Color.FromArgb(0x77, 0x77, 0x77);
        private Color _selectedColor = Color.FromArgb(0xcd, 0xe1, 0xfa);
        private Color _lineColor = Color.FromArgb(0xc8, 0xc8, 0xc8);
        private Color _rectLineColor = Color.FromArgb(0x00, 0xcd, 0xfa);
        #endregion

        #region 构造方法
        public TNListBox()
        {
            InitializeComponent();
            _titleFont = new Font("微软雅黑", 10.5f, FontStyle.Bold);
            _detailsFont = new Font("微软雅黑", 9.0f, FontStyle.Regular);
            _timeFont = new Font("微软雅黑", 7.5f, FontStyle.Regular);
            // ResizeRedraw 当控件大小调整导致客户区无效时 会对控件本身进行重绘
            // AllPaintingInWmPaint 忽略WM_ERASEBKGND消息以减少闪烁
            // OptimizedDoubleBuffer 双缓冲区
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            //双缓冲
            DoubleBuffered = true; 
        }
        #endregion

        #region 重写OnDrawItem画Item项中的内容
        protected override void OnDrawItem(DrawItemEventArgs e)
        { 
            // Skips any index outside the item range, including -1.
            if (Items.Count > 0 && e.Index > -1 && e.Index < Items.Count)
            {
                var item = Items[e.Index] as TNListBoxItem; 
                // The base OnDrawItem is not called, so DrawItem event handlers do not run for
                // this list.
                DrawTNListBoxItem(e, item);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Every cached bitmap was made at the old item size, so all are discarded before the
            // base handler runs.
            foreach (TNListBoxItem item in Items)
            {
                item.ClearCache();
            }

            base.OnSizeChanged(e);
        }
        #endregion

        #region 自定义绘制
        /// <summary>
        /// Subclasses can override this to draw an item differently.
        /// </summary>
        protected virtual void DrawTNListBoxItem(DrawItemEventArgs e, TNListBoxItem item)
        {
            Image img;

            // Selected and normal states keep separate caches, so toggling selection renders each
            // state only once per item.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)//当选中时
            {
                if (item.SelectedImage == null)
                {
                    item.SelectedImage = GetImageCache(e, item);
                }

                img = item.SelectedImage;
            }
            else//当状态各种非热点
            {
                if (item.NormalImage == null)
                {
                    item.NormalImage = GetImageCache(e, item);
                }
                img = item.NormalImage;
            }

            if (img == null)
                return;

            // The bitmap is drawn at its natural size at the item's top-left corner.
            e.Graphics.DrawImage(img, e.Bounds.Location);
        }

        /// <summary>
        /// 获得缓存图画
        /// </summary>
        /// <param name="e"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private Image GetImageCache(DrawItemEventArgs e, TNListBoxItem item)
        {
            //标题区域
            Rectangle titleRectangle = new Rectangle();

            //详情区域
            Rectangle subContentRectangle = new Rectangle();

            //日期区域
            Rectangle dateRectangle = new Rectangle();
            //初始化Image背景
            Image tempImage = new Bitmap(e.Bounds.Width, e.Bounds.Height);
            // The Graphics object is disposed in finally. The bitmap itself is returned and kept
            // by the item as its cache.
            var graphics = Graphics.FromImage(tempImage);
            try
            {
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)//当选中时
                {
                    // The highlight is inset 2 pixels and shrunk by 5, so the outline drawn on it
                    // stays inside the bitmap. For a 300x74 item it covers x 2..297 and y 2..71.
                    Rectangle rect = new Rectangle(2, 2, tempImage.Width - 5, tempImage.Height - 5);
                    //绘制选中的Item小区域
                    graphics.FillRectangle(new SolidBrush(_selectedColor), rect);
                    //绘制选中的Item边框
                    graphics.DrawRectangle(new Pen(_rectLineColor), rect);
                }
                else
                {
                    //绘制非选中的Item小区域
                    graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, tempImage.Width, tempImage.Height));
                }

                if (item.Image != null)
                {
                    int imgWidth = 80;
                    int imgHeight = 66;
                    // The thumbnail is scaled to 80x66 at the right, with a 6-pixel margin and 4
                    // pixels from the top. For a 300x74 item it spans x 214..294 and y 4..70.
                    Rectangle imgRectangle = new Rectangle(tempImage.Width - imgWidth - 6, 4, imgWidth, imgHeight);
                    graphics.DrawImage(item.Image, imgRectangle);

                    // Text runs from x 6 to 6 pixels left of the thumbnail, a width of 214 - 12 =
                    // 202 in the example. The title fills y 3..21 and the date 21..35. The summary
                    // starts at 37 and is 74 - 35 - 6 = 33 high.
                    titleRectangle = new Rectangle(6, 3, imgRectangle.Left-12, 18);
                    dateRectangle = new Rectangle(6, titleRectangle.Bottom, imgRectangle.Left - 12, 14);
                    subContentRectangle = new Rectangle(6, dateRectangle.Bottom + 2, 
                        imgRectangle.Left - 12, tempImage.Height - dateRectangle.Bottom - 6);
                }
                else
                {
                    // Without a thumbnail the text spans the full width less 6 pixels on each
                    // side, 288 for a 300-wide item; the rows are the same.
                    titleRectangle = new Rectangle(6, 3, tempImage.Width - 12, 18);
                    dateRectangle = new Rectangle(6, titleRectangle.Bottom, tempImage.Width - 12, 14);
                    subContentRectangle = new Rectangle(6, dateRectangle.Bottom + 2, 
                        tempImage.Width - 12, tempImage.Height - dateRectangle.Bottom - 6);
                }

                // DrawString wraps and clips each text to its rectangle, so a long title or
                // summary is cut off at its row's edge. A 1-pixel line on the last row then
                // separates the items.
                graphics.DrawString(item.Title, _titleFont, Brushes.Black, titleRectangle);
                graphics.DrawString(item.Time, _timeFont, new SolidBrush(_timeColor), dateRectangle);
                graphics.DrawString(item.SubContent, _detailsFont, new SolidBrush(_detailsColor), subContentRectangle);

                //绘制下划线
                graphics.DrawLine(new Pen(_lineColor), 0, tempImage.Height - 1, tempImage.Width, tempImage.Height - 1);
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }

            return tempImage;
        }
        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
