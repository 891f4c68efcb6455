/*
 * A base form with no system border. Derived forms hand it their own panels to act as the close,
 * minimize and maximize buttons, and they call MoveForm from a title area's mouse-move handler to
 * drag the window. Size changes are watched to detect a change of window state, which swaps the
 * maximize button's image and removes the padding while maximized. Painting draws a one-pixel blue
 * frame around the client area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 无边框窗体基类：自绘的最小化、最大化、关闭按钮，标题区拖动，1像素边框。
    /// </summary>
    public class FrmBase : Form
    {
        private TNPanel m_BtnMax;
        private int m_Padding;
        /// <summary>
        /// The cursor's last screen position during a left-button drag; Empty means no drag is in
        /// progress.
        /// </summary>
        private Point m_MovePoint = Point.Empty;
        /// <summary>
        /// The last WindowState seen, compared in OnSizeChanged to notice when the state has
        /// changed.
        /// </summary>
        private FormWindowState m_WindowState;

        public FrmBase()
        {
            FormBorderStyle = FormBorderStyle.None;
            m_WindowState = WindowState;
        }

        public void SetCloseButton(TNPanel btn, string imgName)
        {
            btn.Init(imgName, 3, -1, 24);
            btn.Click += delegate { Close(); };
        }

        /// <summary>
        /// padding 为窗体还原时的内边距，最大化时去掉。
        /// </summary>
        public void SetMaxButton(TNPanel btn, int padding)
        {
            m_BtnMax = btn;
            m_Padding = padding;
            btn.Click += btnMax_Click;
            // Applied at once so the image and padding match the current state before any resize.
            SetMaxState();
        }

        public void SetMinButton(TNPanel btn)
        {
            btn.Init("sysmenu_min", 3, -1, 21);
            btn.Click += delegate { WindowState = FormWindowState.Minimized; };
        }

        /// <summary>
        /// 在标题区的MouseMove中调用：按住左键时随鼠标移动窗体。
        /// </summary>
        public void MoveForm(MouseEventArgs e)
        {
            Point p = Control.MousePosition;
            // The first move event after pressing only records the cursor; later events shift the
            // form by the difference, so moving from (100,50) to (105,48) moves it 5 right and 2
            // up.
            if (e.Button == MouseButtons.Left && WindowState == FormWindowState.Normal && m_MovePoint != Point.Empty)
            {
                Location = new Point(Location.X + p.X - m_MovePoint.X, Location.Y + p.Y - m_MovePoint.Y);
            }
            // Releasing the button resets the anchor, so the next drag starts fresh and does not
            // jump.
            m_MovePoint = e.Button == MouseButtons.Left ? p : Point.Empty;
        }

        protected void btnMax_Click(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Normal;
            }
            else
            {
                // Limits the maximized bounds to the screen's working area so the borderless form
                // leaves the taskbar visible.
                MaximizedBounds = Screen.FromControl(this).WorkingArea;
                WindowState = FormWindowState.Maximized;
            }
        }

        protected virtual void OnWindowStateChanged(EventArgs e)
        {
            SetMaxState();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (m_WindowState != WindowState)
            {
                m_WindowState = WindowState;
                OnWindowStateChanged(EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(0, 148, 243), ButtonBorderStyle.Solid);
        }

        private void SetMaxState()
        {
            if (m_BtnMax == null)
            {
                return;
            }
            bool max = WindowState == FormWindowState.Maximized;
            m_BtnMax.Init(max ? "sysmenu_restore" : "sysmenu_max", 3, -1, max ? 23 : 22);
            Padding = new Padding(max ? 0 : m_Padding);
        }
    }
}
