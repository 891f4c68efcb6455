/*
 * A control that either shows an existing tag read-only with a delete mark or, when CurrentTag is
 * null, acts as the input box for a new tag name. Text typed into the empty box is reported
 * through TxtTextChanged. Leaving the box raises AddTagControlItem with the trimmed name, or
 * DelTagControlItem when the box is blank.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.TagControlsList
{
    /// <summary>
    /// 控件：一个标签(标签名 + 删除按钮)；没有标签时为输入新标签名的文本框
    /// </summary>
    public partial class TagControlItem : UserControl
    {
        private TNDataTag mCurrentTag;

        /// <summary>
        /// 删除此标签(sender 为本控件)
        /// </summary>
        public event EventHandler DelTagControlItem;

        /// <summary>
        /// 输入完成(sender 为输入的标签名)
        /// </summary>
        public event EventHandler AddTagControlItem;

        /// <summary>
        /// 输入改变(sender 为输入的文字)
        /// </summary>
        public event EventHandler TxtTextChanged;

        public event KeyEventHandler Txt_KeyDownEvent;

        public TNDataTag CurrentTag
        {
            get { return mCurrentTag; }
            set
            {
                mCurrentTag = value;
                // Assigning a tag locks the text box and shows the delete mark; assigning null
                // unlocks it but keeps the old text until ClearText is called.
                txtTag.ReadOnly = value != null;
                lblDel.Visible = value != null;
                if (value != null)
                {
                    ResetTagName(value);
                }
            }
        }

        public TagControlItem()
        {
            InitializeComponent();
            lblDel.Click += (s, e) => OnEvent(DelTagControlItem, this);
            txtTag.TextChanged += (s, e) =>
            {
                // Because mCurrentTag is set before ResetTagName runs, filling in an existing
                // tag's name does not raise TxtTextChanged.
                if (mCurrentTag == null)
                {
                    OnEvent(TxtTextChanged, txtTag.Text);
                }
            };
            txtTag.KeyDown += (s, e) =>
            {
                if (Txt_KeyDownEvent != null)
                {
                    Txt_KeyDownEvent(this, e);
                }
            };
            // 离开输入框即提交输入的标签名；空的输入框被移去
            txtTag.Leave += (s, e) =>
            {
                // Leaving a box that shows an existing tag does nothing.
                if (mCurrentTag != null)
                {
                    return;
                }
                if (txtTag.Text.Trim() == "")
                {
                    OnEvent(DelTagControlItem, this);
                }
                else
                {
                    OnEvent(AddTagControlItem, txtTag.Text.Trim());
                }
            };
        }

        public void SetFocus()
        {
            txtTag.Focus();
        }

        public void ClearText()
        {
            txtTag.Text = "";
        }

        public void ResetTagName(TNDataTag tag)
        {
            txtTag.Text = tag.TagName;
            // The box width is the rendered name plus 4 pixels, with a minimum of 30. For example,
            // a 50-pixel name gives a box from x=2 to 56, the mark at 58, and the control ending 2
            // pixels past the mark.
            txtTag.Width = Math.Max(30, TextRenderer.MeasureText(tag.TagName, txtTag.Font).Width + 4);
            lblDel.Location = new Point(txtTag.Right + 2, 4);
            Width = lblDel.Right + 2;
        }

        /// <summary>
        /// Skips events that have no subscriber; the sender passed is this control or a string, as
        /// each event states.
        /// </summary>
        private void OnEvent(EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
