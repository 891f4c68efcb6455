/*
 * Holds one email message as public fields: sender, password, recipient, subject, body, a
 * dictionary of attachment entries keyed by string with a bool flag, and an HTML switch that
 * starts false.
 */
using System.Collections.Generic;
using ZenvaNia.Common.Tools;
using System.Web;
using System.Xml.Serialization;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 用于生成邮件内容的类型
    /// </summary>
    public class TNEmail
    {
        public string strFrom;
        public string strPwd;
        public string strTo;

        public string strSubject;
        public string strBody;
        public Dictionary<string, bool> dicAttList;
        public bool IsHtml;

        /// <summary>
        /// Subject and body start empty and the attachment dictionary is created here, so callers
        /// can add entries or append text without null checks.
        /// </summary>
        public TNEmail(string strFrom, string strPwd, string strTo)
        {
            this.strFrom = strFrom;
            this.strPwd = strPwd;
            this.strTo = strTo;
            IsHtml = false;
            this.strSubject = "";
            this.strBody = "";
            dicAttList = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Leaves sender and password empty and sets a fixed default recipient that callers
        /// overwrite as needed.
        /// </summary>
        public TNEmail()
        {
            strFrom = "";
            strPwd = "";
            strTo = "support@mailbox.example";
            IsHtml = false;
            this.strSubject = "";
            this.strBody = "";
            dicAttList = new Dictionary<string, bool>();
        }
    }
}
