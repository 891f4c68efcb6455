namespace ZenvaNia.Client
{
    partial class FrmContribution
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
            this.lblRule = new System.Windows.Forms.Label();
            this.lblMine = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblRule
            // 
            this.lblRule.Location = new System.Drawing.Point(20, 16);
            this.lblRule.Name = "lblRule";
            this.lblRule.Size = new System.Drawing.Size(350, 96);
            this.lblRule.Text = "奖励规则：\r\n1. 好友注册轻笔记时填写您的邀请码，即可获得3G的免费空间；\r\n2. 每位填写您的邀请码注册的好友，可为您增加100M空间。";
            // 
            // lblMine
            // 
            this.lblMine.Location = new System.Drawing.Point(20, 116);
            this.lblMine.Name = "lblMine";
            this.lblMine.Size = new System.Drawing.Size(350, 40);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(295, 162);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 27);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "确定";
            // 
            // FrmContribution
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(390, 204);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblRule, this.lblMine, this.btnOk });
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmContribution";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "奖励规则";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblRule;
        private System.Windows.Forms.Label lblMine;
        private System.Windows.Forms.Button btnOk;
    }
}
