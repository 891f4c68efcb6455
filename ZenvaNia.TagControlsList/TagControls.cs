/*
 * Shows the tags of one note as a row of TagControlItem controls in a flow panel, always followed
 * by a link label that starts a new empty item. Typing in that item filters the user's tag list
 * case-insensitively into the FrmAwaitWord popup, and arrow and Enter keys are forwarded to the
 * popup because focus stays in the text box. A tag chosen in the popup, typed and confirmed, or
 * picked in the FrmSelectTagList dialog is added to NoteCurrent.NoteTagList and stored through
 * ITagControls, with TagNoteNum adjusted locally. The popup and its key handler are only created
 * in the Load handler, so the typing and key paths rely on Load having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.TagControlsList {
    /// <summary>
    /// 控件：标签列表
    /// </summary>
    public partial class TagControls : UserControl
    {
        /// <summary>
        /// Storage calls go through this; when it is null, ClickLabel returns at once and the
        /// dialog's changes are not applied.
        /// </summary>
        ITagControls mITransact;
        /// <summary>
        /// Kept as a single delegate instance so the CurrentTagControlItem setter can unsubscribe
        /// exactly what it subscribed.
        /// </summary>
        KeyEventHandler mTxt_KeyDownHandler;
        KeyEventHandler mFrm_KeyDownHandler;
        /// <summary>
        /// Created in TagControlsList_Load; handlers that touch it depend on Load having run.
        /// </summary>
        FrmAwaitWord mFrmAwaitWork;
        /// <summary>
        /// True once the popup has been shown with its owner form; after that only its Visible flag
        /// is toggled.
        /// </summary>
        bool mShowed;
        long mUserLocalId;

        TNDataNote mNoteCurrent;

        TagControlItem mCurrentTagControlItem;

        List<TNDataTag> mUserTagList;
        LinkLabel mLlbl;

        int mMaxNoteTagNum;
        /// <summary>
        /// Values outside 3 to 20 fall back to 10: setting 25 stores 10, setting 5 stores 5.
        /// </summary>
        public int MaxNoteTagNum { get { return mMaxNoteTagNum; } set { if (value < 3 || value > 20) { mMaxNoteTagNum = 10; } else { mMaxNoteTagNum = value; } } }

        /// <summary>
        /// Set only while the tag dialog opened by pnlAdd_Click is showing; the binding methods
        /// refresh that dialog when it is non-null.
        /// </summary>
        FrmSelectTagList mFrmTagList;

        public ITagControls ITransact { get { return mITransact; } set { mITransact = value; } }
        public long UserLocalId { get { return mUserLocalId; } set { mUserLocalId = value; } }


        /// <summary>
        /// 当前控件绑定的笔记
        /// </summary>
        public TNDataNote NoteCurrent
        {
            // Never returns null, and never a note with a null NoteTagList; missing pieces are
            // created on first read.
            get
            {
                if (mNoteCurrent == null)
                {
                    mNoteCurrent = new TNDataNote();
                }
                if (mNoteCurrent.NoteTagList == null)
                {
                    mNoteCurrent.NoteTagList = new List<TNDataTag>();
                }
                return mNoteCurrent;
            }
            // Same normalisation as the getter, then the tag row is rebuilt from the note's list
            // and an open dialog is rebound.
            set { 
                mNoteCurrent = value;
                if (mNoteCurrent == null)
                {
                    mNoteCurrent = new TNDataNote();
                }
                if (mNoteCurrent.NoteTagList == null)
                {
                    mNoteCurrent.NoteTagList = new List<TNDataTag>();
                }
                BindingNoteTagList(mNoteCurrent.NoteTagList);
                if (mFrmTagList != null)
                {
                    mFrmTagList.BingTagList(mNoteCurrent, mUserTagList);
                }
            }
        }

        /// <summary>
        /// 当前用户对应的标签列表
        /// </summary>
        public List<TNDataTag> UserTagList
        {
            get { return mUserTagList; }
            // Null is turned into an empty list so the filtering and matching loops can iterate
            // it.
            set
            {
                mUserTagList = value;
                if (mUserTagList == null)
                {
                    mUserTagList = new List<TNDataTag>();
                }
                if (mFrmTagList != null)
                {
                    mFrmTagList.BingTagList(mNoteCurrent, mUserTagList);
                }
            }
        }

        public TagControlItem CurrentTagControlItem
        {
            get { return mCurrentTagControlItem; }
            // Moves the key handler from the previous item to the new one, so only the item being
            // edited forwards keys.
            set
            {
                if (mCurrentTagControlItem != null)
                {
                    mCurrentTagControlItem.Txt_KeyDownEvent -= mTxt_KeyDownHandler;
                }
                mCurrentTagControlItem = value;
                if (mCurrentTagControlItem != null)
                {
                    mCurrentTagControlItem.Txt_KeyDownEvent += mTxt_KeyDownHandler;
                }
            }
        }

        #region 构造
        public TagControls()
        {
            InitializeComponent();
            Init();
        }
        void Init()
        {
            // Assigned before any item can be made current, because the CurrentTagControlItem
            // setter subscribes this delegate.
            mTxt_KeyDownHandler = tagControls_KeyDown;
            UserTagList = new List<TNDataTag>();
            MaxNoteTagNum = 10;
            mLlbl = new LinkLabel();
            mLlbl.Text = "添加标签";
            // Pixel units, so the label's text size does not follow the system DPI.
            mLlbl.Font = new System.Drawing.Font("微软雅黑", 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Font = new System.Drawing.Font("微软雅黑", 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mLlbl.AutoSize = false;
            mLlbl.Size = new System.Drawing.Size(75, 20);
            mLlbl.Click += Llbl_Click;
            mLlbl.Margin = new Padding(0, 5, 0, 5);

            mShowed = false;

            this.flowLayPnl.BackColor = TNAppParam.ControlBackColor;
            this.pnlAdd.BackColor = TNAppParam.ControlBackColor;
            this.BackColor = TNAppParam.ControlBackColor;
        }
        #endregion


        #region  公共方法

        public void SetNoteCurrent(TNDataNote note)
        {
            NoteCurrent = note;
        }

        public void SetUserTagList(List<TNDataTag> tagList)
        {
            UserTagList = tagList;
        }

        /// <summary>
        /// Drops the first item whose tag equals the argument, from both the note's list and the
        /// panel; storage is not called here.
        /// </summary>
        public void RemoveTagFromTagControlsList(TNDataTag tag)
        {
            if (mFrmTagList != null)
            {
                mFrmTagList.BingTagList(mNoteCurrent, mUserTagList);
            }
            foreach (Control item in flowLayPnl.Controls)
            {
                if (item is TagControlItem)
                {
                    TagControlItem _item = item as TagControlItem;
                    if (tag.Equals(_item.CurrentTag))
                    {
                        NoteCurrent.NoteTagList.Remove(_item.CurrentTag);
                        flowLayPnl.Controls.Remove(_item);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Renames only the first item whose tag equals the argument.
        /// </summary>
        public void UpdateTagFromTagControlsList(TNDataTag tag)
        {
            if (mFrmTagList != null)
            {
                mFrmTagList.BingTagList(mNoteCurrent, mUserTagList);
            }
            foreach (Control item in flowLayPnl.Controls)
            {
                if (item is TagControlItem)
                {
                    TagControlItem _item = item as TagControlItem;
                    if (tag.Equals(_item.CurrentTag))
                    {
                        _item.ResetTagName(tag);
                        return;
                    }
                }
            }
        }
        #endregion


        #region 事件

        void ClickLabel()
        {
            if (mITransact == null)
            {
                return;
            }
            // The panel's controls include the link label, so with the default limit of 10 this
            // triggers once 10 tag items plus the label make 11 controls.
            if (flowLayPnl.Controls.Count > MaxNoteTagNum)
            {
                mLlbl.Focus();
                this.SelectNextControl(mLlbl, true, true, true, true);
                FrmMsg.ShowNormal(string.Format("一篇笔记最多可以添加{0}个标签", MaxNoteTagNum));
                return;
            }
            // The label is taken out and added back after the new item so it always stays last in
            // the row.
            flowLayPnl.Controls.Remove(mLlbl);
            TagControlItem tagControls = GetTagControls(null);
            flowLayPnl.Controls.Add(tagControls);
            tagControls.SetFocus();
            this.CurrentTagControlItem = tagControls; //处于活动状态的事件控件
            mFrmAwaitWork.Visible = false;
            flowLayPnl.Controls.Add(mLlbl);
            tagControls.SetFocus();
        }

        /// <summary>
        /// 获取待选框添加标签的位置
        /// </summary>
        /// <returns></returns>
        Point GetFrmAwaitWordLocation()
        {
            // The item's Location is moved down 20 pixels and converted to screen coordinates with
            // this control's PointToScreen, since the popup is a separate top-level form; with no
            // current item the point is (0, 0).
            if (CurrentTagControlItem != null)
            {
                Point location = CurrentTagControlItem.Location;
                location = new Point(location.X, location.Y + 20);
                location = this.PointToScreen(location);
                return location;
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// 获取一个标签控件组
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        TagControlItem GetTagControls(TNDataTag tag)
        {
            // Wires the three item events to this control; a null tag gives an empty item the user
            // types into.
            TagControlItem tagControls = new TagControlItem();      
            tagControls.DelTagControlItem += tag_DelTagControls;
            tagControls.TxtTextChanged += tag_TxtTextChanged;
            tagControls.AddTagControlItem += tag_AddTagControls;
            tagControls.CurrentTag = tag;
            return tagControls;
        }

        /// <summary>
        /// 根据传进的参数绑定标签控件
        /// </summary>
        /// <param name="noteTagList"></param>
        void BindingNoteTagList(List<TNDataTag> noteTagList)
        {
            if (flowLayPnl.Controls.Count == 1 && noteTagList == null | noteTagList.Count == 0)
            {
                return;
            }
            // Clearing also removes the link label, which is added back last after the tag items.
            flowLayPnl.Controls.Clear();
            List<Control> Controlslist = new List<Control>();
            if (noteTagList != null && noteTagList.Count != 0)
            {
                foreach (TNDataTag item in noteTagList)
                {
                    Controlslist.Add(GetTagControls(item));
                }
                // Adding all items between SuspendLayout and ResumeLayout lays out the row once
                // instead of once per item.
                flowLayPnl.SuspendLayout();
                flowLayPnl.Controls.AddRange(Controlslist.ToArray());
                flowLayPnl.ResumeLayout(false);
            }
            flowLayPnl.Controls.Add(mLlbl);
        }


        /// <summary>
        /// Opens the modal tag dialog and, on OK, compares its selection with the note. Example:
        /// note tags A, B and selection B, C give delList [A] and addList [C]; the note list
        /// becomes [B, C], the row is rebuilt, storage gets both lists, then C's count goes up by
        /// one and A's down by one. Comparisons use Contains, so they follow the tags' Equals.
        /// </summary>
        private void pnlAdd_Click(object sender, EventArgs e)
        {
            mFrmTagList = new FrmSelectTagList(this.NoteCurrent, mUserTagList);
            mFrmTagList.MaxNoteTagNum = mMaxNoteTagNum;
            DialogResult result = mFrmTagList.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                List<TNDataTag> selectList = mFrmTagList.SelectedTagList;
                List<TNDataTag> delList = new List<TNDataTag>();
                foreach (TNDataTag item in this.mNoteCurrent.NoteTagList)
                {
                    if (!selectList.Contains(item))
                    {
                        delList.Add(item);
                    }
                }
                List<TNDataTag> addList = new List<TNDataTag>();
                foreach (TNDataTag item in selectList)
                {
                    if (!mNoteCurrent.NoteTagList.Contains(item))
                    {
                        addList.Add(item);
                    }
                }
                try
                {
                    if (mITransact != null)
                    {
                        if (delList.Count != 0 || addList.Count != 0)
                        {
                            mNoteCurrent.NoteTagList.Clear();
                            mNoteCurrent.NoteTagList.AddRange(selectList.ToArray());
                            this.BindingNoteTagList(mNoteCurrent.NoteTagList);
                            mITransact.InsertAndDeleteNoteTag(delList, addList, mNoteCurrent);
                            foreach (TNDataTag item in addList)
                            {
                                item.TagNoteNum = item.TagNoteNum + 1;
                            }
                            foreach (TNDataTag item in delList)
                            {
                                item.TagNoteNum = item.TagNoteNum - 1;
                            }
                        }
                    }
                }
                catch (TNException st)
                {
                    FrmMsg.ShowNormal(st.ShowMsg);
                }
            }
            // Cleared after the dialog closes so later rebinds stop refreshing it.
            mFrmTagList = null;
        }

        private void TagControlsList_Load(object sender, EventArgs e)
        {
            // FindForm returns null if the control is not yet on a form, and then the owner's
            // move, resize and deactivate events are not watched.
            Form frmOwner = this.FindForm();
            if (frmOwner != null)
            {
                frmOwner.Deactivate += frmOwner_Deactivate;
                frmOwner.SizeChanged += frmOwner_SizeChanged;
                frmOwner.LocationChanged += frmOwner_LocationChanged;
            }
            mFrmAwaitWork = new FrmAwaitWord();
            // Copies the delegate value held at this moment; handlers added to the popup's field
            // later would not be part of this copy.
            mFrm_KeyDownHandler = mFrmAwaitWork.Frm_KeyDownEvent;
            mFrmAwaitWork.AddTagNum += frmAwaitWork_AddTagNum;

            this.flowLayPnl.Controls.Add(mLlbl);
            this.pnlAdd.Img = this.imgList.Images["SelectTag.png"];
            this.toolTip.SetToolTip(this.pnlAdd, "选择标签");
        }

        /// <summary>
        /// 添加标签事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tag_AddTagControls(object sender, EventArgs e)
        {
            // The sender is the typed text. An exact, case-sensitive match with a tag already on
            // the note just drops the editing item; a match in the user's list attaches that tag
            // and raises its count; otherwise a new tag with -1 ids and PreInsert state is stored
            // and then linked. On any exception the tag is taken back out of the note's list and
            // the editing item is removed.
            if (this.UserTagList == null)
            {
                FrmMsg.ShowNormal("当前用户的标签列表还没有被实例化"); return;
            }
            string tagName = sender.ToString().Trim();
            foreach (var item in NoteCurrent.NoteTagList)
            {
                if (item.TagName == tagName)
                {
                    this.flowLayPnl.Controls.Remove(CurrentTagControlItem);
                    mFrmAwaitWork.Visible = false;
                    return;
                }
            }
            foreach (TNDataTag item in UserTagList)
            {
                if (item.TagName == tagName)
                {
                    item.TagNoteNum += 1;
                    try
                    {
                        this.NoteCurrent.NoteTagList.Add(item);
                        this.CurrentTagControlItem.CurrentTag = item;
                        mITransact.InsertintoNoteTag(item, this.NoteCurrent);
                    }
                    catch (Exception ex)
                    {
                        this.NoteCurrent.NoteTagList.Remove(item);
                        this.flowLayPnl.Controls.Remove(mCurrentTagControlItem);
                        Console.WriteLine(ex.Message);
                        FrmMsg.ShowNormal("添加标签失败！");
                    }
                    mFrmAwaitWork.Visible = false;
                    return;
                }
            }
            // Fields for a tag the user typed that does not exist yet; it starts with one note,
            // the current one.
            TNDataTag tag = new TNDataTag();
            tag.UserLocalId = UserLocalId;
            tag.TagNoteNum = 1;
            tag.TagId = -1L;
            tag.TagName = tagName;
            tag.TagLocalId = -1L;
            tag.State = ESyncState.PreInsert;
            try
            {
                this.NoteCurrent.NoteTagList.Add(tag);
                this.CurrentTagControlItem.CurrentTag = tag;
                // The tag is inserted before the note link is created, so the link call receives a
                // tag that storage already has.
                mITransact.InsertintoTag(tag);
                mITransact.InsertintoNoteTag(tag, this.NoteCurrent);
            }
            catch (Exception ex)
            {
                this.NoteCurrent.NoteTagList.Remove(tag);
                this.flowLayPnl.Controls.Remove(mCurrentTagControlItem);
                Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("添加标签失败！");
            }

            mFrmAwaitWork.Visible = false;

        }


        /// <summary>
        /// 标签改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tag_TxtTextChanged(object sender, EventArgs e)
        {
            // The sender is the text box's text. Matching is a case-insensitive substring test:
            // typing "ab" lists a tag named "Tab".
            string targetStr = ((string)sender).Trim().ToLower();
            if (targetStr == "")
            {
                mFrmAwaitWork.Visible = false;
            }
            List<TNDataTag> compareList = new List<TNDataTag>();

            if (this.mUserTagList != null)
            {
                foreach (TNDataTag tag in this.mUserTagList)
                {
                    if (tag.TagName.Trim().ToLower().IndexOf(targetStr) > -1)
                    {
                        compareList.Add(tag);
                    }
                }
            }

            // The first call shows the popup owned by this control's form; later calls only refill
            // and reposition it.
            if (!mShowed)
            {
                mFrmAwaitWork.Location = GetFrmAwaitWordLocation();
                mFrmAwaitWork.Show(this.FindForm());
                mShowed = true;
            }
            mFrmAwaitWork.RefreshList(compareList, GetFrmAwaitWordLocation());
            // Focus goes back to the text box, so the user keeps typing while the popup is
            // showing.
            CurrentTagControlItem.SetFocus();//将输入光标聚焦
        }
        /// <summary>
        /// 删除标签事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tag_DelTagControls(object sender, EventArgs e)
        {
            // The sender is the item itself. An item with a tag is unlinked from the note in
            // storage and the tag's count is lowered after the call succeeds; an item without a
            // tag, still being typed, is only removed.
            TagControlItem tagControls = (TagControlItem)sender;
            TNDataTag tag = tagControls.CurrentTag;
            if (tag != null)
            {
                try
                {
                    this.NoteCurrent.NoteTagList.Remove(tag);
                    mITransact.DeletefromNoteTag(tag, this.NoteCurrent);
                    tag.TagNoteNum -= 1;
                }
                catch (Exception ex)
                {
                    this.NoteCurrent.NoteTagList.Add(tag);
                    flowLayPnl.Controls.Remove(tagControls);
                    Console.WriteLine(ex.Message);
                    FrmMsg.ShowNormal("删除标签失败！");
                }
            }
            flowLayPnl.Controls.Remove(tagControls);
            mFrmAwaitWork.Visible = false;
        }

        /// <summary>
        /// 键盘按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tagControls_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys and Enter reach the popup only while it is visible, as the text box keeps
            // focus. Enter also hides the popup and opens a fresh empty item through ClickLabel.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Return)
            {
                if (mFrmAwaitWork.Visible && mFrm_KeyDownHandler != null)
                {
                    mFrm_KeyDownHandler.Invoke(null,e);
                }
                if (e.KeyCode == Keys.Return)
                {
                    mFrmAwaitWork.Visible = false;
                    this.ClickLabel();
                }
            }

        }

        /// <summary>
        /// 向笔记添加一个标签事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void frmAwaitWork_AddTagNum(object sender, EventArgs e)
        {
            // The sender is the TNDataTag from the popup. A tag already on the note only removes
            // the editing item; otherwise it is linked and its count raised, and on failure the
            // list entry and item are removed. The current item is then set to null, which also
            // unsubscribes its key handler.
            if (CurrentTagControlItem != null)
            {
                CurrentTagControlItem.ClearText();
            }
            TNDataTag tag = (TNDataTag)sender;
            foreach (TNDataTag tmpTag in this.NoteCurrent.NoteTagList)
            {
                if (tmpTag.Equals(tag))
                {
                    flowLayPnl.Controls.Remove(CurrentTagControlItem);
                    CurrentTagControlItem = null;
                    return;
                }
            }
            try
            {
                this.NoteCurrent.NoteTagList.Add(tag);
                this.CurrentTagControlItem.CurrentTag = tag;
                tag.TagNoteNum += 1;
                mITransact.InsertintoNoteTag(tag, NoteCurrent);
            }
            catch (Exception ex)
            {
                this.NoteCurrent.NoteTagList.Remove(tag);
                this.flowLayPnl.Controls.Remove(this.mCurrentTagControlItem);
                Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("添加标签失败！");
            }
            CurrentTagControlItem = null;
            mFrmAwaitWork.Visible = false;
        }

        /// <summary>
        /// 父Fom 失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void frmOwner_Deactivate(object sender, EventArgs e)
        {
            // Only minimising the owner hides the popup; losing focus in other ways leaves it
            // shown.
            Form frmOwner = (Form)sender;
            if (frmOwner.WindowState == FormWindowState.Minimized)
            {
                mFrmAwaitWork.Visible = false;
            }

        }

        /// <summary>
        /// The popup sits at fixed screen coordinates, so moving the owner would leave it out of
        /// place; it is hidden instead.
        /// </summary>
        void frmOwner_LocationChanged(object sender, EventArgs e)
        {
            mFrmAwaitWork.Visible = false;
        }

        /// <summary>
        /// Resizing can reflow the tag row under the popup, so it is hidden here as well.
        /// </summary>
        void frmOwner_SizeChanged(object sender, EventArgs e)
        {
            mFrmAwaitWork.Visible = false;
        }

        //添加标签
        void Llbl_Click(object sender, EventArgs e)
        {
            ClickLabel();
        }

        /// <summary>
        /// Keeps the control's height at the link label's Y position plus 23: when the label wraps
        /// to a second row at Y = 30, the height becomes 53.
        /// </summary>
        private void FlowLayPnl_Paint(object sender, PaintEventArgs e)
        {
            if (flowLayPnl.Contains(mLlbl))
            {
                int newHight = mLlbl.Location.Y + 23;
                if (this.Height != newHight)
                {
                    this.Height = newHight;
                }
            }
        }

        #endregion
    }
}
