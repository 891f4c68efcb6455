/*
 * Defines the request objects sent to the server for account work and the plain reply objects
 * filled from its answers. The account work covers login, logout, registration, name and email
 * checks, password and email changes, password reset, the binding list, project lookup and netdisk
 * sync. Each request constructor sets CMD to a fixed operation name and copies its other fields,
 * mostly trimmed, from a TNDataUser or from string and number arguments. Reply classes hold data
 * only: their fields start at CLR defaults, except for the push-info reply, which sets its own.
 * None of these types calls another, so each one can be built on its own.
 */
using System;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    #region login in/out/reg/findpwd

    /// <summary>
    /// Login command. CMD names the server operation, and the field names form the wire format, so
    /// they must not be renamed.
    /// </summary>
    [Serializable]
    public class TNCmd_LOGIN
    {
        #region
        public string CMD;
        public string USERNAME;
        public string PASSWORD;
        public int USER_TYPE;
        public int OPERATION;
        public string ACCESS_TOKEN;
        public string REFRESH_TOKEN;
        public string UNIQUE_ID;
        public string SHOW_NAME;
        public string DEV_KEY;
        public string VERIFY_CODE;
        public ELoginType LOGIN_TYPE;
        #endregion

        public TNCmd_LOGIN()
        {
            // The defaults describe a plain password login with user type 0 and operation 0.
            // VERIFY_CODE is the only string not set here, so it stays null while every other
            // string starts empty.
            this.CMD = "LOGIN";
            this.LOGIN_TYPE = ELoginType.PasswordLogin;
            this.USER_TYPE = 0;
            this.USERNAME = "";
            this.PASSWORD = "";
            this.OPERATION = 0;
            this.ACCESS_TOKEN = "";
            this.UNIQUE_ID = "";
            this.SHOW_NAME = "";
            this.REFRESH_TOKEN = "";
            this.DEV_KEY = "";
        }

        /// <summary>
        /// 旧同步引擎（TNSyncSender）用当前用户的用户名和密码登录
        /// </summary>
        public TNCmd_LOGIN(TNDataUser user)
            : this()
        {
            // This runs after the parameterless constructor, so only these two fields change. Trim
            // makes a null Username or Password throw NullReferenceException.
            this.USERNAME = user.Username.Trim();
            this.PASSWORD = user.Password.Trim();
        }
    }

    public class TNCmd_SYNC_NETDISK
    {
        #region
        public string CMD;
        public int NETDISK_TYPE;
        public int PROJECT_ID;
        #endregion

        /// <summary>
        /// A projectId of -1 is the default when no project is given.
        /// </summary>
        public TNCmd_SYNC_NETDISK(int type = 0, int projectId = -1)
        {
            this.CMD = "SYNC_NETDISK";
            // Both values are stored without checks. Calling with no arguments gives type 0 and
            // project -1.
            this.NETDISK_TYPE = type;
            this.PROJECT_ID = projectId;
        }
    }
    #endregion

    #region Logout

    [Serializable]
    public class TNCmd_LOGOUT
    {
        #region
        public string CMD;
        #endregion

        public TNCmd_LOGOUT()
        {
            this.CMD = "LOGOUT";
        } 
    }
    #endregion

    #region Register

    /// <summary>
    /// 用户注册
    /// </summary>
    [Serializable]
    public class TNCmd_REG
    {
        #region
        public string CMD;
        public string USERNAME;
        public string NICKNAME;
        public string EMAIL;
        public string PASSWORD;
        public string DEFAULT_CAT;
        public long INVITE_ID;
        #endregion

        public TNCmd_REG()
        {
            // This form leaves every string field null. Only CMD and INVITE_ID are set.
            this.CMD = "REG";
            this.INVITE_ID = 0;
        }

        /// <summary>
        /// Every user string is trimmed, so a null Username, Nickname, UserEmail or Password
        /// throws. A non-numeric or missing invite leaves INVITE_ID at 0, but a null ExpandObject
        /// throws.
        /// </summary>
        public TNCmd_REG(TNDataUser user, string defaultCatString)
        {
            this.CMD = "REG";
            this.USERNAME = user.Username.Trim();
            this.NICKNAME = user.Nickname.Trim();
            this.EMAIL = user.UserEmail.Trim();
            this.PASSWORD = user.Password.Trim();
            // A null defaultCatString throws here, before INVITE_ID is filled.
            this.DEFAULT_CAT = defaultCatString.Trim();
            // The text is trimmed before parsing, so an ExpandObject whose text is " 42 " gives
            // 42. Text beyond the range of long also leaves 0.
            long.TryParse(user.ExpandObject.ToString().Trim(), out this.INVITE_ID);
        }
    }
    #endregion

    #region check username

    [Serializable]
    public class TNCmd_CHECK_USERNAME
    {
        #region
        public string CMD;
        public string USERNAME;
        #endregion

        public TNCmd_CHECK_USERNAME(string strUsername)
        {
            this.CMD = "CHECK_USERNAME";
            // A null argument throws on Trim.
            this.USERNAME = strUsername.Trim();
        }
    }
    #endregion

    #region check email

    [Serializable]
    public class TNCmd_CHECK_EMAIL
    {
        #region
        public string CMD;
        public string EMAIL;
        #endregion

        public TNCmd_CHECK_EMAIL(string strEmail)
        {
            this.CMD = "CHECK_EMAIL";
            // A null argument throws on Trim.
            this.EMAIL = strEmail.Trim();
        }
    }
    #endregion

    #region change pwd

    /// <summary>
    /// 更改密码
    /// </summary>
    [Serializable]
    public class TNCmd_CHANGE_PWD
    {
        #region
        public string CMD;
        public string USERNAME;
        public string PASSWORD;
        public string NEWPWD;
        #endregion

        /// <summary>
        /// ExpandObject carries the new password and must not be null.
        /// </summary>
        public TNCmd_CHANGE_PWD(TNDataUser user)
        {
            this.CMD = "CHANGE_PWD";
            // USERNAME and PASSWORD carry the current credentials. The new password is whatever
            // ToString returns for the object held in ExpandObject.
            this.USERNAME = user.Username.Trim();
            this.PASSWORD = user.Password.Trim();
            this.NEWPWD = user.ExpandObject.ToString().Trim();
        }
    }
    #endregion

    #region change email
    /// <summary>
    /// 更改邮箱
    /// </summary>
    [Serializable]
    public class TNCmd_CHANGE_EMAIL
    {
        #region
        public string CMD;
        public string USERNAME;
        public string PASSWORD;
        public string EMAIL;
        #endregion

        /// <summary>
        /// UserEmail must hold the new address.
        /// </summary>
        public TNCmd_CHANGE_EMAIL(TNDataUser user)
        {
            this.CMD = "CHANGE_EMAIL";
            // The same TNDataUser supplies the credentials that identify the account and the new
            // address. A null in any of the three throws on Trim.
            this.USERNAME = user.Username.Trim();
            this.PASSWORD = user.Password.Trim();
            this.EMAIL = user.UserEmail.Trim();
        }
    }
    #endregion

    #region forget pwd

    [Serializable]
    public class TNCmd_FORGET_PWD
    {
        #region
        public string CMD;
        public string USERNAME;
        #endregion

        public TNCmd_FORGET_PWD(string strUsername)
        {
            this.CMD = "FORGET_PWD";
            // A null argument throws on Trim.
            this.USERNAME = strUsername.Trim();
        }
    }

    #endregion

    #region
    public class TNCmd_GET_BINDING_LIST
    {
        #region
        public string CMD;
        #endregion

        public TNCmd_GET_BINDING_LIST()
        {
            // This request carries no arguments beyond the operation name.
            this.CMD = "GET_BINDING_LIST";
        }
    }

    public class TNDataReceiveGet_Binding_List
    {
        #region
        /// <summary>
        /// The constructor is empty, so every field stays 0 or null until a reply fills it.
        /// </summary>
        public int USER_TYPE;
        public string UNIQUE_ID;
        public string SHOW_NAME;
        /// <summary>
        /// The spelling "ACESS_TOKEN" presumably matches the reply field name, so it should stay as
        /// it is.
        /// </summary>
        public string ACESS_TOKEN;
        #endregion

        public TNDataReceiveGet_Binding_List()
        {
        }
    }
    #endregion

    #region
    [Serializable]
    public class TNCmd_GET_PROJECT
    {
        #region
        public string CMD;
        /// <summary>
        /// PROJECT_ID is a long here, whereas TNCmd_SYNC_NETDISK holds it as an int.
        /// </summary>
        public long PROJECT_ID;
        #endregion

        public TNCmd_GET_PROJECT(long projectId)
        {
            this.CMD = "GET_PROJECT";
            this.PROJECT_ID = projectId;
        }
    }
    #endregion

    #region
    public class TNDataReceiveSync_Netdisk
    {
        #region
        /// <summary>
        /// The fields keep CLR defaults until a reply fills them. PROJECT_ID is a long, matching
        /// TNCmd_GET_PROJECT.
        /// </summary>
        public long PROJECT_ID;
        public int NETDISK_TYPE;
        public string NETDISK_ID;
        public string ACCESS_TOKEN;
        public string REFRESH_TOKEN;
        #endregion

        public TNDataReceiveSync_Netdisk()
        {

        }
    } 

    public class TNDataReceiveGet_Project
    {
        #region
        /// <summary>
        /// Every field starts at its CLR default because the constructor is empty. RESULT is
        /// numeric, while STATUS and USER_STATUS are text.
        /// </summary>
        public int RESULT;
        public string PROJECT_NAME;
        public string CREATOR_NICKNAME;
        public long CREATE_TIME;
        public string INTRO;
        public int MEMBER_COUNT;
        public string STATUS;
        public string USER_STATUS;
        #endregion

        public TNDataReceiveGet_Project()
        {
        }
    }
    #endregion

    #region GET_PUSH_INFO
    public class TNDataReceiveGET_PUSH_INFO
    {
        #region
        /// <summary>
        /// These field names are lowercase, unlike the other classes in this file. Renaming them
        /// changes which reply fields they take their values from.
        /// </summary>
        public int result ;
        public int remindCount ;
        public Int64 remindTime ;
        public Int64 updateTime ;
        public string nickname ;
        public string title ;
        public Int64 noteId ;
        public int remindType ;
        public string projectName ;
        public Int64 projectId;
        public string status ;
        #endregion

        /// <summary>
        /// -1 marks times and note ids that are unset. result starts at 1.
        /// </summary>
        public TNDataReceiveGET_PUSH_INFO()
        {
            // remindType and projectId are not set here, so they start at 0, not -1. Code reading
            // them cannot tell an unset value from a real 0.
            result = 1;
            remindCount = 0;
            remindTime = -1;
            updateTime = -1;
            noteId = -1;
            title = "";
            nickname = "";
            projectName = "";
            status = "";
        }
    }
    #endregion
}
