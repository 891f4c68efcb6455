namespace ZenvaNia.Client
{
    partial class FrmPushMsg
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
            this.lblMsg = new System.Windows.Forms.Label();
            this.lnkSee = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(276, 100);
            // 
            // lnkSee
            // 
            this.lnkSee.AutoSize = true;
            this.lnkSee.Location = new System.Drawing.Point(252, 118);
            this.lnkSee.Name = "lnkSee";
            this.lnkSee.TabIndex = 0;
            this.lnkSee.Text = "查看";
            this.lnkSee.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSee_LinkClicked);
            // 
            // FrmPushMsg
            // 
            this.ClientSize = new System.Drawing.Size(300, 144);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblMsg, this.lnkSee });
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmPushMsg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "轻笔记消息提醒";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.LinkLabel lnkSee;
    }
}
