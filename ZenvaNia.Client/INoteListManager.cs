/*
 * Defines the contract for a note-list component in the Windows Forms client. It exposes the
 * control that shows the list and the view kind, and holds paging and note-source settings. Its
 * methods select, add, update and delete note items, reload the list from several sources, and
 * open notes in editor windows.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    public interface INoteListManager
    {
        #region 属性

        /// <summary>
        /// Contorl is spelled as declared; it returns the Windows Forms control that hosts the
        /// list.
        /// </summary>
        Control Contorl
        { get; }

        /// <summary>
        /// 笔记列表的视图
        /// </summary>
        ENoteListView View
        { get; }

        TNPageInfo PageInfo
        { get; set; }

        ENoteFrom NoteFrom
        { get; set; }

        object NoteFromParam
        { get; set; }

        bool NeedSetFirstNote
        { get; set; }

        #endregion

        #region 方法
        void SetFocus();

        void Instantiate();
        void SelectedNote(TNDataNote selectNote);
        void AddNoteItem(TNDataNote note);
        /// <summary>
        /// 笔记列表中需要更新项目
        /// </summary>
        /// <param name="note"></param>
        void UpdateNoteItem(TNDataNote note);
        void DelNoteItem(TNDataNote note);

        /// <summary>
        /// Returns the local ids of the listed notes as long values.
        /// </summary>
        List<long> CollectNoteLocalId();


        void SetFirstNote();
        void SetNextNote();
        TNDataNote GetFirstNote();

        void ClearNoteList();
        void ClearRecycle();


        /// <summary>
        /// 重新在服务器端加载当前笔记视图
        /// </summary>
        void ReDownLoadNoteList();

        /// <summary>
        /// Each of these load methods takes a different source: keywords, a tag, explicit local
        /// ids, a category, or a fixed set.
        /// </summary>
        void DownLoadNoteListByKeyWords(string keyWords);
        void DownLoadNoteListByTag(TNDataTag tag);
        void DownLoadNoteListByNoteLocalIdList(List<long> noteLocalIdList);
        void DownLoadNoteListByCat(TNDataCategory cat);
        void DownLoadNoteListByAllTag();

        void DownLoadNoteListByRecycle();
        void DownLoadNoteListByAllCat();
        void DownLoadNoteListByDefaultCat();

        bool IsOpenNewWindow(TNDataNote note, out FrmNoteEditor frmNoteEdit);
        void OpenNewWindow(TNDataNote note);
        #endregion
    }
}
