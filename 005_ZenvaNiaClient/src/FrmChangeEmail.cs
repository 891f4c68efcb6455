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
    public class FrmChangeEmail : Form
    {
        private Label lblEmail;
        private Label lblPwd;
        private TNTextBox txtEmail;
        private TNTextBox txtPwd;
        private Button btnOk;
        private Button btnCancel;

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
            string msg = FrmChangePwd.RunUserAction(ECmdType.CMDTYPE_USER_CHANGE_EMAIL, user);
            if (msg != null)
            {
                FrmMsg.ShowNormal(msg);
                return;
            }
            FrmMsg.ShowNormal("修改邮箱成功!");
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblEmail = new Label();
            this.lblPwd = new Label();
            this.txtEmail = new TNTextBox();
            this.txtPwd = new TNTextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblEmail.AutoSize = true;
            this.lblEmail.Location = new Point(20, 23);
            this.lblEmail.Text = "新邮箱：";
            this.lblPwd.AutoSize = true;
            this.lblPwd.Location = new Point(20, 57);
            this.lblPwd.Text = "登录密码：";
            // 
            // txtEmail、txtPwd
            // 
            this.txtEmail.Location = new Point(96, 20);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new Size(200, 23);
            this.txtEmail.TabIndex = 0;
            this.txtPwd.Location = new Point(96, 54);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new Size(200, 23);
            this.txtPwd.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(140, 94);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 27);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(221, 94);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            // 
            // FrmChangeEmail
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(318, 136);
            this.Controls.AddRange(new Control[] { this.lblEmail, this.lblPwd, this.txtEmail, this.txtPwd, this.btnOk, this.btnCancel });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmChangeEmail";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "修改邮箱";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
