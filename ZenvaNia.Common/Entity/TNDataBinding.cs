/*
 * Holds one account binding record and keeps an OAuth token, token secret and user id that are
 * read and written together as one query string through AccessToken. The setter parses the string
 * and updates all three only when every key is present. The getter rebuilds the string only when
 * all three are non-empty.
 */
using System.Collections.Specialized;
using System.Web;

namespace ZenvaNia.Common.Entity
{
    public class TNDataBinding
    {
        public long BindingLocalId;
        public long BindingId;
        public long UserLocalId;
        public EBType BType;
        public string BId;
        public string BVerify;
        public string ShowName;
        public EAuthType AuthType;
        public long Revision;

        private string mToken;
        private string mTokenSecret;
        private string mWeiboUid;

        public string WeiboUid { get { return mWeiboUid; } }

        public string AccessToken
        {
            get 
            {
                // mWeiboUid is left null by the constructor, so a fresh instance returns "" here
                // until AccessToken is assigned.
                if (string.IsNullOrEmpty(mToken)
                    || string.IsNullOrEmpty(mTokenSecret)
                    || string.IsNullOrEmpty(mWeiboUid))
                { return ""; }
                else
                { return string.Format("oauth_token={0}&oauth_token_secret={1}&user_id={2}", mToken, mTokenSecret, mWeiboUid); }
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                { return; }

                NameValueCollection urlParams = HttpUtility.ParseQueryString(value);
                // Partial input such as "oauth_token=a&user_id=5" with no secret leaves all three
                // fields unchanged instead of half-updating them.
                // "oauth_token=a&oauth_token_secret=b&user_id=5" sets token a, secret b and uid 5,
                // and the getter then returns that same string.
                if (urlParams["oauth_token"] != null
                    && urlParams["oauth_token_secret"] != null
                    && urlParams["user_id"] != null)
                {
                    mToken = urlParams["oauth_token"];
                    mTokenSecret = urlParams["oauth_token_secret"];
                    mWeiboUid = urlParams["user_id"];
                }
            }
        }

        public string Token { get { return mToken; } }
        public string TokenSecret { get { return mTokenSecret; } }

        public TNDataBinding()
        {
            // Every string field but mWeiboUid starts empty rather than null.
            BindingId = -1;
            BType = EBType.Note;
            BVerify = "";
            mToken = "";
            mTokenSecret = "";
            ShowName = "";
            BId = "";
            AuthType = EAuthType.None;
            Revision = -1;
        }
    }
}
