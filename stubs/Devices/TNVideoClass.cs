// 代替 avicap32 摄像头封装 TNVideoClass：这里没有摄像头，每一帧是生成的测试图（色条加当前时间）。
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ZenvaNia.Base.Tools
{
    public class TNVideoClass
    {
        private readonly IntPtr mHwnd;
        private readonly Rectangle mRect;
        private Timer mTimer;

        public TNVideoClass(IntPtr hwnd, int x, int y, int w, int h)
        {
            mHwnd = hwnd;
            mRect = new Rectangle(x, y, w, h);
        }

        /// <summary>
        /// 开始预览：定时把新帧画到窗口上
        /// </summary>
        public void StartVideo()
        {
            mTimer = new Timer { Interval = 200 };
            mTimer.Tick += (s, e) => ShowFrame();
            mTimer.Start();
            ShowFrame();
        }

        public void StopVideo()
        {
            if (mTimer != null)
            {
                mTimer.Dispose();
                mTimer = null;
            }
        }

        /// <summary>
        /// 抓取当前帧并保存为位图文件
        /// </summary>
        public void Images(string file)
        {
            using (Bitmap bmp = GrabFrame())
            {
                bmp.Save(file, ImageFormat.Bmp);
            }
        }

        private void ShowFrame()
        {
            Control ctl = Control.FromHandle(mHwnd);
            if (ctl == null)
            {
                return;
            }
            Image old = ctl.BackgroundImage;
            ctl.BackgroundImage = GrabFrame();
            if (old != null)
            {
                old.Dispose();
            }
        }

        private Bitmap GrabFrame()
        {
            Color[] bars = { Color.White, Color.Yellow, Color.Cyan, Color.Lime, Color.Magenta, Color.Red, Color.Blue };
            Bitmap bmp = new Bitmap(mRect.Width, mRect.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                int w = mRect.Width / bars.Length + 1;
                for (int i = 0; i < bars.Length; i++)
                {
                    using (SolidBrush sb = new SolidBrush(bars[i]))
                    {
                        g.FillRectangle(sb, i * w, 0, w, mRect.Height);
                    }
                }
                using (Font font = new Font(FontFamily.GenericSansSerif, 20))
                {
                    g.DrawString(DateTime.Now.ToString("HH:mm:ss.ff"), font, Brushes.Black, 10, mRect.Height - 40);
                }
            }
            return bmp;
        }
    }
}
