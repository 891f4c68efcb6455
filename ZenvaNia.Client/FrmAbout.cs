/*
 * An about dialog that fills the version label from TNAppParam.Revision and, when the link is
 * clicked, passes "home" to ValdeRixUtils.LoginWeb.
 */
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
    public partial class FrmAbout : Form
    {
        public FrmAbout()
        {
            InitializeComponent();
            lblVersion.Text = string.Format("版本：{0}", TNAppParam.Revision);
        }

        private void lnkUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ValdeRixUtils.LoginWeb("home");
        }
    }
}
