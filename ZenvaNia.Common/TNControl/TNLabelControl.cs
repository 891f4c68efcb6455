/*
 * Shows open notes as a row of equal-sized tab labels in a flow panel, and keeps mList in the same
 * order as the panel's child controls so that list indexes can be used as panel indexes. When a
 * tab wraps onto a second row, visible tabs at the front are hidden instead, and the drop-down
 * button on the left is enabled to list them. Selecting a hidden tab moves it to the end of the
 * row. Clicks, double-clicks, context-menu commands and drag reordering do not act on notes
 * themselves; they are reported through LabelEvents with a note id. The pressed tab is tracked in
 * mActiveLabel by the StateChanged handler, so pressing one tab releases the previous one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.TNControl
{
    public class TNLabelControl : UserControl
    {

        private IContainer components;
        private FlowLayoutPanel flowPanel;
        private ContextMenuStrip cms;
        private ToolStripMenuItem tsmClose;
        private ToolStripMenuItem tsmCloseOther;
        private ToolStripMenuItem tsmOpen;
        private TNBorder border;
        private TNPanel pnlUnvisible;
        private ContextMenuStrip cmsList;
        private ToolStripMenuItem tsmCopyNoteLink;
        private ToolStripMenuItem tsmSendToDesktop;
        private ToolStripMenuItem tsmSyncSingleNote;

        /// <summary>
        /// Tabs in display order. Hidden tabs stay in this list and in the panel's controls with
        /// Visible set to false. Overflow hides visible tabs from the front, so hidden tabs collect
        /// at the start of the list.
        /// </summary>
        private List<TNLabelItem> mList;
        /// <summary>
        /// 激活的item
        /// </summary>
        private TNLabelItem mActiveLabel;



        /// <summary>
        /// Disposes the container that owns both context menus created in InitializeComponent, then
        /// runs the base control cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the 26-pixel drop-down button sits at the left, and the bordered flow
        /// panel fills the remaining 774 pixels of the 800-pixel control. The panel is anchored on
        /// all sides so it stretches with the control. The overflow menu cmsList starts empty and
        /// is rebuilt on each button click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmClose = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCloseOther = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCopyNoteLink = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSendToDesktop = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.border = new ZenvaNia.Common.TNControl.TNBorder();
            this.flowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlUnvisible = new ZenvaNia.Common.TNControl.TNPanel();
            this.tsmSyncSingleNote = new System.Windows.Forms.ToolStripMenuItem();
            this.cms.SuspendLayout();
            this.border.SuspendLayout();
            this.SuspendLayout();
            // 
            // cms
            // 
            this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmClose,
            this.tsmCloseOther,
            this.tsmOpen,
            this.tsmCopyNoteLink,
            this.tsmSyncSingleNote,
            this.tsmSendToDesktop});
            this.cms.Name = "cms";
            this.cms.Size = new System.Drawing.Size(183, 158);
            // 
            // tsmClose
            // 
            this.tsmClose.Name = "tsmClose";
            this.tsmClose.Size = new System.Drawing.Size(182, 22);
            this.tsmClose.Text = "关闭笔记";
            this.tsmClose.Click += new System.EventHandler(this.tsmClose_Click);
            // 
            // tsmCloseOther
            // 
            this.tsmCloseOther.Name = "tsmCloseOther";
            this.tsmCloseOther.Size = new System.Drawing.Size(182, 22);
            this.tsmCloseOther.Text = "关闭其他笔记";
            this.tsmCloseOther.Click += new System.EventHandler(this.tsmCloseOther_Click);
            // 
            // tsmOpen
            // 
            this.tsmOpen.Name = "tsmOpen";
            this.tsmOpen.Size = new System.Drawing.Size(182, 22);
            this.tsmOpen.Text = "独立窗口打开";
            this.tsmOpen.Click += new System.EventHandler(this.tsmOpen_Click);
            // 
            // tsmCopyNoteLink
            // 
            this.tsmCopyNoteLink.Name = "tsmCopyNoteLink";
            this.tsmCopyNoteLink.Size = new System.Drawing.Size(182, 22);
            this.tsmCopyNoteLink.Text = "复制笔记链接";
            this.tsmCopyNoteLink.Click += new System.EventHandler(this.tsmCopyNoteLink_Click);
            // 
            // tsmSendToDesktop
            // 
            this.tsmSendToDesktop.Name = "tsmSendToDesktop";
            this.tsmSendToDesktop.Size = new System.Drawing.Size(182, 22);
            this.tsmSendToDesktop.Text = "发送快捷方式到桌面";
            this.tsmSendToDesktop.Click += new System.EventHandler(this.tsmSendToDesktop_Click);
            // 
            // cmsList
            // 
            this.cmsList.Name = "cmsList";
            this.cmsList.Size = new System.Drawing.Size(61, 4);
            // 
            // border
            // 
            this.border.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.border.Controls.Add(this.flowPanel);
            this.border.Location = new System.Drawing.Point(26, 0);
            this.border.Margin = new System.Windows.Forms.Padding(0);
            this.border.Name = "border";
            this.border.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.border.Size = new System.Drawing.Size(774, 25);
            this.border.TabIndex = 1;
            // 
            // flowPanel
            // 
            this.flowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowPanel.Location = new System.Drawing.Point(0, 0);
            this.flowPanel.Margin = new System.Windows.Forms.Padding(0);
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.Size = new System.Drawing.Size(774, 24);
            this.flowPanel.TabIndex = 0;
            // 
            // pnlUnvisible
            // 
            this.pnlUnvisible.CanSelected = false;
            this.pnlUnvisible.Location = new System.Drawing.Point(0, 0);
            this.pnlUnvisible.Margin = new System.Windows.Forms.Padding(0);
            this.pnlUnvisible.Name = "pnlUnvisible";
            this.pnlUnvisible.Size = new System.Drawing.Size(26, 25);
            this.pnlUnvisible.State = EButtonState.Normal;
            this.pnlUnvisible.TabIndex = 0;
            this.pnlUnvisible.Click += new System.EventHandler(this.pnlUnvisible_Click);
            // 
            // tsmSyncSingleNote
            // 
            this.tsmSyncSingleNote.Name = "tsmSyncSingleNote";
            this.tsmSyncSingleNote.Size = new System.Drawing.Size(182, 22);
            this.tsmSyncSingleNote.Text = "同步此笔记";
            this.tsmSyncSingleNote.Click += new System.EventHandler(this.tsmSyncSingleNote_Click);
            // 
            // TNLabelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.border);
            this.Controls.Add(this.pnlUnvisible);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TNLabelControl";
            this.Size = new System.Drawing.Size(800, 25);
            this.cms.ResumeLayout(false);
            this.border.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 标签
        /// </summary>
        public List<long> List
        {
            // Builds a new list of note ids in tab order on every read, so changing the result
            // does not touch the tabs. A missing or empty tab list gives an empty list rather than
            // null.
            get
            {
                if (mList == null || mList.Count == 0)
                {
                    return new List<long>();
                }
                return mList.ConvertAll<long>(temp => { return temp.NoteLocalId; });
            }
        }

        /// <summary>
        /// 标签事件
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<ETNLabelControlEvents, long> LabelEvents;

        public TNLabelControl()
        {
            InitializeComponent();
            flowPanel.BackgroundImageLayout = ImageLayout.Tile;
            flowPanel.BackgroundImage = TNSkin.S["label_background"];
            border.Init("line_5", 2, 1, 100);
            mList = new List<TNLabelItem>();
            // The drop-down button starts disabled because no tab is hidden yet.
            pnlUnvisible.Enabled = false;
            pnlUnvisible.Init("btn_label_unvisible", 3, -1, -1);
        }

        /// <summary>
        /// 清除绑定
        /// </summary>
        public void ClearSelect()
        {
            // Setting Normal raises StateChanged, but item_StateChanged only acts on Pressed, so
            // the active reference has to be cleared here as well.
            if (mActiveLabel != null)
            {
                mActiveLabel.State = EButtonState.Normal;
                mActiveLabel = null;
            }
        }

        /// <summary>
        /// 添加标签
        /// </summary>
        /// <param name="noteLocalId"></param>
        /// <param name="title"></param>
        public void AddTNLabel(long noteLocalId, string title)
        {
            TNLabelItem item = CreateLabelItem(noteLocalId, title);
            // The new tab is added and laid out before the wrap check so that its Top shows where
            // the flow panel actually placed it.
            flowPanel.SuspendLayout();
            //插入到flowpanel中
            this.flowPanel.Controls.Add(item);
            flowPanel.ResumeLayout(true);
            // A Top greater than the previous last tab's means the new tab wrapped to a new row.
            // With 170-pixel tabs in the 774-pixel panel, the fifth tab wraps because 5 × 170 =
            // 850. Hiding the first visible tab pulls the new one back onto the first row, and the
            // drop-down button is enabled because a tab is now hidden.
            if (mList.Count > 0 && item.Top > mList[mList.Count - 1].Top)
            {
                flowPanel.SuspendLayout();
                TNLabelItem tempitem = mList.Find(temp => { return temp.Visible; });
                if (tempitem != null)
                {
                    tempitem.Visible = false;
                }
                flowPanel.ResumeLayout(true);
                pnlUnvisible.Enabled = true;
            }

            // The tab is added to mList only after the check, so mList[mList.Count - 1] above was
            // still the previous last tab. Pressing it raises StateChanged, which releases the old
            // active tab and records this one.
            mList.Add(item);
            //item获得焦点
            item.State = EButtonState.Pressed;
            // The control hides itself when its last tab is removed, so adding a tab shows it
            // again.
            if (!this.Visible)
            {
                this.Visible = true;
            }
        }

        /// <summary>
        /// 创建item实例
        /// </summary>
        /// <param name="noteLocalId"></param>
        /// <param name="title"></param>
        private TNLabelItem CreateLabelItem(long noteLocalId, string title)
        {
            TNLabelItem item = new TNLabelItem(noteLocalId, title);
            // Every tab gets the same 170 × 24 size. Resized relies on this when it divides free
            // width by one tab's width and when it treats one hidden tab as freeing one slot.
            item.Margin = new Padding(0, 1, 0, 0);
            item.BackColor = Color.Transparent;
            item.Size = new Size(170, 24);
            item.StateChanged += item_StateChanged;
            //绑定事件
            item.MouseClick += item_MouseClick;
            item.DoubleClick += item_DoubleClick;
            item.AllowDrop = true;
            item.DragDrop += item_DragDrop;
            item.DragEnter += item_DragEnter;
            item.MouseMove += item_MouseMove;
            return item;
        }

        /// <summary>
        /// 打开上次标签
        /// </summary>
        /// <param name="noteLocalId"></param>
        /// <param name="title"></param>
        public void AddLastOpenTNLabel(long noteLocalId, string title)
        {
            // Restores a tab without the wrap check, without pressing it and without showing the
            // control. Callers add all restored tabs this way and then call AddLastOpenOver, whose
            // Resized call hides whatever overflowed.
            TNLabelItem item = CreateLabelItem(noteLocalId, title);
            flowPanel.Controls.Add(item);
            mList.Add(item);
        }

        /// <summary>
        /// 加载上次标签结束
        /// </summary>
        public void AddLastOpenOver()
        {
            if (!this.Visible)
            {
                this.Visible = true;
            }
            Resized();
        }

        /// <summary>
        /// 选中标签
        /// </summary>
        /// <param name="noteLocalId"></param>
        public void SelectTNLabel(long noteLocalId)
        {
            // Unknown ids are ignored. A visible tab that is already pressed needs no change,
            // while a visible but released tab only falls through to be pressed.
            TNLabelItem item = mList.Find(temp => { return temp.NoteLocalId == noteLocalId; });
            if (item == null) { return; }

            //如果选中标签可见
            if (item.Visible)
            {
                if (item.State == EButtonState.Pressed)
                {
                    return;
                }
            }
            else
            {
                //如果不可见
                //重新调整显示状态
                flowPanel.SuspendLayout();
                //移除
                this.flowPanel.Controls.Remove(item);
                //显示
                item.Visible = true;
                //添加
                this.flowPanel.Controls.Add(item);
                // Removing the hidden tab and adding it back places it at the end of the panel,
                // now visible.
                flowPanel.ResumeLayout(true);
                // The tab is moved to the end of mList to match its new place in the panel. It is
                // taken out first so that the last entry compared below is the previous last tab.
                mList.Remove(item);
                // If the re-added tab wrapped, the first visible tab is hidden as in AddTNLabel.
                // Otherwise, once the front tab is visible, nothing is hidden and the button is
                // disabled.
                if (mList.Count > 0 && item.Top > mList[mList.Count - 1].Top)
                {
                    flowPanel.SuspendLayout();
                    TNLabelItem tempitem = mList.Find(temp => { return temp.Visible; });
                    if (tempitem != null)
                    {
                        tempitem.Visible = false;
                    }
                    flowPanel.ResumeLayout(true);
                    pnlUnvisible.Enabled = true;
                }
                else if (mList.Count > 0 && mList[0].Visible)
                {
                    pnlUnvisible.Enabled = false;
                }
                mList.Add(item);
            }

            // Pressing raises StateChanged, which releases the previously active tab.
            item.State = EButtonState.Pressed;
            //item获得焦点
            mActiveLabel = item;
        }

        /// <summary>
        /// 自动删除
        /// </summary>
        /// <param name="remove"></param>
        /// <param name="select"></param>
        public void AutoRemove(long remove, long select)
        {
            // Removes the tab without revealing hidden tabs or changing the drop-down button.
            // Unknown ids change nothing.
            TNLabelItem item = mList.Find(temp => { return temp.NoteLocalId == remove; });
            if (item == null) { return; }
            flowPanel.SuspendLayout();
            flowPanel.Controls.Remove(item);
            mList.Remove(item);
            flowPanel.ResumeLayout(true);

            // A positive id is selected through SelectTNLabel, which brings it into view if it was
            // hidden.
            if (select > 0)
            {
                SelectTNLabel(select);
            }

            // With no tabs left, ShowMain is raised with -1 and the control hides itself.
            if (mList.Count == 0)
            {
                OnLabelEvents(ETNLabelControlEvents.ShowMain, -1);
                this.Visible = false;
            }
        }

        public void SelfRemove(long remove, out long select)
        {
            TNLabelItem item = mList.Find(temp => { return temp.NoteLocalId == remove; });
            // select stays -1 when the id is unknown, when the list empties, or when no tab is
            // active. Layout is suspended until the end so that removing, revealing and pressing
            // are laid out once.
            select = -1;
            if (item == null) { return; }
            flowPanel.SuspendLayout();
            flowPanel.Controls.Remove(item);
            mList.Remove(item);

            // Removing a visible tab frees one slot, so the last hidden tab in mList, which is the
            // one nearest the visible row, is shown again. If the front tab is then visible,
            // nothing remains hidden and the button is disabled.
            if (item.Visible)
            {
                if (mList.Count > 0)
                {
                    TNLabelItem tempItem = mList.FindLast(temp => { return !temp.Visible; });
                    if (tempItem != null)
                    {
                        tempItem.Visible = true;
                    }

                    if (mList[0].Visible)
                    {
                        pnlUnvisible.Enabled = false;
                    }
                }

            }

            if (mList.Count == 0)
            {
                OnLabelEvents(ETNLabelControlEvents.ShowMain, -1);
                this.Visible = false;
            }
            else
            {
                if (mActiveLabel != null)
                {
                    // The last tab is pressed, which through StateChanged makes it active, and its
                    // id is returned through select.
                    mList[mList.Count - 1].State = EButtonState.Pressed;
                    select = mList[mList.Count - 1].NoteLocalId;
                }
            }
            flowPanel.ResumeLayout(true);
        }

        /// <summary>
        /// 关闭其他标签
        /// </summary>
        /// <param name="noteLocalId"></param>
        public void CloseOther(long noteLocalId)
        {
            // Unknown ids leave every tab in place. No event is raised here for the tabs that are
            // dropped.
            TNLabelItem item = mList.Find(temp => { return temp.NoteLocalId == noteLocalId; });
            if (item == null) { return; }
            flowPanel.SuspendLayout();
            // The panel and the list are cleared. The one kept tab is re-added and pressed, and
            // the drop-down button is turned off.
            flowPanel.Controls.Clear();
            mList.RemoveAll(temp => { return temp != item; });
            pnlUnvisible.Enabled = false;
            flowPanel.Controls.Add(item);
            mActiveLabel = item;
            mActiveLabel.State = EButtonState.Pressed;
            flowPanel.ResumeLayout(true);
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="events"></param>
        /// <param name="id"></param>
        public void OnLabelEvents(ETNLabelControlEvents events, long id)
        {
            // Nothing is raised when no handler is attached.
            if (LabelEvents != null)
            {
                LabelEvents(events, id);
            }
        }

        /// <summary>
        /// 更改标签信息
        /// </summary>
        /// <param name="note"></param>
        /// <param name="type"></param>
        public void ChnageNoteInfo(TNDataNote note, int type)
        {
            string title = "";
            // A null note or an empty title shows a fixed placeholder. Titles are cut to 30
            // characters, and type 1 adds a "* " prefix, so a 40-character title with type 1
            // becomes "* " plus its first 30 characters, 32 in all.
            if (note == null || string.IsNullOrEmpty(note.Title))
            {
                title = "无标题";
            }
            else
            {
                title = note.Title;
            }
            if (title.Length > 30)
            {
                title = title.Substring(0, 30);
            }
            string s = string.Format("{0}{1}", type == 1 ? "* " : "", title);
            // A null note still builds the text but updates no tab.
            TNLabelItem item = note == null ? null : mList.Find(temp => { return temp.NoteLocalId == note.NoteLocalId; });
            if (item != null)
            {
                item.Title = s;
            }
        }

        /// <summary>
        /// 调整大小
        /// </summary>
        private void Resized()
        {
            // Hides tabs that wrapped, or else reveals hidden tabs that now fit, and updates the
            // drop-down button to match.
            if (mList == null || mList.Count == 0) { return; }
            bool b = false;
            int count = 0;
            TNLabelItem item = null;
            item = mList.Find(temp => { return temp.Visible; });
            if (item != null)
            {
                // Counts tabs lower than the first visible one, that is, tabs on a wrapped row.
                // Because tabs share one width, hiding that many from the front brings them all
                // back to the first row. For example, six visible tabs where four fit gives a
                // count of 2, and the first two visible tabs are hidden.
                mList.ForEach(temp =>
                {
                    if (temp.Top > item.Top)
                    {
                        count++;
                    }
                });
                if (count > 0)
                {
                    b = true;
                    flowPanel.SuspendLayout();
                    mList.ForEach(temp =>
                                   {
                                       if (temp.Visible && count > 0)
                                       {
                                           temp.Visible = false;
                                           count--;
                                       }
                                   });
                    flowPanel.ResumeLayout(true);
                }

                if (!mList[0].Visible)
                {
                    pnlUnvisible.Enabled = true;
                }

                // When tabs were hidden, the method stops here. If the active tab was among them,
                // SelectTNLabel moves it to the end so it stays in view.
                if (b)
                {
                    if (mActiveLabel != null && !mActiveLabel.Visible)
                    {
                        long active = mActiveLabel.NoteLocalId;
                        SelectTNLabel(active);
                    }
                    return;
                }
            }

            // If the front tab is visible, nothing is hidden and there is nothing to reveal.
            if (mList[0].Visible)
            {
                return;
            }

            item = mList[mList.Count - 1];
            count = 0;
            // This is the number of whole tabs that fit to the right of the last tab. For example,
            // a 774-pixel panel whose last tab ends at 510 gives (774 - 510) / 170 = 1.
            count = (flowPanel.Width - item.Right) / item.Width;
            if (count > 0)
            {
                // Reveals up to count hidden tabs, walking back from the last hidden one so that
                // the tabs nearest the visible row return first.
                int index = mList.FindLastIndex(temp => { return !temp.Visible; });
                if (index > -1)
                {
                    flowPanel.SuspendLayout();
                    for (int i = index; i >= 0; i--)
                    {
                        if (count == 0) { break; }
                        mList[i].Visible = true;
                        count--;
                    }
                    flowPanel.ResumeLayout(true);
                }

                if (mList[0].Visible)
                {
                    pnlUnvisible.Enabled = false;
                }
            }
        }
        #region mouse事件
        private void item_MouseClick(object sender, MouseEventArgs e)
        {
            // A click while the close glyph is hovered only raises CloseNote and does not press
            // the tab. Otherwise a released tab is pressed, which makes it active, and SelectNote
            // is raised. A right click is pressed too before the menu opens, so the menu commands
            // act on the clicked tab.
            TNLabelItem item = sender as TNLabelItem;
            if (item == null) { return; }
            //点击如果是关闭按钮
            if (item.CloseState == EButtonState.MouserEnter)
            {
                OnLabelEvents(ETNLabelControlEvents.CloseNote, item.NoteLocalId);
                return;
            }
            if (item.State != EButtonState.Pressed)
            {
                item.State = EButtonState.Pressed;
                OnLabelEvents(ETNLabelControlEvents.SelectNote, item.NoteLocalId);
            }
            //右键菜单
            if (e.Button == MouseButtons.Right)
            {
                cms.Show(sender as Control, e.Location);
            }
        }

        private void item_DoubleClick(object sender, EventArgs e)
        {
            TNLabelItem item = sender as TNLabelItem;
            // A double click on the close glyph does nothing here, because the single click
            // already raised CloseNote.
            if (item == null || item.CloseState == EButtonState.MouserEnter) { return; }
            OnLabelEvents(ETNLabelControlEvents.ShowNoteInNewWindow, item.NoteLocalId);
        }

        private void item_StateChanged(object sender, EventArgs e)
        {
            TNLabelItem item = sender as TNLabelItem;
            if (item == null) { return; }
            // Only the change to Pressed is handled: the previous active tab is set back to
            // Normal, this tab becomes active, and the control takes focus if it does not have it.
            if (item.State == EButtonState.Pressed)
            {
                //获得焦点
                //判断如果之前的标签不存在 焦点消除
                if (mActiveLabel != null && !item.Equals(mActiveLabel))
                {
                    mActiveLabel.State = EButtonState.Normal;
                }
                mActiveLabel = item;
                //第一次点击时 取得焦点
                if (!this.Focused)
                {
                    this.Focus();
                }
            }
        }

        private void tsmClose_Click(object sender, EventArgs e)
        {
            // The context-menu commands all act on mActiveLabel and do nothing when no tab is
            // active.
            if (mActiveLabel == null) { return; }
            OnLabelEvents(ETNLabelControlEvents.CloseNote, mActiveLabel.NoteLocalId);
        }

        private void tsmCloseOther_Click(object sender, EventArgs e)
        {
            if (mActiveLabel == null) { return; }
            OnLabelEvents(ETNLabelControlEvents.CloseOtherNote, mActiveLabel.NoteLocalId);

        }

        private void tsmOpen_Click(object sender, EventArgs e)
        {
            if (mActiveLabel == null) { return; }
            OnLabelEvents(ETNLabelControlEvents.ShowNoteInNewWindow, mActiveLabel.NoteLocalId);
        }

        /// <summary>
        /// 单击pnlUnvisible
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pnlUnvisible_Click(object sender, EventArgs e)
        {
            // The menu opens just below the drop-down button. The button is a direct child, so its
            // Location is already in this control's coordinates. Entries from earlier clicks are
            // cleared first.
            Point point = (sender as Control).Location;
            point.Y += (sender as Control).Height + 1;
            //先清除
            if (cmsList.Items.Count > 0)
            {
                cmsList.Items.Clear();
            }
            // One entry is built for each hidden tab, in tab order, with the note id kept in Tag
            // for item_Click. If no tab is hidden, no menu is shown.
            List<ToolStripMenuItem> lsItem = new List<ToolStripMenuItem>();
            mList.ForEach(temp =>
                {
                    if (!temp.Visible)
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem();
                        item.Text = temp.Title;
                        item.Width = 190;
                        item.Tag = temp.NoteLocalId;
                        item.Click += item_Click;
                        lsItem.Add(item);
                    }
                });
            //如果菜单数量为0则返回
            if (lsItem.Count == 0) { return; }
            cmsList.Items.AddRange(lsItem.ToArray());
            cmsList.Show(this, point);
        }

        private void item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null && item.Tag != null)
            {
                // The id is read back from Tag through its string form. SelectTNLabel brings the
                // hidden tab into view and presses it, and then SelectNote is raised.
                long noteId = long.Parse(item.Tag.ToString().Trim());
                SelectTNLabel(noteId);
                OnLabelEvents(ETNLabelControlEvents.SelectNote, noteId);
            }
        }
        /// <summary>
        /// 同步此笔记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmSyncSingleNote_Click(object sender, EventArgs e)
        {
            if (mActiveLabel == null) { return; }
            OnLabelEvents(ETNLabelControlEvents.SyncSingleNote, mActiveLabel.NoteLocalId);
        }
        private void tsmCopyNoteLink_Click(object sender, EventArgs e)
        {
            if (mActiveLabel == null) { return; }
            OnLabelEvents(ETNLabelControlEvents.CopyNoteLink, mActiveLabel.NoteLocalId);

        }

        private void tsmSendToDesktop_Click(object sender, EventArgs e)
        {
            if (mActiveLabel == null) { return; }
            OnLabelEvents(ETNLabelControlEvents.SendToDesktop, mActiveLabel.NoteLocalId);
        }

        #endregion

        #region 拖拽
        /// <summary>
        /// 响应鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                TNLabelItem item = sender as TNLabelItem;
                // A drag starts only with the left button, on the pressed tab, away from its close
                // glyph. The tab itself is the drag data and is read back as TNLabelItem on drop.
                if (item.CloseState == EButtonState.Normal && item.State == EButtonState.Pressed)
                {
                    //拖拽标签的过程类似于“拷贝”，这里使用DoDragDrop方法
                    this.flowPanel.DoDragDrop(sender, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// 响应拖拽事件
        /// </summary>
        /// <param name="sender">大容器</param>
        /// <param name="e"></param>
        private void item_DragDrop(object sender, DragEventArgs e)
        {
            // The dragged tab takes the target's index in both the panel and mList, which match
            // because both hold the same tabs in the same order. For example, [A,B,C,D] with D
            // dropped on B gives index 1 and [A,D,B,C]. Afterwards Dragdrop is raised with -1.
            TNLabelItem dataItem = e.Data.GetData(typeof(TNLabelItem)) as TNLabelItem;
            if (dataItem == null) { return; }
            TNLabelItem labelItem = sender as TNLabelItem;
            int index = -1;
            if (labelItem != null)
            {
                index = mList.IndexOf(labelItem);
            }
            if (index == -1) { return; }
            this.flowPanel.Controls.SetChildIndex(dataItem, index);
            mList.Remove(dataItem);
            mList.Insert(index, dataItem);
            OnLabelEvents(ETNLabelControlEvents.Dragdrop, -1);
        }

        /// <summary>
        /// 响应Dragenter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_DragEnter(Object sender, DragEventArgs e)
        {
            //允许拽操作（DragDropEffects.Move）：按下鼠标左键拖拽标签，类似于直接拿起标签（不需要CTRL键）
            if (e.Data.GetData(typeof(TNLabelItem)) != null)
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Overflow is recomputed on resize only while the control is wider than 400 pixels, so
            // narrower sizes keep the current set of hidden tabs.
            if (this.Width > 400)
            {
                Resized();
            }
        }
    }
}
