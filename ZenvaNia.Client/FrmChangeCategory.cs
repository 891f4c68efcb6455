/*
 * A dialog listing the current user's folders. Once one is picked, the move button sends the held
 * notes to the note service and then updates each note's folder and the note counts locally. The
 * dialog closes with OK only if the service call throws no TNException; otherwise the message is
 * shown and the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 旧一代笔记列表的“移动到”：选一个文件夹，把选中的笔记移过去（与拖到左侧文件夹相同）
    /// </summary>
    public partial class FrmChangeCategory : Form
    {
        private List<TNDataNote> mNoteList;

        public FrmChangeCategory(List<TNDataNote> noteList)
        {
            InitializeComponent();
            mNoteList = noteList;
            lbCat.DisplayMember = "CatName";
            foreach (TNDataCategory cat in TNApp.Singleton().UserCurrent.UserCatList)
            {
                lbCat.Items.Add(cat);
            }
        }

        private void lbCat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The move button stays disabled until a folder is chosen.
            btnOK.Enabled = lbCat.SelectedItem != null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            TNDataCategory catNew = lbCat.SelectedItem as TNDataCategory;
            // A null or empty note list returns silently and leaves the dialog open.
            if (catNew == null || mNoteList == null || mNoteList.Count == 0)
            {
                return;
            }
            try
            {
                TNApp.Factory.GetINote().ChangeBelongCategory(mNoteList, catNew);
                // Counts move one per note: moving two notes out of a folder holding 5 leaves it
                // at 3 and adds 2 to the target.
                foreach (TNDataNote note in mNoteList)
                {
                    note.State = ESyncState.Update;
                    if (note.BelongCat != null)
                    {
                        note.BelongCat.CatNoteNum -= 1;
                    }
                    note.BelongCat = catNew;
                    catNew.CatNoteNum += 1;
                }
                DialogResult = DialogResult.OK;
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }
    }
}
