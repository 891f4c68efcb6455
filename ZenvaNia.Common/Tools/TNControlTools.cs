/*
 * Turns the input method on for a control in half-width mode, so typed characters arrive
 * half-width.
 */
using System.Windows.Forms;

namespace ZenvaNia.Common.Tools
{
    public static class TNControlTools
    {
        /// <summary>
        /// 窗体及其子控件的输入法使用半角。
        /// </summary>
        public static void SetIme(Control control)
        {
            control.ImeMode = ImeMode.OnHalf;
        }
    }
}
