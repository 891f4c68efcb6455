/*
 * Writes the NoteTag rows that link local notes to local tags during sync. SetNoteTagId and
 * FinishUpdate_Note_Tag turn server tag ids into tagLocalId through the Tag table, while
 * AddNoteTag and UpdateNoteTag work on one (noteLocalId, tagLocalId) pair whose parameters
 * GetNoteTagParam builds. FinishUpdate_Note_Tag follows the same two-step pattern as the
 * attachment finishing step: in one transaction it sets syncState to 0 for the listed tags, then
 * stamps the revision on the note's links still at syncState 1. The TNDbTools helper is created on
 * first use and shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.Common.Entity;
using ZenvaNia.DbBase;
using System.Data.SQLite;
using System.Collections;
using System.Data;

namespace ZenvaNia.Sync
{
    public class TNISyncNoteTagImp:ISyncNoteTag
    {
        /// <summary>
        /// Created by the first method called and reused afterwards; GetNoteTagParam relies on it
        /// already being set.
        /// </summary>
        private TNDbTools sqliteHelper;
        /**
         * 根据参数TNDataNoteTag修改Tag
         */
        public void SetNoteTagId(List<long> tagIdList, TNDataNoteTag noteTag)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }

            // An empty or null tagIdList matches no rows, so nothing is written.
            if (tagIdList == null || tagIdList.Count == 0)
            {
                return;
            }
            // No note filter is applied: every NoteTag row whose tag is listed is updated,
            // whichever note it belongs to. Example: tags [3, 7] give "Tag.tagId IN  (  3, 7 ) ".
            string sql = string.Format(" UPDATE NoteTag SET revision = @Revision, syncState = @SyncState WHERE NoteTag.tagLocalId IN ( SELECT tagLocalId FROM Tag WHERE Tag.tagId IN {0})", GetWhereIn(tagIdList));
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            // Only SyncState and Revision are read from noteTag; its note and tag ids are not
            // used.
            param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)noteTag.SyncState));
            param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, noteTag.Revision));
            try
            {
                sqliteHelper.ExecSQL(sql, param, null);
            }
            catch (SQLiteException sqe)
            {
                throw new TNException("设置NoteTag表revision失败", sqe, "ImplementISyncState", "Sync");
            }
        }

        /**
         * 添加数据库对应关系
         * @param noteTag
         * @return
         * @throws TNException
         */
        public void AddNoteTag(TNDataNoteTag noteTag)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string sql = " INSERT INTO NoteTag ( noteLocalId, tagLocalId, trash, syncState, revision ) VALUES (@NoteLocalId, @TagLocalId, @Trash, @SyncState, @Revision ) ";
            // All five values, including trash, come from noteTag through GetNoteTagParam.
            List<SQLiteParameter> param = GetNoteTagParam(noteTag);
            try
            {
                sqliteHelper.ExecSQL(sql, param, null);
            }
            catch (SQLiteException sqe)
            {
                throw new TNException("Sync_添加Note-Tag对应关系失败!", sqe, "ImplementISyncNoteTag", "Sync");
            }
        }

        /**
         * 根据Cateogry 修改 db note_tag
         * @param noteTag
         * @return
         * @throws TNException
         */
        public void UpdateNoteTag(TNDataNoteTag noteTag)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // When no row has this note and tag pair, the statement affects no rows and raises no
            // SQL error.
            string sql = " UPDATE NoteTag SET trash = @Trash, revision = @Revision, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND tagLocalId = @TagLocalId  ";
            List<SQLiteParameter> param = GetNoteTagParam(noteTag);
            try
            {
                sqliteHelper.ExecSQL(sql, param, null);
            }
            catch (SQLiteException sqe)
            {
                throw new TNException("Sync_修改Note-Tag对应关系失败!", sqe, "ImplementISyncNoteTag", "Sync");
            }
        }

        /**
         * 完成添加数据库对应关系
         * @param revision
         * @param noteId
         * @param arr
         * @return
         * @throws TNException
         */
        public void FinishUpdate_Note_Tag(long revision, long noteLocalId, ArrayList array)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Both updates share this transaction, so the note's links are finished together or
            // rolled back together.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
                    param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, revision));
                    
                    //===update NoteTag syncState = 0====
                    param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 0));
                    
                    // Skipped for a null or empty list. Ids are written into the SQL text; example
                    // [3, 7] gives "tagId IN ( 3 ,7  ) )". An item that does not parse is written
                    // as 0.
                    if (array != null&&array.Count!=0)
                    {
                        StringBuilder sbDelSql = new StringBuilder();
                        sbDelSql.Append(" UPDATE NoteTag SET syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND tagLocalId IN ( SELECT tagLocalId FROM Tag WHERE tagId IN ( ");
                        foreach (var obj in array)
                        {
                            long tagId = 0;
                            long.TryParse(obj.ToString(), out tagId);
                            sbDelSql.AppendFormat("{0} ,", tagId);
                        }
                        // Drops the comma left after the last id.
                        sbDelSql.Remove(sbDelSql.Length - 1, 1);
                        sbDelSql.Append(" ) )");

                        sqliteHelper.ExecSQL(sbDelSql.ToString(), param, tran);

                    }

                    //=====update NoteTag syncState = 0====
                    {
                        // Runs second, so links already set to 0 by the list update keep their old
                        // revision; the note's other links still at syncState 1 get the new
                        // revision.
                        string sql = " UPDATE NoteTag SET revision = @Revision , syncState = @SyncState WHERE noteLocalId = @NoteLocalId  AND syncState = 1";

                        sqliteHelper.ExecSQL(sql, param, tran);
                    }
                }
                catch (SQLiteException sqe)
                {
                    tran.RollBack();
                    throw new TNException("FinishUpdate_Note_Tag失败!", sqe, "ImplementISyncAttachment", "Sync");
                }
                // Commit happens only when neither statement threw.
                tran.Commit();
            }
        }

        /**
         * 转换经传入的String 转成查询的in条件格式
         * @param tagIdList
         * @return
         */
        private string GetWhereIn(List<long> tagIdList)
        {
            // SetNoteTagId returns before calling this on an empty list, so it never receives this
            // empty string.
            if (tagIdList ==null||tagIdList.Count==0)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" ( ");
            int tagId = 0;
            foreach (long id in tagIdList)
            {
                tagId = (int)id;
                sb.Append(string.Format(" {0},", tagId));

            }
            // Drops the trailing comma before the closing bracket; example [3, 7] becomes " (  3,
            // 7 ) ".
            sb.Remove(sb.Length - 1, 1);
            sb.Append(" ) ");
            return sb.ToString();
        }

        // 获取sqlite参数列表
        private List<SQLiteParameter> GetNoteTagParam(TNDataNoteTag noteTag)
        {
            // Provides the five named parameters the INSERT and UPDATE statements use; they are
            // matched by name, so their order here does not matter. The caller must have created
            // sqliteHelper first.
            return new List<SQLiteParameter> {
                 sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int32, noteTag.NoteLocalId),
                 sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, noteTag.Revision),
                 sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)noteTag.SyncState),
                 sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int32, noteTag.TagLocalId),
                 sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, noteTag.Trash)
        };
        }
    }
}
