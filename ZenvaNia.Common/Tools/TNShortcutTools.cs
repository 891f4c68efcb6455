/*
 * Creates a desktop shortcut that reopens one note in the client and passes the note and user ids
 * as command-line arguments.
 */
using System;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    public class TNShortcutTools
    {
        /// <summary>
        /// 创建快捷方式
        /// </summary>
        /// <param name="lnk">快捷方式名称</param>
        /// <param name="noteLocalId">笔记id</param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static bool CreateShortcut(string lnk, long noteLocalId, long userId)
        {
            try
            {
                // The shortcut name falls back to the note id when it is null or empty, or when it
                // becomes empty after FilterFilename, for example a title made only of characters
                // that FilterFilename strips.
                if (string.IsNullOrEmpty(lnk))
                    lnk = noteLocalId.ToString();
                else
                {
                    TNUtils.FilterFilename(ref lnk);
                    if (lnk == "")
                        lnk = noteLocalId.ToString();
                }

                string zenvaNiaPath = TNAppParam.StartupPath;

                // Uses the Windows Script Host COM object to write the .lnk file onto the current
                // user's desktop.
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();

                IWshRuntimeLibrary.IWshShortcut shortcut =
                    (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + lnk + ".lnk");
                shortcut.TargetPath = string.Format("{0}{1}", zenvaNiaPath, "ZenvaNia.Client.exe");
                shortcut.WorkingDirectory = zenvaNiaPath;
                string iconpath = string.Format("{0}{1}", zenvaNiaPath, "note.ico");
                shortcut.IconLocation = iconpath;
                // Produces arguments such as "/opennote 42:7" for note 42 and user 7; the client
                // must parse this same format.
                shortcut.Arguments = string.Format("{0} {1}:{2}", "/opennote", noteLocalId, userId);
                shortcut.Save();

                TNControl.FrmMsg.ShowNormal("发送快捷方式成功!");
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the COM calls, shows the invalid-file-name
                // message and is logged, and the method returns false.
                TNControl.FrmMsg.ShowNormal("文件名不合法，请尝试修改笔记标题!");
                new TNUtils().WriteLog(ex, ELogType.EXCEPTION, "发送笔记到桌面");

                return false;
            }
        }

    }
}
