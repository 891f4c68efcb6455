/*
 * Keeps the remembered logins: the last user name, an auto-login flag and a list of per-user
 * records. ChangeTNUserLogin merges the current TNAppParam.UserLogin into that list and then calls
 * TNLoginTools.WriteUserLogins. At start-up, GetUserLoginForLogin prunes and sorts the list and
 * returns the record for the last user. GetUserLogin looks up one record by name.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Base.Tools;

namespace ZenvaNia.Base.Entity
{
    [Serializable]
    public class TNUserLogins
    {
        /// <summary>
        /// 上次登陆的用户名
        /// </summary>
        public string LastUsername;

        /// <summary>
        /// 自动登录
        /// </summary>
        public bool AutoLogin; 

        /// <summary>
        /// ExpandType and ExpandString are not read anywhere in this class; the constructor only
        /// sets them to 0 and null.
        /// </summary>
        public int ExpandType;
        public string ExpandString; 

        /// <summary>
        /// 登录过的用户的信息
        /// </summary>
        public List<TNUserLogin> LsUserLogin;

        public TNUserLogins()
        {
            LastUsername = null;
            AutoLogin = false;
            ExpandType = 0;
            ExpandString = null;
            LsUserLogin = new List<TNUserLogin>();
        }

        /// <summary>
        /// 获取启动时要用的登陆信息
        /// </summary>
        /// <returns></returns>
        public TNUserLogin GetUserLoginForLogin()
        {
            // Returns null, and leaves the list untouched, unless auto-login is on and a last user
            // name is known.
            if (LsUserLogin == null || LastUsername == null ||  !AutoLogin)
                return null; 

            //去掉两个都为false的项
            LsUserLogin.RemoveAll(temp => !temp.BoPassword && !temp.BoUsername);
            //不保存密码的，去掉保存的密码
            LsUserLogin.ForEach(temp =>
            {
                // Records with BoAppLock set lose their saved password and its flag, so they never
                // supply a password for auto-login.
                if (temp.BoAppLock)
                {
                    temp.BoPassword = false;
                    temp.Password = "";
                }
            });
            //排序
            LsUserLogin.Sort();
            // Matching is exact, case-sensitive string equality. The result is null when the last
            // user has no remaining record, for example one just removed because both its flags
            // were false.
            return LsUserLogin.Find(e => e.Username == LastUsername);
        }

        /// <summary>
        /// 改变用户登陆信息，包括密码，账户，次数  boAdd 是否增加一次登陆次数
        /// </summary>
        public bool ChangeTNUserLogin(bool boAdd)
        {
            // With no login held in TNAppParam, nothing is changed and nothing is written.
            TNUserLogin userLogin = TNAppParam.UserLogin;

            if (userLogin == null)
                return false;

            //保存最后一次登陆的用户名
            LastUsername = userLogin.Username; 

            if (LsUserLogin == null)
                LsUserLogin = new List<TNUserLogin>();

            //找到账户
            TNUserLogin item = LsUserLogin.Find(e => e.Username == userLogin.Username);

            // An existing record takes the current password and both flags, whatever their values.
            // It counts one more login only when boAdd is true.
            if (item != null)
            {
                if (boAdd)
                    item.LoginTimes++;
                item.Password = userLogin.Password;
                item.BoPassword = userLogin.BoPassword;
                item.BoUsername = userLogin.BoUsername;
            }
            else if (userLogin.BoPassword && userLogin.BoUsername) //如果保存用户密码
            {
                //新增一个记录
                LsUserLogin.Add(userLogin);
            }
            // Reached on the update path, the add path and the path where nothing was added
            // because a flag was false; LastUsername has changed in every case.
            TNLoginTools.WriteUserLogins();

            return true;
        }

        /// <summary>
        /// 获取用户登录过得信息
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public TNUserLogin GetUserLogin(string username)
        {
            // Null or empty names return null without searching.
            if (String.IsNullOrEmpty(username))
                return null;

            return LsUserLogin.Find(e => username == e.Username);
        }

    }
}
