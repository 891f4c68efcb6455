using System;
using System.Threading;

namespace ZenvaNia.Base.Tools
{
    /// <summary>
    /// Runs TransformHandler on a thread-pool thread and waits at most a given time for it to
    /// finish.
    /// </summary>
    public class TimeoutTransform
    {
        private readonly ManualResetEvent mTimeoutObject;

        private string mStrHtmlTag;

        public TransformTimeoutHandler TransformHandler;

        private bool mIsTransformSuccessful;

        // Numbers the calls, so a late callback from an earlier call that timed out is dropped.
        private int mCallId;

        public TimeoutTransform()
        {
            mTimeoutObject = new ManualResetEvent(false);
            mStrHtmlTag = "";
        }

        /// <summary>
        /// On return, strHtmlTag holds the result, or null on timeout or exception.
        /// TransformHandler must be set first. State lives in fields, so only one call may run at a
        /// time.
        /// </summary>
        public void Transform(ref string strHtmlTag, int timeout)
        {
            int callId;
            lock (mTimeoutObject)
            {
                // Reset first, so a Set left over from an earlier call cannot end this wait.
                mTimeoutObject.Reset();
                callId = ++mCallId;
            }
            mStrHtmlTag = strHtmlTag;
            // The handler is passed as AsyncState so the callback can call EndInvoke on it.
            TransformHandler.BeginInvoke(ref mStrHtmlTag, result => TransformCallBack(result, callId), TransformHandler); //将strHtmlTag作为输入参数传递

            // timeout is in milliseconds, and -1 waits without limit.
            if (mTimeoutObject.WaitOne(timeout, false))
            {
                if (mIsTransformSuccessful)
                {
                    strHtmlTag = mStrHtmlTag;
                }
                else
                    strHtmlTag = null;
            }
            else
            {
                strHtmlTag = null;
            }
        }

        private void TransformCallBack(IAsyncResult result, int callId)
        {
            // EndInvoke rethrows anything the handler threw and copies its final ref value into
            // strHtmlTag; only the current call hands it on to mStrHtmlTag.
            string strHtmlTag = null;
            bool isTransformSuccessful = false;
            try
            {
                var transformTimeoutHandler =
                    result.AsyncState as TransformTimeoutHandler; //从异步结果对象中提取原始委托对象  
                //委托类型TransformTimeouthandler，当你创建一个委托时，CLR就会在后台为该委托类型自动定义一个类，它定义了一个名为BeginInvoke的方法以及一个名为EndInvoke的方法。
                //从创建的参数可知，这两个方法的返回类型都为IAsyncResult，EndInvoke的参数除了与原始的TransformTimeoutHandler类型的方法相同外，还有一个相同类型的参数  
                //IAsyncResult传递原始的TransformTimeoutHandler类型的方法的返回值strHtmlTag，因此EndInvoke的返回值类型就是TransformTimeoutHandler的参数strHtmlTag的类型  
                if (transformTimeoutHandler != null) transformTimeoutHandler.EndInvoke(ref strHtmlTag, result);
                isTransformSuccessful = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                lock (mTimeoutObject)
                {
                    // Set in finally, so the waiting caller wakes even when EndInvoke throws. A
                    // callback from an earlier call that timed out sets nothing.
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
