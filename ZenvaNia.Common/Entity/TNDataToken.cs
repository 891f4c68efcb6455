/*
 * Keeps one shared access token for the whole process; callers read and update its fields through
 * S.
 */
namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// HTTP 接口的访问令牌；IsTimeout 为 true 时先重新登录（HttpLogin）再发请求
    /// </summary>
    public class TNDataToken
    {
        private static readonly TNDataToken m_Token = new TNDataToken();

        public static TNDataToken S
        {
            get { return m_Token; }
        }

        public string AccessToken = "";
        /// <summary>
        /// Starts as true, so the first request always signs in before it is sent.
        /// </summary>
        public bool IsTimeout = true;
    }
}
