/*
 * Gathers static Win32 imports for window handles, device contexts, bit blits, shell execution and
 * beeps, plus two helpers. GetLastInputTime reports how many milliseconds have passed since the
 * last user input. GetHostInfo queries WMI for the machine's manufacturer, model and BIOS serial
 * number. Both helpers report failure as 0 or as empty strings.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenvaNia.Common.Tools
{
    public class TNWinTools
    {
        //window hwnd
        //获得desktop窗口句柄
        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr ptr);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hwndObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hwndObjSource, int nXSrc, int nYSrc, BitBltType dwRop);

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(System.IntPtr hwnd, string lpOperation, string lpFile,string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        [DllImport("User32.dll", SetLastError = true)]
        public static extern bool MessageBeep(BeepType Type);

        [StructLayout(LayoutKind.Sequential)]
        public struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        public static Int64 GetLastInputTime()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            // GetLastInputInfo requires cbSize to hold the struct's size before the call; two
            // 4-byte fields give 8.
            vLastInputInfo.cbSize = Marshal.SizeOf(vLastInputInfo);

            if (!GetLastInputInfo(ref vLastInputInfo))
            {
                return 0;
            }
            else
            {
                // Both values are millisecond tick counts that wrap at 2^32. Subtracting in uint
                // under unchecked keeps the elapsed time right across a wrap: TickCount 5 minus
                // dwTime 4294967290 gives 11.
                return unchecked((uint)Environment.TickCount - vLastInputInfo.dwTime);
            }
        }

        public static void GetHostInfo(out string creator, out string type, out string serialId)
        {
            // The outputs start empty, so every exit, including a caught exception, leaves each of
            // them defined.
            creator = "";
            type = "";
            serialId = "";

            try
            {
                System.Management.ManagementObjectSearcher searcher;
                searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_computersystem");
                if (searcher != null)
                {
                    foreach (System.Management.ManagementObject item in searcher.Get())
                    {
                        if (item != null)
                        {
                            try
                            {
                                // A null property throws inside this try and the entry is skipped,
                                // though creator may already hold that entry's value. The first
                                // entry read cleanly ends the loop.
                                creator = item["Manufacturer"].ToString().Trim();
                                type = item["Model"].ToString().Trim();
                                break;
                            }
                            catch { }
                        }
                    }
                }

                searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
                if (searcher != null)
                {
                    foreach (System.Management.ManagementObject item in searcher.Get())
                    {
                        if (item != null)
                        {
                            try
                            {
                                // There is no break here, so when several BIOS entries exist, the
                                // last one read wins.
                                serialId = item["SerialNumber"].ToString().Trim();
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #region Enum
        public enum BitBltType : int
        {
            SRCCOPY = 13369376,
        }

        /// <summary>
        /// Some names are aliases: SW_NORMAL and SW_SHOWNORMAL are both 1, and SW_MAX equals
        /// SW_FORCEMINIMIZE.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }

        public enum BeepType : int
        {
            SimpleBeep = -1,
            SystemAsterisk = 0x00000040,
            SystemExclamation = 0x00000030,
            SystemHand = 0x00000010,
            SystemQuestion = 0x00000020,
            SystemDefault = 0x00000000
        }
        #endregion

    }
}
