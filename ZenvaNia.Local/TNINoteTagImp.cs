/*
 * Keeps the note-to-tag link table NoteTag in the local SQLite database and reads it back grouped
 * by note. Adding a link revives an existing row or inserts a new one. Removing a link only sets
 * trash = 1 and marks the sync state, and the query skips links whose trash is not 0. The lookup
 * builds an IN list of note ids, runs it through the shared TNDbTools helper and folds the rows
 * into a dictionary from note id to that note's tag ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.DB;
using ZenvaNia.Base.Entity;

namespace ZenvaNia.Local
{
    public class TNINoteTagImp:INoteTag
    {
        /// <summary>
        /// 实现数据库操作的类的一个引用
        /// </summary>
        private TNDbTools sqliteHelper;

        /// <summary>
        /// 为一个笔记添加一个标签
        /// </summary>
        /// <param name="note">笔记</param>
        /// <param name="tag">标签</param>
        public void AddNotaTag(TNDataNote note, TNDataTag tag)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            // The update and a possible insert run in one transaction. A failure in either rolls
            // both back before the TNException is thrown, so Commit is never reached in that case.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    //将Trash设置成 0  竟然 应该还存在的
                    string strSql = " UPDATE NoteTag SET trash = 0, syncState = 1 WHERE  tagLocalId = @TagLocalId AND noteLocalId = @NoteLocalId ";
                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int32, note.NoteLocalId));
                    param.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int32, tag.TagLocalId));
                    param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, 0));
                    param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
                    param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, -1));

                    // A result of 0 from the update means no row matched this note and tag, so one
                    // is inserted. Otherwise the existing row was revived and no duplicate is
                    // created.
                    if (sqliteHelper.ExecSQL(strSql, param, tran) == 0)
                    {
                        //直接插入
                        strSql = " INSERT INTO NoteTag(noteLocalId, tagLocalId, trash, syncState, revision) VALUES ( @NoteLocalId, @TagLocalId, @Trash, @SyncState, @Revision )";
                        // The insert reuses the same parameter list, now drawing on @Trash 0,
                        // @SyncState 1 and @Revision -1 as well as the two ids.
                        sqliteHelper.ExecSQL(strSql, param, tran);
                    }
                }
                catch (SQLiteException ex)
                {
                    tran.RollBack();
                    throw new TNException("为笔记添加一个标签失败", ex, "ImplementINoteTag", "Local");
                }
                tran.Commit();

            }
        }

        /// <summary>
        /// 为笔记删除一个标签 
        /// </summary>
        /// <param name="note">笔记</param>
        /// <param name="tag">标签</param>
        public void DelNoteTag(TNDataNote note, TNDataTag tag)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                // Soft removal: the link row stays with trash = 1, so a later AddNotaTag for the
                // same pair revives it instead of inserting a new row.
                string strSql = " UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND tagLocalId = @TagLocalId ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, 1));
                param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int32, note.NoteLocalId));
                param.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int32, tag.TagLocalId));
                param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.STATE_CHANGED));

                sqliteHelper.ExecSQL(strSql, param,null);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("为笔记删除一个标签失败", ex, "ImplementINoteTag", "Local");
            }
        }

        /// <summary>
        /// 根据一个笔记名称集合找出对应的标签集合
        /// </summary>
        /// <param name="noteLocalIdList">笔记ID列表</param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public Dictionary<long, List<long>> GetNoteTagListByNoteLocalIdList(List<long> noteLocalIdList, TNPageInfo pag)
        {
            // Null or empty input returns null without touching the database, just as a query with
            // no rows does.
            if (noteLocalIdList == null || noteLocalIdList.Count == 0)
                return null;
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();

            StringBuilder bId = new StringBuilder();
            bId.Append(" SELECT NoteTag.noteLocalId AS newNoteId, NoteTag.tagLocalId AS newTagId FROM NoteTag WHERE NoteTag.trash = 0 AND NoteTag.noteLocalId IN ( ");
            foreach (long noteId in noteLocalIdList)
            {
                bId.AppendFormat(" {0} ,", noteId);
            }
            // Drops the trailing comma. For ids 3 and 7 the text ends with "IN (  3 , 7  )".
            bId.Remove(bId.Length - 1, 1);
            bId.Append(" )");
            // The ids are already in the SQL text, so no parameters are passed.
            return GetNoteTagListByStrSql(bId.ToString(), null, sqliteHelper,pag);
        }


        /// <summary>
        /// 根据sql语句得到 笔记对应标签
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        private Dictionary<long, List<long>> GetNoteTagListByStrSql(string strSql, List<SQLiteParameter> param, TNDbTools sqliteHelper, TNPageInfo pag)
        {
            try
            {
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSql, param,null);
                if (dt == null || dt.Rows.Count == 0)
                    return null;
                // Parsing in EncapNoteTagDictionary can throw FormatException, and the second
                // handler wraps it the same way as a database error.
                return EncapNoteTagDictionary(dt);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("查询笔记标签对应关系失败!", ex, "ImplementINoteTag", "Local");
            }
            catch (FormatException ex)
            {
                throw new TNException("查询笔记标签对应关系失败!", ex, "ImplementINoteTag", "Local");
            }
        }
        
        private Dictionary<long, List<long>> EncapNoteTagDictionary(DataTable dt)
        {
            // Groups rows by note id in row order. Rows (3,10), (3,11) and (7,10) give {3: [10,
            // 11], 7: [10]}. A pair that appears twice in the result is added twice to that note's
            // list.
            Dictionary<long, List<long>> noteTagDictionary = new Dictionary<long, List<long>>();
            foreach (DataRow dr in dt.Rows)
            {
                long noteId = long.Parse(dr["newNoteId"].ToString().Trim());
                long tagId = long.Parse(dr["newTagId"].ToString().Trim());
                if (noteTagDictionary.ContainsKey(noteId))
                {
                    List<long> lsTagId = noteTagDictionary[noteId];
                    lsTagId.Add(tagId);
                }
                else
                {
                    List<long> lsNoteTagId = new List<long>();
                    lsNoteTagId.Add(tagId);
                    noteTagDictionary.Add(noteId, lsNoteTagId);
                }
            }
            return noteTagDictionary;
        }
    }
}
