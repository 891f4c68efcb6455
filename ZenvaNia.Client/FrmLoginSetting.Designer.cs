namespace ZenvaNia.Client
{
    partial class FrmLoginSetting
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkProxy = new System.Windows.Forms.CheckBox();
            this.lblType = new System.Windows.Forms.Label();
            this.cmbProxyType = new System.Windows.Forms.ComboBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.chkUserPwd = new System.Windows.Forms.CheckBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkProxy
            // 
            this.chkProxy.AutoSize = true;
            this.chkProxy.Location = new System.Drawing.Point(12, 12);
            this.chkProxy.Name = "chkProxy";
            this.chkProxy.TabIndex = 0;
            this.chkProxy.Text = "使用代理服务器";
            // 
            // proxy type, address, port
            // 
            this.lblType.Location = new System.Drawing.Point(12, 45);
            this.lblType.Size = new System.Drawing.Size(70, 20);
            this.lblType.Text = "类型：";
            this.cmbProxyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProxyType.Items.AddRange(new object[] { "HTTP", "SOCKS5" });
            this.cmbProxyType.Location = new System.Drawing.Point(85, 42);
            this.cmbProxyType.Name = "cmbProxyType";
            this.cmbProxyType.Size = new System.Drawing.Size(100, 25);
            this.cmbProxyType.TabIndex = 1;
            this.lblAddress.Location = new System.Drawing.Point(12, 79);
            this.lblAddress.Size = new System.Drawing.Size(70, 20);
            this.lblAddress.Text = "地址：";
            this.txtAddress.Location = new System.Drawing.Point(85, 76);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(150, 23);
            this.txtAddress.TabIndex = 2;
            this.lblPort.Location = new System.Drawing.Point(245, 79);
            this.lblPort.Size = new System.Drawing.Size(45, 20);
            this.lblPort.Text = "端口：";
            this.txtPort.Location = new System.Drawing.Point(290, 76);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(60, 23);
            this.txtPort.TabIndex = 3;
            // 
            // chkUserPwd, username, password
            // 
            this.chkUserPwd.AutoSize = true;
            this.chkUserPwd.Location = new System.Drawing.Point(12, 110);
            this.chkUserPwd.Name = "chkUserPwd";
            this.chkUserPwd.TabIndex = 4;
            this.chkUserPwd.Text = "需要身份验证";
            this.lblUsername.Location = new System.Drawing.Point(12, 143);
            this.lblUsername.Size = new System.Drawing.Size(70, 20);
            this.lblUsername.Text = "用户名：";
            this.txtUsername.Location = new System.Drawing.Point(85, 140);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(150, 23);
            this.txtUsername.TabIndex = 5;
            this.lblPassword.Location = new System.Drawing.Point(12, 177);
            this.lblPassword.Size = new System.Drawing.Size(70, 20);
            this.lblPassword.Text = "密码：";
            this.txtPassword.Location = new System.Drawing.Point(85, 174);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(150, 23);
            this.txtPassword.TabIndex = 6;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(170, 215);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(87, 27);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(263, 215);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消";
            // 
            // FrmLoginSetting
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(365, 255);
            this.Controls.Add(this.chkProxy);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.cmbProxyType);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.chkUserPwd);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLoginSetting";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "登录设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox chkProxy;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.ComboBox cmbProxyType;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.CheckBox chkUserPwd;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
