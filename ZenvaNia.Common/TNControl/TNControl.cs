/*
 * Declares the enums, a hit-test struct and the delegates that controls use for button state,
 * dialogs, icon views, label events, list grouping, background work and up/down input. Many
 * members are aliases, so distinct names can hold the same number.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 按钮状态
    /// </summary>
    public enum EButtonState
    {
        Normal = 0,
        MouserEnter = 1,
        Pressed = 2,
        UnEnable = 3,
        /// <summary>
        /// Enter, Selected and Checked are all 2, the same as Pressed, so the state value cannot
        /// tell them apart.
        /// </summary>
        Enter = Pressed,
        Selected = Pressed,
        Checked = Pressed
    }

    /// <summary>
    /// 对话框类型
    /// </summary>
    public enum EDialogType
    {
        OK = 0,
        YesNo = 1,
        YEST = YesNo
    }

    /// <summary>
    /// 焦点类型
    /// </summary>
    public enum EFocusButton
    {
        OK,
        Yes,
        No,
        /// <summary>
        /// like is 1 (Yes); NO, BtnNo, NoButton and Second are all 2 (No).
        /// </summary>
        like = Yes,
        NO = No,
        BtnNo = No,
        NoButton = No,
        Second = No
    }

    public enum EIconMode
    {
        Small,
        Big,
        List,
        ThreeCol,
        /// <summary>
        /// Aliases share numbers: PreView, ListAll and Max are 1 (Big), Tile is 2 (List), and Min
        /// is 3 (ThreeCol).
        /// </summary>
        IconSmall = Small,
        PreView = Big,
        ListAll = Big,
        Three = ThreeCol,
        Max = Big,
        Tile = List,
        Min = ThreeCol
    }

    public enum EIconType
    {
        Category,
        Log,
        Note,
        Tag,
        Recycle,
        Dir = Category,
        LogNote = Log
    }

    public enum ETNLabelControlEvents
    {
        CloseNote,
        CloseOtherNote,
        SaveNote,
        SelectNote,
        ShowNoteInNewWindow,
        ShowMain,
        SyncSingleNote,
        CopyNoteLink,
        SendToDesktop,
        Dragdrop,
        GoBack = ShowMain,
        /// <summary>
        /// ClearAllNotes is 9, the same as Dragdrop.
        /// </summary>
        ClearAllNotes = Dragdrop,
        CloseOther = CloseOtherNote,
        Save = SaveNote,
        ShowNote = SelectNote,
        NoteInNewWindow = ShowNoteInNewWindow,
        SyncSingle = SyncSingleNote,
        SendNoteToDesktop = SendToDesktop
    }

    public enum EUpDownType
    {
        Up,
        Down,
        UpDown = Down
    }

    /// <summary>
    /// With no layout attribute the struct is laid out sequentially, so its field order, a Point
    /// followed by four Int32s, fixes its memory shape.
    /// </summary>
    public struct LVHITTESTINFO
    {
        public Point pt;
        public Int32 flags;
        public Int32 iItem;
        public Int32 iSubItem;
        public Int32 iGroup;
    }

    /// <summary>
    /// 分组状态
    /// </summary>
    public enum GroupState
    {
        /// <summary>
        /// EXPANDED is 0, so it is the default and means no bits set; COLLAPSED is bit value 1 and
        /// COLLAPSIBLE is bit value 8.
        /// </summary>
        COLLAPSED = 0x00000001,
        EXPANDED = 0x00000000,
        COLLAPSIBLE = 0x00000008
    }

    public delegate List<TNLineItem> NavigateHandler(TNHistory history, bool downloadFlag);

    public delegate object TNDoWorkHandler(
        System.ComponentModel.BackgroundWorker worker,
        System.ComponentModel.DoWorkEventArgs args
    );

    /// <summary>
    /// The ref strMsg lets the handler pass a message back to its caller alongside the returned
    /// object.
    /// </summary>
    public delegate object TNDoWorkHandler1(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs args, ref string strMsg);

    /// <summary>
    /// buffer is passed by ref so the handler can replace the array, not just fill it.
    /// </summary>
    public delegate void TNDoWorkHandler2(string url, ref byte[] buffer, System.Collections.Generic.Dictionary<string, string> header, System.ComponentModel.BackgroundWorker worker, ref string strMsg);

    public delegate void TNCompletedHandler2(System.ComponentModel.RunWorkerCompletedEventArgs args, byte[] buffer);

    public delegate bool UpDownValueChangedHandler(EUpDownType type);
}
