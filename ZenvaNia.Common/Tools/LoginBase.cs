/*
 * Provides the shared OAuth-style login flow that each provider subclass customises by overriding
 * URL templates, JSON field mapping and error detection. GetToken, GetUserInfo and RefreshToken
 * each build a URL by putting one value into a template, decode the UTF-8 reply as a JSON
 * dictionary, and pass it to the matching parse hook. Each parse hook writes into the shared Cmd
 * record. Cmd is the only state kept between calls: GetUserInfo reads Cmd.ACCESS_TOKEN, so a token
 * must have been obtained or assigned first. The base class itself returns empty URL templates and
 * never reports an error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    public class LoginBase : ILogin
    {
        /// <summary>
        /// Each instance has one network helper and one login record; Cmd exposes the record so
        /// callers can seed it and read results.
        /// </summary>
        private TNNetTools m_Tools = new TNNetTools();
        private TNUserLogin m_Cmd = new TNUserLogin();


        /// <summary>
        /// Each template has a single {0} placeholder, filled with the authorization code, the
        /// access token or the refresh token respectively.
        /// </summary>
        protected virtual string UrlToken { get { return ""; } }
        protected virtual string UrlUserInfo { get { return ""; } }
        protected virtual string UrlRefreshToken { get { return ""; } }

        public virtual string Friendname { get { return ""; } }
        public virtual string UrlPre { get { return ""; } }
        public virtual string UrlLogin { get { return ""; } }
        public virtual int User_Type { get { return 0; } }
        public virtual bool CanRefreshToken { get { return true; } }
        public virtual bool CanDoSomething { get { return false; } }

        public TNUserLogin Cmd { get { return m_Cmd; } }

        /// <summary>
        /// Returns true whenever the reply decodes to a dictionary, even one with no token fields;
        /// returns false when the download yields null or the JSON does not parse.
        /// </summary>
        public virtual bool GetToken(string code)
        {
            // DownLoadFile replaces this one-byte buffer through ref; a null afterwards is treated
            // as a network failure.
            byte[] recvBuffer = new byte[1];
            m_Tools.DownLoadFile(string.Format(UrlToken, code), ref recvBuffer);
            if (recvBuffer != null)
            {
                string json = Encoding.UTF8.GetString(recvBuffer);
                Dictionary<string, object> dic = TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(json);
                if (dic != null)
                {
                    GetTokenFromDic(dic);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns> 0 : 网路失效，1 : 成功，-1 : 授权过期</returns>
        public virtual int GetUserInfo()
        {
            byte[] recvBuffer = new byte[1];
            m_Tools.DownLoadFile(string.Format(UrlUserInfo, Cmd.ACCESS_TOKEN), ref recvBuffer);
            // A null reply means the request failed and is reported as 0, so callers can tell
            // network trouble from expiry.
            if (recvBuffer == null)
                return 0;

            string json = Encoding.UTF8.GetString(recvBuffer);
            Dictionary<string, object> dic =
                    TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(json);
            if (dic != null)
            {
                // The error check runs before parsing, so an expiry reply never overwrites Cmd
                // fields.
                if (IsError(dic))
                    return -1;
                GetUserInfoFromDic(dic);
                return 1;
            }
            // A reply that does not parse as a JSON dictionary is also reported as 0.
            return 0;

        }

        /// <summary>
        /// 刷新授权码
        /// </summary>
        /// <returns> 0 : 网路失效，1 : 成功，-1 : 授权过期 </returns>
        public virtual int RefreshToken(string refreshToken)
        {
            byte[] recvBuffer = new byte[1];
            m_Tools.DownLoadFile(string.Format(UrlRefreshToken, refreshToken), ref recvBuffer);
            if (recvBuffer == null)
                return 0;

            string json = Encoding.UTF8.GetString(recvBuffer);
            Dictionary<string, object> dic =
                    TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(json);
            if (dic != null)
            {
                if (IsError(dic))
                    return -1;
                // A successful refresh reuses the token parser, so Cmd gets the new access token
                // and, if present, a new refresh token.
                GetTokenFromDic(dic);
                return 1;
            }

            return 0;
        }

        public virtual void DoSomething()
        {

        }


        /// <summary>
        /// Copies only the keys that are present and leaves earlier Cmd values in place otherwise.
        /// </summary>
        protected virtual void GetTokenFromDic(Dictionary<string, object> dic)
        {

            if (dic.ContainsKey("access_token"))
                Cmd.ACCESS_TOKEN = dic["access_token"].ToString();
            if (dic.ContainsKey("refresh_token"))
                Cmd.REFRESH_TOKEN = dic["refresh_token"].ToString();
        }

        /// <summary>
        /// The id is trimmed before it is stored; the name is kept as received.
        /// </summary>
        protected virtual void GetUserInfoFromDic(Dictionary<string, object> dic)
        {
            if (dic.ContainsKey("id"))
                Cmd.UNIQUE_ID = dic["id"].ToString().Trim();
            if (dic.ContainsKey("name"))
                Cmd.SHOW_NAME = dic["name"].ToString();
        }

        /// <summary>
        /// The base implementation treats every reply as a success; providers override it to detect
        /// expired authorization.
        /// </summary>
        protected virtual bool IsError(Dictionary<string, object> dic)
        {
            return false;
        }
    }
}
