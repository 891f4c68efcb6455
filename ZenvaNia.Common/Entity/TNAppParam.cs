/*
 * Holds the program's global state as static members: version constants, server settings read from
 * the app config on first use of the type, size limits, local paths, and shared setting objects.
 * Other classes read and replace those setting objects at run time. The static field initializers
 * run first, and then the static constructor fills in the device fields. Path properties are
 * rebuilt from AppDataPath on every read, so assigning AppDataPath redirects all of them. Folder
 * paths come through Dir and end in a separator; file paths do not.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 程序全局参数：版本、服务器、本地数据目录与当前用户的设置。
    /// 目录以分隔符结尾，调用方直接在其后拼接文件名。
    /// </summary>
    public static class TNAppParam
    {
        #region 版本

        public const int MajorRevision = 1;
        public const int MinorRevision = 0;
        public const int InternalRevision = 0;
        public static readonly string Revision = string.Format("{0}.{1}.{2}", MajorRevision, MinorRevision, InternalRevision);
        public const string AutoUpdateProtocolRevision = "1";
        /// <summary>
        /// 数据库版本，TNIDbImp.UpdateDb 的升级链止于 22
        /// </summary>
        public const int DbVersion = 22;
        public const int ProtocolVersion = 1;
        /// <summary>
        /// 导出文件格式版本，导入时高于此版本的不处理
        /// </summary>
        public const int ExportRevision = 1;

        #endregion

        #region 服务器与客户端

        public static readonly string HostName = ConfigurationManager.AppSettings["HostName"];
        /// <summary>
        /// A missing Port key parses "0". A non-numeric value makes int.Parse throw during type
        /// initialization, so the first use of TNAppParam fails with TypeInitializationException.
        /// </summary>
        public static readonly int Port = int.Parse(ConfigurationManager.AppSettings["Port"] ?? "0");
        public static readonly string BaseUrl = ConfigurationManager.AppSettings["BaseUrl"];
        /// <summary>
        /// 更新服务器（TNAutoUpdate 的版本信息、FrmUpdate 的升级包）
        /// </summary>
        public static readonly string UpdateUrl = ConfigurationManager.AppSettings["UpdateUrl"];
        public const string TNAppKey = "ZenvaNiaWindows";
        public const string TNAppScret = "";
        public const string Channel = "official";
        /// <summary>
        /// Computed once, when the type initializes.
        /// </summary>
        public static readonly EClient Client = GetClient();
        /// <summary>
        /// Left null by the field initializers and set by the static constructor.
        /// </summary>
        public static string DeviceCreator;
        public static string DeviceType;
        public static string DeviceId;
        public static bool Debug = false;

        #endregion

        #region 限制

        /// <summary>
        /// Computed in long arithmetic: 52,428,800 bytes.
        /// </summary>
        public const long MaxAttSize = 50L * 1024 * 1024;
        public const int MaxAttNums = 50;
        public const int MaxContentLen = 2 * 1024 * 1024;
        /// <summary>
        /// 附件分块上传时每次读取的字节数
        /// </summary>
        public const int MaxReadLen = 64 * 1024;

        #endregion

        #region 路径

        public static readonly string StartupPath = Application.StartupPath + Path.DirectorySeparatorChar;
        /// <summary>
        /// 本地数据目录；exe 配置中的 AppDataPath 可指定其他目录（测试、多份安装）
        /// </summary>
        public static string AppDataPath = Dir(ConfigurationManager.AppSettings["AppDataPath"]
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenvaNia"));
        /// <summary>
        /// 旧版本的数据库密码（Win用户名）
        /// </summary>
        public static readonly string DbPwd = Environment.UserName;
        /// <summary>
        /// Path.Combine adds no extra separator because AppDataPath already ends with one.
        /// </summary>
        public static string DbFile { get { return Path.Combine(AppDataPath, "ZenvaNia.db"); } }
        public static string AttPath { get { return Dir(AppDataPath, "Att"); } }
        public static string AttThumbnailPath { get { return Dir(AppDataPath, "AttThumbnail"); } }
        public static string TempPath { get { return Dir(AppDataPath, "Temp"); } }
        /// <summary>
        /// Nested under TempPath, so it resolves to AppDataPath\Temp\Att\.
        /// </summary>
        public static string TempAttPath { get { return Dir(TempPath, "Att"); } }
        public static string TempImgFile { get { return Path.Combine(TempPath, "Camera.jpg"); } }
        public static string TempOpenNoteFile { get { return Path.Combine(TempPath, "OpenNote.tn"); } }
        public static string TempSendToFile { get { return Path.Combine(TempPath, "SendTo.tn"); } }
        public static string ConfigFilePath { get { return Dir(AppDataPath, "Config"); } }
        public static string ConfigThumbnailPath { get { return Dir(ConfigFilePath, "Thumbnail"); } }
        public static string ConfigMinAttThumbnailPath { get { return Dir(ConfigFilePath, "MinThumbnail"); } }
        /// <summary>
        /// 格式串，{0} 为用户本地id
        /// </summary>
        public static string ContentCssFile { get { return Path.Combine(ConfigFilePath, "{0}_content.css"); } }
        public static string LoginConfigFile { get { return Path.Combine(ConfigFilePath, "Login.tn"); } }
        public static string ProxyFile { get { return Path.Combine(ConfigFilePath, "Proxy.tn"); } }
        public static string UserSettingFile { get { return Path.Combine(ConfigFilePath, "UserSetting.tn"); } }
        public static string NeedDelAttFile { get { return Path.Combine(ConfigFilePath, "NeedDelAtt.tn"); } }
        public static string TemplatePath { get { return Dir(AppDataPath, "Template"); } }
        public static string LogPath { get { return Dir(AppDataPath, "Log"); } }
        public static string ExportPath { get { return Dir(AppDataPath, "Export"); } }
        public static string ImportPath { get { return Dir(AppDataPath, "Import"); } }
        public static string SoundPath { get { return Dir(AppDataPath, "Sound"); } }
        public static string BackupPath { get { return Dir(AppDataPath, "Backup"); } }
        /// <summary>
        /// Built on StartupPath, so it does not follow AppDataPath.
        /// </summary>
        public static string EditorPath { get { return Path.Combine(StartupPath, "Editor", "editor.html"); } }

        #endregion

        #region 界面与用户

        public static readonly Color ControlBackColor = Color.FromArgb(238, 243, 247);
        public static readonly Color ControlLowBackColor = Color.FromArgb(248, 252, 254);
        /// <summary>
        /// Mutable and shared. TNCategoryComparer reads UserSetting on each comparison, so changing
        /// or replacing it affects the next sort.
        /// </summary>
        public static TNSetting Setting = new TNSetting();
        public static TNUserSetting UserSetting = new TNUserSetting();
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static TNUserLogins UserLogins;
        public static TNUserLogin UserLogin;
        public static TNDataReceiveGET_PUSH_INFO PushInfo = new TNDataReceiveGET_PUSH_INFO();
        public static List<TNDataReceiveGet_Binding_List> BindingList = new List<TNDataReceiveGet_Binding_List>();

        #endregion

        /// <summary>
        /// Runs after all static field initializers, so the device fields are still null while
        /// those initializers run.
        /// </summary>
        static TNAppParam()
        {
            TNWinTools.GetHostInfo(out DeviceCreator, out DeviceType, out DeviceId);
        }

        private static string Dir(params string[] parts)
        {
            // Trims every trailing separator and adds exactly one; e.g. parts "C:\A\" and "Att"
            // give "C:\A\Att\".
            return Path.Combine(parts).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        private static EClient GetClient()
        {
            OperatingSystem os = Environment.OSVersion;
            // Non-NT platforms skip the version table.
            if (os.Platform != PlatformID.Win32NT)
            {
                return EClient.Win_Other;
            }
            // Encodes the version as major*10+minor: 5.1 gives 51 (Win_Xp) and 6.1 gives 61
            // (Win_7). Anything unlisted, such as 6.2, maps to Win_Other.
            switch (os.Version.Major * 10 + os.Version.Minor)
            {
                case 50: return EClient.Win_2000;
                case 51: return EClient.Win_Xp;
                case 52: return EClient.Win_2003;
                case 60: return EClient.Win_Vista;
                case 61: return EClient.Win_7;
                default: return EClient.Win_Other;
            }
        }
    }
}
