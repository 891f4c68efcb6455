/*
 * Keeps local tags in a SQLite Tag table and their note links in NoteTag, and moves them through a
 * sync cycle with the server. Local edits mark rows with the Update sync state, and
 * Get_Update_TagList collects those that already have a server id. Finish_Add_Tag and
 * Finish_Update_Tag write the server's id, revision and state back. Finish_Sync_TagList applies a
 * downloaded list, matching rows by server tagId and updating or inserting through the private
 * Sync_ helpers. Statements that must change together run inside a TNTrans that is rolled back in
 * the catch block and committed after it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.Db;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.DbBase;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    public class TNITagImp : ITag
    {
        /// <summary>
        /// Stays null until a public method creates it with two empty strings. The private Sync_
        /// helpers and FinishSync_Tag use it without checking, so they must only run after a public
        /// method has set it.
        /// </summary>
        private TNDbTools mDbTools;
        public void AddTag(TNDataTag tag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools( "", "");
            }
            try
            {
                string sql = @"INSERT INTO Tag(tagName, userLocalId, syncState, tagId, trash, revision ) VALUES ( @TagName, @UserLocalId, @SyncState, @TagId, @Trash, @Revision )";
                //读取参数
                mDbTools.AddParam("@TagName", tag.TagName);
                mDbTools.AddParam("@UserLocalId", tag.UserLocalId);
                mDbTools.AddParam("@SyncState", (int)tag.State);
                mDbTools.AddParam("@TagId", tag.TagId);
                mDbTools.AddParam("@Trash", tag.Trash);
                mDbTools.AddParam("@Revision", tag.Revision);
                
                // tagLocalId is not inserted; the database generates it, and the returned id
                // becomes the local key that RenameTag, RemoveTagList and the sync methods match
                // on.
                tag.TagLocalId = mDbTools.ExecSQLReturnLastInserId(sql, null);
            }
            catch (SQLiteException e)
            {
                throw new Exception("添加标签失败 \n" + e.Message + e.StackTrace);
            }

        }

        public void RenameTag(TNDataTag tag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools( "", "");
            }
            try
            {
                string sql = @"UPDATE Tag set tagName = @TagName, syncState = @SyncState WHERE tagLocalId = @TagLocalId";
                //读取参数
                mDbTools.AddParam("@TagName", tag.TagName);
                mDbTools.AddParam("@SyncState", (int)ESyncState.Update);
                mDbTools.AddParam("@TagLocalId", tag.TagLocalId);
                mDbTools.ExecSQL(sql, null);
                // The in-memory state changes only after the UPDATE succeeds, so a failed
                // statement leaves the object as it was.
                tag.State = ESyncState.Update;
            }
            catch (SQLiteException e)
            {
                throw new Exception("修改标签名称失败：\n" + e.Message + e.StackTrace);
            }
        }

        public void RemoveTagList(List<TNDataTag> tagList)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }

            // Returning early on an empty list also matters because the comma trimming below needs
            // at least one id.
            if (tagList == null || tagList.Count == 0)
                return;
            using (TNTrans trans = new TNTrans( "", ""))
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (TNDataTag t in tagList)
                    {
                        sb.AppendFormat("{0} ,", t.TagLocalId);
                    }
                    // Drops the trailing comma: ids 4 and 9 give "4 ,9 ," and then "4 ,9 ", which
                    // goes straight into both IN lists. The ids are longs, so only digits and
                    // separators reach the SQL text.
                    sb.Remove(sb.Length - 1, 1);
                    string sql = string.Format(@" UPDATE Tag SET trash = @Trash, syncState = @SyncState WHERE tagLocalId IN ({0})", sb.ToString());
                    mDbTools.AddParam("@Trash", (int)ETrash.Filed);
                    mDbTools.AddParam("@SyncState", (int)ESyncState.Update);
                    mDbTools.ExecSQL(sql, trans, false);

                    // No parameters are added for this statement. It reuses the @Trash and
                    // @SyncState added before the Tag update, so note links get the same Filed
                    // trash value and Update state, within the same transaction.
                    sql = string.Format(@" UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE tagLocalId IN ( {0} )", sb.ToString());
                    mDbTools.ExecSQL(sql, trans);

                    // The in-memory tags are marked only after both statements have run, and their
                    // State is left unchanged.
                    foreach (TNDataTag t in tagList)
                    {
                        t.Trash = (int)ETrash.Filed;
                    }
                }
                catch (Exception e)
                {
                    // Any exception, not only a SQLite one, rolls back both updates before it is
                    // rewrapped.
                    trans.RollBack();
                    throw new TNException("彻底删除文件夹失败：", e, "ImplementICategory", "ZenvaNia.BaseInfo");
                }
                trans.Commit();
            }
        }

        public List<TNDataTag> GetTrueTagList(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            List<TNDataTag> retList = new List<TNDataTag>();
            // EncapTag uses Parse, so an empty or non-numeric number column throws
            // FormatException. With no try block here, that exception reaches the caller
            // unwrapped.
            string sql = @"SELECT * FROM Tag WHERE userLocalId = @UserLocalId AND trash != 1";
            mDbTools.AddParam("@UserLocalId", userLocalId);
            DataTable dt = mDbTools.ExecSQLReturnTable(sql, null);
            if (dt == null || dt.Rows.Count == 0)
                return retList;
            foreach (DataRow dr in dt.Rows)
            {
                retList.Add(EncapTag(dr));
            }
            return retList;
        }

        public void Finish_Add_Tag(TNDataTag tag, TNDataUser user)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            using (TNTrans trans = new TNTrans("", ""))
            {
                try
                {
                    // Looks for a different local row that already carries the server id this tag
                    // has just received. A hit means the same server tag exists twice locally, and
                    // the two rows are merged.
                    string sql = " SELECT tagLocalId FROM Tag WHERE tagId = @TagId AND tagLocalId != @TagLocalId ";
                    mDbTools.AddParam("@TagId", tag.TagId);
                    mDbTools.AddParam("@TagLocalId", tag.TagLocalId);
                    // @Revision and @SyncState are not used by the lookup but are added now,
                    // because the UPDATE statements below reference them without adding them
                    // again.
                    mDbTools.AddParam("@Revision", tag.Revision);
                    mDbTools.AddParam("@SyncState", (int)tag.State);
                    object retobj = mDbTools.ExecSQLReturnObject(sql, trans, false);
                    // -1 means no other row was found. A non-numeric result makes TryParse set 0,
                    // which also fails the > 0 test and takes the plain update path.
                    long tagLocalId = -1;
                    if (retobj != null)
                    {
                        long.TryParse(retobj.ToString().Trim(), out tagLocalId);
                    }
                    if (tagLocalId > 0)
                    {
                        //服务端已存在tag
                        sql = " UPDATE User SET tagSyncRevision = 0 WHERE userLocalId = @UserLocalId ";
                        // The user's tag sync revision is zeroed both on the passed object and in
                        // the User table, so the two stay equal.
                        user.TagSyncRevision = 0;
                        mDbTools.AddParam("@UserLocalId", user.UserLocalId);
                        mDbTools.ExecSQL(sql, trans, false);

                        // Example: if this tag is local 12 and the existing row is local 5, note
                        // links move from 12 to 5. Row 5 is then restored from trash with
                        // syncState 0 and the new revision, and row 12 is deleted last, once
                        // nothing points at it.
                        sql = " UPDATE NoteTag SET tagLocalId = @NewTagLocalId WHERE tagLocalId = @TagLocalId ";
                        mDbTools.AddParam("@NewTagLocalId", tagLocalId);
                        mDbTools.ExecSQL(sql, trans, false);

                        sql = " UPDATE Tag SET trash = 0, syncState = 0, revision = @Revision WHERE tagLocalId = @NewTagLocalId ";
                        mDbTools.ExecSQL(sql, trans, false);

                        sql = " DELETE FROM Tag WHERE tagLocalId = @TagLocalId ";
                        mDbTools.ExecSQL(sql, trans);
                    }
                    else
                    {
                        // With no duplicate, the row keeps its local id and takes the server id,
                        // revision and state from the tag object.
                        sql = " UPDATE Tag SET tagId = @TagId, revision = @Revision, syncState = @SyncState WHERE tagLocalId = @TagLocalId ";
                        mDbTools.ExecSQL(sql, trans);
                    }

                    // The cached copy is found by its local id. After a merge, this lookup still
                    // uses the id of the deleted row, so the copy is moved to the surviving row.
                    TNDataTag t = user.UserTagList.Find(e => e.TagLocalId == tag.TagLocalId);
                    if (t != null)
                    {
                        if (tagLocalId > 0)
                            t.TagLocalId = tagLocalId;
                        t.TagId = tag.TagId;
                        t.Revision = tag.Revision;
                        t.State = ESyncState.UnUpdate;
                    }
                }
                catch (SQLiteException e)
                {
                    trans.RollBack();
                    throw new TNException("Finish_Add_Tag Error!", e, "ImplementISyncTag", "Db");
                }

                trans.Commit();
            }
        }

        public List<long> GetAdd_NoteTagIdList(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            // Returns the server tagIds of every tag linked to the note, without checking trash on
            // either table.
            string sql = @" SELECT Tag.tagId FROM Tag, NoteTag WHERE Tag.tagLocalId = NoteTag.tagLocalId AND NoteTag.noteLocalId = @NoteLocalId  ";
            mDbTools.AddParam("@NoteLocalId", noteLocalId);
            try
            {
                DataTable dt = mDbTools.ExecSQLReturnTable(sql, null);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // No links gives null, not an empty list, so callers must check for null.
                    // long.Parse below can throw FormatException, which the SQLiteException catch
                    // does not handle.
                    return null;
                }
                List<long> noteTagIdList = new List<long>();
                foreach (DataRow dr in dt.Rows)
                {
                    noteTagIdList.Add(long.Parse(dr["tagId"].ToString().Trim()));
                }
                return noteTagIdList;
            }
            catch (SQLiteException e)
            {
                throw new TNException("同步-读取笔记信息失败!", e, "ImplementISyncTag", "Db");
            }
        }

        public List<TNDataTag> Get_Update_TagList(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            // tagId > -1 leaves out rows whose tagId is -1 or lower. An empty result returns null.
            string sql = @" SELECT * FROM Tag WHERE syncState = @SyncState AND tagId > -1 AND userLocalId = @UserLocalId ";
            mDbTools.AddParam("@UserLocalId", userLocalId);
            mDbTools.AddParam("@SyncState", (int)ESyncState.Update);
            try
            {
                DataTable dt = mDbTools.ExecSQLReturnTable(sql, null);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataTag> categoryList = new List<TNDataTag>();
                foreach (DataRow dr in dt.Rows)
                {
                    // EnpcaUpdate_TagSync fills neither State nor UserLocalId, so the returned
                    // objects keep the defaults for those two.
                    categoryList.Add(EnpcaUpdate_TagSync(dr));
                }
                return categoryList;
            }
            catch (SQLiteException e)
            {
                throw new TNException("获取需要同步的Category列表失败", e, "ImplementISyncCategory", "Db");
            }
        }

        public void Finish_Update_Tag(TNDataTag tag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            try
            {
                // Writes whatever state and revision the caller has put on the tag, as a single
                // statement outside any transaction.
                string sql = " UPDATE Tag SET syncState = @SyncState, revision = @Revision WHERE tagLocalId = @TagLocalId  ";
                mDbTools.AddParam("@TagLocalId", tag.TagLocalId);
                mDbTools.AddParam("@SyncState", (int)tag.State);
                mDbTools.AddParam("@Revision", tag.Revision);
                mDbTools.ExecSQL(sql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("更新同步状态失败", e, "ImplementISyncCategory", "Db");
            }
        }

        public long Get_MinRevision(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            // Picks the smallest positive revision among the user's tags that are in syncState 0.
            string sql = @" SELECT MIN(revision) FROM Tag WHERE userLocalId = @UserLocalId  AND syncState = 0 AND revision > 0 ";
            mDbTools.AddParam("@UserLocalId", userLocalId);
            try
            {
                // The ToString().Trim() chain makes retobj a string once the call returns. If that
                // string does not parse, TryParse sets ret to 0 rather than leaving it at -1.
                object retobj = mDbTools.ExecSQLReturnObject(sql, null).ToString().Trim();
                if (retobj == null)
                {
                    return -1;
                }
                long ret = -1;
                long.TryParse(retobj.ToString().Trim(), out ret);
                return ret;
            }
            catch (SQLiteException e)
            {
                throw new TNException("GetMinRevision失败", e, "ImplementISyncCategory", "Db");
            }
        }

        public void Finish_Sync_TagList(List<TNDataTag> tagList)
        {
            // Returns before creating mDbTools or a transaction when there is nothing to apply.
            if (tagList == null || tagList.Count == 0)
                return;

            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            using (TNTrans trans = new TNTrans("", ""))
            {
                try
                {
                    string sql = "";
                    object obj = "";

                    foreach (TNDataTag tag in tagList)
                    {
                        // Server tags are matched to local rows by tagId alone, and the local id
                        // that is found is written back into the incoming object.
                        sql = " SELECT tagLocalId FROM Tag WHERE tagId = @TagId ";
                        mDbTools.AddParam("@TagId", tag.TagId);
                        obj = mDbTools.ExecSQLReturnObject(sql, trans);
                        if (obj != null)
                        {
                            long.TryParse(obj.ToString(), out tag.TagLocalId);
                            // A tag the server reports as Filed is kept while a non-trashed
                            // NoteTag row still points at it. The object is switched to Normal and
                            // Update, which Sync_UpdateTag then writes, and IsRedo on
                            // TNDataSync.S.RedoInfo is set. For example, a COUNT of 2 keeps the
                            // tag, while a COUNT of 0 lets the trash value through.
                            if (tag.Trash == (int)ETrash.Filed)
                            {
                                sql = " SELECT COUNT(*) FROM NoteTag WHERE trash = 0 AND tagLocalId = @TagLocalId ";
                                mDbTools.AddParam("@TagLocalId", tag.TagLocalId);
                                obj = mDbTools.ExecSQLReturnObject(sql, trans);
                                int temp = 0;
                                if (obj != null)
                                {

                                    int.TryParse(obj.ToString().Trim(), out temp);
                                    if (temp > 0)
                                    {
                                        TNDataSync.S.RedoInfo.IsRedo = true;
                                        tag.State = ESyncState.Update;
                                        tag.Trash = (int)ETrash.Normal;
                                    }
                                }
                            }
                            Sync_UpdateTag(tag, trans);
                        }
                        else
                        {
                            // Unknown server ids are inserted as new rows, and Sync_AddTag stores
                            // the new local id on the object.
                            Sync_AddTag(tag, trans);
                        }
                        // The cached list on TNDataUser.S is matched by server id, and only the
                        // name is refreshed; the cached copy's other fields stay as they were.
                        TNDataTag t = TNDataUser.S.UserTagList.Find(e => e.TagId == tag.TagId);
                        if (t != null)
                        {
                            t.TagName = tag.TagName;
                        }

                    }
                }
                catch (SQLiteException e)
                {
                    // Only a SQLiteException lands here, and then one failing tag rolls back the
                    // changes for the whole list.
                    trans.RollBack();
                    throw new TNException("Sync_TagList 失败", e, "ImplementISyncTag", "Db");
                }
                trans.Commit();
            }
        }

        private void Sync_UpdateTag(TNDataTag tag, TNTrans t)
        {
            // The row is matched by tagId, not by local id, and is marked synced (syncState 0)
            // unless the tag is marked Update, with the server's name, trash value and revision.
            string sql = @" UPDATE Tag SET tagName = @TagName, trash = @Trash, revision = @Revision, syncState = @SyncState WHERE tagId = @TagId ";
            mDbTools.AddParam("@SyncState", tag.State == ESyncState.Update ? (int)ESyncState.Update : (int)ESyncState.Over);
            mDbTools.AddParam("@TagId", tag.TagId);
            mDbTools.AddParam("@TagName", tag.TagName);
            mDbTools.AddParam("@Trash", (int)tag.Trash);
            mDbTools.AddParam("@Revision", tag.Revision);
            mDbTools.ExecSQL(sql, t);
        }

        private void Sync_AddTag(TNDataTag tag, TNTrans t)
        {
            string sql = @"INSERT INTO Tag(tagName, userLocalId, syncState, tagId, trash, revision) VALUES ( @TagName, @UserLocalId, @SyncState, @TagId, @Trash, @Revision )";
            //读取参数
            mDbTools.AddParam("@TagName", tag.TagName);
            mDbTools.AddParam("@UserLocalId", tag.UserLocalId);
            // New rows from the server always get UnUpdate, whatever state the incoming object
            // has; trash and revision are copied as given.
            mDbTools.AddParam("@SyncState", (int)ESyncState.UnUpdate);
            mDbTools.AddParam("@TagId", tag.TagId);
            mDbTools.AddParam("@Trash", tag.Trash);
            mDbTools.AddParam("@Revision", tag.Revision);

            tag.TagLocalId = mDbTools.ExecSQLReturnLastInserId(sql, t);
        }

        /// <summary>
        /// Stamps one revision on every row of the user that is in syncState 0 with a positive
        /// revision, inside the caller's transaction. This is the same filter that Get_MinRevision
        /// reads.
        /// </summary>
        private void FinishSync_Tag(long revision, long userLocalId, TNTrans t)
        {
            string sql = @"UPDATE Tag SET revision = @Revision WHERE userLocalId = @UserLocalId  AND syncState = 0 AND revision > 0 ";
            mDbTools.AddParam("@Revision", revision);
            mDbTools.AddParam("@UserLocalId", userLocalId);
            mDbTools.ExecSQL(sql, t);
        }

        /// <summary>
        /// Builds the partial tag returned by Get_Update_TagList. Parse throws FormatException on
        /// an empty or non-numeric column.
        /// </summary>
        private TNDataTag EnpcaUpdate_TagSync(DataRow dr)
        {
            return new TNDataTag()
            {
                TagLocalId = long.Parse(dr["tagLocalId"].ToString().Trim()),
                TagId = long.Parse(dr["tagId"].ToString().Trim()),
                Trash = int.Parse(dr["trash"].ToString().Trim()),
                Revision = long.Parse(dr["revision"].ToString().Trim()),
                TagName = dr["tagName"].ToString().Trim()
            };
        }

        /// <summary>
        /// Maps every column. syncState is stored as an int and cast back to ESyncState, and Parse
        /// throws on empty or non-numeric values.
        /// </summary>
        private TNDataTag EncapTag(DataRow dr)
        {
            return new TNDataTag()
            {
                TagLocalId = long.Parse(dr["tagLocalId"].ToString().Trim()),
                TagName = dr["tagName"].ToString().Trim(),
                State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim()),
                UserLocalId = long.Parse(dr["userLocalId"].ToString().Trim()),
                TagId = long.Parse(dr["tagId"].ToString().Trim()),
                Trash = int.Parse(dr["trash"].ToString().Trim()),
                Revision = long.Parse(dr["revision"].ToString().Trim())
            };
        }
    }
}
