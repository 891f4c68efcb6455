/*
 * An owner-drawn button that paints one cell of a horizontal strip image, choosing the cell from
 * its enabled, focus and state values. Mouse handlers move the button between states through the
 * State setter, which raises a cancelable event before the change and a notification after it,
 * then repaints. Init must run before the image appears: it stores the strip name and cell count,
 * loads captions and the tooltip from R.Word, and registers with TNSkin.S when skinning is on.
 * ChangeSkin reloads the image from that registry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ZenvaNia.Common.Framework;
using System.Runtime.InteropServices;
using ZenvaNia.Common.Res;
using System.ComponentModel;
namespace ZenvaNia.Common.TNControl
{
    public class TNButton : Button, IChangeSkin
    {
        private Image m_Img;
        /// <summary>
        /// Used by OnMouseUp to find which window is under the cursor when the button is released.
        /// </summary>
        [DllImport("user32.dll ", EntryPoint = "WindowFromPoint")]
        private static extern IntPtr WindowFromPoint(Point pt);
        private EButtonState m_State;
        private bool m_CanSelected;
        private string m_Tip;
        private ToolTip m_Tooltip;
        private TNButtonInfo m_ButtonInfo;
        public event EventHandler StateChanged;
        public event EventHandler<CancelEventArgs> StateChangeing;
        private int m_TextKey;
        private int m_TipKey;
        /// <summary>
        /// Returns the live TNButtonInfo object, so callers can set fields such as CanChangeSkin or
        /// ImgLocation before calling Init.
        /// </summary>
        public TNButtonInfo ButtonInfo
        {
            get { return m_ButtonInfo; }
        }

        /// <summary>
        /// When true the button stays Pressed after a click, like a toggle. When false it returns
        /// to Normal or MouserEnter as the mouse moves.
        /// </summary>
        public bool CanSelected
        {
            get { return m_CanSelected; }
            set { m_CanSelected = value; }
        }

        public EButtonState State
        {
            get { return m_State; }
            // Ignored while disabled or when the value is unchanged. StateChangeing receives the
            // proposed state as its sender, and any handler can set Cancel to keep the old state.
            set
            {
                if (!Enabled)
                    return;
                if (m_State != value)
                {
                    System.ComponentModel.CancelEventArgs e = new CancelEventArgs(false);
                    if (StateChangeing != null)
                        StateChangeing(value, e);
                    if (e.Cancel)
                        return;
                    m_State = value;
                    this.Invalidate();
                    if (StateChanged != null)
                        StateChanged(this, new EventArgs());
                }
            }
        }
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // A non-selectable button is reset to Normal through the field rather than through
                // State, because the State setter ignores writes while disabled and would not fire
                // StateChanged here.
                if (value != base.Enabled)
                {
                    if (!CanSelected)
                        m_State = EButtonState.Normal;
                    base.Enabled = value;
                    this.Invalidate();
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
                // The button repaints only when the text really changes, since OnPaint draws the
                // text itself.
                if (value != base.Text)
                {
                    base.Text = value;
                    this.Invalidate();
                }
            }
        }
        public TNButton()
        {
            // UserPaint together with AllPaintingInWmPaint and DoubleBuffer hands all drawing to
            // OnPaint and avoids flicker during redraws.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Selectable, true);
            UpdateStyles();
            m_Tooltip = new ToolTip();
            m_ButtonInfo = new TNButtonInfo();
            m_Img = null;
            m_CanSelected = false;
            m_State = EButtonState.Normal;
            m_Tip = "";
        }
        /// <summary>
        /// Removes this button from the skin registry that Init may have added it to.
        /// </summary>
        ~TNButton()
        {
            TNSkin.S.Remove(this);
        }
        /// <summary>
        /// textKey and tipKey are looked up in R.Word. The tooltip is attached only when the
        /// looked-up text is not empty.
        /// </summary>
        public void Init(string name,int len,int textKey=-1,int tipKey=-1,bool canSelected=false)
        {
            m_ButtonInfo.Len = len;
            m_ButtonInfo.ImgName = name;
            m_CanSelected = canSelected;
            m_TipKey = tipKey;
            m_TextKey = textKey;
            m_Tip = R.Word[tipKey];
            base.Text = R.Word[textKey];
            if (!string.IsNullOrEmpty(m_Tip))
                m_Tooltip.SetToolTip(this, m_Tip);
            if (m_ButtonInfo.CanChangeSkin)
                TNSkin.S.Add(this);
            InitPic();
            this.Invalidate();
        }
        /// <summary>
        /// Same as the other Init, but it also sets a fixed text position, which turns off centered
        /// text in OnPaint.
        /// </summary>
        public void Init(string name, int len, int textKey, int tipKey, Point txtLocation, bool canSelected = false)
        {
            m_ButtonInfo.Len = len;
            m_ButtonInfo.ImgName = name;
            m_CanSelected = canSelected;
            m_ButtonInfo.TextLocation = txtLocation;
            m_TipKey = tipKey;
            m_TextKey = textKey;
            m_Tip = R.Word[tipKey];
            base.Text = R.Word[textKey];
            if (!string.IsNullOrEmpty(m_Tip))
                m_Tooltip.SetToolTip(this, m_Tip);
            if (m_ButtonInfo.CanChangeSkin)
                TNSkin.S.Add(this);
            InitPic();
            this.Invalidate();
        }
        private void InitPic()
        {
            // Each cell is the strip width divided by Len, using integer division. For example, a
            // 203-pixel strip with Len 4 gives 50-pixel cells.
            m_Img = TNSkin.S[m_ButtonInfo.ImgName];
            if (m_Img != null)
                m_ButtonInfo.ImgMinSize = new Size(m_Img.Width / m_ButtonInfo.Len, m_Img.Height);
        }
        /// <summary>
        /// The cell order is normal at 0, focused at 1, pressed at 2 and disabled at 3, and in any
        /// other case the state's integer value is used. The index is clamped to Len-1, so a 3-cell
        /// strip shows cell 2 when disabled.
        /// </summary>
        private int GetState()
        {
            int i = 0;
            if (Enabled)
            {
                if (m_State == EButtonState.Pressed)
                {
                    i = 2;
                }else if (Focused && TabStop)
                {
                    i = 1;
                }
                else
                    i = (int)m_State;

            }
            else
                i = 3;

            if (i > m_ButtonInfo.Len - 1)
                i = m_ButtonInfo.Len - 1;
            return i;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Without a strip image the control falls back to the standard button drawing.
            if (m_Img == null)
            {
                base.OnPaint(e);
                return;
            }
            int i = GetState();
            try
            {
                e.Graphics.SmoothingMode =System.Drawing.Drawing2D.SmoothingMode.HighQuality;//高质量,低速度
                e.Graphics.Clear(SystemColors.Control);//清除
                // The source x is the cell index times the cell width. For example, a disabled
                // button with 50-pixel cells draws from x=150.
                e.Graphics.DrawImage(m_Img, new Rectangle(m_ButtonInfo.ImgLocation, m_ButtonInfo.ImgMinSize), new Rectangle(new Point(i * m_ButtonInfo.ImgMinSize.Width, 0), m_ButtonInfo.ImgMinSize), GraphicsUnit.Pixel);
                if (!string.IsNullOrEmpty(Text))
                {
                    // A TextLocation of (-1,-1) means no position was set, so the text is centered
                    // in the whole control.
                    if (m_ButtonInfo.TextLocation == new Point(-1, -1))
                    {
                        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        TextRenderer.DrawText(e.Graphics, Text, this.Font, new Rectangle(0, 0, Width, Height), Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                    else
                        e.Graphics.DrawString(Text, this.Font, new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText), m_ButtonInfo.TextLocation);
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are only written to the console, so a failed paint leaves the
                // cleared background.
                Console.WriteLine(ex.Message);
            }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            // Only a Normal button changes on hover, so a latched Pressed selectable button keeps
            // its look.
            if(Enabled && m_State==EButtonState.Normal)
                this.State = EButtonState.MouserEnter;
            base.OnMouseEnter(e);
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if(Enabled && m_CanSelected)
                this.State = EButtonState.Pressed;
            base.OnMouseClick(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            // Selectable buttons keep their state when the mouse leaves, so a toggled button stays
            // Pressed.
            if(Enabled && !m_CanSelected)
                this.State = EButtonState.Normal;
            base.OnMouseLeave(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // No Enabled check is needed here, because the State setter already ignores writes on
            // a disabled button.
            if(!m_CanSelected)
               this.State = EButtonState.Pressed;
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!m_CanSelected)
            {
                // If the release happens over this button it goes back to the hover look, and
                // otherwise to Normal, so dragging off before release leaves no pressed image.
                // Selectable buttons skip this test and keep Pressed.
                IntPtr wnd = WindowFromPoint(Control.MousePosition);
                if (wnd != IntPtr.Zero)
                {
                    Control ctr = Control.FromHandle(wnd);
                    if (ctr != null && ctr.Equals(this))
                    {
                        if (!m_CanSelected)
                        {
                            this.State = EButtonState.MouserEnter;
                            base.OnMouseUp(e);
                        }
                        return;
                    }
                }
                this.State = EButtonState.Normal;
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// This is what the skin registry calls. It reloads the strip image only for buttons with
        /// CanChangeSkin set.
        /// </summary>
        public virtual void ChangeSkin()
        {
            if (m_ButtonInfo.CanChangeSkin) {
                InitPic();
                this.Invalidate();
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "TNButton";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Layout data for one button's strip image and caption. Fields are public and are read in
    /// OnPaint.
    /// </summary>
    public class TNButtonInfo
    {
        public string ImgName;
        /// <summary>
        /// Size of a single cell. It is computed in InitPic and is also used as the drawn size.
        /// </summary>
        public Size ImgMinSize;
        /// <summary>
        /// Number of cells in the strip. The default is 4, one for each index that GetState can
        /// return.
        /// </summary>
        public int Len;
        /// <summary>
        /// Where the cell is drawn inside the control.
        /// </summary>
        public Point ImgLocation;
        public bool CanChangeSkin;
        public Point TextLocation;
        public Rectangle TextRect;
        public TNButtonInfo()
        {
            ImgName = "";
            Len = 4;
            CanChangeSkin = false;
            ImgMinSize = new Size(0, 0);
            ImgLocation = new Point(0, 0);
            // (-1,-1) is the marker OnPaint checks to center the text.
            TextLocation = new Point(-1, -1);
            TextRect = new Rectangle();
        }
    }
}
