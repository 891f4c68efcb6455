/*
 * Keeps the list of remembered logins together with the last user name and the auto-login user
 * name. ChangeTNUserLogin merges the current login from TNAppParam.UserLogin into the list,
 * updates the auto-login name and saves through TNLoginTools. GetUserLoginForLogin later prunes
 * the list and picks the entry for automatic login. The constructor creates the list, which is
 * exposed only through a getter.
 */
using System;
using System.Collections.Generic;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 用户登录集合
    /// </summary>
    [Serializable]
    public class TNUserLogins
    {
        /// <summary>
        /// 登录的用户列表
        /// </summary>
        private List<TNUserLogin> mLsUserLogin;

        /// <summary>
        /// 上次登录的用户名
        /// </summary>
        public string LastUsername;

        /// <summary>
        /// 注销状态！ 
        /// </summary>
        public bool Logout;

        /// <summary>
        /// 是否记录的是自动登录的号
        /// </summary>
        public string LastAutoLoginUsername;

        /// <summary>
        /// 是否登陆设置
        /// </summary>
        public bool AutoLogin;

        public int ExpandType;

        public string ExpandString;

        /// <summary>
        /// 自动登录的用户
        /// </summary>
        /// <returns></returns>
        public TNUserLogin GetUserLoginForLogin()
        {
            // An empty list returns null before pruning. The prune drops entries that remember
            // neither name nor password, and every entry with USER_TYPE above 0. It changes the
            // stored list even when the method then returns null.
            if (LsUserLogin.Count == 0)
            {
                return null;
            }
            LsUserLogin.RemoveAll(temp => (!temp.BoPassword && !temp.BoUsername) || temp.USER_TYPE > 0);
            LsUserLogin.Sort(new CompareUserLogin());
            // An entry is returned only when LastUsername is set, auto-login is on, the auto-login
            // name equals LastUsername and the user has not logged out. The final match ignores
            // case.
            if (LastUsername == null
                || !AutoLogin
                || LastAutoLoginUsername != LastUsername
                || Logout)
            {
                return null;
            }
            return LsUserLogin.Find(e => LastUsername.Equals(e.Username, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// 保存用户
        /// </summary>
        /// <example>
        /// 如果没有，则添加用户，
        /// 如果有则更新
        /// </example>
        /// <param name="boFirst"></param>
        /// <returns></returns>
        public bool ChangeTNUserLogin(bool boFirst)
        {
            TNUserLogin userLoginApp = TNAppParam.UserLogin;
            if (userLoginApp != null)
            {
                if (userLoginApp.USER_TYPE > 0)  //不是应用账户登录，不保存账户
                {
                    Tools.TNLoginTools.WriteUserLogin();
                    return true;
                }

                // An existing entry is found by exact name. When boFirst is true, its counter
                // rises and the stored lock flag is copied to the current login; otherwise the
                // current lock flag is stored.
                LastUsername = userLoginApp.Username;
                TNUserLogin userLogin = LsUserLogin.Find(e => e.Username == userLoginApp.Username);

                if (userLogin != null)
                {
                    if (boFirst)
                    {
                        userLogin.LoginTimes++;
                    }
                    userLogin.Password = userLoginApp.Password;
                    userLogin.BoPassword = userLoginApp.BoPassword;
                    userLogin.BoUsername = userLoginApp.BoUsername;
                    if (boFirst)
                    {
                        userLoginApp.BoAppLock = userLogin.BoAppLock;
                    }
                    else
                    {
                        userLogin.BoAppLock = userLoginApp.BoAppLock; //加锁
                    }
                }
                else
                {
                    // A new user is added as the same object that TNAppParam.UserLogin returned.
                    LsUserLogin.Add(userLoginApp);
                }
            }
            // With auto-login off, the remembered auto-login name is cleared only if it belongs to
            // the last user.
            if (AutoLogin)
            {
                LastAutoLoginUsername = LastUsername;
            }
            else
            {
                if (LastUsername == LastAutoLoginUsername)
                {
                    LastAutoLoginUsername = null;
                }
            }
            // The result is always true, and both returning branches save through TNLoginTools
            // first.
            Tools.TNLoginTools.WriteUserLogins();
            return true;
        }

        /// <summary>
        /// 获取指定用户名的登录用户
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public TNUserLogin GetUserLogin(string username)
        {
            // This match is case-sensitive, unlike GetUserLoginForLogin, so a mixed-case name
            // finds nothing among lowercased entries.
            if (string.IsNullOrEmpty(username))
            {
                return null;
            }
            return LsUserLogin.Find(e => username == e.Username);
        }

        public string[] GetUsernameArr()
        {
            // Sorts the stored list in place, and returns null rather than an empty array when
            // there are no users.
            LsUserLogin.Sort(new CompareUserLogin());
            List<string> ls = LsUserLogin.ConvertAll(e => e.Username);
            if (ls == null || ls.Count == 0)
            {
                return null;
            }
            return ls.ToArray();
        }

        public List<TNUserLogin> LsUserLogin
        {
            get
            {
                return mLsUserLogin;
            }
        }

        public TNUserLogins()
        {
            LastUsername = null;
            LastAutoLoginUsername = null;
            AutoLogin = false;
            ExpandType = 0;
            ExpandString = null;
            mLsUserLogin = new List<TNUserLogin>();
        }
    }
}
