/*
 * Shows a borderless, taskbar-less popup listing candidate tags with their note counts, placed and
 * refilled by RefreshList. The highlighted row is kept in mSelectItem and drawn with BackColor
 * rather than through the ListView's own selection, so key presses made in another control can
 * move it: the owner invokes Frm_KeyDownEvent with keys from its text box, while KeyUp,
 * double-click and selection changes handle direct use of the list. Enter or a double-click raises
 * AddTagNum with the highlighted TNDataTag as sender, and Left or Right clears the highlight and
 * hides the popup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.TagControlsList
{
    public partial class FrmAwaitWord : Form
    {
        /// <summary>
        /// Hides Form.Visible so that assigning the value the form already has does nothing;
        /// showing or hiding only happens on a real change.
        /// </summary>
        public new bool Visible
        {
            get { return base.Visible; }
            set {
                if (base.Visible != value)
                {
                    base.Visible = value;
                }           
            }
        }

        ITagControls mITagControls;
        public ITagControls Transact { get { return mITagControls; } set { mITagControls = value; } }

        /// <summary>
        /// Row currently highlighted in DodgerBlue; null means no row, and then Enter or a
        /// double-click raises nothing.
        /// </summary>
        ListViewItem mSelectItem = null;


        /// <summary>
        /// Subscribers get the chosen TNDataTag as the sender argument and null as the EventArgs.
        /// </summary>
        EventHandler mEvent_AddTagNum;
        public event EventHandler AddTagNum { add { mEvent_AddTagNum += value; } remove { mEvent_AddTagNum -= value; } }

        /// <summary>
        /// A public delegate field rather than an event, so the owner can copy it and invoke it
        /// with key events from its own text box; the constructor puts this form's handler into it.
        /// </summary>
        public KeyEventHandler Frm_KeyDownEvent;

        public FrmAwaitWord()
        {
            InitializeComponent();
            Frm_KeyDownEvent += FrmAwaitWord_Frm_KeyDownEvent;
        }

        /// <summary>
        /// A null or empty list only hides the popup and leaves the old rows in place. Otherwise
        /// the rows are rebuilt, any highlight is dropped, and the form is moved to the given
        /// screen point and shown.
        /// </summary>
        public void RefreshList(List<TNDataTag> tagList, Point location)
        {
            if (tagList == null || tagList.Count == 0)
            {
                Visible = false;
                return;
            }

            mSelectItem = null;
            LVAwaitWord.Items.Clear();

            List<ListViewItem> items = new List<ListViewItem>();

            ListViewItem lvItem;
            foreach (TNDataTag tag in tagList)
            {
                lvItem = new ListViewItem();
                lvItem.Text = tag.TagName.Trim();
                lvItem.ToolTipText = tag.TagName.Trim();
                // The TNDataTag rides on the row so TouchOffAddTagEvent can hand it back to
                // subscribers.
                lvItem.Tag = tag;
                lvItem.SubItems.Add(tag.TagNoteNum.ToString());
                items.Add(lvItem);
            }
            LVAwaitWord.Items.AddRange(items.ToArray());
            
            LVAwaitWord.Items[0].Checked = true;
            this.BringToFront();
            if (this.Location != location)
            {
                this.Location = location;
            }
            if (!this.Visible)
            {
                Visible = true;
            }
        }

        void TouchOffAddTagEvent()
        {
            if (mEvent_AddTagNum != null && mSelectItem != null)
            {
                mEvent_AddTagNum(mSelectItem.Tag as TNDataTag, null);
            }
        }
        #region 事件
        private void FrmAwaitWord_Load(object sender, EventArgs e)
        {
            LVAwaitWord.FullRowSelect = true;
            LVAwaitWord.MultiSelect = false;
        }

        /// <summary>
        /// With no highlight, Up starts at the last row and Down at the first; e.g. with 3 rows, Up
        /// highlights index 2. Later presses move one row at a time.
        /// </summary>
        void FrmAwaitWord_Frm_KeyDownEvent(object sender, KeyEventArgs e)
        {
            if (LVAwaitWord.Items.Count == 0) return;
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                if (mSelectItem == null)
                {
                    if (e.KeyCode == Keys.Up)
                    {
                        mSelectItem = LVAwaitWord.Items[LVAwaitWord.Items.Count - 1];
                    }
                    else
                    {
                        mSelectItem = LVAwaitWord.Items[0];
                    }
                    mSelectItem.BackColor = Color.DodgerBlue;
                    return;
                }
                int index = LVAwaitWord.Items.IndexOf(mSelectItem);
                if (e.KeyCode == Keys.Up)
                {
                    index--;
                }
                else
                {
                    index++;
                }
                // Moving past either end clears the highlight: with 3 rows, Down at index 2 gives
                // 3, so no row stays highlighted, and the next Down starts again at row 0.
                if (index > -1 && index < LVAwaitWord.Items.Count)
                {
                    mSelectItem.BackColor = Color.White;
                    mSelectItem = LVAwaitWord.Items[index];
                    mSelectItem.BackColor = Color.DodgerBlue;
                }
                else
                {
                    mSelectItem.BackColor = Color.White;
                    mSelectItem = null;
                }
                return;
            }
            // Enter raises AddTagNum only when a row is highlighted.
            if (e.KeyCode == Keys.Return)
            {
                TouchOffAddTagEvent();
                return;
            }
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                mSelectItem = null;
                Visible = false;
                return;
            }
        }

        /// <summary>
        /// Runs for items being selected as well as deselected; whichever item the latest event
        /// carries becomes the highlighted one, and the previous one goes back to white.
        /// </summary>
        private void LVAwaitWord_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (mSelectItem == null)
            {
                mSelectItem = e.Item;
                mSelectItem.BackColor = Color.DodgerBlue;
            }
            else
            {
                mSelectItem.BackColor = Color.White;
                mSelectItem = e.Item;
                mSelectItem.BackColor = Color.DodgerBlue;
            }
        }


        private void LVAwaitWord_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TouchOffAddTagEvent();
        }

        /// <summary>
        /// Only reached while the list itself has focus; it repeats the Enter and Left/Right
        /// handling of the forwarded key handler.
        /// </summary>
        private void LVAwaitWord_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                TouchOffAddTagEvent();
                return;
            }
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                mSelectItem = null;
                Visible = false;
            }
        }
        #endregion


    }
}
