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
    public class FrmChangePwd : Form
    {
        private Label lblOld;
        private Label lblNew;
        private Label lblNew2;
        private TNTextBox txtOld;
        private TNTextBox txtNew;
        private TNTextBox txtNew2;
        private Button btnOk;
        private Button btnCancel;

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
            TNDataSync.S.CanSync = false;
            TNSyncCenter.S.SetTimerEnableToSync(false);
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
            if (action.Outputs.Count == 2)
            {
                int.TryParse(action.Outputs[0].ToString().Trim(), out result);
                msg = action.Outputs[1] as string;
            }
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
            user.Password = TNDataConverter.GetMD5String(txtOld.Text);
            user.ExpandObject = TNDataConverter.GetMD5String(txtNew.Text);
            string msg = RunUserAction(ECmdType.CMDTYPE_USER_CHANGE_PWD, user);
            if (msg != null)
            {
                FrmMsg.ShowNormal(msg);
                return;
            }
            FrmMsg.ShowNormal("修改密码成功!");
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblOld = new Label();
            this.lblNew = new Label();
            this.lblNew2 = new Label();
            this.txtOld = new TNTextBox();
            this.txtNew = new TNTextBox();
            this.txtNew2 = new TNTextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblOld.AutoSize = true;
            this.lblOld.Location = new Point(20, 23);
            this.lblOld.Text = "原密码：";
            this.lblNew.AutoSize = true;
            this.lblNew.Location = new Point(20, 57);
            this.lblNew.Text = "新密码：";
            this.lblNew2.AutoSize = true;
            this.lblNew2.Location = new Point(20, 91);
            this.lblNew2.Text = "确认新密码：";
            // 
            // txtOld、txtNew、txtNew2
            // 
            this.txtOld.Location = new Point(106, 20);
            this.txtOld.Name = "txtOld";
            this.txtOld.PasswordChar = '*';
            this.txtOld.Size = new Size(190, 23);
            this.txtOld.TabIndex = 0;
            this.txtNew.Location = new Point(106, 54);
            this.txtNew.Name = "txtNew";
            this.txtNew.PasswordChar = '*';
            this.txtNew.Size = new Size(190, 23);
            this.txtNew.TabIndex = 1;
            this.txtNew2.Location = new Point(106, 88);
            this.txtNew2.Name = "txtNew2";
            this.txtNew2.PasswordChar = '*';
            this.txtNew2.Size = new Size(190, 23);
            this.txtNew2.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(140, 128);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 27);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(221, 128);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 27);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            // 
            // FrmChangePwd
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(318, 170);
            this.Controls.AddRange(new Control[] { this.lblOld, this.lblNew, this.lblNew2, this.txtOld, this.txtNew, this.txtNew2, this.btnOk, this.btnCancel });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmChangePwd";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "修改密码";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
