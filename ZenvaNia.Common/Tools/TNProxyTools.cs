/*
 * Loads and saves the proxy part of TNServerInfo as a dictionary serialized by TNDataConverter.
 * WriteProxy stores eight proxy keys, with the two enum fields as ints, and ReadProxy reads the
 * same keys back onto a new TNServerInfo, so the key names in both methods must stay in step.
 * HostName, Port and the timeouts are not persisted.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 代理工具
    /// </summary>
    public class TNProxyTools
    {
        private TNFileTools mFileTools = new TNFileTools();

        public TNServerInfo ReadProxy(string strProxyFile)
        {
            TNServerInfo server = new TNServerInfo();
            // A missing file, a read that yields null, or data that does not deserialize each give
            // a TNServerInfo with constructor defaults, such as ProxyPort 8080 and the proxy
            // disabled.
            if (System.IO.File.Exists(strProxyFile))
            {
                byte[] tempBuffer = mFileTools.ReadFile(strProxyFile);
                if (tempBuffer == null)
                {
                    return new TNServerInfo();
                }

                Dictionary<string, Object> obj = TNDataConverter.Deserialize(tempBuffer);
                if (obj != null)
                {
                    // Each key is optional and an absent key leaves the default. The two flags are
                    // unboxed directly, so a stored value that is not a bool throws
                    // InvalidCastException.
                    if (obj.ContainsKey("EnableProxy"))
                    {
                        server.EnableProxy = (bool)obj["EnableProxy"];
                    }
                    if (obj.ContainsKey("EnableUserPwd"))
                    {
                        server.EnableUserPwd = (bool)obj["EnableUserPwd"];
                    }
                    if (obj.ContainsKey("ProxyAddress"))
                    {
                        server.ProxyAddress = obj["ProxyAddress"].ToString();
                    }
                    if (obj.ContainsKey("ProxyAddressType"))
                    {
                        int addressType = 0;
                        // Enum values go through ToString and TryParse, so a number stored as any
                        // integer type is accepted; an unparsable value keeps the default enum
                        // value.
                        if (int.TryParse(obj["ProxyAddressType"].ToString(), out addressType))
                        {
                            server.ProxyAddressType = (EProxyAddressType)addressType;
                        }
                    }
                    if (obj.ContainsKey("ProxyPassword"))
                    {
                        server.ProxyPassword = obj["ProxyPassword"].ToString();
                    }
                    if (obj.ContainsKey("ProxyPort"))
                    {
                        // TryParse writes straight into ProxyPort and sets it to 0 on failure, so
                        // an unparsable port becomes 0 rather than keeping 8080.
                        int.TryParse(obj["ProxyPort"].ToString(), out server.ProxyPort);
                    }
                    if (obj.ContainsKey("ProxyType"))
                    {
                        int proxyType = 0;
                        if (int.TryParse(obj["ProxyType"].ToString(), out proxyType))
                        {
                            server.ProxyType = (EProxyType)proxyType;
                        }
                    }
                    if (obj.ContainsKey("ProxyUsername"))
                    {
                        server.ProxyUsername = obj["ProxyUsername"].ToString();
                    }
                    return server;
                }
                return server;
            }
            else
            {
                return server;
            }
        }

        /// <summary>
        /// Returns false when server is null or serialization yields null; otherwise it returns the
        /// result of WriteFileCreate.
        /// </summary>
        public bool WriteProxy(TNServerInfo server, string strProxyFile)
        {
            if (server == null)
            {
                return false;
            }

            Dictionary<string, Object> dic = new Dictionary<string, object>();

            dic.Add("EnableProxy", server.EnableProxy);
            dic.Add("EnableUserPwd", server.EnableUserPwd);
            dic.Add("ProxyAddress", server.ProxyAddress);
            // Enums are stored as ints, which ReadProxy parses back with int.TryParse.
            dic.Add("ProxyAddressType", (int)server.ProxyAddressType);
            dic.Add("ProxyPassword", server.ProxyPassword);
            dic.Add("ProxyPort", server.ProxyPort);
            dic.Add("ProxyType", (int)server.ProxyType);
            dic.Add("ProxyUsername", server.ProxyUsername);

            byte[] bufferTemp = TNDataConverter.SerializeToBuffer(dic);
            if (bufferTemp == null)
            {
                return false;
            }

            return mFileTools.WriteFileCreate(strProxyFile, bufferTemp);
        }
    }
}
