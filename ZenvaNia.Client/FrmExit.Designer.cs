namespace ZenvaNia.Client
{
    partial class FrmExit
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
            this.lblTip = new System.Windows.Forms.Label();
            this.rBtnMin = new System.Windows.Forms.RadioButton();
            this.rBtnExit = new System.Windows.Forms.RadioButton();
            this.chkTip = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new System.Drawing.Point(20, 18);
            this.lblTip.Name = "lblTip";
            this.lblTip.Text = "关闭主窗口时：";
            // 
            // rBtnMin
            // 
            this.rBtnMin.AutoSize = true;
            this.rBtnMin.Location = new System.Drawing.Point(36, 44);
            this.rBtnMin.Name = "rBtnMin";
            this.rBtnMin.TabIndex = 0;
            this.rBtnMin.Text = "最小化到系统托盘，不退出程序";
            // 
            // rBtnExit
            // 
            this.rBtnExit.AutoSize = true;
            this.rBtnExit.Location = new System.Drawing.Point(36, 70);
            this.rBtnExit.Name = "rBtnExit";
            this.rBtnExit.TabIndex = 1;
            this.rBtnExit.Text = "退出轻笔记";
            // 
            // chkTip
            // 
            this.chkTip.AutoSize = true;
            this.chkTip.Location = new System.Drawing.Point(23, 108);
            this.chkTip.Name = "chkTip";
            this.chkTip.TabIndex = 2;
            this.chkTip.Text = "不再提醒";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(148, 104);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(70, 27);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(226, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(70, 27);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            // 
            // FrmExit
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(316, 146);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblTip, this.rBtnMin, this.rBtnExit, this.chkTip, this.btnOk, this.btnCancel });
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmExit";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "关闭提示";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.RadioButton rBtnMin;
        private System.Windows.Forms.RadioButton rBtnExit;
        private System.Windows.Forms.CheckBox chkTip;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
