/*
 * Tests the data layer directly against a SQLite database in a fresh temporary AppDataPath:
 * creating the schema, storing and reading a folder and a note, re-keying an old key, the task
 * ordering comparer and page LIMIT SQL. Each test gets its own directory, set in the constructor
 * and deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.DbBase;

namespace ZenvaNia.Tests
{
    public class DataLayerTests : IDisposable
    {
        public DataLayerTests()
        {
            // The trailing separator matters because the database file and other paths are built
            // from AppDataPath.
            TNAppParam.AppDataPath = Path.Combine(Path.GetTempPath(), "zn_data_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            // Cleanup uses the same helper the first test uses to empty the directory.
            TNFileTools.DelDirectory(TNAppParam.AppDataPath, 100, 3);
        }

        /// <summary>
        /// Creates the database the way TNLogin.CheckDB does, then stores a folder and a note and reads them back.
        /// </summary>
        [Fact]
        public void NewDatabaseStoresFolderAndNote()
        {
            TNFactory factory = new TNFactory();
            // Makes sure no database is left in the directory before the schema is created.
            Assert.True(TNFileTools.DelDirectory(TNAppParam.AppDataPath, 250, 5));
            factory.GetIDb().CreateDb(TNAppParam.DbFile);
            TNSetting setting = new TNSetting();
            factory.GetIDb().GetDbSettings(setting);
            // A new database reports schema version 22, and UpdateDb on it is expected to return
            // 0.
            Assert.Equal(22, setting.DbVersion);
            Assert.Equal(0, factory.GetIDb().UpdateDb(setting));

            TNDataCategory cat = new TNDataCategory { CatName = "工作", UserLocalId = 1 };
            factory.GetICategory().AddCategory(cat);
            TNDataNote note = new TNDataNote(true) { Title = "标题", Content = "<p>正文</p>", UserLocalId = 1, BelongCat = cat };
            factory.GetINote().AddNote(note);

            List<TNDataCategory> cats = factory.GetICategory().GetCategoryListByUserLocalId(1);
            Assert.Equal("工作", Assert.Single(cats).CatName);
            // NoteLocalId was filled in by AddNote, so the note is read back by the id the insert
            // produced.
            TNDataNote back = factory.GetINote().GetCompleteNote(note.NoteLocalId);
            Assert.Equal("标题", back.Title);
            Assert.Equal("<p>正文</p>", back.Content);
            Assert.Equal(cat.CatLocalId, back.BelongCat.CatLocalId);
        }

        /// <summary>
        /// A database keyed with the legacy password (Windows user name) is re-keyed to the default key on open.
        /// </summary>
        [Fact]
        public void LegacyKeyIsChangedToDefaultKey()
        {
            TNFactory factory = new TNFactory();
            factory.GetIDb().CreateDb(TNAppParam.DbFile);
            // Re-keys the new database from TNAppParam.DbPwd to the given key, so CheckPwd, which
            // tests the current key, now fails.
            Assert.True(new TNDbTools().ChanagePwd("D41D8CD98F00B204E9800998ECF8427E", TNAppParam.DbPwd));
            Assert.False(new TNDbTools().CheckPwd());

            TNSetting setting = new TNSetting();
            // Opening the database to read settings is what changes the key back, which the
            // CheckPwd below confirms.
            factory.GetIDb().GetDbSettings(setting);
            Assert.Equal(22, setting.DbVersion);
            Assert.True(new TNDbTools().CheckPwd());
        }

        [Fact]
        public void StopRunsFirstAndFullSyncsLast()
        {
            List<TNTaskInfo> tasks = new List<TNTaskInfo>
            {
                new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT, ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT),
                new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL, ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL),
                new TNTaskInfo(ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE),
                new TNTaskInfo(ECmdType.CMDTYPE_USER_STOP, ECmdType.CMDTYPE_USER_STOP)
            };
            // Expected order: stop first, then single-note upload, then personal full sync, then
            // project full sync.
            tasks.Sort(new ComparerTask());
            Assert.Equal(new[] { ECmdType.CMDTYPE_USER_STOP, ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL, ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT },
                tasks.ConvertAll(t => t.CmdType).ToArray());
        }

        [Fact]
        public void PageLimitUsesOneBasedPageIndex()
        {
            TNPageInfo page = new TNPageInfo { UsePage = true, PageIndex = 3, PageMaxRecords = 20 };
            // PageIndex is one-based: page 3 of 20 rows skips (3 - 1) * 20 = 40 rows.
            Assert.Equal("LIMIT 20 OFFSET 40", page.GetLimitSql());
            page.UsePage = false;
            // With paging off, no LIMIT clause is added, so the query returns all rows.
            Assert.Equal("", page.GetLimitSql());
        }
    }
}
