/*
 * Opens a TCP client socket to a server, either directly or through an HTTP proxy, and gives up if
 * the connection does not complete within a timeout. The public Connect picks the route from the
 * server settings, and each route starts an asynchronous connect and then blocks on a shared reset
 * event. ConnectCallBackMethod finishes the connect, records success or an error message in
 * instance fields, and signals the event so the waiting method can read those fields. Because the
 * event and the flags are instance fields, each connect on one instance relies on no other connect
 * running on it at the same time.
 */
using System;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
namespace ZenvaNia.SyncBase
{
    /// <summary>
    /// asynchron socket for connect to server or proxy
    /// </summary>
    public class TNAsyncSocket
    {
        //定义一个ManualResetEvent（定义了不同线程之间的操作），（不允许多个线程之间不同步的操作）
        private ManualResetEvent mTimeoutObject = new ManualResetEvent(false);
        /// <summary>
        /// Written by the callback before it signals the event, so the waiting thread reads the
        /// result of the attempt it is waiting for.
        /// </summary>
        private bool mIsConnectionSuccessful;
        /// <summary>
        /// Filled only when EndConnect throws; if the callback gets no socket it stays empty, and
        /// the caller receives an empty message.
        /// </summary>
        private string mErrorMsg;
        /// <summary>
        /// connect to server or proxy
        /// </summary>
        /// <param name="server"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        public Socket Connect(TNServerInfo server, ref string strMsg)
        {
            if (!server.EnableProxy)
            {
                return ConnectToServer(server, ref strMsg);
            }
            else if (server.ProxyType == EProxyType.HttpProxy)
            {
                return ConnectToHttpProxy(server, ref strMsg);
            }
            else if (server.ProxyType == EProxyType.Sock5Proxy)
            {
                strMsg = "$Socks5代理功能暂未实现";
                return null;
            }
            strMsg = "$代理无效";
            return null;
        }
        /// <summary>
        /// connect to server
        /// </summary>
        /// <param name="server"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        private Socket ConnectToServer(TNServerInfo server, ref string strMsg)
        {
            //将mTimeoutObject设置为复位状态
            mTimeoutObject.Reset();
            mErrorMsg = "";
            try
            {
                Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                sock.BeginConnect(server.HostName, server.Port, new AsyncCallback(ConnectCallBackMethod), sock);
                // Blocks until the callback signals or the timeout passes; on success the socket
                // is handed to the caller, who then owns it.
                if (mTimeoutObject.WaitOne(server.ConnectTimeout, false))
                {
                    if (mIsConnectionSuccessful)
                    {
                        return sock;
                    }
                    else
                    {
                        strMsg = mErrorMsg;
                        return null;
                    }
                }
                else
                {
                    // On timeout the socket is closed; its pending callback can still run later
                    // and set the event, which the next Reset clears.
                    sock.Close();
                    strMsg = "$网络异常,请重试!";
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                // Errors thrown here, such as a failure inside BeginConnect or socket creation,
                // become the returned message instead of propagating.
                strMsg = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// conect to http proxy
        /// </summary>
        /// <param name="server"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        private Socket ConnectToHttpProxy(TNServerInfo server, ref string strMsg)
        {
            //将mTimeoutObject设置为复位状态
            mTimeoutObject.Reset();
            mErrorMsg = "";
            try
            {
                Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Any other address type starts no connect, so the wait below runs until the
                // timeout.
                if (server.ProxyAddressType == EProxyAddressType.HostName)
                {
                    sock.BeginConnect(server.ProxyAddress, server.ProxyPort, new AsyncCallback(ConnectCallBackMethod), sock);
                }
                else if (server.ProxyAddressType == EProxyAddressType.Ipv4)
                {
                    IPAddress ipAddress;
                    // The proxy address must parse as an IP literal here; a host name in this mode
                    // is rejected before any connect.
                    if (!IPAddress.TryParse(server.ProxyAddress, out ipAddress))
                    {
                        strMsg = "$代理服务器IP地址无效";
                        return null;
                    }
                    sock.BeginConnect(ipAddress, server.ProxyPort, new AsyncCallback(ConnectCallBackMethod), sock);
                }
                else if (server.ProxyAddressType == EProxyAddressType.Ipv6)
                {
                    strMsg = "$不支持IPV6";
                    return null;
                }

                if (mTimeoutObject.WaitOne(server.ConnectTimeout, false))
                {
                    if (mIsConnectionSuccessful)
                    {
                        // After the TCP link to the proxy is up, the request bytes from
                        // GetConnectBuffer are sent and a single Receive of up to 16384 bytes is
                        // taken as the whole reply.
                        sock.Send(server.GetConnectBuffer());
                        byte[] buff = new byte[16384];
                        int count = sock.Receive(buff, SocketFlags.None);
                        //处理返回
                        string s_ret = Encoding.UTF8.GetString(buff, 0, count);
                        // The reply counts as success if "200" appears anywhere in it, not only in
                        // the status code position.
                        if (s_ret.IndexOf("200") == -1)
                        {
                            string strResult = "";
                            // The status code is the second space-separated token of the first
                            // line. For "HTTP/1.1 407 Proxy Authentication Required" the tokens
                            // are "HTTP/1.1", "407", "Proxy", …, giving "407". A line with two or
                            // fewer tokens leaves the code empty.
                            string[] sArray = s_ret.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                            if (sArray != null && sArray.GetLength(0) > 0)
                            {
                                string strTemp = sArray[0];
                                sArray = strTemp.Split(new string[] { " " }, StringSplitOptions.None);
                                if (sArray != null && sArray.GetLength(0) > 2)
                                {
                                    strResult = sArray[1];
                                }
                            }
                            strMsg = string.Format("$通过代理连接服务器失败\r\n错误号:{0}", strResult);
                            // GetConnectBuffer is called again so the log records the bytes that
                            // were sent next to the raw reply.
                            new TNUtils().WriteLog(string.Format("通过代理连接服务器时发生错误：\r\n 发送数据：{0}\r\n 接收数据：{1}\r\n", Encoding.UTF8.GetString(server.GetConnectBuffer()), s_ret), ELogType.SyncLog);
                            return null;
                        }
                        return sock;
                    }
                    else
                    {
                        strMsg = mErrorMsg;
                        new TNUtils().WriteLog(string.Format("连接代理服务器时发生错误：\r\n 代理服务器地址：{0}\r\n 接收数据：{1}\r\n", server.ProxyAddress, strMsg), ELogType.SyncLog);
                        return null;
                    }
                }
                else
                {
                    sock.Close();
                    strMsg = "$网络异常,请重试!";
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                strMsg = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// connect to socks5 proxy
        /// </summary>
        /// <param name="server"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        private Socket ConnectToSocks5Proxy(TNServerInfo server, ref string strMsg)
        {
            return null;
        }
        /// <summary>
        /// 异步回调方法
        /// </summary>
        /// <param name="asyncresult"></param>
        private void ConnectCallBackMethod(IAsyncResult asyncresult)
        {
            // Whatever happens, the finally block signals the event, so the waiting method is
            // never left waiting past a completed or failed connect.
            try
            {
                // The flag is cleared first, so a failure or a missing socket is reported as
                // unsuccessful rather than keeping the previous attempt's value.
                mIsConnectionSuccessful = false;
                Socket sock = asyncresult.AsyncState as Socket;
                if (sock != null)
                {
                    //完成异步连接的挂起调用
                    sock.EndConnect(asyncresult);
                    //连接成功
                    mIsConnectionSuccessful = true;
                }
            }
            catch (System.Exception ex)
            {
                mIsConnectionSuccessful = false;
                mErrorMsg = ex.Message;
                // The raw exception text is passed by ref to
                // TNSocketExecption.FilterSocketErrorMsg, which may replace it before the caller
                // reads it.
                TNSocketExecption.FilterSocketErrorMsg(ref mErrorMsg);
            }
            finally
            {
                mTimeoutObject.Set();
            }
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="hostName">服务器名</param>
        /// <param name="port">端口</param>
        /// <param name="timeoutConnect">超时秒数</param>
        /// <param name="strMsg">返回消息</param>
        /// <returns>socket</returns>
        private Socket Connect(string hostName, int port, int timeoutConnect, ref string strMsg)
        {
            mTimeoutObject.Reset();//将mTimeoutObject重置为无信号
            //清除Private变量
            mErrorMsg = "";
            try
            {
                Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                sock.BeginConnect(hostName, port, new AsyncCallback(ConnectCallBackMethod), sock);
                //true mTimeoutObject.WaitOne()继续执行下边的并返回true，false等待时间到自动执行下边的并返回False
                if (mTimeoutObject.WaitOne(timeoutConnect, false))
                {
                    if (mIsConnectionSuccessful)
                        return sock;
                    else
                    {
                        strMsg = mErrorMsg;
                        return null;
                    }
                }
                else
                {
                    sock.Close();
                    // The timeout message here has no leading "$", unlike the messages from the
                    // other connect methods.
                    strMsg = "连接服务器超时";
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                strMsg = ex.Message;
                return null;
            }
        }
    }
}
