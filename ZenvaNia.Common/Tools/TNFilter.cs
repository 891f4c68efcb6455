/*
 * Describes one keyboard shortcut to intercept: the control to watch, the key, an allowed
 * modifier, whether to stop the message, and the key action last matched.
 */
using System;
using System.Windows.Forms;

namespace ZenvaNia.Common.Tools
{
    public class TNFilter
    {
        private Keys keysModifier;
        public Keys KeysModifier
        {
            get { return keysModifier; }
            set
            {
                // Only Control, Alt, Shift or Shift+Control are kept; any other value, such as
                // Alt+Control, becomes Keys.None, which then matches only presses with no modifier
                // held.
                switch (value)
                {
                    case Keys.Control:
                    case Keys.Alt:
                    case Keys.Shift:
                    case Keys.Shift | Keys.Control:
                        keysModifier = value;
                        break;
                    default:
                        keysModifier = Keys.None;
                        break;
                }
            }
        }
        /// <summary>
        /// 监听控件
        /// </summary>
        public Control ControlFilter;
        /// <summary>
        /// 监听按键
        /// </summary>
        public Keys KeysFilter;
        /// <summary>
        /// 拦截按键
        /// </summary>
        public bool IsStop;
        /// <summary>
        /// 按键的动作
        /// </summary>
        public FilterType Type;
        /// <summary>
        /// 拓展对象
        /// </summary>
        public object ExpandObject;

        public TNFilter()
        {
            KeysFilter = Keys.None;
            KeysModifier = Keys.None;
            // Defaults to swallowing a matched key; set IsStop to false to let the message
            // continue.
            IsStop = true;
        }
    }
}
