/*
 * Runs an action asynchronously and waits up to a time limit for it to finish, reporting whether
 * it failed to complete in time.
 */
using System;
using System.Threading;

namespace ZenvaNia.Common.Tools
{
    public class TNWaitForTimeSpan<T>
    {
        public TNWaitForTimeSpan(Action<T> action)
        {
            m_Do = action;
            m_TimeoutObject = new ManualResetEvent(true);
        }

        private ManualResetEvent m_TimeoutObject;
        private bool m_BoTimeout;
        public Action<T> m_Do;

        /// <summary>
        /// Returns true when the wait times out or the action throws, and false only when the
        /// action finishes cleanly within timeSpan. After a timeout the action keeps running, and
        /// its late callback can still change the shared flag and event, so calls on one instance
        /// must not overlap.
        /// </summary>
        public bool DoWithWaitForTimeSpan(T t, TimeSpan timeSpan)
        {
            if (m_Do == null)
            {
                return false;
            }
            m_TimeoutObject.Reset();
            m_BoTimeout = true;
            m_Do.BeginInvoke(t, DoAsyncCallBack, null);
            if (!m_TimeoutObject.WaitOne(timeSpan, false))
            {
                m_BoTimeout = true;
            }

            return m_BoTimeout;
        }

        private void DoAsyncCallBack(IAsyncResult result)
        {

            try
            {
                m_Do.EndInvoke(result);
                m_BoTimeout = false;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                m_BoTimeout = true;
            }
            finally
            {
                // Set runs in finally so that the waiting caller is released whether the action
                // succeeded or threw.
                m_TimeoutObject.Set();
            }
        }
    }
}
