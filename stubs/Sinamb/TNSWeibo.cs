// Stand-in for the Weibo sign-in SDK (namespace ZenvaNia.Sinamb: TNSWeibo, TNSData), used by
// TNSinaLoginControl. The Weibo OAuth service can't be had here, so asking for a request
// token fails and the control shows its own "连接新浪微博失败" path. Only the members called.
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sinamb
{
    public static class TNSData
    {
        /// <summary>
        /// 授权页给出的授权码
        /// </summary>
        public static string Verifier;
    }

    public class TNSWeibo
    {
        public bool GetRequestToken()
        {
            return false;
        }

        public string GetAuthoriztionURL()
        {
            return "about:blank";
        }

        public bool GetAccessToken(ref string token)
        {
            return false;
        }

        public TNSUserInfo GetTNSUserInfo()
        {
            return null;
        }
    }
}
