/*
 * Sends user feedback as a form-encoded POST to the feedback endpoint under BaseUrl. A JSON reply
 * whose resultCode is "0" counts as success. The contact box starts with the user's email.
 * btnCommit_Click rejects blank content, encodes the fields, posts them and parses the byte reply.
 */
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
    public partial class FrmCommitComments : Form
    {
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
            // Username, contact and content are URL-encoded so characters such as & or = cannot
            // split the parameter string. The app key is inserted as is.
            string param = string.Format("clientId={0}&username={1}&contact={2}&content={3}", TNAppParam.TNAppKey,
                HttpUtility.UrlEncode(TNDataUser.S.Username), HttpUtility.UrlEncode(txtContact.Text.Trim()), HttpUtility.UrlEncode(txtContent.Text.Trim()));
            byte[] msg = null;
            new TNNetTools().PostMessage(string.Format("{0}/open/feedback", TNAppParam.BaseUrl), param, ref msg);
            // A null reply, a missing resultCode, or any value other than "0" after trimming all
            // show the same network-failure message.
            Dictionary<string, object> json = msg == null ? null : TNDataConverter.Deserialize(msg);
            if (json == null || !json.ContainsKey("resultCode") || json["resultCode"].ToString().Trim() != "0")
            {
                FrmMsg.ShowNormal("提交失败，请检查网络连接是否正常!");
                return;
            }
            FrmMsg.ShowNormal("提交成功，感谢您的反馈!");
            DialogResult = DialogResult.OK;
        }
    }
}
