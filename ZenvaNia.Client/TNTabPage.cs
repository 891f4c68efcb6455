/*
 * Hosts one TNNoteEditor that fills a tab page and exposes it through the page. Nearly every
 * property and method simply forwards to that editor, so the tab adds no state of its own beyond
 * the editor reference and an empty component container. The editor's five events are re-raised as
 * the tab's own events, so the owning window subscribes to the tab rather than reaching into the
 * editor. The constructor builds the editor before returning, so every member can assume
 * m_NoteEditor is set.
 */
using System;
using System.Windows.Forms;
using ZenvaNia.HtmlEditor;
using TaskModel = ZenvaNia.Common.Entity.TNTaskInfo;
using NoteModel = ZenvaNia.Common.Entity.TNDataNote;
using CatModel = ZenvaNia.Common.Entity.TNDataCategory;
using TagModel = ZenvaNia.Common.Entity.TNDataTag;
using AttModel = ZenvaNia.Common.Entity.TNDataAttachment;
using ZenvaNia.Db;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.TNControl;
using ZenvaNia.TagControlsList;
using ZenvaNia.Common.Res;
using ZenvaNia.Sync;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// note TabPage
    /// </summary>
    public class TNTabPage : TabPage, IEditor
    {
        /// <summary>
        /// These events are fired only by the forwarding handlers wired in InitEditor, never
        /// directly by this class.
        /// </summary>
        public event SaveNoteHandler SaveNoteEvent;
        public event ChangeCategoryHandler ChangeCategoryEvent;
        public event EventHandler AddTagEvent;
        public event ZenvaNia.Common.Tools.Action<long, ETNDataType> CopyNoteEvent;
        public event ZenvaNia.Common.Tools.Action<NoteModel, int> SetNoteInfoEvent;//设置笔记属性

        /// <summary>
        /// Created once in InitEditor and never replaced; every property and method of the tab
        /// delegates to it.
        /// </summary>
        TNNoteEditor m_NoteEditor;

        /// <summary>
        /// Holds no components here; it exists so Dispose has a container to release.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent must run first so the container exists, then InitEditor creates the
        /// editor and hooks its events.
        /// </summary>
        public TNTabPage(long noteLocalId, bool editState)
        {
            InitializeComponent();
            InitEditor(noteLocalId, editState);
        }

        public long NoteLocalId
        {
            get
            {
                return m_NoteEditor.NoteLocalId;
            }
        }

        public bool EditState
        {
            get
            {
                return m_NoteEditor.EditState;
            }
        }

        /// <summary>
        /// The editor decides the type; the tab only reports it.
        /// </summary>
        public ETNDataType DataType
        {
            get
            {
                //获取编辑器类型，是笔记，Memo，ToDo.
                return m_NoteEditor.DataType;
            }
        }

        public string Title
        {
            get
            {
                return m_NoteEditor.Title;
            }
        }

        /// <summary>
        /// load数据库数据加载编辑器
        /// </summary>
        public bool LoadData(int flag)
        {
            return m_NoteEditor.LoadData(flag);
        }

        public bool RefreshNote()
        {
            return m_NoteEditor.RefreshNote();
        }

        public bool RefreshAtt()
        {
            return m_NoteEditor.RefreshAtt();
        }

        public bool ReplaceImgSrc(AttModel att)
        {
            return m_NoteEditor.ReplaceImgSrc(att);
        }

        public void ReplaceAtt(NoteModel note, string oldMd5, string newMd5)
        {
            m_NoteEditor.ReplaceAtt(note, oldMd5, newMd5);
        }

        public void AddComment(TaskModel task)
        {
            m_NoteEditor.AddComment(task);
        }

        /// <summary>
        /// 保存笔记
        /// </summary>
        public bool SaveCurrentNote(ref string strMsg)
        {
            return m_NoteEditor.SaveCurrentNote(ref strMsg);
        }

        public bool SaveNoteByTip()
        {
            return m_NoteEditor.SaveNoteByTip();
        }

        public void RemoveTagFromTagControlsList(TagModel tag)
        {
            m_NoteEditor.RemoveTagFromTagControlsList(tag);
        }

        public void UpdateTagFromTagControlsList(TagModel tag)
        {
            m_NoteEditor.UpdateTagFromTagControlsList(tag);
        }

        public void BandingCatList()
        {
            m_NoteEditor.BandingCatList();
        }

        public void BandingUserTagList()
        {
            m_NoteEditor.BandingUserTagList();
        }

        public void ChangeCat(long newCatLocalId)
        {
            m_NoteEditor.ChangeCat(newCatLocalId);
        }

        public void StartReceive()
        {
            m_NoteEditor.StartReceive();
        }

        /// <summary>
        /// Dispose does not call this, so the owner must call it explicitly when the tab closes to
        /// release the editor's resources.
        /// </summary>
        public void TNDisposed()
        {
            //TabPage关闭时调用该函数，清理该TNTabPage中使用的资源
            m_NoteEditor.TNDisposed();
        }

        public bool ExitNote()
        {
            return m_NoteEditor.ExitNote();
        }

        private void InitEditor(long noteLocalId, bool editState)
        {
            // Layout is suspended while the docked editor is added, and ResumeLayout(false)
            // restores it without forcing an immediate layout pass.
            this.SuspendLayout();
            m_NoteEditor = new TNNoteEditor(noteLocalId, editState);
            m_NoteEditor.Dock = DockStyle.Fill;
            this.Controls.Add(m_NoteEditor);
            this.ResumeLayout(false);

            // Each handler checks for subscribers first because raising an event with no handlers
            // attached would throw a NullReferenceException; with none attached, the editor's
            // event is silently dropped.
            m_NoteEditor.SaveNoteEvent += (note, dataType) =>
            {
                if (SaveNoteEvent != null)
                {
                    SaveNoteEvent(note, dataType);
                }
            };
            m_NoteEditor.ChangeCategoryEvent += (lsNote, fromCatLocalId, toCatLocalId, dataType) =>
            {
                if (ChangeCategoryEvent != null)
                {
                    ChangeCategoryEvent(lsNote, fromCatLocalId, toCatLocalId, dataType);
                }
            };
            m_NoteEditor.AddTagEvent += (object sender, EventArgs e) =>
            {
                if (AddTagEvent != null)
                {
                    AddTagEvent(sender, e);
                }
            };
            m_NoteEditor.CopyNoteEvent += (localId, dataType) =>
            {
                if (CopyNoteEvent != null)
                {
                    CopyNoteEvent(localId, dataType);
                }
            };
            m_NoteEditor.SetNoteInfoEvent += (note, type) =>
            {
                if (SetNoteInfoEvent != null)
                {
                    SetNoteInfoEvent(note, type);
                }
            };
        }

        /// <summary>
        /// Releases the container, then lets the base TabPage dispose its child controls, which
        /// include the editor added in InitEditor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only creates the empty container; the editor is added separately in InitEditor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
