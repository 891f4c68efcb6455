/*
 * Compares the typed text with the lock password in the user settings. Only an exact,
 * case-sensitive match sets DialogResult to OK; any other input shows a warning and leaves the
 * dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 解锁窗体：输入的密码与密码锁密码(LKM)一致时返回 OK
    /// </summary>
    public partial class FrmUnlock : Form
    {
        public FrmUnlock()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (txtPwd.Text != TNAppParam.UserSetting.LKM)
            {
                FrmMsg.ShowNormal("密码锁密码不正确!");
                // Selecting the whole entry lets the user type over the wrong password at once.
                txtPwd.SelectAll();
                txtPwd.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
