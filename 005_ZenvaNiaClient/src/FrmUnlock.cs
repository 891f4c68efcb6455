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
    public class FrmUnlock : Form
    {
        private Label lblPwd;
        private TNTextBox txtPwd;
        private Button btnOk;
        private Button btnCancel;

        public FrmUnlock()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (txtPwd.Text != TNAppParam.UserSetting.LKM)
            {
                FrmMsg.ShowNormal("密码锁密码不正确!");
                txtPwd.SelectAll();
                txtPwd.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblPwd = new Label();
            this.txtPwd = new TNTextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblPwd
            // 
            this.lblPwd.AutoSize = true;
            this.lblPwd.Location = new Point(20, 24);
            this.lblPwd.Name = "lblPwd";
            this.lblPwd.Text = "轻笔记已锁定，请输入密码锁密码：";
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new Point(23, 50);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new Size(254, 23);
            this.txtPwd.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(109, 92);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(80, 27);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "解锁";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 92);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 27);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            // 
            // FrmUnlock
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(300, 136);
            this.Controls.AddRange(new Control[] { this.lblPwd, this.txtPwd, this.btnOk, this.btnCancel });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUnlock";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "解锁轻笔记";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
