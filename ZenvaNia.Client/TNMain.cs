/*
 * Starts the desktop client: it copies command-line input into temporary files, keeps a single
 * running instance through a named event, registers a SQLite collation, loads saved logins and
 * proxy settings, and runs either the main window or the login window. Command-line handling runs
 * before the single-instance check, so a second launch writes its files first and then signals the
 * running process and exits. Both exception handlers build the same report: a short message for
 * the error dialog and a longer text with type, stack trace and target site for the log.
 */
using System;
using System.Linq;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Sync;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.Common.Framework;
using ZenvaNia.DbBase;
using ZenvaNia.Common.TNControl;
using System.Data.SQLite;
using ZenvaNia.Common.Res;
using System.Net.NetworkInformation;

namespace ZenvaNia.Client
{
    /// <summary>
    /// The Main
    /// </summary>
    internal static class TNMain
    {
        /// <summary>
        /// Named, auto-reset event shared across processes; a later launch sets it to signal the
        /// instance that created it.
        /// </summary>
        public static EventWaitHandle Wait = null;

        [STAThread]
        private static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // CatchException sends UI-thread exceptions to Application.ThreadException instead of
            // letting them end the process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            int idx = Environment.CommandLine.IndexOf("/activex");
            bool hasAciveX = false;
            if (idx > -1)
            {
                // The path is taken from the first single quote after the switch to the end of the
                // line. For example, app.exe /activex 'C:\a.txt' yields 'C:\a.txt', which the Trim
                // on the next lines turns into C:\a.txt.
                idx = Environment.CommandLine.IndexOf('\'', idx + 1);
                if (idx > -1)
                {
                    hasAciveX = true;
                    TNFileTools ft = new TNFileTools();
                    byte[] bytes = ft.ReadFile(Environment.CommandLine.Substring(idx).Trim('\''));
                    ft.WriteFileCreate(TNAppParam.TempSendToFile, bytes);
                }
            }
            else if ((idx = Environment.CommandLine.IndexOf("/opennote")) > -1)
            {
                // The argument is the text after the last space. For app.exe /opennote abc this
                // gives abc; if the line ends in a space, the length check skips it.
                idx = Environment.CommandLine.LastIndexOf(" ");
                if (idx > -1 && idx + 1 < Environment.CommandLine.Length)
                {
                    hasAciveX = true;
                    string res = Environment.CommandLine.Substring(idx + 1);
                    TNSendtoTools ftools = new TNSendtoTools();
                    ftools.WriteSendToContent(res, TNAppParam.TempOpenNoteFile, (int)ESourceType.OPEN);
                }
            }
            // With neither switch handled, the plain arguments are written as a file list instead.
            if (!hasAciveX)
            {
                TNSendtoTools ftools = new TNSendtoTools();
                ftools.WriteFileList(args);
            }

            bool flag;
            // flag is true only when this call created the event; false means another instance
            // already holds the name.
            Wait = new EventWaitHandle(false, EventResetMode.AutoReset, "ZENVANIA_FOR_WINDOWS", out flag);

            if (!flag)
            {
                // Setting the event wakes one waiter in the running instance; the short sleep
                // comes before this process returns and exits.
                Wait.Set();
                System.Threading.Thread.Sleep(200);
                return;
            }

            // Registered before any database work so that SQL can use COLLATE PinYin; the
            // comparison is string.Compare with the current culture.
            SQLiteFunction.RegisterFunction(typeof(SQLiteCollation_PinYin));
            string startTip = "ZenvaNia启动!";
            if (Environment.CommandLine.Contains("/start"))
            {
                startTip = "ZenvaNia开机自动启动!";
                // Marks this run as started at boot; ShowForm clears the mark if automatic login
                // fails.
                TNAppParam.UserSetting.AppBootAutoStart = true;
            }
            new TNUtils().WriteLog(startTip);
            TNLoginTools.ReadUserLogins();

            TNDataSync.S.SetServer(new TNProxyTools().ReadProxy(TNAppParam.ProxyFile));

            TNSyncCenter.S.RegAction();
            ShowForm();
        }

        private static void ShowForm()
        {
            bool login = TNLogin.AutoLoading();
            Form form = null;
            if (login)
            {
                form = new FrmMain();
            }
            else
            {
                form = new FrmLogin();

                if (TNAppParam.UserSetting.AppBootAutoStart)
                { TNAppParam.UserSetting.AppBootAutoStart = false; }
            }
            if (form != null)
            {
                // Application.Run throws on a disposed form, so a form that disposed itself during
                // construction ends startup quietly.
                if (form.Disposing || form.IsDisposed)
                    return;
                try
                {
                    Application.Run(form);
                }
                catch (Exception ex)
                {
                    new TNUtils().WriteLog(ex, ELogType.UNKNOWN, "Application.Run");
                }
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception)
            {
                StringBuilder str = new StringBuilder();
                // info holds only the opening message and the exception message, which the dialog
                // shows as its summary; str goes on to collect the full details for the log.
                string info = "";
                try
                {
                    str.Append("轻笔记发生未知异常!" + "\r\n");

                    str.AppendFormat("异常信息:{0} \r\n ", (e.ExceptionObject as Exception).Message);
                    info = str.ToString();

                    str.Append("其他线程UnhandledException_Start");
                    str.AppendFormat("GetType:{0} \r\n ", (e.ExceptionObject as Exception).GetType().ToString());
                    str.AppendFormat("StackTrace:{0} \r\n ", (e.ExceptionObject as Exception).StackTrace);
                    str.AppendFormat("TargetSite:{0} \r\n ", (e.ExceptionObject as Exception).TargetSite.Name);
                    str.Append("其他线程UnhandledException_End");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    str.AppendFormat("错误：{0}\r\n", ex.Message);
                }

                new TNUtils().WriteLog(str.ToString(), ELogType.CRATER);
                FrmError.ShowError(info, str.ToString());
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            StringBuilder str = new StringBuilder();
            string info = "";
            try
            {
                str.Append("轻笔记发生未知异常!" + "\r\n");

                str.AppendFormat("异常信息:{0}\r\n ", e.Exception.Message);
                info = str.ToString();

                str.Append("主线程ThreadException_Start");
                str.AppendFormat("GetType:{0} \r\n ", e.Exception.GetType().ToString());
                str.AppendFormat("StackTrace:{0} \r\n ", e.Exception.StackTrace);
                str.AppendFormat("TargetSite:{0} \r\n ", e.Exception.TargetSite.Name);
                str.Append("主线程ThreadException_End");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                str.AppendFormat("错误：{0}\r\n", ex.Message);
            }

            new TNUtils().WriteLog(str.ToString(), ELogType.CRATER);
            FrmError.ShowError(info, str.ToString());
        }

        [SQLiteFunction(Name = "PinYin", FuncType = FunctionType.Collation)]
        class SQLiteCollation_PinYin : SQLiteFunction
        {
            /// <summary>
            /// Compares with string.Compare under the current culture, so ordering follows the
            /// machine's culture settings.
            /// </summary>
            public override int Compare(string x, string y)
            {
                return string.Compare(x, y);
            }
        }
    }
}
