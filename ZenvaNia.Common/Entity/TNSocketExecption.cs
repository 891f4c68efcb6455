/*
 * Exception type that pairs a caught error with a short display message, and keeps the original
 * exception and, when it is one, the SocketException. The constructor gives a socket timeout a
 * fixed retry message. Any other message goes through FilterSocketErrorMsg, which looks for known
 * system network error phrases and swaps in a shorter message starting with '$'. In debug mode
 * each instance is written to the log as it is created.
 */
using System;
using System.Net.Sockets;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNSocketExecption : Exception
    {
        #region

        private string m_ShowMsg;
        private SocketException m_SocketEx;
        private Exception mEx;
        public string ShowMsg
        {
            get { return m_ShowMsg; }
        }

        public Exception Ex
        {
            get { return mEx; }
        }

        public SocketException SocketEx
        {
            get { return m_SocketEx; }
        }

        #endregion

        public TNSocketExecption(string showMsg, Exception ex)
        {
            // A timed-out SocketException skips the filter, and the given showMsg is ignored for
            // it.
            if (ex is SocketException && (ex as SocketException).SocketErrorCode == SocketError.TimedOut)
            {
                m_ShowMsg = "$网络异常,请重试!";
            }
            else
            {
                this.m_ShowMsg = showMsg;

                // Passed by ref so the filter rewrites m_ShowMsg in place; a message that matches
                // no phrase is kept exactly as given.
                FilterSocketErrorMsg(ref m_ShowMsg);
            }
            
            // The as-cast leaves SocketEx null when ex is not a SocketException, while Ex always
            // keeps the original.
            m_SocketEx = ex as SocketException;
            mEx = ex;
            if (TNAppParam.Debug)
            {
                new TNUtils().WriteLog(this as object, ELogType.EXCEPTION, "TNSocketExecption");
            }
        }

        /// <summary>
        /// Rewrites strMsg when it contains a known phrase; strMsg must not be null, since IndexOf
        /// is called on it. The result is true only for the first test, the connection-dropped
        /// group and the final "中断"/"unable" test. The host-not-found, no-data, no-reply and
        /// refused branches rewrite the text but return false. Order matters: "连接的主机没有反应" is part
        /// of the first, longer phrase. That longer phrase must be tested first to get the retry
        /// message and true.
        /// </summary>
        public static bool FilterSocketErrorMsg(ref string strMsg)
        {
            if(strMsg.IndexOf("由于连接方在一段时间后没有正确答复或连接的主机没有反应") > -1)
            {
                strMsg = "$网络异常,请重试!";
                return true;
            }
            if (strMsg.IndexOf("不知道这样的主机") > -1)
            {
                strMsg = "$网络已断开,连接服务器失败!";
            }
            else if(strMsg.IndexOf("找不到请求的类型的数据") > -1)
            {
                strMsg = "$网络已断开,连接服务器失败!";
            }
            else if (strMsg.IndexOf("连接的主机没有反应") > -1)
            {
                strMsg = "$连接服务器失败!";
            }
            else if (strMsg.IndexOf("由于目标计算机积极拒绝") > -1)
            {
                strMsg = "$服务器正在维护,请稍候!";
            }
            else if (strMsg.IndexOf("远程主机强迫关闭了一个现有的连接") > -1
                || strMsg.IndexOf("您的主机中的软件中止了一个已建立的连接") > -1
                || strMsg.IndexOf("由于远程方已关闭传输流，身份验证失败") > -1)
            {
                strMsg = "$通信中断,请重试!";
                return true;
            }
            else if (strMsg.IndexOf("中断") > -1 || strMsg.IndexOf("unable", StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                strMsg = "$网络异常,请重试!";
                return true;
            }
            return false;
        }
    }
}
