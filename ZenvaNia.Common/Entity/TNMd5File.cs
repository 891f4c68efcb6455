using System.Security.Cryptography;

namespace ZenvaNia.Common.Entity
{
    public class TNDataExportNote
    {
        /// <summary>
        /// a note's local id
        /// </summary>
        public long NoteLocalId;

        /// <summary>
        /// a note's title
        /// </summary>
        public string Title;

        /// <summary>
        /// a note's filename
        /// </summary>
        public string FileName;
        /// <summary>
        /// create time
        /// </summary>
        public long CreateTime;
        /// <summary>
        /// last update time
        /// </summary>
        public long LastUpdate;
        /// <summary>
        /// a note's attachments
        /// </summary>
        public System.Collections.Generic.List<TNDataExportAtt> AttList;

        /// <summary>
        /// Defaults are -1 for the id, a placeholder title and file name, and zero for both times,
        /// which marks fields that were never filled.
        /// </summary>
        public TNDataExportNote()
        {
            this.NoteLocalId = -1;
            this.Title = "无标题";
            this.FileName = "无标题";
            this.CreateTime = 0;
            this.LastUpdate = 0;
            // Starts empty rather than null, so callers can add attachments straight away.
            this.AttList = new System.Collections.Generic.List<TNDataExportAtt>();
        }
    }

    public class TNDataExportAtt
    {
        /// <summary>
        /// an attachment's local id
        /// </summary>
        public long AttLocalId;
        /// <summary>
        /// a note's attachment's name
        /// </summary>
        public string AttName;
        /// <summary>
        /// the attachment's filename for save an attachment
        /// </summary>
        public string FileName;
        /// <summary>
        /// md5 - to compare the file
        /// </summary>
        public string Md5;

        public TNDataExportAtt()
        {
            // -1 marks an attachment with no local id yet.
            this.AttLocalId = -1;
            this.AttName = "无名称";
            this.FileName = "无名称";
            // Default hash used until the attachment's real file hash is set; comparisons made
            // before that see this fixed value.
            this.Md5 = "D41D8CD98F00B204E9800998ECF8427E";
        }
    }
}
