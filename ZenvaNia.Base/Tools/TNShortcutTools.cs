/*
 * Creates a desktop shortcut through the Windows Script Host COM library and points it at the
 * given program.
 */
using System;
using IWshRuntimeLibrary;
using System.Reflection;

namespace ZenvaNia.Base.Tools
{
    public class TNShortcutTools
    {
        public static void CreateShortcut(string lnk, string appPath)
        {
            WshShell shell = new WshShellClass();
            // lnk is joined to the desktop folder path; Windows Script Host requires it to end in
            // a shortcut extension such as .lnk.
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), lnk));

            shortcut.TargetPath = appPath;
            // The working directory is the folder of this executing assembly, not the folder of
            // appPath.
            shortcut.WorkingDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            shortcut.Save();
        }
    }
}
