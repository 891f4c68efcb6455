namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 导出日志：Result 0 表示导出开始，1 表示导出结束
    /// </summary>
    public class TNDataExportLog
    {
        /// <summary>
        /// 导出笔记（0），导出笔记和附件（1）
        /// </summary>
        public int Type = 0;

        public int Result = -1;

        public int ExportNoteNum = 0;

        public int ExportAttNum = 0;

        public int ErrorTimes = 0;

        /// <summary>
        /// 输出的日志
        /// </summary>
        public string OutputLog = "";
    }
}
