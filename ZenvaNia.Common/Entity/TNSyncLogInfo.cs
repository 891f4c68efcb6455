/*
 * Holds the state of one sync log entry: command type, data type, how many data items were sent,
 * and one display message with an optional exception. The constructor sets the count to zero and
 * the command type to None. Both message setters record only while no message and no exception are
 * held, so the first recorded message stays until ClearErrorMsg empties them.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// ZenvaNia同步日志信息
    /// </summary>
    public class TNSyncLogInfo
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        private ECmdType m_CmdType;

        /// <summary>
        /// 数据类型
        /// </summary>
        private ETNDataType m_DataType;

        /// <summary>
        /// 实际显示信息
        /// </summary>
        private string m_ShowMsg;

        /// <summary>
        /// 发送了数据的个数
        /// </summary>
        private int m_SendDataNums;

        /// <summary>
        /// 异常
        /// </summary>
        private Exception m_Ex;

        /// <summary>
        /// 实际显示信息
        /// </summary>
        public string ShowMsg
        {
            get
            {
                // A null field is replaced with an empty string and stored, so this getter never
                // returns null.
                if (this.m_ShowMsg == null)
                {
                    this.m_ShowMsg = "";
                }
                return this.m_ShowMsg;
            }
        }

        /// <summary>
        /// 异常
        /// </summary>
        public Exception Ex
        {
            get
            {
                return this.m_Ex;
            }
        }

        /// <summary>
        /// 发送了数据的个数
        /// </summary>
        public int SendDataNums
        {
            get
            {
                return this.m_SendDataNums;
            }
            set
            {
                this.m_SendDataNums = value;
            }
        }

        /// <summary>
        /// 命令类型
        /// </summary>
        public ECmdType CmdType
        {
            get
            {
                return this.m_CmdType;
            }
            set
            {
                this.m_CmdType = value;
            }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public ETNDataType DataType
        {
            get
            {
                return this.m_DataType;
            }
            set
            {
                this.m_DataType = value;
            }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TNSyncLogInfo()
        {
            this.Reset();
        }

        /// <summary>
        /// 设置显示信息及异常
        /// </summary>
        public void SetShowMsgParam(string showMsg, Exception ex = null)
        {
            // Once an exception or a non-empty message is held, this call is ignored. Passing an
            // exception with an empty message still blocks later calls.
            if (m_Ex == null && string.IsNullOrEmpty(m_ShowMsg))
            {
                this.m_Ex = ex;
                this.m_ShowMsg = showMsg;
            }
        }

        /// <summary>
        /// 清除错误信息
        /// </summary>
        public void ClearErrorMsg()
        {
            // Emptying both fields lets the next SetShowMsgParam call record again.
            this.m_Ex = null;
            this.m_ShowMsg = "";
        }

        /// <summary>
        /// 显示Json字典信息
        /// </summary>
        /// <param name="dic"></param>
        public void SetShowMsgParam(Dictionary<string, object> dic)
        {
            // A null dictionary is ignored, and the stored exception is left untouched.
            if (dic != null && string.IsNullOrEmpty(this.m_ShowMsg) && m_Ex == null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string key in dic.Keys)
                {
                    // For example, {"a":1,"b":2} yields "Key:a —— Value:1 Key:b —— Value:2 " with
                    // a trailing space. An empty dictionary yields "", which leaves later calls
                    // free to record.
                    sb.AppendFormat("Key:{0} —— Value:{1} ", key, dic[key]);
                }
                this.m_ShowMsg = sb.ToString();
            }
        }

        /// <summary>
        /// 复位
        /// </summary>
        private void Reset()
        {
            // DataType is not set here, so a new instance keeps that enum's default value.
            this.m_SendDataNums = 0;
            this.m_CmdType = ECmdType.None;
        }
    }
}
