/*
 * Edits proxy settings held in a TNServerInfo. The Server setter copies a given object into the
 * controls. OK builds a new object from the controls, writes it to the proxy file, and only then
 * replaces the held one. The combo box index maps 0 to HTTP and 1 to SOCKS5, matching the item
 * order set in InitializeComponent.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 登录设置：代理服务器。确定时写入代理文件，调用方再交给 TNDataSync 用于下次连接。
    /// </summary>
    public partial class FrmLoginSetting : Form
    {
        /// <summary>
        /// Never null, because the Server setter replaces null with a default instance.
        /// </summary>
        private TNServerInfo mServer = new TNServerInfo();

        public FrmLoginSetting()
        {
            InitializeComponent();
            // HTTP is selected by default so the combo box has a valid index before Server is ever
            // set.
            cmbProxyType.SelectedIndex = 0;
        }

        public TNServerInfo Server
        {
            get { return mServer; }
            set
            {
                mServer = value ?? new TNServerInfo();
                chkProxy.Checked = mServer.EnableProxy;
                cmbProxyType.SelectedIndex = mServer.ProxyType == EProxyType.Socks5 ? 1 : 0;
                txtAddress.Text = mServer.ProxyAddress;
                txtPort.Text = mServer.ProxyPort.ToString();
                chkUserPwd.Checked = mServer.EnableUserPwd;
                txtUsername.Text = mServer.ProxyUsername;
                txtPassword.Text = mServer.ProxyPassword;
            }
        }

        /// <summary>
        /// 从主窗体打开时只做代理设置。
        /// </summary>
        public void OnlyProxySetting()
        {
            Text = "代理设置";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            int port = 0;
            // Address and port are checked only when the proxy is enabled; with the proxy off, an
            // empty or non-numeric port is accepted.
            if (chkProxy.Checked && (txtAddress.Text.Trim() == "" || !int.TryParse(txtPort.Text.Trim(), out port)))
            {
                FrmMsg.ShowNormal("请输入代理服务器的地址和端口!");
                return;
            }
            // The port is parsed again because the check above can short-circuit before parsing; a
            // non-numeric port ends up as 0.
            int.TryParse(txtPort.Text.Trim(), out port);
            TNServerInfo server = new TNServerInfo();
            server.EnableProxy = chkProxy.Checked;
            server.ProxyType = cmbProxyType.SelectedIndex == 1 ? EProxyType.Socks5 : EProxyType.Http;
            server.ProxyAddress = txtAddress.Text.Trim();
            IPAddress ip;
            if (IPAddress.TryParse(server.ProxyAddress, out ip))
            {
                server.ProxyAddressType = ip.AddressFamily == AddressFamily.InterNetworkV6 ? EProxyAddressType.IPV6 : EProxyAddressType.IPV4;
            }
            server.ProxyPort = port;
            server.EnableUserPwd = chkUserPwd.Checked;
            server.ProxyUsername = txtUsername.Text.Trim();
            // The password is kept exactly as typed, not trimmed like the other fields.
            server.ProxyPassword = txtPassword.Text;
            if (!new TNProxyTools().WriteProxy(server, TNAppParam.ProxyFile))
            {
                FrmMsg.ShowNormal("保存代理设置失败!");
                return;
            }
            // If the write fails, the held settings and DialogResult stay unchanged, so Server
            // still returns the previous values.
            mServer = server;
            DialogResult = DialogResult.OK;
        }
    }
}
