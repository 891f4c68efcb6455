// Stand-in for the COM library IWshRuntimeLibrary (Windows Script Host shortcuts), used by
// TNShortcutTools.CreateShortcut ("send note to desktop"). Only the members the program calls.
// Save() writes a freedesktop.org .desktop launcher in place of the .lnk file.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string pathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        string Arguments { get; set; }
        string FullName { get; }
        void Save();
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconLocation { get; set; }
        public string Arguments { get; set; }
        public string FullName { get; private set; }

        public WshShortcut(string pathLink)
        {
            FullName = Path.ChangeExtension(Fix(pathLink), ".desktop");
        }

        public void Save()
        {
            string target = Fix(TargetPath);
            // A .NET program is started through mono outside Windows
            string exec = target.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? string.Format("mono \"{0}\"", target) : string.Format("\"{0}\"", target);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[Desktop Entry]");
            sb.AppendLine("Type=Application");
            sb.AppendLine("Name=" + Path.GetFileNameWithoutExtension(FullName));
            sb.AppendLine(string.Format("Exec={0} {1}", exec, Arguments));
            sb.AppendLine("Path=" + Fix(WorkingDirectory));
            sb.AppendLine("Icon=" + Fix(IconLocation));
            sb.AppendLine("Terminal=false");
            Directory.CreateDirectory(Path.GetDirectoryName(FullName));
            File.WriteAllText(FullName, sb.ToString(), new UTF8Encoding(false));
        }

        private static string Fix(string path)
        {
            return (path ?? "").Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
