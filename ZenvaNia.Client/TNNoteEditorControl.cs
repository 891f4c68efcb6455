/*
 * A WinForms user control that edits one note at a time through a title box, a folder drop-down, a
 * tag bar and an HTML editor, with toolbar buttons to delete, restore, create, save and attach.
 * SetNoteCurrent saves pending edits, then RefreshOrSetNoteCurrent either swaps in an empty panel
 * or calls BindingNote to copy the note into the controls; GetBindingNote copies them back before
 * SaveCurrentNote writes through TNApp.Factory. The first edit sets mSaveState to 1, and a
 * one-second timer then auto-saves after mAutoSaveSecond ticks. Attachments, paste, shortcuts and
 * mail run through callbacks that the HTML editor and TNXHtmlTools invoke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.IO;
using System.Collections.Specialized;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.TagControlsList;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;
using ZenvaNia.ComplexOperation.ComplexLocal;
using ZenvaNia.ComplexOperation;
using ZenvaNia.HtmlEditor;


namespace ZenvaNia.Client
{
    /// <summary>
    /// Keeps a single mNoteCurrent in step with the controls; mIsBinding must be true whenever code
    /// fills the controls, or the change handlers would mark the note dirty or move it to another
    /// folder.
    /// </summary>
    public class TNNoteEditorControl : UserControl
    {
        /// <summary>
        /// Designer container that owns timerAutoSave, so Dispose releases the timer through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel pnlNotePanel;
        private Panel pnlTop;
        private TNTextBox txtTitle;
        private Label lblTitle;
        private ComboBox combCategory;
        private TagControls tagControls;
        private ZenvaNia.HtmlEditor.HtmlEditorControl htmlEditor;
        /// <summary>
        /// Ticks every 1000 ms as set in InitializeComponent; it is enabled on each binding and on
        /// the first edit, stopped in SaveCurrentNote's finally block, and counts toward an
        /// auto-save only while mSaveState is 1.
        /// </summary>
        private System.Windows.Forms.Timer timerAutoSave;
        private Panel pnlBottom;
        private ToolStrip toolStrip;
        private ToolStripButton tsBtnDelNote;
        private ToolStripButton tsBtnSaveNote;
        private ToolStripButton tsBtnAddAtt;
        private ToolStripButton tsBtnNewNote;
        private Panel pnlBottomTs;
        private Label lblStatus;
        private Label lblSaveStatus;
        /// <summary>
        /// Visible only while the bound note has Trash 2 and hidden for Trash 0; SetTrash switches
        /// it.
        /// </summary>
        private ToolStripButton tsBtnRestore;

        #region 共有成员变量

        /// <summary>
        /// 监控工具,用以监控键盘
        /// </summary>
        public TNMonitorTools mMonitor;

        #endregion
        #region 私有成员变量

        /// <summary>
        /// Created lazily on the first web image download in xHtmlTools_DownLoadImgHandler.
        /// </summary>
        private TNNetTools mNetTools;
        /// <summary>
        /// Intercepts the keys registered in InitKeysFilter on the editor's browser and raises
        /// filterTools_ActionFilterEvent; BindingNote turns FilterAllKeys on for any note whose
        /// Trash is not 0.
        /// </summary>
        private TNKeysFilterTools mFilterTools;
        /// <summary>
        /// Created lazily by whichever runs first, BackupCurrentNote or the byte-array
        /// AddAttachment.
        /// </summary>
        private TNFileTools mFileTools;
        /// <summary>
        /// Converts between stored and displayed note markup and calls back into this control
        /// through the four handlers that Init assigns.
        /// </summary>
        private TNXHtmlTools mXHtmlTools;
        /// <summary>
        /// Delegate instances for the folder drop-down and title box change events, created and
        /// attached once in Init.
        /// </summary>
        private EventHandler mCombSelectIndexChanged;
        private EventHandler mNodeTextChanged;
        /// <summary>
        /// The note being edited; null until the first non-null SetNoteCurrent, and left as it was
        /// when a null note swaps in the empty panel.
        /// </summary>
        private TNDataNote mNoteCurrent;
        /// <summary>
        /// Wrappers around mUserCatList used as drop-down items; BindingNote searches them to
        /// select the note's folder, and BindingCatList does not rebuild them when the folder list
        /// is null or empty.
        /// </summary>
        private List<TNBindingCategory> mBindingCatList;
        private List<TNDataCategory> mUserCatList;
        private bool mAutoSave;
        /// <summary>
        /// True while BindingNote or BindingCatList write into the controls, so richTxt_TextChanged
        /// and combCategory_SelectedIndexChanged ignore those programmatic changes.
        /// </summary>
        private bool mIsBinding;
        /// <summary>
        /// Ticks with unsaved changes before an auto-save; with the default 60 and a 1000 ms
        /// interval the save runs on the 61st tick after a reset, because the tick that finds
        /// mCurrentSecond already equal to 60 is the one that saves.
        /// </summary>
        private int mAutoSaveSecond = 60;
        /// <summary>
        /// Ticks counted since the last reset; set back to 0 by ReSetAutoSaveParam, by
        /// SaveCurrentNote's finally block and after a failed auto-save.
        /// </summary>
        private int mCurrentSecond;
        /// <summary>
        /// 0 means the controls match the stored note and 1 means there are unsaved edits; the
        /// first edit or a folder change sets 1, and callers force 0 before switching when the
        /// edits are to be dropped.
        /// </summary>
        private int mSaveState;
        /// <summary>
        /// Byte limit copied from TNAppParam.MaxAttSize in Init; only the byte-array AddAttachment
        /// checks it.
        /// </summary>
        private long mMaxAttSize;
        /// <summary>
        /// Trash state last applied by SetTrash: 0 is editable, 2 is trashed (locked, with
        /// permanent removal and restore), 3 changes no UI; it stays 1 until a note is bound.
        /// </summary>
        private int mTrash = 1;
        /// <summary>
        /// Root folder of stored attachment files, each kept in a sub-folder named AttLocalId /
        /// 1000.
        /// </summary>
        private string mAttFilePath;
        /// <summary>
        /// Panel with two links that replaces pnlNotePanel when there is no note to show;
        /// InitPnlNull builds it once.
        /// </summary>
        private Panel mPnlNull;
        /// <summary>
        /// True while mPnlNull is the control's only child; the public getters then report no note.
        /// </summary>
        private bool mIsPnlNull;

        #endregion
        #region 公开事件

        /// <summary>
        /// Raised with the note as sender on the first edit after a clean state, and after a folder
        /// change unless the monitor is stopped.
        /// </summary>
        public event EventHandler NoteChanged;
        /// <summary>
        /// Raised with the saved note as sender once the update and the attachment trash sync have
        /// succeeded, before mSaveState is cleared.
        /// </summary>
        public event EventHandler NoteSaved;

        #endregion
        /// <summary>
        /// 清除资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The designer container, and the timer it owns, are released only on an explicit
            // Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ZenvaNia.Common.Entity.TNDataNote tnDataNote1 = new ZenvaNia.Common.Entity.TNDataNote();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TNNoteEditorControl));
            this.pnlNotePanel = new System.Windows.Forms.Panel();
            this.htmlEditor = new ZenvaNia.HtmlEditor.HtmlEditorControl();
            this.tagControls = new ZenvaNia.TagControlsList.TagControls();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.txtTitle = new ZenvaNia.Common.TNControl.TNTextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.combCategory = new System.Windows.Forms.ComboBox();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblSaveStatus = new System.Windows.Forms.Label();
            this.pnlBottomTs = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsBtnDelNote = new System.Windows.Forms.ToolStripButton();
            this.tsBtnRestore = new System.Windows.Forms.ToolStripButton();
            this.tsBtnNewNote = new System.Windows.Forms.ToolStripButton();
            this.tsBtnSaveNote = new System.Windows.Forms.ToolStripButton();
            this.tsBtnAddAtt = new System.Windows.Forms.ToolStripButton();
            this.timerAutoSave = new System.Windows.Forms.Timer(this.components);
            this.pnlNotePanel.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlBottomTs.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlNotePanel
            // 
            this.pnlNotePanel.Controls.Add(this.htmlEditor);
            this.pnlNotePanel.Controls.Add(this.tagControls);
            this.pnlNotePanel.Controls.Add(this.pnlTop);
            this.pnlNotePanel.Controls.Add(this.pnlBottom);
            this.pnlNotePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNotePanel.Location = new System.Drawing.Point(0, 0);
            this.pnlNotePanel.Name = "pnlNotePanel";
            this.pnlNotePanel.Size = new System.Drawing.Size(684, 555);
            this.pnlNotePanel.TabIndex = 0;
            // 
            // htmlEditor
            // 
            this.htmlEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlEditor.IsRefreshToolBar = false;
            this.htmlEditor.Location = new System.Drawing.Point(0, 68);
            this.htmlEditor.MinimumSize = new System.Drawing.Size(300, 100);
            this.htmlEditor.Monitor = null;
            this.htmlEditor.Name = "htmlEditor";
            this.htmlEditor.Size = new System.Drawing.Size(684, 447);
            this.htmlEditor.TabIndex = 7;
            this.htmlEditor.Enter += new System.EventHandler(this.htmlEditor_Enter);
            // 
            // tagControls
            // 
            this.tagControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
            this.tagControls.CurrentTagControlItem = null;
            this.tagControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.tagControls.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tagControls.ITransact = null;
            this.tagControls.Location = new System.Drawing.Point(0, 40);
            this.tagControls.Margin = new System.Windows.Forms.Padding(4);
            this.tagControls.MaxNoteTagNum = 10;
            this.tagControls.Name = "tagControls";
            tnDataNote1.Trash = 0;
            this.tagControls.NoteCurrent = tnDataNote1;
            this.tagControls.Size = new System.Drawing.Size(684, 28);
            this.tagControls.TabIndex = 16;
            this.tagControls.TabStop = false;
            this.tagControls.UserLocalId = ((long)(0));
            this.tagControls.UserTagList = ((System.Collections.Generic.List<ZenvaNia.Common.Entity.TNDataTag>)(resources.GetObject("tagControls.UserTagList")));
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.txtTitle);
            this.pnlTop.Controls.Add(this.lblTitle);
            this.pnlTop.Controls.Add(this.combCategory);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(684, 40);
            this.pnlTop.TabIndex = 5;
            // 
            // txtTitle
            // 
            this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTitle.EmptyTip = "未命名";
            this.txtTitle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtTitle.Location = new System.Drawing.Point(66, 9);
            this.txtTitle.MaxLength = 100;
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(440, 23);
            this.txtTitle.TabIndex = 0;
            this.txtTitle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTitle_KeyPress);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTitle.Location = new System.Drawing.Point(5, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(56, 17);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "笔记标题";
            // 
            // combCategory
            // 
            this.combCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.combCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combCategory.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.combCategory.FormattingEnabled = true;
            this.combCategory.Location = new System.Drawing.Point(514, 8);
            this.combCategory.Name = "combCategory";
            this.combCategory.Size = new System.Drawing.Size(161, 25);
            this.combCategory.TabIndex = 1;
            this.combCategory.TabStop = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.Silver;
            this.pnlBottom.Controls.Add(this.lblStatus);
            this.pnlBottom.Controls.Add(this.lblSaveStatus);
            this.pnlBottom.Controls.Add(this.pnlBottomTs);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 515);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(684, 40);
            this.pnlBottom.TabIndex = 8;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblStatus.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblStatus.Location = new System.Drawing.Point(198, 22);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(486, 18);
            this.lblStatus.TabIndex = 2;
            this.lblStatus.Text = "信息提示：";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblSaveStatus
            // 
            this.lblSaveStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblSaveStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSaveStatus.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSaveStatus.Location = new System.Drawing.Point(198, 0);
            this.lblSaveStatus.Name = "lblSaveStatus";
            this.lblSaveStatus.Size = new System.Drawing.Size(486, 17);
            this.lblSaveStatus.TabIndex = 1;
            this.lblSaveStatus.Text = "保存状态：";
            // 
            // pnlBottomTs
            // 
            this.pnlBottomTs.BackColor = System.Drawing.Color.Silver;
            this.pnlBottomTs.Controls.Add(this.toolStrip);
            this.pnlBottomTs.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBottomTs.Location = new System.Drawing.Point(0, 0);
            this.pnlBottomTs.Name = "pnlBottomTs";
            this.pnlBottomTs.Size = new System.Drawing.Size(198, 40);
            this.pnlBottomTs.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnDelNote,
            this.tsBtnRestore,
            this.tsBtnNewNote,
            this.tsBtnSaveNote,
            this.tsBtnAddAtt});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(198, 40);
            this.toolStrip.TabIndex = 8;
            // 
            // tsBtnDelNote
            // 
            this.tsBtnDelNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnDelNote.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnDelNote.Image")));
            this.tsBtnDelNote.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnDelNote.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnDelNote.Name = "tsBtnDelNote";
            this.tsBtnDelNote.Size = new System.Drawing.Size(36, 37);
            this.tsBtnDelNote.Text = "删除笔记";
            this.tsBtnDelNote.Click += new System.EventHandler(this.tsBtnDelNote_Click);
            // 
            // tsBtnRestore
            // 
            this.tsBtnRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnRestore.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnRestore.Image")));
            this.tsBtnRestore.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnRestore.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnRestore.Name = "tsBtnRestore";
            this.tsBtnRestore.Size = new System.Drawing.Size(36, 37);
            this.tsBtnRestore.Text = "还原笔记";
            this.tsBtnRestore.Click += new System.EventHandler(this.tsBtnRestore_Click);
            // 
            // tsBtnNewNote
            // 
            this.tsBtnNewNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnNewNote.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnNewNote.Image")));
            this.tsBtnNewNote.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnNewNote.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnNewNote.Name = "tsBtnNewNote";
            this.tsBtnNewNote.Size = new System.Drawing.Size(36, 37);
            this.tsBtnNewNote.Text = "新建笔记";
            this.tsBtnNewNote.Click += new System.EventHandler(this.tsBtnNewNote_Click);
            // 
            // tsBtnSaveNote
            // 
            this.tsBtnSaveNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnSaveNote.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnSaveNote.Image")));
            this.tsBtnSaveNote.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnSaveNote.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnSaveNote.Name = "tsBtnSaveNote";
            this.tsBtnSaveNote.Size = new System.Drawing.Size(36, 37);
            this.tsBtnSaveNote.Text = "保存笔记";
            this.tsBtnSaveNote.Click += new System.EventHandler(this.tsBtnSaveNote_Click);
            // 
            // tsBtnAddAtt
            // 
            this.tsBtnAddAtt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnAddAtt.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnAddAtt.Image")));
            this.tsBtnAddAtt.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnAddAtt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnAddAtt.Name = "tsBtnAddAtt";
            this.tsBtnAddAtt.Size = new System.Drawing.Size(36, 37);
            this.tsBtnAddAtt.Text = "添加附件";
            this.tsBtnAddAtt.Click += new System.EventHandler(this.tsBtnAddAtt_Click);
            // 
            // timerAutoSave
            // 
            this.timerAutoSave.Interval = 1000;
            this.timerAutoSave.Tick += new System.EventHandler(this.timerAutoSave_Tick);
            // 
            // TNNoteEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlNotePanel);
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "TNNoteEditorControl";
            this.Size = new System.Drawing.Size(684, 555);
            this.Load += new System.EventHandler(this.TNNoteEditorControl_Load);
            this.pnlNotePanel.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottomTs.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion



        #region 公开属性

        /// <summary>
        /// 标识Panel是否为空
        /// </summary>
        public bool IsPnlNull
        {
            get
            {
                return mIsPnlNull;
            }
        }

        /// <summary>
        /// 获取正在编辑的笔记分类
        /// </summary>
        public TNDataCategory NoteCatCurrent
        {
            // The folder comes from the note itself, which combCategory_SelectedIndexChanged
            // updates the moment the user picks a folder.
            get
            {
                if (mIsPnlNull || mNoteCurrent == null || mNoteCurrent.BelongCat == null)
                {
                    return null;
                }
                return mNoteCurrent.BelongCat;
            }
        }

        /// <summary>
        /// 获取正在编辑的笔记的本地ID
        /// </summary>
        public long NoteLocalIdCurrent
        {
            // -1 means no note: the empty panel is shown or nothing has been bound yet.
            get
            {
                if (mIsPnlNull)
                {
                    return -1;
                }
                if (mNoteCurrent != null)
                {
                    return mNoteCurrent.NoteLocalId;
                }
                return -1;
            }
        }

        /// <summary>
        /// 获取正在编辑的笔记的垃圾标识
        /// </summary>
        public int NoteTrashCurrent
        {
            // Returns the value last given to SetTrash, or 1 before any note has been bound.
            get
            {
                return mTrash;
            }
        }

        /// <summary>
        /// 获取控件操作的HtmlEditor
        /// </summary>
        public ZenvaNia.HtmlEditor.HtmlEditorControl HtmlEditor
        {
            get
            {
                return htmlEditor;
            }
        }

        /// <summary>
        /// 在笔记本中的标签工具栏
        /// </summary>
        public TagControls TagControl
        {
            get
            {
                return tagControls;
            }
        }

        /// <summary>
        /// 获取或设置用户的文件夹列表
        /// </summary>
        public List<TNDataCategory> UserCatList
        {
            // Setting the list rebuilds the drop-down at once and reselects the current note's
            // folder; there is no getter.
            set
            {
                mUserCatList = value;
                BindingCatList();
            }
        }

        /// <summary>
        /// 获取或设置用户的标签列表
        /// </summary>
        public List<TNDataTag> UserTagList
        {
            // Handed straight to the tag bar; there is no getter.
            set
            {
                tagControls.UserTagList = value;
            }
        }

        /// <summary>
        /// 获取或设置当前用户的用户本地ID
        /// </summary>
        public long CurrentUserLocalId
        {
            // Kept on the tag bar rather than in this control; BackupCurrentNote also uses it to
            // name the backup file.
            get
            {
                return tagControls.UserLocalId;
            }
            set
            {
                tagControls.UserLocalId = value;
            }
        }

        /// <summary>
        /// 获取或设置是否自动保存，默认为True
        /// </summary>
        public bool AutoSave
        {
            get
            {
                return mAutoSave;
            }
            set
            {
                mAutoSave = value;
            }
        }

        /// <summary>
        /// 获取或设置保存的状态
        /// </summary>
        public int SaveState
        {
            // Public so callers can force 0 to drop pending edits before switching notes; setting
            // it does not repaint the save label.
            get
            {
                return mSaveState;
            }
            set
            {
                mSaveState = value;
            }
        }

        /// <summary>
        /// 获取或设置自动保存间隔秒数
        /// </summary>
        public int AutoSaveSecond
        {
            // Read on every tick, so a change applies at once; with 0 the first tick after an edit
            // saves.
            get
            {
                return mAutoSaveSecond;
            }
            set
            {
                mAutoSaveSecond = value;
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TNNoteEditorControl()
        {
            // InitializeComponent must run first because Init attaches handlers to, and reads
            // properties of, the controls it creates.
            InitializeComponent();
            Init();
        }

        #endregion

        #region 公共方法
        #region 数据操作

        /// <summary>
        /// 根据当前的UI绑定和获取笔记
        /// </summary>
        /// <returns>返回绑定后的笔记</returns>
        public TNDataNote GetNoteCurrent()
        {
            // Besides returning the note, this copies title, tags, body and folder from the
            // controls into mNoteCurrent, so each call changes the bound note object.
            if (mIsPnlNull)
            {
                return null;
            }
            if (mNoteCurrent == null)
            {
                return null;
            }
            GetBindingNote();
            return mNoteCurrent;
        }

        /// <summary>
        /// 刷新当前笔记
        /// </summary>
        public void RefreshNoteCurrent()
        {
            // Reloads the bound note by id through the download factory, passing the current
            // user's tag and folder lists, and rebinds it; an empty result or a TNException
            // changes nothing.
            if (mNoteCurrent == null)
            {
                return;
            }
            long noteLocalId = mNoteCurrent.NoteLocalId;
            List<long> noteLocalIdList = new List<long>();
            noteLocalIdList.Add(noteLocalId);
            try
            {
                List<TNDataNote> newNoteList = new TNDownloadFactory().GetIDownLoad().DownLoadNoteListByNoteLocalIdList(noteLocalIdList, 
                    TNApp.Singleton().UserCurrent.UserTagList, TNApp.Singleton().UserCurrent.UserCatList,
                    new TNPageInfo());

                if (newNoteList == null || newNoteList.Count == 0)
                {
                    return;
                }
                // Rebinding replaces mNoteCurrent and resets mSaveState to 0, so unsaved text in
                // the controls is overwritten by the reloaded note.
                RefreshOrSetNoteCurrent(newNoteList[0]);
            }
            catch (ZenvaNia.Common.Entity.TNException ex)
            {
                System.Console.WriteLine(ex.Message);
                return;
            }
        }

        /// <summary>
        /// 设置正在编辑的笔记
        /// </summary>
        /// <param name="note">要设置的笔记</param>
        public void SetNoteCurrent(TNDataNote note)
        {
            // The user's id, tags and folders are copied from TNApp before binding so the tag bar
            // and drop-down match the current user; a null note leaves them as they were.
            if (note != null)
            {
                CurrentUserLocalId = TNApp.Singleton().UserCurrent.UserLocalId;
                UserTagList = TNApp.Singleton().UserCurrent.UserTagList;
                UserCatList = TNApp.Singleton().UserCurrent.UserCatList;
            }

            // SaveCurrentNote returns true at once when nothing is pending, so only a real write
            // failure can block the switch.
            if (SaveState == 1)
            {
                string strMsg = "";
                if (!SaveCurrentNote(ref strMsg))
                {
                    //如果当前笔记保存失败，则当前未保存的笔记保存状态不改变,并提示保存失败
                    FrmMsg.ShowNormal(strMsg);
                    return;
                }
            }
            RefreshOrSetNoteCurrent(note);
            // The highlight flag is cleared before SetHighlight applies TNApp.HighlightKey to the
            // newly loaded body.
            htmlEditor.IsHighlight = false;
            htmlEditor.SetHighlight(TNApp.HighlightKey);
        }

        /// <summary>
        /// 设置正在编辑的笔记；isSave 为 false 时放弃当前笔记未保存的修改
        /// </summary>
        public void SetNoteCurrent(TNDataNote note, bool isSave)
        {
            // mSaveState 0 makes the save inside SetNoteCurrent return immediately, so nothing is
            // written for the note being left.
            if (!isSave)
            {
                SaveState = 0;
            }
            SetNoteCurrent(note);
        }

        /// <summary>
        /// 当前笔记已被删除（trash 3），不再改变界面状态
        /// </summary>
        public void SetTrash()
        {
            // Value 3 only records the state: SetTrash changes no control for it and shows no
            // error.
            SetTrash(3);
        }

        /// <summary>
        /// 选中标题（新建笔记后）
        /// </summary>
        public void SelectedTitle()
        {
            txtTitle.Focus();
            txtTitle.SelectAll();
        }

        /// <summary>
        /// 替换笔记中的附件
        /// </summary>
        /// <param name="note">笔记</param>
        /// <param name="oldDigest">原附件</param>
        /// <param name="newDigest">新附件</param>
        public void ReplaceAttachment(TNDataNote note, string oldDigest, string newDigest)
        {
            // Only the first attachment of note is appended to mNoteCurrent's list, so a note must
            // be bound whenever note carries an attachment; the editor then swaps body references
            // from oldDigest to newDigest.
            if (note != null && note.NoteAttList.Count > 0)
            {
                mNoteCurrent.NoteAttList.Add(note.NoteAttList[0]);
            }
            htmlEditor.ReplaceAttachment(oldDigest, newDigest);
        }

        /// <summary>
        /// 保存当前笔记
        /// </summary>
        /// <param name="strMsg">保存失败提示信息</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool SaveCurrentNote(ref string strMsg)
        {            
            // Returning true when nothing needs saving lets SetNoteCurrent, the close handler and
            // the timer treat a clean note like a saved one.
            if (mIsPnlNull || mSaveState == 0 || mNoteCurrent == null)
            {
                return true;
            }
            // GetNoteCurrent first pulls the controls into the note, so the length check and the
            // write see what is on screen.
            TNDataNote tempNote = GetNoteCurrent();
            if (tempNote == null)
            {
                strMsg = "笔记为NULL";
                return false;
            }
            // The limit applies to the converted stored markup that GetBindingNote puts into
            // Content, not to the raw editor HTML.
            if (tempNote.Content.Length > TNAppParam.MaxContentLen)
            {
                strMsg = String.Format("[{0}]\r\n笔记内容过长，保存失败!\r\n", tempNote.Title);
                return false;
            }
            try
            {
                // 更新笔记
                tempNote.LastUpdate = DateTime.Now;
                // A note with no folder goes into the user's default folder at save time; the
                // drop-down is not updated here.
                if (tempNote.BelongCat == null)
                {
                    tempNote.BelongCat = TNApp.Singleton().UserCurrent.GetDefaultCat();
                }
                TNApp.Factory.GetINote().UpdateNote(tempNote);

                //更新附件状态
                List<TNDataAttachment> attUseList = tempNote.NoteAttList.FindAll(delegate(TNDataAttachment att) { return att.IsUse == true && att.Trash == 1; });
                // Attachments the body references (IsUse true) but flagged Trash 1 are revived,
                // and unreferenced ones with Trash 0 are trashed; for example, a picture removed
                // from the body since the last save lands in the second list and ends with Trash
                // 1. Attachments already in the matching state are in neither list.
                List<TNDataAttachment> attNoUseList = tempNote.NoteAttList.FindAll(delegate(TNDataAttachment att) { return att.IsUse == false && att.Trash == 0; });
                TNApp.Factory.GetIAttachment().SetTrash(attUseList, attNoUseList);

                // The in-memory flags are flipped only after the storage call succeeds, keeping
                // the list in step with what was stored.
                foreach (TNDataAttachment att in attUseList)
                {
                    att.Trash = 0;
                }

                foreach (TNDataAttachment att in attNoUseList)
                {
                    att.Trash = 1;
                }

                // Listeners receive the note while mSaveState is still 1.
                if (NoteSaved != null)
                {
                    NoteSaved(tempNote, null);
                }
                mSaveState = 0;
                SetUIWithSaveState();
                htmlEditor.AddEvent();
            }
            catch (TNException ex)
            {
                // A failed save leaves mSaveState at 1, so the note stays dirty and later edits do
                // not raise NoteChanged again.
                timerAutoSave.Enabled = false;
                FrmMsg.ShowNormal(ex.ShowMsg);
                return false;
            }
            finally
            {
                // Runs after success and after a TNException alike; the timer is enabled again by
                // ReSetAutoSaveParam, by a first edit in richTxt_TextChanged, or by the
                // failed-auto-save path in timerAutoSave_Tick.
                mCurrentSecond = 0;
                timerAutoSave.Enabled = false;
            }                      
            return true;
        }

        /// <summary>
        /// 保存当前正在编辑的笔记
        /// </summary>
        /// <param name="ticks">备份文件的唯一标识</param>
        public void BackupCurrentNote(long ticks)
        {             
            // Backs up the raw editor document HTML rather than the converted stored content;
            // nothing is written when the editor returns null.
            string strBody = htmlEditor.GetDocumentHtml();
            if (strBody == null)
            {
                return;
            }
            if (mFileTools == null)
            {
                mFileTools = new TNFileTools();
            }
            // The name joins the backup folder, a fixed prefix, the user id and ticks with no
            // separators; user 7 with ticks 12345 gives TNBack712345.html, so distinct ticks keep
            // backups apart.
            string strPath = String.Format("{0}{1}{2}{3}.html", TNAppParam.BackupPath, "TNBack", CurrentUserLocalId, ticks);
            string strEncrypt = TNDataConverter.TNDESEncrypt(strBody, TNAppParam.DbPwd);
            // The text is encrypted with TNDataConverter.TNDESEncrypt under TNAppParam.DbPwd and
            // appended, so two calls with the same ticks add to one file.
            mFileTools.WriteFileAppend(strPath, Encoding.UTF8.GetBytes(strEncrypt));
        }

        /// <summary>
        /// 创建新笔记
        /// </summary>
        /// <returns>返回创建的笔记</returns>
        public TNDataNote CreateNewNote()
        {
            // Lets the four-argument overload choose the folder, add the note to the list and open
            // it.
            return CreateNewNote(null, null, true, true);
        }

        /// <summary>
        /// 创建新笔记
        /// </summary>
        /// <param name="belongCat">笔记所属的分类</param>
        /// <returns>返回创建的笔记</returns>
        public TNDataNote CreateNewNote(TNDataCategory belongCat)
        {
            return CreateNewNote(belongCat, null, true, true);
        }

        /// <summary>
        /// 创建新笔记
        /// </summary>
        /// <param name="strNoteTitle">新建笔记的标题</param>
        /// <param name="boAddToList">是否添加到笔记列表</param>
        /// <param name="boSetNote">是否设置为正在编辑的笔记</param>
        /// <returns>返回新建的笔记</returns>
        public TNDataNote CreateNewNote(TNDataCategory belongCat, string strNoteTitle, bool boAddToList, bool boSetNote)
        {            
            // The title is overwritten only when one is given; otherwise the note keeps the title
            // TNDataNote(true) gave it.
            TNDataNote tempNote = new TNDataNote(true);
            tempNote.UserLocalId = TNApp.Singleton().UserCurrent.UserLocalId;
            if (strNoteTitle != null)
            {
                tempNote.Title = strNoteTitle;
            }
            // The folder is chosen in order: the argument, the folder selected in the left-hand
            // tree, then the user's default folder; with none of them the user is told and null is
            // returned before anything is stored.
            if (belongCat == null)
            {
                belongCat = TNApp.Singleton().UIManager.LeftManager.SelectedCategory;
            }
            if (belongCat == null)
            {
                TNDataCategory defaultCat = TNApp.Singleton().UserCurrent.GetDefaultCat();
                if (defaultCat == null)
                {
                    FrmMsg.ShowNormal("您还没有设置默认文件夹!\n请先设置默认文件夹\n然后新建笔记!");
                    return null;
                }
                tempNote.BelongCat = defaultCat;
            }
            else
            {
                tempNote.BelongCat = belongCat;
            }
            try
            {                
                txtTitle.Focus();
                // The note is stored before it is bound; SetNoteCurrent may first save the
                // previously edited note.
                TNApp.Factory.GetINote().AddNote(tempNote);
                if (boSetNote)
                {
                    SetNoteCurrent(tempNote);
                }
                // Counters and the list insert run only after AddNote and binding succeed; a
                // TNException skips them, yet the note object is still returned.
                tempNote.BelongCat.CatNoteNum += 1;
                TNApp.Singleton().UserCurrent.UserNoteNum += 1;
                if (boAddToList)
                {
                    TNApp.NoteListManager.AddNoteItem(tempNote);
                }                
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
            // Focus and select-all run even after a failure, so the user can type a title straight
            // away.
            txtTitle.Focus();
            txtTitle.SelectAll();
            return tempNote;
        }

        /// <summary>
        /// 从服务器上删除当前笔记
        /// </summary>
        public void DeleteCurrentNote()
        {
            // Moves the bound note to the trash with SetFalseNoteList rather than deleting it,
            // then lowers folder, user and tag counters and raises the trash count locally.
            if (mNoteCurrent == null)
            {
                return;
            }
            TNDataNote delNote = mNoteCurrent;
            List<TNDataNote> noteList = new List<TNDataNote>();
            noteList.Add(delNote);
            try
            {
                TNApp.Factory.GetINote().SetFalseNoteList(noteList);

                TNApp.NoteListManager.DelNoteItem(delNote);
                delNote.BelongCat.CatNoteNum -= 1;
                TNApp.Singleton().UserCurrent.UserNoteNum -= 1;
                TNApp.Singleton().UserCurrent.TrashNoteNum += 1;
                List<TNDataTag> noteTagList = delNote.NoteTagList;
                if (noteTagList != null && noteTagList.Count > 0)
                {
                    for (int i = 0; i < noteTagList.Count; i++)
                    {
                        noteTagList[i].TagNoteNum -= 1;
                    }
                }
                // mSaveState is cleared so SetNoteCurrent does not write the trashed note back;
                // the list's first note is then bound, or the empty panel shown if GetFirstNote
                // returns null.
                mSaveState = 0;
                SetNoteCurrent(TNApp.NoteListManager.GetFirstNote());
            }
            catch (TNException ex)
            {
                System.Console.WriteLine(ex.ShowMsg);
                FrmMsg.ShowNormal("删除笔记失败!");
            }
        }

        /// <summary>
        /// 彻底删除笔记
        /// </summary>
        public void RemoveCurrentNote()
        {
            try
            {                
                // GetNoteCurrent also copies the controls into the note, and returns null while
                // the empty panel is shown.
                TNDataNote delNote = GetNoteCurrent();
                if (delNote == null)
                {
                    return;
                }
                List<TNDataNote> noteList = new List<TNDataNote>();
                noteList.Add(delNote);
                // Only TrashNoteNum drops here; the folder and tag counters are the ones
                // DeleteCurrentNote lowers when trashing.
                TNApp.Factory.GetINote().RemoveNoteList(noteList);
                TNApp.Singleton().UserCurrent.TrashNoteNum -= 1;
                TNApp.NoteListManager.DelNoteItem(delNote);

                // As in DeleteCurrentNote, the removed note must not be saved while switching away
                // from it.
                SaveState = 0;
                SetNoteCurrent(TNApp.NoteListManager.GetFirstNote());
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        /// <summary>
        /// 还原回收站笔记
        /// </summary>
        public void ReStoreCurrentNote()
        {
            try
            {
                TNDataNote note = GetNoteCurrent();
                if (note == null)
                {
                    return;
                }
                List<TNDataNote> noteList = new List<TNDataNote>();
                noteList.Add(note);
                // The default folder is passed as the restore target; the folder count goes to the
                // note's own BelongCat when set, otherwise to the default folder.
                TNDataCategory defaultCat = TNApp.Singleton().UserCurrent.GetDefaultCat();
                TNApp.Factory.GetINote().SetTrueNoteList(noteList, defaultCat);
                TNApp.Singleton().UserCurrent.TrashNoteNum -= 1;
                TNApp.Singleton().UserCurrent.UserNoteNum += 1;
                List<TNDataTag> noteTagList = note.NoteTagList;
                if (noteTagList != null && noteTagList.Count > 0)
                {
                    for (int i = 0; i < noteTagList.Count; i++)
                    {
                        noteTagList[i].TagNoteNum += 1;
                    }
                }
                // Trash is set to 0 on the object, but mTrash and the controls change only when
                // SetNoteCurrent binds the next note.
                note.Trash = 0;
                if (note.BelongCat != null)
                {
                    note.BelongCat.CatNoteNum += 1;
                }
                else if (defaultCat != null)
                {
                    defaultCat.CatNoteNum += 1;
                }

                // The restored note leaves the current list and the first remaining note is bound;
                // mSaveState is not cleared here, so any pending edit would be saved first.
                TNApp.NoteListManager.DelNoteItem(note);
                SetNoteCurrent(TNApp.NoteListManager.GetFirstNote());
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        #endregion
        #region 特殊操作

        /// <summary>
        /// 将一个标签从ControlList里移除
        /// </summary>
        /// <param name="tag">要移除的标签</param>
        public void RemoveTagFromTagControlsList(TNDataTag tag)
        {
            // The tag is removed from the tag bar's note list, which GetBindingNote later copies
            // into the note, as well as from the bar itself.
            tagControls.NoteCurrent.NoteTagList.Remove(tag);
            tagControls.RemoveTagFromTagControlsList(tag);
        }

        /// <summary>
        /// 根据正在编辑的笔记的标签列表情况更新标签列表
        /// </summary>
        /// <param name="tag"></param>
        public void UpdateTagFromTagControlsList(TNDataTag tag)
        {
            // Tags the note does not carry are ignored.
            if (tagControls.NoteCurrent.NoteTagList.Contains(tag))
            {
                tagControls.UpdateTagFromTagControlsList(tag);
            }
        }

        /// <summary>
        /// 刷新编辑器控件
        /// </summary>
        public void RefreshBodyHtml()
        {
            // Skipped when the bound note has no attachments.
            if (mNoteCurrent != null && mNoteCurrent.NoteAttList.Count > 0)
            {
                htmlEditor.RefreshBodyHtml();
            }
        }

        /// <summary>
        /// 保存按键入口调用
        /// </summary>
        public void SaveNoteByTip()
        {
            // Shared by the save button, Ctrl+S inside the editor and Ctrl+S on the form; any
            // failure text is shown to the user.
            string strError = "";
            if (!SaveCurrentNote(ref strError))
            {
                FrmMsg.ShowNormal(strError);
            }            
        }

        /// <summary>
        /// 接受来自sendto的输入
        /// </summary>
        public void ReceiveSendToFile()
        {
            // Runs only when the temp send-to file exists; a null or empty array creates no note.
            if (File.Exists(TNAppParam.TempSendToFile))
            {
                JArray ja = new TNSendtoTools().ReadInfo();
                if (ja != null && ja.Count > 0)
                {
                    // A new note with a fixed title is opened first, then each array entry's
                    // string goes to htmlEditor.InsertAttachment, with DoEvents letting the UI
                    // repaint between entries.
                    if (CreateNewNote(null, "发送到", true, true) != null)
                    {
                        foreach (JToken jt in ja)
                        {                            
                            htmlEditor.InsertAttachment(jt.ToString());
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                }
            }
        }

        #endregion
        #endregion
        #region 私有方法

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {                                                           
            // mXHtmlTools must exist before its handlers are assigned below; the key filter and
            // empty panel are built early because later steps use both.
            mXHtmlTools = new TNXHtmlTools();
            InitKeysFilter();
            InitPnlNull();
            tagControls.ITransact = new TNITagControlsImp();

            // The monitor's change event is routed to the same handler as the title box, so body
            // and title edits share one dirty-tracking path.
            mCombSelectIndexChanged = new EventHandler(combCategory_SelectedIndexChanged);
            mNodeTextChanged = new EventHandler(richTxt_TextChanged);

            // These callbacks let TNXHtmlTools look up, download, copy and mark attachments of the
            // current note while converting markup.
            mXHtmlTools.GetAttByDigestHandler = new GetAttByStringDelegate(GetAttByDigest);
            mXHtmlTools.DownLoadAttHandler = new GetAttByStringDelegate(xHtmlTools_DownLoadImgHandler);
            mXHtmlTools.DownLoadTNAttHandler = new DownLoadAttDelegate(xHtmlTools_DownLoadAttHandler);
            mXHtmlTools.SetAttUseingHandler = new GetAttByStringDelegate(SetAttUseing);

            mMonitor = new TNMonitorTools();
            txtTitle.TextChanged += mNodeTextChanged;
            combCategory.SelectedIndexChanged += mCombSelectIndexChanged;
            mMonitor.HtmlTextChangedEvent += new System.Action<bool>(monitor_HtmlTextChangedEvent);             

            // The two InsertAttachment hooks map to the path-based and byte-array AddAttachment
            // overloads respectively.
            htmlEditor.Monitor = mMonitor;
            htmlEditor.InsertAttachmentPrompt = new ZenvaNia.HtmlEditor.InsertAttPromptHandler(InsertAttPrompt);
            htmlEditor.DownLoadAttByMd5Handler = new System.Action<string>(DownLoadAttByMd5);
            htmlEditor.OpenAttByMd5Handler = new Common.Tools.Action<string, bool>(OpenAttByMd5);
            htmlEditor.ShowAttPropertyHandler = new System.Action<string>(ShowAttProperty);
            htmlEditor.SendEmailHanlder = new Common.Tools.Action(SendEmail);
            htmlEditor.InsertAttachmentFirst = new ZenvaNia.HtmlEditor.InsertAttFirstHandler(AddAttachment);
            htmlEditor.InsertAttachmentSecond = new ZenvaNia.HtmlEditor.InsertAttSecondHandler(AddAttachment);
            htmlEditor.PasteContentHandler = new Common.Tools.Action(PasteContent);
            htmlEditor.ShowNotePropertyHandler = new Common.Tools.Action(ShowNoteProperty);
            htmlEditor.DownLoadAllAttHandler = new Common.Tools.Action(DownLoadAllAtt);
            htmlEditor.StatusValueChangedEvent += new ZenvaNia.HtmlEditor.StatusValueChangedHandler(htmlEditor_StatusValueChangedEvent);
            
            // Copied once, so methods reading these fields do not see later changes to TNAppParam.
            mMaxAttSize = TNAppParam.MaxAttSize;
            mAttFilePath = TNAppParam.AttPath;

            tagControls.BorderStyle = BorderStyle.FixedSingle;
            pnlBottom.BackColor = TNAppParam.ControlBackColor;
            toolStrip.BackColor = TNAppParam.ControlBackColor;
            pnlTop.BackColor = TNAppParam.ControlBackColor;
        }

        /// <summary>
        /// 初始化键盘事件过滤功能
        /// </summary>
        private void InitKeysFilter()
        {
            // Registers 17 Ctrl shortcuts plus Escape, Enter, Delete, Tab, F8 and Alt+F4 on the
            // editor's browser; every hit goes to filterTools_ActionFilterEvent, so a key added
            // here needs a matching case there.
            mFilterTools = new TNKeysFilterTools();
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.A, Keys.Control);//Ctrl+A
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.B, Keys.Control);//Ctrl+B
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.C, Keys.Control);//Ctrl+C
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.F, Keys.Control);//Ctrl+F
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.I, Keys.Control);//Ctrl+I
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.L, Keys.Control);//Ctrl+L
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.N, Keys.Control);//Ctrl+N
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.P, Keys.Control);//Ctrl+P
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.Q, Keys.Control);//Ctrl+Q
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.S, Keys.Control);//Ctrl+S
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.T, Keys.Control);//Ctrl+T
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.U, Keys.Control);//Ctrl+U
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.V, Keys.Control);//Ctrl+V
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.W, Keys.Control);//CTRL+W
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.X, Keys.Control);//Ctrl+X
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.Y, Keys.Control);//Ctrl+Y
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.Z, Keys.Control);//Ctrl+Z
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.Escape, Keys.None);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.Enter, Keys.None);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.Delete, Keys.None);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.Tab, Keys.None);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.F8, Keys.None);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.F4, Keys.Alt);
            mFilterTools.ActionFilterEvent += new System.Action<TNFilter>(filterTools_ActionFilterEvent);
        }

        /// <summary>
        /// 初始化当前列表中没有笔记时显示的界面
        /// </summary>
        private void InitPnlNull()
        {
            // Docked to fill the control when swapped in; the links carry tags so
            // pnlNull_SizeChanged can find and recentre them.
            mPnlNull = new Panel();
            mPnlNull.Location = new Point(0, 0);
            mPnlNull.Dock = DockStyle.Fill;
            mPnlNull.BackColor = TNAppParam.ControlBackColor;
            mPnlNull.SizeChanged += new EventHandler(pnlNull_SizeChanged);

            LinkLabel llblAllNote = new LinkLabel();
            llblAllNote.Text = "查看所有笔记";
            llblAllNote.AutoSize = true;
            llblAllNote.Location = new Point(40, 20);
            llblAllNote.Font = new Font("微软雅黑", 9, FontStyle.Regular);
            llblAllNote.LinkClicked += new LinkLabelLinkClickedEventHandler(llblAllNote_LinkClicked);
            // This tag string is matched in pnlNull_SizeChanged; renaming one side stops that link
            // from being recentred.
            llblAllNote.Tag = "AllNote";
            mPnlNull.Controls.Add(llblAllNote);

            LinkLabel llblNewNote = new LinkLabel();
            llblNewNote.Text = "新建笔记";
            llblNewNote.AutoSize = true;
            llblNewNote.Tag = "NewNote";
            llblNewNote.Location = new Point(160, 20);
            llblNewNote.Font = new Font("微软雅黑", 9, FontStyle.Regular);
            llblNewNote.LinkClicked += new LinkLabelLinkClickedEventHandler(llblAddNote_LinkClicked);            
            mPnlNull.Controls.Add(llblNewNote);
        } 

        /// <summary>
        /// 重置自动保存参数
        /// </summary>
        private void ReSetAutoSaveParam()
        {
            // Called at the end of every binding: the note starts clean, the counter restarts, and
            // the running timer does nothing until an edit sets mSaveState to 1.
            mCurrentSecond = 0;
            mSaveState = 0;
            timerAutoSave.Enabled = true;
        }

        /// <summary>
        /// 设置笔记垃圾状态
        /// </summary>
        /// <param name="trash">垃圾状态</param>
        private void SetTrash(int trash)
        {
            // mTrash is stored before the checks, so an unexpected value still becomes the current
            // state after the error message.
            mTrash = trash;
            // 0 unlocks title, folder, tags and the attachment button and hides restore; 2 locks
            // them, turns the delete button into permanent removal and shows restore.
            if (mTrash == 0)
            {
                htmlEditor.IsRefreshToolBar = true;
                txtTitle.Enabled = true;
                combCategory.Enabled = true;
                tagControls.Enabled = true;
                tsBtnAddAtt.Enabled = true;
                tsBtnDelNote.Text = "删除笔记";
                tsBtnDelNote.ToolTipText = "删除笔记";
                tsBtnRestore.Visible = false;
            }
            else if (mTrash == 2)
            {
                htmlEditor.IsRefreshToolBar = false;
                txtTitle.Enabled = false;
                combCategory.Enabled = false;
                tagControls.Enabled = false;
                tsBtnAddAtt.Enabled = false;
                tsBtnDelNote.Text = "彻底删除笔记";
                tsBtnDelNote.ToolTipText = "彻底删除笔记";
                tsBtnRestore.Visible = true;
            }
            else if (mTrash != 3)
            {
                FrmMsg.ShowNormal("TNNoteEditorControl：业务逻辑错误");
            }
        }

        /// <summary>
        /// 根据保存状态设置状态
        /// </summary>
        private void SetUIWithSaveState()
        {
            // With no note nothing changes; otherwise the label is black when clean and blue when
            // dirty, and shows LastUpdate, which SaveCurrentNote sets to the current time.
            if (mNoteCurrent != null)
            {
                if (SaveState == 0)
                {
                    lblSaveStatus.ForeColor = Color.Black;
                }
                else
                {
                    lblSaveStatus.ForeColor = Color.FromArgb(68, 141, 212);
                }
                lblSaveStatus.Text = String.Format("上次保存：{0}", mNoteCurrent.LastUpdate);
            }
        }

        /// <summary>
        /// 刷新或设置当前笔记
        /// </summary>
        /// <param name="note">当前正在编辑的笔记</param>
        private void RefreshOrSetNoteCurrent(TNDataNote note)
        {
            // A null note swaps in the empty panel but keeps mNoteCurrent, so methods that test
            // only mNoteCurrent still see the previous note.
            if (note == null)//如果正在编辑的笔记为空
            {
                if (!mIsPnlNull)
                {
                    mIsPnlNull = true;
                    // Controls.Clear removes the child without disposing it, so both panels live
                    // on and are swapped back and forth.
                    this.Controls.Clear();
                    this.Controls.Add(mPnlNull);
                }
                return;               
            }
            if (mIsPnlNull)
            {
                mIsPnlNull = false;
                this.Controls.Clear();
                this.Controls.Add(pnlNotePanel);
            }
            // Assigned before BindingNote, which reads everything from mNoteCurrent.
            mNoteCurrent = note;
            BindingNote();
        }

        /// <summary>
        /// 向编辑框添加附件
        /// </summary>
        /// <param name="strFormerFilePath">附件路径</param>
        /// <returns>返回添加的附件</returns>
        private TNDataAttachment AddAttachment(string strFormerFilePath)
        {
            // Path-based attachments are handed to TNComplexUtils together with the bound note;
            // without a note, null is returned.
            if (mNoteCurrent == null)
            {
                return null;
            }
            return new TNComplexUtils().AddAttachment(strFormerFilePath, mNoteCurrent, true, null);                       
        }

        /// <summary>
        /// 向编辑框添加附件
        /// </summary>
        /// <param name="bufferFile">附件的字节流</param>
        /// <param name="strFileName">附件名称</param>
        /// <returns>返回添加的附件</returns>
        private TNDataAttachment AddAttachment(byte[] bufferFile, string strFileName)
        {
            // Null comes back for a missing note, buffer or name, a name GetFileName2 rejects, an
            // oversized buffer, a failed file write or any exception.
            if (mNoteCurrent == null || bufferFile == null
                || strFileName == null)
            {
                return null;
            }
            strFileName = GetFileName2(strFileName); //这里会改变图片名称、保证图片名称符合规范
            if (strFileName == null)
            {
                return null;
            }
            try
            {
                // The message shows the limit in whole megabytes; a limit of 5242880 bytes prints
                // 5.
                if (bufferFile.GetLength(0) > mMaxAttSize)
                {
                    FrmMsg.ShowNormal(String.Format("添加附件失败\n附件过大,超过{0}M的限制！\r\n文件名:{1}", mMaxAttSize / 1024 / 1024, strFileName));
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            // The record is inserted before the file is written because the file name comes from
            // att.AttLocalId as it stands after the insert.
            TNDataAttachment att = new TNDataAttachment();
            try
            {
                att.NoteLocalId = mNoteCurrent.NoteLocalId;
                att.AttLocalId = -1;
                att.AttId = -1;
                att.AttName = strFileName;
                att.CreateTime = DateTime.Now;
                att.LastAccess = DateTime.Now;
                att.Path = (att.AttLocalId / 1000).ToString() + "\\" + att.AttLocalId.ToString();
                att.Digest = TNDataConverter.GetFileMD5String(bufferFile);
                // Inserted as trash, and made live only once its file is written.
                att.Trash = 1;
                att.Revision = -1;
                att.UploadFlag = -1;
                att.ServerUploadFlag = -1;
                TNApp.Factory.GetIAttachment().AddAttachment(att);
                
                att.AttId = -1;
                att.CreateTime = DateTime.Now;
                att.LastAccess = DateTime.Now;
                // The path is rebuilt after the insert; AttLocalId 12345 gives 12\12345, the same
                // folder and file split used for the write below.
                att.Path = String.Format("{0}\\{1}", att.AttLocalId / 1000, att.AttLocalId);
                att.State = ESyncState.New;
                att.Size = bufferFile.GetLength(0);

                bool boIsPic = false;
                // The upper-cased name is tested against each enum name with leading underscores
                // removed, so _PDF matches REPORT.PDF; the first match in declaration order wins,
                // and no match gives None.
                foreach (string str in Enum.GetNames(typeof(EAttExtension)))
                {
                    if (att.AttName.ToUpper().EndsWith(str.TrimStart(new char[] { '_' })))
                    {
                        att.Type = (EAttExtension)Enum.Parse(typeof(EAttExtension), str);
                        boIsPic = true;
                        break;
                    }
                }
                if (!boIsPic)
                {
                    att.Type = EAttExtension.None;
                }

                string strAttPath = mAttFilePath + "\\" + (att.AttLocalId / 1000).ToString();
                if (mFileTools == null)
                {
                    mFileTools = new TNFileTools();
                }
                // If the write fails, the record stays stored with Trash 1 and null is returned.
                if (!mFileTools.WriteFileCreate(strAttPath + "\\" + att.AttLocalId.ToString(), bufferFile))
                {
                    return null;
                }
                // Only after the file is on disk is the record made live and added to the note's
                // list.
                att.Trash = 0;
                TNApp.Factory.GetIAttachment().UpdateAttachment(att);
                mNoteCurrent.NoteAttList.Add(att);
            }
            catch (Exception ex)
            {
                att = null;
                System.Console.WriteLine(ex.Message);
            }
            return att;
        }

        /// <summary>
        /// 根据原始文件名生成文件名
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private string GetFileName2(string strFileName)
        {
            // A name with both base and extension joining to under 100 characters is kept, one
            // over 100 becomes a fixed prefix plus a yyyyMMdd-HHmmss-ff timestamp with the same
            // extension, and anything else gives null; for example, photo.jpg stays, a
            // 120-character base with .pdf is replaced, and readme returns null.
            string strFileName1 = "";
            string strFileName2 = "";
            string strExt = "";

            //查找文件名中最后出现的"."的位置
            int intPointPos = strFileName.LastIndexOf(".");
            // A dot at position 0 leaves the base empty, so a name like .config is rejected unless
            // it runs past 100 characters.
            if (intPointPos > 0)
            {
                strFileName2 = strFileName.Substring(0, intPointPos);
            }
            // A trailing dot leaves the extension empty, which also ends in null.
            if (intPointPos + 1 < strFileName.Length)
            {
                strExt = strFileName.Substring(intPointPos + 1);
            }

            //如果合并后文件名小于100
            if (strFileName2 != "" && strExt != "" && strFileName2.Length + 1 + strExt.Length < 100)
            {
                strFileName1 = String.Format("{0}.{1}", strFileName2, strExt);
            }
            //如果合并后文件名大于100
            else if (strExt != "" && strFileName2.Length + 1 + strExt.Length > 100)
            {
                strFileName1 = String.Format("附件{0}.{1}", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"), strExt);
            }
            if (strFileName1.Length > 100 || strFileName1 == "")
            {
                return null;
            }
            return strFileName1;
        }

        /// <summary>
        /// 添加附件
        /// </summary>
        /// <param name="strFormerFilePath">要添加的附件的路径</param>
        /// <param name="attOld">要添加的附件</param>
        /// <returns>成功返回新的笔记附件，失败返回null</returns>
        private TNDataAttachment AddAttachment(string strFormerFilePath, TNDataAttachment attOld)
        {
            // Copies an existing attachment's file into a new record for the bound note: name,
            // size and type come from attOld, the digest from the file itself.
            TNDataAttachment att = new TNDataAttachment();
            try
            {
                att.NoteLocalId = mNoteCurrent.NoteLocalId;
                att.Size = attOld.Size;
                att.AttLocalId = -1;
                att.AttId = -1;
                att.AttName = "";
                att.CreateTime = DateTime.Now;
                att.LastAccess = DateTime.Now;
                att.Path = "";
                att.Digest = TNDataConverter.GetFileMD5String(strFormerFilePath);
                att.Trash = 1;
                att.Revision = -1;
                att.UploadFlag = -1;
                att.ServerUploadFlag = -1;
                // As in the byte-array overload, the path is built from AttLocalId after the
                // insert; here Trash becomes 0 and the record is updated before the file is
                // copied, and the sub-folder is created when missing.
                TNApp.Factory.GetIAttachment().AddAttachment(att);

                att.AttId = -1;
                att.AttName = attOld.AttName;
                att.CreateTime = DateTime.Now;
                att.LastAccess = DateTime.Now;
                att.Path = String.Format("{0}\\{1}", att.AttLocalId / 1000, att.AttLocalId);
                att.State = ESyncState.New;                
                att.Trash = 0;
                att.Type = attOld.Type;
                TNApp.Factory.GetIAttachment().UpdateAttachment(att);

                string strAttPath = mAttFilePath + "\\" + (att.AttLocalId / 1000).ToString();
                if (!Directory.Exists(strAttPath))
                {
                    Directory.CreateDirectory(strAttPath);
                }
                File.Copy(strFormerFilePath, strAttPath + "\\" + att.AttLocalId.ToString(), true);
                mNoteCurrent.NoteAttList.Add(att);
            }
            catch (Exception ex)
            {
                // Any exception, including one raised when no note is bound, yields null.
                att = null;
                System.Console.WriteLine(ex.Message);
            }
            return att;
        }

        /// <summary>
        /// 根据附件下载附件
        /// </summary>
        /// <param name="att"></param>
        private void DownLoadAttachment(TNDataAttachment att)
        {
            // The save dialog filters on the attachment's extension and proposes its stored name.
            using (SaveFileDialog dlgSaveFile = new SaveFileDialog())
            {
                dlgSaveFile.Filter = String.Format("*.{0}|*.{0}", att.Extension);
                dlgSaveFile.FileName = att.AttName;
                dlgSaveFile.RestoreDirectory = true;
                if (dlgSaveFile.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The stored file is copied when present; otherwise UploadFlag and
                        // ServerUploadFlag pick one of two messages, and any other combination
                        // shows nothing.
                        string strPath = mAttFilePath + att.Path;
                        if (File.Exists(strPath))
                        {
                            File.Copy(strPath, dlgSaveFile.FileName, true);
                        }
                        else
                        {
                            if (att.UploadFlag == 1 && att.ServerUploadFlag == 0)
                            {
                                FrmMsg.ShowNormal("该附件还未从服务器端下载，\r\n请同步数据后重试!");
                            }
                            else if (att.UploadFlag == 1 && att.ServerUploadFlag == -1)
                            {
                                FrmMsg.ShowNormal("该附件还未上传到服务器端!");
                            }
                        }
                    }
                    catch (IOException ex)
                    {
                        System.Console.WriteLine(ex.Message);
                        FrmMsg.ShowNormal("下载附件失败!");
                    }
                }
            }
        }

        /// <summary>
        /// 提示添加附件
        /// </summary>
        /// <returns>返回要添加的附件</returns>
        private TNDataAttachment InsertAttPrompt()
        {
            // Cancelling returns null; the chosen file's folder is remembered, so C:\docs\a.txt
            // stores C:\docs.
            string strPath = "";
            using (OpenFileDialog openDialog = new OpenFileDialog())
            {
                openDialog.Multiselect = false;
                openDialog.RestoreDirectory = true;
                openDialog.CheckFileExists = true;
                openDialog.CheckPathExists = true;
                openDialog.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                DialogResult result = openDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    strPath = openDialog.FileName;
                    TNAppParam.UserSetting.LastSelectedPath = openDialog.FileName.Substring(0, openDialog.FileName.LastIndexOf("\\"));
                }
                else
                {
                    return null;
                }
            }
            return AddAttachment(strPath);
        }

        /// <summary>
        /// 根据附件Md5下载附件
        /// </summary>
        /// <param name="strMd5"></param>
        private void DownLoadAttByMd5(string strMd5)
        {
            // Matches by digest in the bound note's list; when there is no match, the user is
            // offered removal of the broken link from the body.
            TNDataAttachment att = mNoteCurrent.NoteAttList.Find(delegate(TNDataAttachment attTemp) { return attTemp.Digest == strMd5; });
            if (att != null)
            {
                DownLoadAttachment(att);
            }
            else
            {
                System.Windows.Forms.DialogResult dResult = FrmMsg.ShowYesNo("没有找到该附件，您是否要将这个无效链接删除？");
                if (dResult == DialogResult.Yes)
                {
                    htmlEditor.DelAttAndPic();
                }
            }
        }

        /// <summary>
        /// 打开某一附件
        /// </summary>
        /// <param name="strMd5">附件的Md5</param>
        private void OpenAttByMd5(string strMd5, bool bo)
        {
            // Opens a copy under TNAppParam.TempAttPath named AttLocalId.extension through the
            // shell, reusing a copy already there.
            TNDataAttachment att = mNoteCurrent.NoteAttList.Find(delegate(TNDataAttachment attTemp) { return attTemp.Digest == strMd5; });
            if (att == null)
            {
                return;
            }
            // With bo false, types after UNKONW up to and including _HTML, except _PDF, are not
            // opened; with bo true every type is.
            if (!bo && att.Type > EAttExtension.UNKONW && att.Type <= EAttExtension._HTML && att.Type != EAttExtension._PDF)
            {
                return;
            }
            string strExt = att.Extension;
            // An empty Extension falls back to the lower-case enum name of the type.
            if (strExt == "")
            {
                strExt = att.Type.ToString().ToLower();
            }
            string strPath = String.Format("{0}{1}.{2}", TNAppParam.TempAttPath, att.AttLocalId, strExt);
            if (File.Exists(strPath))
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    System.Diagnostics.Process.Start(strPath);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                this.Cursor = Cursors.Default;
            }
            else
            {
                try
                {
                    // A missing stored file gets the same two-case message as DownLoadAttachment
                    // and stops before any copy.
                    string strAttPath = String.Format("{0}{1}", TNAppParam.AttPath, att.Path);
                    if (!File.Exists(strAttPath))
                    {
                        if (att.UploadFlag == 1 && att.ServerUploadFlag == 0)
                        {
                            FrmMsg.ShowNormal("该附件还未从服务器端下载，\r\n请同步数据后重试!");
                        }
                        else if (att.UploadFlag == 1 && att.ServerUploadFlag == -1)
                        {
                            FrmMsg.ShowNormal("该附件还未上传到服务器端!");
                        }
                        return;
                    }
                    if (!Directory.Exists(TNAppParam.TempAttPath))
                    {
                        Directory.CreateDirectory(TNAppParam.TempAttPath);
                    }
                    File.Copy(strAttPath, strPath, true);
                    this.Cursor = Cursors.WaitCursor;                    
                    System.Diagnostics.Process.Start(strPath);
                }
                catch (Exception ex)
                {
                    FrmMsg.ShowNormal(ex.Message);
                }
                this.Cursor = Cursors.Default;
            }
        }
        
        /// <summary>
        /// 显示笔记属性
        /// </summary>
        private void ShowNoteProperty()
        {
            TNApp.NoteEditManager.ShowProperty(mNoteCurrent);
        }

        /// <summary>
        /// 显示附件属性
        /// </summary>
        /// <param name="strMd5"></param>
        private void ShowAttProperty(string strMd5)
        {
            // Looks the digest up in the bound note; the property dialog can start a download
            // through DownLoadAttByMd5.
            TNDataAttachment att = GetAttByDigest(strMd5);
            if (att == null)
            {
                return;
            }
            FrmAttProperty frmAttProperty = new FrmAttProperty(att);
            frmAttProperty.DownLoadAttByMd5Handler = DownLoadAttByMd5;
            frmAttProperty.ShowDialog();
        }

        /// <summary>
        /// 从当前笔记中下载所有的附件
        /// </summary>                 
        private void DownLoadAllAtt()
        {
            // Only attachments with Trash 0 are exported; no attachments and only trashed ones
            // show the same message.
            if (mNoteCurrent.NoteAttList == null || mNoteCurrent.NoteAttList.Count == 0)
            {
                FrmMsg.ShowNormal("该笔记没有附件!");
                return;
            }
            List<TNDataAttachment> attList = mNoteCurrent.NoteAttList.FindAll(delegate(TNDataAttachment att) { return att.Trash == 0; });
            if (attList == null || attList.Count == 0)
            {
                FrmMsg.ShowNormal("该笔记没有附件!");
                return;
            }
            string strSelectPath = "";
            using (FolderBrowserDialog fdlg = new FolderBrowserDialog())
            {
                fdlg.SelectedPath = TNAppParam.UserSetting.LastSelectedPath;
                fdlg.ShowNewFolderButton = true;
                fdlg.Description = "行客记事\r\n请选择您要保存附件的目录：";
                if (fdlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                strSelectPath = fdlg.SelectedPath;//获取Dialog选择的目录
                TNAppParam.UserSetting.LastSelectedPath = strSelectPath;
            }
            string strAttPath = "";
            string strFile = "";
            {
                int i = 0;
                // Each copy is named index_name, the index counting only files actually copied, so
                // two attachments named a.png become 0_a.png and 1_a.png; missing files are
                // skipped and the success prompt still appears.
                foreach (TNDataAttachment att in attList)
                {
                    try
                    {
                        strAttPath = String.Format("{0}\\{1}", mAttFilePath, att.Path);
                        if (File.Exists(strAttPath))
                        {
                            strFile = String.Format("{0}\\{2}_{1}", strSelectPath, att.AttName, i);
                            File.Copy(strAttPath, strFile, true);//复制文件
                            i++;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
                DialogResult result = FrmMsg.ShowYesNo("导出附件成功！\r\n您是否立即查看附件？");
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        System.Diagnostics.Process.Start(strSelectPath);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 将当前笔记以邮件方式打开
        /// </summary>
        private void SendEmail()
        {
            // A blank title falls back to a fixed subject; title and mail body go inside single
            // quotes into a mailto URI with a fixed recipient, opened through the shell.
            String title = txtTitle.Text.Trim();
            if (title == "")
            {
                title = "发送邮件";
            }
            String mailtoString =
                string.Format("mailto:{0}?subject='{1}'&body='{2}'", "recipient@mail.example", title, GetEmailBody());
            try
            {
                System.Diagnostics.Process.Start(mailtoString);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message); ;
            }
        }

        /// <summary>
        /// 获取作为电子邮件发送的Html
        /// </summary>
        private string GetEmailBody()
        {
            // TNXHtmlTools.GetEmailBody rewrites the editor HTML in place; a null body gives an
            // empty string.
            string strBody = htmlEditor.GetHtml();
            if (strBody == null)
            {
                return "";
            }
            mXHtmlTools.GetEmailBody(ref strBody);
            return strBody;
        }

        /// <summary>
        /// 从作为参数的网络路径下载附件
        /// </summary>
        /// <param name="strImgUrl">Url</param>
        /// <returns>返回下载的附件</returns>
        private TNDataAttachment xHtmlTools_DownLoadImgHandler(string strImgUrl)
        {
            // Three source kinds are handled: http or https URLs are downloaded and stored through
            // the byte-array AddAttachment, a drive path such as C:\img\a.png (":\" at index 1)
            // goes to the path overload, and anything else returns null.
            byte[] buffer = null;            
            TNDataAttachment att = null;
            //如果为网络路径，则下载
            if (strImgUrl.IndexOf("http://") == 0 || strImgUrl.IndexOf("https://") == 0)
            {
                if (mNetTools == null)
                {
                    mNetTools = new TNNetTools();
                }
                string mimeType = "";
                mNetTools.DownLoadFile(strImgUrl, ref buffer, null, ref mimeType);
                if (buffer != null && buffer.Length > 0)
                {
                    string ext = string.Empty;
                    // The extension comes only from the response MIME type, matched by substring;
                    // an empty or unmapped type is logged and yields null, so nothing is stored.
                    if (mimeType != null && mimeType != "")
                    {
                        if (mimeType.IndexOf("image/gif") > -1)
                        {
                            ext = "gif";
                        }
                        else if (mimeType.IndexOf("image/jpeg") > -1 || mimeType.IndexOf("image/jpg") > -1)
                        {
                            ext = "jpg";
                        }
                        else if (mimeType.IndexOf("application/x-MS-bmp") > -1)
                        {
                            ext = "bmp";
                        }
                        else if (mimeType.IndexOf("image/png") > -1)
                        {
                            ext = "png";
                        }
                        else if (mimeType.IndexOf("image/svg-xml") > -1)
                        {
                            ext = "svg";
                        }
                        //根据mimeType获取附件类型
                        else if (mimeType.IndexOf("application/octet-stream") > -1)
                        {
                            ext = "ico";
                        }
                        else if (mimeType.IndexOf("image/tiff") > -1)
                        {
                            ext = "tif";
                        }
                    }
                    if (ext == string.Empty)
                    {
                        new TNUtils().WriteLog(String.Format("不支持的Mime-Type格式 -- {0}", mimeType), ELogType.Error);
                        return null;
                    }
                    // The generated name has a timestamp base without dots and a short extension,
                    // so GetFileName2 keeps it.
                    att = AddAttachment(buffer, String.Format("附件{0}.{1}", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"), ext));
                }
            }
            //如果为磁盘路径，则赋值
            else if (strImgUrl.IndexOf(":\\") == 1)
            {
                att = AddAttachment(strImgUrl);
            }
            else
            {
                att = null;
            }
            return att;
        }

        /// <summary>
        /// 从作为参数的格式路径下载附件
        /// </summary>
        /// <param name="strFormerPath">附件的原始路径</param>
        /// <param name="strMD5">附件MD5</param>
        /// <returns>返回下载的附件</returns>
        private TNDataAttachment xHtmlTools_DownLoadAttHandler(string strFormerPath, string strMD5, TNDataAttachment attOld)
        {
            // Resolves a reference to an attachment stored elsewhere: a null attOld is looked up
            // by MD5, and a missing record or source file returns null.
            if (strFormerPath == null || strMD5 == null)
            {
                return null;
            }
            if (attOld == null)
            {
                attOld = TNApp.Factory.GetIAttachment().GetAttByMd5(strMD5, 0);
                if (attOld == null)
                {
                    return null;
                }
            }

            //可能是从缩略图查看器过来的
            if (strFormerPath.IndexOf(TNAppParam.AppDataPath) > -1 
                && strFormerPath.IndexOf("Thumbnail") > -1)
            {
                // A path inside the app data folder that contains Thumbnail is replaced by the
                // stored file under AttPath, so the stored attachment is copied rather than the
                // path given.
                strFormerPath = String.Format("{0}{1}", TNAppParam.AttPath, attOld.Path);
            }
            if (!File.Exists(strFormerPath))
            {
                return null;
            }
            return AddAttachment(strFormerPath, attOld);
        }       

        /// <summary>
        /// 获取Url图片地址的图片名
        /// </summary>
        /// <param name="strUrl">图片Url</param>
        /// <returns>图片名</returns>
        private string UrlImgName(string strUrl)
        {
            int pos = strUrl.LastIndexOf('/');
            string backName = "";
            if (pos > -1 && strUrl.LastIndexOf('.') > pos)
            {
                backName = strUrl.Substring(pos + 1);
                pos = backName.IndexOf("?");
                if (pos > 0)
                {
                    backName = backName.Substring(0, pos);
                }
                pos = backName.IndexOf("&");
                if (pos > 0)
                {
                    backName = backName.Substring(0, pos);
                }
                return backName;
            }
            else
            {
                return String.Format("附件{0}.jpg",DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"));
            }
        }

        /// <summary>
        /// 获取笔记中的附件
        /// </summary>
        /// <param name="strDigest"></param>
        /// <returns></returns>
        private TNDataAttachment GetAttByDigest(string strDigest)
        {
            // Returns the first attachment of the bound note with this digest, or null with no
            // note or no match.
            TNDataAttachment att = null;
            if (mNoteCurrent != null)
            {
                att = mNoteCurrent.NoteAttList.Find(delegate(TNDataAttachment attTemp) { return attTemp.Digest == strDigest; });
            }
            return att;
        }

        /// <summary>
        /// Marks the first attachment with this digest that is not yet in use, so two attachments
        /// sharing a digest need two calls. GetBindingNote clears IsUse on all attachments before
        /// conversion, this handler given to mXHtmlTools in Init sets it again, and SaveCurrentNote
        /// trashes or revives attachments from the result.
        /// </summary>
        private TNDataAttachment SetAttUseing(string strDigest)
        {
            TNDataAttachment att = null;
            if (mNoteCurrent != null)
            {
                att = mNoteCurrent.NoteAttList.Find(delegate(TNDataAttachment attTemp)
                {
                    return attTemp.Digest == strDigest && attTemp.IsUse == false;
                });
                if (att != null)
                {
                    att.IsUse = true;
                }
            }
            return att;
        }

        /// <summary>
        /// 粘贴剪贴板里的Html
        /// </summary>
        private void PasteContent()
        {
            // Toolbar refresh is switched off for the paste and switched back on at the end.
            htmlEditor.IsRefreshToolBar = false;
            //如果剪贴板中是Html
            if (Clipboard.ContainsText(TextDataFormat.Html))
            {
                // The clipboard HTML is read as raw bytes and decoded as UTF-8, header lines
                // included, for GetPasteHtml to parse.
                MemoryStream stream = Clipboard.GetData("Html Format") as MemoryStream;
                if (stream == null)
                {
                    return;
                }
                stream.Position = 0;
                byte[] bt = new byte[stream.Length];
                stream.Read(bt, 0, (int)stream.Length);
                string strFullHtml = Encoding.UTF8.GetString(bt);
                // HTML with an img tag is converted on a background worker behind a modal progress
                // dialog, and AsyncCompleted inserts the result; other HTML is converted and
                // inserted on the UI thread.
                if (Regex.IsMatch(strFullHtml, "<img[^>]*src[\\s]*=[^>]*", RegexOptions.IgnoreCase))//如果剪贴板中存在图片，则启动专门的线程
                {
                    using (FrmTipPrompt frm = new FrmTipPrompt())
                    {
                        frm.SetParam(new TNDoWorkHandler(GetPasteHtml), new System.Action<RunWorkerCompletedEventArgs>(AsyncCompleted), strFullHtml, "正在粘贴");
                        frm.ShowDialog();
                    }
                }
                else //就当前线程执行
                {
                    htmlEditor.InsertHtml(GetPasteHtml(null, null, strFullHtml));
                }
            }
            //如果剪贴板中有图片
            else if (Clipboard.ContainsImage())
            {
                // A bitmap is re-encoded as JPEG and inserted under a timestamped name.
                Image image = Clipboard.GetImage();
                byte[] bt = null;                
                using (MemoryStream ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Jpeg);
                    bt = ms.ToArray();
                    if (bt != null)
                    {
                        string strName = String.Format("复制{0}.jpg", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"));
                        htmlEditor.InsertAttachment(bt, strName);                        
                    }
                }
            }                      
            //如果从文件复制的
            else if (Clipboard.ContainsFileDropList())
            {
                // Each copied file path goes to the editor in turn, with DoEvents between files.
                StringCollection strCol = Clipboard.GetFileDropList();
                if (strCol != null)
                {
                    foreach (string strFileName in strCol)
                    {
                        htmlEditor.InsertAttachment(strFileName);
                        System.Windows.Forms.Application.DoEvents(); 
                    }
                }
            }
            //如果剪贴板中有文本
            else if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                // Plain text goes to the editor's normal paste.
                htmlEditor.PasteNormal();
            }                   
            //其他情况，查看是否是附件
            else
            {
                // Otherwise the data object is checked for the FileGroupDescriptor and
                // FileContents formats the Windows shell uses for virtual files; an attachment is
                // built only when both are present.
                IDataObject iData = Clipboard.GetDataObject();
                string[] arrFormats = iData.GetFormats();
                bool boIsFileGroup = false;
                bool boIsFileContents = false;
                if (arrFormats != null && arrFormats.Length >= 2)
                {
                    foreach (string current in arrFormats)
                    {
                        if (current == "FileGroupDescriptor")
                        {
                            boIsFileGroup = true;
                        }
                        else if (current == "FileContents")
                        {
                            boIsFileContents = true;
                        }
                    }
                }
                if (boIsFileContents)
                {
                    //在OutLook中复制附件时会进入这里
                    if (boIsFileGroup)
                    {
                        try
                        {
                            StringBuilder strFileName = null;
                            using (Stream streamDataObject = Clipboard.GetDataObject().GetData("FileGroupDescriptor") as Stream)
                            {
                                if (streamDataObject != null)//附件名
                                {                                    
                                    // The name is read from the first 512 bytes starting at offset
                                    // 76, one char per byte, up to the first zero byte.
                                    strFileName = new StringBuilder(20);
                                    byte[] byteData = new byte[512];
                                    streamDataObject.Read(byteData, 0, 512);
                                    for (int i = 76; byteData[i] != 0; i++)
                                    {
                                        strFileName.Append(Convert.ToChar(byteData[i]));
                                    }
                                }                                
                            }
                            if (strFileName != null)//附件内容
                            {
                                byte[] strBufferFile = null;
                                // The FileContents stream is copied whole into a byte array and
                                // inserted under that name; any error is logged as a warning.
                                using (MemoryStream streamDataObject = Clipboard.GetDataObject().GetData("FileContents", true) as MemoryStream)
                                {
                                    if (streamDataObject != null)
                                    {
                                        strBufferFile = new byte[streamDataObject.Length];
                                        streamDataObject.Position = 0;
                                        streamDataObject.Read(strBufferFile, 0, (int)streamDataObject.Length);
                                    }
                                }
                                if (strBufferFile != null)
                                {
                                    System.Windows.Forms.Application.DoEvents(); 
                                    htmlEditor.InsertAttachment(strBufferFile, strFileName.ToString());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            new TNUtils().WriteLog(String.Format("在OutLook中Copy附件发生错误:{0}", ex.Message), ELogType.Warring);
                        }
                    }
                }
            }
            htmlEditor.IsRefreshToolBar = true;
        }

        /// <summary>
        /// 获取粘贴的Html
        /// </summary>
        /// <param name="worker"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private string GetPasteHtml(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Background-worker entry point: the clipboard HTML arrives in e.Argument, and a null
            // argument gives a null result.
            string strFullHtml = "";
            if (e.Argument == null)
            {
                return null;
            }
            strFullHtml = e.Argument.ToString();
            return GetPasteHtml(worker, e, strFullHtml);
        
        }

        /// <summary>
        /// 获取粘贴的Html
        /// </summary>
        /// <param name="worker"></param>
        /// <param name="e"></param>
        /// <param name="strFullHtml"></param>
        /// <returns></returns>
        private string GetPasteHtml(BackgroundWorker worker, DoWorkEventArgs e, string strFullHtml)
        {
            //获得原网页中的链接
            int intSource = -1;
            int intEndOfLine = -1;
            string strSource = null;
            int intSepLen = -1;
            int intSourceLen = -1;
            // The SourceURL header line gives the page address: with SourceURL: at index 100 and
            // the line break at 120, the URL starts at 110 and is 120 - 100 - 11 + 1 = 10
            // characters long, ending just before the break.
            intSource = strFullHtml.IndexOf("SourceURL:");
            if (intSource >= 0)
            {
                intEndOfLine = strFullHtml.IndexOf("\r\n", intSource);
                if (intEndOfLine >= 0)
                {
                    intSepLen = intSource + 10;
                    if (intSepLen >= 0)
                    {
                        intSourceLen = intEndOfLine - intSource - 11;
                        if (intSepLen + intSourceLen <= strFullHtml.Length)
                        {
                            strSource = strFullHtml.Substring(intSepLen, intSourceLen + 1);
                        }
                    }
                }
            }

            //截取Body中内容
            intEndOfLine = strFullHtml.IndexOf('<');
            // Everything before the first '<' is header text and is dropped; TNXHtmlTools converts
            // the rest using the source address and the user's link setting.
            string strBody = strFullHtml.Substring(intEndOfLine);
            //网页转换为程序适应格式
            mXHtmlTools.LoadStringAsXml(worker, e, ref strBody, strSource, TNAppParam.UserSetting.IsNeedLink);
            return strBody;
        }

        /// <summary>
        /// 在获取粘贴的Html的异步操作完成后调用
        /// </summary>
        /// <param name="e"></param>
        private void AsyncCompleted(RunWorkerCompletedEventArgs e)
        {
            // Cancelled runs and null results insert nothing.
            if (e.Cancelled)
            {
                return;
            }
            if (e.Result == null)
            {
                return;
            }
            
            string strBody = e.Result.ToString();
            htmlEditor.InsertHtml(strBody);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>        
        private void BindingNote()
        {
            // A note not fully read yet is loaded in full once, with its access time and count
            // bumped; a load failure shows the message and returns before any control is touched.
            if (!mNoteCurrent.IsReadFull)
            {
                try
                {
                    mNoteCurrent.LastAccess = DateTime.Now;
                    mNoteCurrent.AccessTimes++;
                    TNApp.Factory.GetINote().GetCompleteNote(mNoteCurrent);
                    mNoteCurrent.IsReadFull = true;
                }
                catch (TNException ex)
                {
                    FrmMsg.ShowNormal(ex.ShowMsg);
                    return;
                }
            }            
            
            tagControls.NoteCurrent = mNoteCurrent;
            // Guards the title and drop-down writes below from being taken as user edits.
            mIsBinding = true;
            txtTitle.Text = mNoteCurrent.Title;
            // Converted in place to display form, so mNoteCurrent.Content holds display markup
            // until GetBindingNote converts it back.
            mXHtmlTools.SaveTNMLToShowTNML(ref mNoteCurrent.Content);
            htmlEditor.SetHtml(mNoteCurrent.Content, mNoteCurrent.Trash);
            // For any Trash other than 0, every key is filtered in the editor's browser.
            if (mNoteCurrent.Trash == 0)
            {
                mFilterTools.FilterAllKeys = false;
            }
            else
            {
                mFilterTools.FilterAllKeys = true;
            }
            if (mNoteCurrent.BelongCat == null)
            {
                combCategory.SelectedItem = null;
            }
            else
            {
                // The folder is found by Equals against the wrapped categories; no match clears
                // the selection.
                TNBindingCategory selectedCat = null;
                if (mBindingCatList == null)
                {
                    return;
                }
                foreach (TNBindingCategory cat in mBindingCatList)
                {

                    if (cat.Cat.Equals(mNoteCurrent.BelongCat))
                    {
                        selectedCat = cat;
                        break;
                    }
                }
                if (selectedCat != null)
                {
                    combCategory.SelectedItem = selectedCat;
                }
                else
                {
                    combCategory.SelectedItem = null;
                }
            }
            mIsBinding = false;
            // Binding ends with a clean state, a running timer, the save label and the
            // Trash-dependent controls.
            ReSetAutoSaveParam();
            SetUIWithSaveState();
            SetTrash(mNoteCurrent.Trash);
        }

        /// <summary>
        /// 绑定文件夹列表
        /// </summary>
        private void BindingCatList()
        {
            // Items are cleared even when the new list is empty, in which case mBindingCatList
            // keeps its previous contents.
            combCategory.Items.Clear();
            if (mUserCatList == null || mUserCatList.Count == 0)
            {
                return;
            }
            mBindingCatList = new List<TNBindingCategory>();
            foreach (TNDataCategory cat in mUserCatList)
            {
                mBindingCatList.Add(new TNBindingCategory(cat));
            }
            // The drop-down shows CatName, and each item carries its category in Cat.
            combCategory.DisplayMember = "CatName";//默认使用ToString()方法
            combCategory.ValueMember = "Cat";
            combCategory.Items.AddRange(mBindingCatList.ToArray());
            //如果当前笔记不为空，且笔记的所属的分类不为空，则设置编辑器中下拉菜单所选的文件夹
            mIsBinding = true;
            // The selection is made while mIsBinding is set, so combCategory_SelectedIndexChanged
            // does not move the note.
            if (mNoteCurrent != null && mNoteCurrent.BelongCat != null)
            {
                TNBindingCategory selectedCat = null;
                if (mBindingCatList == null)
                {
                    return;
                }
                foreach (TNBindingCategory cat in mBindingCatList)
                {
                    
                    if (cat.Cat.Equals(mNoteCurrent.BelongCat))
                    {
                        selectedCat = cat;
                        break;
                    }
                }
                if (selectedCat != null)
                {
                    combCategory.SelectedItem = selectedCat;
                }
            }
            else
            {
                combCategory.SelectedItem = null;
            }
            mIsBinding = false;
        }

        /// <summary>
        /// 绑定获取笔记
        /// </summary>
        private void GetBindingNote()
        {
            // A blank title becomes the same text the title box shows as its empty tip, and is
            // written back into the box.
            mNoteCurrent.Title = txtTitle.Text.Trim();
            if (mNoteCurrent.Title == "")
            {
                mNoteCurrent.Title = "未命名";
                txtTitle.Text = mNoteCurrent.Title;
            }
            // The tag list is taken by reference from the tag bar's note.
            mNoteCurrent.NoteTagList = this.tagControls.NoteCurrent.NoteTagList;
            // All attachments are marked unused before conversion; SetAttUseing marks the
            // referenced ones again, and SaveCurrentNote acts on the flags.
            mNoteCurrent.NoteAttList.ForEach(delegate(TNDataAttachment att) { att.IsUse = false; });
            string strBody = htmlEditor.GetHtml();
            mXHtmlTools.ShowTNMLToSaveTNML(ref strBody);
            mNoteCurrent.Content = strBody;
            // The digest is the MD5 of the converted stored content, so it changes only when the
            // stored form changes.
            mNoteCurrent.ContentDigest = TNDataConverter.GetMD5String(mNoteCurrent.Content);
            // An empty selection clears BelongCat; SaveCurrentNote then assigns the default
            // folder.
            if (combCategory.SelectedItem == null)
            {
                mNoteCurrent.BelongCat = null;
            }
            else
            {
                mNoteCurrent.BelongCat = (combCategory.SelectedItem as TNBindingCategory).Cat;
            }
        }
        #endregion
        #region 事件处理
        /// <summary>
        /// 快捷键功能
        /// </summary>
        /// <param name="filter"></param>
        private void filterTools_ActionFilterEvent(TNFilter filter)
        {
            // Key-up events are ignored except a plain Enter, whose release resets the line height
            // below.
            if (filter.Type == FilterType.Up)
            { 
                if(filter.KeysFilter != Keys.Return || filter.KeysModifier != Keys.None)
                {
                    return;                    
                }             
            }

            //Esc
            if (filter.KeysModifier == Keys.None)
            {
                switch (filter.KeysFilter)
                {
                    case Keys.Escape:
                        {
                            // Escape closes only the standalone editor form, never the main
                            // window.
                            Form frm = this.FindForm();
                            if (frm is FrmNoteEditor)
                            {
                                frm.Close();
                            }                            
                        } break;
                    //Del
                    case Keys.Delete:
                        {
                            //如果不是删除文件
                            if (!htmlEditor.DelAttAndPic())
                            {
                                // Plain delete runs only when DelAttAndPic reports that no
                                // attachment or picture was removed.
                                htmlEditor.Delete();
                            }
                        } break;
                    //Enter
                    case Keys.Return:
                        {
                            // On Enter down with an image or attachment selected, a substitute key
                            // sequence is sent and the original key is marked with IsStop;
                            // otherwise the key passes through.
                            if(filter.Type == FilterType.Down)
                            {
                                //如果当前选中的是附近
                                if (htmlEditor.SelectedImgAndAtt)
                                {
                                    string strKey = "{LEFT}+{ENTER}{UP}";                                    
                                    System.Windows.Forms.SendKeys.Send(strKey);
                                    System.Windows.Forms.SendKeys.Flush();
                                    filter.IsStop = true;                                    
                                }                                
                                else
                                {
                                    filter.IsStop = false;
                                }
                            }
                            //如果是按键释放时
                            else if(filter.Type == FilterType.Up)
                            {
                                //则调用使文字恢复到正确位置的方法
                                htmlEditor.ResetHeight();
                                filter.IsStop = false;
                            }
                        }break;
                    //TAB
                    case Keys.Tab:
                        {
                            htmlEditor.FormatTabRight();                            
                        }break;
                    //F8
                    case Keys.F8:
                        {
                            // F8 starts a sync only when hosted in the main window.
                            Form frm = this.FindForm();
                            if (frm is FrmMain)
                            {
                                TNApp.Singleton().SyncAtOnce();
                            }
                        } break;
                    default:
                        break;
                }
            }
            //LeftCTRL+
            else if (filter.KeysModifier == Keys.Control)
            {
                switch (filter.KeysFilter)
                {
                    //LeftCTRL+CTRL+A
                    case Keys.A:
                        {                            
                            htmlEditor.SelectAll();                            
                        }break;
                    //LeftCTRL+CTRL+B
                    case Keys.B:
                        {
                            htmlEditor.Bold();                            
                        } break;
                    //LeftCTRL+CTRL+C
                    case Keys.C:
                        {
                            htmlEditor.Copy();
                        } break;
                    //LeftCTRL+CTRL+F
                    case Keys.F:
                        {
                            htmlEditor.FindText();  
                        }break;
                    //LeftCTRL+CTRL+I
                    case Keys.I:
                        {                            
                            htmlEditor.Italic();                            
                        } break;
                    //LeftCTRL+CTRL+L
                    case Keys.L:
                        {
                            htmlEditor.InsertLinkPrompt();                            
                        } break;
                    //LeftCTRL+CTRL+N
                    case Keys.N:
                        {
                            // Ctrl+N creates a note in the selected or default folder, as the
                            // toolbar button does.
                            CreateNewNote();
                        }break;
                    //LeftCTRL+CTRL+P
                    case Keys.P:
                        {
                            htmlEditor.PrePrint();                            
                        } break;
                    //LeftCTRL+CTRL+Q
                    case Keys.Q:
                        {
                            // Ctrl+Q logs out only from the main window.
                            Form frm = this.FindForm();
                            //如果是主界面
                            if (frm is FrmMain)
                            {
                                TNApp.Singleton().LogoutZenvaNia();                                
                            }                            
                        } break;
                    //LeftCTRL+CTRL+S
                    case Keys.S:
                        {                            
                            // Ctrl+S inside the browser is handled here; frm_KeyUp covers the rest
                            // of the form.
                            SaveNoteByTip();
                        } break;
                    //LeftCTRL+CTRL+T
                    case Keys.T:
                        {
                            // Ctrl+T inserts the current time in a fixed date pattern.
                            string strTime= DateTime.Now.ToString("yyyy年MM月dd日 HH:mm");
                            htmlEditor.InsertHtml(strTime);
                        }break;
                    //LeftCTRL+CTRL+U
                    case Keys.U:
                        {                            
                            htmlEditor.Underline();                            
                        } break;
                    //LeftCTRL+CTRL+V
                    case Keys.V:
                        {                            
                            // Ctrl+V goes through PasteContent so clipboard images and files
                            // become attachments.
                            PasteContent();                            
                        } break;
                    //LeftCTRL+CTRL+W
                    case Keys.W:
                        {
                            // Ctrl+W exits only from the main window, asking first while a sync
                            // runs, with the second button focused.
                            Form frm = this.FindForm();
                            //如果是主界面
                            if (frm is FrmMain)
                            {
                                if (TNApp.Singleton().Sync.IsSyncing)
                                {
                                    FrmMain frmMain = frm as FrmMain;
                                    frmMain.ShowZenvaNia();
                                    DialogResult dResult = FrmMsg.Show("正在同步笔记，\r\n您是否要立即退出？", EDialogType.YesNo, EFocusButton.Second, frmMain);
                                    if (dResult != DialogResult.Yes)
                                    {
                                        return;
                                    }                                    
                                }
                                TNApp.Singleton().ExitZenvaNia();                                
                            }                            
                        }break;
                    //LeftCTRL+CTRL+X
                    case Keys.X:
                        {
                            htmlEditor.Cut();
                        } break;
                    //LeftCTRL+CTRL+Y
                    case Keys.Y:
                        {                            
                            htmlEditor.Redo();
                        } break;
                    //LeftCTRL+CTRL+Z
                    case Keys.Z:
                        {
                            htmlEditor.Undo();
                        } break;
                    default:
                        break;
                }
            }
            //ALT+F4
            else if (filter.KeysModifier == Keys.Alt)
            {
                // Alt+F4 is filtered on the browser, so the host form is closed here.
                if (filter.KeysFilter == Keys.F4)
                {
                    Form frm = this.FindForm();
                    if (frm != null)
                    {
                        frm.Close();                        
                    }
                }
            }
        }

        /// <summary>
        /// 当窗体载入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TNNoteEditorControl_Load(object sender, EventArgs e)
        {
            // The form is looked up at load time; if there is none, no close or key hooks are
            // attached.
            Form frmTemp = this.FindForm();
            if (frmTemp != null)
            {
                frmTemp.KeyUp += new KeyEventHandler(frm_KeyUp);
                frmTemp.FormClosing += new FormClosingEventHandler(frm_FormClosing);
                frmTemp.FormClosed += new FormClosedEventHandler(frm_FormClosed);
            }
        }

        /// <summary>
        /// 在下拉列表中选择了一个文件夹，将笔记移动到该文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic selections during binding are ignored; a user choice moves the note at
            // once, without waiting for a save.
            if (mIsBinding)
            {
                return;
            }
            TNBindingCategory selectedCat = combCategory.SelectedItem as TNBindingCategory;
            if (selectedCat == null)
            {
                return;
            }
            try
            {
                List<TNDataNote> notes = new List<TNDataNote>();
                notes.Add(mNoteCurrent);
                // The move is stored first; counters and BelongCat change only if it succeeds. The
                // note is then marked dirty, but the timer and save label are left alone here.
                TNApp.Factory.GetINote().ChangeBelongCategory(notes, selectedCat.Cat);
                mNoteCurrent.State = ESyncState.Modify;
                if (mNoteCurrent.BelongCat != null)
                {
                    mNoteCurrent.BelongCat.CatNoteNum -= 1;
                }
                selectedCat.Cat.CatNoteNum += 1;
                mNoteCurrent.BelongCat = selectedCat.Cat;

                mSaveState = 1;
                // NoteChanged is skipped while the monitor reports it is stopped.
                if (NoteChanged != null && mMonitor != null && !mMonitor.IsStopMonitor)
                {
                    NoteChanged(mNoteCurrent, null);
                }
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }

        /// <summary>
        /// 载入提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pnlNull_SizeChanged(object sender, EventArgs e)
        {
            // Recentres both links; a 684 by 555 panel puts the AllNote link at (222, 247) and the
            // NewNote link at (352, 247).
            System.Collections.IEnumerator iEnm = mPnlNull.Controls.GetEnumerator();
            int width = mPnlNull.Width;
            int height = mPnlNull.Height;
            while (iEnm.MoveNext())
            {
                Control ctrl = iEnm.Current as Control;
                if (ctrl.Tag != null && ctrl.Tag.ToString() == "AllNote")
                {
                    ctrl.Location = new Point(new Size(width / 2 - 120, height / 2 - 30));
                }
                else if (ctrl.Tag != null && ctrl.Tag.ToString() == "NewNote")
                {
                    ctrl.Location = new Point(new Size(width / 2 + 10, height / 2 - 30));
                }
            }
        }

        /// <summary>
        /// Form关闭时检查是否保存了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the standalone editor form prompts; answering No cancels the close, and a
            // failed save after Yes also cancels it.
            Form frm = this.FindForm();
            if (frm is FrmNoteEditor
                && mSaveState != 0)
            {
                DialogResult dResult = FrmMsg.ShowYesNo("当前笔记还没有保存!\n您是否要保存当前笔记？\n\n保存笔记快捷键CTRL+S");
                if (dResult == DialogResult.Yes)
                {
                    string strError = "";
                    if (!SaveCurrentNote(ref strError))
                    {
                        e.Cancel = true;//如果当前笔记保存失败，则取消关闭事件
                        FrmMsg.ShowNormal(strError);
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 当前Form关闭时所作的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Once the host form has closed, the browser is disposed and the key filters cleared.
            htmlEditor.WebBrowserControl.Dispose();
            mFilterTools.ClearFilters();
        }

        /// <summary>
        /// 状态栏内容改变时调用，激活的附件显示状态栏
        /// </summary>
        /// <param name="tip"></param>
        /// <param name="param"></param>
        private void htmlEditor_StatusValueChangedEvent(EInfoTipType tip, string param)
        {
            // Status text for the item the editor reports: an attachment shows its name and a
            // state from UploadFlag (0, 1 or -1), images and links show the parameter, and None
            // clears it.
            string strInfo = "";
            if (tip == EInfoTipType.None)
            {
                strInfo = "";
            }
            else if (tip == EInfoTipType.Att)
            {
                // An UploadFlag outside 0, 1 and -1 shows an empty state; a digest not in the note
                // clears the line.
                TNDataAttachment att = mNoteCurrent.NoteAttList.Find(delegate(TNDataAttachment attTemp) { return attTemp.Digest == param; });
                if (att != null)
                {
                    string strState = "";
                    if (att.UploadFlag == 0)
                    {
                        strState = "上传完毕";
                    }
                    else if (att.UploadFlag == 1)
                    {
                        strState = "未下载";
                    }
                    else if (att.UploadFlag == -1)
                    {
                        strState = "未上传";
                    }
                    strInfo = String.Format("附件名：{0} 附件状态：{1}",att.AttName, strState);
                }
                else
                {
                    strInfo = "";
                }
            }
            else if (tip == EInfoTipType.Image || tip == EInfoTipType.Link)
            {
                if (param != null)
                {
                    strInfo = param;
                }
            }
            lblStatus.Text = String.Format("信息提示：{0}", strInfo);
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsBtnDelNote_Click(object sender, EventArgs e)
        {
            // Wording and action depend on mTrash: 0 trashes the note, every other value removes
            // it for good; the second button has focus by default.
            string strInfo = "您是否要删除该笔记？";
            if (mTrash == 2)
            {
                strInfo = "您是否要彻底删除该笔记？";
            }
            DialogResult dResult = FrmMsg.ShowYesNo(strInfo, EFocusButton.Second);
            if (dResult == DialogResult.Yes)
            {
                if (mTrash == 0)
                {
                    DeleteCurrentNote();
                }
                else
                {
                    RemoveCurrentNote();
                }
            }
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsBtnSaveNote_Click(object sender, EventArgs e)
        {
            SaveNoteByTip();
        }

        /// <summary>
        /// 添加附件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsBtnAddAtt_Click(object sender, EventArgs e)
        {
            htmlEditor.InsertAttPrompt();
        }

        /// <summary>
        /// 新建笔记事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsBtnNewNote_Click(object sender, EventArgs e)
        {
            CreateNewNote();
        }

        /// <summary>
        /// 还原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsBtnRestore_Click(object sender, EventArgs e)
        {
            ReStoreCurrentNote();
        }

        /// <summary>
        /// 标题回车，则进入内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTitle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the title moves focus into the body.
            if (e.KeyChar == '\r')
            {
                htmlEditor.Focus();                
            }
        }

        /// <summary>
        /// 改变输入焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void htmlEditor_Enter(object sender, EventArgs e)
        {
            htmlEditor.Focus();
        }

        /// <summary>
        /// 时间事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerAutoSave_Tick(object sender, EventArgs e)
        {
            // Nothing is counted while the note is clean.
            if (mSaveState == 0)
            {
                return;
            }
            // The counter climbs to mAutoSaveSecond, then each further tick tries to save; a
            // success resets the counter inside SaveCurrentNote.
            if (mCurrentSecond < mAutoSaveSecond)
            {
                mCurrentSecond++;
            }
            else
            {
                string strError = "";
                if (!SaveCurrentNote(ref strError))
                {
                    //如果保存异常，则重置计数器
                    mCurrentSecond = 0;
                    // The timer stays stopped while the modal message is open, so no tick starts
                    // another save, and is restarted afterwards.
                    timerAutoSave.Enabled = false;
                    FrmMsg.ShowNormal(strError);
                    timerAutoSave.Enabled = true;
                }
            }
        }

        /// <summary>
        /// 当笔记内容改变时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void richTxt_TextChanged(object sender, EventArgs e)
        {
            if (mIsBinding)//如果是绑定笔记则不会激发该事件
            {
                return;
            }
            //如果是第一次修改，则触发事件
            if (mSaveState == 0)
            {
                // Only the first change after a clean state raises NoteChanged, starts the timer
                // and recolours the label; later changes do nothing here.
                if (NoteChanged != null)
                {
                    NoteChanged(mNoteCurrent, null);
                }
                timerAutoSave.Enabled = true;
                mSaveState = 1;
                SetUIWithSaveState();
            }
        }

        /// <summary>
        /// 当笔记内容改变时调用
        /// </summary>
        private void monitor_HtmlTextChangedEvent(bool isMust)
        {
            // Body changes reported by the monitor take the same path as title changes.
            richTxt_TextChanged(null, null);
        }

        /// <summary>
        /// 在界面中按Ctrl+S直接保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_KeyUp(object sender, KeyEventArgs e)
        {
            // A form-level Ctrl+S, attached in the Load handler, for keys that reach the form
            // outside the filtered browser.
            if (e.Control && e.KeyCode == Keys.S)
            {
                SaveNoteByTip();
            }
        }

        /// <summary>
        /// 点击新建笔记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void llblAddNote_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CreateNewNote();
        }

        /// <summary>
        /// 点击查看所有笔记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void llblAllNote_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The note list is reloaded for all folders; from the standalone editor, that window
            // is then closed and the main window brought up.
            TNApp.NoteListManager.DownLoadNoteListByAllCat();
            Form frm = this.FindForm();
            if (frm is FrmNoteEditor)
            {
                frm.Close();
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                {
                    if (form is FrmMain)
                    {
                        (form as FrmMain).ShowZenvaNia();
                        break;
                    }
                }
            }
        }        
        #endregion
    }
}
