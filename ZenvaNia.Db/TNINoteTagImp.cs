/*
 * Stores and reads the links between notes and tags in the local NoteTag table. Adding a link is
 * an upsert: an UPDATE revives a matching row, and an INSERT runs only when no row changed.
 * Removal only marks the row as trashed, so either way the row keeps syncState 1 for a later sync.
 * Reads build an IN list of note ids, run it through GetNoteTagListByStrSql and group the rows by
 * note with EncapNoteTagDictionary. All methods share one lazily created TNDbTools, adding
 * parameters before each statement and calling Clear when a prepared set goes unused.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.Common.Entity;
using ZenvaNia.DbBase;

namespace ZenvaNia.Db
{
    public class TNINoteTagImp : INoteTag
    {
        #region Attributes
        /// <summary>
        /// Created on first use by whichever method runs first and shared afterwards; parameters
        /// added through it build up across AddParam calls until a statement runs or Clear is
        /// called, so calls on one instance should not interleave.
        /// </summary>
        private TNDbTools mDbTools;
        #endregion

        #region AddNotaTag为笔记添加一个标签 本地
        /// <summary>
        /// 为笔记添加一个标签
        /// </summary>
        /// <param name="note">笔记对象</param>
        /// <param name="tag">标签对象</param>
        public void AddNotaTag(TNDataNote note, TNDataTag tag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // Both statements run inside one transaction: on SQLiteException it is rolled back and
            // rethrown as TNException, and Commit is reached only when the try block finishes.
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // Revives an existing link, including one soft-deleted by DelNoteTag, and
                    // marks it for sync; the UPDATE names only @TagLocalId and @NoteLocalId, and
                    // the other three parameters are added for the INSERT below.
                    string sql = " UPDATE NoteTag SET trash = 0, syncState = 1 WHERE  tagLocalId = @TagLocalId AND noteLocalId = @NoteLocalId ";
                    mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                    mDbTools.AddParam("@TagLocalId", tag.TagLocalId);
                    mDbTools.AddParam("@Trash",0);
                    mDbTools.AddParam("@SyncState",1);
                    mDbTools.AddParam("@Revision", -1);
                    // A result of 0 means no link row exists yet, so the same parameter set feeds
                    // the INSERT with trash 0, syncState 1 and revision -1.
                    if (mDbTools.ExecSQL(sql, trans, false) == 0)
                    {
                           sql = " INSERT INTO NoteTag(noteLocalId, tagLocalId, trash, syncState, revision) VALUES ( @NoteLocalId, @TagLocalId, @Trash, @SyncState, @Revision )";
                           mDbTools.ExecSQL(sql, trans, true);
                    }
                    else
                    {
                        // The UPDATE matched, so the INSERT parameters were not used; Clear drops
                        // them so they do not reach the next statement on this shared instance.
                        mDbTools.Clear();
                    }
                }
                catch (SQLiteException ex)
                {
                    trans.RollBack();
                    throw new TNException("为笔记添加一个标签失败", ex, "ImplementINoteTag", "Local");
                }
                trans.Commit();
            }
        }
        #endregion

        #region DelNoteTag 删除本地笔记标签 本地
        /// <summary>
        /// 删除本地笔记标签 本地
        /// </summary>
        /// <param name="note">note</param>
        /// <param name="tag">tag</param>
        public void DelNoteTag(TNDataNote note, TNDataTag tag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Soft delete: the row stays with trash 1 and syncState 1 so the removal can be
                // synced later; this runs without a transaction, and if no row matches nothing
                // changes and no error is raised.
                string sql = " UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND tagLocalId = @TagLocalId ";
                mDbTools.AddParam("@Trash", 1);
                mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                mDbTools.AddParam("@TagLocalId", tag.TagLocalId);
                mDbTools.AddParam("@SyncState", 1);
                mDbTools.ExecSQL(sql, null,true);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("DelNoteTag Error!", ex,"ImplementINoteTag", "Local");
            }
        }
        #endregion

        #region GetNoteTagListByNoteLocalIdList 根据笔记本地Id列表获取笔记标签关系列表 main
        /// <summary>
        /// 根据笔记本地Id列表获取笔记标签关系列表 main
        /// </summary>
        /// <param name="noteLocalIdList">笔记Id列表</param>
        /// <param name="pag">PageInfo</param>
        /// <returns></returns>
        public Dictionary<long, List<long>> GetNoteTagListByNoteLocalIdList(List<long> noteLocalIdList, TNPageInfo pag)
        {
            // A null or empty list yields null rather than an empty dictionary, so callers must
            // check for null; this also keeps an empty IN clause from being built.
            if (noteLocalIdList == null || noteLocalIdList.Count == 0)
            {
                return null;
            }
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT NoteTag.noteLocalId AS newNoteId, NoteTag.tagLocalId AS newTagId ");
            strSql.Append(" FROM NoteTag ");
            strSql.Append(" WHERE NoteTag.trash = 0 ");
            strSql.Append(" AND NoteTag.noteLocalId IN ( ");
            //构造笔记列表
            foreach (long noteLocalId in noteLocalIdList)
            {
                // Ids are longs formatted straight into the text, each followed by a comma; for
                // [5, 9] this appends ' 5 , 9 ,' after the opening bracket.
                strSql.AppendFormat(" {0} ,", noteLocalId);
            }
            // Drops the trailing comma, so the example becomes 'IN (  5 , 9  )' once the bracket
            // is closed below.
            strSql.Remove(strSql.Length-1,1);
            strSql.Append(" )");
            return GetNoteTagListByStrSql(strSql.ToString(), mDbTools, pag);
        }
        #endregion

        #region AddNoteTagForList为多条笔记添加标签
        /// <summary>
        /// 为多条笔记添加标签
        /// </summary>
        /// <param name="lsNote">笔记对象列表</param>
        /// <param name="tag">标签对象</param>
        public void AddNoteTagForList(List<TNDataNote> lsNote, TNDataTag tag)
        {
            // Returns quietly when there is nothing to link or no tag to link to.
            if (lsNote == null || lsNote.Count == 0 || tag == null)
            {
                return;
            }
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // All notes share one transaction, so an SQLiteException on any note also rolls back
            // the links already written for earlier notes in the list.
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    string sql = null;
                    for (int i = 0; i < lsNote.Count; i++)
                    {
                        // Same upsert as AddNotaTag, repeated for each note with a fresh parameter
                        // set on each pass.
                        sql = " UPDATE NoteTag SET trash = 0, syncState = 1 WHERE  tagLocalId = @TagLocalId AND noteLocalId = @NoteLocalId ";
                        mDbTools.AddParam("@NoteLocalId", lsNote[i].NoteLocalId);
                        mDbTools.AddParam("@TagLocalId", tag.TagLocalId);
                        mDbTools.AddParam("@Trash", 0);
                        mDbTools.AddParam("@SyncState", 1);
                        mDbTools.AddParam("@Revision", -1);
                        if (mDbTools.ExecSQL(sql, trans, false) == 0)
                        {
                            sql = " INSERT INTO NoteTag(noteLocalId, tagLocalId, trash, syncState, revision) VALUES ( @NoteLocalId, @TagLocalId, @Trash, @SyncState, @Revision )";
                            mDbTools.ExecSQL(sql, trans, true);
                        }
                        else
                        {
                            mDbTools.Clear();
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    trans.RollBack();
                    throw new TNException("为多条笔记添加标签失败", ex, "ImplementINoteTag", "Local");
                }
                trans.Commit();
            }
        }
        #endregion

        #region GetNoteTagListByStrSql 根据SQL命令执行获取笔记标签关系列表
        /// <summary>
        /// 根据SQL命令执行获取笔记标签关系列表
        /// </summary>
        /// <param name="strSql">SQL命令</param>
        /// <param name="dbTools">数据库工具对象</param>
        /// <param name="pag">PageInfo</param>
        /// <returns></returns>
        private Dictionary<long, List<long>> GetNoteTagListByStrSql(string strSql, TNDbTools dbTools, TNPageInfo pag)
        {
            try
            {
                // The query arrives as complete text with the ids inlined, so no parameters are
                // passed.
                DataTable dt = dbTools.ExecSQLReturnTable(strSql, null,true);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // No matching rows give null, the same result as an empty input list.
                    return null;
                }
                return EncapNoteTagDictionary(dt);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("查询笔记标签对应关系失败!", ex,"ImplementINoteTag", "Local");
            }
            catch (FormatException ex)
            {
                throw new TNException("查询笔记标签对应关系失败!", ex, "ImplementINoteTag", "Local");
            }
        }
        #endregion

        #region EncapNoteTagDictionary 封装笔记与标签的关系
        /// <summary>
        /// 封装笔记与标签的关系
        /// </summary>
        /// <param name="dt">笔记与标签关系DataTable</param>
        /// <returns></returns>
        private Dictionary<long, List<long>> EncapNoteTagDictionary(DataTable dt)
        {
            // Groups tag ids by note id in row order; rows (5,1), (5,2), (9,1) give {5: [1, 2], 9:
            // [1]}, and a duplicate row adds the same tag id twice.
            Dictionary<long, List<long>> result = new Dictionary<long, List<long>>();
            long noteId;
            long tagId;
            List<long> tagList;
            foreach (DataRow dr in dt.Rows)
            {
                noteId = long.Parse(dr["newNoteId"].ToString().Trim());
                tagId = long.Parse(dr["newTagId"].ToString().Trim());
                //含有键列
                if (result.ContainsKey(noteId))
                {
                    tagList = result[noteId];
                    tagList.Add(tagId);
                }
                else//不含有键列
                {
                    tagList = new List<long>();
                    tagList.Add(tagId);
                    result.Add(noteId, tagList);
                }
            }
            
            return result;
        }
        #endregion
    }
}
