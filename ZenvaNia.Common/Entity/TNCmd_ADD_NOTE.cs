/*
 * Serializable command tagged "ADD_NOTE" that carries a note id and its attachment count
 * unchanged.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNCmd_ADD_NOTE
    {
        public string CMD;
        public long NOTE_ID;
        public int ATT_COUNT;
        public TNCmd_ADD_NOTE(long noteId, int attCount)
        {
            CMD = "ADD_NOTE";
            NOTE_ID = noteId;
            ATT_COUNT = attCount;
        }

    }
}
