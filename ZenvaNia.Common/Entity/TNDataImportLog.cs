/*
 * Holds the counts and outcome of one data import. Result starts at -1, so a log counts as failed
 * until a caller sets it to 1.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    public class TNDataImportLog
    {
        /// <summary>
        /// 操作 全局（-1）从前的版本开始，本地导入（0），过滤规则（1），web（2）
        /// </summary>
        public int Type = 0;

        public int ImportNoteNum = 0;

        public int ImportAttNum = 0;

        private int mErrorTimes = 0;

        public int ErrorTimes
        {
            get
            {
                return mErrorTimes;
            }
            set
            {
                mErrorTimes = value;
            }
        }

        ///<summary>
        ///操作结果 1 成功  -1 失败
        /// </summary>
        public int Result = -1;

        /// <summary>
        /// 执行结果
        /// </summary>
        public string Msg = "";

        /// <summary>
        /// 输出的日志
        /// </summary>
        public string OutputLog = "";

    }
}
