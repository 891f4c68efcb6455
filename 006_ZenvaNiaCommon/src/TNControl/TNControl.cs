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
        /// <summary>
        /// Explicit values keep the state usable as an int index; renumbering shifts every lookup.
        /// </summary>
        Normal = 0,
        MouserEnter = 1,
        Pressed = 2,
        UnEnable = 3
    }

    /// <summary>
    /// 对话框类型
    /// </summary>
    public enum EDialogType
    {
        OK = 0,
        YesNo = 1
    }

    /// <summary>
    /// 焦点类型
    /// </summary>
    public enum EFocusButton
    {
        OK,
        Yes,
        No
    }

    public enum EIconMode
    {
        Small,
        Big,
        List,
        ThreeCol
    }

    public enum EIconType
    {
        Category,
        Log,
        Note,
        Tag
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
        Dragdrop
    }

    public enum EUpDownType
    {
        Up,
        Down
    }

    /// <summary>
    /// Field order and types set the sequential memory layout, so reordering changes the struct's
    /// shape.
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
        /// Bit values: EXPANDED is 0, the default, and COLLAPSIBLE can be combined with either
        /// other state.
        /// </summary>
        COLLAPSED = 0x00000001,
        EXPANDED = 0x00000000,
        COLLAPSIBLE = 0x00000008
    }

    /// <summary>
    /// downloadFlag is passed through to the handler along with the history entry.
    /// </summary>
    public delegate List<TNLineItem> NavigateHandler(TNHistory history, bool downloadFlag);

    public delegate object TNDoWorkHandler(
        System.ComponentModel.BackgroundWorker worker,
        System.ComponentModel.DoWorkEventArgs args
    );

    public delegate bool UpDownValueChangedHandler(EUpDownType type);
}
