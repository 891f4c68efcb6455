/*
 * Registers system-wide hotkeys against a window handle and reports them through a callback. The
 * constructor installs the instance as an application message filter. RegisterHotkey makes a
 * unique global atom for each hotkey, uses it as the hotkey id and records it in mKeyIDs.
 * PreFilterMessage watches for hotkey messages (0x0312) whose WParam matches a recorded id and
 * passes that id to OnHotkey; it returns false in every case, so messages still reach the window.
 * UnregisterHotkeys removes the filter and releases each hotkey and its atom, and the finalizer
 * calls it as well.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;

namespace ZenvaNia.Common.Tools
{
    public class TNHotKeyTools : IMessageFilter
    {
        private IntPtr hWnd = new IntPtr();
        // Indicates our event handler to the outside world
        public event HotkeyEventHandler OnHotkey;

        [DllImport("user32.dll")]
        public static extern uint RegisterHotKey(IntPtr hWnd,
         uint id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        public static extern uint UnregisterHotKey(IntPtr hWnd, uint id);

        [DllImport("kernel32.dll")]
        public static extern uint GlobalAddAtom(string lpString);

        [DllImport("kernel32.dll")]
        public static extern uint GlobalDeleteAtom(uint nAtom);

        private Hashtable mKeyIDs = new Hashtable();

        public TNHotKeyTools(IntPtr hWnd, HotkeyEventHandler OnHotkey)
        {
            this.hWnd = hWnd;
            Application.AddMessageFilter(this);
            this.OnHotkey = OnHotkey;
        }

        ~TNHotKeyTools()
        {
            UnregisterHotkeys();
        }

        public int RegisterHotkey(Keys Key, KeyFlags keyflags)
        {
            // returns the ID of the hotkey, or 0 if it could not be registered

            uint id = GlobalAddAtom(Guid.NewGuid().ToString());
            // When registration fails, the atom just created is deleted so it isn't left behind,
            // and 0 is returned.
            if (RegisterHotKey(hWnd, id, (uint)keyflags, (uint)Key) == 0)
            {
                GlobalDeleteAtom(id);
                return 0;
            }
            mKeyIDs.Add(id, id);

            return (int)id;
        }

        public void UnregisterHotkeys()
        {
            Application.RemoveMessageFilter(this);

            foreach (uint x in mKeyIDs.Values)
            {
                UnregisterHotKey(hWnd, x);
                GlobalDeleteAtom(x);
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == 0x0312 && OnHotkey != null)
            {
                foreach (uint x in mKeyIDs.Values)
                {
                    if ((int)m.WParam == (int)x)
                    {
                        OnHotkey((int)m.WParam);
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Values are the Win32 modifier bits and can be OR-ed together; MOD_CONTROL | MOD_SHIFT
        /// gives 6, which RegisterHotkey passes through unchanged.
        /// </summary>
        public enum KeyFlags
        {
            MOD = 0,
            MOD_ALT = 1,
            MOD_CONTROL = 2,
            MOD_SHIFT = 4,
            MOD_WIN = 8
        }
    }
}
