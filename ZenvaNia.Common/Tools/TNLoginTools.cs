/*
 * Saves login records to encrypted files and checks or renews a stored login's token. Saving
 * serializes a record to JSON, AES-encodes the text and writes it as UTF-8; loading reverses these
 * steps into TNAppParam, which holds the shared state these methods read and write. RefreshToken
 * first probes the user info endpoint with the saved token and calls the provider's refresh only
 * when that probe reports expiry. When expiry cannot be recovered, it deletes the single-login
 * file, so a later ReadUserLogin sets UserLogin to null. The netdisk overload reuses this check
 * and then sends the renewed tokens to the server.
 */
using System.Text;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using System.Windows.Forms;

namespace ZenvaNia.Common.Tools
{
    public class TNLoginTools
    {
        /// <summary>
        /// Returns false without writing when there is nothing to save or when serialization or
        /// encoding yields null.
        /// </summary>
        public static bool WriteUserLogins()
        {
            TNUserLogins tlogins = TNAppParam.UserLogins;
            if (tlogins == null)
                return false;
            string logins = TNDataConverter.SerializeToString(tlogins);
            if (logins == null)
                return false;
            logins = TNDataConverter.TNAESEncode(logins);
            if (logins == null)
                return false;
            return new TNFileTools().WriteFileCreate(TNAppParam.LoginConfigFile, Encoding.UTF8.GetBytes(logins)); 
        }

        /// <summary>
        /// After this call TNAppParam.UserLogins is never null: a missing file or a failed decode
        /// ends with an empty collection.
        /// </summary>
        public static void ReadUserLogins()
        {
            byte[] loginStr = new TNFileTools().ReadFile(TNAppParam.LoginConfigFile);
            if (loginStr != null)
            {
                string readStr = Encoding.UTF8.GetString(loginStr);
                if (readStr != null)
                {
                    readStr = TNDataConverter.TNAESDecode(readStr);
                    TNAppParam.UserLogins =
                        TNDataConverter.JsonConverterToTFromString<TNUserLogins>(readStr);
                }
                else
                {
                    TNAppParam.UserLogins = null;
                }
            }
            else
            {
                TNAppParam.UserLogins = null;
            }
            if (TNAppParam.UserLogins == null)
                TNAppParam.UserLogins = new TNUserLogins();
        }

        /// <summary>
        /// Stores the single current login in its own file under ConfigFilePath; RefreshToken
        /// deletes this same file when authorization expires.
        /// </summary>
        public static bool WriteUserLogin()
        {
            string logins = TNDataConverter.SerializeToString(TNAppParam.UserLogin);
            if (logins == null)
                return false;
            logins = TNDataConverter.TNAESEncode(logins);
            if (logins == null)
                return false;
            return new TNFileTools().WriteFileCreate(string.Format("{0}{1}", TNAppParam.ConfigFilePath, "Login2.tn"), Encoding.UTF8.GetBytes(logins));
        }

        /// <summary>
        /// Leaves TNAppParam.UserLogin null when the file cannot be read; unlike ReadUserLogins, it
        /// does not substitute an empty record.
        /// </summary>
        public static void ReadUserLogin()
        {
            byte[] loginStr = new TNFileTools().ReadFile(string.Format("{0}{1}", TNAppParam.ConfigFilePath, "Login2.tn"));
            if (loginStr != null)
            {
                string readStr = Encoding.UTF8.GetString(loginStr);
                if (readStr != null)
                {
                    readStr = TNDataConverter.TNAESDecode(readStr);
                    TNAppParam.UserLogin =
                        TNDataConverter.JsonConverterToTFromString<TNUserLogin>(readStr);
                    return;
                }
            }

            TNAppParam.UserLogin = null;
        }

        /// <summary>
        /// 刷新授权码
        /// </summary>
        /// <param name="userLogin"></param>
        /// <param name="msg">给调用者生成显示信息用的，不管成功/失败</param>
        /// <returns>0:成功，1:已刷新，-1:授权过期，重新登录，-2:网络故障,不影响网盘同步</returns>
        public static int RefreshToken(TNUserLogin userLogin, ref string msg)
        {
            // A null login is reported as expired.
            if (userLogin == null)
                return -1;
            var login = TNLoginFactory.CreateLogin(userLogin.USER_TYPE);
            // The result stays 0 when no provider class matches USER_TYPE or OPERATION is
            // non-zero. It is also 0 when the user info probe succeeds, meaning the saved token
            // still works and nothing changed.
            if (login != null && userLogin.OPERATION==0)
            {
                // Seeding the new provider's Cmd is required: GetUserInfo reads ACCESS_TOKEN, and
                // some providers build the user info URL from UNIQUE_ID.
                login.Cmd.ACCESS_TOKEN = userLogin.ACCESS_TOKEN;
                login.Cmd.UNIQUE_ID = userLogin.UNIQUE_ID;
                int errror = login.GetUserInfo();
                // A network failure returns -2 and leaves the saved login untouched.
                if (errror == 0)
                {
                    msg = string.Format("$网络故障，登录{0}服务器失败，请重新登录！", login.Friendname);
                    return -2;
                }
                else if (errror == -1)
                {
                    //refresh token
                    if (!login.CanRefreshToken)
                    {
                        msg = string.Format("$授权已过期，登录{0}服务器失败，请重新登录！", login.Friendname);
                        new TNFileTools().DelFile(string.Format("{0}{1}", TNAppParam.ConfigFilePath, "Login2.tn"));
                        return -1;
                    }

                    errror = login.RefreshToken(userLogin.REFRESH_TOKEN);
                    if (errror == 0)
                    {
                        msg = string.Format("$网络故障，登录{0}服务器失败，请重新登录！", login.Friendname);
                        return -2;
                    }
                    else if (errror == -1)
                    {
                        msg = string.Format("$授权已过期，登录{0}服务器失败，请重新登录！", login.Friendname);
                        new TNFileTools().DelFile(string.Format("{0}{1}", TNAppParam.ConfigFilePath, "Login2.tn"));
                        return -1;
                    }

                    // Only on success are the new tokens copied back into the caller's record;
                    // saving that record is left to the caller.
                    userLogin.ACCESS_TOKEN = login.Cmd.ACCESS_TOKEN;
                    userLogin.REFRESH_TOKEN = login.Cmd.REFRESH_TOKEN;
                    return 1;
                }
            }

            // msg is assigned only on the -1 and -2 paths; on 0 and 1 it keeps the caller's value.
            return 0;
        }

        /// <summary>
        /// Handles only netdisk type 1, which is checked as provider type 1; anything else,
        /// including null, returns -2. It returns 0 when the tokens were renewed and sent without a
        /// sync error, and -3 when TNDataSync reports a sync error afterwards. Otherwise it passes
        /// on the inner result: 0 for unchanged, -1 for expired and -2 for a network failure.
        /// </summary>
        public static int RefreshToken(TNAction action, TNDataReceiveSync_Netdisk netDisk, ref string msg)
        {
            if (netDisk == null || netDisk.NETDISK_TYPE != 1)
                return -2;
            TNUserLogin userLogin = new TNUserLogin()
                {
                    ACCESS_TOKEN = netDisk.ACCESS_TOKEN,
                    REFRESH_TOKEN = netDisk.REFRESH_TOKEN,
                    USER_TYPE = 1,
                    UNIQUE_ID = netDisk.NETDISK_ID
                };
            // Wraps the netdisk tokens in a temporary login record so that the shared check can
            // update it in place.
            int errror = TNLoginTools.RefreshToken(userLogin, ref msg);
            if (errror == 1)
            {
                netDisk.ACCESS_TOKEN = userLogin.ACCESS_TOKEN;
                netDisk.REFRESH_TOKEN = userLogin.REFRESH_TOKEN;
                // The renewed tokens are sent to the server as an update command through the
                // caller's action.
                var tokenCmd = new TNCmd_UPDATE_TOKEN(netDisk.PROJECT_ID, netDisk.NETDISK_TYPE, netDisk.NETDISK_ID, netDisk.ACCESS_TOKEN, netDisk.REFRESH_TOKEN);
                var task = new TNTaskInfo(ECmdType.Server_UPDATE_TOKEN, ECmdType.Server_UPDATE_TOKEN, tokenCmd);
                action.RunChildAction(ECmdType.Invoke_SendJson, task, tokenCmd);
                // The global sync error flag is checked right after the send; if it is set, -3 is
                // returned even though netDisk already holds the new tokens.
                if (TNDataSync.S.IsSyncError)
                    return -3;
                return 0;
            }
            else
            {
                return errror;
            }

        }
    }
}
