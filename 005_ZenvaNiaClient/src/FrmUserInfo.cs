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
    public class FrmUserInfo : Form
    {
        private TNDataUser m_User;
        /// <summary>
        /// 与 lstBinding 各行对应的绑定
        /// </summary>
        private List<TNDataReceiveGet_Binding_List> m_Bindings = new List<TNDataReceiveGet_Binding_List>();

        private Label lblInfo;
        private Button btnChangePwd;
        private Button btnChangeEmail;
        private Button btnCheckEmail;
        private Label lblBinding;
        private ListBox lstBinding;
        private Button btnUnBinding;
        private Button btnOk;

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
            if (task.Result == 0)
            {
                FrmMsg.ShowNormal("解除绑定成功!");
            }
            else
            {
                FrmMsg.ShowNormal(string.Format("解除绑定失败!\r\n{0}", TNDataSync.S.LogInfo.ShowMsg.TrimStart('$')));
            }
            ShowBindingList();
        }

        private void ShowUserInfo()
        {
            lblInfo.Text = string.Format("用户名：{0}\r\n昵称：{1}\r\n邮箱：{2}{3}\r\n空间：已用 {4:F1}M / 共 {5:F1}M\r\n贡献值：{6}",
                m_User.Username, m_User.Nickname, m_User.UserEmail, m_User.EmailVerify == -1 ? "(未验证)" : "",
                m_User.UsedSpace / 1048576.0, m_User.TotalSpace / 1048576.0, m_User.Contribution);
            btnCheckEmail.Enabled = m_User.EmailVerify == -1;
        }

        private void ShowBindingList()
        {
            m_Bindings = new List<TNDataReceiveGet_Binding_List>(TNAppParam.BindingList);
            lstBinding.Items.Clear();
            foreach (TNDataReceiveGet_Binding_List b in m_Bindings)
            {
                ILogin login = TNLoginFactory.CreateLogin(b.USER_TYPE);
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

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.btnChangePwd = new Button();
            this.btnChangeEmail = new Button();
            this.btnCheckEmail = new Button();
            this.lblBinding = new Label();
            this.lstBinding = new ListBox();
            this.btnUnBinding = new Button();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new Point(20, 16);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(260, 110);
            // 
            // btnChangePwd、btnChangeEmail、btnCheckEmail
            // 
            this.btnChangePwd.Location = new Point(290, 16);
            this.btnChangePwd.Name = "btnChangePwd";
            this.btnChangePwd.Size = new Size(90, 27);
            this.btnChangePwd.TabIndex = 0;
            this.btnChangePwd.Text = "修改密码";
            this.btnChangePwd.Click += new EventHandler(this.btnChangePwd_Click);
            this.btnChangeEmail.Location = new Point(290, 50);
            this.btnChangeEmail.Name = "btnChangeEmail";
            this.btnChangeEmail.Size = new Size(90, 27);
            this.btnChangeEmail.TabIndex = 1;
            this.btnChangeEmail.Text = "修改邮箱";
            this.btnChangeEmail.Click += new EventHandler(this.btnChangeEmail_Click);
            this.btnCheckEmail.Location = new Point(290, 84);
            this.btnCheckEmail.Name = "btnCheckEmail";
            this.btnCheckEmail.Size = new Size(90, 27);
            this.btnCheckEmail.TabIndex = 2;
            this.btnCheckEmail.Text = "验证邮箱";
            this.btnCheckEmail.Click += new EventHandler(this.btnCheckEmail_Click);
            // 
            // lblBinding
            // 
            this.lblBinding.AutoSize = true;
            this.lblBinding.Location = new Point(20, 134);
            this.lblBinding.Name = "lblBinding";
            this.lblBinding.Text = "已绑定的账户：";
            // 
            // lstBinding
            // 
            this.lstBinding.ItemHeight = 17;
            this.lstBinding.Location = new Point(23, 156);
            this.lstBinding.Name = "lstBinding";
            this.lstBinding.Size = new Size(257, 89);
            this.lstBinding.TabIndex = 3;
            // 
            // btnUnBinding
            // 
            this.btnUnBinding.Location = new Point(290, 156);
            this.btnUnBinding.Name = "btnUnBinding";
            this.btnUnBinding.Size = new Size(90, 27);
            this.btnUnBinding.TabIndex = 4;
            this.btnUnBinding.Text = "解除绑定";
            this.btnUnBinding.Click += new EventHandler(this.btnUnBinding_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(305, 258);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 27);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "关闭";
            // 
            // FrmUserInfo
            // 
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(400, 300);
            this.Controls.AddRange(new Control[] { this.lblInfo, this.btnChangePwd, this.btnChangeEmail, this.btnCheckEmail, this.lblBinding, this.lstBinding, this.btnUnBinding, this.btnOk });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUserInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "用户信息";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
