using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;

namespace ZenvaNia.Tests
{
    [Collection("Pages")]
    public class GroupPageTests
    {
        private static TNDataProject s_Project;
        private PageGroup m_Page;
        private TNListView m_List;

        public GroupPageTests()
        {
            PageTestEnv.InitUser();
            if (s_Project == null)
            {
                new TNFactory().GetIProject().AddProject(new TNDataProject() { ProjectName = "测试群组", ProjectId = 1, UserLocalId = TNDataUser.S.UserLocalId, ReadPriv = 1, WritePriv = 1 });
                new TNFactory().GetIDownLoad().DownLoadFullUser(TNDataUser.S, 0);
                s_Project = TNDataUser.S.UserProjectList.Find(p => p.ProjectName == "测试群组");
                s_Project.CreatePriv = 1;
            }
            m_Page = PageTestEnv.Show(new PageGroup());
            m_Page.RefreshGroupUI();
            m_List = PageTestEnv.Get<TNListView>(m_Page, "iconPageGroup");
        }

        private TNDataCategory Enter(TNDataCategory cat)
        {
            PageTestEnv.Call(m_Page, "ShowCategory", cat);
            return cat;
        }

        [Fact]
        public void OpensTheFirstGroupWithItsFolders()
        {
            TNDataCategory cat = PageTestEnv.AddCat("群组文件夹", null, s_Project);
            m_Page.RefreshIconList = true;
            m_Page.RefreshGroupUI();
            Assert.Equal(ELineType.Group, PageTestEnv.Get<TNLine>(m_Page, "linePageGroup").CurrentHistory.LineType);
            Assert.NotNull(m_List.FindTNListViewItem(cat));
        }

        [Fact]
        public void NewNoteInAGroupFolder()
        {
            TNDataCategory cat = Enter(PageTestEnv.AddCat("群组新建笔记", null, s_Project));
            PageTestEnv.Call(m_Page, "btnGroupNewNote_Click", null, EventArgs.Empty);
            List<TNDataNote> notes = new TNFactory().GetIDownLoad().DownLoadNoteListByCat(cat, null, new TNPageInfo());
            Assert.Single(notes);
            Assert.Equal(s_Project.ProjectLocalId, notes[0].ProjectLocalId);
        }

        [Fact]
        public void NewFolderInTheGroup()
        {
            PageTestEnv.CreateByDialog(m_Page, new FrmNewCatAndTag("Category", null, s_Project), "群组里新建的文件夹");
            TNDataCategory cat = TNDataUser.S.ProCatList.Find(c => c.CatName == "群组里新建的文件夹");
            Assert.NotNull(cat);
            Assert.Equal(s_Project.ProjectLocalId, cat.Project.ProjectLocalId);
        }

        [Fact]
        public void RenameGroupFolder()
        {
            TNDataCategory cat = PageTestEnv.AddCat("群组旧名", null, s_Project);
            m_Page.ReDownload();
            PageTestEnv.RenameByDialog(PageTestEnv.Select(m_List, cat), "群组新名");
            Assert.Equal("群组新名", TNDataUser.S.ProCatList.Find(c => c.CatLocalId == cat.CatLocalId).CatName);
        }

        [Fact]
        public void DeleteGroupFolder()
        {
            TNDataCategory cat = PageTestEnv.AddCat("群组删除", null, s_Project);
            m_Page.ReDownload();
            PageTestEnv.Select(m_List, cat);
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(m_Page, "btnGroupDel_Click", null, EventArgs.Empty);
            Assert.DoesNotContain(TNDataUser.S.ProCatList, c => c.CatLocalId == cat.CatLocalId);
        }

        [Fact]
        public void MoveNoteBetweenGroupFolders()
        {
            TNDataCategory from = Enter(PageTestEnv.AddCat("群组移出", null, s_Project));
            TNDataCategory to = PageTestEnv.AddCat("群组移入", null, s_Project);
            TNDataNote note = PageTestEnv.AddNote(from, "群组移动的笔记");
            m_Page.ReDownload();
            PageTestEnv.Select(m_List, note);
            PageTestEnv.Call(m_Page, "tsmMoveNoteTo_Click", PageTestEnv.Target(to), EventArgs.Empty);
            Assert.Null(m_List.FindTNListViewItem(note));
            Assert.Single(new TNFactory().GetIDownLoad().DownLoadNoteListByCat(to, null, new TNPageInfo()));
        }

        [Fact]
        public void CopyToPersonalAsksAndRaisesCopyNoteEvent()
        {
            TNDataCategory cat = Enter(PageTestEnv.AddCat("群组复制", null, s_Project));
            TNDataNote note = PageTestEnv.AddNote(cat, "收藏的笔记");
            m_Page.ReDownload();
            long copied = -1;
            m_Page.CopyNoteEvent += id => copied = id;
            PageTestEnv.Select(m_List, note);
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(m_Page, "tsmCopyNote_Click", null, EventArgs.Empty);
            Assert.Equal(note.NoteLocalId, copied);
        }

        [Fact]
        public void SearchInTheGroup()
        {
            TNDataCategory cat = Enter(PageTestEnv.AddCat("群组搜索", null, s_Project));
            TNDataNote hit = PageTestEnv.AddNote(cat, "群组里的麒麟", "<p>麒麟</p>");
            PageTestEnv.Call(m_Page, "linePageGroup_SearchEvent", "麒麟", EventArgs.Empty);
            Assert.Equal(ELineType.GroupSearch, PageTestEnv.Get<TNLine>(m_Page, "linePageGroup").CurrentHistory.LineType);
            Assert.NotNull(m_List.FindTNListViewItem(hit));
        }
    }
}
