/*
 * Shows a borderless, topmost overlay the size of the primary screen and lets the user cut out a
 * region of a desktop snapshot. Init captures the desktop into mBmpScreen and uses a copy as the
 * background. The mouse handlers move mState from None to Select while dragging, then to Selected,
 * and to Move while a handle or the body is dragged. Each write to RectSelected rebuilds the
 * handle squares that OnPaint draws with the size and colour tip. The toolbar, context menu,
 * double-click and keys copy the selected area of mBmpScreen to the clipboard, a file or
 * FinishCutScreenEvent, then set DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 截屏
    /// </summary>
    public partial class FrmCutScreen : Form
    {
        #region 私有变量

        /// <summary>
        /// Unmodified desktop snapshot. Cuts, the RGB readout, the toolbar placement and move
        /// clamping all read from it, not from the painted overlay.
        /// </summary>
        private Bitmap mBmpScreen;
        /// <summary>
        /// Interaction phase. It runs None, then Select while the first drag is in progress, then
        /// Selected once released, and Move while an existing selection is resized or dragged.
        /// </summary>
        private State mState;
        /// <summary>
        /// Handle under the cursor, found by OnMouseMove while Selected. OnMouseDown only enters
        /// Move when this is not None.
        /// </summary>
        private BorderCornerType mSelectedBorder;
        /// <summary>
        /// The two drag points are kept unordered. GetSelectedRectangle sorts them, so either one
        /// may be the top-left.
        /// </summary>
        private Point mPointFirst;
        private Point mPointSecond;
        /// <summary>
        /// Last mouse position, used by DrawTipText to read the pixel colour under the cursor.
        /// </summary>
        private Point mPointCurrent;
        /// <summary>
        /// Mouse position and rectangle captured when a whole-selection move starts. Later moves
        /// are offsets from these, not from the previous frame.
        /// </summary>
        private Point mPointOffset;
        private Rectangle mRectSelected;
        private Rectangle mRectOffset;
        /// <summary>
        /// Eight 5x5 handle squares keyed by position, drawn by OnPaint.
        /// </summary>
        private Dictionary<BorderCornerType, Rectangle> mDic;

        #endregion

        #region 属性

        /// <summary>
        /// Writing a non-default rectangle rebuilds the handles. Writing the default rectangle
        /// leaves mDic as it was, which is harmless because OnPaint draws handles only for a
        /// non-empty selection.
        /// </summary>
        private Rectangle RectSelected
        {
            get { return mRectSelected; }
            set
            {
                mRectSelected = value;
                if (mRectSelected != default(Rectangle))
                {
                    CalCulateBorderCornerRect();
                }
            }
        }

        #endregion

        #region 构造函数

        public FrmCutScreen()
        {
            InitializeComponent();
            Init();
        }

        #endregion

        #region 初始化

        /// <summary>
        /// Order matters: the form is sized to the primary screen before the capture, because
        /// GetDestopImage copies a block of the form's Width by Height.
        /// </summary>
        private void Init()
        {
            DoubleBuffered = true;
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            int width = bounds.Width;
            int height = bounds.Height;
            Top = 0;
            Left = 0;
            Width = width;
            Height = height;

            TopMost = true;
            ShowInTaskbar = false;
            mBmpScreen = GetDestopImage();
            // The background is a clone, so mBmpScreen stays a separate, unpainted source for cuts
            // and pixel reads.
            BackgroundImage = mBmpScreen.Clone() as Bitmap;
            ResetCutParam();
            ShowTip();
        }

        #endregion

        #region 内部功能方法

        /// <summary>
        /// 图片灰度
        /// </summary>
        /// <param name="oldBitmap"></param>
        /// <returns></returns>
        private Bitmap ChangeImage(Bitmap oldBitmap)
        {
            // Builds a grey copy. cutWidth holds the source height and cutHeight its width, so y
            // walks columns and x walks rows, and GetPixel(y, x) reads column y, row x. On any
            // exception the message is written to the console and the partly filled target, or
            // null, is returned.
            Bitmap target = null;
            try
            {
                int cutWidth = oldBitmap.Height;
                int cutHeight = oldBitmap.Width;
                target = new Bitmap(cutHeight, cutWidth);
                Color pixelColor;
                for (int y = 0; y < cutHeight; y++)
                {
                    for (int x = 0; x < cutWidth; x++)
                    {
                        pixelColor = oldBitmap.GetPixel(y, x);
                        //这个是关键
                        int meanGray = 0, rColor, gColor, bColor, maxColor;
                        rColor = pixelColor.R;
                        gColor = pixelColor.G;
                        bColor = pixelColor.B;
                        // The constant fixes the weighted formula (case 2). For example, RGB (200,
                        // 100, 50) gives 140 + 20 + 5 = 165 for all three channels.
                        const int type = 2;
                        switch (type)
                        {
                            case 0:
                                //求出平均值
                                meanGray = (rColor + gColor + bColor) / 3;//RGB
                                break;
                            case 1:
                                //求出最大值
                                meanGray = rColor > gColor ? rColor : gColor;
                                meanGray = meanGray > bColor ? meanGray : bColor;
                                break;
                            case 2:
                                //形成灰度矩阵
                                meanGray = (int)(0.7 * rColor) + (int)(0.2 * gColor) + (int)(0.1 * bColor);
                                break;
                        }
                        target.SetPixel(y, x, Color.FromArgb(meanGray, meanGray, meanGray));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return target;
        }

        /// <summary>
        /// 获取屏幕桌面
        /// </summary>
        /// <returns></returns>
        private Bitmap GetDestopImage()
        {
            // The bitmap is sized from the screen holding the form, and a Width by Height block is
            // copied starting at the screen origin (0, 0).
            Rectangle bounds = Screen.GetBounds(this);
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
            Graphics memoryGraphics = Graphics.FromImage(bitmap);
            memoryGraphics.CopyFromScreen(0, 0, 0, 0, new Size(Width, Height));
            return bitmap;
        }

        /// <summary>
        /// 获取截图的图片
        /// </summary>
        private Bitmap GetBitmapCut()
        {
            // An empty selection yields null. Every save path checks for null before doing
            // anything.
            if (RectSelected == default(Rectangle))
            {
                return null;
            }
            Bitmap bitmap = new Bitmap(RectSelected.Width, RectSelected.Height);
            Graphics g = Graphics.FromImage(bitmap);
            // Copies the RectSelected area of the snapshot, pixel for pixel, to the new bitmap's
            // origin at the same size.
            g.DrawImage(mBmpScreen, new Rectangle(0, 0, bitmap.Width, bitmap.Height), RectSelected, GraphicsUnit.Pixel);
            g.Dispose();
            return bitmap;
        }

        /// <summary>
        /// 显示提示信息
        /// </summary>
        private void ShowTip()
        {
            // Registered on the form itself. OnMouseMove calls this again on each move while
            // mState is None, so the tip returns after a reset.
            toolTip.SetToolTip(this, "按住左键不放进行截图");
            toolTip.ShowAlways = true;
        }

        /// <summary>
        /// 隐藏提示信息
        /// </summary>
        private void HideTip()
        {
            // Removes every tooltip registered with toolTip, including any set on other controls.
            toolTip.RemoveAll();
        }

        /// <summary>
        /// 获取选取矩形
        /// </summary>
        private Rectangle GetSelectedRectangle()
        {
            // Turns the two drag points into a normalised rectangle. Identical points give an
            // empty rectangle. For example, first (100, 80) and second (40, 120) give X 40, Y 80,
            // width 60, height 40.
            Rectangle rectSelected = new Rectangle();
            if (mPointFirst.X == mPointSecond.X && mPointSecond.Y == mPointFirst.Y)
            {
                return rectSelected;
            }
            rectSelected.X = Math.Min(mPointFirst.X, mPointSecond.X);
            rectSelected.Y = Math.Min(mPointFirst.Y, mPointSecond.Y);
            rectSelected.Width = Math.Abs(mPointFirst.X - mPointSecond.X);
            rectSelected.Height = Math.Abs(mPointFirst.Y - mPointSecond.Y);
            return rectSelected;
        }

        /// <summary>
        /// 计算边角小矩形的位置
        /// </summary>
        private void CalCulateBorderCornerRect()
        {
            Rectangle rectSelected = RectSelected;
            int left = rectSelected.X;
            int top = rectSelected.Y;
            int middleX = left + rectSelected.Width / 2;
            int middleY = top + rectSelected.Height / 2;
            // The dictionary is cleared in place before the sentinel check, so a (-1, -1, 0, 0)
            // selection ends with no handles.
            Dictionary<BorderCornerType, Rectangle> dic = mDic;
            dic.Clear();
            if (rectSelected == new Rectangle(-1, -1, 0, 0))
            {
                return;
            }
            // Each square is 5x5 and starts 2 px before its anchor, so it is centred on a corner
            // or an edge midpoint. For a rectangle of (40, 80, 60, 40), TopLeft is (38, 78) and
            // BottomRight is anchored at Right 100 and Bottom 120, giving (98, 118).
            dic.Add(BorderCornerType.TopLeft, new Rectangle(left - 2, top - 2, 5, 5));
            dic.Add(BorderCornerType.TopRight, new Rectangle(rectSelected.Right - 2, top - 2, 5, 5));
            dic.Add(BorderCornerType.BottomLeft, new Rectangle(left - 2, rectSelected.Bottom - 2, 5, 5));
            dic.Add(BorderCornerType.BottomRight, new Rectangle(rectSelected.Right - 2, rectSelected.Bottom - 2, 5, 5));
            dic.Add(BorderCornerType.Top, new Rectangle(middleX - 2, top - 2, 5, 5));
            dic.Add(BorderCornerType.Bottom, new Rectangle(middleX - 2, rectSelected.Bottom - 2, 5, 5));
            dic.Add(BorderCornerType.Left, new Rectangle(left - 2, middleY - 2, 5, 5));
            dic.Add(BorderCornerType.Right, new Rectangle(rectSelected.Right - 2, middleY - 2, 5, 5));
        }

        /// <summary>
        /// 绘制顶部提示文字信息
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        private void DrawTipText(Graphics g, Rectangle rect)
        {
            // Nothing is drawn for an empty selection.
            if (rect == default(Rectangle))
            {
                return;
            }
            Color pointColor = mBmpScreen.GetPixel(mPointCurrent.X, mPointCurrent.Y);
            Font tFont = new Font("Times New Roman", 8, FontStyle.Bold, GraphicsUnit.Point, (0));
            string text = $"区域大小: {rect.Width} * {rect.Height}              \r\n   当前RGB:({pointColor.R}, {pointColor.G}, {pointColor.B})\r\n\r\n双击可以快速完成截图!     ";
            //计算文字宽高
            Size textSize = TextRenderer.MeasureText(text, tFont);
            Rectangle countRect = Screen.GetBounds(this);

            int x = 0;
            int y = 0;

            // Keeps the label 3 px inside the right edge of the screen. For example, with the
            // right edge at 1920, a 200 px label and rect.X at 1800, the label moves to x = 1717.
            if (rect.X + textSize.Width > countRect.Right - 3)
            {
                x = countRect.Right - textSize.Width - 3;
            }
            else
            {
                x = rect.X + 2;
            }

            // The label normally sits just above the selection. If that would come within 3 px of
            // the top of the screen, it is drawn 2 px inside the selection instead.
            if (rect.Y - textSize.Height < countRect.Y + 3)
            {
                y = rect.Y + 2;
            }
            else
            {
                y = rect.Y - textSize.Height - 2;
            }
            Rectangle textRect = new Rectangle(x, y, textSize.Width, textSize.Height);
            g.FillRectangle(new SolidBrush(Color.FromArgb(42, 127, 222)), textRect);
            TextRenderer.DrawText(g, text, tFont, textRect, Color.White);
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void ResetCutParam()
        {
            // A new dictionary is created, not cleared. The field is written directly, so the
            // RectSelected setter and its handle rebuild are bypassed.
            mDic = new Dictionary<BorderCornerType, Rectangle>();
            pnlTool.Visible = false;
            mPointSecond = new Point();
            mPointFirst = new Point();
            mPointCurrent = new Point();
            mRectSelected = new Rectangle();
            mRectOffset = new Rectangle();
            mState = State.None;
            Cursor = Cursors.Default;
            mSelectedBorder = BorderCornerType.None;
        }

        /// <summary>
        /// 控制工具条显示位置
        /// </summary>
        private void ShowToolBar(Rectangle rect)
        {
            Point location = new Point();
            // The snapshot's height serves as the screen height.
            int height = mBmpScreen.Height; //获取屏幕高度
            // Placement order: just below the selection if 35 px fit, otherwise 32 px above it if
            // the top is more than 35 px down, otherwise inside the top. For example, with a
            // screen height of 1080 and a selection from Y 900 to bottom 1060, 1095 does not fit
            // below, so the toolbar goes to Y 868.
            if (rect.Bottom + 35 < height)
            {
                location.Y = rect.Bottom + 2;
            }
            else if (rect.Y > 35)
            {
                location.Y = rect.Y - 32;
            }
            else
            {
                location.Y = rect.Y + 32;
            }
            // Right-aligns the 75 px panel roughly with the selection's right edge.
            location.X = rect.Right - 80;
            pnlTool.Location = location;
            if (!pnlTool.Visible)
            {
                pnlTool.Visible = true;
            }
        }

        /// <summary>
        /// 保存截图到文件
        /// </summary>
        private void SaveCutScreenToFile()
        {
            var bitmap = GetBitmapCut();
            if (bitmap != null)
            {
                // Each of the three save methods acts only after a selection is finished
                // (Selected), or while it is being adjusted (Move).
                if (mState == State.Selected || mState == State.Move)
                {
                    using (SaveFileDialog dialog = new SaveFileDialog())
                    {
                        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                        dialog.Filter = @"*.bmp|*.bmp";
                        dialog.RestoreDirectory = true;
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // The bitmap is encoded as JPEG under whatever file name the dialog
                            // returns. DialogResult is set only when the user confirms, so
                            // cancelling the dialog leaves the overlay open.
                            bitmap.Save(dialog.FileName, ImageFormat.Jpeg);
                            DialogResult = DialogResult.OK;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存到附件
        /// </summary>
        private void SaveCutScreentToAttachment()
        {
            var bitmap = GetBitmapCut();
            if (bitmap != null)
            {
                if (mState == State.Selected || mState == State.Move)
                {
                    // The name is stamped with the local time to the second. DialogResult is still
                    // set to OK when no handler is attached.
                    if (FinishCutScreenEvent != null)
                    {
                        string fileName = $"截图{DateTime.Now.ToString("yyyyMMdd-HHmmss")}.jpg";
                        FinishCutScreenEvent(bitmap, fileName);
                    }
                    DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// 保存截图到内存
        /// </summary>
        private void SaveCutScreentToMemory()
        {
            var bitmap = GetBitmapCut();
            if (bitmap != null)
            {
                if (mState == State.Selected || mState == State.Move)
                {
                    // Clipboard.SetImage needs an STA thread, which the WinForms message loop
                    // normally provides.
                    Clipboard.SetImage(bitmap);
                    DialogResult = DialogResult.OK;
                }
            }
        }

        #endregion

        #region 重写事件

        /// <summary>
        /// 鼠标按键按下
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)//鼠标左键按下
            {
                // A first press starts a new selection. Both points start at the press position,
                // so a click without a drag gives an empty rectangle that OnMouseUp discards.
                if (mState == State.None)//未生成过截图
                {
                    mState = State.Select;//改变截图状态为选择状态
                    HideTip();//隐藏提示信息
                    mPointFirst = e.Location;//记录开始位置
                    mPointSecond = e.Location;//记录结束位置
                }
                else if (mState == State.Selected && mSelectedBorder != BorderCornerType.None)
                {
                    // Dragging the body records where the grab happened and where the rectangle
                    // was at that moment.
                    if (mSelectedBorder == BorderCornerType.All)
                    {
                        mPointOffset = e.Location;//获取方法的偏移量
                        mRectOffset = RectSelected;
                    }
                    else
                    {
                        // For an edge or corner drag, the points are rebuilt in normalised order
                        // (first = top-left, second = bottom-right). This lets OnMouseMove update
                        // only the coordinates that belong to the grabbed handle.
                        mPointSecond = new Point(RectSelected.Right, RectSelected.Bottom);
                        mPointFirst = new Point(RectSelected.X, RectSelected.Y);
                    }
                    mState = State.Move;
                }
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            mPointCurrent = e.Location;//获取鼠标当前位置
            if (mState == State.None) //未进行截图，显示提示信息
            {
                ShowTip();
            }
            else if (mState == State.Select)//如果是选择状态
            {
                if (e.Button == MouseButtons.Left)//左键按下
                {
                    mPointSecond = e.Location;//记录当前位置
                    RectSelected = GetSelectedRectangle();//获取选择矩形
                    Invalidate();//重绘界面
                }
            }
            else if (mState == State.Selected)//如果处于选择结束状态
            {
                // The hit box is the selection grown by 2 px on each side, without the left and
                // top going below 0. Within it, a position up to 4 px from an edge counts as that
                // edge. Top wins over bottom and left wins over right, so a very thin selection
                // always reports top or left. For example, with a selection of (40, 80, 60, 40),
                // the box is (38, 78, 64, 44), and the mouse at (39, 79) gives TopLeft.
                Invalidate();//重绘界面
                Rectangle newRect = new Rectangle();
                newRect.X = RectSelected.X - 2 >= 0 ? RectSelected.X - 2 : 0;
                newRect.Y = RectSelected.Y - 2 >= 0 ? RectSelected.Y - 2 : 0;
                if (mBmpScreen.Height - RectSelected.Bottom - 2 >= 0)
                {
                    newRect.Height = RectSelected.Height + 4;
                }
                else
                {
                    newRect.Height = RectSelected.Height + 2;
                }

                if (mBmpScreen.Width - RectSelected.Right - 2 >= 0)
                {
                    newRect.Width = RectSelected.Width + 4;
                }
                else
                {
                    newRect.Width = RectSelected.Width + 2;
                }
                if (newRect.Contains(e.Location))
                {
                    bool top = false, left = false, bottom = false, right = false;
                    if (e.Y - newRect.Top <= 4)
                    {
                        top = true;
                    }
                    else if (newRect.Bottom - e.Y <= 4)
                    {
                        bottom = true;
                    }
                    if (e.X - newRect.Left <= 4)
                    {
                        left = true;
                    }
                    else if (newRect.Right - e.X <= 4)
                    {
                        right = true;
                    }
                    if (top && left)
                    {
                        Cursor = Cursors.SizeNWSE;
                        mSelectedBorder = BorderCornerType.TopLeft;
                    }
                    else if (top && right)
                    {
                        Cursor = Cursors.SizeNESW;
                        mSelectedBorder = BorderCornerType.TopRight;
                    }
                    else if (bottom && left)
                    {
                        Cursor = Cursors.SizeNESW;
                        mSelectedBorder = BorderCornerType.BottomLeft;
                    }
                    else if (bottom && right)
                    {
                        Cursor = Cursors.SizeNWSE;
                        mSelectedBorder = BorderCornerType.BottomRight;
                    }
                    else if (top)
                    {
                        Cursor = Cursors.SizeNS;
                        mSelectedBorder = BorderCornerType.Top;
                    }
                    else if (bottom)
                    {
                        Cursor = Cursors.SizeNS;
                        mSelectedBorder = BorderCornerType.Bottom;
                    }
                    else if (left)
                    {
                        Cursor = Cursors.SizeWE;
                        mSelectedBorder = BorderCornerType.Left;
                    }
                    else if (right)
                    {
                        Cursor = Cursors.SizeWE;
                        mSelectedBorder = BorderCornerType.Right;
                    }
                    else
                    {
                        Cursor = Cursors.SizeAll;
                        mSelectedBorder = BorderCornerType.All;
                    }
                }
                else
                {
                    Cursor = Cursors.Default;
                    mSelectedBorder = BorderCornerType.None;
                }
            }
            else if (mState == State.Move)
            {
                // Each handle moves only its own coordinates of the two points.
                // GetSelectedRectangle then normalises them, so dragging an edge past the opposite
                // one flips the selection instead of giving a negative size.
                if (mSelectedBorder != BorderCornerType.None)
                {
                    if (mSelectedBorder == BorderCornerType.Right)
                    {
                        mPointSecond.X = e.X;
                    }
                    else if (mSelectedBorder == BorderCornerType.Bottom)
                    {
                        mPointSecond.Y = e.Y;
                    }
                    else if (mSelectedBorder == BorderCornerType.Top)
                    {
                        mPointFirst.Y = e.Y;
                    }
                    else if (mSelectedBorder == BorderCornerType.Left)
                    {
                        mPointFirst.X = e.X;
                    }
                    else if (mSelectedBorder == BorderCornerType.TopLeft)
                    {
                        mPointFirst = e.Location;
                    }
                    else if (mSelectedBorder == BorderCornerType.TopRight)
                    {
                        mPointFirst.Y = e.Y;
                        mPointSecond.X = e.X;
                    }
                    else if (mSelectedBorder == BorderCornerType.BottomLeft)
                    {
                        mPointFirst.X = e.X;
                        mPointSecond.Y = e.Y;
                    }
                    else if (mSelectedBorder == BorderCornerType.BottomRight)
                    {
                        mPointSecond = e.Location;
                    }
                    else if (mSelectedBorder == BorderCornerType.All)
                    {
                        // The whole-selection move adds the total mouse travel since the grab to
                        // the starting rectangle, then clamps it inside the snapshot. For example,
                        // a start X of 10 and a drag of -30 px gives -20, which is clamped to 0.
                        int offsetX = e.X - mPointOffset.X;
                        int offsetY = e.Y - mPointOffset.Y;
                        mRectSelected.X = mRectOffset.X + offsetX;
                        mRectSelected.Y = mRectOffset.Y + offsetY;
                        if (mRectSelected.X < 0)
                        {
                            mRectSelected.X = 0;
                        }
                        if (mRectSelected.Y < 0)
                        {
                            mRectSelected.Y = 0;
                        }
                        if (mRectSelected.Right > mBmpScreen.Width)
                        {
                            mRectSelected.X = mBmpScreen.Width - mRectSelected.Width;
                        }
                        if (mRectSelected.Bottom > mBmpScreen.Height)
                        {
                            mRectSelected.Y = mBmpScreen.Height - mRectSelected.Height;
                        }
                        // Written back through the property so that the handles follow the moved
                        // rectangle.
                        RectSelected = mRectSelected;
                    }

                    if (mSelectedBorder != BorderCornerType.All)
                    {
                        RectSelected = GetSelectedRectangle();//获取选择矩形
                    }
                    Invalidate();//重绘
                    ShowToolBar(RectSelected);
                }
            }
        }

        /// <summary>
        /// 抬起按键
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (mState == State.Select)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A press-and-release without movement, or a drag along a single axis, gives
                    // no area, so the form goes back to its initial state.
                    if (RectSelected.Width == 0 || RectSelected.Height == 0)
                    {
                        ResetCutParam();
                        return;
                    }
                    mState = State.Selected;
                    ShowToolBar(RectSelected);
                }
            }
            else if (mState == State.Move)
            {
                // Resizing down to zero width or height also throws the selection away.
                if (RectSelected.Width == 0 || RectSelected.Height == 0)
                {
                    ResetCutParam();
                    return;
                }
                mState = State.Selected;
                // The handle is cleared, so the next OnMouseMove hit test decides the cursor
                // again.
                mSelectedBorder = BorderCornerType.None;
                ShowToolBar(RectSelected);
            }
        }

        /// <summary>
        /// 鼠标点击
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The menu check does not test mState, so a right-click inside the current rectangle
            // shows the menu in any phase. A right-click elsewhere clears a finished selection.
            if (RectSelected.Contains(e.Location) && e.Button == MouseButtons.Right)
            {
                cmsCutScreen.Show(this, e.Location);
            }
            else if (mState == State.Selected && e.Button == MouseButtons.Right)
            {
                ResetCutParam();
                Invalidate();
            }
        }

        /// <summary>
        /// 鼠标双击
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == MouseButtons.Left)
            {
                // A left double-click saves as an attachment only if there is a selection in the
                // Selected or Move state. Otherwise nothing happens.
                SaveCutScreentToAttachment();
            }
            else if (e.Button == MouseButtons.Right)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // With no selection, the whole primary screen is dimmed with 90-alpha black. With a
            // selection, only the selection gets a translucent light-blue fill, the tip label, the
            // border and the handles.
            if (RectSelected.Width != 0 && RectSelected.Height != 0)
            {
                Rectangle targetRect = RectSelected;
                if (mState == State.Select || mState == State.Selected || mState == State.Move)
                {
                    using (SolidBrush sb = new SolidBrush(Color.FromArgb(90, Color.FromArgb(229, 243, 251))))
                    {
                        g.FillRectangle(sb, targetRect);
                    }
                    DrawTipText(g, targetRect);
                } 
                using (Pen pen = new Pen(Color.FromArgb(65, 173, 236)))
                {
                    g.DrawRectangle(pen, targetRect);
                    using (SolidBrush sb= new SolidBrush(Color.FromArgb(24, 142, 206)))
                    {
                        foreach (Rectangle rect in mDic.Values)
                        {
                            g.FillRectangle(sb, rect);
                        }
                    }
                }
            }
            else
            {
                using (SolidBrush sb = new SolidBrush(Color.FromArgb(90, Color.Black)))
                {
                    g.FillRectangle(sb, Screen.PrimaryScreen.Bounds);
                }
            }
        }
        #endregion

        #region 工具条功能及窗体事件消息响应

        private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // The button Tag strings set in the designer ("Memory", "File", "Attachment") are
            // parsed by name into EFinishType. Enum.Parse throws for a tag that matches no member.
            string strTag = e.Button.Tag.ToString();
            EFinishType finishType = EFinishType.Attachment;
            finishType = (EFinishType)Enum.Parse(typeof(EFinishType), strTag);
            if (finishType == EFinishType.Attachment)
            {
                SaveCutScreentToAttachment();
            }
            else if (finishType == EFinishType.Memory)
            {
                SaveCutScreentToMemory();
            }
            else if (finishType == EFinishType.File)
            {
                SaveCutScreenToFile();
            }
            else if (finishType == EFinishType.MemoryAndAttachment)
            {
                // Unlike the single-target saves, this combined branch does not check mState. Any
                // non-empty selection is copied to the clipboard and passed to the event.
                var bitmap = GetBitmapCut();
                if (bitmap != null)
                {
                    Clipboard.SetImage(bitmap);
                    if (FinishCutScreenEvent != null)
                    {
                        string fileName = $"截图{DateTime.Now.ToString("yyyyMMdd-HHmmss")}.jpg";
                        FinishCutScreenEvent(bitmap, fileName);
                    }
                    DialogResult = DialogResult.OK;
                }
            }
        }

        private void toolBar_MouseEnter(object sender, EventArgs e)
        {
            // Restores the arrow cursor, which the form may have left as a resize cursor from its
            // hit testing.
            Cursor = Cursors.Default;
        }

        #region 菜单事件

        private void tsmItemExit_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void tsmItemReset_Click(object sender, System.EventArgs e)
        {
            ResetCutParam();
            Invalidate();
        }

        private void tsmItemSaveMemory_Click(object sender, System.EventArgs e)
        {
            SaveCutScreentToMemory();
        }

        private void tsmItemSaveFile_Click(object sender, System.EventArgs e)
        {
            SaveCutScreenToFile();
        }

        private void tsmItemSaveAttachment_Click(object sender, System.EventArgs e)
        {
            SaveCutScreentToAttachment();
        }

        #endregion

        private void FrmCutScreen_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is enabled in the designer, so these keys reach the form even when the
            // toolbar has focus.
            if (e.KeyChar == (char)Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
            else if (Control.MouseButtons == MouseButtons.None && mState == State.Selected)
            {
                Rectangle rect = RectSelected;
                if (e.KeyChar == 'w' && rect.Y > 0)
                {
                    rect.Y -= 1;
                }
                else if (e.KeyChar == 's' && rect.Y < Screen.PrimaryScreen.Bounds.Height)
                {
                    rect.Y += 1;
                }
                else if (e.KeyChar == 'a' && rect.X > 0)
                {
                    rect.X -= 1;
                }
                else if (e.KeyChar == 'd' && rect.X < Screen.PrimaryScreen.Bounds.Width)
                {
                    rect.X += 1;
                }
                // The redraw, the handle rebuild and the toolbar move happen only when a key
                // actually changed the rectangle.
                if (rect != RectSelected)
                {
                    RectSelected = rect;
                    Invalidate();
                    ShowToolBar(rect);
                }

            }

        }

        #endregion

        #region 事件

        /// <summary>
        /// Raised with the cut bitmap and a time-stamped .jpg name when the selection is saved as
        /// an attachment.
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<Image, string> FinishCutScreenEvent;

        #endregion
    }


}
