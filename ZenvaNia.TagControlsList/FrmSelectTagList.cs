/*
 * Dialog that lists every user tag in a checked list, with the note's tags pre-checked; OK copies
 * the checked tags to SelectedTagList unless more than MaxNoteTagNum are checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.TagControlsList
{
    /// <summary>
    /// 选择标签：列出用户的全部标签，勾选的为笔记的标签
    /// </summary>
    public partial class FrmSelectTagList : Form
    {
        /// <summary>
        /// Defaults to 10; a caller can change it through MaxNoteTagNum before OK is clicked.
        /// </summary>
        private int mMaxNoteTagNum = 10;

        public int MaxNoteTagNum
        {
            get { return mMaxNoteTagNum; }
            set { mMaxNoteTagNum = value; }
        }

        /// <summary>
        /// 点确定时勾选的标签
        /// </summary>
        public List<TNDataTag> SelectedTagList { get; private set; }

        public FrmSelectTagList(TNDataNote note, List<TNDataTag> userTagList)
        {
            InitializeComponent();
            SelectedTagList = new List<TNDataTag>();
            BingTagList(note, userTagList);
        }

        /// <summary>
        /// 绑定用户标签与笔记已有的标签
        /// </summary>
        public void BingTagList(TNDataNote note, List<TNDataTag> userTagList)
        {
            clbTag.Items.Clear();
            if (userTagList == null)
            {
                return;
            }
            foreach (TNDataTag tag in userTagList)
            {
                // Contains uses TNDataTag's equality, so a note tag appears checked only if it is
                // the same object as, or equal to, the user's tag.
                clbTag.Items.Add(tag, note != null && note.NoteTagList != null && note.NoteTagList.Contains(tag));
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // With the default of 10, checking 11 tags shows a message and keeps the dialog open,
            // leaving SelectedTagList unchanged.
            if (clbTag.CheckedItems.Count > mMaxNoteTagNum)
            {
                FrmMsg.ShowNormal(string.Format("一篇笔记最多可以添加{0}个标签", mMaxNoteTagNum));
                return;
            }
            SelectedTagList.Clear();
            foreach (object item in clbTag.CheckedItems)
            {
                SelectedTagList.Add((TNDataTag)item);
            }
            // Setting DialogResult closes the modal dialog.
            DialogResult = DialogResult.OK;
        }
    }
}
