/*
 * Declares general-purpose delegates, including Action overloads with zero, two, three and four
 * parameters, handlers for adding notes and attachments, and the enums and login interface used by
 * tools code.
 */
using System;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// These Action types share names with the ones in System, so a file importing both namespaces
    /// must qualify which one it means.
    /// </summary>
    public delegate void Action();

    public delegate void Action<T1, T2>(T1 t1, T2 t2);

    public delegate void Action<T1, T2, T3>(T1 t1, T2 t2, T3 t3);

    public delegate void Action<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);

    public delegate TNDataAttachment AddAttachmentHandler(byte[] buffer, string fileName, TNDataNote note);

    public delegate bool AddNoteHandler(TNDataNote note);

    public delegate TNDataAttachment DownLoadAttDelegate(string strFilePath, string strMD5, TNDataAttachment attOld);

    public enum EOperateType
    {
        Normal,
        RemoveAllAttribute,
        Img,
        Table,
        IFrame
    }

    public enum EParentNodeOperateType
    {
        /// <summary>
        /// 无父节点, 或者父节点也没有被删除或者被移入trash
        /// </summary>
        Normal,

        /// <summary>
        /// 父节点存在但是被删除或者移入trash
        /// </summary>
        ReGetNodeList
    }

    public enum FilterType
    {
        /// <summary>
        /// 按下事件
        /// </summary>
        KeysDown,

        /// <summary>
        /// 弹起事件
        /// </summary>
        KeysUp,
        /// <summary>
        /// CanNot and Up are both 1, the same as KeysUp; Down is 0.
        /// </summary>
        CanNot = KeysUp,
        Down = KeysDown,
        Up = KeysUp
    }

    public delegate TNDataAttachment GetAttByStringDelegate(string str);

    public delegate string GetTNNoteContentHandler(string strContent);

    public delegate void HotkeyEventHandler(int HotKeyID);

    public interface ILogin
    {
        int User_Type { get;}

        string Friendname { get;}

        string UrlPre { get; }

        string UrlLogin { get; }

        bool CanRefreshToken { get; }

        bool CanDoSomething { get; }

        TNUserLogin Cmd { get; }

        bool GetToken(string code);

        int GetUserInfo();

        int RefreshToken(string refreshToken);

        void DoSomething();
    }

    public enum RoundStyle
    {
        None,
        All,
        Left,
        Right,
        Top,
        Bottom
    }

    public enum SB
    {
        SB_HORZ,
        SB_VERT,
        /// <summary>
        /// VScrollBar is 1, the same as SB_VERT; SB_HORZ is 0.
        /// </summary>
        VScrollBar = SB_VERT
    }

    /// <summary>
    /// The tag string is passed by ref so the handler can rewrite it in place.
    /// </summary>
    public delegate void TransformTimeoutHandler(ref string strHtmlTag);
}
