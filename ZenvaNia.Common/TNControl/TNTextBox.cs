/*
 * Extends the standard text box with a placeholder label, optional conversion of the returned
 * text, a Tab hook and select-all shortcuts. The label is a child control laid over the edit area.
 * The Text setter and OnTextChanged show it only while the box is empty, and OnSizeChanged and
 * OnEnabledChanged keep its size and background in step with the box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.TNControl
{
    public class TNTextBox : TextBox
    {
        public event EventHandler<CancelEventArgs> TabPressEvent;

        private IContainer components;

        [Category("TN扩展属性")]
        [EditorBrowsable]
        public string EmptyTip
        {
            get { return mLblTipText.Text; }
            set { mLblTipText.Text = value; }
        }

        [Category("TN扩展属性")]
        [EditorBrowsable]
        public bool GetHalf
        {
            get { return mGetHalf; }
            set { mGetHalf = value; }
        }

        private readonly Label mLblTipText = new Label();
        /// <summary>
        /// Defaults to true, so Text returns TNUtils.ToDBC of the raw text unless GetHalf is
        /// switched off. The setter stores the value unchanged either way.
        /// </summary>
        private bool mGetHalf = true;

        public TNTextBox()
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
            BackColor = Color.White;

            mLblTipText.BorderStyle = BorderStyle.None;
            mLblTipText.Enabled = false;
            mLblTipText.BackColor = Color.White;
            mLblTipText.AutoSize = false;
            mLblTipText.Top = 2;
            mLblTipText.Left = 5;
            mLblTipText.Font = new Font("Microsoft YaHei", 9, FontStyle.Regular);
            Controls.Add(mLblTipText);

            Font = new Font("Microsoft YaHei", 9, FontStyle.Regular);
        }

        public override string Text
        {
            get
            {
                if (mGetHalf)
                    return TNUtils.ToDBC(base.Text);
                else
                    return base.Text;
            }
            set
            {
                mLblTipText.Visible = value == string.Empty;
                base.Text = value;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Only a bare Tab matches here; Shift+Tab carries a modifier flag and goes straight to
            // base handling. With subscribers, returning true swallows the Tab so focus does not
            // move, unless a handler sets Cancel.
            if (keyData == Keys.Tab)
                if (TabPressEvent != null)
                {
                    var canceTnArgs = new CancelEventArgs();
                    TabPressEvent(this, canceTnArgs);
                    if (!canceTnArgs.Cancel)
                        return true;
                }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // When the box shows a vertical scrollbar, the label stops 20 pixels short of the
            // right edge instead of 5, so it does not cover the bar.
            if (Multiline && (ScrollBars == ScrollBars.Vertical || ScrollBars == ScrollBars.Both))
            {
                mLblTipText.Width = Width - 20;
            }
            else
            {
                mLblTipText.Width = Width - 5;
            }
            mLblTipText.Height = Height - 2;
            base.OnSizeChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            mLblTipText.Visible = TextLength > 0 ? false : true;
            base.OnTextChanged(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The label's background follows the box's, both when enabled and when disabled, so
            // the hint blends in.
            if (Enabled)
            {
                mLblTipText.BackColor = Color.White;
                BackColor = Color.White;
            }
            else
            {
                mLblTipText.BackColor = DefaultBackColor;
                BackColor = DefaultBackColor;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // ctrl+a      
            if (!e.Handled && e.KeyChar == 1 && (ModifierKeys == Keys.Control))
                SelectAll();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            SelectAll();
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
