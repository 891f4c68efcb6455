namespace ZenvaNia.Client
{
    partial class FrmUserInfo
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnChangePwd = new System.Windows.Forms.Button();
            this.btnChangeEmail = new System.Windows.Forms.Button();
            this.btnCheckEmail = new System.Windows.Forms.Button();
            this.lblBinding = new System.Windows.Forms.Label();
            this.lstBinding = new System.Windows.Forms.ListBox();
            this.btnUnBinding = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(20, 16);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(260, 110);
            // 
            // btnChangePwd、btnChangeEmail、btnCheckEmail
            // 
            this.btnChangePwd.Location = new System.Drawing.Point(290, 16);
            this.btnChangePwd.Name = "btnChangePwd";
            this.btnChangePwd.Size = new System.Drawing.Size(90, 27);
            this.btnChangePwd.TabIndex = 0;
            this.btnChangePwd.Text = "修改密码";
            this.btnChangePwd.Click += new System.EventHandler(this.btnChangePwd_Click);
            this.btnChangeEmail.Location = new System.Drawing.Point(290, 50);
            this.btnChangeEmail.Name = "btnChangeEmail";
            this.btnChangeEmail.Size = new System.Drawing.Size(90, 27);
            this.btnChangeEmail.TabIndex = 1;
            this.btnChangeEmail.Text = "修改邮箱";
            this.btnChangeEmail.Click += new System.EventHandler(this.btnChangeEmail_Click);
            this.btnCheckEmail.Location = new System.Drawing.Point(290, 84);
            this.btnCheckEmail.Name = "btnCheckEmail";
            this.btnCheckEmail.Size = new System.Drawing.Size(90, 27);
            this.btnCheckEmail.TabIndex = 2;
            this.btnCheckEmail.Text = "验证邮箱";
            this.btnCheckEmail.Click += new System.EventHandler(this.btnCheckEmail_Click);
            // 
            // lblBinding
            // 
            this.lblBinding.AutoSize = true;
            this.lblBinding.Location = new System.Drawing.Point(20, 134);
            this.lblBinding.Name = "lblBinding";
            this.lblBinding.Text = "已绑定的账户：";
            // 
            // lstBinding
            // 
            this.lstBinding.ItemHeight = 17;
            this.lstBinding.Location = new System.Drawing.Point(23, 156);
            this.lstBinding.Name = "lstBinding";
            this.lstBinding.Size = new System.Drawing.Size(257, 89);
            this.lstBinding.TabIndex = 3;
            // 
            // btnUnBinding
            // 
            this.btnUnBinding.Location = new System.Drawing.Point(290, 156);
            this.btnUnBinding.Name = "btnUnBinding";
            this.btnUnBinding.Size = new System.Drawing.Size(90, 27);
            this.btnUnBinding.TabIndex = 4;
            this.btnUnBinding.Text = "解除绑定";
            this.btnUnBinding.Click += new System.EventHandler(this.btnUnBinding_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(305, 258);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 27);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "关闭";
            // 
            // FrmUserInfo
            // 
            this.CancelButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblInfo, this.btnChangePwd, this.btnChangeEmail, this.btnCheckEmail, this.lblBinding, this.lstBinding, this.btnUnBinding, this.btnOk });
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUserInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "用户信息";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnChangePwd;
        private System.Windows.Forms.Button btnChangeEmail;
        private System.Windows.Forms.Button btnCheckEmail;
        private System.Windows.Forms.Label lblBinding;
        private System.Windows.Forms.ListBox lstBinding;
        private System.Windows.Forms.Button btnUnBinding;
        private System.Windows.Forms.Button btnOk;
    }
}
