/*
 * Carries the target host and port, proxy settings and timeouts used to connect to the server.
 * GetConnectBuffer turns the target and optional proxy credentials into an HTTP CONNECT request,
 * and SetProxy copies only the proxy settings from another instance, leaving host, port and
 * timeouts as they are.
 */
using System;
using System.Text;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 服务器信息
    /// </summary>
    public class TNServerInfo
    {
        public string HostName;
        public int Port;
        public bool EnableProxy;
        public EProxyType ProxyType;
        public string ProxyAddress;
        public int ProxyPort;
        public EProxyAddressType ProxyAddressType;
        public bool EnableUserPwd;
        public string ProxyUsername;
        public string ProxyPassword;

        /// <summary>
        /// 接收超时
        /// </summary>
        public int ReceiveTimeout;
        /// <summary>
        /// 连接超时
        /// </summary>
        public int ConnectTimeout;

        /// <summary>
        /// 获取可连接Buffer
        /// </summary>
        public byte[] GetConnectBuffer()
        {
            string credentials = "";
            // With EnableUserPwd, the text username:password is encoded with the system default
            // code page, Base64-encoded and sent as a Basic Proxy-Authorization header; for user u
            // and password p the header value is Basic dTpw. Without it the header is left out
            // entirely.
            if (EnableUserPwd)
            {
                credentials = string.Format("{0}:{1}", ProxyUsername, ProxyPassword);
                byte[] encodeBuffer = System.Text.Encoding.Default.GetBytes(credentials);
                credentials = Convert.ToBase64String(encodeBuffer);
                credentials = string.Format("Proxy-Authorization:Basic {0}\r\n", credentials);
            }

            // Each header ends with CRLF and the User-Agent line has an extra CRLF, the blank line
            // that closes the request; for example HostName example.org and Port 443 give the
            // first line CONNECT example.org:443 HTTP/1.1.
            return System.Text.Encoding.UTF8.GetBytes(string.Format(
                "CONNECT {0}:{1} HTTP/1.1\r\n" +
                "{2}" +
                "User-Agent:ZenvaNiaForWindows/0.1\r\n\r\n", HostName, Port, credentials));
        }

        public TNServerInfo()
        {
            EnableProxy = false;
            EnableUserPwd = false;

            ProxyType = EProxyType.Http;
            ProxyAddressType = EProxyAddressType.HostName;

            ProxyAddress = "";
            ProxyPort = 8080;
            ProxyUsername = "";
            ProxyPassword = "";

            // Sets 120000 for receiving and 20000 for connecting; HostName and Port are not set
            // here, so they stay null and 0 until assigned.
            ReceiveTimeout = 30 * 1000 * 4;

            ConnectTimeout = 20 * 1000;
        }

        /// <summary>
        /// A null argument is ignored; otherwise the same proxy fields that TNDataSync.SetServer
        /// copies are taken over.
        /// </summary>
        public void SetProxy(TNServerInfo server)
        {
            if (server == null)
            {
                return;
            }

            EnableProxy = server.EnableProxy;
            EnableUserPwd = server.EnableUserPwd;

            ProxyAddress = server.ProxyAddress;
            ProxyAddressType = server.ProxyAddressType;

            ProxyPassword = server.ProxyPassword;
            ProxyPort = server.ProxyPort;
            ProxyType = server.ProxyType;
            ProxyUsername = server.ProxyUsername;
        }
    }
}
