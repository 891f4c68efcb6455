/*
 * Renames one attachment. The constructor shows the current name. OK trims the input and rejects
 * an empty result. It then writes the name and the Update sync state onto the caller's attachment
 * object and saves it through the database factory. A save error is shown, and the dialog stays
 * open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 重命名附件
    /// </summary>
    public partial class FrmUpdateAtt : Form
    {
        private readonly TNDataAttachment mAtt;

        public FrmUpdateAtt(TNDataAttachment att)
        {
            InitializeComponent();
            mAtt = att;
            txtName.Text = att.AttName;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A name made only of spaces trims to empty and is rejected; the trimmed form is the
            // one saved.
            string name = txtName.Text.Trim();
            if (name == "")
            {
                FrmMsg.ShowNormal("附件名称不能为空!");
                return;
            }
            try
            {
                mAtt.AttName = name;
                // The object's state is set to Update before it is saved, so the stored record is
                // marked as changed.
                mAtt.State = ESyncState.Update;
                new TNFactory().GetIAttachment().UpdateAttachment(mAtt);
                DialogResult = DialogResult.OK;
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
            }
        }
    }
}
