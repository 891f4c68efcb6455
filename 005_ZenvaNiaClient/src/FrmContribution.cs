using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 邀请好友的奖励规则，以及当前用户的邀请码和贡献值
    /// </summary>
    public class FrmContribution : Form
    {
        private Label lblRule;
        private Label lblMine;
        private Button btnOk;

        public FrmContribution()
        {
            InitializeComponent();
            // 未登录服务器的用户(UserId<=0)没有邀请码
            if (TNDataUser.S.UserId > 0)
            {
                lblMine.Text = string.Format("我的邀请码：{0}\r\n我的贡献值：{1}    排名：{2}",
                    TNInviteCodeTools.ToInviteCode(TNDataUser.S.UserId), TNDataUser.S.Contribution, TNDataUser.S.ConRank);
            }
        }

        private void InitializeComponent()
        {
            this.lblRule = new Label();
            this.lblMine = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblRule
            // 
            this.lblRule.Location = new Point(20, 16);
            this.lblRule.Name = "lblRule";
            this.lblRule.Size = new Size(350, 96);
            this.lblRule.Text = "奖励规则：\r\n1. 好友注册轻笔记时填写您的邀请码，即可获得3G的免费空间；\r\n2. 每位填写您的邀请码注册的好友，可为您增加100M空间。";
            // 
            // lblMine
            // 
            this.lblMine.Location = new Point(20, 116);
            this.lblMine.Name = "lblMine";
            this.lblMine.Size = new Size(350, 40);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(295, 162);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 27);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "确定";
            // 
            // FrmContribution
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(390, 204);
            this.Controls.AddRange(new Control[] { this.lblRule, this.lblMine, this.btnOk });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmContribution";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "奖励规则";
            this.ResumeLayout(false);
        }
    }
}
