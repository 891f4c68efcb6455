/*
 * Declares local note storage: creating and editing notes, moving them to trash, categories or
 * deletion, paged queries, and the sync, comment and read-state steps. Many sync members are
 * getters that return pending notes, comments or command data, matched by Finish methods that take
 * values from the server such as revisions and ids. All list queries except
 * GetNoteListByLastUpdate and GetNoteListByNoteLocalIdList take a TNPageInfo for paging.
 * Permission members such as Add_Note_NoWritePriv and NoteNoReadPriv mark notes by local id, or by
 * project for Sync_Note_NoReadPriv.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    //对note的操作
    public interface INote
    {
        #region 对note的直接操作
        /// <summary>
        /// 获取最新的note
        /// </summary>
        TNDataNote GetLastNote(long userLocalId);
        /// <summary>
        /// Finds the note by local id alone and changes only the title string; UpdateNote takes the
        /// whole TNDataNote instead.
        /// </summary>
        void UpdateNoteTitle(long noteLocalId, string title);
        void AddNote(TNDataNote note);
        void UpdateNote(TNDataNote note);
        /// <summary>
        /// Share state is passed as an int and the password as a separate string, both keyed by
        /// note local id.
        /// </summary>
        void UpdateNoteShare(long noteLocalId, int share, string pwd);
        /// <summary>
        /// No separate time argument is taken, so any new value must come from the passed note or
        /// from the implementation.
        /// </summary>
        void UpdateCreateTime(TNDataNote note);
        /// <summary>
        /// This overload returns a note looked up by local id. The void overload below receives an
        /// existing TNDataNote, and per its summary fills in attachments and tags on that object.
        /// </summary>
        TNDataNote GetCompleteNote(long noteLocalId);
        /// <summary>
        /// 获取一则笔记，包括附件、标签
        /// </summary>
        /// <param name="note"></param>
        void GetCompleteNote(TNDataNote note);
        
        #endregion

        #region 对note的加载
        /// <summary>
        /// 检查note是否读取过
        /// </summary>
        int NoteIsUnRead(long noteId, long userLocalId);
        /// <summary>
        /// 根据note的服务器id取得note对象
        /// </summary>
        TNDataNote GetNoteByServerId(long noteId, long userLocalId);

        /// <summary>
        /// 取得note的同步状态
        /// </summary>
        int GetNoteSyncState(long noteLocalId);
        #endregion

        #region 对note的修改
        /// <summary>
        /// note移到trash，判断note是否已经同步，如果已经同步则加入trash的同步方法
        /// </summary>
        void SetFalseNoteList(List<TNDataNote> notelist);

        /// <summary>
        /// note从trash移回去，判断note是否已经同步，如果已经同步则加入inbox的同步方法
        /// </summary>
        void SetTrueNoteList(List<TNDataNote> noteList, TNDataCategory defaultCat);

        /// <summary>
        /// 删除note,如果note已经同步过，则将is_del字段设为true
        /// </summary>
        void RemoveNoteList(List<TNDataNote> noteList);

        /// <summary>
        /// 将note移到新的Category
        /// </summary>
        void ChangeBelongCategory(List<TNDataNote> noteList, TNDataCategory newCat);

        /// <summary>
        /// 移除Recycle文件下的所有文件
        /// </summary>
        void ClearRecycle(long userLocalId);
        #endregion

        #region 对note统计
        /// <summary>
        /// 取得用户本机未同步的笔记个数
        /// </summary>
        long GetNotesCountByUnSync(long userLocalId);
        #endregion

        #region 查询note列表
        //多条
        //open查询可调用此方法
        List<TNDataNote> GetNoteListByOpen(long userLocalId, TNPageInfo pag);

        /// <summary>
        /// Scopes the query by project local id rather than by user.
        /// </summary>
        List<TNDataNote> GetNoteListByProjectLocalId(long projectLocalId, TNPageInfo pag);

        /// <summary>
        /// Takes a note count instead of a TNPageInfo, matching DownLoadNoteListByLastUpdate in
        /// IDownLoad.
        /// </summary>
        List<TNDataNote> GetNoteListByLastUpdate(int nNotes, long userLocalId);

        /// <summary>
        /// Pages over a user's notes through TNPageInfo. The tag-scoped single query is
        /// GetNoteListByTagID.
        /// </summary>
        List<TNDataNote> GetNoteListByAllTag(long userLocalId, TNPageInfo pag);

        /// <summary>
        /// 通过NoteLocalIdList查询NodeList
        /// </summary>
        List<TNDataNote> GetNoteListByNoteLocalIdList(List<long> noteLocalIdList);

        /// <summary>
        /// This is the user-scoped keyword search; GetNoteListByProKeyWords below is the same
        /// search scoped by project local id.
        /// </summary>
        List<TNDataNote> GetNoteListByKeyWords(long userLoaclId, string keyWords, TNPageInfo pag);

        List<TNDataNote> GetNoteListByProKeyWords(long projectLocalId, string keyWrods, TNPageInfo pag);

        /// <summary>
        /// Filters by a single DateTime together with the user's local id, paged by TNPageInfo.
        /// </summary>
        List<TNDataNote> GetNoteListByTime(long userLoaclId, DateTime time, TNPageInfo pag);

        /// <summary>
        /// Keyed by a category local id, not a TNDataCategory object as in
        /// IDownLoad.DownLoadNoteListByCat.
        /// </summary>
        List<TNDataNote> GetNoteListByCatID(long catLocalId, TNPageInfo pag);

        /// <summary>
        /// Keyed by a tag local id; results are paged by TNPageInfo.
        /// </summary>
        List<TNDataNote> GetNoteListByTagID(long tagLocalId, TNPageInfo pag);

        /// <summary>
        /// Takes userId rather than a parameter named userLocalId; callers passing named arguments
        /// must use userId.
        /// </summary>
        List<TNDataNote> GetNoteListByRecycle(long userId, TNPageInfo pag);

        /// <summary>
        /// Like GetNoteListByRecycle, names its user parameter userId.
        /// </summary>
        List<TNDataNote> GetNoteListByAllCat(long userId, TNPageInfo pag);
        #endregion

        #region 笔记冲突
        /// <summary>
        /// Records a whole TNNoteConflictInfo. Reading a conflicted note back goes through
        /// Get_ConflictNote by note local id.
        /// </summary>
        void AddConflictInfo(TNNoteConflictInfo conflict);
        #endregion

        #region 新建笔记
        /// <summary>
        /// 新建笔记数据回填
        /// </summary>
        void FinishAddNoteCmd(long noteId, long noteLocalId);

        /// <summary>
        /// 获取新建笔记的参数值
        /// </summary>
        Dictionary<long, Dictionary<string, long>> GetAddNoteCmdData(long userLocalId, int type, ETNDataType dataType);

        /// <summary>
        /// Addresses the note by server id plus the user's local id and also takes a revision.
        /// SetFalseNoteList, by contrast, takes TNDataNote objects.
        /// </summary>
        void SetNoteTrashByServerID(long userLocalId, long noteId, long revision);
        #endregion

        #region 同步部分笔记
        /// <summary>
        /// 获取一条服务器上的笔记
        /// </summary>
        TNDataNote GetSyncNoteByIdCmdData(long userLocalId, long noteId, int type);

        /// <summary>
        /// 更新一条服务器上的笔记
        /// </summary>
        void FinishSyncNoteByIdCmd(TNDataNote note);
        #endregion

        #region 同步笔记

        /// <summary>
        /// 修复笔记同步版本号
        /// </summary>
        void Set_RepairRevision(long noteLocalId, long revision);

        /// <summary>
        /// 获取需要同步的笔记
        /// </summary>
        List<TNDataCategory> Get_Sync_Note_ForNoreadPriv(long userLocalId);

        /// <summary>
        /// 重置笔记内容下载标记
        /// </summary>
        void Reset_NeedDownloadContentFlag(long noteLocalId);

        /// <summary>
        /// 获取一条被修改的笔记
        /// </summary>
        TNDataNote Get_Update_Note_Prepare(long userLocalId, int type, ETNDataType dataType);

        /// <summary>
        /// 修改评论标记，直接转换为更新笔记标记。
        /// </summary>
        TNDataNote Get_Update_Comments_Note_Prepare(long userLocalId, int type);

        /// <summary>
        /// 获取一条被修改的笔记
        /// </summary>
        TNDataNote Get_Update_Note(long noteLocalId);

        /// <summary>
        /// 更新一条已经同步的笔记所需要的数据值
        /// </summary>
        void Finish_Update_Note(long noteLocalId, long revision);

        /// <summary>
        /// 获取某条只修过附件的笔记
        /// </summary>
        List<TNDataNote> Get_Update_Note_Att(long userLocalId, int type, ETNDataType dataType);

        /// <summary>
        /// 获取某条只修改过tag的笔记
        /// </summary>
        List<TNDataNote> Get_Update_Note_Tag(long userLocalId, int type);

        /// <summary>
        /// 更新一条修改过tag的笔记相应的值
        /// </summary>
        void Finish_Update_Note_Tag(long revision, long noteLocalId, System.Collections.ArrayList arrTagIds);


        /// <summary>
        /// 获取冲突的笔记
        /// </summary>
        TNDataNote Get_ConflictNote(long noteLocalId);

        /// <summary>
        /// 按照服务器端的数据重置笔记内容
        /// </summary>
        void Set_ResetNote(long noteLocalId);

        /// <summary>
        /// 离线新建笔记群组无可写权限
        /// </summary>
        void Add_Note_NoWritePriv(long noteLocalId);

        /// <summary>
        /// 离线修改笔记群组无可写权限
        /// </summary>
        void Update_Note_NoWritePriv(long noteLocalId);

        /// <summary>
        /// 离线修改笔记群组无可写权限
        /// </summary>
        void Update_Note_MoveCatNoWritePriv(long noteLocalId, long userLocalId, long catId);

        /// <summary>
        /// 修改笔记群组无读权限
        /// </summary>
        void NoteNoReadPriv(long noteLocalId, int type, long noteId, long userLocalId);

        /// <summary>
        /// 设置笔记无读权限（跟随同步） -- 同步笔记时，由群组无读权限联动
        /// </summary>
        void Sync_Note_NoReadPriv(long projectLocalId, int type, long userLocalId);

        /// <summary>
        /// 设置笔记无读权限（邮件分享设置） -- 邮件分享设置 读取笔记按钮 联动 返回结果未无读权限
        /// </summary>
        void Share_Email_NoReadPriv(long noteLocalId);

        /// <summary>
        /// 获取还原的笔记
        /// </summary>
        List<TNDataNote> GetRevertNote(long userLocalId, int type);

        /// <summary>
        /// 获取需要下载内容的笔记
        /// </summary>
        TNDataNote GetNoteForOnlyContent(long userLocalId, ETNDataType dataType, int type);

        /// <summary>
        /// 设置笔记内容状态无内容
        /// </summary>
        void NoteNoContent(long noteLocalId, long noteId, long userLocalId);
        #endregion

        #region 未读笔记列表
        /// <summary>
        /// 完成未读笔记列表下载
        /// </summary>
        void FinishGet_Unread_List(List<TNDataNote> lsNote, long projectLocalId);
        #endregion

        #region 设置笔记已经阅读过

        /// <summary>
        /// 获取设置已阅读的笔记列表
        /// </summary>
        List<TNDataNote> Get_SET_NOTE_READED(long userLocalId, long noteId);

        /// <summary>
        /// 完成本地的已经阅读标记
        /// </summary>
        void Finish_Set_Note_Readed(long noteId, long userLocalId, int type);
        #endregion

        #region 笔记评论
        /// <summary>
        /// 获取添加评论参数
        /// </summary>
        TNDataComment Get_Add_CommentData(long userLocalId, ETNDataType dataType);

        /// <summary>
        /// Takes the comment back together with a separate long value r.
        /// </summary>
        void Finish_Add_Comment(TNDataComment comment, long r);

        /// <summary>
        /// 获取未同步的评论列表
        /// </summary>
        List<TNDataNote> Get_Sync_CommentData(long userLocalId, ETNDataType dataType, int type);

        /// <summary>
        /// Takes a single revision that applies to every comment in the list passed in.
        /// </summary>
        void Finish_Sync_Comment(List<TNDataComment> lsComment, long revision);

        /// <summary>
        /// 评论权限控制：笔记不允许评论
        /// </summary>
        void Add_Comment_NoAllowComment(long noteLocalId);

        /// <summary>
        /// 修复笔记评论RevisionRevision
        /// </summary>
        void RepairRevision_Sync_Comment(long noteLocalId);
        #endregion
    }
}
