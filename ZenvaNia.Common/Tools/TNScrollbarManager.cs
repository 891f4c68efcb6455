/*
 * Hooks an existing control's window to keep one of its scroll bars hidden. The constructor
 * attaches to the owner's handle, so every message for that window goes through WndProc. WndProc
 * calls HideScrollBar before default processing. HideScrollBar reads the window style and, if the
 * chosen bar's style bit is set, hides that bar with ShowScrollBar. Dispose releases the handle,
 * which ends the interception.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZenvaNia.Common.Tools
{
    public class TNScrollBarManager : NativeWindow, IDisposable
    {
        private const int GWL_STYLE = -16;
        private const int WS_HSCROLL = 0x100000; //水平滚动条
        private const int WS_VSCROLL = 0x200000; //垂直滚动条
        // Fields
        private Control m_Owner;
        private SB m_ScrollBar;

        // Methods
        public TNScrollBarManager(Control owner, SB scrollBar)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            // Reading owner.Handle creates the window handle if the control does not have one yet.
            this.AssignHandle(owner.Handle);
            this.m_Owner = owner;
            this.m_ScrollBar = scrollBar;
        }


        [DllImport("user32.dll")]
        private static extern int ShowScrollBar(IntPtr hWnd, int iBar, int bShow);


        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int nIndex);


        // Methods
        protected override void WndProc(ref Message m)
        {
            // This runs on every message, and the style check keeps ShowScrollBar from being
            // called while the bar is already off.
            this.HideScrollBar(ref m);
            base.WndProc(ref m);
        }
        private void HideScrollBar(ref Message m)
        {
            int Style = TNScrollBarManager.GetWindowLong(base.Handle, TNScrollBarManager.GWL_STYLE);
            // The SB value is cast straight to the bar argument of ShowScrollBar. Values other
            // than SB_VERT and SB_HORZ hide nothing.
            switch (this.m_ScrollBar)
            {
                case SB.SB_VERT:
                    if ((Style & TNScrollBarManager.WS_VSCROLL) == TNScrollBarManager.WS_VSCROLL)
                    {
                        TNScrollBarManager.ShowScrollBar(base.Handle, (int)this.m_ScrollBar, 0);
                    }
                    break;
                case SB.SB_HORZ:
                    if ((Style & TNScrollBarManager.WS_HSCROLL) == TNScrollBarManager.WS_HSCROLL)
                    {
                        TNScrollBarManager.ShowScrollBar(base.Handle, (int)this.m_ScrollBar, 0);
                    }
                    break;
                default:
                    break;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            base.ReleaseHandle();
            m_Owner = null;
        }
        #endregion
    }
}
