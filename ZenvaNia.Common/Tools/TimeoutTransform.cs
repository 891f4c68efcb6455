using System;
using System.Threading;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// Html内容转有格式无脚本文本超时处理
    /// </summary>
    public class TimeoutTransform
    {
        private ManualResetEvent mTimeoutObject = new ManualResetEvent(false);
        public TransformTimeoutHandler TransformHandler;
        private bool mIsTransformSuccessful = false;
        private string mStrHtmlTag = "";
        // Numbers the calls, so a late callback from an earlier call that timed out is dropped.
        private int mCallId;

        /// <summary>
        /// 超时转化(timeout/1000=s)
        /// </summary>
        /// <param name="strHtmlTag"></param>
        /// <param name="timeout"></param>
        public void Transform(ref string strHtmlTag, int timeout)
        {
            int callId;
            lock (mTimeoutObject)
            {
                // Reset before starting, so a Set left over from an earlier call cannot end this
                // wait at once.
                mTimeoutObject.Reset();
                callId = ++mCallId;
            }
            mStrHtmlTag = strHtmlTag;

            // TransformHandler must be assigned before this call. The transformed text reaches
            // mStrHtmlTag only through EndInvoke in the callback.
            TransformHandler.BeginInvoke(ref mStrHtmlTag, result => TransformCallBack(result, callId), TransformHandler);

            // On timeout the caller gets null, not the input, and the handler keeps running in the
            // background.
            if (mTimeoutObject.WaitOne(timeout, false))
            {
                if (mIsTransformSuccessful)
                {
                    strHtmlTag = mStrHtmlTag;
                }
                else
                {
                    strHtmlTag = null;
                }
            }
            else
            {
                strHtmlTag = null;//超时则直接忽略清空
            }
        }

        private void TransformCallBack(IAsyncResult result, int callId)
        {
            string strHtmlTag = null;
            bool isTransformSuccessful = false;
            try
            {
                TransformTimeoutHandler handler = result.AsyncState as TransformTimeoutHandler;
                if (handler != null)
                {
                    handler.EndInvoke(ref strHtmlTag, result);
                }
                isTransformSuccessful = true;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
            finally
            {
                lock (mTimeoutObject)
                {
                    // Only the current call takes the result and wakes. Set in finally, so the
                    // waiting caller also wakes when the handler throws; it then gets null.
                    if (callId == mCallId)
                    {
                        mStrHtmlTag = strHtmlTag;
                        mIsTransformSuccessful = isTransformSuccessful;
                        mTimeoutObject.Set();
                    }
                }
            }
        }
    }
}
