/*
 * Maps a stored user type number or a text tag to the provider class that handles it.
 */
namespace ZenvaNia.Common.Tools
{
    public class TNLoginFactory
    {
        /// <summary>
        /// Returns null for any number not listed, for example 4 or 7, so callers must check the
        /// result before use.
        /// </summary>
        public static ILogin CreateLogin(int user_Type)
        {
            ILogin login = null;
            switch (user_Type)
            {
                case 5:
                    login = new TNLogin360();
                    break;
                case 2:
                    login = new TNLoginWeibo();
                    break;
                case 1:
                    login = new TNLoginbaidu();
                    break;
                case 3:
                    login = new TNLoginQQ();
                    break;
                case 6:
                    login = new TNLoginRenren();
                    break;
                case 8:
                    login = new TNLogin189();
                    break;
            }
            return login;
        }

        /// <summary>
        /// Unlike the numeric overload, an unknown tag returns a plain LoginBase with empty URLs
        /// instead of null, so the result is never null. Matching is case-sensitive, so "QQ" falls
        /// to the default.
        /// </summary>
        public static ILogin CreateLogin(string tag)
        {
            LoginBase login = new LoginBase();
            switch (tag)
            {
                case "360":
                    login = new TNLogin360();
                    break;
                case "weibo":
                    login = new TNLoginWeibo();
                    break;
                case "baidu":
                    login = new TNLoginbaidu();
                    break;
                case "qq":
                    login = new TNLoginQQ();
                    break;
                case "renren":
                    login = new TNLoginRenren();
                    break;
                case "189":
                    login = new TNLogin189();
                    break;
            }
            return login;
        }
    }
}
