/*
 * Shows a caller's control in a modal Yes/No dialog, sized around that control. The No button and
 * Esc close with No at once. The Yes button first runs the caller's check and closes with Yes only
 * when the check leaves Cancel unset. The control is taken off the form before the form is
 * disposed, so it stays the caller's to use again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 承载任意控件的 是/否 对话框；点“是”时先执行校验，校验设置Cancel则不关闭。
    /// </summary>
    public partial class FrmMsgEx : Form
    {
        /// <summary>
        /// Null means there is no check, and Yes closes the dialog at once.
        /// </summary>
        private System.Action<CancelEventArgs> mValidate;

        public FrmMsgEx()
        {
            InitializeComponent();
        }

        public static DialogResult ShowYesNo(Control content, Size size, System.Action<CancelEventArgs> validate, EFocusButton focusButton)
        {
            using (FrmMsgEx frm = new FrmMsgEx())
            {
                frm.mValidate = validate;
                // The content is resized and moved to (10, 10), and those changes stay after the
                // dialog closes.
                content.Size = size;
                content.Location = new Point(10, 10);
                frm.Controls.Add(content);
                // A 200 by 100 control gives a 220 by 157 window: 10 pixels of margin on each side
                // and room below for the buttons.
                frm.ClientSize = new Size(size.Width + 20, size.Height + 57);
                frm.ActiveControl = focusButton == EFocusButton.No ? frm.btnNo : frm.btnYes;
                DialogResult dr = frm.ShowDialog();
                // Removing the control keeps it out of the disposal that the using block does on
                // the form.
                frm.Controls.Remove(content);
                return dr;
            }
        }

        /// <summary>
        /// The Yes button has no DialogResult of its own, so the dialog stays open unless this
        /// handler sets one.
        /// </summary>
        private void btnYes_Click(object sender, EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs(false);
            if (mValidate != null)
            {
                // The check can show its own message and set Cancel to keep the dialog open so the
                // user can fix the input.
                mValidate(args);
            }
            if (!args.Cancel)
            {
                DialogResult = DialogResult.Yes;
            }
        }
    }
}
