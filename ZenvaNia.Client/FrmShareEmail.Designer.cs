namespace ZenvaNia.Client
{
    partial class FrmShareEmail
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
            this.lblTo = new System.Windows.Forms.Label();
            this.txtTo = new System.Windows.Forms.TextBox();
            this.lblToTip = new System.Windows.Forms.Label();
            this.lblSubject = new System.Windows.Forms.Label();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.lblAddition = new System.Windows.Forms.Label();
            this.txtAddition = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(12, 15);
            this.lblTo.Name = "lblTo";
            this.lblTo.Text = "收件人";
            // 
            // txtTo
            // 
            this.txtTo.Location = new System.Drawing.Point(80, 12);
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new System.Drawing.Size(325, 23);
            // 
            // lblToTip
            // 
            this.lblToTip.AutoSize = true;
            this.lblToTip.ForeColor = System.Drawing.Color.Gray;
            this.lblToTip.Location = new System.Drawing.Point(80, 40);
            this.lblToTip.Name = "lblToTip";
            this.lblToTip.Text = "多个邮箱用逗号或分号隔开";
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(12, 68);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Text = "主题";
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new System.Drawing.Point(80, 65);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(325, 23);
            // 
            // lblAddition
            // 
            this.lblAddition.AutoSize = true;
            this.lblAddition.Location = new System.Drawing.Point(12, 100);
            this.lblAddition.Name = "lblAddition";
            this.lblAddition.Text = "附言";
            // 
            // txtAddition
            // 
            this.txtAddition.Location = new System.Drawing.Point(80, 97);
            this.txtAddition.Multiline = true;
            this.txtAddition.Name = "txtAddition";
            this.txtAddition.Size = new System.Drawing.Size(325, 110);
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(249, 222);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(75, 23);
            this.btnSend.Text = "发送";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(330, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "取消";
            // 
            // FrmShareEmail
            // 
            this.ClientSize = new System.Drawing.Size(420, 260);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblTo, this.txtTo, this.lblToTip, this.lblSubject, this.txtSubject, this.lblAddition, this.txtAddition, this.btnSend, this.btnCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FrmShareEmail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "分享到邮件";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.TextBox txtTo;
        private System.Windows.Forms.Label lblToTip;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.Label lblAddition;
        private System.Windows.Forms.TextBox txtAddition;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnCancel;
    }
}
