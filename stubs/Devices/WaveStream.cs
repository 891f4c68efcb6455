// 代替 WaveLib 的 WaveStream（读取 WAV 文件的格式与采样）：由 NAudio 的 WaveFileReader 完成。
using NAudio.Wave;

namespace ZenvaNia.Base.WaveLib
{
    public class WaveStream : WaveFileReader
    {
        public WaveStream(string fileName) : base(fileName)
        {
        }

        public WaveFormat Format
        {
            get { return WaveFormat; }
        }
    }
}
