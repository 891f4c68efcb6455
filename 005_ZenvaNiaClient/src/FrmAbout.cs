using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 关于轻笔记：显示版本号与网址
    /// </summary>
    public class FrmAbout : Form
    {
        private Label lblName;
        private Label lblVersion;
        private LinkLabel lnkUrl;
        private Button btnOk;

        public FrmAbout()
        {
            InitializeComponent();
            lblVersion.Text = string.Format("版本：{0}", TNAppParam.Revision);
        }

        private void lnkUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ValdeRixUtils.LoginWeb("home");
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblVersion = new Label();
            this.lnkUrl = new LinkLabel();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new Font("Microsoft YaHei", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.lblName.Location = new Point(20, 18);
            this.lblName.Name = "lblName";
            this.lblName.Text = "轻笔记 for Windows";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(23, 58);
            this.lblVersion.Name = "lblVersion";
            // 
            // lnkUrl
            // 
            this.lnkUrl.AutoSize = true;
            this.lnkUrl.Location = new Point(23, 84);
            this.lnkUrl.Name = "lnkUrl";
            this.lnkUrl.TabIndex = 1;
            this.lnkUrl.Text = "www.notes.example";
            this.lnkUrl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkUrl_LinkClicked);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(212, 116);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 27);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "确定";
            // 
            // FrmAbout
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(306, 158);
            this.Controls.AddRange(new Control[] { this.lblName, this.lblVersion, this.lnkUrl, this.btnOk });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "关于轻笔记";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
