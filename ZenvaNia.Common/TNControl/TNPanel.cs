/*
 * Draws a button-like panel from a horizontal strip of equal-width state images taken from
 * TNSkin.S, optionally with centered, positioned or boxed text. Mouse overrides move the State
 * property between Normal, MouserEnter and Pressed. The State setter raises a cancelable
 * StateChangeing before a change and StateChanged after it, and every change repaints. An Init
 * overload must run first: it records the image name and frame count, loads the strip and computes
 * the frame size, and may register the panel with TNSkin.S so ChangeSkin can reload it.
 * CanSelected turns Pressed into a sticky selected state instead of a momentary one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Framework;
using System.Runtime.InteropServices;
using ZenvaNia.Common.Res;


namespace ZenvaNia.Common.TNControl
{
    public class TNPanel : UserControl, IChangeSkin
    {
        /// <summary>
        /// The whole image strip; null until InitPic finds an image under the configured name, and
        /// while null OnPaint falls back to the base painting.
        /// </summary>
        private Image m_Img;
        private EButtonState m_State;
        /// <summary>
        /// When true, a click leaves the panel Pressed after the mouse leaves, so it acts as a
        /// selection; when false, Pressed lasts only while the button is held.
        /// </summary>
        private bool m_CanSelected;

        private string m_Tip;
        private ToolTip m_Tooltip;

        private TNButtonInfo m_ButtonInfo;

        private int m_TextKey;
        private int m_TipKey;

        public event EventHandler StateChanged;
        public event EventHandler<CancelEventArgs> StateChangeing;

        public TNButtonInfo ButtonInfo
        {
            get { return m_ButtonInfo; }
        }

        public bool CanSelected
        {
            get { return m_CanSelected; }
            set { m_CanSelected = value; }
        }

        public EButtonState State
        {
            get { return m_State; }
            // A disabled panel ignores every state request. Setting the current value again only
            // repaints and raises no events.
            set
            {
                if (!Enabled)
                {
                    return;
                }
                if (m_State != value)
                {
                    CancelEventArgs args = new CancelEventArgs(false);
                    if (StateChangeing != null)
                    {
                        // Handlers get the proposed new state as the sender, not this panel, and
                        // can veto the change through args.Cancel.
                        StateChangeing(value, args);
                    }
                    if (args.Cancel)
                    {
                        return;
                    }
                    // The field changes only after no handler cancelled, so StateChanged always
                    // reports a state that was actually applied.
                    m_State = value;
                    Invalidate();
                    if (StateChanged != null)
                    {
                        StateChanged(this, EventArgs.Empty);
                    }
                }
                else
                {
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// 执行EButtonState.MouseLeave 事件中，如果该控件选中状态当状态是选中时，会屏蔽掉转换事件到EButtonState.Normal 由于是选中状态，需要先行
        /// 更改选中状态为False，在更改State 状态。
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                if (value != Enabled)
                {
                    // A non-selectable panel is put back to Normal through the field, so no
                    // StateChangeing or StateChanged is raised. A selectable panel keeps its state
                    // across enable and disable.
                    if (!CanSelected)
                    {
                        m_State = EButtonState.Normal;
                    }
                    base.Enabled = value;
                    Invalidate();
                }
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Repaints only on a real change, because the text is drawn by OnPaint rather than
                // by the base control.
                if (value != base.Text)
                {
                    base.Text = value;
                    Invalidate();
                }
            }
        }

        public TNPanel()
        {
            // Full custom painting into a double buffer, repainted on every resize, so frame and
            // text positions are always redrawn for the current size.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
            m_Tooltip = new ToolTip();
            m_ButtonInfo = new TNButtonInfo();
            m_Img = null;
            m_CanSelected = false;
            m_State = EButtonState.Normal;
            m_Tip = "";
        }

        ~TNPanel()
        {
            // Removes the panel from the skin list that the first two Init overloads may have
            // added it to.
            TNSkin.S.Remove(this);
        }




        /// <summary>
        /// 初始化基本设置
        /// </summary>
        /// <param name="name">切换图片的前缀名</param>
        /// <param name="len">图片个数</param>
        /// <param name="textKey">显示文本Key在组件资源中的Key</param>
        /// <param name="tipKey">显示悬浮文本Key在组件资源中的Key</param>
        public void Init(string name, int len, int textKey = -1, int tipKey = -1)
        {
            m_ButtonInfo.Len = len;
            m_ButtonInfo.ImgName = name;
            m_CanSelected = false;
            m_TipKey = tipKey;
            m_TextKey = textKey;
            // Text and tip come from the R.Word table by key. The tooltip is attached only when
            // the looked-up tip is non-empty.
            m_Tip = R.Word[tipKey];
            // Sets base.Text directly, so the Text override's own repaint is skipped; the
            // Invalidate at the end covers it.
            base.Text = R.Word[textKey];
            if (!string.IsNullOrEmpty(m_Tip))
            {
                m_Tooltip.SetToolTip(this, m_Tip);
            }
            // Only skinnable buttons join TNSkin.S. Without this, ChangeSkin on this panel is
            // never triggered by the skin list.
            if (m_ButtonInfo.CanChangeSkin)
            {
                TNSkin.S.Add(this);
            }
            InitPic();
            Invalidate();
        }
        /// <summary>
        /// 初始化基本设置
        /// </summary>
        /// <param name="name">切换图片的前缀名</param>
        /// <param name="len">图片个数</param>
        /// <param name="textKey">显示文本Key在组件资源中的Key</param>
        /// <param name="tipKey">显示悬浮文本Key在组件资源中的Key</param>
        public void Init(string name, int len, int textKey, int tipKey, Point txtLocation, bool canSelected = true)
        {
            m_ButtonInfo.Len = len;
            m_ButtonInfo.ImgName = name;
            m_CanSelected = canSelected;
            // This point is used in OnPaint only while TextRect has zero width. The value (-1, -1)
            // there means the text is centered.
            m_ButtonInfo.TextLocation = txtLocation;
            m_TipKey = tipKey;
            m_TextKey = textKey;
            m_Tip = R.Word[tipKey];
            base.Text = R.Word[textKey];
            if (!string.IsNullOrEmpty(m_Tip))
            {
                m_Tooltip.SetToolTip(this, m_Tip);
            }
            if (m_ButtonInfo.CanChangeSkin)
            {
                TNSkin.S.Add(this);
            }
            InitPic();
            Invalidate();
        }
        /// <summary>
        /// 初始化基本设置
        /// </summary>
        /// <param name="name">切换图片的前缀名</param>
        /// <param name="len">图片个数</param>
        /// <param name="text">显示文本</param>
        /// <param name="tip">悬浮文本</param>
        /// <param name="rect">文本区域</param>
        public void Init(string name, int len, string text, string tip, Rectangle rect)
        {
            m_ButtonInfo.Len = len;
            m_ButtonInfo.ImgName = name;
            m_CanSelected = false;
            // A rect with positive width takes priority over TextLocation when drawing. This
            // overload never registers with TNSkin.S.
            m_ButtonInfo.TextRect = rect;
            m_TipKey = -1;
            m_TextKey = -1;
            m_Tip = tip;
            base.Text = text;
            if (!string.IsNullOrEmpty(m_Tip))
            {
                m_Tooltip.SetToolTip(this, m_Tip);
            }
            InitPic();
            Invalidate();
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_Img != null)
            {

                try
                {
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // x picks the frame in the strip. Pressed uses frame 2, any other enabled
                    // state uses its enum value, and a disabled panel uses frame 3.
                    int x = 0;
                    if (Enabled)
                    {
                        if (m_State == EButtonState.Pressed)
                        {
                            x = 2;
                        }
                        else
                        {
                            x = (int)m_State;
                        }
                    }
                    else
                    {
                        x = 3;
                    }
                    // Clamps the frame to the last one. For example, with Len 3 a disabled panel
                    // asks for frame 3, gets frame 2, and so looks pressed.
                    if (x > m_ButtonInfo.Len - 1)
                    {
                        x = m_ButtonInfo.Len - 1;
                    }
                    // Copies one frame from the strip. With a 120-pixel-wide strip and Len 4 each
                    // frame is 30 wide, so frame 3 is taken from x = 90.
                    e.Graphics.DrawImage(m_Img, new Rectangle(m_ButtonInfo.ImgLocation, m_ButtonInfo.ImgMinSize),
                        new Rectangle(new Point(x * m_ButtonInfo.ImgMinSize.Width, 0), m_ButtonInfo.ImgMinSize),
                        GraphicsUnit.Pixel);
                    if (!string.IsNullOrEmpty(Text))
                    {
                        if (m_ButtonInfo.TextRect.Width > 0)
                        {
                            e.Graphics.DrawString(Text, Font,
                                new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText),
                                m_ButtonInfo.TextRect);
                        }
                        else if (m_ButtonInfo.TextLocation == new Point(-1, -1))
                        {
                            // Anti-aliased text is drawn centered in the whole client area when no
                            // text box or fixed position is set.
                            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, Width, Height),
                                Enabled ? ForeColor : SystemColors.GrayText,
                                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                        }
                        else
                        {
                            e.Graphics.DrawString(Text, Font, new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText),
                                m_ButtonInfo.TextLocation);
                        }
                    }
                }
                catch (Exception ee)
                {
                    // Paint errors are written to the console instead of propagating, so a bad
                    // image or size does not crash the window.
                    Console.WriteLine(ee.Message);
                }
            }
            else
            {
                base.OnPaint(e);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Hover is applied only from the state whose value is 0, so a selected (Pressed) panel
            // is not downgraded on re-entry.
            if (Enabled && (int)m_State == 0)
            {
                State = EButtonState.MouserEnter;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (Enabled && m_CanSelected)
            {
                // The click is what selects a selectable panel. Non-selectable panels are pressed
                // in OnMouseDown instead.
                State = EButtonState.Pressed;
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (Enabled)
            {
                // A selected panel stays Pressed on leave; every other enabled state returns to
                // Normal.
                if (m_State != EButtonState.Pressed || !m_CanSelected)
                {
                    State = EButtonState.Normal;
                }
            }

            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!m_CanSelected)
            {
                // Non-selectable panels show Pressed only while the button is held. OnMouseUp then
                // restores MouserEnter or Normal.
                State = EButtonState.Pressed;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!m_CanSelected)
            {
                // Finds the window under the cursor in screen coordinates to tell a release over
                // this panel from one after dragging off it.
                IntPtr hSrceen = WindowFromPoint(Control.MousePosition);
                if (hSrceen != IntPtr.Zero)
                {
                    Control con = Control.FromHandle(hSrceen);
                    if (con != null)
                    {
                        if (con.Equals(this))
                        {
                            if (!m_CanSelected)
                            {
                                // Still under the cursor, so the panel goes back to the hover
                                // frame. base.OnMouseUp runs here once before the early return.
                                State = EButtonState.MouserEnter;
                                base.OnMouseUp(e);
                            }
                            return;
                        }
                    }
                }
                // Released elsewhere, or no managed control under the cursor, so the panel drops
                // to Normal.
                State = EButtonState.Normal;
            }
            base.OnMouseUp(e);
        }

        public virtual void ChangeSkin()
        {
            // Reloads the strip from TNSkin.S under the same name and repaints. Panels set up
            // without skin support ignore the call.
            if (m_ButtonInfo.CanChangeSkin)
            {
                InitPic();
                Invalidate();
            }
        }




        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // TNPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "TNPanel";
            ResumeLayout(false);

        }

        private void InitPic()
        {
            // The frame width is the strip width divided by Len in integer division, with any
            // leftover pixels dropped. Len must be nonzero. If the lookup gives null, the old
            // ImgMinSize is kept.
            m_Img = TNSkin.S[m_ButtonInfo.ImgName];
            if (m_Img != null)
            {
                m_ButtonInfo.ImgMinSize = new Size(m_Img.Width / m_ButtonInfo.Len, m_Img.Height);
            }
        }

        /// <summary>
        /// Returns the handle of the window at a screen point, or zero when there is none.
        /// </summary>
        [DllImport("user32.dll ", EntryPoint = "WindowFromPoint")]
        private static extern IntPtr WindowFromPoint(Point pt);
    }
}
