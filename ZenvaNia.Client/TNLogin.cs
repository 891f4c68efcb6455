/*
 * Drives the client sign-in: AutoLoading picks a saved or remembered login and hands it to
 * Loading, which shows a modal FrmTipPrompt that runs AsyncLoading in the background and turns its
 * result into an integer code. AsyncLoading first runs CheckDB to open, upgrade or recreate the
 * local database, then UpdateConfigFile to re-extract embedded thumbnails and templates when the
 * app revision changed, then looks the user up locally and, when that fails, refreshes tokens and
 * runs the SRV_NOTIFY_USER action before loading the full user. The static Msg field carries
 * failure text from the background step back to AutoLoading, which shows it. Zero means success
 * throughout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using System.ComponentModel;

namespace ZenvaNia.Client
{
    public class TNLogin
    {
        /// <summary>
        /// Last failure text, written by Loading and AsyncLoading (also through RefreshToken's ref
        /// argument) and shown by AutoLoading; being static, it is shared by every attempt and
        /// cleared to empty by Loading once the username passes its check.
        /// </summary>
        public static string Msg;
        /// <summary>
        /// Reset to false at the start of each Loading call and set true only after AsyncLoading's
        /// RefreshToken call succeeds, so after Loading it tells whether this attempt went through
        /// the token refresh path.
        /// </summary>
        public static bool TokenRefreshed;

        /// <summary>
        /// Tries a login without user input and returns true only when Loading reports 0. The
        /// candidate comes from Login2.tn when that file exists and its login is not app-locked,
        /// otherwise from the remembered logins list. A TNException is written to the console and
        /// gives false.
        /// </summary>
        public static bool AutoLoading()
        {
            try
            {
                TNUserLogin userLogin = null;
                string configfile = string.Format("{0}{1}", TNAppParam.ConfigFilePath, "Login2.tn");
                if (File.Exists(configfile))
                {
                    TNLoginTools.ReadUserLogin();
                    userLogin = TNAppParam.UserLogin;
                    if (userLogin != null)
                    {
                        // The login read from the file has its password replaced by this fixed
                        // constant before it reaches Loading.
                        userLogin.Password = "D4E9C8094CB7F4A938E044D1DD0C1117";
                    }
                }
                // A missing or locked login from Login2.tn falls back to the remembered list; when
                // that list does not exist yet it is created empty and the method returns false at
                // once.
                if (userLogin == null || userLogin.BoAppLock)
                {
                    if (TNAppParam.UserLogins == null)
                    {
                        TNAppParam.UserLogins = new TNUserLogins();
                        return false;
                    }
                    userLogin = TNAppParam.UserLogins.GetUserLoginForLogin();
                }

                if (userLogin == null)
                {
                    return false;
                }
                // OPERATION 0 is the value AsyncLoading requires before it tries the local GetUser
                // lookup.
                userLogin.OPERATION = 0;
                TNAppParam.UserSetting.AppLoginByPwd = false;
                int res = Loading(userLogin);

                // -4 comes from AsyncLoading when CheckDB returns 1, and AutoLoading leaves
                // without showing Msg.
                if (res == -4) return false;
                if (res == 0) return true;

                // Code 1 covers cancellation and the logged TargetInvocationException case, so no
                // dialog is shown for it; a leading '$' is stripped, e.g. "$abc" is shown as
                // "abc".
                if (res != 1 && Msg != null)
                {
                    if (Msg.IndexOf('$') == 0)
                    {
                        Msg = Msg.Substring(1);
                    }
                    FrmMsg.ShowNormal(Msg);
                }
                TNFileTools fi = new TNFileTools();
                fi.DelFile(configfile);
                return false;
            }
            catch (TNException exA)
            {
                Console.WriteLine(exA.ShowMsg);
            }
            return false;
        }

        /// <summary>
        /// Runs one login attempt behind a modal FrmTipPrompt given AsyncLoading and userLogin, and
        /// returns the worker's integer result: 0 on success, 1 when cancelled or when the result
        /// is missing or not an integer, otherwise the worker's own code. strShowMsg defaults to
        /// R.Word[4] when empty. Before the dialog it stores userLogin in TNAppParam.UserLogin.
        /// </summary>
        public static int Loading(TNUserLogin userLogin, string strShowMsg = "")
        {
            try
            {
                TokenRefreshed = false;
                // A null login or the fixed "@体验用户" name is rejected with -2 before any dialog
                // opens.
                if (userLogin == null || "@体验用户".Equals(userLogin.Username))
                {
                    Msg = "用户名或密码错误";
                    return -2;
                }

                Msg = "";

                if (String.IsNullOrEmpty(strShowMsg))
                {
                    strShowMsg = R.Word[4];
                }
                TNAppParam.UserLogin = userLogin;
                if (TNAppParam.UserLogins == null)
                {
                    TNAppParam.UserLogins = new TNUserLogins();
                }

                using (FrmTipPrompt frm = new FrmTipPrompt())
                {
                    frm.Width = 390;
                    frm.SetCommonParam(AsyncLoading, null, userLogin, strShowMsg);
                    // On an auto-started boot the dialog opens minimized; ShowDialog still blocks
                    // until it closes.
                    if (TNAppParam.UserSetting.AppBootAutoStart == true)
                    {
                        frm.WindowState = FormWindowState.Minimized;
                    }
                    frm.ShowDialog();
                    var res1 = frm.CompletedResult;
                    // value starts at 1 so a null, cancelled or empty result counts as failure.
                    // int.TryParse writes 0 to value when parsing fails, which is why the else
                    // branch turns 0 back into 1: a result of "abc" would otherwise look like
                    // success.
                    int value = 1;
                    if (res1 != null && !res1.Cancelled && res1.Result != null && int.TryParse(res1.Result.ToString(), out value) && value == 0)
                    {
                        // Success path: the login list is updated and per-user settings are read
                        // for the username held by TNDataUser.S, which AsyncLoading has set.
                        TNAppParam.UserLogins.ChangeTNUserLogin(true);
                        string username = TNDataUser.S.Username;
                        TNAppParam.UserSetting.ReadUserSetting(username);
                    }
                    else
                    {
                        if (value == 0)
                        {
                            value = 1;
                        }
                        TNFileTools fi = new TNFileTools();
                        // Any non-zero result removes Login2.tn, so a failed saved login is not
                        // offered again by AutoLoading.
                        fi.DelFile(string.Format("{0}{1}", TNAppParam.ConfigFilePath, "Login2.tn"));
                    }
                    return value;
                }
            }
            catch (TargetInvocationException exA)
            {

                // Msg takes only the top-level text before inner-exception and stack details are
                // appended, while the log gets the full report. Only TargetInvocationException is
                // caught here; other exceptions reach the caller.
                StringBuilder sb = new StringBuilder();
                try
                {
                    sb.Append("登录时发生未知错误! \r\n");
                    sb.AppendFormat("ex.Message:{0}  \r\n", exA.Message);
                    sb.AppendFormat("ex.TargetSite:{0}  \r\n", exA.TargetSite);
                    Msg = sb.ToString();
                    if (exA.InnerException != null)
                    {
                        sb.AppendFormat("ex.InnerException.Message:{0}  \r\n", exA.InnerException.Message);
                        sb.AppendFormat("ex.InnerException.TargetSite:{0}  \r\n", exA.InnerException.TargetSite);
                        sb.AppendFormat("ex.InnerException.StackTrace:{0}  \r\n", exA.InnerException.StackTrace);
                    }
                    sb.AppendFormat("ex.TargetSite:{0}  \r\n", exA.StackTrace);

                }
                catch (Exception exB)
                {
                    sb.Append("内部错误 ! ");
                    sb.Append(exB.Message);
                    Console.WriteLine(exB.Message);
                }
                new TNUtils().WriteLog(sb.ToString(), ELogType.LOGIN);
                return 1;
            }
        }

        /// <summary>
        /// Makes sure the local database at TNAppParam.DbFile is usable: returns 0 when ready, 1
        /// when UpdateDb reports 1, and -1 on failure or refusal. An existing file has its settings
        /// read and is upgraded; if UpdateDb returns -1 the user is asked, only when boCreateNew is
        /// true, whether to rebuild. A missing file or a confirmed rebuild empties AppDataPath and
        /// creates a new database.
        /// </summary>
        public static int CheckDB(bool boCreateNew = true)
        {
            bool boNew = false;
            if (File.Exists(TNAppParam.DbFile))
            {
                new TNFactory().GetIDb().GetDbSettings(TNAppParam.Setting);
                int dbState= new TNFactory().GetIDb().UpdateDb(TNAppParam.Setting);
                if (dbState == -1)
                {
                    if (!boCreateNew) return -1;
                    DialogResult dl = MessageBox.Show(R.Word[3], R.Word[1], MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                    if (dl != DialogResult.Yes)
                    {
                        return -1;
                    }
                    boNew = true;
                }
                else if (dbState == 1)
                {
                    return 1;
                }
            }
            else
            {
                boNew = true;
            }
            if (boNew)
            {
                // The rebuild is refused when ZenvaNia.Client.exe is found in AppDataPath, since
                // the next step deletes that whole directory.
                if (TNFileTools.ExistFileInDirectory("ZenvaNia.Client.exe", TNAppParam.AppDataPath, 0, 1))
                {
                    return -1;
                }
                // CreateDb only runs after the directory delete reports success.
                bool res = TNFileTools.DelDirectory(TNAppParam.AppDataPath, 250, 5);
                if (!res) return -1;

                try
                {
                    // Creation errors are shown to the user and reported as -1, which AsyncLoading
                    // turns into R.Word[5].
                    new TNFactory().GetIDb().CreateDb(TNAppParam.DbFile);
                }
                catch (TNException texp)
                {
                    FrmMsg.ShowNormal(texp.ShowMsg);
                    return -1;
                }
                catch (Exception ec)
                {
                    FrmMsg.ShowNormal(ec.Message);
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Background body for Loading's dialog; its return value becomes the dialog result. Order
        /// matters: the database is checked and config files refreshed before the user lookup, and
        /// TNDataUser.S holds a base user before the notify action and the full download. Returns 0
        /// on success, 1 when cancelled with e.Cancel set, -4 when CheckDB returns 1, otherwise -1
        /// or a passed-through server code.
        /// </summary>
        private static object AsyncLoading(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Any argument other than a TNUserLogin yields a null result, which Loading treats as
            // code 1.
            if (e != null && !(e.Argument is TNUserLogin))
            {
                return null;
            }
            TNUserLogin userLogin = e.Argument as TNUserLogin;

            int resreg = -1;
            TNDataUser dirUser = null;
            int resCheckDb = CheckDB();
            if (resCheckDb == -1)
            {
                Msg = R.Word[5];
                return -1;
            }
            // CheckDB's 1 is mapped to -4, the one code AutoLoading returns on without showing
            // Msg.
            if (resCheckDb == 1)
            {
                Msg = R.Word[6];
                return -4;
            }
            // User settings are loaded before UpdateConfigFile, which compares
            // UserSetting.LastRevision with TNAppParam.Revision.
            TNAppParam.UserSetting.Init();
            TNAppParam.UserSetting.ReadInfo();
            TNAppParam.UserSetting.ReadAllUersData();

            if (!TNLogin.UpdateConfigFile())
            {
                Msg = R.Word[7];
                return -1;
            }
            try
            {
                // The local lookup runs only for OPERATION 0 with a non-empty username; otherwise
                // dirUser stays null and the server path below decides.
                if (userLogin.OPERATION == 0 && !string.IsNullOrEmpty(userLogin.Username))
                {
                    dirUser = new TNFactory().GetIUser().GetUser(userLogin.Username, userLogin.Password);
                }
            }
            catch (TNException texp)
            {
                Msg = texp.ShowMsg;
                return -1;
            }

            // Cancellation is only checked between steps; a cancel requested after this point is
            // seen after the full download.
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            if (dirUser == null)
            {
                // && binds tighter than ||, so the server path runs when auto-start is off and the
                // name is not "@体验用户", or whenever USER_TYPE is above 0. When neither holds,
                // dirUser stays null and the method ends in the -1 branch below.
                if (TNAppParam.UserSetting.AppBootAutoStart == false && userLogin.Username != "@体验用户" || userLogin.USER_TYPE > 0)
                {
                    // RefreshToken writes its failure text straight into Msg through the ref
                    // argument; -1 and -2 end the attempt.
                    int resRefreshToken = TNLoginTools.RefreshToken(userLogin, ref Msg);
                    if (resRefreshToken == -1 || resRefreshToken == -2)
                    {
                        return -1;
                    }
                    if (TNAppParam.UserLogin != null)
                    {
                        TNAppParam.UserLogin.ACCESS_TOKEN = userLogin.ACCESS_TOKEN;
                        TNAppParam.UserLogin.REFRESH_TOKEN = userLogin.REFRESH_TOKEN;
                    }

                    TokenRefreshed = true;
                    // A placeholder base user with UserId and Revision -1 and sync state NONE
                    // carries the credentials into TNDataUser.S before the SRV_NOTIFY_USER action
                    // runs.
                    TNDataUser data = new TNDataUser();
                    data.Username = userLogin.Username;
                    data.Password = userLogin.Password;
                    data.Revision = -1;
                    data.State = ESyncState.NONE;
                    data.UserId = -1;
                    data.Nickname = "";
                    data.UserEmail = "";
                    TNDataUser.S.SetBaseUser(data);
                    TNTaskInfo m = new TNTaskInfo(ECmdType.SRV_NOTIFY_USER, ECmdType.SRV_NOTIFY_USER, ETNDataType.NONE, -1, -1, null, null);
                    TNAction ta = TNAction.RunAction(ECmdType.SRV_NOTIFY_USER, m, userLogin);
                    // The action must return at least two outputs: a numeric code parsed from the
                    // first and a message from the second; fewer outputs fail with R.Word[0].
                    if (ta.Outputs.Count >= 2)
                    {
                        resreg = int.Parse(ta.Outputs[0].ToString());
                        Msg = ta.Outputs[1].ToString();
                        if (resreg == -1)
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        Msg = R.Word[0];
                        return -1;
                    }
                    // These codes go back to Loading unchanged, e.g. 6 from the server becomes
                    // Loading's return value; any other code, such as 0, continues to the second
                    // local lookup.
                    if (resreg == 1 || resreg == -2 || resreg == -504 || resreg == -503 || resreg == -505 || (resreg >= 5 && resreg <= 8))
                    {
                        return resreg;
                    }
                    // Checks TNDataUser.S's username, set just above from userLogin, together with
                    // the login's password.
                    if (String.IsNullOrEmpty(TNDataUser.S.Username) || String.IsNullOrEmpty(userLogin.Password))
                    {
                        Msg = R.Word[8];
                        return -1;
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(userLogin.Username))
                        {
                            dirUser = new TNFactory().GetIUser().GetUser(userLogin.Username, userLogin.Password);
                        }
                        else
                        {
                            dirUser = null;
                        }
                    }
                    catch (TNException texp)
                    {
                        Msg = texp.ShowMsg;
                        return -1;
                    }

                }
            }

            // Still no user: -3 from the server is passed through, and everything else, including
            // the untouched initial -1, becomes -1 with R.Word[8] as the message.
            if (dirUser == null)
            {
                Msg = R.Word[8];
                if (resreg == -3)
                {
                    return resreg;
                }
                return -1;
            }

            // The found user replaces the placeholder in TNDataUser.S, then its full data is
            // downloaded; any exception there fails the login with its message.
            TNDataUser.S.SetBaseUser(dirUser);
            try
            {
                new TNFactory().GetIDownLoad().DownLoadFullUser(TNDataUser.S, 0);
            }
            catch (Exception e1)
            {
                Msg = e1.Message;
                return -1;
            }
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }
            return 0;
        }

        private static bool UpdateConfigFile()
        {
            try
            {
                if (TNAppParam.UserSetting.LastRevision == TNAppParam.Revision)
                {
                    return true;
                }
                //---del file ZenvaNia-Setup.exe for self update
                string updatefile = string.Format("{0}{1}", TNAppParam.AppDataPath, "ZenvaNia-Setup.exe");
                (new TNFileTools()).DelFile(updatefile);
                // Removing the log directory and the _content.css files is best-effort; their
                // errors are swallowed so extraction still runs.
                try
                {
                    if (Directory.Exists(TNAppParam.LogPath))
                    {
                        Directory.Delete(TNAppParam.LogPath, true);
                    }
                }
                catch { }
                try
                {
                    string[] fs = Directory.GetFiles(TNAppParam.ConfigFilePath);

                    foreach (string ff in fs)
                    {
                        if (ff.IndexOf("_content.css") > -1)
                        {
                            try
                            {
                                File.Delete(ff);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
                catch (Exception) { }
                TNFileTools fi = new TNFileTools();
                Assembly asm = Assembly.GetEntryAssembly();
                List<int> listExt = new List<int>();
                // Selects EAttExtension values of 20000 or more plus 10005, 10006 and 10007. Each
                // selected number names both the resource and the output file: a value v is read
                // from ZenvaNia.Client.ConfigFile.v and written to ConfigThumbnailPath followed by
                // v.
                foreach (string name in Enum.GetNames(typeof(EAttExtension)))
                {
                    EAttExtension eExt = (EAttExtension)Enum.Parse(typeof(EAttExtension), name, true);
                    if ((int)eExt >= 20000 || (int)eExt == 10006 || (int)eExt == 10007 || (int)eExt == 10005)
                    {
                        listExt.Add((int)eExt);
                    }
                }
                foreach (int i in listExt)
                {
                    string s = string.Format("ZenvaNia.Client.ConfigFile.{0}", i);
                    // Each selected value needs a matching resource; a missing one gives a null
                    // stream, the Length access throws, and the method returns false.
                    using (Stream myo = asm.GetManifestResourceStream(s))
                    {
                        byte[] mb = new byte[myo.Length];
                        myo.Read(mb, 0, (int)myo.Length);
                        fi.WriteFileCreate(string.Format("{0}{1}", TNAppParam.ConfigThumbnailPath, i), mb);
                    }
                }
                // The two image resources are optional: when absent they are skipped rather than
                // failing the update.
                string sy = string.Format("ZenvaNia.Client.ConfigFile.{0}", "UnDownload.png");
                using (Stream myu = asm.GetManifestResourceStream(sy))
                {
                    if (myu != null)
                    {
                        byte[] mu = new byte[myu.Length];
                        myu.Read(mu, 0, (int)myu.Length);
                        fi.WriteFileCreate(string.Format("{0}{1}", TNAppParam.ConfigThumbnailPath, "UnDownload.png"), mu);
                    }
                }

                sy = string.Format("ZenvaNia.Client.ConfigFile.{0}", "loading.gif");
                using (Stream myu1 = asm.GetManifestResourceStream(sy))
                {
                    if (myu1 != null)
                    {
                        byte[] mu1 = new byte[myu1.Length];
                        myu1.Read(mu1, 0, (int)myu1.Length);
                        fi.WriteFileCreate(string.Format("{0}{1}", TNAppParam.ConfigThumbnailPath, "loading.gif"), mu1);
                    }
                }

                // Same values again, this time from the MinAttConfig resources into
                // ConfigMinAttThumbnailPath.
                foreach (int i in listExt)
                {
                    string s = string.Format("ZenvaNia.Client.MinAttConfig.{0}", i);
                    using (Stream myo = asm.GetManifestResourceStream(s))
                    {
                        byte[] mb = new byte[myo.Length];
                        myo.Read(mb, 0, (int)myo.Length);
                        fi.WriteFileCreate(string.Format("{0}{1}", TNAppParam.ConfigMinAttThumbnailPath, i), mb);
                    }
                }

                // Every resource whose name ends with "TN.html" is copied into TemplatePath under
                // a shortened name.
                string[] ns = asm.GetManifestResourceNames();
                string tname = "";
                foreach (string n in ns)
                {
                    if (n.EndsWith("TN.html"))
                    {
                        using (Stream myo = asm.GetManifestResourceStream(n))
                        {
                            byte[] mb = new byte[myo.Length];
                            myo.Read(mb, 0, (int)myo.Length);
                            // Replacing {0} with nothing leaves the resource prefix. For example,
                            // "ZenvaNia.Client.ConfigFile.NoteTN.html" becomes "Note.html" in
                            // TemplatePath.
                            tname = n.Replace(@"ZenvaNia.Client.ConfigFile.{0}".Replace("{0}", ""), "");
                            tname = tname.Replace("TN.html", ".html");
                            fi.WriteFileCreate(string.Format("{0}{1}", TNAppParam.TemplatePath, tname), mb);
                        }
                    }
                }


            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
                return false;
            }
            TNAppParam.UserSetting.LastRevision = TNAppParam.Revision;
            return TNAppParam.UserSetting.WriteUserSetting("@体验用户");
        }

        /// <summary>
        /// Fills default data into the default category of TNDataUser.S, but only when the user
        /// store reports that a user with the given username exists and a default category is
        /// found. Errors are shown in a message box instead of being thrown.
        /// </summary>
        public static void FillUserDefaultData(string username)
        {
            try
            {
                TNDataUser user = new TNDataUser();
                user.Username = username;
                TNFactory fac = new TNFactory();
                if (fac.GetIUser().CheckExist(user))
                {
                    TNDataCategory cat = TNDataUser.S.GetDefaultCat();
                    if (cat != null)
                    {
                        TNFactory.FillUserDefaultData(TNDataUser.S, cat);
                    }
                }
            }
            catch (TNException texp)
            {
                FrmMsg.ShowNormal(texp.ShowMsg);
            }
            catch (Exception ec)
            {
                FrmMsg.ShowNormal(ec.Message);
            }
        }
    }
}
