/*
 * Requests a password reset for a username or email by running the forget-password command and
 * reporting the result. Unlike FrmChangePwd.RunUserAction, it does not pause sync around the call.
 */
using System;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 忘记密码：向服务器发送 FORGET_PWD，并显示结果。
    /// </summary>
    public partial class FrmForgetPwd : Form
    {
        public FrmForgetPwd()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string username = txtUsername.Text.Trim();
            if (username == "")
            {
                FrmMsg.ShowNormal("请输入用户名或邮箱!");
                return;
            }
            string msg = "";
            int result = -1;
            TNTaskInfo task = new TNTaskInfo(ECmdType.CMDTYPE_USER_FORGET_PWD, ECmdType.None, username);
            TNAction action = TNAction.RunAction(ECmdType.CMDTYPE_USER_FORGET_PWD, task);
            // Only a two-item output is parsed. With any other count, result stays -1 and the
            // failure branch runs.
            if (action.Outputs.Count == 2)
            {
                int.TryParse(action.Outputs[0].ToString().Trim(), out result);
                msg = action.Outputs[1] as string;
            }
            if (result != 0)
            {
                // All leading $ characters are stripped from the server message. An empty or null
                // message shows the generic failure text instead.
                FrmMsg.ShowNormal(string.IsNullOrEmpty(msg) ? "找回密码失败!" : msg.TrimStart('$'));
                return;
            }
            // The success message echoes the trimmed text the user entered, whether it was a
            // username or an email.
            FrmMsg.ShowNormal(string.Format("重置密码的邮件已发送至[ {0} ]的注册邮箱,请您登录邮箱查收!", username));
            DialogResult = DialogResult.OK;
        }
    }
}
