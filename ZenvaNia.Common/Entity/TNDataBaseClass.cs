/*
 * Defines two serializable command objects whose public fields carry a command name and the
 * revision the client already holds, for a sync request. One is built from a note and asks for its
 * comments, capped at 100 per request; the other carries a user-level revision.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    #region note

    [Serializable]
    public class TNCmd_SYNC_COMMENT
    {
        #region
        public string CMD;
        public Int64 NOTE_ID;
        public Int64 REVISION;
        public int MAX_COUNT;
        #endregion

        public TNCmd_SYNC_COMMENT(TNDataNote note)
        {
            this.CMD = "SYNC_COMMENT";
            this.NOTE_ID = note.NoteId;
            this.REVISION = note.Revision;
            // The cap is fixed here rather than passed in, so every comment sync request built
            // this way asks for at most 100 items.
            this.MAX_COUNT = 100;
        }
    }

    #endregion


    #region sync

    [Serializable]
    public class TNCmd_SYNC_USER
    {
        #region
        public string CMD;
        public long REVISION;
        #endregion

        public TNCmd_SYNC_USER(long revision)
        {
            this.CMD = "SYNC_USER";
            this.REVISION = revision;
        }
    }

    #endregion
}
