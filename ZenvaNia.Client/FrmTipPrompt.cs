/*
 * Shows a small wait dialog that runs a caller-supplied work delegate on a BackgroundWorker while
 * a timer animates the tip text and the progress bar. The caller stores the work delegate, an
 * optional completion callback, the argument and the tip through a SetParam overload, and Load
 * starts the timer and the worker. DoWork uses the first non-null delegate, and progress goes to
 * ReportHandler1 or ReportHandler2. Completion records the result, calls the matching callback and
 * sets DialogResult to OK, the only state in which FormClosing lets the form close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 后台等待线程
    /// </summary>
    public partial class FrmTipPrompt : Form
    {
        /// <summary>
        /// Each SetParam overload fills one of these. If several are set, DoWork tries this one
        /// first, then mTNDoWorkHandler1, then mTNDoWorkerHandler2, and mCompletedHandler is
        /// likewise preferred over mCompletedHandler2.
        /// </summary>
        private TNDoWorkHandler mTNDoWorkerHandler3;
        private TNDoWorkHandler2 mTNDoWorkerHandler2;
        private TNDoWorkHandler1 mTNDoWorkHandler1;
        private System.Action<RunWorkerCompletedEventArgs> mCompletedHandler;
        private TNCompletedHandler2 mCompletedHandler2;

        private Object mArgument;

        private string mDialogTip;
        /// <summary>
        /// Filled through the ref parameter of a TNDoWorkHandler1 delegate and exposed read-only as
        /// Msg.
        /// </summary>
        private string mMsg;

        private int mLen;

        private byte[] mBuffer;
        private RunWorkerCompletedEventArgs mCompletedResult;

        public RunWorkerCompletedEventArgs CompletedResult { get { return mCompletedResult; } }

        public string Msg { get { return mMsg; } }

        /// <summary>
        /// 前台进度
        /// </summary>
        public ZenvaNia.Common.Tools.Action<int, FrmTipPrompt> ReportHandler2 = null;

        /// <summary>
        /// Checked before ReportHandler2, so when both are set only this one receives progress.
        /// </summary>
        public System.Action<int> ReportHandler1 = null;

        public System.Action<int> ReportHandler
        {
            get { return ReportHandler1; }
            set { ReportHandler1 = value; }
        }


        public string DialogTip
        {
            get { return mDialogTip; }
            set { mDialogTip = value; }
        }


        public FrmTipPrompt()
        {
            InitializeComponent();
        }

        public void SetParam(TNDoWorkHandler doWorkHandler3, System.Action<RunWorkerCompletedEventArgs> completedHandler, object argument, string strDialogTip)
        {
            mTNDoWorkerHandler3 = doWorkHandler3;
            mCompletedHandler = completedHandler;
            mArgument = argument;

            if (strDialogTip == null)
            {
                mDialogTip = "请稍后";
            }
            else
            {
                mDialogTip = strDialogTip;
            }

            mLen = 1;
        }


        public void SetCommonParam(TNDoWorkHandler doWorkHandler, System.Action<RunWorkerCompletedEventArgs> completedHandler, object argument, string strDialogTip)
        {
            SetParam(doWorkHandler, completedHandler, argument, strDialogTip);
        }

        public void SetParam(TNDoWorkHandler1 doWorkHandler1, Object argument, String strDialogTip)
        {
            mTNDoWorkHandler1 = doWorkHandler1;
            mArgument = argument;

            if (strDialogTip == null)
            {
                mDialogTip = "请稍后";
            }
            else
            {
                mDialogTip = strDialogTip;
            }

            mLen = 1;
        }


        public void SetParam(TNDoWorkHandler2 doWorkHandler2, TNCompletedHandler2 completedHandler2, Object argument, string strDialogTip)
        {
            mTNDoWorkerHandler2 = doWorkHandler2;
            mCompletedHandler2 = completedHandler2;
            mArgument = argument;

            if (strDialogTip == null)
            {
                mDialogTip = "请稍后";
            }
            else
            {
                mDialogTip = strDialogTip;
            }

            mLen = 1;
        }


        public void Run()
        {
            backWorker.RunWorkerAsync(mArgument);
        }

        private void FrmTipPrompt_Load(object sender, EventArgs e)
        {
            timerTip.Enabled = true;
            timerTip.Interval = 300;

            // The worker starts only once the form has loaded, so a SetParam overload must be
            // called before the dialog is shown.
            backWorker.RunWorkerAsync(mArgument);
            btnCancel.Focus();

            this.BackColor = TNAppParam.ControlLowBackColor;
        }

        /// <summary>
        /// Runs on the worker thread; whatever the chosen delegate returns becomes e.Result, which
        /// reaches the completion callback through RunWorkerCompletedEventArgs.
        /// </summary>
        private void backWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (mTNDoWorkerHandler3 != null)
            {
                e.Result = mTNDoWorkerHandler3(backWorker, e);
            }
            else if (mTNDoWorkHandler1 != null)
            {
                e.Result = mTNDoWorkHandler1(backWorker, e, ref mMsg);
            }
            else if (mTNDoWorkerHandler2 != null)
            {
                string strMsg = "";

                mBuffer = new byte[1];
                // The argument is cast to string, giving null for any other type, and the one-byte
                // buffer may be replaced through ref; this path's output reaches
                // mCompletedHandler2 through mBuffer rather than e.Result.
                mTNDoWorkerHandler2(mArgument as string, ref mBuffer, null, backWorker, ref strMsg);
            }
        }

        private void backWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ReportHandler1 != null)
            {
                ReportHandler1(e.ProgressPercentage);
            }
            else if (ReportHandler2 != null)
            {
                ReportHandler2(e.ProgressPercentage, this);
            }
        }

        private void backWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mCompletedResult = e;

            if (mCompletedHandler != null)
            {
                mCompletedHandler(e);
            }
            else if (mCompletedHandler2 != null)
            {
                mCompletedHandler2(e, mBuffer);
            }

            // Setting DialogResult closes a modal form, and OK is the only value that FormClosing
            // lets through.
            this.DialogResult = DialogResult.OK;
        }

        private void timerTip_Tick(object sender, EventArgs e)
        {
            mLen++;
            // Starting from the 1 set by SetParam, mLen runs 2, 3, 4, 5, 0, 1, so the tip shows
            // between zero and five dots.
            mLen = mLen % 6;
            lblTip.Text = string.Format("{0}{1}", mDialogTip, new String((char.Parse(".")), mLen));

            //设置进度条
            if (proBar.Value <= proBar.Maximum - 10)
            {
                // With the default maximum of 100, the bar goes 10, 20 … 100 on successive 300 ms
                // ticks and then restarts at 10, whatever the real progress.
                proBar.Value += 10;
            }
            else
            {
                proBar.Value = 10;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending; the work delegate has to observe it, and
            // the dialog stays open until the worker completes.
            if (backWorker != null && backWorker.WorkerSupportsCancellation)
            {
                backWorker.CancelAsync();
            }
        }

        void FrmTipPrompt_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && backWorker != null)
            {
                if (backWorker.WorkerSupportsCancellation)
                {
                    backWorker.CancelAsync();
                }
            }

            // Any close attempted before the completed handler sets OK, including the close box,
            // is vetoed, so the dialog cannot be dismissed while the worker runs.
            if (DialogResult != DialogResult.OK)
            {
                e.Cancel = true;
            }
        }
    }
}
