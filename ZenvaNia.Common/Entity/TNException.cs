/*
 * Wraps a caught exception with a user-facing message and the class and namespace where it
 * happened, and writes it to the log as soon as it is constructed. The entry goes through
 * TNUtils.WriteLog with type EXCEPTION.
 */
using System;
using System.Text;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 异常
    /// </summary>
    public class TNException : System.Exception
    {
        /// <summary>
        /// 发生时间
        /// </summary>
        public DateTime OperateTime;

        /// <summary>
        /// 异常发生的地方
        /// </summary>
        public string ClassName;

        /// <summary>
        /// 命名空间
        /// </summary>
        public string NameSpace;

        /// <summary>
        /// 显示给用户的异常信息
        /// </summary>
        public string ShowMsg;

        /// <summary>
        /// 异常对象
        /// </summary>
        public Exception Ex;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ShowMsg"></param>
        /// <param name="ex"></param>
        /// <param name="ClassName"></param>
        /// <param name="NameSpace"></param>
        public TNException(string ShowMsg, Exception ex ,string ClassName, string NameSpace)
        {
            // Fields are set before WriteException runs because the log text reads them. Logging
            // happens on construction, even if the object is never thrown.
            this.ShowMsg = ShowMsg;
            Ex = ex;
            this.ClassName = ClassName;
            this.NameSpace = NameSpace;
            this.OperateTime = DateTime.Now;
            // 写异常日志
            this.WriteException();
        }

        /// <summary>
        /// 将异常的详细信息打印输出
        /// </summary>
        private void WriteException()
        {
            // With no inner exception nothing is logged, even when ShowMsg is set.
            if (Ex != null)
            {
                StringBuilder builder = new StringBuilder();

                // Reading the inner exception's members is guarded. A failure there is printed to
                // the console, and the ShowMsg, ClassName and NameSpace lines are still logged.
                try
                {
                    builder.AppendFormat("Message ：{0} \r\n", Ex.Message);
                    builder.AppendFormat("StackTrace ：{0} \r\n", Ex.StackTrace);
                    builder.AppendFormat("TargetSite ：{0} \r\n", Ex.TargetSite);
                }
                catch(Exception exception)
                {
                    Console.WriteLine(exception.Message);
                }

                builder.AppendFormat("ShowMsg:{0} \r\n", ShowMsg);
                builder.AppendFormat("ClassName:{0} \r\n", ClassName);
                builder.AppendFormat("NameSpace:{0} \r\n", NameSpace);

                Common.Tools.TNUtils tool = new Common.Tools.TNUtils();
                tool.WriteLog(builder.ToString(), ELogType.EXCEPTION);
            }
        }
    }
}
