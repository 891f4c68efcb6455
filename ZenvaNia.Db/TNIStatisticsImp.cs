/*
 * Counts a user's notes stored in the local SQLite Note and NoteTag tables in four ways: per
 * category, per tag, in the trash of one project, and per day within one month of a project. Each
 * public method creates the shared TNDbTools on first use, builds its SQL, runs it and turns the
 * rows into a number or dictionary. The category and tag counts go through EncapDictionary, which
 * reads the id and noteNum columns named by the SQL aliases. SQLite errors are rethrown wrapped in
 * TNException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.DbBase;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    /// <summary>
    /// 统计功能实现类
    /// </summary>
    public class TNIStatisticsImp : IStatistics
    {
        #region IStatistics 成员

        /// <summary>
        /// 数据库操作
        /// </summary>
        private TNDbTools mDbTools;

        /// <summary>
        /// 从数据库获取计算总数的信息(catId,noteNum)
        /// </summary>
        /// <param name="userLocalId">当前用户Id</param>
        public Dictionary<long, int> CalculateCatId_NoteNum(long userLocalId)
        {
            // mDbTools is created by whichever method runs first and then reused by every later
            // call on this instance.
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            try
            {
                // Groups the user's notes with trash = 0 by category; three such notes in category
                // 5 and one in category 7 give rows (5, 3) and (7, 1).
                string strSQL = string.Format("SELECT catLocalId AS id, COUNT(noteLocalId) AS noteNum"
                                           + " FROM Note"
                                           + " WHERE userLocalId = {0} AND trash = 0 GROUP BY catLocalId ",
                                            userLocalId);
                DataTable dt = mDbTools.ExecSQLReturnTable(strSQL, null);
                // No rows gives null, not an empty dictionary, so callers must check for null.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return null;
                }
                //计算总数
                return EncapDictionary(dt);
            }
            catch (SQLiteException sqlException)
            {
                throw new TNException("读取笔记数量失败!", sqlException, "ImplementICalculate", "Local");
            }
        }

        /// <summary>
        /// 从数据库获取计算总数的信息(tagId,noteNum)
        /// </summary>
        /// <param name="userLocalId">当前用户Id</param>
        public Dictionary<long, int> CalculateTagId_NoteNum(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            try
            {
                // A note counts only when both the note and its NoteTag link have trash = 0, and a
                // note with two tags adds one to each tag's count.
                string strSQL = string.Format("SELECT NoteTag.tagLocalId AS id, COUNT(NoteTag.noteLocalId) AS noteNum"
                                            + " FROM NoteTag, Note"
                                            + " WHERE NoteTag.noteLocalId = Note.noteLocalId " +
                                                   " AND Note.userLocalId = @UserLocalId AND Note.trash = 0 "
                                                 + " AND NoteTag.trash = 0 GROUP BY NoteTag.tagLocalId ");
                // The parameter is added to the shared mDbTools before the query runs, so it must
                // come before ExecSQLReturnTable.
                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable dt = mDbTools.ExecSQLReturnTable(strSQL, null);
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return null;
                }

                //计算总数
                return EncapDictionary(dt);
            }
            catch (SQLiteException sqlException)
            {
                throw new TNException("读取笔记数量失败!", sqlException, "ImplementICalculate", "Local");
            }
        }

        /// <summary>
        /// 从数据库获取回收站中的条目总数
        /// </summary>
        /// <param name="userLocalId">当前用户本地Id</param>
        /// <returns></returns>
        public int CalculateTrashNoteNum(long userLocalId, long projectLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            try
            {
                // The user id is formatted into the text while the project id is bound as a
                // parameter added on the next line.
                string strSQL = string.Format("SELECT COUNT(noteLocalId) FROM Note"
                                            + " WHERE userLocalId = {0} AND projectLocalId = @ProjectLocalId AND trash = 2 ",
                                              userLocalId);
                mDbTools.AddParam("@ProjectLocalId", projectLocalId);

                // The query always yields one COUNT row, so the result is never empty; a user with
                // no notes in the trash gives 0. Only notes with trash = 2 in the given project
                // are counted.
                return int.Parse(mDbTools.ExecSQLReturnObject(strSQL, null).ToString().Trim());
            }
            catch (SQLiteException sqlException)
            {
                throw new TNException("读取笔记数量失败!", sqlException, "ImplementICalculate", "Local");
            }
        }

        /// <summary>
        /// 统计某个月内每天记录的条目总数
        /// </summary>
        /// <param name="userId">当前用户Id</param>
        /// <param name="time">指定需要查看的月份时间</param>
        /// <returns>返回该月中每天(日期)记录的条目数</returns>
        public Dictionary<int, int> CalculateNoteNumByMonth(long userId, DateTime time, long projectLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools("", "");
            }
            try
            {
                string strSQL = " SELECT createTime FROM NOTE WHERE createTime >= {1} AND createTime < {2} AND userLocalId = {0} AND trash = 0 AND projectLocalId = {3}";
                // The bounds run from the first day of the month up to but not including the first
                // day of the next, both as tick counts; the day and time of time are dropped, and
                // AddMonths rolls a December into January of the next year.
                strSQL = string.Format(strSQL, userId, new DateTime(time.Year, time.Month, 1).Ticks, new DateTime(time.Year, time.Month, 1).AddMonths(1).Ticks, projectLocalId);
                DataTable dt = mDbTools.ExecSQLReturnTable(strSQL, null);
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return null;
                }
                Dictionary<int, int> values = new Dictionary<int, int>();
                foreach (DataRow dr in dt.Rows)
                {
                    long ticks = 0;
                    // A createTime that does not parse as a long is skipped and not counted.
                    if (long.TryParse(dr[0].ToString().Trim(), out ticks))
                    {
                        // Adding the stored ticks to a default DateTime (tick zero) rebuilds the
                        // creation time, so Day is the day of the month, 1 to 31.
                        DateTime createDatetime = new DateTime();
                        int day = createDatetime.AddTicks(ticks).Day;
                        // Tallies per day: three notes created on day 4 give values[4] = 3; days
                        // with no notes have no key.
                        if (values.ContainsKey(day))
                        {
                            values[day] += 1;
                        }
                        else
                        {
                            values.Add(day, 1);
                        }
                    }
                }
                // This can be an empty dictionary if every row failed to parse, unlike the null
                // returned when there are no rows.
                return values;
            }
            catch (SQLiteException sqlException)
            {
                throw new TNException("计算笔记数目失败!", sqlException, "ImplementICalculate", "Local");
            }
            catch (Exception ex)
            {
                throw new TNException("读取笔记数量失败!", ex, "ImplementICalculate", "Local");
            }
        }

        /// <summary>
        /// 封装数据到Dictionary
        /// </summary>
        private Dictionary<long, int> EncapDictionary(DataTable dt)
        {
            Dictionary<long, int> retDic = new Dictionary<long, int>();
            foreach (DataRow dr in dt.Rows)
            {
                // Keys and values come from the id and noteNum aliases in the calling queries, so
                // those aliases must stay in step with this method.
                long key = long.Parse(dr["id"].ToString().Trim());
                int value = int.Parse(dr["noteNum"].ToString().Trim());
                // GROUP BY already makes the ids unique; if an id did repeat, the first count
                // would be kept.
                if (!retDic.ContainsKey(key))
                {
                    retDic.Add(key, value);
                }
            }
            return retDic;
        }

        #endregion
    }
}
