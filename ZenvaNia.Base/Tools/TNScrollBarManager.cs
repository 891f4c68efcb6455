using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenvaNia.Base.Tools
{
    /// <summary>
    /// Hooks an existing control's window and hides one scroll bar whenever a message arrives.
    /// </summary>
    public class TNScrollBarManager : NativeWindow, IDisposable
    {
        private const int GWL_STYLE = -16;
        #region 枚举
        /// <summary>
        /// Win32 window style bits, tested in the GWL_STYLE value.
        /// </summary>
        private const int WS_HSCROLL = 0x00100000;
        private const int WS_VSCROLL = 0x00200000;
        private Control _owner;
        #endregion
        /// <summary>
        /// 显示滚动条，控制滚动条是如何显示的.
        /// </summary>
        /// <param name="hWnd">句柄.</param>
        /// <param name="iBar">参数一：要操作的滚动条</param>
        /// <param name="bShow"> 参数二：TRUE为显示FALSE为隐藏  </param>
        /// <returns>int.</returns>
        [DllImport("user32.dll")]
        private static extern int ShowScrollBar(IntPtr hWnd, int iBar, int bShow);
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int nIndex);
        private SB _scrollBar; 
        /// <summary>  
        /// Instantiates a new instance of the TNScrollBarManager class.  
        /// </summary>  
        /// <param name="owner">  
        /// The Control whose scroll bars are to be hidden.  
        /// This can be a Form  
        /// </param>  
        /// <param name="scrollBar">  
        /// Identifies whether the horizontal or vertical scroll bar is to be  
        /// suppressed.  
        /// </param>  
        /// <exception cref="ArgumentNullException">  
        /// Thrown if owner is null.  
        /// </exception>  
        public TNScrollBarManager(Control owner, SB scrollBar)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            // Reading Handle creates the owner's window if needed. The hook stays on this handle
            // and does not follow a recreated one.
            AssignHandle(owner.Handle);
            _owner = owner;
            _scrollBar = scrollBar;
        } 
        /// <summary>  
        /// Hides the scroll bar if it has been displayed by Windows.  
        /// </summary>  
        /// <param name="m">  
        /// Windows message  
        /// </param>  
        protected override void WndProc(ref Message m)
        {
            // Runs before default processing on every message, so a bar shown by any message is
            // hidden again.
            HideScrollBar(ref m);
            base.WndProc(ref m);
        }

        /// <summary>  
        /// Hides the scroll bar if it has been displayed by Windows.  
        /// </summary>  
        /// <param name="m">  
        /// Windows message  
        /// </param>  
        private void HideScrollBar(ref Message m)
        {
            // ShowScrollBar is called only while the style bit is set. Hiding clears the bit, so
            // the messages it causes do not call it again.
            int style = GetWindowLong(this.Handle, GWL_STYLE);
            // Only SB_HORZ and SB_VERT hide anything. Any other value leaves both bars alone.
            switch (_scrollBar)
            {
                case SB.SB_HORZ:
                    if ((style & WS_HSCROLL) == WS_HSCROLL)
                    {
                        ShowScrollBar(Handle, (int)_scrollBar,0);
                    }
                    break;

                case SB.SB_VERT:
                    if ((style & WS_VSCROLL) == WS_VSCROLL)
                    {
                        ShowScrollBar(Handle, (int)_scrollBar,0);
                    }
                    break; 
            }
        } 
        /// <summary>  
        /// Releases the TNScrollBarManager class's native window handle.  
        /// </summary>  
        public void Dispose()
        {
            // Only unhooks the window. The owner keeps running, and its scroll bars can appear
            // again.
            ReleaseHandle();
            _owner = null;
        }
    }
}
