/*
 * Draws an optional image at a configurable offset inside a small clickable panel and gives hover
 * and press feedback around it. The mouse enter, leave, down and up handlers each set one of two
 * flags and call Refresh, so OnPaint redraws at once. Hovering outlines the image, and holding the
 * left button while hovering fills that outline with translucent blue. The tip text is attached to
 * the panel's own ToolTip on enter and removed on leave.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ZenvaNia.Common.TNControl
{
    public class TNClickPanel : UserControl
    {
        /// <summary>
        /// Owns the ToolTip, so disposing this container in Dispose also disposes the tooltip.
        /// </summary>
        private IContainer components;
        private ToolTip toolTip;

        /// <summary>
        /// Only OnPaint reads these flags, and it shows press feedback only while the pointer is
        /// also over the panel.
        /// </summary>
        private bool mIsMouseEnter;
        private bool mIsMouseDown;
        private string mTip;
        /// <summary>
        /// 图片
        /// </summary>
        private Image mImg;
        private Point mImgLocation = new Point(2, 2);

        #region==属性==
        /// <summary>
        /// Write-only; assigning calls Invalidate to repaint, and null leaves the panel blank with
        /// no hover frame.
        /// </summary>
        public Image Img
        {
            set
            {
                mImg = value;
                this.Invalidate();
            }
        }

        public string Tip { get { return mTip; } set { mTip = value; } }

        /// <summary>
        /// Changing the location does not invalidate, so the new offset shows at the next repaint.
        /// </summary>
        public Point ImgLocation
        {
            get
            {
                return mImgLocation;
            }
            set
            {
                mImgLocation = value;
            }
        }

        /// <summary>
        /// 是否设置为气泡式
        /// </summary>
        public bool TipIsBalloon
        {
            // toolTip is created by InitializeComponent in the constructor, so this property works
            // right after construction.
            get { return toolTip.IsBalloon; }
            set { toolTip.IsBalloon = value; }
        }
        #endregion


        public TNClickPanel()
        {
            this.InitializeComponent();
            this.Init();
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
            this.components = new Container();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            this.toolTip.AutomaticDelay = 100;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "TNClickPanel";
            this.Size = new Size(24, 24);
            this.ResumeLayout(false);
        }

        private void Init()
        {
            mIsMouseEnter = false;
            mIsMouseDown = false;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            mIsMouseEnter = true;

            this.Refresh();
            // A null or empty tip leaves the tooltip untouched, so no empty tooltip is shown.
            if (!string.IsNullOrEmpty(mTip))
            {
                toolTip.SetToolTip(this, mTip);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mIsMouseEnter = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(mTip))
            {
                // RemoveAll clears every association on this panel's own ToolTip instance, which
                // serves only this control.
                toolTip.RemoveAll();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                mIsMouseDown = true;
                this.Refresh();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                mIsMouseDown = false;
                this.Refresh();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            if (mImg != null)
            {
                graphics.DrawImage(mImg, mImgLocation);
            }

            if (mIsMouseEnter && mImg != null)
            {
                // The frame extends one pixel past each side of the image: with location (2,2) and
                // a 20x20 image it starts at (1,1) with size 22x22.
                Rectangle rect = new Rectangle(new Point(mImgLocation.X - 1, mImgLocation.Y - 1)
                    , new Size(mImg.Size.Width + 2, mImg.Height + 2));

                if (mIsMouseDown)
                {
                    Color color = Color.FromArgb(90, Color.DodgerBlue);
                    graphics.FillRectangle(new SolidBrush(color), rect);
                }
                else
                {
                    graphics.DrawRectangle(new Pen(Color.FromArgb(97, 247, 255)), rect);
                }
            }
        }
    }
}
