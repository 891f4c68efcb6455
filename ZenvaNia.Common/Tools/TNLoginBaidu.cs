/*
 * Adapts the shared login flow to the Baidu provider, user type 1. Its user info reply names the
 * fields userid and username, and it reports errors as an error string instead of a numeric code.
 * TNLoginTools treats netdisk type 1 as this provider when it refreshes netdisk tokens, and
 * refresh is supported.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    public class TNLoginbaidu : LoginBase
    {
        protected override string UrlToken { get { return "https://openapi.baidu.com/oauth/2.0/token?grant_type=authorization_code&code={0}&client_id=YOUR_BAIDU_CLIENT_ID&client_secret=YOUR_BAIDU_CLIENT_SECRET&state=win&redirect_uri=http://www.notes.example/login"; } }
        protected override string UrlUserInfo { get { return "https://openapi.baidu.com/rest/2.0/passport/users/getInfo?access_token={0}&format=json"; } }
        protected override string UrlRefreshToken { get { return "https://openapi.baidu.com/oauth/2.0/token?grant_type=refresh_token&refresh_token={0}&client_id=YOUR_BAIDU_CLIENT_ID&client_secret=YOUR_BAIDU_CLIENT_SECRET&scope=netdisk"; } }


        public override string Friendname { get { return "百度"; } }
        public override string UrlPre { get { return "http://www.notes.example/login?code="; } }
        public override string UrlLogin { get { return "https://openapi.baidu.com/oauth/2.0/authorize?response_type=code&client_id=YOUR_BAIDU_CLIENT_ID&scope=netdisk&state=win&redirect_uri=http://www.notes.example/login"; } }
        /// <summary>
        /// The value 1 is also written into USER_TYPE by TNLoginTools.RefreshToken for netdisk
        /// refreshes, so both places must keep the same number.
        /// </summary>
        public override int User_Type { get { return 1; } }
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
            if (dic.ContainsKey("userid"))
                Cmd.UNIQUE_ID = dic["userid"].ToString().Trim();
            if (dic.ContainsKey("username"))
                Cmd.SHOW_NAME = dic["username"].ToString();
        }

        /// <summary>
        /// Only an error value of expired_token counts as expired, after trimming and a
        /// case-insensitive comparison under the current culture. Other error strings fall through
        /// to success, so GetUserInfoFromDic or GetTokenFromDic still runs on those replies.
        /// </summary>
        protected override bool IsError(Dictionary<string, object> dic)
        {
            if(dic!=null && dic.ContainsKey("error"))
            {
                if (dic["error"].ToString().Trim().Equals("expired_token", StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
