/*
 * Holds one remembered login: the account name, password, tokens, the remember and lock flags, the
 * login type and a login counter. Username is lowercased on every path that sets it, so the
 * collection's exact-match lookups compare lowercase names.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 登录用户信息
    /// </summary>
    [Serializable]
    public class TNUserLogin
    {
        /// <summary>
        /// 用户账户
        /// </summary>
        private string m_Username = "";
        public string Username
        {
            get
            {
                return m_Username;
            }
            set
            {
                // The value must not be null, because ToLower is called on it.
                m_Username = value.ToLower();
            }
        }
        /// <summary>
        /// 登录密码
        /// </summary>
        private string m_Password = "";
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }
        public string ACCESS_TOKEN = "";

        public string REFRESH_TOKEN = "";
        /// <summary>
        /// 用户唯一标识
        /// </summary>
        public string UNIQUE_ID = "";

        public string SHOW_NAME = "";
        /// <summary>
        /// 是否记住账户
        /// </summary>
        public bool BoUsername;

        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool BoPassword;

        /// <summary>
        /// 是否加锁
        /// </summary>
        public bool BoAppLock;

        /// <summary>
        /// 登录类型（0 用户，1 QQ，2 新浪微博）
        /// </summary>
        public int USER_TYPE;

        /// <summary>
        /// 操作
        /// </summary>
        public int OPERATION;

        /// <summary>
        /// 登录次数
        /// </summary>
        public int LoginTimes;

        public int ExpandType;

        public string ExpandString;

        public TNUserLogin() { }

        /// <summary>
        /// The username is lowercased as in the setter, so it must not be null.
        /// </summary>
        public TNUserLogin(string username, string password, bool boUsername, bool boPassword, bool boApplock)
        {
            m_Username = username.ToLower();
            Password = password;
            BoUsername = boUsername;
            BoPassword = boPassword;
            BoAppLock = boApplock;
        }

        /// <summary>
        /// A null user leaves every field at its default. Otherwise the name and password are
        /// copied, with the username remembered, the password not remembered and the lock off.
        /// </summary>
        public TNUserLogin(TNDataUser user)
        {
            if (user == null)  //内部调用
            { 
                return;
            }
            m_Username = user.Username.ToLower();
            Password = user.Password;
            BoAppLock = false;
            BoUsername = true;
            BoPassword = false;
        }
    }
}
