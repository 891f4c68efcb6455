// 代替 Windows Media Player ActiveX 控件（AxWMPLib）：Mono 不能承载 ActiveX，这里也没有放音设备；
// 控件记下要播放的文件和播放状态，并把它们显示出来。
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private string mUrl;

        public AxWindowsMediaPlayer()
        {
            Ctlcontrols = new PlayerControls(this);
        }

        public AxHost.State OcxState { get; set; }

        public PlayerControls Ctlcontrols { get; private set; }

        public string PlayState { get; internal set; }

        /// <summary>
        /// 设置文件即开始播放
        /// </summary>
        public string URL
        {
            get { return mUrl; }
            set
            {
                mUrl = value;
                PlayState = "播放";
                Invalidate();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mUrl != null)
            {
                TextRenderer.DrawText(e.Graphics, string.Format("{0} {1}", PlayState, Path.GetFileName(mUrl)), Font, ClientRectangle, ForeColor);
            }
        }
    }

    public class PlayerControls
    {
        private readonly AxWindowsMediaPlayer mPlayer;

        internal PlayerControls(AxWindowsMediaPlayer player)
        {
            mPlayer = player;
        }

        /// <summary>
        /// The real control stops or pauses playback; here stop() and pause() only change the
        /// PlayState caption and repaint.
        /// </summary>
        public void stop()
        {
            mPlayer.PlayState = "停止";
            mPlayer.Invalidate();
        }

        public void pause()
        {
            mPlayer.PlayState = "暂停";
            mPlayer.Invalidate();
        }
    }
}
