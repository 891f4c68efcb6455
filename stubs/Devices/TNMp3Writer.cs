// 代替 lame_enc MP3 编码器的封装 TNMp3Writer：这里没有编码器，收到的采样原样写入输出流。
using System.IO;
using NAudio.Wave;

namespace ZenvaNia.Base.WinAPI
{
    public class TNMp3WriterConfig
    {
        public TNMp3WriterConfig(WaveFormat format)
        {
            Format = format;
        }

        public WaveFormat Format { get; private set; }
    }

    public class TNMp3Writer
    {
        private readonly Stream mStream;

        public TNMp3Writer(Stream output, TNMp3WriterConfig config)
        {
            mStream = output;
            OptimalBufferSize = config.Format.AverageBytesPerSecond;
        }

        public int OptimalBufferSize { get; private set; }

        public void Write(byte[] buffer, int index, int count)
        {
            mStream.Write(buffer, index, count);
        }

        public void Close()
        {
            mStream.Close();
        }
    }
}
