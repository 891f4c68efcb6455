namespace ZenvaNia.Client
{
    partial class FrmChangePwd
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
            this.lblOld = new System.Windows.Forms.Label();
            this.lblNew = new System.Windows.Forms.Label();
            this.lblNew2 = new System.Windows.Forms.Label();
            this.txtOld = new ZenvaNia.Common.TNControl.TNTextBox();
            this.txtNew = new ZenvaNia.Common.TNControl.TNTextBox();
            this.txtNew2 = new ZenvaNia.Common.TNControl.TNTextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblOld.AutoSize = true;
            this.lblOld.Location = new System.Drawing.Point(20, 23);
            this.lblOld.Text = "原密码：";
            this.lblNew.AutoSize = true;
            this.lblNew.Location = new System.Drawing.Point(20, 57);
            this.lblNew.Text = "新密码：";
            this.lblNew2.AutoSize = true;
            this.lblNew2.Location = new System.Drawing.Point(20, 91);
            this.lblNew2.Text = "确认新密码：";
            // 
            // txtOld、txtNew、txtNew2
            // 
            this.txtOld.Location = new System.Drawing.Point(106, 20);
            this.txtOld.Name = "txtOld";
            this.txtOld.PasswordChar = '*';
            this.txtOld.Size = new System.Drawing.Size(190, 23);
            this.txtOld.TabIndex = 0;
            this.txtNew.Location = new System.Drawing.Point(106, 54);
            this.txtNew.Name = "txtNew";
            this.txtNew.PasswordChar = '*';
            this.txtNew.Size = new System.Drawing.Size(190, 23);
            this.txtNew.TabIndex = 1;
            this.txtNew2.Location = new System.Drawing.Point(106, 88);
            this.txtNew2.Name = "txtNew2";
            this.txtNew2.PasswordChar = '*';
            this.txtNew2.Size = new System.Drawing.Size(190, 23);
            this.txtNew2.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(140, 128);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 27);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 128);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 27);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            // 
            // FrmChangePwd
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(318, 170);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblOld, this.lblNew, this.lblNew2, this.txtOld, this.txtNew, this.txtNew2, this.btnOk, this.btnCancel });
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmChangePwd";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "修改密码";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblOld;
        private System.Windows.Forms.Label lblNew;
        private System.Windows.Forms.Label lblNew2;
        private ZenvaNia.Common.TNControl.TNTextBox txtOld;
        private ZenvaNia.Common.TNControl.TNTextBox txtNew;
        private ZenvaNia.Common.TNControl.TNTextBox txtNew2;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
