/*
 * A tab control for note pages that keeps a list of note local ids beside its TabPages, so callers
 * can find, select and close tabs by id. AddTNTab appends the page and its id and selects the
 * page. Each removal path calls SelectBeforeRemove first, then removes the page, drops its id from
 * the list and calls TNDisposed on the page. AutoRemove also reports which note ends up selected,
 * while SelfRemove and CloseOther suspend layout around their work.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    public class TNTabControl : TabControl
    {
        /// <summary>
        /// Kept in step with TabPages only by AddTNTab and the removal methods; List.Remove drops
        /// just the first matching id, so a duplicate id would leave one entry behind.
        /// </summary>
        List<long> m_NoteLocalIdList;
        private System.ComponentModel.IContainer components;
        public List<long> NoteLocalIdList
        {
            get { return m_NoteLocalIdList; }
        }
        

        public TNTabControl()
            : base()
        {
            this.InitializeComponent();
            m_NoteLocalIdList = new List<long>();
        }

        /// <summary>
        /// selectNoteLocalId stays -1 unless the removed page was the selected one and a TNTabPage
        /// is selected after removal. For example, closing the selected last of three tabs moves
        /// selection to the middle tab, whose id is returned.
        /// </summary>
        public void AutoRemove(TNTabPage tabPage, out long selectNoteLocalId)
        {
            // Captured before removal, because removing the page changes SelectedTab.
            Boolean bSelected = tabPage == this.SelectedTab;

            this.SelectBeforeRemove(tabPage);
            this.TabPages.Remove(tabPage);
            this.NoteLocalIdList.Remove(tabPage.NoteLocalId);
            tabPage.TNDisposed();

            selectNoteLocalId = -1;
            if (bSelected)
            {
                if (SelectedTab != null && SelectedTab is TNTabPage)
                {
                    selectNoteLocalId = (SelectedTab as TNTabPage).NoteLocalId;
                }
            }
        }
        /// <summary>
        /// Only a positive select id picks a new tab before removal; 0 or a negative id, or an id
        /// with no open page, leaves selection to SelectBeforeRemove and the control.
        /// </summary>
        public void SelfRemove(TNTabPage tabPage, long select)
        {
            if (tabPage == null)
            {
                return;
            }

            this.SuspendLayout();

            // The new selection is made before removal so the page being closed is no longer the
            // selected one when it goes.
            if (select > 0)
            {
                TNTabPage newSelectPage = GetTabPageById(select);
                if (newSelectPage != null)
                {
                    this.SelectedTab = newSelectPage;
                }
            }

            this.SelectBeforeRemove(tabPage);
            this.TabPages.Remove(tabPage);
            this.NoteLocalIdList.Remove(tabPage.NoteLocalId);
            tabPage.TNDisposed();

            this.ResumeLayout(true);
        }
        private void SelectBeforeRemove(TNTabPage tabPage)
        {
            // Mono's TabControl moves its selected index only after the page is gone, and the
            // repaint that the focus change during the removal causes reads the page at that
            // index. When the last page is the selected one, its left neighbour (none when it is
            // the only page) is selected first, as the control would do afterwards.
            if (tabPage == this.SelectedTab && this.SelectedIndex == this.TabCount - 1)
            {
                this.SelectedIndex = this.SelectedIndex - 1;
            }
        }
        public void CloseOther(long noteLocalId)
        {
            TNTabPage tabpage = null;

            this.SuspendLayout();

            for (Int32 i = 0; i < this.TabPages.Count; i++)
            {
                tabpage = this.TabPages[i] as TNTabPage;
                if (tabpage != null && !tabpage.Disposing && !tabpage.IsDisposed)
                {
                    if (tabpage.NoteLocalId != noteLocalId)
                    {
                        this.SelectBeforeRemove(tabpage);
                        this.TabPages.Remove(tabpage);
                        this.NoteLocalIdList.Remove(tabpage.NoteLocalId);
                        tabpage.TNDisposed();
                        // Removal shifts later pages down one index, so i is stepped back to
                        // recheck the same slot. For example, removing index 1 of three pages
                        // moves the old index 2 into index 1.
                        i--;
                    }
                }
            }

            this.ResumeLayout(true);
        }
        public void AddTNTab(TNTabPage tabPage)
        {
            this.TabPages.Add(tabPage);
            this.SelectedTab = tabPage;

            this.NoteLocalIdList.Add(tabPage.NoteLocalId);
        }
        public void SelectTNTab(long noteLocalId)
        {
            // Select을 반복적으로 해버리면 부하가 많이 걸리는 듯 하다
            if (this.SelectedTab != null && this.SelectedTab is TNTabPage && (this.SelectedTab as TNTabPage).NoteLocalId == noteLocalId)
            {
                return;
            }

            TNTabPage tabPage = GetTabPageById(noteLocalId);

            if (tabPage != null)
            {
                this.SelectedTab = tabPage;
            }
        }
        /// <summary>
        /// Returns the first page whose id matches, or null. The foreach casts every page to
        /// TNTabPage, so a page of any other type throws InvalidCastException.
        /// </summary>
        public TNTabPage GetTabPageById(long noteLocalId)
        {
            foreach (TNTabPage tabPage in this.TabPages)
            {
                if (tabPage != null)
                {
                    if (tabPage.NoteLocalId == noteLocalId)
                    {
                        return tabPage;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Disposes the designer's component container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion		
    }
}
