/*
 * Options panel for publishing a note. The password box is enabled only while the checkbox is
 * checked, and Password returns an empty string whenever it is unchecked, even if text was typed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 公开笔记确认框的内容：可选设置访问密码（Password 仅在 Checked 时有值）
    /// </summary>
    public partial class TNShareNote : UserControl
    {
        public TNShareNote()
        {
            InitializeComponent();
            chkPassword.CheckedChanged += (sender, e) => txtPassword.Enabled = chkPassword.Checked;
        }

        public bool Checked
        {
            get { return chkPassword.Checked; }
        }

        public string Password
        {
            get { return chkPassword.Checked ? txtPassword.Text : ""; }
        }
    }
}
