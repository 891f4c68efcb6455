/*
 * Checks a remote update server for a newer client release and then reacts to the outcome in the
 * UI. AsyncAutoUpdate gives GetCheckRevision to a prompt form as its work routine and
 * ASyncCompleted as its completion callback. GetCheckRevision downloads, in this order, a protocol
 * file, a latest-release file, a release list and per-release change logs, and fills a
 * TNAutoUpdateParam as it goes. ASyncCompleted stores that result in mUpdateParam, and
 * ShowNewRevisionDetails hands the stored object to the update window. mSelfCheckRevision decides
 * which outcomes produce messages and whether a release equal to the user's OffsetRevision is
 * still offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace ZenvaNia.Client
{
    using ZenvaNia.Common.Entity;
    using ZenvaNia.Common.Tools;
    using ZenvaNia.Common.TNControl;
    using ZenvaNia.Db;

    public class TNAutoUpdate
    {
        #region 公共属性
        /// <summary>
        /// Stays null until ASyncCompleted receives a completion that is not cancelled.
        /// </summary>
        private TNAutoUpdateParam mUpdateParam;
        /// <summary>
        /// When true, GetCheckRevision still offers a release equal to OffsetRevision.
        /// ASyncCompleted also uses this flag to choose the branch that shows network-error and
        /// already-latest messages.
        /// </summary>
        private bool mSelfCheckRevision;
        /// <summary>
        /// 新版信息
        /// </summary>
        public TNAutoUpdateParam UpdateParam
        {
            get { return mUpdateParam; }
        }
        /// <summary>
        /// 是否判断版本偏移值
        /// </summary>
        public bool SelfCheckRevision
        {
            get { return mSelfCheckRevision; }
            set { mSelfCheckRevision = value; }
        } 
        #endregion
        public TNAutoUpdate(bool selftCheckRevision)
        {
            mSelfCheckRevision = selftCheckRevision;
        }
        #region 更新数据
        /// <summary>
        /// Returns null only when cancellation is seen at one of the checkpoints, and it sets
        /// e.Cancel in that case. On an exception the message is logged, and the result is returned
        /// with only the fields set before the failure.
        /// </summary>
        private TNAutoUpdateParam GetCheckRevision(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            TNAutoUpdateParam result = new TNAutoUpdateParam();
            try
            {
                TNNetTools tools = new TNNetTools();
                // ret is refilled by reference on each download. A null buffer afterwards is
                // treated as a network error.
                byte[] ret = new byte[1];
                string msg = null;
                string[] msgArray = null;
                //判断协议版本
                tools.DownLoadFile(TNAppParam.UpdateUrl + "/windows/config/version.txt", ref ret);
                if (ret == null)
                {
                    result.CheckSuccessed = false;
                    result.ErrorType = ECheckRevisionErrorType.NetworkError;
                    return result;
                }
                msg = Encoding.UTF8.GetString(ret);
                if (msg != null)
                {
                    // Only the first non-empty line counts, and both CRLF and LF endings are
                    // accepted. For an empty download the split yields no lines, so msg stays the
                    // empty decoded string for the comparison below.
                    msgArray = msg.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (msgArray != null && msgArray.Length > 0)
                    {
                        msg = msgArray[0];
                    }
                }
                // Any difference from the expected protocol string stops the check with
                // ProtocolError, whichever value is larger.
                if (TNAppParam.AutoUpdateProtocolRevision != msg)
                {
                    result.CheckSuccessed = false;
                    result.ErrorType = ECheckRevisionErrorType.ProtocolError;
                    return result;
                }
                //用户取消
                if (worker != null && e != null && worker.CancellationPending && worker.WorkerSupportsCancellation)
                {
                    e.Cancel = true;
                    return null;
                }
                //判断是否有新版本
                tools.DownLoadFile(TNAppParam.UpdateUrl + "/windows/config/latest.txt", ref ret);
                if (ret == null)
                {
                    result.CheckSuccessed = false;
                    result.ErrorType = ECheckRevisionErrorType.NetworkError;
                    return result;
                }
                msg = Encoding.UTF8.GetString(ret);
                if (msg != null)
                {
                    msgArray = msg.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (msgArray != null && msgArray.Length > 0)
                    {
                        result.NewRevision = msgArray[0];
                    }
                }
                // An exact string match with the installed revision means there is nothing to
                // update.
                if (result.NewRevision == TNAppParam.Revision)
                {
                    result.CheckSuccessed = true;
                    result.HaveNewRevision = false;
                    return result;
                }
                //大于最新版本时判断
                if (result.BigRevision(result.NewRevision))
                {
                    if (result.NewRevision == TNAppParam.UserSetting.OffsetRevision && !mSelfCheckRevision)
                    {
                        result.CheckSuccessed = true;
                        result.HaveNewRevision = false;
                        return result;
                    }
                }
                else//已是最新版本
                {
                    result.CheckSuccessed = true;
                    result.HaveNewRevision = false;
                    return result;
                }
                //用户取消
                if (worker != null && e != null && worker.CancellationPending && worker.WorkerSupportsCancellation)
                {
                    e.Cancel = true;
                    return null;
                }
                //下载需要下载的版本记录列表
                List<string> lstChangeLogVersion = new List<string>();
                tools.DownLoadFile(TNAppParam.UpdateUrl + "/windows/config/list.txt", ref ret);
                if (ret == null)
                {
                    result.CheckSuccessed = false;
                    result.ErrorType = ECheckRevisionErrorType.NetworkError;
                    return result;
                }
                msg = Encoding.UTF8.GetString(ret);
                if (msg != null)
                {
                    msgArray = msg.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (msgArray != null && msgArray.Length > 0)
                    {
                        string[] temp = null;
                        for (int i = 0; i < msgArray.Length; i++)
                        {
                            // The line is split on single spaces, so two spaces in a row produce
                            // an empty field and shift the later fields.
                            temp = msgArray[i].Split(new char[] { char.Parse(" ") });
                            if (temp != null && temp.Length > 0)
                            {
                                if (result.BigRevision(temp[0]))
                                {
                                    lstChangeLogVersion.Add(temp[0]);
                                }
                                if (temp[0] == result.NewRevision && temp.Length > 1)
                                {
                                    result.NewRevisionTime = temp[1];
                                }
                                if (temp[0] == result.NewRevision && temp.Length > 2)
                                {
                                    result.Md5 = temp[2];
                                }
                            }
                        }
                    }
                }
                //没有要下载的变更记录
                if (lstChangeLogVersion.Count == 0)
                {
                    result.CheckSuccessed = true;
                    result.HaveNewRevision = false;
                    return result;
                }
                //用户取消
                if (worker != null && e != null && worker.CancellationPending && worker.WorkerSupportsCancellation)
                {
                    e.Cancel = true;
                    return null;
                }
                // Reversal makes the change logs appear in reverse list.txt order: listed A, B, C
                // are appended as C, B, A.
                lstChangeLogVersion.Reverse();
                StringBuilder sb = new StringBuilder();
                foreach (string s in lstChangeLogVersion)
                {
                    tools.DownLoadFile(string.Format("{0}/windows/changelog/ChangeLog-{1}.txt", TNAppParam.UpdateUrl, s), ref ret);
                    // A change log that fails to download is skipped silently and does not fail
                    // the check.
                    if (ret != null)
                    {
                        msg = Encoding.UTF8.GetString(ret);
                        if (msg != null)
                        {
                            // Each log is followed by two br tags, so ChangeLog is built as an
                            // HTML fragment.
                            sb.AppendFormat("{0}<br/><br/>", msg);
                        }
                    }
                    //用户取消
                    if (worker != null && e != null && worker.CancellationPending && worker.WorkerSupportsCancellation)
                    {
                        e.Cancel = true;
                        return null;
                    }
                }
                // This is the only place where HaveNewRevision becomes true.
                result.ChangeLog = sb.ToString();
                result.CheckSuccessed = true;
                result.HaveNewRevision = true;
            }
            catch (Exception ex)
            {
                TNUtils utils = new TNUtils();
                utils.WriteLog(ex.Message, ELogType.TxtLog);
            }
            return result;
        }
        #endregion

        #region ASync自动更新
        /// <summary>
        /// 异步方式自动更新数据
        /// </summary>
        public void AsyncAutoUpdate()
        {
            // The prompt form receives GetCheckRevision as the work delegate and ASyncCompleted as
            // the callback. It is labelled with the caption shown here.
            var frmProcess = new FrmTipPrompt();
            frmProcess.SetCommonParam(new TNDoWorkHandler(GetCheckRevision), ASyncCompleted, null, "自动更新");
            frmProcess.Run();
        }
        private void ASyncCompleted(System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Null or cancelled completions return early and leave mUpdateParam holding its
            // previous value.
            if (e == null)
            {
                return;
            }
            if (e.Cancelled)
            {
                return;
            }
            // The as-cast yields null when Result is not a TNAutoUpdateParam, for example when
            // GetCheckRevision returned null.
            mUpdateParam = e.Result as TNAutoUpdateParam;
            // The self-check branch reports every outcome: a network error message, a
            // too-old-protocol message followed by opening the installer URL, the update window,
            // or an already-latest message.
            if (mSelfCheckRevision)
            {
                if (!mUpdateParam.CheckSuccessed)
                {
                    if (mUpdateParam.ErrorType == ECheckRevisionErrorType.NetworkError)
                    {
                        FrmMsg.ShowNormal("网络错误,检查更新失败!");
                    }
                    else if (mUpdateParam.ErrorType == ECheckRevisionErrorType.ProtocolError)
                    {
                        FrmMsg.ShowNormal("轻笔记版本过低,自动更新失败,请手动下载新版本进行更新!");
                        try
                        {
                            // Starting a URL hands it to the system's default handler. A failure
                            // is only written to the console and never shown to the user.
                            System.Diagnostics.Process.Start(TNAppParam.UpdateUrl + "/windows/config/ZenvaNia-Setup.exe");
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
                else
                {
                    if (mUpdateParam.HaveNewRevision)
                    {
                        ShowNewRevisionDetails();
                    }
                    else if (!mUpdateParam.HaveNewRevision)
                    {
                        FrmMsg.ShowNormal("轻笔记已是当前最新版本，感谢您的使用！");
                    }
                }
            }
            else
            {
                // Without self-check, network errors stay silent and other failures show a generic
                // message. Only a successful check that found a new release opens the update
                // window.
                if (mUpdateParam != null)
                {
                    // A failed check with NetworkError falls into the else branch, where the
                    // window opens only if HaveNewRevision happens to be set.
                    if (!mUpdateParam.CheckSuccessed && mUpdateParam.ErrorType != ECheckRevisionErrorType.NetworkError)
                    {
                        FrmMsg.ShowNormal("自动更新失败!");
                    }
                    else
                    {
                        if (mUpdateParam.HaveNewRevision)
                        {
                            ShowNewRevisionDetails();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 打开自动更新窗口
        /// </summary>
        private void ShowNewRevisionDetails()
        {
            // Only one FrmUpdate is allowed at a time. If one is already open, the new result is
            // not passed to it.
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmUpdate) { return; }
            }
            FrmUpdate frmUpdate = new FrmUpdate();
            // The window receives the same object that is stored in mUpdateParam.
            frmUpdate.AutoUpdateParam = mUpdateParam;
            frmUpdate.Show();
        }
        #endregion
    }
}
