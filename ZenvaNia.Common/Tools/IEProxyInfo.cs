/*
 * Reads the current user's Windows proxy settings from the registry and turns them into the
 * program's server settings. GetIEProxyInfo first copies the on/off switch and the proxy server
 * text, then GetTNProxy parses that text into a host and port. If the key is missing, the switch
 * is off, or the text cannot be parsed, the result has proxy use turned off.
 */
using System;
using Microsoft.Win32;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// IE 代理设置（HKCU\Software\Microsoft\Windows\CurrentVersion\Internet Settings）。
    /// 没有这项设置时（如 Linux 下）得到的是不启用代理的服务器信息。
    /// </summary>
    public class IEProxyInfo
    {
        private bool mEnable;
        private string mServer = "";

        public static IEProxyInfo GetIEProxyInfo()
        {
            IEProxyInfo info = new IEProxyInfo();
            // OpenSubKey returns null when the key does not exist; in that case the proxy stays
            // off and the server text stays empty.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
            {
                if (key != null)
                {
                    // Only a stored value of exactly 1 turns the proxy on.
                    info.mEnable = Convert.ToInt32(key.GetValue("ProxyEnable", 0)) == 1;
                    info.mServer = Convert.ToString(key.GetValue("ProxyServer", ""));
                }
            }
            return info;
        }

        /// <summary>
        /// ProxyServer 为 "host:port" 或 "http=host:port;https=host:port"，取第一项
        /// </summary>
        public TNServerInfo GetTNProxy()
        {
            TNServerInfo server = new TNServerInfo();
            // For "http=proxy:8080;https=proxy:8443", this keeps "http=proxy:8080", the next line
            // drops the "http=" part to leave "proxy:8080", and the colon at index 5 gives host
            // "proxy" and port 8080.
            string address = mServer.Split(';')[0];
            address = address.Substring(address.IndexOf('=') + 1).Trim();
            // Taking the last colon keeps any earlier colons as part of the host.
            int index = address.LastIndexOf(':');
            int port = 0;
            // An index below 1 means there is no colon or no host before it; either way the
            // default settings come back with the proxy off.
            if (!mEnable || index < 1 || !int.TryParse(address.Substring(index + 1), out port))
            {
                return server;
            }
            server.EnableProxy = true;
            server.ProxyType = EProxyType.Http;
            server.ProxyAddress = address.Substring(0, index);
            server.ProxyPort = port;
            return server;
        }
    }
}
