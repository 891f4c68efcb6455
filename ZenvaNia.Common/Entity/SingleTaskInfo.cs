/*
 * Tracks sub-task IDs, each with a done flag, and hands out the next one still marked false.
 */
using System.Collections.Generic;

namespace ZenvaNia.Common.Entity
{ 
    public class SingleTaskInfo
    {   
        /// <summary>
        /// 子任务清单
        /// </summary>
        public Dictionary<long, bool> TaskList;

        public long CurrentTaskId; 

        public ETaskType TaskType;

        public SingleTaskInfo()
        {
            TaskList = new Dictionary<long, bool>();
            // -1 means no task; GetNextTask returns the same value when nothing is pending.
            CurrentTaskId = -1;
            TaskType = ETaskType.SyncSingleNote;
        }

        /// <summary>
        /// 获取下一个任务的ID
        /// </summary>
        /// <returns>下一个任务的ID</returns>
        public long GetNextTask()
        {
            //查找未执行的任务ID
            foreach (var temp in TaskList)
            {
                // Returns the first false entry in dictionary enumeration order. Nothing in this
                // class sets a flag to true.
                if(!temp.Value)
                    return temp.Key;
            }

            return -1;
        }

        /// <summary>
        /// 增加任务
        /// </summary>
        /// <param name="taskId"></param>
        public void AddTask(long taskId)
        {
            // A duplicate ID is ignored and keeps its current flag.
            if (!TaskList.ContainsKey(taskId))
                TaskList.Add(taskId, false);
        } 
    }
}
