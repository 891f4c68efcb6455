/*
 * Adapts the shared login flow to Weibo. The authorization code is exchanged by POST instead of a
 * GET download, the token reply also yields the user id, and the user info URL is built from that
 * id. Refresh is not supported, so an expired token means a new login. DoSomething, enabled
 * through CanDoSomething, posts a fixed status message for the user with the token held in Cmd, so
 * it must run after GetToken.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    public class TNLoginWeibo : LoginBase
    {
        private const string APP_KEY = "YOUR_WEIBO_APP_KEY";
	    private const string APP_SECRET = "YOUR_WEIBO_APP_SECRET";
	    private const string BASE_URL = "https://api.weibo.com/";
        private const string REDIRECT_URI = "http://www.notes.example/login";
        /// <summary>
        /// All query values except the code are fixed here; {0} remains a literal placeholder that
        /// is filled later.
        /// </summary>
        protected override string UrlToken { get { return string.Format("{0}oauth2/access_token?client_id={1}&client_secret={2}&grant_type=authorization_code&redirect_uri={3}&state=win&code={4}", 
            BASE_URL, APP_KEY, APP_SECRET, REDIRECT_URI, "{0}"); } }
        protected override string UrlUserInfo
        {
            get
            {
                // long.Parse requires Cmd.UNIQUE_ID to hold a numeric string; with null, empty or
                // non-numeric text, reading this property throws before any request is made.
                return string.Format("{0}2/users/show.json?source={1}&uid={2}&access_token={3}",
                    BASE_URL, APP_KEY,long.Parse( Cmd.UNIQUE_ID), "{0}");
            }
        }
        public override int User_Type { get { return 2; } }
        public override string Friendname { get { return "新浪微博"; } }
        public override string UrlPre { get { return string.Format("{0}?state=win&code=", REDIRECT_URI); } }
        public override string UrlLogin { get { return string.Format("{0}oauth2/authorize?client_id={1}&redirect_uri={2}&state=win&response_type=code&display=wap2.0", BASE_URL, APP_KEY, REDIRECT_URI); } }
        public override bool CanRefreshToken { get { return false; } }
        /// <summary>
        /// Tells callers that DoSomething does real work for this provider.
        /// </summary>
        public override bool CanDoSomething { get { return true; } }

        /// <summary>
        /// Unlike the base class, this stores the uid from the token reply in UNIQUE_ID, which
        /// UrlUserInfo needs.
        /// </summary>
        protected override void GetTokenFromDic(Dictionary<string, object> dic)
        {
            if (dic.ContainsKey("access_token"))
                Cmd.ACCESS_TOKEN = dic["access_token"].ToString();
            if (dic.ContainsKey("uid"))
                Cmd.UNIQUE_ID = dic["uid"].ToString().Trim();
        }

        protected override void GetUserInfoFromDic(Dictionary<string, object> dic)
        {
            if (dic.ContainsKey("id"))
                Cmd.UNIQUE_ID = dic["id"].ToString().Trim();
            if (dic.ContainsKey("name"))
                Cmd.SHOW_NAME = dic["name"].ToString();
        }

        /// <summary>
        /// Either of two specific error_code values marks the token expired; because
        /// CanRefreshToken is false, TNLoginTools then deletes the saved login.
        /// </summary>
        protected override bool IsError(Dictionary<string, object> dic)
        {
            if (dic != null && dic.ContainsKey("error_code"))
            {
                if (dic["error_code"].ToString() == "21314" || dic["error_code"].ToString() == "21315")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The same parameters travel both in the URL and in the POST body.
        /// </summary>
        public override bool GetToken(string code)
        {
            byte[] recvBuffer = new byte[1];
            TNNetTools tools = new TNNetTools();
            tools.PostMessage(string.Format(UrlToken, code), 
                string.Format("client_id={0}&client_secret={1}&grant_type=authorization_code&redirect_uri={2}&state=win&code=",
                    APP_KEY, APP_SECRET, REDIRECT_URI)+code, ref recvBuffer,null);

            if (recvBuffer != null)
            {
                string json = Encoding.UTF8.GetString(recvBuffer);
                Dictionary<string, object> dic = TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(json);
                // Requires access_token in the reply, so a well-formed error reply returns false,
                // unlike the base GetToken.
                if (dic != null && dic.ContainsKey("access_token"))
                {
                    GetTokenFromDic(dic);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// The encoded form body is also appended to the URL, and the token is sent again in an
        /// Authorization header. A missing reply returns silently. Success is recognised only by a
        /// positive numeric id in the reply, and nothing is reported otherwise.
        /// </summary>
        public override void  DoSomething()
        {
            string url = "https://api.weibo.com/2/statuses/update.json?";
            string post = GetPost();
            byte[] recvBuffer = null;
            Dictionary<string, string> dicHeader = new Dictionary<string, string>();
            dicHeader.Add("ContentType", "application/x-www-form-urlencoded");
            dicHeader.Add("Authorization", string.Format("OAuth2 {0}", Cmd.ACCESS_TOKEN));
            new TNNetTools().PostMessage(url + post, post, ref recvBuffer, dicHeader);
            if (recvBuffer == null)
                return;

            Dictionary<string, object> dic = TNDataConverter.JsonConverterToTFromBuffer<Dictionary<string, object>>(recvBuffer);
            long id = 0;
            if (dic != null&& dic.ContainsKey("id")  && long.TryParse(dic["id"].ToString().Trim(), out id) && id>0   )
            {
                Console.WriteLine("success");
            }
           
        }

        /// <summary>
        /// Each key and value is percent-encoded with Uri.EscapeDataString, so spaces, punctuation
        /// and non-ASCII characters in the status text survive in the form body. A null
        /// ACCESS_TOKEN makes EscapeDataString throw.
        /// </summary>
        private string  GetPost()
        {
           
            string text = "我刚刚用微博账号登录了轻笔记--全球首款有群组功能的云记事本。电脑和手机之间传输资料，再也不用数据线啦！轻松记录，方便协作。http://www.notes.example";
            string post = string.Format("{0}={1}&{2}={3}", Uri.EscapeDataString("access_token"),
                Uri.EscapeDataString(Cmd.ACCESS_TOKEN), Uri.EscapeDataString("status"), Uri.EscapeDataString(text));

            return post;
        }
    }
}
