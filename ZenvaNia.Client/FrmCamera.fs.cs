/*
 * Drives a camera capture window: a live preview is drawn into the picture box, and a click on the
 * capture button copies the form's options into fields, then takes one photo or a burst,
 * optionally after a delay. Two timers carry the delay and the burst steps. The capture button's
 * back color is set to the color of one of the state labels to show delay, capture in progress, or
 * done. Each capture passes through a temporary file and ends in the attachment callback, the
 * clipboard, or a JPEG in the chosen folder.
 */
using ZenvaNia.Common.Entity;
using ZenvaNia.Base.Tools;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 拍照
    /// </summary>
    public partial class FrmCamera : Form
    {
        /// <summary>
        /// 0 means a single shot and 1 means a burst.
        /// </summary>
        int mPlayMode = 0;
        bool mPlayPreTime = false;
        int mPreTime = 1;
        int mPlayMoreTimes = 2;
        /// <summary>
        /// Count of images saved in the current run; it also numbers the file names, starting at 0.
        /// </summary>
        int mCurrentPalyMoreTimes = 0;
        /// <summary>
        /// Set once per click, so every shot of a burst carries the same timestamp in its name.
        /// </summary>
        DateTime mCurrentTime = DateTime.Now;
        /// <summary>
        /// Index into combSpeed; the burst interval is 1000 / (10 - index) ms.
        /// </summary>
        int mPlayMoreSpeed = 0;
        /// <summary>
        /// 0 saves through SaveImageToAttachment, 1 to the clipboard, 2 to a JPEG file under
        /// mImagePath.
        /// </summary>
        int mSaveImgMode = 0;
        string mImagePath;
        public ZenvaNia.Common.Tools.Action<Image, string> SaveImageToAttachment;
        TNVideoClass mVideo;

        public FrmCamera()
        {
            InitializeComponent();
            // The preview is drawn into the picture box's window handle at its full size, so pic
            // must already exist, which InitializeComponent ensures.
            mVideo = new TNVideoClass(pic.Handle, 0, 0, pic.Width, pic.Height);
        }
        /// <summary>
        /// 获取当前图像
        /// </summary>
        /// <returns></returns>
        Image GetImage()
        {
            if (null != mVideo)
            {
                if (!System.IO.Directory.Exists(TNAppParam.TempPath))
                {
                    System.IO.Directory.CreateDirectory(TNAppParam.TempPath);
                }
                // The capture is written to disk and read back; a missing or empty file makes this
                // method return null.
                mVideo.Images(TNAppParam.TempImgFile);
                if (System.IO.File.Exists(TNAppParam.TempImgFile))
                {
                    System.IO.FileInfo info = new System.IO.FileInfo(TNAppParam.TempImgFile);
                    if (info.Length > 0)
                    {
                        Image rsImg = null;
                        try
                        {
                            using (Image fileImg = Image.FromFile(TNAppParam.TempImgFile))
                            {
                                // Copying into a new Bitmap lets fileImg be disposed, which
                                // releases the lock Image.FromFile holds on the temp file so the
                                // next capture can overwrite it.
                                rsImg = new Bitmap(fileImg);
                            }
                        }
                        catch (Exception err)
                        {
                            Console.WriteLine(err.Message);
                        }
                        return rsImg;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        private void GetParam()
        {
            mPlayMode = rBtnPlaySingle.Checked ? 0 : 1;
            mPlayPreTime = chkPreTime.Checked;
            // Combo indexes map to values: combPreTime index 4 gives 5 seconds, and combTimes
            // index 1 gives 3 images.
            mPreTime = combPreTime.SelectedIndex + 1;
            mPlayMoreTimes = combTimes.SelectedIndex + 2;
            mCurrentPalyMoreTimes = 0;
            mCurrentTime = DateTime.Now;
            mPlayMoreSpeed = combSpeed.SelectedIndex;
            if (rBtnSaveAtt.Checked)
            {
                mSaveImgMode = 0;
            }
            else if (rBtnSaveMemory.Checked)
            {
                mSaveImgMode = 1;
            }
            else
                mSaveImgMode = 2;
        }
        /// <summary>
        /// 保存图像
        /// </summary>
        void SaveImage()
        {
            if (mCurrentPalyMoreTimes > mPlayMoreTimes)
            {
                return;
            }
            btnPlay.BackColor = lblPlay.BackColor;
            Image img = GetImage();
            // Returning here leaves the counter unchanged, so during a burst the next tick tries
            // the same shot again.
            if (null == img)
                return;
            // The first shot of a burst ends in -0, the next in -1, and so on, all with the
            // click's timestamp.
            string imgName = string.Format("拍照{0}-{1}.jpg", mCurrentTime.ToString("yyyyMMdd-HHmmss-ff"), mCurrentPalyMoreTimes);
            try
            {
                if (0 == mSaveImgMode)
                {
                    if (SaveImageToAttachment != null)
                        SaveImageToAttachment(img, imgName);
                }
                else if (1 == mSaveImgMode)
                {
                    Clipboard.SetImage(img);
                }
                else
                    img.Save(System.IO.Path.Combine(mImagePath, imgName), ImageFormat.Jpeg);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
            // The attachment handler keeps the image, and Mono's clipboard renders it only when
            // pasted, so only an image saved to a file is released here.
            if (2 == mSaveImgMode)
                img.Dispose();
            mCurrentPalyMoreTimes++;
        }
        /// <summary>
        /// 拍照
        /// </summary>
        void Play()
        {
            SaveImage();
            if (1 == mPlayMode)
            {
                // With the default speed index 5 the interval is 1000 / 5 = 200 ms; index 0 gives
                // 100 ms and index 9 gives 1000 ms. The first shot was already saved above, so the
                // timer only adds the rest.
                timerPlayMore.Interval = 1000 / (10 - mPlayMoreSpeed);
                timerPlayMore.Enabled = true;
            }
            else
                btnPlay.BackColor = lblPlayOver.BackColor;
        }
        /// <summary>
        /// 预拍照
        /// </summary>
        void PrePlay()
        {
            btnPlay.BackColor = lblPreTime.BackColor;
            timerPreTime.Interval = mPreTime * 1000;
            timerPreTime.Enabled = true;
        }
        private void btnPlay_Click(object sender, EventArgs e)
        {
            GetParam();
            if (mPlayPreTime)
            {
                PrePlay();
            }
            else
            {
                Play();
            }
        }

        private void timerPreTime_Tick(object sender, EventArgs e)
        {
            // Disabled first so the delay fires only once.
            timerPreTime.Enabled = false;
            Play();
        }

        private void timerPlayMore_Tick(object sender, EventArgs e)
        {
            // With 3 images requested, Play saved number 0 and two ticks save 1 and 2; the tick
            // after that stops the timer and shows the done color.
            if (mCurrentPalyMoreTimes < mPlayMoreTimes)
            {
                SaveImage();
            }
            else
            {
                timerPlayMore.Enabled = false;
                btnPlay.BackColor = lblPlayOver.BackColor;
            }
        }

        private void FrmCamera_Load(object sender, EventArgs e)
        {
            mVideo.StartVideo();
            combPreTime.SelectedIndex = 4;
            combSpeed.SelectedIndex = 5;
            combTimes.SelectedIndex = 1;
            mImagePath = TNAppParam.UserSetting.LastSelectedPath;
            // Trailing backslashes are cut so the last segment is the folder name: a path ending
            // in \Photos\ shows Photos.
            mImagePath = mImagePath.TrimEnd(char.Parse("\\"));
            txtPath.Text = mImagePath.Substring(mImagePath.LastIndexOf("\\") + 1);
        }

        private void FrmCamera_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the preview started in Load.
            mVideo.StopVideo();
        }

        private void rBtnPlayMore_CheckedChanged(object sender, EventArgs e)
        {
            gBoxPlayMoreParam.Enabled = rBtnPlayMore.Checked;
            // Clipboard saving is unavailable in burst mode, and if it was chosen, attachment mode
            // takes its place; the handler also runs on uncheck, enabling the clipboard option
            // again.
            rBtnSaveMemory.Enabled = !rBtnPlayMore.Checked;
            if (rBtnSaveMemory.Checked)
            {
                rBtnSaveMemory.Checked = false;
                rBtnSaveAtt.Checked = true;
            }
        }
        /// <summary>
        /// 设定路径
        /// </summary>
        private void btnSelectPath_Click(object sender, EventArgs e)
        {
            var dlg = new FolderBrowserDialog();
            dlg.SelectedPath = TNAppParam.UserSetting.LastSelectedPath;
            if (DialogResult.OK == dlg.ShowDialog())
            {
                // Writing the choice back to the user setting makes it the starting folder the
                // next time the form loads or this dialog opens.
                TNAppParam.UserSetting.LastSelectedPath = dlg.SelectedPath;
                mImagePath = dlg.SelectedPath;
                mImagePath = mImagePath.TrimEnd(char.Parse("\\"));
                txtPath.Text = mImagePath.Substring(mImagePath.LastIndexOf("\\") + 1);
            }
        }
    }
}
