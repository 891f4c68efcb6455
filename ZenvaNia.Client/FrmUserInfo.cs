/*
 * Shows the account profile and the bound third-party accounts. From here the user can change the
 * password or email, verify the email, or unbind an account. The profile text is rebuilt from the
 * user object after each email action. Unbinding runs as a background sync task. The button stays
 * disabled until UnBinding receives the finished task, reports the outcome and reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Sync;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 用户信息：账户资料、修改密码/邮箱、验证邮箱，以及第三方账户绑定的列表与解除绑定
    /// </summary>
    public partial class FrmUserInfo : Form
    {
        private TNDataUser m_User;
        /// <summary>
        /// 与 lstBinding 各行对应的绑定
        /// </summary>
        private List<TNDataReceiveGet_Binding_List> m_Bindings = new List<TNDataReceiveGet_Binding_List>();

        public FrmUserInfo(TNDataUser user)
        {
            InitializeComponent();
            m_User = user;
            ShowUserInfo();
            ShowBindingList();
        }

        /// <summary>
        /// 解除绑定任务结束(成功或失败)时由 FrmMain 调用
        /// </summary>
        public void UnBinding(TNTaskInfo task)
        {
            btnUnBinding.Enabled = true;
            // A task Result of 0 means the unbind succeeded; any other value is a failure.
            if (task.Result == 0)
            {
                FrmMsg.ShowNormal("解除绑定成功!");
            }
            else
            {
                // The failure detail comes from the sync log message, with its leading '$'
                // characters stripped.
                FrmMsg.ShowNormal(string.Format("解除绑定失败!\r\n{0}", TNDataSync.S.LogInfo.ShowMsg.TrimStart('$')));
            }
            ShowBindingList();
        }

        private void ShowUserInfo()
        {
            // Sizes are bytes divided by 1048576 to give megabytes, so 5242880 bytes shows as
            // "5.0M". An EmailVerify of -1 adds the unverified marker.
            lblInfo.Text = string.Format("用户名：{0}\r\n昵称：{1}\r\n邮箱：{2}{3}\r\n空间：已用 {4:F1}M / 共 {5:F1}M\r\n贡献值：{6}",
                m_User.Username, m_User.Nickname, m_User.UserEmail, m_User.EmailVerify == -1 ? "(未验证)" : "",
                m_User.UsedSpace / 1048576.0, m_User.TotalSpace / 1048576.0, m_User.Contribution);
            // Verification is offered only while EmailVerify is -1.
            btnCheckEmail.Enabled = m_User.EmailVerify == -1;
        }

        private void ShowBindingList()
        {
            // Copying the shared list keeps row i of lstBinding matched to m_Bindings[i] when the
            // button handler looks up the selection, even if TNAppParam.BindingList changes later.
            m_Bindings = new List<TNDataReceiveGet_Binding_List>(TNAppParam.BindingList);
            lstBinding.Items.Clear();
            foreach (TNDataReceiveGet_Binding_List b in m_Bindings)
            {
                ILogin login = TNLoginFactory.CreateLogin(b.USER_TYPE);
                // When no login provider exists for the type, the row shows USER_TYPE's own text
                // instead of a friendly name.
                lstBinding.Items.Add(string.Format("{0}：{1}", login == null ? b.USER_TYPE.ToString() : login.Friendname, b.SHOW_NAME));
            }
        }

        private void btnChangePwd_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.ChangePwd();
        }

        private void btnChangeEmail_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.ChangeEmail();
            ShowUserInfo();
        }

        private void btnCheckEmail_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.CheckEmail();
            ShowUserInfo();
        }

        private void btnUnBinding_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, so there is nothing to unbind.
            if (lstBinding.SelectedIndex < 0)
            {
                return;
            }
            TNDataReceiveGet_Binding_List binding = m_Bindings[lstBinding.SelectedIndex];
            if (FrmMsg.ShowYesNo(string.Format("您是否要解除与[{0}]的绑定？", lstBinding.SelectedItem)) != DialogResult.Yes)
            {
                return;
            }
            // 结果经 FrmMain.Sync_RefreshTaskUI 回到 UnBinding(task)
            btnUnBinding.Enabled = false;
            TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.UnBinding, ECmdType.UnBinding, binding));
        }
    }
}
