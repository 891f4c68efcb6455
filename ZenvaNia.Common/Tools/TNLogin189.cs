/*
 * Implements a token-style OAuth login over LoginBase, keeping the token and user fields in Cmd.
 * UrlLogin builds an authorize link signed with an HMAC-SHA1 over the app key and a Unix
 * timestamp. GetToken stores the returned token as it is. GetUserInfo then fetches an XML user
 * record with a request signed over the token, request path and HTTP date. Token refresh and
 * DoSomething are turned off.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

namespace ZenvaNia.Common.Tools
{
    public class TNLogin189 : LoginBase
    {
        private const string APP_KEY = "YOUR_189_APP_KEY";				//应用程序的id
        private const string APP_SECRET = "YOUR_189_APP_SECRET";	//应用程序的密钥

        private const string REQUEST_URI = "/getUserInfo.action"; //请求路径
        private const string REDIRECT_URI = "http://www.notes.example/binding/"; //重定向路径

        #region Protected Property
        protected override string UrlUserInfo
        {
            get { return "http://api.cloud.189.cn/getUserInfo.action"; }
        }
        #endregion

        #region Public Property
        public override int User_Type
        {
            get { return 8; }
        }
        public override string Friendname
        {
            get { return "天翼"; }
        }
        public override string UrlPre
        {
            get { return string.Format("{0}?accessToken=", REDIRECT_URI); }
        }
        public override string UrlLogin
        {
            get
            {
                // The inner format passes "{0}" and "{1}" as literal strings, so the result keeps
                // placeholders for the signature and timestamp that the return line fills in.
                string strResult = string.Format("http://cloud.189.cn/open/oauth2/authorize.action?appKey={0}&appSignature={1}&callbackUrl={2}&responseType=token&timestamp={3}",
                    APP_KEY, "{0}", REDIRECT_URI, "{1}");
                long ltimestamp = GenerateTimeStamp();
                string strTimeStamp = ltimestamp.ToString();
                // One timestamp string is both signed and sent, so both must come from this single
                // GenerateTimeStamp call.
                return string.Format(strResult, Sign1(strTimeStamp), strTimeStamp);
            }
        }
        public override bool CanRefreshToken
        {
            get { return false; }
        }
        public override bool CanDoSomething
        {
            get { return false; }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public override int GetUserInfo()
        {
            byte[] pByte = null;
            Dictionary<string, string> pHeader = new Dictionary<string, string>();
            // The date is in RFC 1123 form in GMT. The same string goes in the Date header and
            // into Sign2, so both must use this one value.
            string strDate = DateTime.UtcNow.ToString("R");

            pHeader.Add("AccessToken", Cmd.ACCESS_TOKEN);
            pHeader.Add("Signature", Sign2(strDate));
            pHeader.Add("Date", strDate);

            TNNetTools Net = new TNNetTools();
            // DownLoadFile fills pByte through ref. A null buffer afterwards is reported as 0,
            // which is distinct from -1 for a reply without a usable user.
            Net.DownLoadFile(UrlUserInfo, ref pByte, pHeader);
            if (pByte == null)
            {
                return 0;
            }
            string strResult = Encoding.UTF8.GetString(pByte);
            try
            {
                XmlDocument pDoc = new XmlDocument();
                // Clearing XmlResolver keeps the parser from fetching external DTDs or entities
                // named in the response.
                pDoc.XmlResolver = null;
                pDoc.LoadXml(strResult);
                // The reply is expected to have root element user with child loginName. That one
                // trimmed login name becomes the username, the unique id and the display name.
                XmlNode pNode = pDoc.SelectSingleNode("user/loginName");
                if (pNode != null && pNode.InnerText != null)
                {
                    Cmd.Username = pNode.InnerText.Trim();
                    Cmd.UNIQUE_ID = pNode.InnerText.Trim();
                    Cmd.SHOW_NAME = pNode.InnerText.Trim();
                    return 1;
                }
            }
            catch (Exception)
            {
            }
            // This is reached on malformed XML, whose exception is swallowed, or on a missing
            // loginName.
            return -1;
        }
        /// <summary>
        /// The login link asks for responseType=token, so the value passed in is already the access
        /// token. It is stored without any exchange and the call always succeeds.
        /// </summary>
        public override bool GetToken(string code)
        {
            Cmd.ACCESS_TOKEN = code;
            return true;
        }
        #endregion

        #region Private
        private long GenerateTimeStamp()
        {
            DateTime pTime = DateTime.UtcNow;
            // Convert.ToInt64 rounds the fractional seconds since the Unix epoch to the nearest
            // whole second.
            return Convert.ToInt64((pTime - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }
        private string Sign1(string timestamp)
        {
            byte[] key = Encoding.ASCII.GetBytes(APP_SECRET);

            string s = string.Format("appKey={0}&timestamp={1}", APP_KEY, timestamp);
            byte[] str = Encoding.ASCII.GetBytes(s);

            return EnHmac_sha1(key, str);
        }
        /// <summary>
        /// The 20-byte HMAC-SHA1 digest is written as 40 uppercase hex characters.
        /// </summary>
        private static string EnHmac_sha1(byte[] key, byte[] bufferData)
        {
            HMACSHA1 hmac = new HMACSHA1();
            hmac.Key = key;

            byte[] buffer = hmac.ComputeHash(bufferData);
            StringBuilder s = new StringBuilder();
            foreach (byte c in buffer)
            {
                s.AppendFormat("{0:X2}", c);
            }
            string s1 = s.ToString();
            return s1;
        }
        private string Sign2(string timestamp)
        {
            // The timestamp parameter actually receives the HTTP date. The signed text must name
            // GET and the same path as UrlUserInfo, or the server's signature check will not
            // match.
            string s1 = string.Format("AccessToken={0}&Operate=GET&RequestURI={1}&Date={2}", Cmd.ACCESS_TOKEN, REQUEST_URI, timestamp);
            byte[] bytes1 = Encoding.ASCII.GetBytes(s1);

            byte[] bytes2 = Encoding.ASCII.GetBytes(APP_SECRET);


            return EnHmac_sha1(bytes2, bytes1);
        }
        #endregion
    }
}
