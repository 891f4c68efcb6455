/*
 * Records a conflict between two local notes by inserting their local ids as one row of the
 * NoteConflict table. The helper is created on first use. The insert runs without a transaction,
 * and a SQLiteException is rethrown as TNException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.Common.Entity;
using ZenvaNia.Db;
using ZenvaNia.DbBase;

namespace ZenvaNia.Sync {
    public class TNISyncNoteConflictImp : ISyncNoteConflict {
                private TNDbTools sqliteHelper;

        public void AddConflictInfo(TNNoteConflictInfo conflict) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            // Inserts without checking for an existing pair; the first id goes to noteLocalIdA and
            // the second to noteLocalIdB.
            string execString = " INSERT INTO NoteConflict(noteLocalIdA, noteLocalIdB ) VALUES (@NoteLocalIdA, @NoteLocalIdB )  ";

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(sqliteHelper.GetSqliteParameter("@NoteLocalIdA", DbType.Int64, conflict.NoteLocalIdA));
            parameters.Add(sqliteHelper.GetSqliteParameter("@NoteLocalIdB", DbType.Int64, conflict.NoteLocalIdB));
            try {
                sqliteHelper.ExecSQL(execString, parameters, null);
            }
            catch (SQLiteException e) {
                throw new TNException("AddConflictInfo 失败", e, "ImplementISyncNoteConflict", "Sync");
            }
        }
    }
}
