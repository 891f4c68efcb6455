/*
 * Defines the serializable SET_REMIND_TIME request, which carries the reminder time as a long.
 */
using System;

namespace ZenvaNia.Common.Entity
{
        [Serializable]
    public class TNCmd_SET_REMIND_TIME
    {
        public string CMD;
        public long REMIND_TIME;
        public TNCmd_SET_REMIND_TIME(long time)
        {
            CMD = "SET_REMIND_TIME";
            REMIND_TIME = time;
        }
    }

}
