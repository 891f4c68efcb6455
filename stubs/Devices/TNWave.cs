// 代替 winmm waveIn 录音服务 TNWave：这里没有录音设备，停止时按录下的时长写入一个静音的 WAV 文件。
using System;
using System.Diagnostics;
using NAudio.Wave;

namespace ZenvaNia.Base.TNService
{
    public delegate void ErrorEventHandle(Exception e, string error);

    public enum Quality
    {
        High
    }

    public interface IWaveControl
    {
        event ErrorEventHandle ErrorEvent;
        Quality RecordQuality { get; set; }
        string SavedFile { get; set; }
        long RecordSize { get; }
        TimeSpan RecordTimeSpan { get; }
        void Start();
        void Stop();
        void Suspend();
        void Resume();
    }

    public class TNWave : IWaveControl
    {
        private readonly Stopwatch mWatch = new Stopwatch();
        private bool mRecording;

        public event ErrorEventHandle ErrorEvent;

        public Quality RecordQuality { get; set; }

        public string SavedFile { get; set; }

        private WaveFormat Format
        {
            get { return new WaveFormat(44100, 16, 2); }
        }

        public TimeSpan RecordTimeSpan
        {
            get { return mWatch.Elapsed; }
        }

        public long RecordSize
        {
            get { return (long)(mWatch.Elapsed.TotalSeconds * Format.AverageBytesPerSecond) / Format.BlockAlign * Format.BlockAlign; }
        }

        public void Start()
        {
            mWatch.Reset();
            mWatch.Start();
            mRecording = true;
        }

        public void Suspend()
        {
            mWatch.Stop();
        }

        public void Resume()
        {
            if (mRecording)
            {
                mWatch.Start();
            }
        }

        public void Stop()
        {
            if (!mRecording)
            {
                return;
            }
            mWatch.Stop();
            mRecording = false;
            try
            {
                using (WaveFileWriter writer = new WaveFileWriter(SavedFile, Format))
                {
                    byte[] silence = new byte[Format.AverageBytesPerSecond];
                    for (long left = RecordSize; left > 0; left -= silence.Length)
                    {
                        writer.Write(silence, 0, (int)Math.Min(left, silence.Length));
                    }
                }
            }
            catch (Exception ex)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(ex, ex.Message);
                }
            }
        }
    }
}
