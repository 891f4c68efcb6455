/*
 * Checks the form fields in order and sends a REG command carrying a TNDataUser built from them.
 * If the server's first output is 0, it stores a ready-made TNUserLogin in UserConfig and closes
 * with OK. Any other answer shows the server message and keeps the form open.
 */
using System;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 注册新用户：在服务器上注册(REG)，成功后由 UserConfig 交给登录窗体登录。
    /// </summary>
    public partial class FrmNewUser : Form
    {
        /// <summary>
        /// Null until registration succeeds; it then holds the lower-cased user name and the MD5
        /// password string, not the typed password.
        /// </summary>
        public TNUserLogin UserConfig;

        public FrmNewUser()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string msg = null;
            // Checks run in order, and only the first failing one is shown.
            if (txtUsername.Text.Trim() == "")
            {
                msg = "请输入用户名!";
            }
            else if (txtEmail.Text.Trim() == "")
            {
                msg = "请输入邮箱!";
            }
            else if (txtPassword.Text == "")
            {
                msg = "请输入密码!";
            }
            else if (txtPassword.Text != txtPassword2.Text)
            {
                msg = "两次输入的密码不一致!";
            }
            if (msg != null)
            {
                FrmMsg.ShowNormal(msg);
                return;
            }

            TNDataUser user = new TNDataUser();
            // The login name is the lower-cased input while the nickname keeps its case, e.g.
            // "Alice" gives alice and Alice.
            user.Username = txtUsername.Text.Trim().ToLower();
            user.Nickname = txtUsername.Text.Trim();
            user.UserEmail = txtEmail.Text.Trim();
            // Only the MD5 string of the password is sent, and the same string is later passed to
            // TNUserLogin.
            user.Password = TNDataConverter.GetMD5String(txtPassword.Text);
            // The invite text is converted by TNInviteCodeTools and the result is sent as a string
            // in ExpandObject.
            user.ExpandObject = TNInviteCodeTools.FromInviteCode(txtInvite.Text).ToString();

            int result = -1;
            TNTaskInfo task = new TNTaskInfo(ECmdType.CMDTYPE_USER_REG, ECmdType.None, user);
            TNAction action = TNAction.RunAction(ECmdType.CMDTYPE_USER_REG, task);
            // Anything other than exactly two outputs leaves result at -1, which counts as
            // failure.
            if (action.Outputs.Count == 2)
            {
                int.TryParse(action.Outputs[0].ToString().Trim(), out result);
                msg = action.Outputs[1] as string;
            }
            if (result != 0)
            {
                FrmMsg.ShowNormal(string.IsNullOrEmpty(msg) ? "注册失败!" : msg.TrimStart('$'));
                return;
            }
            UserConfig = new TNUserLogin(user.Username, user.Password, true, true, false);
            DialogResult = DialogResult.OK;
        }
    }
}
