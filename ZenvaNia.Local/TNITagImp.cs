/*
 * Maintains tags in the local SQLite Tag table: inserting them, renaming them, moving a batch to
 * trash along with their NoteTag links, and listing a user's tags. Writes flag rows for sync
 * through syncState. AddTag and RenameTag copy the stored id or state back onto the caller's
 * TNDataTag. EncapTag maps rows to TNDataTag, and all methods share one TNDbTools helper that is
 * created on first use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;
using System.Data.SQLite;
using System.Data;

namespace ZenvaNia.Local
{
    public class TNITagImp : ITag
    {
        private TNDbTools sqliteHelper;

        /// <summary>
        /// 添加标签TNDataTag.TagLocalId将会被设置为保存后的ID
        /// </summary>
        /// <param name="tag">标签</param>
        public void AddTag(TNDataTag tag)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                string strsql = " INSERT INTO Tag(tagName, userLocalId, syncState, tagId, trash, revision ) VALUES ( @TagName, @UserLocalId, @SyncState, @TagId, @Trash, @Revision )";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@TagName", DbType.String, tag.TagName));
                param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int32, tag.UserLocalId));
                param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)tag.State));
                param.Add(sqliteHelper.GetSqliteParameter("@TagId", DbType.Int32, tag.TagId));
                param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, tag.Trash));
                param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, tag.Revision));
                // The new row's local id is written back, so later RenameTag and RemoveTagList
                // calls on this object address that row.
                tag.TagLocalId = sqliteHelper.ExecSQLReturnLastInserId(strsql, param,null);
            }
            catch (SQLiteException ex)
            {
                // Unlike the other methods, the error here is a plain Exception whose message
                // carries the SQLite message and stack trace.
                throw new Exception("添加标签失败 \n" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 标签重命
        /// </summary>
        /// <param name="tag"></param>
        public void RenameTag(TNDataTag tag)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                string strsql = "UPDATE Tag set tagName = @TagName, syncState = @SyncState WHERE tagLocalId = @TagLocalId";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@TagName", DbType.String, tag.TagName));
                param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.STATE_CHANGED));
                param.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int32, tag.TagLocalId));
                sqliteHelper.ExecSQL(strsql, param, null);

                // The object's state changes only after the update ran without error, which keeps
                // it in line with the stored row.
                tag.State = ESyncState.STATE_CHANGED;
            }
            catch (SQLiteException ex)
            {
                throw new Exception("修改标签名称失败：\n" + ex.Message + ex.StackTrace);
            }
        }

        public void RemoveTagList(List<TNDataTag> tagList)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();

            // A null or empty list returns before any SQL runs, so the IN list built below always
            // holds at least one id.
            if (tagList == null || tagList.Count == 0)
                return;
            // The Tag and NoteTag updates share one transaction. Any exception rolls both back and
            // is rethrown as TNException, so Commit runs only when both succeeded.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    //创建 tagId 集合
                    StringBuilder bIdStr = new StringBuilder();
                    foreach (TNDataTag item in tagList)
                    {
                        bIdStr.AppendFormat("{0} ,", item.TagLocalId);
                    }
                    // Drops the trailing comma. Tags 4 and 8 give "4 ,8 ".
                    bIdStr.Remove(bIdStr.Length - 1, 1);
                    
                    string strSql = string.Format(" UPDATE Tag SET trash = @Trash, syncState = @SyncState WHERE tagLocalId IN ({0})", bIdStr.ToString());

                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, 1));
                    param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
                    //更新 笔记标签为删除状态  将其放入回收站
                    sqliteHelper.ExecSQL(strSql, param, tran);

                    //删除 笔记 和 标签的对应关系
                    strSql = string.Format(" UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE tagLocalId IN ( {0} )", bIdStr.ToString());

                    // The same parameter list sets trash = 1 and syncState = 1 on every link to
                    // these tags, so GetNoteTagListByNoteLocalIdList stops returning them.
                    sqliteHelper.ExecSQL(strSql, param, tran);

                    //将参数中 tagList 的值也设置成 trash == 1
                    foreach (TNDataTag item in tagList)
                    {
                        // The caller's objects are marked as trashed inside the try, so they match
                        // the rows that Commit then saves.
                        item.Trash = (int)EDataTrash.TES_TRUE;
                    }
                }
                catch (Exception ex)
                {
                    tran.RollBack();
                    throw new TNException("彻底删除文件夹失败：", ex,"ImplementICategory", "ZenvaNia.BaseInfo");
                }
                tran.Commit();
            }
        }

        public List<TNDataTag> GetTrueTagList(long userLocalId)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            List<TNDataTag> tagList = new List<TNDataTag>();
            // Excludes only trash = 1, so rows with any other trash value are listed.
            string strSql = "SELECT * FROM Tag WHERE userLocalId = @UserLocalId AND trash != 1";
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
          
            DataTable db = sqliteHelper.ExecSQLReturnTable(strSql, param,null);
            // Returns an empty list rather than null when nothing matches. SQLite errors in this
            // method are not wrapped.
            if (db == null || db.Rows.Count == 0)
                return tagList;
              foreach (DataRow dr in db.Rows)
                {
                    tagList.Add(EncapTag(dr));
                }
           
            return tagList;
        }

        /// <summary>
        /// 将数据源中数据转化成 Tag
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private TNDataTag EncapTag(DataRow dr)
        {
            TNDataTag tag = new TNDataTag();

            // Each parsed column must hold number text. A null column reads as an empty string, on
            // which int.Parse throws FormatException.
            tag.TagLocalId = int.Parse(dr["tagLocalId"].ToString().Trim());
            tag.TagName = dr["tagName"].ToString().Trim();
            tag.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            tag.UserLocalId = int.Parse(dr["userLocalId"].ToString().Trim());
            tag.TagId = int.Parse(dr["tagId"].ToString().Trim());
            tag.Trash = int.Parse(dr["trash"].ToString().Trim());
            tag.Revision = long.Parse(dr["revision"].ToString().Trim());

            return tag;
        }

        public void ChangeParentTagID(TNDataTag tag, string NewParentTagID)
        {
        }
    }
}
