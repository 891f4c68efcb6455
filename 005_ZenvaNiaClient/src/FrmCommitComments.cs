using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 意见反馈：把用户填写的意见和联系方式 POST 到 {BaseUrl}/open/feedback，回复 resultCode 为 0 即成功
    /// </summary>
    public class FrmCommitComments : Form
    {
        private Label lblContent;
        private TextBox txtContent;
        private Label lblContact;
        private TextBox txtContact;
        private Button btnCommit;
        private Button btnCancel;

        public FrmCommitComments()
        {
            InitializeComponent();
            txtContact.Text = TNDataUser.S.UserEmail;
        }

        private void btnCommit_Click(object sender, EventArgs e)
        {
            if (txtContent.Text.Trim() == "")
            {
                FrmMsg.ShowNormal("请输入您的意见或建议!");
                txtContent.Focus();
                return;
            }
            string param = string.Format("clientId={0}&username={1}&contact={2}&content={3}", TNAppParam.TNAppKey,
                HttpUtility.UrlEncode(TNDataUser.S.Username), HttpUtility.UrlEncode(txtContact.Text.Trim()), HttpUtility.UrlEncode(txtContent.Text.Trim()));
            byte[] msg = null;
            new TNNetTools().PostMessage(string.Format("{0}/open/feedback", TNAppParam.BaseUrl), param, ref msg);
            Dictionary<string, object> json = msg == null ? null : TNDataConverter.Deserialize(msg);
            if (json == null || !json.ContainsKey("resultCode") || json["resultCode"].ToString().Trim() != "0")
            {
                FrmMsg.ShowNormal("提交失败，请检查网络连接是否正常!");
                return;
            }
            FrmMsg.ShowNormal("提交成功，感谢您的反馈!");
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblContent = new Label();
            this.txtContent = new TextBox();
            this.lblContact = new Label();
            this.txtContact = new TextBox();
            this.btnCommit = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblContent
            // 
            this.lblContent.AutoSize = true;
            this.lblContent.Location = new Point(16, 14);
            this.lblContent.Name = "lblContent";
            this.lblContent.Text = "您的意见或建议：";
            // 
            // txtContent
            // 
            this.txtContent.Location = new Point(19, 36);
            this.txtContent.MaxLength = 2000;
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.ScrollBars = ScrollBars.Vertical;
            this.txtContent.Size = new Size(380, 150);
            this.txtContent.TabIndex = 0;
            // 
            // lblContact
            // 
            this.lblContact.AutoSize = true;
            this.lblContact.Location = new Point(16, 199);
            this.lblContact.Name = "lblContact";
            this.lblContact.Text = "联系方式：";
            // 
            // txtContact
            // 
            this.txtContact.Location = new Point(90, 196);
            this.txtContact.Name = "txtContact";
            this.txtContact.Size = new Size(309, 23);
            this.txtContact.TabIndex = 1;
            // 
            // btnCommit
            // 
            this.btnCommit.Location = new Point(243, 232);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Size = new Size(75, 27);
            this.btnCommit.TabIndex = 2;
            this.btnCommit.Text = "提交";
            this.btnCommit.Click += new EventHandler(this.btnCommit_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(324, 232);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            // 
            // FrmCommitComments
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(418, 274);
            this.Controls.AddRange(new Control[] { this.lblContent, this.txtContent, this.lblContact, this.txtContact, this.btnCommit, this.btnCancel });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCommitComments";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "意见反馈";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
