/*
 * Counts a user's notes per catLocalId, per tag and with trash = 2, using aggregate SQL on the
 * local SQLite database. The two per-id counts go through EncapDictionary, which turns the id and
 * noteNum columns into a dictionary, and both return null when the query yields no rows. The trash
 * count returns a plain number. All three methods share one TNDbTools helper, which is created on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    public class TNIStatisticsImp : IStatistics
    {
        private TNDbTools sqliteHelper;

        /// <summary>
        /// 计算文件夹对应的笔记数量
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public Dictionary<long, int> CalculateCatId_NoteNum(long userLocalId)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();

            try
            {
                // Counts only this user's notes with trash = 0, giving one row per catLocalId.
                string strSql = "SELECT catLocalId AS id, COUNT(noteLocalId) AS noteNum FROM Note WHERE userLocalId = @UserLocalId AND trash = 0 GROUP BY catLocalId ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSql, param,null);
                if (dt == null || dt.Rows.Count == 0)
                    return null;
                return EncapDictionary(dt);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("读取笔记数量失败!", ex, "ImplementICalculate", "Local");
            }
        }

        /// <summary>
        /// 计算标签对应笔记的数量
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public Dictionary<long, int> CalculateTagId_NoteNum(long userLocalId)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                // Inner join with Note: a link counts only when both the link and its note have
                // trash = 0 and the note belongs to the user. Tags with no such notes are absent
                // from the result rather than mapped to 0.
                string strSql = "SELECT NoteTag.tagLocalId AS id, COUNT(NoteTag.noteLocalId) AS noteNum FROM NoteTag, Note WHERE NoteTag.noteLocalId = Note.noteLocalId AND Note.userLocalId = @UserLocalId AND Note.trash = 0 AND NoteTag.trash = 0 GROUP BY NoteTag.tagLocalId ";

                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSql, param,null);
                if (dt == null || dt.Rows.Count == 0)
                    return null;
                return EncapDictionary(dt);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("读取笔记数量失败!", ex, "ImplementICalculate", "Local");
            }
        }

        /// <summary>
        /// 统计回收站笔记数量
        /// </summary>
        /// <param name="userLocalId">用户本地ID</param>
        /// <returns></returns>
        public int CalculateTrashNoteNum(long userLocalId)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                // Counts only notes whose trash value is 2. COUNT yields 0 when nothing matches,
                // so parsing its text gives 0 rather than failing.
                string strSql = "SELECT COUNT(noteLocalId) FROM Note WHERE userLocalId = @UserLocalId AND trash = 2 ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                return int.Parse(sqliteHelper.ExecSQLReturnObject(strSql, param,null).ToString().Trim());
            }
            catch (SQLiteException ex)
            {
                throw new TNException("读取笔记数量失败!", ex, "ImplementICalculate", "Local");
            }
        }

        /// <summary>
        /// 将DataTable封装成 Dictionary 类型
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private Dictionary<long, int> EncapDictionary(DataTable dt)
        {
            //将数据源 转换 成字典类型
            Dictionary<long, int> md5RowCount = new Dictionary<long, int>();
            foreach (DataRow dr in dt.Rows)
            {
                long id = long.Parse(dr["id"].ToString().Trim());
                int note_num = int.Parse(dr["noteNum"].ToString().Trim());
                // GROUP BY already makes the ids unique, so this check only matters for a repeated
                // id, where it keeps the first count.
                if (!md5RowCount.ContainsKey(id))
                    md5RowCount.Add(id, note_num);
            }
            return md5RowCount;
        }
    }
}
