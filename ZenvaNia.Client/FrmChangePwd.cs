/*
 * Changes the signed-in user's password. The old and new entries are hashed with MD5 and sent
 * through a shared command runner that pauses automatic sync around the call. btnOk_Click checks
 * the input, builds a TNDataUser and hands it to RunUserAction. RunUserAction returns null on
 * success or a message for the caller to show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Sync;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 修改密码：经 TNSyncCenter 的 CMDTYPE_USER_CHANGE_PWD 发送到服务器，
    /// 成功后由 TNSyncReceiver.ReceiveChangePassword 更新本地的密码
    /// </summary>
    public partial class FrmChangePwd : Form
    {
        public FrmChangePwd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 同步执行个人资料命令(修改密码/邮箱)，与 ValdeRixUtils.CheckEmail 同样暂停自动同步。
        /// 成功返回 null，失败返回要显示的信息
        /// </summary>
        internal static string RunUserAction(ECmdType cmdType, TNDataUser user)
        {
            // Sync is switched off before IsSyncing is checked, so no new sync round can start
            // between the check and the command. Both flags are restored on every return path.
            TNDataSync.S.CanSync = false;
            TNSyncCenter.S.SetTimerEnableToSync(false);
            // If a sync is already running, the command is not sent. The timer goes back to the
            // user's AutoSync setting and a resource message is returned.
            if (TNDataSync.S.IsSyncing)
            {
                TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                TNDataSync.S.CanSync = true;
                return R.Word[59];
            }
            TNAction action = TNAction.RunAction(cmdType, new TNTaskInfo(cmdType, ECmdType.None, user));
            TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
            TNDataSync.S.CanSync = true;
            int result = -1;
            string msg = null;
            // Outputs is read only when it holds exactly two items, a result code and a message.
            // Any other count leaves result at -1, which counts as failure. For example, outputs "
            // 0 " and null give result 0 and a null return.
            if (action.Outputs.Count == 2)
            {
                int.TryParse(action.Outputs[0].ToString().Trim(), out result);
                msg = action.Outputs[1] as string;
            }
            // Any nonzero code fails. A message such as "$Wrong password" is shown as "Wrong
            // password". A null message, or one without the leading $, falls back to the
            // network-failure text.
            if (result == 0)
            {
                return null;
            }
            // "$" 开头的是服务器返回的信息
            return msg != null && msg.StartsWith("$") ? msg.Substring(1) : "操作失败，请检查网络连接是否正常!";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (txtOld.Text == "" || txtNew.Text == "")
            {
                FrmMsg.ShowNormal(R.Word[10]);
                return;
            }
            if (txtNew.Text != txtNew2.Text)
            {
                FrmMsg.ShowNormal("两次输入的新密码不一致!");
                return;
            }
            // 密码以 MD5 保存和发送，新密码放在 ExpandObject 中(见 TNCmd_CHANGE_PWD)
            TNDataUser user = new TNDataUser();
            user.Username = TNDataUser.S.Username;
            // Both passwords travel as MD5 strings. Password carries the old one and ExpandObject
            // carries the new one.
            user.Password = TNDataConverter.GetMD5String(txtOld.Text);
            user.ExpandObject = TNDataConverter.GetMD5String(txtNew.Text);
            string msg = RunUserAction(ECmdType.CMDTYPE_USER_CHANGE_PWD, user);
            if (msg != null)
            {
                FrmMsg.ShowNormal(msg);
                return;
            }
            FrmMsg.ShowNormal("修改密码成功!");
            // The dialog closes with OK only after the command reported code 0.
            DialogResult = DialogResult.OK;
        }
    }
}
