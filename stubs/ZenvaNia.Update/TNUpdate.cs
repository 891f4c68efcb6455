// 替身：ZenvaNia.Update.exe。Stand-in for the updater/maintenance program that the client starts
// from its start-up folder: FrmMain "backup" (/backup), "restore" (/revert), "clear local cache" (/clear <tag>) and
// FrmUpdate's install step (/setup). It references nothing of the app: the local data folder is the appSettings key
// "AppDataPath" of the client's config beside it (ZenvaNia.Client.exe.config), else the
// client's default (ApplicationData/ZenvaNia).
//   /backup       copies the data folder to <data folder>.Backup/<yyyyMMddHHmmss>
//   /revert       replaces the data folder with the newest backup
//   /clear <tag>  deletes the local database and the attachment cache (Att, AttThumbnail, Temp); the tag is an opaque
//                 token from the client and is only required to be present
//   /setup        runs the downloaded installer <data folder>/ZenvaNia-Setup.exe, or says there is none
// What it did is printed and appended to <data folder>/Log/ZenvaNia.Update.log.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace ZenvaNia.Update
{
    public static class TNUpdate
    {
        public static int Main(string[] args)
        {
            string data = DataPath();
            string backup = data + ".Backup";
            string msg;
            int ret = 0;
            // 客户端启动本程序后随即退出，稍等它关闭数据库
            Thread.Sleep(1000);
            try
            {
                switch (args.Length > 0 ? args[0].ToLower() : "")
                {
                    case "/backup":
                        string to = Path.Combine(backup, DateTime.Now.ToString("yyyyMMddHHmmss"));
                        Copy(data, to);
                        msg = "已备份到 " + to;
                        break;
                    case "/revert":
                        string last = Directory.Exists(backup) ? Directory.GetDirectories(backup).OrderBy(d => d).LastOrDefault() : null;
                        if (last == null)
                        {
                            msg = "没有可还原的备份";
                            ret = 1;
                            break;
                        }
                        if (Directory.Exists(data))
                        {
                            Directory.Delete(data, true);
                        }
                        Copy(last, data);
                        msg = "已还原备份 " + last;
                        break;
                    case "/clear":
                        if (args.Length < 2 || args[1] == "")
                        {
                            msg = "缺少清空标记";
                            ret = 1;
                            break;
                        }
                        File.Delete(Path.Combine(data, "ZenvaNia.db"));
                        foreach (string dir in new[] { "Att", "AttThumbnail", "Temp" }.Select(d => Path.Combine(data, d)).Where(Directory.Exists))
                        {
                            Directory.Delete(dir, true);
                        }
                        msg = "已清空本地缓存 " + data;
                        break;
                    case "/setup":
                        string setup = Path.Combine(data, "ZenvaNia-Setup.exe");
                        if (!File.Exists(setup))
                        {
                            msg = "没有已下载的安装程序 " + setup;
                            ret = 1;
                            break;
                        }
                        Process.Start(setup);
                        msg = "已启动安装程序 " + setup;
                        break;
                    default:
                        msg = "用法: ZenvaNia.Update.exe /backup | /revert | /clear <tag> | /setup";
                        ret = 1;
                        break;
                }
            }
            catch (Exception ex)
            {
                msg = string.Format("{0} 失败: {1}", args.FirstOrDefault(), ex.Message);
                ret = 1;
            }
            Console.WriteLine(msg);
            try
            {
                if (!Directory.Exists(data))
                {
                    return ret;
                }
                Directory.CreateDirectory(Path.Combine(data, "Log"));
                File.AppendAllText(Path.Combine(data, "Log", "ZenvaNia.Update.log"), string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}{3}", DateTime.Now, string.Join(" ", args.Take(1)), msg, Environment.NewLine));
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// 与客户端 TNAppParam.AppDataPath 相同：程序配置文件的 AppDataPath，否则 ApplicationData/ZenvaNia
        /// </summary>
        private static string DataPath()
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenvaNia.Client.exe.config");
            string path = null;
            if (File.Exists(config))
            {
                XElement add = XDocument.Load(config).Root.Elements("appSettings").Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == "AppDataPath");
                path = add == null ? null : (string)add.Attribute("value");
            }
            path = path ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenvaNia");
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }
    }
}
