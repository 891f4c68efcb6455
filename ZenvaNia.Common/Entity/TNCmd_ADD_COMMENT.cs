/*
 * Builds an "ADD_COMMENT" command, reading the target note id from the comment's ExpandObject as
 * text.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNCmd_ADD_COMMENT
    {
        public string CMD;

        public long NOTE_ID;
        public string COMMENT_CONTENT;


        public TNCmd_ADD_COMMENT(TNDataComment comment)
        {
            CMD = "ADD_COMMENT";
            // If the trimmed text is not a valid long, TryParse leaves NOTE_ID at 0.
            long.TryParse((comment.ExpandObject as string).Trim(), out NOTE_ID);
            COMMENT_CONTENT = comment.Content;
        }
    }
}
