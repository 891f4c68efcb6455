/*
 * Holds one queued sync command: its command and top command, data type, local and server ids, an
 * optional category and an extra object, plus a finished flag and a result code. The ids, types
 * and data type are readonly; Cat, Finished, Result and ExpandObject can be changed while the task
 * sits in a queue. The queues in TNDataSync compare these fields to reject duplicates and to pick
 * the next task to run.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 同步任务类，用于队列
    /// </summary>
    public class TNTaskInfo
    {
        /// <summary>
        /// CmdType, LocalId and Id together make the key that AddTask and AddHttpTask use to reject
        /// a duplicate of a task that is still unfinished.
        /// </summary>
        private readonly ECmdType m_CmdType;
        /// <summary>
        /// AllowBreakTask never interrupts a task whose top command is User_Upload_Single_Note, and
        /// the offset list's Find overloads match on this value.
        /// </summary>
        private readonly ECmdType m_TopCmdType;
        private readonly long m_LocalId;
        private readonly long m_Id;
        private TNDataCategory m_Cat;

        /// <summary>
        /// Stays None for tasks built by the first two constructors.
        /// </summary>
        private readonly ETNDataType m_DataType;

        /// <summary>
        /// Once true, GetNextTask skips the task and AddTask accepts a new task with the same key.
        /// The task itself stays in the list until ClearTask.
        /// </summary>
        private bool m_Finished;
        private int m_Result;

        /// <summary>
        /// Find(TNCmd_SYNC_NOTE, phase) reads this as a TNCmd_SYNC_NOTE and skips the entry when it
        /// holds any other type.
        /// </summary>
        private Object m_ExpandObject;

        /// <summary>
        /// These constructors set LocalId and Id to -1, so every such task with the same CmdType
        /// counts as a duplicate in AddTask.
        /// </summary>
        public TNTaskInfo(ECmdType type, ECmdType topCmdType)
        {
            m_CmdType = type;
            m_TopCmdType = topCmdType;
            this.m_ExpandObject = null;

            m_DataType = ETNDataType.None;
            m_LocalId = -1;
            m_Id = -1;
            m_Cat = null;
            m_Finished = false;
            // -999 means no result has been set yet.
            m_Result = -999;
        }

        /// <summary>
        /// Uses the same defaults as the two-argument constructor but keeps obj as ExpandObject.
        /// </summary>
        public TNTaskInfo(ECmdType type, ECmdType topCmdType, Object obj)
        {
            m_CmdType = type;
            m_TopCmdType = topCmdType;
            this.m_ExpandObject = obj;

            m_DataType = ETNDataType.None;
            m_LocalId = -1;
            m_Id = -1;
            m_Cat = null;
            m_Finished = false;
            m_Result = -999;
        }

        /// <summary>
        /// DataType and ids are fixed at construction; only Cat, Finished, Result and
        /// ExpandObject can change later.
        /// </summary>
        public TNTaskInfo(ECmdType type, ECmdType topCmdType, ETNDataType dataType, long localId = -1, long id = -1, TNDataCategory cat = null, Object obj = null)
        {
            m_CmdType = type;
            m_TopCmdType = topCmdType;
            m_LocalId = localId;
            m_Id = id;
            m_Cat = cat;
            m_ExpandObject = obj;

            m_DataType = dataType;
            m_Finished = false;
            m_Result = -999;
        }

        public ECmdType CmdType
        {
            get
            {
                return m_CmdType;
            }
        }

        public ECmdType TopCmdType
        {
            get
            {
                return m_TopCmdType;
            }
        }

        public long LocalId
        {
            get
            {
                return m_LocalId;
            }
        }

        public long Id
        {
            get
            {
                return m_Id;
            }
        }

        public TNDataCategory Cat
        {
            get
            {
                return m_Cat;
            }
            set
            {
                m_Cat = value;
            }
        }

        /// <summary>
        /// 标识数据类型：Person Colleague
        /// </summary>
        public ETNDataType DataType
        {
            get
            {
                return m_DataType;
            }
        }

        public bool Finished
        {
            get
            {
                return m_Finished;
            }
            set
            {
                m_Finished = value;
            }
        }

        public int Result
        {
            get
            {
                return m_Result;
            }
            set
            {
                m_Result = value;
            }
        }

        public Object ExpandObject
        {
            get
            {
                return m_ExpandObject;
            }
            set
            {
                m_ExpandObject = value;
            }
        }
    }
}
