/*
 * Shows an error summary and a read-only, scrollable detail text in a topmost dialog.
 */
using System;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 未处理异常提示：显示异常信息与详细内容。
    /// </summary>
    public partial class FrmError : Form
    {
        public FrmError()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks until the user closes the dialog. Each call builds a new form, and the using
        /// block disposes it afterward.
        /// </summary>
        public static void ShowError(string info, string detail)
        {
            using (FrmError frm = new FrmError())
            {
                frm.lblInfo.Text = info;
                frm.txtDetail.Text = detail;
                frm.ShowDialog();
            }
        }
    }
}
