/*
 * A dialog for changing the account email. It starts with the current address, checks that both
 * fields are filled, then sends a user record holding the username, the password's MD5 and the
 * trimmed new address through FrmChangePwd.RunUserAction.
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
    /// 修改邮箱：经 TNSyncCenter 的 CMDTYPE_USER_CHANGE_EMAIL 发送到服务器，
    /// 成功后由 TNSyncReceiver.ReceiveChangeEmail 更新本地的邮箱
    /// </summary>
    public partial class FrmChangeEmail : Form
    {
        public FrmChangeEmail()
        {
            InitializeComponent();
            txtEmail.Text = TNDataUser.S.UserEmail;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (txtEmail.Text.Trim() == "" || txtPwd.Text == "")
            {
                FrmMsg.ShowNormal("请输入新邮箱和密码!");
                return;
            }
            TNDataUser user = new TNDataUser();
            user.Username = TNDataUser.S.Username;
            user.Password = TNDataConverter.GetMD5String(txtPwd.Text);
            user.UserEmail = txtEmail.Text.Trim();
            // A non-null return is an error message to show; null means the change went through.
            string msg = FrmChangePwd.RunUserAction(ECmdType.CMDTYPE_USER_CHANGE_EMAIL, user);
            if (msg != null)
            {
                FrmMsg.ShowNormal(msg);
                return;
            }
            FrmMsg.ShowNormal("修改邮箱成功!");
            DialogResult = DialogResult.OK;
        }
    }
}
