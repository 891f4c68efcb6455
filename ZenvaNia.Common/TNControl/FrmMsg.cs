/*
 * Shows a modal message box with either an OK button or Yes and No buttons, sized to fit its text.
 * The static Show methods create the form, set the text, dialog type and focus button, and show it
 * modally. The Load handler then picks which buttons are visible, resizes the window and sets the
 * default buttons. Those fields must be set before the form loads, because Load reads them only
 * once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 消息提示框：确定 或 是/否。
    /// </summary>
    public partial class FrmMsg : Form
    {
        /// <summary>
        /// Any value other than OK is treated as a Yes/No dialog.
        /// </summary>
        public EDialogType DialogType = EDialogType.OK;

        public EFocusButton FocusButton = EFocusButton.OK;

        public string Tip
        {
            // Reads and writes the label directly, so setting Tip before showing is enough for
            // Load to measure the text.
            get { return lblTip.Text; }
            set { lblTip.Text = value; }
        }

        public FrmMsg()
        {
            InitializeComponent();
        }

        public static DialogResult ShowNormal(string tip)
        {
            return Show(tip, EDialogType.OK, EFocusButton.OK, null);
        }

        /// <summary>
        /// Focus goes to Yes unless the caller asks for No.
        /// </summary>
        public static DialogResult ShowYesNo(string tip, EFocusButton focusButton = EFocusButton.Yes)
        {
            return Show(tip, EDialogType.YesNo, focusButton, null);
        }

        public static DialogResult Show(string tip, EDialogType dialogType, EFocusButton focusButton, IWin32Window owner)
        {
            // The using block disposes the form as soon as the dialog closes, so the form cannot
            // be reused after Show returns.
            using (FrmMsg frm = new FrmMsg())
            {
                frm.Tip = tip;
                frm.DialogType = dialogType;
                frm.FocusButton = focusButton;
                // With an owner the dialog belongs to that window; without one it belongs to the
                // active window.
                return owner == null ? frm.ShowDialog() : frm.ShowDialog(owner);
            }
        }

        private void FrmMsg_Load(object sender, EventArgs e)
        {
            bool yesNo = DialogType != EDialogType.OK;
            // OK and No share the same spot at the bottom right, so only one of them may be
            // visible.
            btnOK.Visible = !yesNo;
            btnYes.Visible = yesNo;
            btnNo.Visible = yesNo;
            // Mono 的自动大小标签不按 MaximumSize 换行，这里按换行后的大小撑开
            lblTip.MinimumSize = lblTip.GetPreferredSize(lblTip.MaximumSize);
            // The width is at least 300 and grows with the text; a label ending at x = 380 gives
            // 400. The height leaves 55 pixels below the text for the buttons, so a label ending
            // at y = 45 gives 100.
            ClientSize = new Size(Math.Max(300, lblTip.Right + 20), lblTip.Bottom + 55);
            Button focus = !yesNo ? btnOK : (FocusButton == EFocusButton.No ? btnNo : btnYes);
            AcceptButton = focus;
            // Esc answers No in a Yes/No box and OK in a plain one.
            CancelButton = yesNo ? btnNo : btnOK;
            ActiveControl = focus;
        }
    }
}
