/*
 * Adapts the shared login flow to QQ, where the login redirect carries an access token directly.
 * GetToken therefore receives that token instead of an authorization code and uses it only to look
 * up the account's openid. The openid is stored in Cmd.UNIQUE_ID and is then built into the user
 * info URL, so GetUserInfo needs UNIQUE_ID set first. Refresh is not supported, so TNLoginTools
 * deletes the saved login when this provider reports expiry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    public class TNLoginQQ : LoginBase
    {
        private const string APP_KEY = "YOUR_QQ_APP_ID";
	    private const string APP_SECRET = "YOUR_QQ_APP_KEY";
        private const string BASE_URL = "https://graph.qq.com/";
        private const string REDIRECT_URI = "http://www.notes.example/login";
        /// <summary>
        /// Produces a template that still holds a literal {0}, which GetToken later fills with the
        /// token.
        /// </summary>
        protected override string UrlToken { get { return  string.Format("{0}oauth2.0/me?access_token={1}",BASE_URL,"{0}"); } }
        /// <summary>
        /// Reads Cmd.UNIQUE_ID each time the property is read, so the openid must be set before
        /// GetUserInfo formats this URL.
        /// </summary>
        protected override string UrlUserInfo { get { return  string.Format("{0}user/get_user_info?access_token={1}&oauth_consumer_key={2}&openid={3}&format=json",
            BASE_URL,"{0}",APP_KEY,Cmd.UNIQUE_ID); } }
        public override int User_Type { get { return 3; } }
        public override string Friendname { get { return "QQ"; } }
        public override string UrlPre { get { return string.Format("{0}?access_token", REDIRECT_URI); } }
        public override string UrlLogin { get { return string.Format("{0}oauth2.0/authorize?response_type=token&client_id={1}&redirect_uri={2}",BASE_URL,APP_KEY,REDIRECT_URI);  } }
        public override bool CanRefreshToken { get { return false; } }
        /// <summary>
        /// Replaces the base flow so that it can handle a reply in which the JSON object sits
        /// inside other text.
        /// </summary>
        public override bool GetToken(string code)
        {
            byte[] recvBuffer = new byte[1];
            new TNNetTools().DownLoadFile(string.Format(UrlToken, code), ref recvBuffer);
            if (recvBuffer != null)
            {
                string json = Encoding.UTF8.GetString(recvBuffer);
                if (json == null)
                    return false;
                string strSub = "";
                // Splitting on both braces gives exactly three parts when the reply holds one
                // object with no nested braces. For example, prefix({"openid":"x"}) splits into
                // "prefix(", the inside and ")", and the middle part is wrapped in braces again.
                // Any other shape leaves strSub empty and returns false.
                string[] res = json.Split(new char[]{'{','}'});
                if(res!=null && res.Length == 3)
                    strSub = "{" +res[1]+ "}";
                if (strSub == "")
                    return false;
                Dictionary<string, object> dic = TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(strSub);
                if (dic != null)
                {
                    GetTokenFromDic(dic);
                    // The argument was the access token itself, so it is stored as
                    // Cmd.ACCESS_TOKEN after parsing.
                    Cmd.ACCESS_TOKEN = code;
                    return true;
                }
            }
            return false;
        }
    
   
        /// <summary>
        /// The token reply only supplies the openid; no refresh token is recorded.
        /// </summary>
        protected override void GetTokenFromDic(Dictionary<string, object> dic)
        {
            if (dic.ContainsKey("openid"))
                Cmd.UNIQUE_ID = dic["openid"].ToString().Trim();
        }

        protected override void GetUserInfoFromDic(Dictionary<string, object> dic)
        {
            if (dic.ContainsKey("nickname"))
                Cmd.SHOW_NAME = dic["nickname"].ToString();
        }

        /// <summary>
        /// Either of two specific code values signals expiry and makes GetUserInfo return -1.
        /// </summary>
        protected override bool IsError(Dictionary<string, object> dic)
        {
            if (dic != null && dic.ContainsKey("code"))
            {
                if (dic["code"].ToString() == "100014" || dic["code"].ToString()=="100015")
                {
                    return true;
                }
            }
            return false;
        }

    }
}
