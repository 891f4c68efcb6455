/*
 * Implements an authorization-code OAuth login over LoginBase, keeping tokens and user fields in
 * Cmd. UrlToken and UrlRefreshToken are templates whose {0} takes the code or refresh token.
 * GetTokenFromDic reads access and refresh tokens from a parsed reply. GetUserInfo and DoSomething
 * call the REST endpoint with an MD5 sig over name-ordered parameters plus the app secret, so
 * Cmd.ACCESS_TOKEN must be set first.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZenvaNia.Common.Tools
{
    public class TNLoginRenren : LoginBase
    {
        private const string APP_KEY = "YOUR_RENREN_APP_KEY";        //应用程序的id
        private const string APP_SECRET = "YOUR_RENREN_APP_SECRET";     //应用程序的密钥

        private const string BASE_URL = "https://graph.renren.com/oauth/";		//基地址
        private const string REDIRECT_URI = "http://graph.renren.com/oauth/login_success.html";		//重定向路径

        #region Protected Property
        protected override string UrlToken
        {
            get
            {
                // "{0}" is passed as a literal string, so the template keeps a placeholder for the
                // authorization code.
                string strResult = string.Format("{0}token?grant_type=authorization_code&client_id={1}&redirect_uri={2}&client_secret={3}&code={4}",
                    BASE_URL, APP_KEY, REDIRECT_URI, APP_SECRET, "{0}");
                return strResult;
            }
        }
        protected override string UrlUserInfo
        {
            get
            {
                // The sig is computed on each read from the current Cmd.ACCESS_TOKEN, while the
                // token itself stays as {0}. The token later substituted must therefore be that
                // same Cmd.ACCESS_TOKEN.
                string strResult = string.Format("http://api.renren.com/restserver.do?format=json&access_token={0}&method=users.getInfo&v=1.0&sig={1}",
                    "{0}", GetUserInfoSig());
                return strResult;
            }
        }
        protected override string UrlRefreshToken
        {
            get
            {
                string strResult = string.Format("{0}token?grant_type=refresh_token&refresh_token={1}&client_id={2}&client_secret={3}",
                    BASE_URL, "{0}", APP_KEY, APP_SECRET);
                return strResult;
            }
        }
        #endregion

        #region Public Property
        public override string Friendname
        {
            get { return "人人"; }
        }
        public override string UrlPre
        {
            get { return string.Format("{0}?code", REDIRECT_URI); }
        }
        public override string UrlLogin
        {
            get
            {
                // The publish_feed scope is requested together with login, matching the
                // feed.publishFeed call made by DoSomething.
                string strResult = string.Format("{0}authorize?client_id={1}&redirect_uri={2}&response_type=code&scope=publish_feed",
                   BASE_URL, APP_KEY, REDIRECT_URI);
                return strResult;
            }
        }
        public override int User_Type
        {
            get { return 6; }
        }
        public override bool CanRefreshToken
        {
            get { return true; }
        }
        public override bool CanDoSomething
        {
            get { return true; }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public override int GetUserInfo()
        {
            // The buffer starts non-null, and only a null buffer after the call is taken as a
            // transport failure returning 0.
            byte[] pByte = new byte[1];
            TNNetTools Net = new TNNetTools();
            // All parameters travel in the query string, and the POST body is empty.
            Net.PostMessage(string.Format(UrlUserInfo, Cmd.ACCESS_TOKEN), "", ref pByte, null);

            if (pByte == null)
            {
                return 0;
            }

            string strResult = Encoding.UTF8.GetString(pByte);

            // users.getInfo replies with a JSON array. A null or empty result is reported as an
            // error, -1.
            List<object> lstResult = TNDataConverter.JsonConverterToTFromString<List<object>>(strResult);
            if (lstResult == null || lstResult.Count == 0)
            {
                return -1;
            }

            // Only the first entry is used. An entry carrying error or error_code gives -1, and a
            // usable entry fills Cmd and gives 1. A first element that does not convert to a
            // dictionary gives 0.
            Dictionary<string, object> pDic = TNDataConverter.JsonConverterToTFromObject<Dictionary<string, object>>(lstResult[0]);
            if (pDic != null)
            {
                if (IsError(pDic))
                {
                    return -1;
                }
                else
                {
                    GetUserInfoFromDic(pDic);

                    return 1;
                }
            }

            return 0;
        }
        public override void DoSomething()
        {
            string strUrl = "http://api.renren.com/restserver.do?";
            string strParam = GetDosomethingParam();

            byte[] pByte = new byte[1];
            TNNetTools Net = new TNNetTools();
            // Publishing needs a valid token and the publish_feed grant. Failures are silent, and
            // success is only printed.
            Net.PostMessage(strUrl + strParam, "", ref pByte, null);
            if (pByte != null)
            {
                string strResult = Encoding.UTF8.GetString(pByte);
                Dictionary<string, object> pDic = TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(strResult);
                long lPostId = 0;
                // A reply counts as success only when post_id parses to a number greater than
                // zero.
                if (pDic != null && pDic.ContainsKey("post_id") && long.TryParse(pDic["post_id"].ToString().Trim(), out lPostId) && lPostId > 0)
                {
                    Console.WriteLine("success");
                }
            }
        }
        #endregion

        #region Protected Method
        protected override void GetTokenFromDic(Dictionary<string, object> dic)
        {
            // A key missing from the reply leaves the previous Cmd value untouched.
            if (dic.ContainsKey("access_token"))
            {
                Cmd.ACCESS_TOKEN = dic["access_token"].ToString();
            }
            if (dic.ContainsKey("refresh_token"))
            {
                Cmd.REFRESH_TOKEN = dic["refresh_token"].ToString();
            }
        }
        protected override void GetUserInfoFromDic(Dictionary<string, object> dic)
        {
            if (dic.ContainsKey("uid"))
            {
                // uid is trimmed so the id carries no stray whitespace, while name is kept exactly
                // as returned.
                Cmd.UNIQUE_ID = dic["uid"].ToString().Trim();
            }
            if (dic.ContainsKey("name"))
            {
                Cmd.SHOW_NAME = dic["name"].ToString();
            }
        }
        protected override bool IsError(Dictionary<string, object> dic)
        {
            if (dic != null)
            {
                // Either key alone marks an error. A null dictionary is not treated as an error.
                if (dic.ContainsKey("error") || dic.ContainsKey("error_code"))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Private Method
        private string GetDosomethingParam()
        {
            //发送新鲜事内容
            string strContent = "我刚刚用人人账号登录了轻笔记--全球首款有群组功能的云记事本。电脑和手机之间传输资料，再也不用数据线啦！轻松记录，方便协作。http://www.notes.example";
            string strName = "我的新鲜事";
            string strUrl = "http://www.notes.example/";
            // The signature base joins every parameter as name=value in name order with no
            // separator, then appends the app secret before MD5. The values must equal those sent
            // in strParam exactly, or the sig will not verify.
            string strRenren = string.Format("access_token={0}description={1}format=jsonmethod=feed.publishFeedname={2}url={3}v=1.0{4}",
                Cmd.ACCESS_TOKEN, strContent, strName, strUrl, APP_SECRET);

            string strSig = TNDataConverter.GetMD5String(strRenren);
            string strParam = string.Format("access_token={0}&description={1}&format=json&method=feed.publishFeed&name={2}&url={3}&v=1.0&sig={4}",
                Cmd.ACCESS_TOKEN, strContent, strName, strUrl, strSig);
            return strParam;
        }
        private string GetUserInfoSig()
        {
            // This uses the same scheme for users.getInfo: access_token, format, method and v in
            // name order, then the secret.
            string strResult = TNDataConverter.GetMD5String(string.Format("access_token={0}format=jsonmethod=users.getInfov=1.0{1}",
                Cmd.ACCESS_TOKEN, APP_SECRET));

            return strResult;
        }
        #endregion
    }
}
