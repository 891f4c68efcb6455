/*
 * Overlays a disabled label on the combo box to show the EmptyTip placeholder while the text is
 * empty. The label's visibility follows the text through the Text setter, OnTextChanged and the
 * Leave handler. Its size follows the control in OnSizeChanged, and its background follows
 * Enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ZenvaNia.Common.TNControl
{
    public class TNComboBox : ComboBox
    {
        private IContainer components;

        readonly Label mLblTipText = new Label();

        public TNComboBox()
        {
            InitializeComponent();

            mLblTipText.BorderStyle = BorderStyle.None;
            mLblTipText.Enabled = false;
            mLblTipText.BackColor = Color.White;
            mLblTipText.AutoSize = false;
            mLblTipText.Top = 2;
            mLblTipText.Left = 3;
            mLblTipText.Font = new Font("微软雅黑", 9.0f, FontStyle.Regular);
            // The label covers the text area but leaves 30 pixels uncovered on the right and 2
            // pixels at the top and bottom. OnSizeChanged repeats the same sizing whenever the
            // control is resized.
            mLblTipText.Size = new Size(this.Size.Width - 30, this.Height - 4);
            this.Controls.Add(mLblTipText);
            this.Font = new Font("微软雅黑", 9.0f, FontStyle.Regular);
            this.Leave += TNComboBox_Leave;
        }

        #region 属性

        [EditorBrowsable]
        [Category("TN扩展属性")]
        public string EmptyTip
        {
            get { return mLblTipText.Text; }
            set { mLblTipText.Text = value; }
        }

        /// <summary>
        /// 控件的文本
        /// 用mLblTipText覆盖基类的Text值。
        /// </summary>  
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (value != String.Empty)
                    mLblTipText.Visible = false;
                else
                    mLblTipText.Visible = true;
                //同时更新基类的Text属性。
                base.Text = value;
            }
        }

        #endregion

        #region 事件
        /// <summary>
        /// 使mLblTipText和TNComboBox大小保持一致
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            //设置mLblTipText标签控件的大小要比自定的文本框小。
            mLblTipText.Size = new Size(this.Width - 30, this.Height - 4);
            //调用基类的方法，该方法执行对事件图柄的调用
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// 如果自定义的TextBox发生了Text改变事件那么mLblTipText标签需要隐藏
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            //当发生Text值改变更新事件的时候，只要自定义文本框不为空，那么用于提示用户输入的mLblTipText不可见
            mLblTipText.Visible = Text.Length <= 0;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// 改变了Enabled属性是时可以想象mLblTipText也有着相应的变化。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            //控件没有被禁用。
            if (this.Enabled)
            {
                //将自定义文本框的背景色设置为mLblTipText的背景色，达到设置自定 文本框背景为白色
                mLblTipText.BackColor = Color.White;
            }
            else
            {
                // When the box is disabled, the label takes the default control background, so the
                // placeholder is no longer white.
                mLblTipText.BackColor = DefaultBackColor;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // "a" is 0x61, and 0x61 & 0x1F = 1, the control character a Ctrl+A press produces. So
            // Ctrl+A selects all text unless an earlier handler already marked the key handled.
            if (!e.Handled && e.KeyChar == ((int)@"a"[0] & 0x1F) && ModifierKeys == Keys.Control)
                SelectAll();
        }
        #endregion

        #region 事件处理函数

        private void TNComboBox_Leave(object sender, EventArgs e)
        {
            // Applies the same rule as OnTextChanged when focus leaves: the placeholder shows only
            // for empty text.
            mLblTipText.Visible = Text.Length <= 0;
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
        }
    }
}
