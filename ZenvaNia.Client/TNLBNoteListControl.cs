/*
 * Shows one page of notes in an owner-drawn list box and keeps the main note editor, separate
 * editor windows and the user, category and tag note counts in step with what is done to the list.
 * A DownLoadNoteListBy* method fetches a page through the download factory, records the source in
 * NoteFrom and NoteFromParam, then assigns NoteList, which rebuilds the rows and selects the first
 * note, and PageInfo, which refreshes the page bar. ReDownLoadNoteList replays the current source
 * with the stored sort and page, and the sort box and page links use it. mNeedDownLoad is shared
 * by every handler: while it is false, selection changes made by code do not load a note into the
 * editor. Instantiate must run after construction to hook the left-panel and save events and to
 * bind the sort box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
	public partial class TNLBNoteListControl : UserControl, INoteListManager
	{
		
		#region 变量
		//是否需要设置初始值
		private bool mNeedSetFirstNote = true;
		
		//是否开始拖动
		private bool mIsDrag = true;
		
		//是否需要下载数据
		private bool mNeedDownLoad = true;
		
		/// <summary>
		/// Created lazily by the PageInfo getter. SetNewMainNoteAndCloseNewWindow reads this field
		/// directly, not through the getter.
		/// </summary>
		private TNPageInfo mPageInfo;
		
		/// <summary>
		/// Decides which context menu opens, what the Delete key does, which rows
		/// UpdateOrDelNoteItem removes and which download ReDownLoadNoteList repeats.
		/// </summary>
		private ENoteFrom mNoteFrom;
		
		/// <summary>
		/// Holds the list last given to NoteList. After any assignment it is never null, because
		/// null is replaced by an empty list.
		/// </summary>
		private List<TNDataNote> mNoteList;
		
		/// <summary>
		/// ReDownLoadNoteList casts this according to mNoteFrom. The recycle, all-tag and all-note
		/// loads leave it unchanged.
		/// </summary>
		private object mNoteFromParam; //可能是TNDataTag、TNDataCategory、null、string
		
		/// <summary>
		/// Index into tnListBox.Items at the last recorded selection. Removing rows can push it
		/// past the end, so SetNextNote clamps it before use.
		/// </summary>
		private int mLastSelectedIndex;
		
		/// <summary>
		/// 记录的是最后一次笔记列表最后一次选中的对象
		/// </summary>
		private TNListBoxItem mLastSelectedItem;
		
		#endregion 变量
		
		#region 属性

		/// <summary>
		/// 该属性只供记录上次是否为空 设置
		/// </summary>
		public bool NeedSetFirstNote
		{
			// Setting it to false skips the first-note selection on the next NoteList assignment
			// only, because the NoteList setter turns it back to true.
			set { mNeedSetFirstNote = value; }
			get { return mNeedSetFirstNote; }
		}
		
		/// <summary>
		/// 该属性只供绑定ListBox 使用
		/// </summary>
		private List<TNDataNote> NoteList
		{
			
			// Every assignment rebuilds all rows, so the list box always shows exactly the
			// assigned notes.
			set
			{
				
				// A null result becomes an empty list, so the old rows are still cleared and
				// SetFirstNote then clears the editor.
				if (value == null)
				{
					mNoteList = new List<TNDataNote>();
				}
				else
				{
					mNoteList = value;
				}
				
				// Rows must be rebuilt before SetFirstNote runs, because SetFirstNote reads item 0
				// of the list box and not mNoteList.
				BingdingNoteList();
				
				if (NeedSetFirstNote)
				{
					this.SetFirstNote();
				}
				else
				{
					// The skip is one-shot and re-arms here.
					NeedSetFirstNote = true;
				}
				
			}
		}

		
		#endregion 属性
		
		#region 实例化
		public TNLBNoteListControl()
		{
			InitializeComponent();
			// Init reads pnlPageInfo, which exists only after InitializeComponent.
			Init();
		}
		
		#region InitializeComponent
		/// <summary>
		/// Hands the host this control itself so it can be placed in a container.
		/// </summary>
		public Control Contorl
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Always reports the list-box view for this implementation.
		/// </summary>
		public ENoteListView View
		{
			get
			{
				return ENoteListView.LB;
			}
		}

		public TNPageInfo PageInfo
		{
			get
			{
				// A caller can read paging state before any download has run.
				if (mPageInfo == null)
					mPageInfo = new TNPageInfo();
				return mPageInfo;
			}
			// Replacing the page info immediately rewrites the page number box, the page count
			// label and the page bar's visibility.
			set { mPageInfo = value; BindingPageInfo(); }
		}
		
		public ENoteFrom NoteFrom
		{
			get { return mNoteFrom; }
			set { mNoteFrom = value; }
		}

		public object NoteFromParam
		{
			get { return mNoteFromParam; }
			set { mNoteFromParam = value; }
		}


		#endregion
		
		/// <summary>
		/// Only the page bar takes the user's background colour here.
		/// </summary>
		private void Init()
		{
			pnlPageInfo.BackColor = TNAppParam.UserSetting.ColorBack;
		}

		/// <summary>
		/// Each call adds another subscription to every event below and attaches the sort handler
		/// again.
		/// </summary>
		public void Instantiate()
		{
			TNUIManager manager = TNApp.Singleton().UIManager;
			
			manager.NoteEditManager.NoteSaved += NoteEditManager_NoteSaved;
			manager.LeftManager.DelTagEvent += LeftManrager_DelTagEvent;
			manager.LeftManager.DragToCategoryEvent += LeftManrager_DragToCategoryEvent;
			manager.LeftManager.DragToRecycleEvent += LeftManrager_DragToRecycleEvent;
			manager.LeftManager.DragToTagEvent += LeftManager_DragToTagEvent;
			
			//绑定排序方式
			SetSortParam();
		}

		/// <summary>
		/// 设置列表焦点
		/// </summary>
		public void SetFocus()
		{
			this.tnListBox.Focus();
		}
		
		//设置排序方式
		private void SetSortParam()
		{
			
			// Each sort field has two combo entries, ascending then descending, so the index is
			// field * 2 + type. For example, field 2 with type 1 gives index 5, the descending
			// entry for last update time.
			int sortkind = (int) TNAppParam.UserSetting.SortFieldNoteList * 2 +
				(int) TNAppParam.UserSetting.SortTypeNoteList;
			// A stored value beyond the eight entries falls back to index 4.
			if (sortkind < combRank.Items.Count)
				combRank.SelectedIndex = sortkind;
			else
				combRank.SelectedIndex = 4;
			// The handler is attached only after the initial index is set, so binding the saved
			// sort does not start a reload.
			this.combRank.SelectedIndexChanged += new System.EventHandler(this.combRank_SelectedIndexChanged);
		}

		private void SetNoteFromTip()
		{
		}
		
		/// <summary>
		/// Runs when a tag is deleted in the left panel. It retargets the tag source and strips the
		/// tag from the cached notes without reloading the list.
		/// </summary>
		private void LeftManrager_DelTagEvent(TNDataTag delTag, List<TNDataTag> userTagList)
		{
			if (delTag == null || userTagList == null)
				return;
			
			// This compares references, so it matches only when the same tag object is the current
			// source. The source moves to the first remaining tag, or to null when none remain.
			if (mNoteFrom == ENoteFrom.TAG && mNoteFromParam == delTag)
			{
				if (userTagList.Count > 0)
					mNoteFromParam = userTagList[0];
				else
					mNoteFromParam = null;

				SetNoteFromTip();
			}
			
			// Cached notes would otherwise still draw and report the deleted tag until the next
			// download.
			foreach (TNListBoxItem item in this.tnListBox.Items)
			{
				if (item == null || item.Note == null || item.Note.NoteTagList == null)
					continue;
				if (item.Note.NoteTagList.Contains(delTag))
					item.Note.NoteTagList.Remove(delTag);
			}
		}
		
		
		
		
		/// <summary>
		/// 设置当前选中列表中的项
		/// </summary>
		/// <param name="item"></param>
		private void SetLastSelectedItem(TNListBoxItem item)
		{
			// Selecting by code raises SelectedIndexChanged. The guard stops that event from
			// loading the note, and callers decide themselves whether the editor changes.
			mNeedDownLoad = false;
			mLastSelectedItem = item;
			// The list box is multi-select, so callers that want this to be the only selected row
			// call ClearSelected first.
			this.tnListBox.SelectedItem = item;
			if (item != null)
				mLastSelectedIndex = this.tnListBox.Items.IndexOf(item);
			// A null item leaves mLastSelectedIndex unchanged.
			mNeedDownLoad = true;
		}

		/// <summary>
		/// 设置默认的第一个笔记,在绑定少于2页的情况下调用该方法，由TNPageInfo 完成调用.
		///  但是会有空页的情况，由此处完成调用
		/// </summary>
		public void SetFirstNote()
		{
			// An empty page clears the editor and forgets the last selection.
			if (tnListBox.Items.Count == 0)
			{
				TNApp.NoteEditor.SetNoteCurrent(null, true);
				SetLastSelectedItem(null);
				return;
			}
			
			// Only the first row stays selected, and its note is loaded into the main editor.
			this.tnListBox.ClearSelected();
			SetLastSelectedItem(tnListBox.Items[0] as TNListBoxItem);
			if (mLastSelectedItem != null)
			{
				TNApp.NoteEditor.SetNoteCurrent(mLastSelectedItem.Note, true);
			}
		}

		/// <summary>
		/// Used after the selected note leaves the list. It loads whatever now sits at the
		/// remembered index.
		/// </summary>
		public void SetNextNote()
		{
			if (tnListBox.Items.Count == 0)
			{
				TNApp.NoteEditor.SetNoteCurrent(null, true);
				return;
			}
			
			// Example: five rows, last index 4, and the last row is removed. Now four rows remain
			// and the index 4 is clamped to 3, so the new last row is chosen.
			if (mLastSelectedIndex >= tnListBox.Items.Count)
				mLastSelectedIndex = tnListBox.Items.Count - 1;
			else if (mLastSelectedIndex < 0)
				mLastSelectedIndex = 0;
			
			TNListBoxItem item = tnListBox.Items[mLastSelectedIndex] as TNListBoxItem;
			
			this.tnListBox.ClearSelected();
			SetLastSelectedItem(item);
			if (item != null)
			{
				TNApp.NoteEditor.SetNoteCurrent(item.Note, true);
				this.tnListBox.Focus();
			}
			else
			{
				TNApp.NoteEditor.SetNoteCurrent(null, true);
			}
		}

		/// <summary>
		/// Marks the first row as the last selection and returns its note. Unlike SetFirstNote, it
		/// neither clears other selections nor changes the editor.
		/// </summary>
		public TNDataNote GetFirstNote()
		{
			if (tnListBox.Items.Count == 0)
				return null;
				
			SetLastSelectedItem(tnListBox.Items[0] as TNListBoxItem);
			return (tnListBox.Items[0] as TNListBoxItem).Note;
		}
		
		/// <summary>
		/// 根据note 获得对应的listbox中的item
		/// </summary>
		/// <param name="note"></param>
		/// <returns></returns>
		private TNListBoxItem GetItemByNote(TNDataNote note)
		{
			// Matches on NoteLocalId, not on reference, so a freshly loaded copy of a note still
			// finds its row. This is a linear scan, and the first match wins.
			if (note == null)
				return null;

			foreach (TNListBoxItem item in this.tnListBox.Items)
			{
				if (item.Note.NoteLocalId == note.NoteLocalId)
				{
					return item;
				}
			}
			return null;
		}
		
		/// <summary>
		/// 选中
		/// </summary>
		/// <param name="selectNote"></param>
		public void SelectedNote(TNDataNote selectNote)
		{
			// Only moves the selection. The editor is not changed, and a note that is not on this
			// page is ignored.
			TNListBoxItem item = GetItemByNote(selectNote);
			if (item != null)
			{
				this.tnListBox.ClearSelected();
				SetLastSelectedItem(item);
			}
		}
		
		/// <summary>
		/// 添加笔记
		/// </summary>
		/// <param name="note"></param>
		public void AddNoteItem(TNDataNote note)
		{
			// A note created while the recycle bin is shown cannot appear there, so the view
			// switches to that note's category instead.
			if (mNoteFrom == ENoteFrom.RECYCLE)
			{
				DownLoadNoteListByCat(note.BelongCat);
				return;
			}

			TNListBoxItem itemAdd = new TNListBoxItem(note);
			
			// The new row goes to the top whatever the current sort is, and the editor is left to
			// the caller.
			this.tnListBox.Items.Insert(0, itemAdd);
			
			this.tnListBox.ClearSelected();
			SetLastSelectedItem(itemAdd);
		}
		
		/// <summary>
		/// 更新笔记
		/// </summary>
		/// <param name="note"></param>
		public void UpdateNoteItem(TNDataNote note)
		{
			// Notes that are not on the current page are ignored.
			TNListBoxItem item = GetItemByNote(note);
			
			if (item != null)
			{
				UpdateTNListItem(note, item);
			}
		}

		/// <summary>
		/// Removes only the row. Counts, the selection index and the editor are untouched.
		/// </summary>
		public void DelNoteItem(TNDataNote note)
		{
			TNListBoxItem item = this.GetItemByNote(note);
			if (item != null)
			{
				// Keeps the selection change caused by the removal from loading another note.
				mNeedDownLoad = false;
				this.tnListBox.Items.Remove(item);
				mNeedDownLoad = true;
			}
		}

		/// <summary>
		/// 收集列表中所有笔记的本地id
		/// </summary>
		/// <returns></returns>
		public List<long> CollectNoteLocalId()
		{
			// Rows without a note are skipped, so the count can be lower than Items.Count.
			List<long> noteLocalIdList = new List<long>();
			foreach (TNListBoxItem item in this.tnListBox.Items)
			{
				if (item != null && item.Note != null)
					noteLocalIdList.Add(item.Note.NoteLocalId);
			}
			return noteLocalIdList;
		}

		/// <summary>
		/// Swaps in the new note object and repaints just that row, without rebuilding the list.
		/// </summary>
		private void UpdateTNListItem(TNDataNote note, TNListBoxItem item)
		{
			item.Note = note;
			int index = this.tnListBox.Items.IndexOf(item);
			// The index is checked against the current items before GetItemRectangle is asked for
			// the row's area.
			if (index > -1 && index < this.tnListBox.Items.Count)
				this.tnListBox.Invalidate(this.tnListBox.GetItemRectangle(index));

		}
		
		/// <summary>
		/// 操作删除快捷键 ，删除、还原选中的笔记笔记
		/// </summary>
		private void DelSelectedNoteList()
		{
			// Handler for Delete and the delete menu outside the recycle bin. It moves the
			// selected notes to the recycle bin.
			if (this.tnListBox.SelectedItems == null || this.tnListBox.SelectedItems.Count == 0)
				return;
			
			// The selection is copied first, because removing rows changes SelectedItems while it
			// is being read.
			List<TNDataNote> lsNoteTemp = new List<TNDataNote>();
			List<TNListBoxItem> itemListTemp = new List<TNListBoxItem>();
			foreach (TNListBoxItem item in this.tnListBox.SelectedItems)
			{
				if (item == null || item.Note == null)
					continue;
				lsNoteTemp.Add(item.Note);
				itemListTemp.Add(item);
			}
			
			RemoveNoteListToRecycle(lsNoteTemp, itemListTemp);
			// Lets pending paint and layout messages run before focus returns to the list.
			System.Windows.Forms.Application.DoEvents();
			this.tnListBox.Focus();
		}
		
		/// <summary>
		/// 彻底删除快捷键操作  删除选中回收站的笔记
		/// </summary>
		private void RemoveSelectedNoteList()
		{
			// Deletes the selected recycle-bin notes for good, after a confirmation whose default
			// button is No.
			if (this.tnListBox.SelectedItems == null || this.tnListBox.SelectedItems.Count == 0)
				return;

			try
			{
				List<TNDataNote> lsNoteTemp = new List<TNDataNote>();
				List<TNListBoxItem> itemListTemp = new List<TNListBoxItem>();
				foreach (TNListBoxItem item in this.tnListBox.SelectedItems)
				{
					if (item == null || item.Note == null)
						continue;
					lsNoteTemp.Add(item.Note);
					itemListTemp.Add(item);
				}
				
				// The count in the prompt is the number of selected rows that carry a note.
				DialogResult res = FrmMsg.ShowYesNo(string.Format("您是否要彻底删除这{0}条笔记", lsNoteTemp.Count),EFocusButton.NO);
				if (res != DialogResult.Yes)
					return;

				// Storage is updated first. If it throws TNException, the rows and counts stay as
				// they were and only a message is shown.
				TNApp.Factory.GetINote().RemoveNoteList(lsNoteTemp);

				// Guarded so the removals do not load neighbouring notes into the editor.
				mNeedDownLoad = false;
				this.tnListBox.SuspendLayout();
				foreach (TNListBoxItem item in itemListTemp)
				{
					this.tnListBox.Items.Remove(item);
				}
				this.tnListBox.ResumeLayout(false);
				mNeedDownLoad = true;
				
				// Also marks each note REAL_DEL, so editors still holding these objects can see
				// they are gone.
				TNApp.Singleton().UserCurrent.TrashNoteNum -= lsNoteTemp.Count;
				foreach (TNDataNote note in lsNoteTemp)
				{
					note.Trash = (int)ETNTrash.REAL_DEL;
				}
				// Clears or moves off any editor or window that still shows one of the deleted
				// notes.
				SetNewMainNoteAndCloseNewWindow(lsNoteTemp, null);

				System.Windows.Forms.Application.DoEvents();
				
				this.tnListBox.Focus();
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
				return;
			}
		}

		/// <summary>
		/// 清空回收站
		/// </summary>
		public void ClearRecycle()
		{
			// Asks for confirmation, empties the recycle bin in storage, and then clears every
			// editor still showing a recycle-bin note.
			try
			{
				DialogResult res = FrmMsg.ShowYesNo("您是否要清空回收站？");
				
				if (res != DialogResult.Yes)
					return;

			// Any TNException from here on skips the remaining UI updates, and its Message is
			// shown.
			TNApp.Factory.GetINote().ClearRecycle(
				TNApp.Singleton().UserCurrent.UserLocalId);
			
			// The main editor is cleared instead of closed.
			if (TNApp.NoteEditor.NoteTrashCurrent == (int)ETNTrash.IN_RECYCLE)
			{
				TNApp.NoteEditor.SetNoteCurrent(null, true);
			}


			// Separate editor windows that show a recycle-bin note are also cleared. Windows that
			// are disposed or disposing are skipped.
			for (int i = 0; i < Application.OpenForms.Count; i++)
			{
				Form frm = Application.OpenForms[i];
				if (frm.IsDisposed || frm.Disposing)
					continue;
					
				if (frm is FrmNoteEditor && (frm as FrmNoteEditor).NoteEditor.NoteTrashCurrent == (int)ETNTrash.IN_RECYCLE)
				{
					(frm as FrmNoteEditor).NoteEditor.SetNoteCurrent(null, true);
				}
			}
			
			
			
			TNApp.Singleton().UserCurrent.TrashNoteNum = 0;
			// If the list itself shows the recycle bin, the left panel is asked to select the
			// default category.
			if (TNApp.NoteListManager.NoteFrom == ENoteFrom.RECYCLE)//回收站
			{
				TNApp.LeftManager.SelectDefaultCat();
			}
				
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.Message);
			}
			
			
		}

		/// <summary>
		/// Rebuilds the current view with the saved sort and the current page index. It is used by
		/// the sort box and the page controls.
		/// </summary>
		public void ReDownLoadNoteList()
		{
			
			// The sort is copied from user settings each time, so a change made by combRank takes
			// effect here.
			this.PageInfo.SortField = TNAppParam.UserSetting.SortFieldNoteList;
			this.PageInfo.SortType = TNAppParam.UserSetting.SortTypeNoteList;
			
			switch (mNoteFrom)
			{
				case ENoteFrom.ALL_NOTE: //全部笔记
					this.DownLoadNoteListByAllCat(this.PageInfo);
					break;
				case ENoteFrom.CATEGORY:
					{
						// The category is looked up again by local id so that its current
						// CatNoteNum sets the total. If it was deleted, nothing reloads.
						TNDataCategory cat = mNoteFromParam as TNDataCategory;
						if (cat != null)
							cat = TNApp.Singleton().UserCurrent.UserCatList.Find(e => e.CatLocalId == cat.CatLocalId);
						if (cat != null)
							this.DownLoadNoteListByCat(cat, this.PageInfo);
						break;
					}

				case ENoteFrom.RECYCLE:
					this.DownLoadNoteListByRecycle(this.PageInfo);
					break;
				case ENoteFrom.SEARCH:
					// For search, the parameter is the keyword string stored by
					// DownLoadNoteListByKeyWords.
					string keyWords = mNoteFromParam.ToString();
					this.DownLoadNoteListByKeyWords(keyWords,this.PageInfo);
					break;
				case ENoteFrom.TAG:
					{
						// Same re-lookup as for categories, using the tag's current TagNoteNum. A
						// deleted tag leaves the list as it is.
						TNDataTag tag = mNoteFromParam as TNDataTag;
						if (tag != null)
							tag = TNApp.Singleton().UserCurrent.UserTagList.Find(e => e.TagLocalId == tag.TagLocalId);
						if (tag != null)
							this.DownLoadNoteListByTag(tag, this.PageInfo);
						break;
					}
				case ENoteFrom.ALL_TAG:
					this.DownLoadNoteListByAllTag(this.PageInfo);
					break;
			}
		}

		/// <summary>
		/// 根据关键字搜索
		/// </summary>
		/// <param name="keyWords"></param>
		public void DownLoadNoteListByKeyWords(string keyWords)
		{
			// A fresh TNPageInfo discards the current page position, so a new search starts its
			// paging over.
			this.DownLoadNoteListByKeyWords(keyWords, new TNPageInfo());
		}
		
		/// <summary>
		/// 根据关键字搜索
		/// </summary>
		/// <param name="keyWords"></param>
		/// <param name="pag"></param>
		private void DownLoadNoteListByKeyWords(string keyWords, TNPageInfo pag)
		{
			// Unlike the category, tag, recycle and all-note loads, this one sets no total record
			// count before downloading.
			if (pag == null)
				pag = new TNPageInfo();

			try
			{
				List<TNDataNote> lsNote =
				TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByKeyWords(
				TNApp.Singleton().UserCurrent.UserLocalId,
				keyWords,
				TNApp.Singleton().UserCurrent.UserTagList,
				TNApp.Singleton().UserCurrent.UserCatList,
					pag);
				
				// The source is changed only after a successful download, so a TNException keeps
				// the old list and source. NoteList is set before PageInfo, so the first note is
				// selected before the page bar updates.
				this.NoteFrom = ENoteFrom.SEARCH;
				this.NoteFromParam = keyWords;
				this.NoteList = lsNote;
				this.PageInfo = pag;
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}

		}
		
		/// <summary>
		/// 根据笔记iLocalId重新下载
		/// </summary>
		/// <param name="noteLocalIdList"></param>
		public void DownLoadNoteListByNoteLocalIdList(List<long> noteLocalIdList)
		{
			// Does not touch this list. The notes fetched by id go to the edit manager after a
			// sync.
			try
			{
				List<TNDataNote> lsNote =
					TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByNoteLocalIdList(
					noteLocalIdList,
					TNApp.Singleton().UserCurrent.UserTagList,
					TNApp.Singleton().UserCurrent.UserCatList,
					new TNPageInfo());
				
				TNApp.NoteEditManager.SetNoteListWhenSycnOver(lsNote);
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}
		}

		
		public void DownLoadNoteListByTag(TNDataTag tag)
		{
			this.DownLoadNoteListByTag(tag, new TNPageInfo());
		}

		private void DownLoadNoteListByTag(TNDataTag tag, TNPageInfo pag)
		{
			// A null tag falls back to the view of all tagged notes.
			if (tag == null)
			{
				this.DownLoadNoteListByAllTag();
				return;
			}
			if (pag == null)
				pag = new TNPageInfo();

			//设置页信息
			pag.SetTotalRecords(tag.TagNoteNum);
			
			try
			{
				// TagNoteNum was used as the total just above, so a stale count gives a wrong page
				// count.
				List<TNDataNote> lsNote =
					TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByTag(
					tag,
					TNApp.Singleton().UserCurrent.UserTagList,
					TNApp.Singleton().UserCurrent.UserCatList,
					pag);
				
				this.NoteFrom = ENoteFrom.TAG;
				this.NoteFromParam = tag;
				this.NoteList = lsNote;
				this.PageInfo = pag;
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}
		}

		public void DownLoadNoteListByCat(TNDataCategory cat)
		{
			this.DownLoadNoteListByCat(cat, new TNPageInfo());
		}

		private void DownLoadNoteListByCat(TNDataCategory cat, TNPageInfo pag)
		{

			//如果文件夹为null，则加载默认的文件夹
			if (cat == null)
			{
				// A null category means the user's default category. With no default category the
				// method returns and the list stays unchanged.
				cat = TNApp.Singleton().UserCurrent.GetDefaultCat();
				if (cat == null)
				{
					return;
				}
			}
			if (pag == null)
				pag = new TNPageInfo();
			
			//设置页信息
			pag.SetTotalRecords(cat.CatNoteNum);

			try
			{
				List<TNDataNote> lsNote =
					TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByCat(
					cat,
					TNApp.Singleton().UserCurrent.UserTagList,
					pag);
				
				// Rows later moved to another category are dropped by UpdateOrDelNoteItem, based
				// on the category stored here.
				this.NoteFrom = ENoteFrom.CATEGORY;
				this.NoteFromParam = cat;
				this.NoteList = lsNote;
				this.PageInfo = pag;
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}
		}
		
		public void DownLoadNoteListByAllTag()
		{
			DownLoadNoteListByAllTag(new TNPageInfo());
		}

		public void DownLoadNoteListByRecycle()
		{
			DownLoadNoteListByRecycle(new TNPageInfo());
		}
		
		public void DownLoadNoteListByAllCat()
		{
			DownLoadNoteListByAllCat(new TNPageInfo());
		}

		public void DownLoadNoteListByDefaultCat()
		{
			DownLoadNoteListByCat(null, new TNPageInfo());
		}

		/// <summary>
		/// 下载回收站笔记
		/// </summary>
		/// <param name="pag"></param>
		private void DownLoadNoteListByRecycle(TNPageInfo pag)
		{
			// The page total comes from the cached TrashNoteNum, which the delete, restore and
			// clear paths keep up to date.
			if (pag == null)
				pag = new TNPageInfo();
			
			//设置页信息
			pag.SetTotalRecords(TNApp.Singleton().UserCurrent.TrashNoteNum);
			
			try
			{
				List<TNDataNote> lsNote =
					TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByRecycle(
					TNApp.Singleton().UserCurrent.UserLocalId,
					TNApp.Singleton().UserCurrent.UserTagList,
					TNApp.Singleton().UserCurrent.UserCatList,
					pag);

				// NoteFromParam keeps its previous value because the recycle view needs no
				// parameter.
				this.NoteFrom = ENoteFrom.RECYCLE;
				this.NoteList = lsNote;
				this.PageInfo = pag;
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}
		}

		public void ClearNoteList()
		{
			// Clears rows only. mNoteList, paging and the editor stay as they were.
			mNeedDownLoad = false;
			this.tnListBox.Items.Clear();
			mNeedDownLoad = true;
		}
		
		/// <summary>
		/// 获得所有标签下的笔记
		/// </summary>
		/// <param name="pag"></param>
		private void DownLoadNoteListByAllTag(TNPageInfo pag)
		{
			// No total record count is set before this download.
			if (pag == null)
				pag = new TNPageInfo();

			try
			{
				List<TNDataNote> lsNote =
					TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByAllTag(
					TNApp.Singleton().UserCurrent.UserLocalId,
					TNApp.Singleton().UserCurrent.UserTagList,
					TNApp.Singleton().UserCurrent.UserCatList,
					pag);
				
				this.NoteFrom = ENoteFrom.ALL_TAG;
				this.NoteList = lsNote;
				this.PageInfo = pag;
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}
		}
		
		/// <summary>
		/// 获得所有笔记
		/// </summary>
		/// <param name="pag"></param>
		private void DownLoadNoteListByAllCat(TNPageInfo pag)
		{
			
			// The page total is the user's cached UserNoteNum.
			if (pag == null)
				pag = new TNPageInfo();
			
			//设置页信息
			pag.SetTotalRecords(TNApp.Singleton().UserCurrent.UserNoteNum);

			try
			{
				List<TNDataNote> lsNote =
					TNApp.DownloadFactory.GetIDownLoad().DownLoadNoteListByAllCat(
					TNApp.Singleton().UserCurrent.UserLocalId,
					TNApp.Singleton().UserCurrent.UserTagList,
					TNApp.Singleton().UserCurrent.UserCatList,
					pag);
				
				this.NoteFrom = ENoteFrom.ALL_NOTE;
				this.NoteList = lsNote;
				this.PageInfo = pag;
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}
		}
		
		/// <summary>
		/// 绑定NoteList
		/// </summary>
		private void BingdingNoteList()
		{
			// Turns mNoteList into list-box rows, one per note, in the order given.
			if (mNoteList == null)
				return;
			
			SetNoteFromTip();
			// The items are built before the box is cleared, so the box is empty for as short a
			// time as possible.
			List<TNListBoxItem> boxItemList = new List<TNListBoxItem>();
			TNListBoxItem boxItem = null;
			foreach (TNDataNote note in mNoteList)
			{
				boxItem = new TNListBoxItem(note);
				boxItemList.Add(boxItem);
			}
			this.tnListBox.SuspendLayout();
			// Clearing and refilling the box would otherwise fire selection changes that load
			// notes.
			mNeedDownLoad = false;
			this.tnListBox.Items.Clear();
			// AddRange is skipped for an empty list, which leaves the box empty.
			if(boxItemList.Count !=0)
            {
				this.tnListBox.Items.AddRange(boxItemList.ToArray());
            }
			mNeedDownLoad = true;
			this.tnListBox.ResumeLayout(false);
		}

		private void BindingPageInfo()
		{

			// Clamps the page index to the page count. For example, index 4 with 3 pages shows
			// page 3.
			if (PageInfo.PageIndex > PageInfo.PageNums)
				PageInfo.PageIndex = PageInfo.PageNums;
			txtPageIndex.Text = PageInfo.PageIndex.ToString();
			lblPageNums.Text = string.Format("共{0}页", PageInfo.PageNums);

			// The page bar is shown only when PageInfo reports that paging is in use.
			if (this.pnlPageInfo.Visible != PageInfo.UsePage)
				this.pnlPageInfo.Visible = PageInfo.UsePage;
		}
		
		#region 右键列表
		private void ShowContextMenuStrip(MouseEventArgs e)
		{
			// Menus act on mLastSelectedItem, so nothing opens without it.
			if (mLastSelectedItem == null)
				return;
			
			// Open and properties act only on mLastSelectedItem, so they are disabled when several
			// rows are selected. The string keys must match the item Name values set in the
			// designer.
			if (this.tnListBox.SelectedItems.Count > 1)
			{
				this.cmsNoteTrue.Items["tsmOpen"].Enabled = false;
				this.cmsNoteTrue.Items["tsmTrueNoteProperty"].Enabled = false;
				this.cmsNoteFalse.Items["tsmNoteProperty"].Enabled = false;
			}
			else
			{
				this.cmsNoteTrue.Items["tsmOpen"].Enabled = true;
				this.cmsNoteTrue.Items["tsmTrueNoteProperty"].Enabled = true;
				this.cmsNoteFalse.Items["tsmNoteProperty"].Enabled = true;
			}
			
			// The recycle bin gets the restore and delete-for-good menu, and every other view gets
			// the normal note menu.
			if (this.mNoteFrom == ENoteFrom.RECYCLE)
			{
				this.cmsNoteFalse.Show(this.tnListBox, e.Location);
			}
			else
			{
				this.cmsNoteTrue.Show(this.tnListBox, e.Location);
			}
		}
		#endregion
		#endregion

		#region 事件触发
		
		private void NoteEditManager_NoteSaved(object sender, EventArgs e)
		{
			// The saved note arrives as sender. Its row is repainted only if it is on this page.
			TNDataNote note = sender as TNDataNote;
			if (note == null)
				return;

			UpdateNoteItem(note);
		}
		
		private void tnListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selections made by code and by right-click come through with the guard off and are
			// ignored here.
			if (!mNeedDownLoad)
				return;
			// A multiple selection does not change the editor.
			if (this.tnListBox.SelectedItems != null && this.tnListBox.SelectedItems.Count == 1)
			{
				TNListBoxItem item = this.tnListBox.SelectedItems[0] as TNListBoxItem;
				this.tnListBox.Focus();
				mLastSelectedItem = item;
				mLastSelectedIndex = this.tnListBox.Items.IndexOf(item);
				TNDataNote note = item.Note;
				
				FrmNoteEditor frmNoteEdit;
				// If the note is already open in its own window, that window is brought forward
				// and the main editor keeps its note.
				if (IsOpenNewWindow(note, out frmNoteEdit))
					return;
				
				
				
				TNApp.NoteEditor.SetNoteCurrent(note, true);
				this.tnListBox.Focus();
			}
		}

		private void tnListBox_MouseDown(object sender, MouseEventArgs e)
		{
			// A left press arms a drag for the next mouse move and allows selection to load notes.
			if (e.Button == MouseButtons.Left)
			{
				mIsDrag = false;
				mNeedDownLoad = true;
				
			}
			else if (e.Button == MouseButtons.Right)
			{
				// A right press stops the selection change it causes from loading a note. MouseUp
				// turns loading back on.
				mNeedDownLoad = false;
			}
		}

		private void tnListBox_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Dragging is armed only outside the recycle bin, and only one drag starts per
				// press.
				if (this.NoteFrom != ENoteFrom.RECYCLE && !mIsDrag)
				{
					mIsDrag = true;
					if (this.tnListBox.SelectedItems.Count > 0)
					{
						TNListBoxItem item0 = (TNListBoxItem)this.tnListBox.SelectedItems[0];
						
						FrmNoteEditor frmNoteEdit;
						// If the first selected note is open in its own window, that window is
						// activated and no drag starts.
						if (IsOpenNewWindow(item0.Note, out frmNoteEdit))
							return;
						
						TNApp.NoteEditor.SetNoteCurrent(item0.Note, true);
						
						List<TNListBoxItem> itemList = new List<TNListBoxItem>();
						foreach (TNListBoxItem item in this.tnListBox.SelectedItems)
						{
							itemList.Add(item);
						}
						// The data is a List<TNListBoxItem> of every selected row. The left
						// panel's drop events pass this list back to the DragTo handlers below.
						this.DoDragDrop(itemList, DragDropEffects.All);
					}
				}
			}
		}

		private void tnListBox_MouseUp(object sender, MouseEventArgs e)
		{
			int index = this.tnListBox.IndexFromPoint(e.Location);
			
			if (e.Button == MouseButtons.Right)
			{
				if (index > -1 && index < this.tnListBox.Items.Count)
				{
					TNListBoxItem item = this.tnListBox.Items[index] as TNListBoxItem;
					
					if (item != null)
					{
						// Right-clicking inside a multiple selection keeps it, and right-clicking
						// outside it makes the clicked row the only selected row.
						if (this.tnListBox.SelectedItems != null && !this.tnListBox.SelectedItems.Contains(item))
						{
							this.tnListBox.ClearSelected();
						}
						SetLastSelectedItem(item);
						this.ShowContextMenuStrip(e);
					}
				}
				else
				{
					// Right-clicking below the last row offers only "new note".
					this.cmsNewNote.Show(this.tnListBox, e.Location);
				}
			}
			
			// Loading on selection is turned back on after every mouse button is released.
			mNeedDownLoad = true;
		}
		
		private void tnListBox_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Delete:
					
					// In the recycle bin Delete removes notes for good, and anywhere else it moves
					// them to the recycle bin.
					if (this.NoteFrom == ENoteFrom.RECYCLE)
					{
						this.RemoveSelectedNoteList();
					}
					else
					{
						this.DelSelectedNoteList();
					}
					
					break;
			}
			
			
			// Ctrl+A selects every row one at a time. Once two rows are selected,
			// SelectedIndexChanged stops loading notes.
			if (e.Control
				&&
				e.KeyCode == Keys.A)
			{
				for (int i = 0; i < this.tnListBox.Items.Count; i++)
				{
					this.tnListBox.SetSelected(i, true);
				}
			}
		}

		private void combRank_SelectedIndexChanged(object sender, EventArgs e)
		{
			int index = (sender as ComboBox).SelectedIndex;
			// Reverses SetSortParam: the remainder is the sort type and the quotient is the field.
			// For example, index 5 gives type 1 and field 2.
			int axis = index % 2;
			int longitude = (index - axis) / 2;
			
			// The choice is saved to user settings, and ReDownLoadNoteList reads it back from
			// there.
			TNAppParam.UserSetting.SortFieldNoteList = (ESortField) longitude;
			TNAppParam.UserSetting.SortTypeNoteList = (ESortType) (axis);
			
			// Reloads the current source and keeps the current page index.
			ReDownLoadNoteList();
			System.Windows.Forms.Application.DoEvents();
			
			this.tnListBox.Focus();
		}
		
		#region ContextMenu
		
		private void tsmRestore_Click(object sender, EventArgs e)
		{
			if (tnListBox.SelectedItems == null || tnListBox.SelectedItems.Count == 0)
				return;
			try
			{
				List<TNDataNote> lsNote = new List<TNDataNote>();
				List<TNListBoxItem> itemList = new List<TNListBoxItem>();
				foreach (TNListBoxItem item in this.tnListBox.SelectedItems)
				{
					if (item == null || item.Note == null)
						continue;
					itemList.Add(item);
					lsNote.Add(item.Note);
				}
				
				// Restored notes that have no category are counted against the user's default
				// category, found by DefaultCatLocalId.
				TNDataCategory defaultCat = null;
				foreach (TNDataCategory item in TNApp.Singleton().UserCurrent.UserCatList)
				{
					if (item.CatLocalId == TNApp.Singleton().UserCurrent.DefaultCatLocalId)
					{
						defaultCat = item;
						break;
					}
				}
				// Without a default category, nothing is restored and only a message is shown.
				if (defaultCat == null)
				{
					FrmMsg.ShowNormal("系统提示：业务逻辑存在缺陷！");
					return;
				}

				// Storage is updated first. A TNException stops the method before any count or row
				// changes.
				TNApp.Factory.GetINote().SetTrueNoteList(lsNote, defaultCat);
				
				foreach (TNDataNote item in lsNote)
				{
					// These increments mirror the decrements in RemoveNoteListToRecycle for the
					// note's category and tags.
					if (item.BelongCat == null)
						defaultCat.CatNoteNum += 1;
					else
						item.BelongCat.CatNoteNum += 1;
					
					if (item.NoteTagList != null)
					{
						foreach (TNDataTag tag in item.NoteTagList)
						{
							tag.TagNoteNum += 1;
						}
					}
					item.Trash = (int)ETNTrash.NORMAL;
				}
				
				// Restored notes leave the recycle view. This removal is not guarded, so the
				// resulting selection change can load a remaining note.
				foreach (TNListBoxItem item in itemList)
				{
					this.tnListBox.Items.Remove(item);
				}
				
				// The user totals move by the number of restored notes.
				TNApp.Singleton().UserCurrent.UserNoteNum += lsNote.Count;
				TNApp.Singleton().UserCurrent.TrashNoteNum -= lsNote.Count;
				
				// Editors that show a restored note are updated, and windows showing one are
				// closed.
				SetNewMainNoteAndCloseNewWindow(lsNote, null);
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
			}
		}
		
		private void tsmRemove_Click(object sender, EventArgs e)
		{
			RemoveSelectedNoteList();
		}

		
		private void tsmMoveTo_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem != null && e.ClickedItem.Tag is TNDataCategory && this.tnListBox.SelectedItems.Count > 0)
			{
				List<TNListBoxItem> itemList = new List<TNListBoxItem>();;
				foreach (TNListBoxItem item in this.tnListBox.SelectedItems)
				{
					itemList.Add(item);
				}
				LeftManrager_DragToCategoryEvent(e.ClickedItem.Tag as TNDataCategory, itemList);
			}
		}
		
		private void tsmMoveTo_DropDownOpening(object sender, EventArgs e)
		{
			// The submenu is rebuilt from the user's current categories each time it opens, so
			// added or renamed categories appear. Each entry carries its category in Tag.
			List<ToolStripMenuItem> catItemList = new List<ToolStripMenuItem>();
			ToolStripMenuItem catItem;
			foreach (TNDataCategory cat in TNApp.Singleton().UserCurrent.UserCatList)
			{
				catItem = new ToolStripMenuItem();
				catItem.Text = cat.CatName;
				catItem.Tag = cat;
				catItemList.Add(catItem);
			}

			this.cmsNoteTrue.SuspendLayout();
			// The old entries are removed before the new ones are added, so entries never repeat.
			this.tsmMoveTo.DropDownItems.Clear();
			this.tsmMoveTo.DropDownItems.AddRange(catItemList.ToArray());
			this.cmsNoteTrue.ResumeLayout(true);
		}
		
		private void tsmAddTag_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Reuses the drag-to-tag path with the selected rows, and entries whose Tag is not a
			// tag are ignored.
			if (e.ClickedItem != null && e.ClickedItem.Tag is TNDataTag && this.tnListBox.SelectedItems.Count > 0)
			{
				List<TNListBoxItem> itemList = new List<TNListBoxItem>();;
				foreach (TNListBoxItem item in this.tnListBox.SelectedItems)
				{
					itemList.Add(item);
				}
				LeftManager_DragToTagEvent(e.ClickedItem.Tag as TNDataTag, itemList);
			}
		}

		private void tsmAddTag_DropDownOpening(object sender, EventArgs e)
		{
			List<ToolStripMenuItem> tagItemList = new List<ToolStripMenuItem>();
			ToolStripMenuItem catItem;
			foreach (TNDataTag item in TNApp.Singleton().UserCurrent.UserTagList)
			{
				catItem = new ToolStripMenuItem();
				catItem.Text = item.TagName;
				catItem.Tag = item;
				tagItemList.Add(catItem);
			}

			this.cmsNoteTrue.SuspendLayout();
			this.tsmAddTag.DropDownItems.Clear();
			this.tsmAddTag.DropDownItems.AddRange(tagItemList.ToArray());
			this.cmsNoteTrue.ResumeLayout(true);
		}

		private void tsmDelete_Click(object sender, EventArgs e)
		{
			DelSelectedNoteList();
		}
		
		private void tsmClearRecycle_Click(object sender, EventArgs e)
		{
			this.ClearRecycle();
		}
		
		/// <summary>
		/// Acts on mLastSelectedItem only, which is why the menu disables it when several rows are
		/// selected.
		/// </summary>
		private void tsmNoteProperty_Click(object sender, EventArgs e)
		{
			if (mLastSelectedItem != null && mLastSelectedItem.Note != null)
				TNApp.NoteEditManager.ShowProperty(mLastSelectedItem.Note);
		}
		
		private void tsmOpen_Click(object sender, EventArgs e)
		{
			if (mLastSelectedItem != null && mLastSelectedItem.Note != null)
			{
				this.OpenNewWindow(mLastSelectedItem.Note);
			}
		}

		private void tsmNewNote_Click(object sender, EventArgs e)
		{
			TNApp.NoteEditor.CreateNewNote(null);
		}
		
		#region 打开新窗口
		/// <summary>
		/// Besides reporting, a matching editor window is restored, activated and focused. The
		/// match is made on the note's local id.
		/// </summary>
		public bool IsOpenNewWindow(TNDataNote note, out FrmNoteEditor frmNoteEdit)
		{
			if (note == null)
			{
				frmNoteEdit = null;
				return false;
			}
			for (int i = 0; i < Application.OpenForms.Count; i++)
			{
				Form frm = Application.OpenForms[i];
				if (frm.IsDisposed || frm.Disposing)
					continue;
				// Disposed or disposing windows are skipped, and only the first matching window is
				// used.
				if (frm is FrmNoteEditor && note.NoteLocalId == (frm as FrmNoteEditor).NoteEditor.NoteLocalIdCurrent)
				{
					frm.WindowState = FormWindowState.Normal;
					frm.Activate();
					frm.Focus();
					frmNoteEdit = frm as FrmNoteEditor;
					return true;
				}
			}
			
			frmNoteEdit = null;
			return false;
		}

		/// <summary>
		/// 如果笔记id相同，则转到该窗口
		/// </summary>
		/// <param name="note"></param>
		public void OpenNewWindow(TNDataNote note)
		{
			//如果笔记已在其他窗口打开，则切换到该窗口，否则在新窗口中打开笔记
            
			if (note == null)
				return;
	
			FrmNoteEditor frmNoteEdit;
			if (IsOpenNewWindow(note, out frmNoteEdit))
				return;
	
			//当打开新界面时，判断当前界面是否是该笔记，是，则销毁
			TNNoteEditManager manager = TNApp.Singleton().UIManager.NoteEditManager;
			// If the main editor shows the same note, it is cleared first, so the note is never
			// open in both editors at once.
			long noteLocalId = manager.NoteEditor.NoteLocalIdCurrent;
			if (noteLocalId == note.NoteLocalId)
			{
				manager.NoteEditor.SetNoteCurrent(null, true);
			}

			manager.OpenNoteNewWindow(note);
		}

		private void SetNewMainNoteAndCloseNewWindow(List<TNDataNote> lsNoteDelete, TNDataNote noteNewMain)
		{
			try
			{
				// Any exception in this method, including one from this page step, is logged, and
				// callers never see it.
				mPageInfo.Up();
				
				// With a null list, every editor showing a recycle-bin note is cleared or closed
				// instead of acting on particular notes.
				if (lsNoteDelete == null)
				{
					//如果当前编辑笔记为回收站笔记，则重新设置编辑笔记
					TNNoteEditorControl noteEditor = TNApp.NoteEditor;
					if (noteEditor.NoteTrashCurrent == (int)ETNTrash.IN_RECYCLE)
					{
						noteEditor.SetNoteCurrent(null, true);
					}

					// Windows are collected first and closed afterwards, because closing a form
					// changes Application.OpenForms during the loop.
					List<Form> lsFrm = new List<Form>();
					//在该方法之前界面先作显示控制，所以此处没有return;
					for (int i = 0; i < Application.OpenForms.Count; i++)
					{
						Form frm = Application.OpenForms[i];
						if (frm.IsDisposed || frm.Disposing)
							continue;
							
						if (frm is FrmNoteEditor && (frm as FrmNoteEditor).NoteEditor.NoteTrashCurrent == (int)ETNTrash.IN_RECYCLE)
						{
							lsFrm.Add(frm);
						}
					}
					
					for (int i = 0; i < lsFrm.Count; i++)
					{
						lsFrm[i].Close();
					}
					
					return;
				}
				
				//如果选中的笔记存在于编辑界面，则切换到默认界面
				long noteCurrent = TNApp.NoteEditor.NoteLocalIdCurrent;
				// The main editor is checked first, and separate windows only when the note is not
				// in the main editor.
				foreach (TNDataNote lsnote in lsNoteDelete)
				{
					if (lsnote.NoteLocalId == noteCurrent)
					{
						// The editor is marked as trashed before a replacement note is loaded.
						TNApp.NoteEditor.SetTrash();

						if (noteNewMain != null)
						{
							TNApp.NoteEditor.SetNoteCurrent(noteNewMain, true);
						}
						else
						{
							// The rows have already been removed, so the remembered index now
							// points at the next row. For example, deleting row 2 of 5 loads the
							// row that was 3.
							SetNextNote();
						}
					}
					else
					{
						// Only the first separate window showing this note is closed.
						for (int i = 0; i < Application.OpenForms.Count; i++)
						{
							Form frm = Application.OpenForms[i];
							if (frm.IsDisposed || frm.Disposing)
								continue;
							if (frm is FrmNoteEditor && (frm as FrmNoteEditor).NoteEditor.NoteLocalIdCurrent == lsnote.NoteLocalId)
							{
								frm.Close();
								break;
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				new TNUtils().WriteLog(string.Format("TNNoteListControl.CloseNewWindowAndSetNewMainNote() {0}", ex.Message), ELogType.ERROR);
			}

		}

		
		
		#endregion
		#endregion
		
		#region PageControl
		
		private void lLblFirst_Click(object sender, EventArgs e)
		{
			// The page is reloaded only when PageInfo reports that the index changed.
			if (this.PageInfo.First())
				ReDownLoadNoteList();
		}

		private void lLblUp_Click(object sender, EventArgs e)
		{
			if (this.PageInfo.Up())
				ReDownLoadNoteList();
		}

		private void lLblDown_Click(object sender, EventArgs e)
		{
			if (this.PageInfo.Down())
				ReDownLoadNoteList();
		}

		private void lLblLast_Click(object sender, EventArgs e)
		{
			if (this.PageInfo.Last())
				ReDownLoadNoteList();
		}


		
		private void txtPageIndex_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Digits and backspace (8) reach the text box, and every other key is swallowed.
			if (!char.IsNumber(e.KeyChar) && e.KeyChar != 8)
			{
				e.Handled = true;
				// Enter (13) is swallowed too, but it commits the typed page. Empty input means
				// page 1.
				if (e.KeyChar == 13)
				{
					if (txtPageIndex.Text.Trim() == "")
						txtPageIndex.Text = "1";
					if (this.PageInfo.SetIndex(txtPageIndex.Text.Trim()))
						ReDownLoadNoteList();
				}
			}
		}
		#endregion

		#region 列表拖动
		
		/// <summary>
		/// 拖动笔记到回收站
		/// </summary>
		/// <param name="itemList"></param>
		private void LeftManrager_DragToRecycleEvent(List<TNListBoxItem> itemList)
		{
			if (itemList == null || itemList.Count == 0)
				return;
			
			// Only the first dragged row is checked. If the list was reloaded after the drag
			// started, the drop is refused.
			if (!this.tnListBox.Items.Contains(itemList[0]))
			{
				FrmMsg.ShowNormal("拖动的数据已发生更改，请重新拖动!");
				return;
			}

			
			// Uses the same path as the Delete key.
			List<TNDataNote> lsNote = new List<TNDataNote>();
			foreach (TNListBoxItem itemSingle in itemList)
			{
				lsNote.Add(itemSingle.Note);
			}
			RemoveNoteListToRecycle(lsNote, itemList);
		}
		
		/// <summary>
		/// 移动笔记到文件夹
		/// </summary>
		/// <param name="catNew"></param>
		/// <param name="itemList"></param>
		private void LeftManrager_DragToCategoryEvent(TNDataCategory catNew, List<TNListBoxItem> itemList)
		{
			if (itemList == null || itemList.Count == 0 || catNew == null)
				return;
			
			if (!this.tnListBox.Items.Contains(itemList[0]))
			{
				FrmMsg.ShowNormal("拖动的数据已发生更改，请重新拖动!");
				return;
			}
			
			List<TNDataNote> lsNote = new List<TNDataNote>();
			foreach (TNListBoxItem itemSingle in itemList)
			{
				lsNote.Add(itemSingle.Note);
			}
			
			try
			{
				// Storage is updated first. A TNException leaves the notes, counts and rows
				// unchanged.
				TNApp.Factory.GetINote().ChangeBelongCategory(lsNote, catNew);
				// Each note moves one count from its old category to the new one. Moving a note to
				// its own category gives -1 then +1, so the count does not change.
				lsNote.ForEach(e => {
				                       	e.State = ESyncState.SYNCED;
				                       	e.BelongCat.CatNoteNum -= 1;
				                       	e.BelongCat = catNew;
				                       	e.BelongCat.CatNoteNum += 1;
				                       });
				// In a category view, rows that moved elsewhere disappear, and open editors get
				// the updated notes.
				UpdateOrDelNoteItem(itemList);
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
				return;
			}
		}

		private void UpdateOrDelNoteItem(List<TNListBoxItem> itemListTemp)
		{
			// Only a category view removes rows. Other sources still show moved notes, so their
			// rows stay.
			switch (mNoteFrom)
			{
				case ENoteFrom.RECYCLE:
				case ENoteFrom.ALL_TAG:
				case ENoteFrom.SEARCH:
				case ENoteFrom.ALL_NOTE:
				case ENoteFrom.TAG:
					return;
				case ENoteFrom.CATEGORY:
					{
						// If the parameter is not a category, the id stays 0, so every row passed
						// in is removed.
						TNDataCategory cat = mNoteFromParam as TNDataCategory;
						long catLocalId = 0L;
						if (cat != null)
							catLocalId = cat.CatLocalId;
						
						mNeedDownLoad = false;
						this.tnListBox.SuspendLayout();
						itemListTemp.ForEach(delegate(TNListBoxItem e)
						                     {
						                     	// A row is removed when its note is missing or now
						                     	// belongs to another category.
						                     	if (e.Note == null || catLocalId != e.Note.BelongCat.CatLocalId)
						                     	{
						                     		this.tnListBox.Items.Remove(e);
						                     	}
						                     	// The main editor is reloaded when it shows this
						                     	// note. Otherwise the first separate window showing
						                     	// the note is reloaded.
						                     	if (e.Note != null && (!TNApp.NoteEditor.IsPnlNull) &&
						                     	    TNApp.NoteEditor.NoteLocalIdCurrent == e.Note.NoteLocalId)
						                     	{
						                     		TNApp.NoteEditor.SetNoteCurrent(e.Note, true);
						                     	}
							else
							{
								for (int i = 0; i < Application.OpenForms.Count; i++)
								{
									Form frm = Application.OpenForms[i];
									if (frm.IsDisposed || frm.Disposing)
										continue;
									if (frm is FrmNoteEditor && e.Note != null &&
										(frm as FrmNoteEditor).NoteEditor.NoteLocalIdCurrent == e.Note.NoteLocalId)
									{
										(frm as FrmNoteEditor).NoteEditor.SetNoteCurrent(e.Note, true);
										break;
									}
								}
							}
							                     });
						this.tnListBox.ResumeLayout();
						mNeedDownLoad = true;
						break;
					}
				default:
					break;
			}
		}
		
		/// <summary>
		/// 从文件夹删除笔记
		/// </summary>
		private void RemoveNoteListToRecycle(List<TNDataNote> lsNoteTemp, List<TNListBoxItem> itemListTemp)
		{
			try
			{
				if (lsNoteTemp == null || itemListTemp == null)
					return;
					
				// Notes are marked as in the recycle bin in storage before any count or row
				// changes, so a TNException leaves everything as it was.
				TNApp.Factory.GetINote().SetFalseNoteList(lsNoteTemp);
				
				// Each note's category and each of its tags lose one count.
				foreach (TNDataNote note in lsNoteTemp)
				{
					if (note.BelongCat != null)
					{
						note.BelongCat.CatNoteNum -= 1;
					}
					if (note.NoteTagList != null)
					{
						foreach (TNDataTag item in note.NoteTagList)
						{
							item.TagNoteNum -= 1;
						}
					}
					note.Trash = (int)ETNTrash.IN_RECYCLE;
				}

				// Guarded so the removals do not load other notes mid-loop.
				// SetNewMainNoteAndCloseNewWindow picks the next note itself.
				mNeedDownLoad = false;
				this.tnListBox.SuspendLayout();
				foreach (TNListBoxItem item in itemListTemp)
				{
					this.tnListBox.Items.Remove(item);
				}
				this.tnListBox.ResumeLayout();
				mNeedDownLoad = true;

				// The totals move by the number of notes passed in.
				TNApp.Singleton().UserCurrent.UserNoteNum -= lsNoteTemp.Count;
				TNApp.Singleton().UserCurrent.TrashNoteNum += lsNoteTemp.Count;
	
				SetNewMainNoteAndCloseNewWindow(lsNoteTemp, null);
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.ShowMsg);
				return;
			}
		}
		
		/// <summary>
		/// 增加标签
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="lsItem"></param>
		private void LeftManager_DragToTagEvent(TNDataTag tag, List<TNListBoxItem> lsItem)
		{
			if (tag == null || lsItem == null || lsItem.Count == 0)
				return;
			// Same check as the other drag handlers: only the first row is compared with the
			// current list.
			if (!this.tnListBox.Items.Contains(lsItem[0]))
			{
				FrmMsg.ShowNormal("拖动的数据已发生更改，请重新拖动!");
				return;
			}
			
			List<TNDataNote> lsNote = new List<TNDataNote>();
			for (int i = 0; i < lsItem.Count; i++)
			{
				// Notes that already have the tag are skipped. For example, if three notes are
				// dragged and one already has the tag, the count below rises by 2.
				TNListBoxItem itemSingle =lsItem[i];
				//添加标签时当笔记中是否已存此标签 集合判断
				if (itemSingle != null && itemSingle.Note != null &&
				    !itemSingle.Note.NoteTagList.Contains(tag))
				{
					lsNote.Add(itemSingle.Note);
				}
				
			}
			
			if (lsItem.Count == 0)
				return;
			
			try
			{
				// Storage is updated first. Only after it succeeds do the cached notes and counts
				// change.
				TNApp.Factory.GetINoteTag().AddNoteTagForList(lsNote, tag);
				
				foreach (TNDataNote item in lsNote)
				{
					item.NoteTagList.Add(tag);
				}
				
				tag.TagNoteNum += lsNote.Count;


				//更改打开的笔记编辑窗口标签
				for (int i = 0; i < Application.OpenForms.Count; i++)
				{
					// The tag control of the main editor is refreshed only while a FrmMain is open
					// and its editor panel is not empty.
					if (Application.OpenForms[i] is FrmMain && !TNApp.NoteEditor.IsPnlNull)
					{
						long noteLocalId = TNApp.NoteEditor.NoteLocalIdCurrent;
						foreach (TNDataNote item in lsNote)
						{
							if (item.NoteLocalId == noteLocalId)
							{
								TNApp.NoteEditor.TagControl.NoteCurrent = item;
								break;
							}
						}
					}
					else if(Application.OpenForms[i] is FrmNoteEditor)
					{
						// Each separate editor window whose note received the tag refreshes its
						// tag control with the updated note.
						long noteLocalId = (Application.OpenForms[i] as FrmNoteEditor).NoteEditor.NoteLocalIdCurrent;
						foreach (TNDataNote item in lsNote)
						{
							if (item.NoteLocalId == noteLocalId)
							{
								(Application.OpenForms[i] as FrmNoteEditor).NoteEditor.TagControl.NoteCurrent = item;
								break;
							}
						}
						
					}
				}
			}
			catch (TNException ex)
			{
				FrmMsg.ShowNormal(ex.Message);
				return;
			}
		}
		#endregion
		#endregion


	}

}
