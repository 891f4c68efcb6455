using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Security.Cryptography;
using SHDocVw;

namespace ZenvaNia.HtmlEditor
{
    /// <summary>
    /// Carries the event kind plus a tag whose type depends on the event, such as a string list for
    /// stylesheet lookup.
    /// </summary>
    public class TNEditorEventArgs : EventArgs
    {

        public ETNEditorEventType EventType;
        public object EventTag;

        public TNEditorEventArgs(ETNEditorEventType type, object tag)
        {
            EventType = type;
            EventTag = tag;
        }
    }

    /// <summary>
    /// Kinds of requests and notices the editor raises to its host.
    /// </summary>
    public enum ETNEditorEventType
    {
        OpenAtt,
        DownloadAtt,
        AttProperty,
        NoteProperty,
        DownloadAllAtt,
        NoteSaveAs,
        AddImage,
        AddAtt,
        OpenLink,
        CopyLink,
        OpenNoteLink,
        CopyNoteLink,
        Paste,
        PasteAsText,
        HtmlChanged,
        SetHtmlError,
        GetContentCssFile,
        RenameAtt,
    }
}
