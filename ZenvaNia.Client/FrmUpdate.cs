/*
 * Shows an available update's change log and downloads, verifies and launches its installer. Load
 * fills the label and browser from AutoUpdateParam, which callers must set before the form loads.
 * The download button reuses a cached installer whose MD5 already matches; otherwise it runs the
 * download through FrmTipPrompt. doWrok fills m_buffer on the worker, and AsyncCompleted writes it
 * out, checks its MD5 and calls StartSetup. StartSetup either saves notes, exits and starts the
 * updater, or offers to save a copy of the installer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    public partial class FrmUpdate : Form
    {
        /// <summary>
        /// Must be assigned before the form is shown; btnDownLoad_Click and the other handlers
        /// dereference it without a null check.
        /// </summary>
        public TNAutoUpdateParam AutoUpdateParam;

        public FrmUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Written by the worker thread and read in AsyncCompleted; null there means the download
        /// produced no data.
        /// </summary>
        private byte[] m_buffer;

        /// <summary>
        /// Copies the cached installer from the app data folder to a path the user picks and
        /// remembers that folder for next time. Returns false only when the copy fails, so
        /// cancelling the dialog also returns true.
        /// </summary>
        private bool SaveSetupFile()
        {
            using (SaveFileDialog SaveFileDialog_local = new SaveFileDialog())
            {
                SaveFileDialog_local.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                SaveFileDialog_local.Filter = "*.exe|*.exe";
                SaveFileDialog_local.FileName = string.Format("Synotec-{0}-Compact-Setup.exe", AutoUpdateParam.NewRevision);
                SaveFileDialog_local.RestoreDirectory = true;
                if (SaveFileDialog_local.ShowDialog() == DialogResult.OK)
                {
                    TNAppParam.UserSetting.LastSelectedPath = System.IO.Path.GetDirectoryName(SaveFileDialog_local.FileName);
                    if (!new TNFileTools().CopyFile(string.Format("{0}{1}", TNAppParam.AppDataPath, "ZenvaNia-Setup.exe"), SaveFileDialog_local.FileName, true))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void AsyncDownLoadFile()
        {
            FrmTipPrompt frmTipPrompt = new FrmTipPrompt();
            // The download URL is built from the update base URL and the new revision and passed
            // as the worker's argument, which doWrok reads back from e.Argument.
            frmTipPrompt.SetCommonParam(new TNDoWorkHandler(this.doWrok), new System.Action<RunWorkerCompletedEventArgs>(this.AsyncCompleted), string.Format("{0}/windows/setup/compact/ZenvaNia-{1}-Compact-Setup.exe", TNAppParam.UpdateUrl, this.AutoUpdateParam.NewRevision), "下载中");
            frmTipPrompt.ReportHandler = new System.Action<int>(this.ReportProgressHandler);
            frmTipPrompt.Run();
        }

        /// <summary>
        /// Runs on the BackgroundWorker. Clearing m_buffer first means a failed download leaves it
        /// null, even after an earlier attempt.
        /// </summary>
        private object doWrok(BackgroundWorker worker, DoWorkEventArgs e)
        {
            this.m_buffer = null;
            new TNNetTools().DownLoadFile(e.Argument as string, ref this.m_buffer, null, worker);
            return null;
        }

        /// <summary>
        /// A value above Maximum raises Maximum without moving the bar. For example, Maximum 10 and
        /// progress 50 sets Maximum to 50; a later 20 sets Value to 20.
        /// </summary>
        private void ReportProgressHandler(int progress)
        {
            if (progress > this.progressBar.Maximum)
            {
                this.progressBar.Maximum = progress;
            }
            else
            {
                this.progressBar.Value = progress;
            }
        }

        private void AsyncCompleted(RunWorkerCompletedEventArgs e)
        {
            if (this.m_buffer == null)
            {
                FrmMsg.ShowNormal("网络错误,下载文件失败!");
                base.Close();
                return;
            }
            string setupFilePath = string.Format("{0}{1}", TNAppParam.AppDataPath, "ZenvaNia-Setup.exe");
            // When the write fails the method returns quietly and the form stays open.
            if (!new TNFileTools().WriteFileCreate(setupFilePath, this.m_buffer))
            {
                return;
            }
            // The hash is accepted only when it is exactly 32 characters and equals the file's
            // MD5, ignoring case. Otherwise the file is deleted so it cannot be reused as a cached
            // installer.
            if (this.AutoUpdateParam.Md5 == null || this.AutoUpdateParam.Md5.Length != 32 || !string.Equals(TNDataConverter.GetFileMD5String(setupFilePath), this.AutoUpdateParam.Md5, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    System.IO.File.Delete(setupFilePath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                FrmMsg.ShowNormal("升级包校验失败,请稍后重试!");
                base.Close();
                return;
            }
            // A second copy of the verified bytes is written under another file name before setup
            // starts.
            if (!new TNFileTools().WriteFileCreate(string.Format("{0}{1}", TNAppParam.AppDataPath, "Synotec-Setup.exe"), this.m_buffer))
            {
                return;
            }
            this.StartSetup();
        }

        /// <summary>
        /// The prompt wording depends on whether a note sync is running. Yes saves notes, then
        /// exits and starts the updater with /setup. If saving fails, the error is shown, the setup
        /// file is offered for saving and the form stays open. No saves the file and closes, and
        /// any other answer does nothing.
        /// </summary>
        private void StartSetup()
        {
            string errorString = "";
            if (TNDataSync.S.IsSyncing)
            {
                errorString = "正在同步笔记!\r\n您是否要立即退出并安装新版本？\r\n\r\n点否将保存安装文件供您手动升级轻笔记!";
            }
            else
            {
                errorString = "升级包下载完毕，您是否要立即退出轻笔记并升级？\r\n点否将保存安装文件供您手动升级轻笔记!";
            }
            DialogResult dialogResult = FrmMsg.ShowYesNo(errorString, EFocusButton.like);
            if (dialogResult == DialogResult.Yes)
            {
                errorString = "";
                if (ValdeRixUtils.S.SaveNote(ref errorString))
                {
                    // Application.Exit returns to this method, so the updater is still started
                    // afterwards.
                    Application.Exit();
                    try
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = System.IO.Path.Combine(Application.StartupPath, "ZenvaNia.Update.exe"),
                            Arguments = "/setup"
                        });
                        return;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        return;
                    }
                }
                FrmMsg.ShowNormal(string.Format("{0}\r\n轻笔记停止退出！", errorString));
                this.SaveSetupFile();
                return;
            }
            else if (dialogResult == DialogResult.No)
            {
                this.SaveSetupFile();
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Records this revision in the user setting OffsetRevision before closing.
        /// </summary>
        private void btnOffset_Click(object sender, EventArgs e)
        {
            TNAppParam.UserSetting.OffsetRevision = this.AutoUpdateParam.NewRevision;
            base.Close();
        }

        /// <summary>
        /// Both buttons are disabled so a second download or a skip cannot start while this one
        /// runs. The browser then shows a waiting message instead of the change log.
        /// </summary>
        private void btnDownLoad_Click(object sender, EventArgs e)
        {
            this.btnDownLoad.Enabled = false;
            this.btnOffset.Enabled = false;
            if (this.webBrowser.Document != null)
            {
                this.webBrowser.Document.OpenNew(true);
            }
            if (this.webBrowser.Document == null)
            {
                this.webBrowser.DocumentText = string.Empty;
            }
            string bodyHtml = "正在后台下载升级包，请稍候……<br/><br/><br/>您可以先做其他的事情，下载完成后，轻笔记会提示您进行升级!";
            string changeLogHtmlDocument = string.Format("<HTML><BODY style = \"FONT-FAMILY:'Microsoft YaHei'; FONT-SIZE: '12px'; \" >{0}<br/><br/><br/><center><a href = \"http://www.notes-site.example\" target = \"_blank\">轻笔记官方网站</a></center></BODY></HTML>", bodyHtml);
            this.webBrowser.DocumentText = changeLogHtmlDocument;
            // A cached installer whose MD5 matches exactly skips the download, so the bar is
            // filled and setup starts at once.
            if (this.AutoUpdateParam.Md5.Length == 32 && TNDataConverter.GetFileMD5String(string.Format("{0}{1}", TNAppParam.AppDataPath, "ZenvaNia-Setup.exe")) == this.AutoUpdateParam.Md5)
            {
                this.progressBar.Value = this.progressBar.Maximum;
                this.StartSetup();
                return;
            }
            this.AsyncDownLoadFile();
        }

        private void btnMin_Click(object sender, EventArgs e)
        {
            base.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Without AutoUpdateParam the label and browser keep their designer defaults.
        /// </summary>
        private void FrmUpdate_Load(object sender, EventArgs e)
        {
            TNControlTools.SetIme(this);
            Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(string.Format("ZenvaNia.Client.ConfigFile.{0}", "logo_form.ico")));
            if (this.AutoUpdateParam != null)
            {
                this.lblRevision.Text = string.Format("轻笔记 可更新到 [{0}] 版本，更新日志如下：", this.AutoUpdateParam.NewRevision);
                if (this.webBrowser.Document == null)
                {
                    this.webBrowser.DocumentText = string.Empty;
                }
                string changeLogHtmlDocument = string.Format("<HTML><BODY style = \"FONT-FAMILY:'Microsoft YaHei'; FONT-SIZE: '12px'; \" >{0}<br/><br/><center><a href = \"http://www.notes-site.example\" target = \"_blank\">轻笔记官方网站</a></center></BODY></HTML>", this.AutoUpdateParam.ChangeLog);
                this.webBrowser.DocumentText = changeLogHtmlDocument;
            }
        }
    }
}
