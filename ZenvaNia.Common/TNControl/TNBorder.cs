/*
 * Paints one edge of a window frame by stretching a skin image into a strip along the top, bottom,
 * left or right side of the panel. Init takes the image from TNSkin.S by key, stores the edge,
 * thickness and percentage, then invalidates. OnPaint recomputes the target rectangle from the
 * current size on every paint, and falls back to ordinary panel painting while no image is set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ZenvaNia.Common.Framework;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 表示窗体的边框组件,必须和窗体边框大小一致,且依附在边框上
    /// </summary>
    public class TNBorder : Panel
    {
        private string m_ImgKey;
        private Image m_Img;
        private int m_Position;
        private int m_Per;
        private int m_Border;
        private IContainer components;

        public TNBorder()
        {
            InitializeComponent();
            // ResizeRedraw is needed because the drawn strip is computed from Width and Height, so
            // any resize must repaint the whole control.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }

        /// <summary>
        /// 初始化控件的一些属性
        /// </summary>
        /// <param name="imgKey">边框的图片资源的唯一值</param>
        /// <param name="position">位置</param>
        /// <param name="border">边宽</param>
        /// <param name="per">绘制图片所占的整个边框的比例</param>
        public void Init(string imgKey, int position, int border = 1, int per = 100)
        {
            // position picks the edge: 1 top, 2 bottom, 3 left, and any other value the right
            // edge. per is the share of that edge's length the strip covers, centred on it.
            m_ImgKey = imgKey;
            m_Img = TNSkin.S[imgKey];
            m_Border = border;
            m_Position = position;
            m_Per = per;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_Img != null)
            {
                int w = 0;
                int h = 0;

                Rectangle rect = new Rectangle();
                int len, len2;
                #region 计算需要绘制的图片矩形大小和位置.

                switch (m_Position)
                {
                    case 1:    //上边框
                    case 2:    //下边框
                        w = Width;
                        h = m_Border;
                        len = this.Width * m_Per / 100;
                        // Example: Width 400 and per 50 give len 200 and x = (400 - 200) / 2 =
                        // 100; the bottom edge uses y = Height - border instead of 0.
                        rect = new Rectangle((this.Width - len) / 2, m_Position == 1 ? 0 : this.Height - h, len, h);
                        break;
                    case 3:    //左边框
                    case 4:    //右边框
                    default:
                        w = m_Border;
                        h = Height;
                        len2 = this.Height * m_Per / 100;
                        // Vertical edges mirror this: x is 0 for the left edge and Width - border
                        // otherwise, and the strip is centred vertically.
                        rect = new Rectangle(m_Position == 3 ? 0 : this.Width - w, (this.Height - len2) / 2, w, len2);
                        break;
                }
                #endregion

                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.HighQuality;
                ImageAttributes imageAttr = new ImageAttributes();
                // TileFlipXY mirrors the image at its edges, so scaling does not blend the strip's
                // outer pixels with transparent surroundings.
                imageAttr.SetWrapMode(WrapMode.TileFlipXY);
                g.DrawImage(m_Img, rect, 0f, 0f, m_Img.Width, m_Img.Height, GraphicsUnit.Pixel, imageAttr);
            }
            else
            {
                base.OnPaint(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "TNBorder";
            Size = new Size(504, 38);
            ResumeLayout(false);
        }
    }
}
