/*
 * Intercepts key-down, key-up and Alt+F4 messages application-wide and matches them against
 * shortcut filters grouped by control handle. The constructor registers the instance as a Windows
 * Forms message filter and Dispose clears and unregisters it. PreFilterMessage finds the matching
 * filter, stamps it with the action, raises ActionFilterEvent and returns its IsStop to decide
 * whether the message is swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZenvaNia.Common.Tools
{
    public class TNKeysFilterTools: IMessageFilter, IDisposable
    {
        #region//messagefilter
        private const int WM_KEYDOWN = 0X100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;

        /// <summary>
        /// Set at the start of each handled message and copied onto the matched filter before the
        /// event is raised.
        /// </summary>
        private FilterType type;

        /// <summary>
        /// 拦截器之后要处理的动作
        /// </summary>
        public event Action<TNFilter> ActionFilterEvent;

        /// <summary>
        /// When true, every handled key message for a registered handle is swallowed before any
        /// filter lookup, and no event is raised.
        /// </summary>
        private bool mFilterAllKeys;
        /// <summary>
        /// Stop FilterAllKeys
        /// </summary>
        public bool FilterAllKeys
        {
            get { return mFilterAllKeys; }
            set { mFilterAllKeys = value; }
        }

        /// <summary>
        ///  存储所有需要拦截的快捷键信息
        /// </summary>
        private Dictionary<IntPtr, List<TNFilter>> dicFilter;
        public TNKeysFilterTools()
        {
            dicFilter = new Dictionary<IntPtr, List<TNFilter>>();
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// 添加Key Filter
        /// </summary>
        /// <param name="controlFilter">监听控件</param>
        /// <param name="keysFilter">Key</param>
        /// <param name="keysModifier">修饰符</param>
        public void AddFilter(Control controlFilter, Keys keysFilter, Keys keysModifier)
        {
            TNFilter filter = new TNFilter();
            filter.ControlFilter = controlFilter;
            filter.KeysFilter = keysFilter;
            filter.KeysModifier = keysModifier;
            AddFilter(filter);
        }

        /// <summary>
        /// 添加Key Filter
        /// </summary>
        /// <param name="filter"></param>
        public void AddFilter(TNFilter filter)
        {
            // A filter with no control is dropped without error; reading Handle creates the
            // control's window handle if needed. Duplicates are not checked, and List.Find returns
            // the first one added.
            if (filter.ControlFilter != null)
            {
                IntPtr intHandlee = filter.ControlFilter.Handle;

                if (!dicFilter.ContainsKey(intHandlee))
                {
                    List<TNFilter> lstFilter = new List<TNFilter>();
                    lstFilter.Add(filter);
                    dicFilter.Add(intHandlee, lstFilter);
                }
                else
                {
                    dicFilter[intHandlee].Add(filter);
                }
            }
        }

        /// <summary>
        /// 删除Key Filter
        /// </summary>
        /// <param name="filter"></param>
        public void RemoveFilter(TNFilter filter)
        {
            if (filter != null)
            {
                IntPtr intHandlee = filter.ControlFilter.Handle;
                // Only the first matching entry is removed, and the handle keeps its list even
                // when empty, so FilterAllKeys still applies to it.
                if (dicFilter.ContainsKey(intHandlee) && dicFilter[intHandlee].Contains(filter))
                {
                    dicFilter[intHandlee].Remove(filter);
                }
            }
        }

        /// <summary>
        /// 清空listFilter
        /// </summary>
        public void ClearFilters()
        {
            dicFilter.Clear();
        }

        private bool mALTF4Key;

        /// <summary>
        ///  对应事件
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public bool PreFilterMessage(ref Message m)
        {
            mALTF4Key = false;
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                    type = FilterType.KeysDown;
                    break;
                case WM_KEYUP:
                    type = FilterType.KeysUp;
                    break;
                default:
                    // For a system key down, WParam combined with the pressed modifiers equal to
                    // F4|Alt is treated as an Alt+F4 key down.
                    if (m.Msg == WM_SYSKEYDOWN && (m.WParam.ToInt32() | (int)Control.ModifierKeys) == (int)(Keys.F4 | Keys.Alt))
                    {
                        type = FilterType.KeysDown;
                        mALTF4Key = true;
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }

            // Filters are keyed by the handle reached by applying TNWinTools.GetParent three times
            // to the receiving window, so a registered control must sit exactly that many levels
            // above the window that gets the key.
            IntPtr intHandlee = TNWinTools.GetParent(TNWinTools.GetParent(TNWinTools.GetParent(m.HWnd)));

            if (dicFilter.ContainsKey(intHandlee))
            {
                #region//mFilterAllKeys
                if (mFilterAllKeys)
                {
                    return true;
                } 
                #endregion

                List<TNFilter> request = dicFilter[intHandlee];
                TNFilter filter = null;

                #region//alt+f4 filter
                if (mALTF4Key)
                {
                    filter = request.Find(e => (e.KeysModifier == Keys.Alt) && (e.KeysFilter == Keys.F4));
                }
                #endregion
                else
                {
                    int intKeys = m.WParam.ToInt32();
                    // Held modifiers must equal the filter's exactly, and only the low 16 bits of
                    // WParam, the key code, are compared, so KeysFilter needs to be a bare key
                    // without modifier flags.
                    filter = request.Find(e => (Control.ModifierKeys == e.KeysModifier) && (intKeys & 0xFFFF) == (int)e.KeysFilter);
                }

                if (filter != null)
                {
                    filter.Type = type;
                    if (ActionFilterEvent != null)
                    {
                        ActionFilterEvent(filter);
                    }

                    // Returning true stops the message from reaching its window; false lets it be
                    // dispatched normally.
                    if (filter.IsStop)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        #endregion

        public void Dispose()
        {
            ClearFilters();
            // Application keeps calling PreFilterMessage on this instance until it is removed
            // here.
            Application.RemoveMessageFilter(this);
        }
    }
}
