/*
 * Plain data holder for a conflict between two note local ids, with conflict content, solve
 * method, phase and message fields; the constructor uses -1 as the unset value for ConflictId,
 * NoteLocalIdA and SolveMethod.
 */
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 冲突信息
    /// </summary>
    public class TNNoteConflictInfo
    {
        private bool isConflict;
        public long ConflictId;
        public long NoteLocalIdA;
        public long NoteLocalIdB;
        public int ConflictContent;
        public int SolveMethod;
        public int BackPhase;
        public string ConflictMsg;

        public bool IsConflict
        {
            get
            {
                return isConflict;
            }

            set
            {
                isConflict = value;
            }
        }

        public TNNoteConflictInfo()
        {
            // NoteLocalIdB, ConflictContent and BackPhase are not set here and stay at their
            // default 0.
            IsConflict = false;
            ConflictId = -1;
            NoteLocalIdA = -1;
            SolveMethod = -1;
            ConflictMsg = "";
        }
    }
}
