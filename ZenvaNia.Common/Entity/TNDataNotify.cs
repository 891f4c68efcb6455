/*
 * Carries one progress or status notice: a notify type, an optional data type, task counts, a redo
 * count, a percentage and a message. The counts, redo count and data type are set only by a
 * constructor and are read-only afterwards. The percentage, its min and max values, the notify
 * type and the message can still be set later.
 */
namespace ZenvaNia.Common.Entity
{
    public class TNDataNotify
    {
        int m_MinPercen;
        /// <summary>
        /// MinPercen and MaxPercen are stored exactly as given, without the clamping that Percen
        /// applies.
        /// </summary>
        public int MinPercen
        {
            get { return m_MinPercen; }
            set { m_MinPercen = value; }
        }
        int m_MaxPercen;
        public int MaxPercen
        {
            get { return m_MaxPercen; }
            set { m_MaxPercen = value; }
        }
        int m_TotalTaskCount;
        public int TotalTaskCount
        {
            get { return m_TotalTaskCount; }
        }

        int m_FinishedTaskCount;
        public int FinishedTaskCount
        {
            get { return m_FinishedTaskCount; }
        }

        int m_RedoTimes;
        public int RedoTimes
        {
            get { return m_RedoTimes; }
        }

        ENotifyType m_NotifyType;
        public ENotifyType NotifyType
        {
            get { return m_NotifyType; }
            set { m_NotifyType = value; }
        }

        ETNDataType m_DataType = ETNDataType.None;
        public ETNDataType DataType
        {
            get { return m_DataType; }
        }

        int m_Percen;
        public int Percen
        {
            get { return m_Percen; }
            // Clamps to the range 1 to 99. For example, 150 or 100 becomes 99, 0 or -5 becomes 1,
            // and 42 stays 42.
            set
            {
                m_Percen = value;
                if (m_Percen >= 100)
                {
                    m_Percen = 99;
                    return;
                }
                if (m_Percen <= 0)
                {
                    m_Percen = 1;
                }
            }
        }

        string m_Msg;
        public string Msg
        {
            get { return m_Msg; }
            set { m_Msg = value; }
        }

        public TNDataNotify(ENotifyType notify, ETNDataType dataType = ETNDataType.None, int redoTimes=0
            , int total =1, int finished=1)
        {
            m_NotifyType = notify;
            m_DataType = dataType;
            m_RedoTimes = redoTimes;
            // A total of zero or less becomes 1, and finished is then capped at that total. For
            // example, total 0 with finished 3 gives 1 of 1.
            if (total <= 0)
            {
                total = 1;
            }
            if (finished > total)
            {
                finished = total;
            }
            m_TotalTaskCount = total;
            m_FinishedTaskCount = finished;
        }

        public TNDataNotify(ENotifyType notify, string msg)
        {
            m_NotifyType = notify;
            m_DataType = ETNDataType.None;
            m_RedoTimes = 0;
            // A message-only notice counts as one task that is already finished.
            m_TotalTaskCount = 1;
            m_FinishedTaskCount = 1;
            m_Msg = msg;
        }
    }
}
