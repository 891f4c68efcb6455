/*
 * Stores a downloaded list of TNMoving items in the Moving table and reads them back with the
 * highest id first. A download replaces the whole table inside one transaction. It is skipped when
 * a row with the batch's highest id is already stored, so repeating a batch writes nothing. Both
 * methods create their TNDbTools on first use.
 */
#region using

using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using System.Data.SQLite;
using ZenvaNia.DbBase;
using System.Data;

#endregion

namespace ZenvaNia.Db
{
    public class TNIMovingImp:IMoving
    {
        private TNDbTools m_DbTools;

        /// <summary>
        /// Null or empty input returns early. Example: ids 5, 9 and 7 give maxId 9. If exactly one
        /// row with id 9 exists, nothing changes; otherwise every row is deleted and the three
        /// items are inserted.
        /// </summary>
        public void FinishDownloadMoving(List<TNMoving> ls)
        {
            if (m_DbTools == null)
            {
                m_DbTools = new TNDbTools("", "");
            }

            if (ls == null || ls.Count == 0)
            {
                return;
            }

            // Starting at 0 means a batch of only negative ids is treated as having a maximum of
            // 0.
            int maxId = 0;
            ls.ForEach((m) =>
            {
                if (m.Id > maxId)
                {
                    maxId = m.Id;
                }
            });

            if (maxId < 0)
            {
                return;
            }

            using (TNTrans t = new TNTrans("", ""))
            {
                try
                {
                    String strSQL = " SELECT COUNT(*) FROM Moving WHERE id = @MaxId ";
                    m_DbTools.AddParam("@MaxId", maxId);
                    object obj = m_DbTools.ExecSQLReturnObject(strSQL, t, true);
                    int rows = 0;
                    // Only a count of exactly 1 counts as already stored. This early return leaves
                    // the using block, which disposes t without calling Commit.
                    if (obj != null && int.TryParse(obj.ToString().Trim(), out rows) && rows == 1)
                    {
                        return;
                    }

                    strSQL = " DELETE FROM Moving ";
                    m_DbTools.ExecSQL(strSQL, t, true);

                    strSQL = " INSERT INTO Moving ( tag, text, id, isLink ) VALUES " +
                             " ( @Tag, @Text, @Id, @IsLink ) ";

                    foreach (TNMoving m in ls)
                    {
                        m_DbTools.AddParam("@Tag", m.Tag);
                        m_DbTools.AddParam("@Text", m.Text);
                        m_DbTools.AddParam("@Id", m.Id);
                        m_DbTools.AddParam("@IsLink", m.IsLink);
                        m_DbTools.ExecSQL(strSQL, t, true);
                    }
                }
                catch (SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException(e.Message, e, "TNIMovingImp", "Db");
                }
                t.Commit();
            }
        }

        public List<TNMoving> GetMovingList()
        {
            if (m_DbTools == null)
            {
                m_DbTools = new TNDbTools("", "");
            }
            List<TNMoving> ls = new List<TNMoving>();
            try
            {
                // id and isLink go through int.Parse, so a non-numeric value throws a
                // FormatException, which this catch doesn't handle.
                String strQuery = " SELECT * FROM Moving ORDER BY id DESC ";
                DataTable dt = m_DbTools.ExecSQLReturnTable(strQuery, null, true);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return ls;
                }
                TNMoving m;
                foreach (DataRow row in dt.Rows)
                {
                    m = new TNMoving();
                    m.Tag = row["tag"].ToString().Trim();
                    m.Text = row["text"].ToString().Trim();
                    m.Id = int.Parse(row["id"].ToString().Trim());
                    m.IsLink = int.Parse(row["isLink"].ToString().Trim());
                    ls.Add(m);
                }
            }
            catch (SQLiteException e)
            {
                throw new TNException(e.Message, e, "TNIMovingImp", "Db");
            }
            return ls;
        }

    }
}
