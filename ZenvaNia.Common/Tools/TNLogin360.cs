/*
 * Configures the shared login flow for the 360 provider: its URL templates, user type 5, refresh
 * support, and the field names and error codes of its JSON replies. Parsing matches the base
 * class; only IsError differs.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    public class TNLogin360 : LoginBase
    {

        /// <summary>
        /// Only the {0} placeholder is filled at run time; the other query values are fixed.
        /// </summary>
        protected override string UrlToken { get { return "https://openapi.360.cn/oauth2/access_token?grant_type=authorization_code&code={0}&client_id=YOUR_360_CLIENT_ID&client_secret=YOUR_360_CLIENT_SECRET&redirect_uri=http://www.notes.example/login?state=win"; } }
        protected override string UrlUserInfo { get { return "https://openapi.360.cn/user/me.json?access_token={0}"; } }
        protected override string UrlRefreshToken { get { return "https://openapi.360.cn/oauth2/access_token?grant_type=refresh_token&refresh_token={0}&client_id=YOUR_360_CLIENT_ID&client_secret=YOUR_360_CLIENT_SECRET&scope=basic"; } }

        public override string Friendname { get { return "360"; } }
        public override string UrlPre { get { return "http://www.notes.example/login?state=win&code="; } }
        public override string UrlLogin { get { return "https://openapi.360.cn/oauth2/authorize?state=win&redirect_uri=http%3A//www.notes.example/login&response_type=code&client_id=YOUR_360_CLIENT_ID&relogin=http%3A//www.notes.example/login"; } }
        /// <summary>
        /// Must match case 5 in TNLoginFactory.CreateLogin(int), so that stored logins of this type
        /// recreate this class.
        /// </summary>
        public override int User_Type { get { return 5; } }
        public override bool CanRefreshToken { get { return true; } }

        protected override void GetTokenFromDic(Dictionary<string, object> dic)
        {

            if (dic.ContainsKey("access_token"))
                Cmd.ACCESS_TOKEN = dic["access_token"].ToString();
            if (dic.ContainsKey("refresh_token"))
                Cmd.REFRESH_TOKEN = dic["refresh_token"].ToString();
        }

        protected override void GetUserInfoFromDic(Dictionary<string, object> dic)
        {
            if (dic.ContainsKey("id"))
                Cmd.UNIQUE_ID = dic["id"].ToString().Trim();
            if (dic.ContainsKey("name"))
                Cmd.SHOW_NAME = dic["name"].ToString();
        }

        /// <summary>
        /// Either of two specific error_code values makes GetUserInfo and RefreshToken return -1,
        /// which TNLoginTools.RefreshToken treats as expired authorization. Any other code, or no
        /// code, counts as success, and the parse hook then runs on that reply.
        /// </summary>
        protected override bool IsError(Dictionary<string, object> dic)
        {
            if(dic!=null && dic.ContainsKey("error_code"))
            {
                // Codes are compared as strings, so a numeric JSON value is matched through its
                // ToString form.
                if(dic["error_code"].ToString()== "4010201" || dic["error_code"].ToString() == "4010202")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
