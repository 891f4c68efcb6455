namespace ZenvaNia.Client
{
    partial class GroupNavigate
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
            this.lnkJoin = new System.Windows.Forms.LinkLabel();
            this.lnkCreate = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new System.Drawing.Point(16, 20);
            this.lblTip.Name = "lblTip";
            this.lblTip.Text = "您还没有加入任何群组";
            // 
            // lnkJoin
            // 
            this.lnkJoin.AutoSize = true;
            this.lnkJoin.Location = new System.Drawing.Point(16, 50);
            this.lnkJoin.Name = "lnkJoin";
            this.lnkJoin.Text = "加入群组";
            // 
            // lnkCreate
            // 
            this.lnkCreate.AutoSize = true;
            this.lnkCreate.Location = new System.Drawing.Point(96, 50);
            this.lnkCreate.Name = "lnkCreate";
            this.lnkCreate.Text = "创建群组";
            // 
            // GroupNavigate
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblTip, this.lnkJoin, this.lnkCreate });
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.LinkLabel lnkJoin;
        private System.Windows.Forms.LinkLabel lnkCreate;
    }
}
