namespace ZenvaNia.Client
{
    partial class FrmLogin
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLogin));
            this.chkPassword = new System.Windows.Forms.CheckBox();
            this.chkAutoLogin = new System.Windows.Forms.CheckBox();
            this.comboUsername = new System.Windows.Forms.ComboBox();
            this.txtPassword = new ZenvaNia.Common.TNControl.TNTextBox();
            this.btnLogin = new ZenvaNia.Common.TNControl.TNButton();
            this.btnSet = new ZenvaNia.Common.TNControl.TNButton();
            this.btnClose = new ZenvaNia.Common.TNControl.TNPanel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.btnMode = new ZenvaNia.Common.TNControl.TNPanel();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.pnlButtom = new System.Windows.Forms.Panel();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblForgetPwd = new ZenvaNia.Common.TNControl.TNLabel();
            this.lblNewUser = new ZenvaNia.Common.TNControl.TNLabel();
            this.timerMode = new System.Windows.Forms.Timer(this.components);
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // chkPassword
            // 
            this.chkPassword.AutoSize = true;
            this.chkPassword.BackColor = System.Drawing.SystemColors.Control;
            this.chkPassword.Location = new System.Drawing.Point(17, 205);
            this.chkPassword.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.chkPassword.Name = "chkPassword";
            this.chkPassword.Size = new System.Drawing.Size(75, 21);
            this.chkPassword.TabIndex = 2;
            this.chkPassword.Text = "记住密码";
            this.chkPassword.UseVisualStyleBackColor = false;
            this.chkPassword.CheckedChanged += new System.EventHandler(this.chkPassword_CheckedChanged);
            // 
            // chkAutoLogin
            // 
            this.chkAutoLogin.AutoSize = true;
            this.chkAutoLogin.BackColor = System.Drawing.SystemColors.Control;
            this.chkAutoLogin.Location = new System.Drawing.Point(219, 205);
            this.chkAutoLogin.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.chkAutoLogin.Name = "chkAutoLogin";
            this.chkAutoLogin.Size = new System.Drawing.Size(75, 21);
            this.chkAutoLogin.TabIndex = 3;
            this.chkAutoLogin.Text = "自动登录";
            this.chkAutoLogin.UseVisualStyleBackColor = false;
            this.chkAutoLogin.CheckedChanged += new System.EventHandler(this.chkAutoLogin_CheckedChanged);
            // 
            // comboUsername
            // 
            this.comboUsername.FormattingEnabled = true;
            this.comboUsername.Location = new System.Drawing.Point(16, 135);
            this.comboUsername.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.comboUsername.Name = "comboUsername";
            this.comboUsername.Size = new System.Drawing.Size(271, 25);
            this.comboUsername.TabIndex = 0;
            this.comboUsername.SelectedIndexChanged += new System.EventHandler(this.comboUsername_SelectedIndexChanged);
            this.comboUsername.TextChanged += new System.EventHandler(this.comboUsername_TextChanged);
            this.comboUsername.Leave += new System.EventHandler(this.comboUsername_Leave);
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.EmptyTip = "密码";
            this.txtPassword.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPassword.GetHalf = true;
            this.txtPassword.Location = new System.Drawing.Point(16, 170);
            this.txtPassword.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.txtPassword.MaxLength = 32;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(271, 23);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.SystemColors.Control;
            this.btnLogin.CanSelected = false;
            this.btnLogin.Location = new System.Drawing.Point(294, 241);
            this.btnLogin.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(63, 23);
            this.btnLogin.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnLogin.TabIndex = 20;
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnSet
            // 
            this.btnSet.BackColor = System.Drawing.SystemColors.Control;
            this.btnSet.CanSelected = false;
            this.btnSet.Location = new System.Drawing.Point(171, 241);
            this.btnSet.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(63, 23);
            this.btnSet.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnSet.TabIndex = 21;
            this.btnSet.UseVisualStyleBackColor = false;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackColor = System.Drawing.SystemColors.Control;
            this.btnClose.CanSelected = false;
            this.btnClose.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(333, 3);
            this.btnClose.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(38, 19);
            this.btnClose.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnClose.TabIndex = 23;
            this.btnClose.TabStop = false;
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.SystemColors.Control;
            this.pnlMain.Controls.Add(this.btnMode);
            this.pnlMain.Controls.Add(this.picIcon);
            this.pnlMain.Controls.Add(this.pnlButtom);
            this.pnlMain.Controls.Add(this.pnlTitle);
            this.pnlMain.Controls.Add(this.lblForgetPwd);
            this.pnlMain.Controls.Add(this.txtPassword);
            this.pnlMain.Controls.Add(this.chkPassword);
            this.pnlMain.Controls.Add(this.lblNewUser);
            this.pnlMain.Controls.Add(this.chkAutoLogin);
            this.pnlMain.Controls.Add(this.btnLogin);
            this.pnlMain.Controls.Add(this.btnSet);
            this.pnlMain.Controls.Add(this.comboUsername);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(1, 1);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(373, 293);
            this.pnlMain.TabIndex = 24;
            // 
            // btnMode
            // 
            this.btnMode.CanSelected = false;
            this.btnMode.Location = new System.Drawing.Point(16, 241);
            this.btnMode.Name = "btnMode";
            this.btnMode.Size = new System.Drawing.Size(136, 23);
            this.btnMode.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnMode.TabIndex = 27;
            this.btnMode.Click += new System.EventHandler(this.btnMode_Click);
            // 
            // picIcon
            // 
            this.picIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picIcon.Dock = System.Windows.Forms.DockStyle.Top;
            this.picIcon.Location = new System.Drawing.Point(0, 25);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(373, 95);
            this.picIcon.TabIndex = 26;
            this.picIcon.TabStop = false;
            this.picIcon.Click += new System.EventHandler(this.picIcon_Click);
            // 
            // pnlButtom
            // 
            this.pnlButtom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtom.Location = new System.Drawing.Point(0, 268);
            this.pnlButtom.Name = "pnlButtom";
            this.pnlButtom.Size = new System.Drawing.Size(373, 25);
            this.pnlButtom.TabIndex = 25;
            // 
            // pnlTitle
            // 
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(373, 25);
            this.pnlTitle.TabIndex = 24;
            this.pnlTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlTitle_MouseMove);
            // 
            // lblForgetPwd
            // 
            this.lblForgetPwd.AutoSize = true;
            this.lblForgetPwd.ColorMouseDown = System.Drawing.Color.Red;
            this.lblForgetPwd.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblForgetPwd.ForeColor = System.Drawing.Color.Blue;
            this.lblForgetPwd.IsLink = true;
            this.lblForgetPwd.Location = new System.Drawing.Point(302, 174);
            this.lblForgetPwd.Name = "lblForgetPwd";
            this.lblForgetPwd.NormalForeColor = System.Drawing.Color.Blue;
            this.lblForgetPwd.Size = new System.Drawing.Size(56, 17);
            this.lblForgetPwd.TabIndex = 23;
            this.lblForgetPwd.Text = "忘记密码";
            this.lblForgetPwd.Click += new System.EventHandler(this.lblForgetPwd_Click);
            // 
            // lblNewUser
            // 
            this.lblNewUser.AutoSize = true;
            this.lblNewUser.ColorMouseDown = System.Drawing.Color.Red;
            this.lblNewUser.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblNewUser.ForeColor = System.Drawing.Color.Blue;
            this.lblNewUser.IsLink = true;
            this.lblNewUser.Location = new System.Drawing.Point(302, 139);
            this.lblNewUser.Name = "lblNewUser";
            this.lblNewUser.NormalForeColor = System.Drawing.Color.Blue;
            this.lblNewUser.Size = new System.Drawing.Size(56, 17);
            this.lblNewUser.TabIndex = 22;
            this.lblNewUser.Text = "注册用户";
            this.lblNewUser.Click += new System.EventHandler(this.lblNewUser_Click);
            // 
            // timerMode
            // 
            this.timerMode.Interval = 50;
            this.timerMode.Tick += new System.EventHandler(this.timerMode_Tick);
            // 
            // FrmLogin
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(375, 295);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pnlMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FrmLogin";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Text = "用户登录";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.FrmLogin_Activated);
            this.Load += new System.EventHandler(this.FrmLogin_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmLogin_KeyPress);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox chkPassword;
        private System.Windows.Forms.CheckBox chkAutoLogin;
        private System.Windows.Forms.ComboBox comboUsername;
        private ZenvaNia.Common.TNControl.TNTextBox txtPassword;
        private ZenvaNia.Common.TNControl.TNButton btnLogin;
        private ZenvaNia.Common.TNControl.TNButton btnSet;
        private ZenvaNia.Common.TNControl.TNPanel btnClose;
        private System.Windows.Forms.Panel pnlMain;
        private ZenvaNia.Common.TNControl.TNLabel lblNewUser;
        private ZenvaNia.Common.TNControl.TNLabel lblForgetPwd;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Panel pnlButtom;
        private System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.Timer timerMode;
        private ZenvaNia.Common.TNControl.TNPanel btnMode;
    }
}
