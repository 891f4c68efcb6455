/*
 * Shows comments as owner-drawn list rows, each with a user name, a post time and wrapped content.
 * Row heights come from measuring the content text in OnMeasureItem and are also stored on each
 * item. OnDrawItem renders each row into a temporary bitmap through Getbitmap and copies it onto
 * the list. Double-clicking a row places a hidden read-only multiline TNTextBox over that row's
 * content area so the full text can be scrolled. Its Tag records the row index, and adding,
 * clearing, resizing, or redrawing a different row under it hides it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.TNControl
{
    public class TNCommentList : ListBox
    {
        /// <summary>
        /// 子项的时间文字颜色
        /// </summary>
        private Color _timeColor = Color.FromArgb(0, 153, 224);

        /// <summary>
        /// 子项的详细文字颜色
        /// </summary>
        private Color _detailsColor = Color.FromArgb(119, 119, 119);

        /// <summary>
        /// 子项被选中时的背景颜色
        /// </summary>
        private Color _selectedColor = Color.FromArgb(205, 225, 250);

        /// <summary>
        /// 子项分割线的颜色
        /// </summary>
        private Color _lineColor = Color.FromArgb(200, 200, 200);

        /// <summary>
        /// 子项选取时，边框颜色
        /// </summary>
        private Color _rectLineColor = Color.FromArgb(0, 205, 250);


        /// <summary>
        /// Upper limit for a row's height. Longer content is clipped inside the row and can be read
        /// in the overlay text box.
        /// </summary>
        private const int MaxItemHeight = 150;

        /// <summary>
        /// Height of the header band that holds the user name and time. The content area and the
        /// overlay box both start below it.
        /// </summary>
        private const int TopHeight = 20;

        private TNTextBox mTxt;

        private Font _nameFont;
        private Font _contentFont;
        private Font _timeFont;
        private IContainer components;

        public TNCommentList()
        {
            mTxt = new TNTextBox();
            mTxt.Multiline = true;
            mTxt.Visible = false;
            mTxt.ReadOnly = true;
            mTxt.Location = new Point(0, 0);
            mTxt.Size = new Size(10, 10);
            mTxt.WordWrap = true;
            mTxt.ScrollBars = ScrollBars.Vertical;
            // Tag -1 matches no row index, so the box starts out attached to no row.
            mTxt.Tag = -1;
            mTxt.BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(mTxt);
            MinimumSize = new Size(120, TopHeight);
            _nameFont = new Font("Microsoft YaHei", 9.5f, FontStyle.Bold);
            _contentFont = new Font("Microsoft YaHei", 9.5f, FontStyle.Regular);
            _timeFont = new Font("Microsoft YaHei", 7.5f, FontStyle.Regular);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
            InitializeComponent();
        }

        public void AddItem(TNDataComment comment)
        {
            // The overlay is hidden because shifting the rows would leave it sitting over a
            // different comment.
            mTxt.Visible = false;
            // Inserting at index 0 puts the new comment first, whereas AddRange appends at the
            // end. Clearing the selection afterwards leaves no row highlighted.
            Items.Insert(0, new TNCommentItem(comment));
            SelectedItem = null;
        }

        public void AddRange(List<TNDataComment> ls)
        {
            mTxt.Visible = false;
            Items.AddRange(ls.ConvertAll(e => new TNCommentItem(e)).ToArray());
            SelectedItem = null;
        }

        public void ClearItems()
        {
            mTxt.Visible = false;
            Items.Clear();
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                TNCommentItem itemObj = Items[e.Index] as TNCommentItem;
                // Content is measured wrapped to Width - 12 pixels, and the measured height picks
                // the row height.
                SizeF f = e.Graphics.MeasureString(itemObj.Comment.Content, _contentFont, Width - 12);
                // Examples: a measured height of 18 gives 50, 80 gives 110, and anything over 120
                // is capped at 150. At exactly 120 both branches agree on 150.
                if (f.Height < 30)
                {
                    e.ItemHeight = 50;
                }
                else if (f.Height > 120)
                {
                    e.ItemHeight = MaxItemHeight;
                }
                else
                {
                    e.ItemHeight = (int)f.Height + 30;
                }
                itemObj.Height = e.ItemHeight;
            }
            base.OnMeasureItem(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Rows are laid out again after a resize, so the overlay's stored position would no
            // longer match its row.
            mTxt.Visible = false;
            base.OnSizeChanged(e);
            Invalidate();
        }



        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                // Each row is composed off-screen and drawn in one call. A new bitmap is made for
                // every draw, so it is disposed right after use.
                Image img = Getbitmap(e);
                if (img != null)
                {
                    e.Graphics.DrawImage(img, e.Bounds.Location);
                    img.Dispose();
                }
                if (mTxt.Visible)
                {
                    //输入框可见，且位于被重绘的项上
                    if (e.Bounds.Contains(new Point(mTxt.Location.X + 1, mTxt.Location.Y + 1)) || e.Bounds.Contains(new Point(mTxt.Location.X + 1, mTxt.Bottom - 1)))
                    {
                        //该项没有输入框了，隐藏之
                        int temp = -1;
                        // The box stays only when its Tag equals the row being drawn. A different
                        // row now under it, after an insertion or a scroll, hides it.
                        if (mTxt.Tag != null && int.TryParse(mTxt.Tag.ToString().Trim(), out temp))
                        {
                            if (temp != e.Index)
                            {
                                mTxt.Visible = false;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (SelectedIndex > -1 && SelectedIndex < Items.Count)
                {
                    TNCommentItem itemObj = Items[SelectedIndex] as TNCommentItem;
                    if (itemObj != null && itemObj.Comment != null)
                    {
                        // The box covers the content area: 3 pixels in from each side and
                        // TopHeight + 3 from the top, so its height is the row height minus 26. A
                        // 110-pixel row gives an 84-pixel box.
                        Rectangle rect = GetItemRectangle(this.SelectedIndex);
                        mTxt.Location = new Point(rect.Left + 3, rect.Top + TopHeight + 3);
                        mTxt.Size = new Size(rect.Width - 6, rect.Height - 26);
                        mTxt.Visible = true;
                        mTxt.Text = itemObj.Comment.Content;
                        // OnDrawItem compares against this stored index to decide whether the box
                        // still belongs over the row it is drawing.
                        mTxt.Tag = SelectedIndex;
                    }
                }
            }
        }

        private Image Getbitmap(DrawItemEventArgs e)
        {
            Image img;
            // These rectangles are in bitmap coordinates, since the finished bitmap is placed at
            // the row's top-left corner. The content area starts 4 pixels below the header band.
            Rectangle UserRect = new Rectangle(new Point(4, 3), new Size(116, TopHeight));
            Rectangle TimeRect = new Rectangle(new Point(120, 4), new Size(e.Bounds.Width - 92, TopHeight));
            Rectangle ContentRect = new Rectangle(new Point(6, TopHeight + 4), new Size(e.Bounds.Width - 6, e.Bounds.Height - TopHeight - 8));
            img = new Bitmap(e.Bounds.Width, e.Bounds.Height);
            using (Graphics g = Graphics.FromImage(img))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                #region 背景绘制（选中状态）
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    // A selected row gets a filled, outlined rectangle inset by 2 pixels. Other
                    // rows are filled white so that the whole bitmap is painted.
                    var tmpRect = new Rectangle(2, 2, img.Width - 5, img.Height - 5);
                    g.FillRectangle(new SolidBrush(_selectedColor), tmpRect);
                    g.DrawRectangle(new Pen(_rectLineColor), tmpRect);

                }
                else
                {
                    g.FillRectangle(Brushes.White, new Rectangle(0, 0, img.Width, img.Height));
                }
                #endregion

                TNDataComment comment = (Items[e.Index] as TNCommentItem).Comment;
                g.DrawString(comment.Username, _nameFont, System.Drawing.Brushes.Black, UserRect);
                g.DrawString(comment.PostTime.ToString(), _timeFont, new SolidBrush(_timeColor), TimeRect);
                g.DrawString(comment.Content, _contentFont, new SolidBrush(_detailsColor), ContentRect);
                // A one-pixel separator runs along the bottom edge of every row.
                g.DrawLine(new Pen(_lineColor), 0, img.Height - 1, img.Width, img.Height - 1);

            }
            return img;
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
            components = new Container();
        }
    }
}
