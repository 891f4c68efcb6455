/*
 * Draws a small toggle with optional text on the left and an up or down arrow on the right, taking
 * the arrow from the ImageList by the key "Up.png" or "Down.png", built from the enum name. A left
 * click offers the opposite direction to the UpDownValueChanged handler, and the control switches
 * only if a handler is attached and returns true. The mouse handlers set the hover and press flags
 * that OnPaint uses to draw a highlight over the arrow. Hovering shows UpTip or DownTip, depending
 * on the current direction.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZenvaNia.Common.TNControl {
    public partial class TNUpDown : UserControl {

        #region 数据

        /// <summary>
        /// The current direction: Init sets it to Down, and OnPaint uses its name to pick the arrow
        /// image.
        /// </summary>
        private EUpDownType mUpDowm;

        private string mTxt;

        private bool mIsMouseEnter;

        private bool mIsMouseDown;

        private string mUpTip;

        private string mDownTip;

        private ToolTip mToolTip;

        public String DownTip { set { mDownTip = value; } get { return mDownTip; } }

        public String UpTip { set { mUpTip = value; } get { return mUpTip; } }

        public EUpDownType UpDown {

            set {
                // Repaints only on a real change, so setting the same value causes no redraw.
                if (mUpDowm != value) {
                    mUpDowm = value;
                    Refresh();

                }
            }
            get { return mUpDowm; }
        }

        public string TxtTip {
            set { mTxt = value; }
            get { return mTxt; }
        }

        /// <summary>
        /// Its return value decides whether a click switches the direction (see OnMouseClick).
        /// </summary>
        public event UpDownValueChangedHandler UpDownValueChanged;

        #endregion

        #region 方法

        public TNUpDown() {
            InitializeComponent();
            Init();
        }

        private void Init() {
            mTxt = "";
            mIsMouseEnter = false;
            mIsMouseDown = false;

            mUpDowm = EUpDownType.Down;
            mToolTip = new ToolTip();
        }

        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            mIsMouseEnter = true;
            // The tooltip shown is the one for the current direction, not the direction a click
            // would switch to.
            mToolTip.Show(mUpDowm == EUpDownType.Up ? mUpTip : mDownTip, this);
            Refresh();
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            mIsMouseEnter = false;
            mToolTip.RemoveAll();
            Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // Only the left button sets the pressed highlight, the same button that OnMouseClick
            // acts on.
            if (e.Button == MouseButtons.Left) {
                mIsMouseDown = true;
                Refresh();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left) {
                // For example, when the state is Down the click offers Up, and in every other case
                // it offers Down.
                EUpDownType type = EUpDownType.Down;
                if (mUpDowm == EUpDownType.Down) {
                    type = EUpDownType.Up;
                }
                // The handler can refuse the change by returning false, and with no handler
                // attached nothing changes.
                if (UpDownValueChanged != null && UpDownValueChanged(type))
                    UpDown = type;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left) {
                mIsMouseDown = false;
                Refresh();
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics grap = e.Graphics;
            if (!string.IsNullOrEmpty(mTxt)) {
                Size sizeTxt = TextRenderer.MeasureText(grap, mTxt, this.Font);
                // The text is centred vertically and then moved up by 2 px.
                TextRenderer.DrawText(grap, mTxt, this.Font, new Point(1, ((Height - sizeTxt.Height) / 2 - 2)), SystemColors.ControlText);//文本在左边
            }
            Image imgBtn = imgList.Images[string.Format("{0}.png", mUpDowm.ToString())];//文本按钮的位置
            // For a 16x16 image in the default 22x25 control, this gives the point (3, 3): 3 px
            // from the right edge and roughly centred in height.
            Point ptBtn = new Point(Width - imgBtn.Width - 3, (Height - imgBtn.Height - 2) / 2);
            if (imgBtn != null) {
                grap.DrawImage(imgBtn, ptBtn);//绘画Image
            }
            if (mIsMouseEnter) {
                // While hovering, a light blue fill with alpha 90 is drawn over the arrow.
                Color penColor = Color.FromArgb(90, 127, 207, 255);
                Rectangle rect = new Rectangle(new Point(ptBtn.X, ptBtn.Y), imgBtn.Size);
                if (mIsMouseDown) {
                    // While pressed, a DodgerBlue fill is used instead, with the same alpha and no
                    // border.
                    penColor = Color.FromArgb(90, Color.DodgerBlue);
                } else {
                    grap.DrawRectangle(new Pen(Color.FromArgb(97, 247, 255)), rect);
                }
                grap.FillRectangle(new SolidBrush(penColor), rect);//填充划过区域
            }
        }

        #endregion
    }
}
