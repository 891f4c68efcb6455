/*
 * Records audio into WAV files in the sound folder, lists the WAV and MP3 files found there in two
 * list views, plays them through the embedded media player, converts a WAV to MP3 on a background
 * worker, deletes files, and passes a file path to a caller-supplied callback. Two dictionaries
 * map file name to full path; each list item's Tag holds that name, so the dictionaries are the
 * lookup behind every list action. mLastSelectedItem is shared state: clicks and newly added files
 * set it, and the Play button and every context-menu action act on it. The recorder and both
 * dictionaries are created in the Load handler, and the other handlers use them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZenvaNia.Base.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.Base.WaveLib;
using ZenvaNia.Base.WinAPI;
using ZenvaNia.Base.TNService;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 录音机
    /// </summary>
    public partial class FrmSound : Form
    {
        #region private filed
        /// <summary>
        /// 录音处理
        /// </summary>
        private IWaveControl mWave;
        /// <summary>
        /// mp3转换配置参数
        /// </summary>
        private TNMp3WriterConfig mConfig;
        /// <summary>
        /// wav音频源
        /// </summary>
        private Dictionary<string, string> mDicWav;
        /// <summary>
        /// mp3音频源
        /// </summary>
        private Dictionary<string, string> mDicMp3;

        /// <summary>
        /// The item that the Play button and the context-menu actions act on. It is set by a right
        /// click or double click in either list and by a newly recorded or converted file, and
        /// cleared after a delete. Its Tag is a file name, and that name's extension decides which
        /// dictionary is searched.
        /// </summary>
        private ListViewItem mLastSelectedItem;

        #endregion


        #region public filed
        /// <summary>
        /// 添加附件至笔记
        /// </summary>
        public Action<string> AddAttachment;
        #endregion


        #region private property
        private string FileName
        {
            // Each read builds a new name from the current time: month and day, then hours,
            // minutes and seconds, then hundredths. For example, 14:05:09.37 contributes
            // "-140509-37". Two reads within the same hundredth of a second return the same name.
            get { return string.Format("录音{0}.wav",DateTime.Now.ToString("-MM月dd日-HHmmss-ff")); }
        }
        #endregion

        #region 构造函数
        public FrmSound()
        {
            // Only the controls are built here; the recorder and the file dictionaries are created
            // later, in the Load handler.
            InitializeComponent();
        }
        #endregion

        #region private methods

        /// <summary>
        /// 执行wav格式转换为mp3
        /// </summary>
        /// <returns>返回成功保存的文件名</returns>
        private object ConvertToMp3(BackgroundWorker worker, DoWorkEventArgs e, ref string strMsg)
        {
            // Runs on the background worker started by FrmTipPrompt, with the WAV path in
            // e.Argument. Returns the MP3 path on success and null on failure, with strMsg
            // describing the failure. The generic message set here stands for any failure path
            // that does not set its own text.
            strMsg = "未知错误，转换失败!";
            if (worker == null || e == null || e.Argument == null)
            {
                strMsg = "参数无效，转换失败!";
                return null;
            }
            string strWav = e.Argument.ToString();
            if (!File.Exists(strWav))
            {
                strMsg = "wav文件不存在!";
                return null;
            }
            // The MP3 is written next to the WAV with the same base name. Any existing file of
            // that name is deleted first, so a repeated conversion replaces it.
            string strMp3 = Path.ChangeExtension(strWav, ".mp3");
            if (File.Exists(strMp3))
            {
                File.Delete(strMp3);
            }
            WaveStream fReader = null;
            try
            {
                fReader = new WaveStream(strWav);
                // The encoder settings are built from the WAV's own format, so the encoder matches
                // the source's sample layout.
                mConfig = new TNMp3WriterConfig(fReader.Format);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                strMsg = "wav文件格式无效，转换失败!";
                if (fReader != null)
                {
                    // The reader is closed here because this path returns before the later finally
                    // block that would otherwise close it.
                    fReader.Close();
                }
                return null;
            }

            TNMp3Writer MP3Writer;
            try
            {
                MP3Writer = new TNMp3Writer(new FileStream(strMp3, FileMode.Create), mConfig);
                try
                {
                    // The buffer is sized to the writer's OptimalBufferSize, so each read hands
                    // the encoder a chunk of the size it prefers.
                    byte[] buffer = new byte[MP3Writer.OptimalBufferSize];
                    int b = 0;
                    int total = 0;
                    // read through whole source file
                    long fLength = fReader.Length;
                    while ((b = fReader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        MP3Writer.Write(buffer, 0, b);
                        total += b;
                        // The percentage is computed in long arithmetic so that total * 100 cannot
                        // overflow int. For example, 2,000,000 bytes read of 8,000,000 reports 25.
                        worker.ReportProgress((int)(total * 100L / fLength));
                    }
                }
                catch (Exception ex)
                {
                    // On a read or encode error, the exception text becomes the message. The
                    // finally block still closes both the writer and the reader before null is
                    // returned.
                    strMsg = ex.Message;
                    return null;
                }
                finally
                {
                    if (MP3Writer != null)
                        MP3Writer.Close();
                    if (fReader != null)
                        fReader.Close();
                }
            }
            catch (Exception ex)
            {
                // Reached when creating the output FileStream or the writer throws. The exception
                // text is reported to the caller.
                Console.WriteLine(ex.Message);
                strMsg = ex.Message;
                return null;
            }

            // Success is judged by the MP3 file existing after the writer has been closed.
            if (File.Exists(strMp3))
            {
                return strMp3;
            }
            else
            {
                return null;
            }
        }

        private void ReportProgress(int result,FrmTipPrompt frm)
        {
            // Assigned as the dialog's ReportHandler2 and fed the worker's percentage. For
            // example, 25 shows "已完成25%" in the dialog.
            frm.DialogTip = string.Format("已完成{0}%",result);
        }

        /// <summary>
        /// 指定的point是否在listView中
        /// </summary>
        /// <param name="po"></param>
        /// <returns></returns>
        private ListViewItem GetItemByPoint(Point po, ListView lv)
        {
            // Scans items in list order and returns the first one whose Bounds.ContainsHeight
            // accepts the point. Returns null when none does, for example after a click on empty
            // space.
            foreach (ListViewItem item in lv.Items)
            {
                if (item.Bounds.ContainsHeight(po))
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// 设置lv的items
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="lv"></param>
        private void SetLv(Dictionary<string, string> dic, ListView lv)
        {
            // Items are collected first and added with a single AddRange, and they are appended
            // after any items already in the list. The text is the file name plus its size in
            // kilobytes; for example, 51,200 bytes shows as "name.wav(50.00K)" under a two-decimal
            // N format.
            List<ListViewItem> list = new List<ListViewItem>();
            ListViewItem item = null;

            foreach (var kv in dic)
            {
                item = new ListViewItem();
                item.Text = string.Format("{0}({1}K)", kv.Key,(new FileInfo(kv.Value).Length / 1024.0).ToString("N"));
                item.Tag = kv.Key;//将key作为附件
                list.Add(item);
            }
            lv.Items.AddRange(list.ToArray());
            list.Clear();
        }

        private void PlaySound(string strFile)
        {
            // A missing file only produces a message, and the player keeps whatever it had loaded
            // before.
            if (!File.Exists(strFile))
            {
                FrmMsg.ShowNormal("文件不存在");
                return;
            }
            axPlayer.URL = strFile;
            btnMp3Resume.Enabled = true;
            txtFileNameMp3.Text = Path.GetFileName(strFile);
            // Assigning URL hands the file to the player. The player control is shown only for
            // .mp3 names, compared case-insensitively; for a WAV it stays hidden.
            axPlayer.Visible = strFile.EndsWith(".mp3", StringComparison.InvariantCultureIgnoreCase);
        }

        private void StopSound()
        {
            // Used by the Stop button.
            axPlayer.Ctlcontrols.stop();
        }

        private void SuspendSound()
        {
            // Used by the Pause button, which only pauses; its caption is never switched.
            axPlayer.Ctlcontrols.pause();
        }
        #endregion


        #region Event Implement

        #region Form Event
        private void FrmSound_Load(object sender, EventArgs e)
        {
            // The recorder is created here; the timer, button and closing handlers dereference
            // mWave and depend on this assignment.
            mWave = new TNWave();
            //处理录音异常的事件
            mWave.ErrorEvent += new ErrorEventHandle(wave_ErrorEvent);
            mWave.RecordQuality = Quality.High;
            txtName.Text = FileName;//设置文件名
            // The pause button stays disabled until a recording starts.
            btnWaveResume.Enabled = false;

            // The folder must exist before GetFiles scans it and before a recording is saved into
            // it.
            if (!Directory.Exists(TNAppParam.SoundPath))
            {
                Directory.CreateDirectory(TNAppParam.SoundPath);
            }
            mDicMp3 = new Dictionary<string, string>();
            mDicWav = new Dictionary<string, string>();
            // Only files directly in the folder are scanned. File names are unique within one
            // directory, so the Add calls cannot collide. The extension test is case-insensitive,
            // and files that are neither .wav nor .mp3 are ignored.
            var files = Directory.GetFiles(TNAppParam.SoundPath);
            string fileName = "";
            foreach (string item in files)
            {
                fileName = Path.GetFileName(item);
                if (fileName.EndsWith(".wav",StringComparison.OrdinalIgnoreCase))
                {
                    mDicWav.Add(fileName,item);
                }
                else if (fileName.EndsWith(".mp3",StringComparison.OrdinalIgnoreCase))
                {
                    mDicMp3.Add(fileName, item);
                }
            }

            SetLv(mDicWav, lvWav);
            SetLv(mDicMp3, lvMp3);
        }

        private void FrmSound_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the recorder so that recording ends with the form.
            mWave.Stop();
        }
        #endregion

        #region button Event
        private void btnWaveStart_Click(object sender, EventArgs e)
        {
            // The button's caption is the recording state: "开始" starts a recording, and any other
            // caption stops it.
            if ((sender as Control).Text.Trim() == "开始")
            {
                if (txtName.Text.Trim() == "")
                {
                    FrmMsg.ShowNormal("请输入文件名");
                    return;
                }
                //判断文件名是否合法
                txtName.Text = string.Join("", txtName.Text.Split(Path.GetInvalidFileNameChars()));

                // Before this step, invalid file-name characters are removed by splitting on them
                // and rejoining; for example, "a:b?.wav" becomes "ab.wav". The name is appended
                // directly to SoundPath and used as typed, so its extension comes from the text
                // box.
                mWave.SavedFile = string.Format("{0}{1}",TNAppParam.SoundPath,txtName.Text);
                (sender as Control).Text = "停止";
                //开始录音
                mWave.Start();
                //开启定时器
                timerSound.Start();
                // While recording, the name is locked and pausing is allowed.
                btnWaveResume.Enabled = true;
                txtName.ReadOnly = true;
                lblTip.Text = "开始录音";
            }
            else
            {
                (sender as Control).Text = "开始";
                txtName.ReadOnly = false;
                // If the pause button shows "恢复", the recording is suspended. It is resumed first
                // so that Stop is called on a recorder that is not suspended.
                if (btnWaveResume.Text == "恢复")
                {
                    mWave.Resume();
                }
                mWave.Stop();
                timerSound.Stop();
                // Only a saved file that exists on disk is listed. A new item also becomes
                // mLastSelectedItem, so the Play button plays it next.
                string savedFile = mWave.SavedFile;
                if ((savedFile!=null) && File.Exists(savedFile))
                {
                    string fileName = Path.GetFileName(savedFile);
                    // If a WAV of that name is already listed, only its path is refreshed. This
                    // avoids adding a second list entry.
                    if (mDicWav.ContainsKey(fileName))
                    {
                        mDicWav[fileName] = savedFile;
                    }
                    else
                    {
                        mDicWav.Add(fileName, savedFile);
                        ListViewItem item = new ListViewItem(string.Format("{0}({1}K)", fileName, (new FileInfo(savedFile).Length/1024.0).ToString("N")));
                        item.Tag = fileName;
                        lvWav.Items.Add(item);
                        mLastSelectedItem = item;
                    }
                }
                // Resets the controls for the next recording and gives it a fresh default name.
                btnWaveResume.Text = "暂停";
                btnWaveResume.Enabled = false;
                txtName.Text = FileName;
                lblTip.Text = "录音准备就绪";
            }
        }

        private void btnWaveResume_Click(object sender, EventArgs e)
        {
            // The caption records the state: "暂停" suspends and switches the caption to "恢复", which
            // the stop branch of the start button checks.
            if ((sender as Control).Text.Trim() == "暂停")
            {
                (sender as Control).Text = "恢复";
                mWave.Suspend();
            }
            else
            {
                (sender as Control).Text = "暂停";
                mWave.Resume();
            }
        }

        void wave_ErrorEvent(Exception e, string error)
        {
            // The recorder's error string is not displayed; only the exception's message is, and
            // only when an exception is supplied.
            if (e != null)
            {
                MessageBox.Show(e.Message);
            }
            // Restores the start and pause captions so that the next click on the start button
            // begins a new recording.
            btnWaveStart.Text = "开始";
            btnWaveResume.Text = "暂停";
            btnWaveResume.Enabled = false;
            txtName.Text = FileName;
        }
        #endregion

        #region  "录音时间书的定时器事件

        private void timerSound_Tick(object sender, EventArgs e)
        {
            // The designer sets a 1000 ms interval, so this refreshes the size and duration once a
            // second while recording.
            if (mWave == null)
            {
                return;
            }
            // Time parts are not zero-padded; for example, 1 hour 2 minutes 5 seconds shows as
            // "1:2:5".
            string strTip = string.Format("文件大小 {0}K || 时长 {1}:{2}:{3}",
                                          (mWave.RecordSize / 1024).ToString("N"), mWave.RecordTimeSpan.Hours, mWave.RecordTimeSpan.Minutes, mWave.RecordTimeSpan.Seconds);
            lblTip.Text = strTip;
        }
        #endregion

        #region MP3播放器事件
        private void btnMp3Stop_Click(object sender, EventArgs e)
        {
            StopSound();
        }
        private void btnMp3Resume_Click(object sender, EventArgs e)
        {
            SuspendSound();
        }
        #endregion

        private void btnMp3Play_Click(object sender, EventArgs e)
        {
            // The WAV dictionary is checked before the MP3 one. If the name is in neither, nothing
            // happens and no message is shown.
            if ( mLastSelectedItem!=null && mLastSelectedItem.Tag!= null)
            {
                string fileName = mLastSelectedItem.Tag.ToString();
                if (mDicWav.ContainsKey(fileName))
                {
                    PlaySound(mDicWav[fileName]);
                }else if (mDicMp3.ContainsKey(fileName))
                {
                    PlaySound(mDicMp3[fileName]);
                }
            }
            else
            {
                // The context-menu Play item also calls this handler with null arguments, which
                // are never read.
                FrmMsg.ShowNormal("请选择要播放的文件!");
            }
        }


        private void lvWav_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button==MouseButtons.Left)
            {
                // The selection is replaced even when the double click hits no item, so it can
                // become null.
                mLastSelectedItem = GetItemByPoint(e.Location,lvWav);
                if (mLastSelectedItem != null && mLastSelectedItem.Tag!=null && mDicWav.ContainsKey(mLastSelectedItem.Tag.ToString()))
                {
                    PlaySound(mDicWav[mLastSelectedItem.Tag.ToString()]);
                }
            }
        }

        private void lvWav_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                mLastSelectedItem = GetItemByPoint(e.Location,lvWav);
                if (mLastSelectedItem!=null)
                {
                    // The context menu is shared by both lists. The convert entry is shown only
                    // when the menu opens over the WAV list.
                    tsmConvert.Visible = true;
                    contextMenuStrip.Show(lvWav, e.Location);
                }
            }
        }

        private void lvMp3_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                mLastSelectedItem = GetItemByPoint(e.Location, lvMp3);
                if (mLastSelectedItem != null)
                {
                    // The convert entry is hidden for MP3 items.
                    tsmConvert.Visible = false;
                    contextMenuStrip.Show(lvMp3, e.Location);
                }
            }
        }

        private void lvMp3_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mLastSelectedItem = GetItemByPoint(e.Location, lvMp3);
                if (mLastSelectedItem != null && mLastSelectedItem.Tag != null && mDicMp3.ContainsKey(mLastSelectedItem.Tag.ToString()))
                {
                    PlaySound(mDicMp3[mLastSelectedItem.Tag.ToString()]);
                }
            }
        }

        private void tsmConvert_Click(object sender, EventArgs e)
        {
            if (mLastSelectedItem== null || mLastSelectedItem.Tag==null)
            {
                return;
            }
            string fileName = mLastSelectedItem.Tag.ToString();
            // Only names ending in .wav, compared case-insensitively, can be converted.
            if (!fileName.EndsWith(".wav",StringComparison.InvariantCultureIgnoreCase))
            {
                FrmMsg.ShowNormal("文件格式错误!");
                return;
            }
            string strWavFile = "";
            if (mDicWav.ContainsKey(fileName))
            {
                strWavFile = mDicWav[fileName];
            }
            else
            {
                FrmMsg.ShowNormal("未找到文件相应的文件，转换失败!");
                return;
            }
            using (FrmTipPrompt frmTip = new FrmTipPrompt())
            {
                frmTip.SetParam(ConvertToMp3, strWavFile, "转换中");
                frmTip.ReportHandler2 = ReportProgress;
                // ShowDialog blocks until the dialog closes; the dialog runs ConvertToMp3 on the
                // WAV path and shows progress through ReportProgress.
                frmTip.ShowDialog();
                RunWorkerCompletedEventArgs result = frmTip.CompletedResult;
                // A missing or cancelled result returns without any message.
                if (result == null || result.Cancelled) return;
                if (result.Result == null)
                {
                    // A null Result means ConvertToMp3 failed, and the dialog's Msg is shown.
                    FrmMsg.ShowNormal(frmTip.Msg);
                }else
                {
                    string newMp3File = result.Result.ToString();
                    string newFileName = Path.GetFileName(newMp3File);

                    // If an MP3 of that name is already listed, only its path is updated and no
                    // second list item is added.
                    if (mDicMp3.ContainsKey(newFileName))
                    {
                        mDicMp3[newFileName] = newMp3File;
                        return;
                    }
                    mDicMp3.Add(newFileName, newMp3File);
                    ListViewItem item = new ListViewItem(string.Format("{0}({1}K)", newFileName, (new FileInfo(newMp3File).Length / 1024.0).ToString("N")));
                    item.Tag = newFileName;
                    lvMp3.Items.Add(item);
                    mLastSelectedItem = item;
                }
            }
        }

        private void tsmPlay_Click(object sender, EventArgs e)
        {
            // Reuses the Play button handler, which acts on mLastSelectedItem.
            btnMp3Play_Click(null, null);
        }

        private void tsmDel_Click(object sender, EventArgs e)
        {
            if (mLastSelectedItem == null || mLastSelectedItem.Tag == null)
            {
                return;
            }
            string fileName = mLastSelectedItem.Tag.ToString();
            // The name's extension picks the dictionary, and any name not ending in .mp3 is
            // treated as a WAV.
            if (fileName.EndsWith(".mp3", StringComparison.InvariantCultureIgnoreCase))
            {
                if (mDicMp3.ContainsKey(fileName))
                {
                    try
                    {
                        if (File.Exists(mDicMp3[fileName]))
                        {
                            File.Delete(mDicMp3[fileName]);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is only logged. The entry and the list item are still
                        // removed, so the list and the dictionary stay in step even if the file
                        // stays on disk.
                        Console.WriteLine(ex.Message);
                    }
                    mDicMp3.Remove(fileName);
                    lvMp3.Items.Remove(mLastSelectedItem);
                    mLastSelectedItem = null;
                }
            }
            else
            {
                if (mDicWav.ContainsKey(fileName))
                {
                    try
                    {
                        if (File.Exists(mDicWav[fileName]))
                        {
                            File.Delete(mDicWav[fileName]);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    mDicWav.Remove(fileName);
                    lvWav.Items.Remove(mLastSelectedItem);
                    mLastSelectedItem = null;
                }
            }
        }

        private void tsmDleAll_Click(object sender, EventArgs e)
        {
            if (mLastSelectedItem == null || mLastSelectedItem.Tag == null)
            {
                return;
            }
            string fileName = mLastSelectedItem.Tag.ToString();
            // The selected item only decides which list is emptied. Every file in that list's
            // dictionary is deleted, not just the selected one.
            if (fileName.EndsWith(".mp3", StringComparison.InvariantCultureIgnoreCase))
            {
                foreach (var item in mDicMp3)
                {
                    try
                    {
                        if (File.Exists(item.Value))
                        {
                            File.Delete(item.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                // Entries are cleared after the loop because a dictionary cannot be modified while
                // it is being enumerated. Files that failed to delete are dropped from the list as
                // well.
                mDicMp3.Clear();
                lvMp3.Items.Clear();
            }
            else
            {
                foreach (var item in mDicWav)
                {
                    try
                    {
                        if (File.Exists(item.Value))
                        {
                            File.Delete(item.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                mDicWav.Clear();
                lvWav.Items.Clear();
            }
            mLastSelectedItem = null;
        }

        private void tsmAddAtt_Click(object sender, EventArgs e)
        {
            // Nothing happens unless a caller has set AddAttachment and an item is selected.
            if (AddAttachment != null && mLastSelectedItem!=null && mLastSelectedItem.Tag!=null)
            {
                string fileName = mLastSelectedItem.Tag.ToString();
                string strFile = "";
                if (fileName.EndsWith(".mp3", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (mDicMp3.ContainsKey(fileName))
                    {
                        strFile = mDicMp3[fileName];
                    }
                }
                else
                {
                    if (mDicWav.ContainsKey(fileName))
                    {
                        strFile = mDicWav[fileName];
                    }
                }
                // The resolved path must exist on disk before AddAttachment receives it as a full
                // path.
                if (!File.Exists(strFile))
                {
                    FrmMsg.ShowNormal("文件不存在!");
                    return;
                }
                AddAttachment(strFile);
            }
        }


        #endregion

    }
}
