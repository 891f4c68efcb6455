/*
 * Draws a coloured strip with a small triangle across the middle of the control and makes it a
 * clickable collapse button. OnPaint computes the strip rectangle into mRect. OnMouseMove
 * hit-tests the pointer against that saved rectangle, switching between a hand cursor with a
 * tooltip and the split cursor. OnMouseClick raises CollapsedEvent while the hand cursor is
 * showing. OnMouseEnter and OnResize invalidate, so mRect is recomputed for the current size
 * before it is hit-tested.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Base.TNControl
{
    public class TNSplitContainer : SplitContainer
    {
        #region 全局变量
        //拉伸点的长度,默认为22,可设置
        private int mClickLen = 22;
        //单击后触发的事件
        public event EventHandler CollapsedEvent;
        //保存单击点的区域
        private Rectangle mRect = new Rectangle();
        #endregion
        ToolTip mToolTip;

        private IContainer components;

        public TNSplitContainer()
        {
            InitializeComponent();
            // Set through base, which skips the clamping override below; 50x50 is the same floor
            // that override enforces.
            base.MinimumSize = new Size(50, 50);
            SplitterWidth = 6;

            // The balloon tip appears 200 ms after hovering and stays up for 3 seconds.
            mToolTip=new ToolTip();
            mToolTip.IsBalloon = true;
            mToolTip.InitialDelay = 200;
            mToolTip.AutoPopDelay = 3000;
           
        }

        #region 设置中间条的颜色

        /// <summary>
        /// 默认为AliceBlue,渐变开始色
        /// </summary>
        public Color ClickColor = Color.AliceBlue;
        /// <summary>
        /// 默认为Black,渐变结束色
        /// </summary>
        public Color DarkClickColor = Color.Black; 
  
        #endregion

        #region 设置最小宽度
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                Size temp = value;//若要修改属性里的值，只能采取间接手段
                // Each dimension is raised to at least 50 on its own, so 20x80 becomes 50x80.
                if (temp.Width < 50)
                    temp.Width = 50;
                if (temp.Height < 50)
                    temp.Height = 50;
                base.MinimumSize = temp;
            }
        }
        #endregion

        #region 设置SplitContainer伸出按钮点的区域及大小
        /// <summary>
        /// 拉伸点的长度,最小为10，最长为40,默认为22
        /// </summary>
        public int MClickLen
        {
            get
            {
                return mClickLen;
            }
            set
            {
                // Out-of-range values are clamped, not rejected: 5 becomes 10 and 60 becomes 40.
                // The new length takes effect on the next paint, since nothing here invalidates.
                mClickLen = value;
                if (mClickLen < 10)
                    mClickLen = 10;
                else if (mClickLen > 40)
                    mClickLen = 40;
            }
        }
        #endregion

        #region 重构OnPaint方法
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Point[] points = new Point[0];
            switch (Orientation)
            {
                case Orientation.Vertical:
                    // The strip is centred on the control height. For a 200-high control and length 22
                    // it spans y 89..111, and the arrow points left from the control's left edge with
                    // its base at y 97..103 on the right edge.
                    mRect = new Rectangle(new Point(ClientRectangle.X, (ClientRectangle.Height - mClickLen) / 2), new Size(ClientRectangle.Width, mClickLen));
                    points = new[] { new Point(ClientRectangle.X, ClientRectangle.Height / 2),
                   new Point(ClientRectangle.Right,ClientRectangle.Height/2-3) ,
                   new Point(ClientRectangle.Right,ClientRectangle.Height/2+3)};
                    break;
                // For a 300-wide control and length 22, the strip spans x 139..161 over the full
                // height. The triangle's apex sits at (150, top) and its base at x 147..153 on the
                // bottom edge, so it points up.
                case Orientation.Horizontal:
                    mRect = new Rectangle(new Point((ClientRectangle.Width - mClickLen) / 2, ClientRectangle.Y), new Size(mClickLen, ClientRectangle.Height));
                    points = new[] { new Point(ClientRectangle.Width / 2, ClientRectangle.Y),
                   new Point(ClientRectangle.Width/2-3,ClientRectangle.Bottom) ,
                   new Point(ClientRectangle.Width/2+3,ClientRectangle.Bottom)};
                    break;
            }
            // mRect is kept for OnMouseMove. Until the first paint it is empty, so no point counts
            // as a hit.
            e.Graphics.FillRectangle(new SolidBrush(ClickColor), mRect);
            e.Graphics.FillPolygon(new SolidBrush(DarkClickColor), points);
        }
        #endregion

        #region 重构OnMouseLeave方法
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving resets the cursor and clears the tooltip, so the next entry starts from the
            // default state.
            Cursor = Cursors.Default;
            mToolTip.RemoveAll();
        }
        #endregion

        #region 重构OnMouseMove方法
        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool boFind = false; 
            switch (Orientation)
            {
                case Orientation.Vertical:
                    // Only the coordinate along the strip's length is tested, with strict bounds.
                    // In vertical orientation any x inside the 89..111 band counts, but y values
                    // of exactly 89 or 111 do not.
                    if (mRect.Top < e.Y && e.Y < mRect.Bottom)
                        boFind = true;
                    else
                        boFind = false;
                    break;
                case Orientation.Horizontal:
                    if (mRect.Left < e.X && e.X < mRect.Right)
                        boFind = true;
                    else
                        boFind = false;
                    break;
            }
            if (boFind)
            {
                // The tooltip is set only when the cursor changes to the hand, not on every move
                // inside the strip.
                if (Cursor != Cursors.Hand)
                {
                   Cursor = Cursors.Hand;
                   mToolTip.SetToolTip(this, "折叠列表");
                }
            }
            else
            {
                // Outside the strip the cursor becomes the vertical split cursor in either
                // orientation, and the tooltip is cleared on every move.
                if (Cursor != Cursors.VSplit)
                {
                    Cursor = Cursors.VSplit;
                }
                mToolTip.RemoveAll();
            }
            base.OnMouseMove(e);
        }
        #endregion

        #region 重构OnMouseEnter方法
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Repainting on entry refreshes mRect before the pointer is tested.
            Invalidate();
        }
        #endregion

        #region 重构OnMouseClick方法
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // A click counts only if the last mouse move left the hand cursor showing. The event
            // is raised with a null sender and null arguments.
            if (Cursor == Cursors.Hand && CollapsedEvent != null)
                CollapsedEvent(null, null);
        }
        #endregion

        #region 重构OnResize方法
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The strip position depends on the control's size, so a resize must repaint to move
            // mRect.
            Invalidate();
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
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
