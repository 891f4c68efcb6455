/*
 * Renders a tab-like item showing a title and a small close button, both drawn from skin images
 * looked up by key. State selects one of three side-by-side frames of the background strip, and
 * CloseState selects one of two frames of the close strip. OnPaint composes background, close
 * button and title into an off-screen bitmap before copying it to the screen. Mouse enter and
 * leave move State between Normal and MouserEnter but keep Pressed, and mouse movement toggles the
 * close highlight as the pointer crosses the close-button rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZenvaNia.Common.Framework;

namespace ZenvaNia.Common.TNControl
{
    public class TNLabelItem : UserControl
    {
        private const string LabelItemKey = "btn_label_item";
        private const string labelItemCloseKey = "btn_label_close";

        private IContainer components;

        /// <summary>
        /// A single ToolTip is shared by every instance; the first constructor creates it, and each
        /// instance registers its own title on it.
        /// </summary>
        private static ToolTip mTip = null;

        private readonly long m_NoteLocalId;
        private string m_Title;
        private EButtonState m_State;
        private EButtonState m_CloseState;
        private Rectangle m_Rect;
        private Font m_TitleFont;

        public TNLabelItem(long noteLocalId, string title)
        {
            this.InitializeComponent();

            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.UpdateStyles();

            this.m_NoteLocalId = noteLocalId;
            this.m_Title = title;

            // Computed from the width that InitializeComponent sets: at 170 pixels it becomes
            // (150, 4, 16, 16). It is not recomputed when the control is resized.
            this.m_Rect = new Rectangle(this.Width - 20, 4, 16, 16);

            // The title is drawn with this font, not with the control's Font property.
            this.m_TitleFont = new Font("微软雅黑", 9,FontStyle.Regular);

            if (mTip == null)
            {
                mTip = new ToolTip();
            }
            // The tooltip keeps the title given here; later Title changes only repaint.
            mTip.SetToolTip(this, title);
        }

        public event EventHandler StateChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new Padding(0);
            this.Name = "TNNotePageItem";
            this.Size = new Size(170, 24);
            this.ResumeLayout(false);
        }

        #region 变量、属性

        /// <summary>
        /// 关闭按钮状态..
        /// </summary>
        public EButtonState CloseState
        {
            get
            {
                return this.m_CloseState;
            }
            set
            {
                // Repaints only on a real change, so the repeated equal assignments from
                // OnMouseMove cause no extra redraws.
                if (this.m_CloseState != value)
                {
                    this.m_CloseState = value;
                    this.Invalidate();
                }
            }
        }

        public long NoteLocalId
        {
            get
            {
                return this.m_NoteLocalId;
            }
        }

        public string Title
        {
            get
            {
                return this.m_Title;
            }
            set
            {
                if (value != this.m_Title)
                {
                    this.m_Title = value;
                    this.Invalidate();
                }
            }
        }

        #endregion

        public EButtonState State
        {
            get
            {
                return this.m_State;
            }
            set
            {
                // StateChanged fires only on an actual change, after the repaint has been
                // requested.
                if (this.m_State != value)
                {
                    this.m_State = value;
                    this.Invalidate();
                    if (this.StateChanged != null)
                    {
                        this.StateChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var tn = TNSkin.S[LabelItemKey];
            var close = TNSkin.S[labelItemCloseKey];

            // If either skin image is missing, nothing is drawn and the method returns before
            // base.OnPaint, so Paint handlers are not raised either.
            if (tn == null || close == null)
            {
                return;
            }

            using (var bmp = new Bitmap(this.Width, this.Height))
            {
                using (var graph = Graphics.FromImage(bmp))
                {
                    e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graph.SmoothingMode = SmoothingMode.HighQuality;
                    // The State value times a third of the strip width gives the source x. For
                    // example, value 2 with a 300-pixel strip reads x 200 to 299, and the frame is
                    // drawn at its native size at the top-left.
                    graph.DrawImage(tn,
                        new Rectangle(0, 0, ((int)tn.Width / 3), tn.Height),
                        new Rectangle(((int)this.State * ((int)tn.Width / 3)), 0, ((int)tn.Width / 3), tn.Height),
                        GraphicsUnit.Pixel);
                    //设置关闭按钮..
                    graph.DrawImage(close,
                        m_Rect,
                        new Rectangle(((int)this.CloseState * ((int)close.Width / 2)), 0, ((int)close.Width / 2), close.Height),
                        GraphicsUnit.Pixel);
                    // The close frame is picked the same way from halves of its strip. The title
                    // box runs from x 4 to the close button's left edge and is two pixels shorter
                    // than the button's bottom, so at the default size it is (4, 4, 146, 18).
                    graph.DrawString(this.Title,
                        this.m_TitleFont,
                        new SolidBrush(this.ForeColor),
                        new Rectangle(4, this.m_Rect.Top, this.m_Rect.Left - 4, this.m_Rect.Bottom - 2),
                        new StringFormat(StringFormatFlags.DisplayFormatControl));
                    graph.Flush();
                }

                e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
                e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
                // The finished bitmap is copied in one call, so the item is never shown half
                // drawn.
                e.Graphics.DrawImage(bmp, new Rectangle(0, 0, this.Width, this.Height));
            }
            base.OnPaint(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (this.State == EButtonState.Normal)
            {
                // Setting the backing field directly lets only the State assignment below trigger
                // the repaint and the single StateChanged event.
                this.m_CloseState = EButtonState.MouserEnter;
                this.State = EButtonState.MouserEnter;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // A pressed item stays pressed when the pointer leaves; only its close highlight is
            // cleared.
            if (this.State != EButtonState.Pressed)
            {
                this.m_CloseState = EButtonState.Normal;
                this.State = EButtonState.Normal;
            }
            else
            {
                if (this.CloseState == EButtonState.MouserEnter)
                {
                    this.m_CloseState = EButtonState.Normal;
                    this.State = EButtonState.Pressed;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.m_Rect.Contains(e.Location))
            {
                CloseState = EButtonState.MouserEnter;
            }
            else
            {
                CloseState = EButtonState.Normal;
            }
        }
    }
}
