/*
 * Holds the retry state of a sync run: a redo flag, the current redo count and the maximum, which
 * defaults to 3. The class only stores these values and does not compare the count with the
 * maximum; TNDataSync.Reset replaces the instance with a fresh one.
 */
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 重新同步信息
    /// </summary>
    public class TNSyncRedoInfo
    {
        //是否重新同步
        private bool m_IsRedo;
        //当前重新同步次数
        private int m_CurrentRedoIndex;
        //最大重新同步次数
        private int m_MaxRedoNum;

        public int CurrentRedoIndex
        {
            get
            {
                return m_CurrentRedoIndex;
            }
            set
            {
                m_CurrentRedoIndex = value;
            }
        }

        public bool IsRedo
        {
            get
            {
                return m_IsRedo;
            }
            set
            {
                m_IsRedo = value;
                // The log reads CurrentRedoIndex and MaxRedoNum at the moment IsRedo becomes true,
                // so update the index first if the log should show the new count; setting false
                // logs nothing.
                if (TNAppParam.Debug)
                {
                    if (value)
                    {
                        new TNUtils().WriteLog(string.Format(" [REDO]  CurrentRedoIndex:{0}  MaxRedoNum:{1}", CurrentRedoIndex, MaxRedoNum), ELogType.TAG);
                    }
                }
            }
        }

        public int MaxRedoNum
        {
            get
            {
                return m_MaxRedoNum;
            }
            set
            {
                m_MaxRedoNum = value;
            }
        }

        public TNSyncRedoInfo()
        {
            IsRedo = false;
            MaxRedoNum = 3;
            CurrentRedoIndex = 0;
        }
    }
}
