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
    public class FrmUpdateAtt : Form
    {
        private readonly TextBox txtName = new TextBox();
        private readonly TNDataAttachment mAtt;

        public FrmUpdateAtt(TNDataAttachment att)
        {
            mAtt = att;
            Text = "重命名附件";
            ClientSize = new Size(320, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            txtName.SetBounds(12, 12, 296, 23);
            txtName.MaxLength = 100;
            txtName.Text = att.AttName;
            Button btnOk = new Button { Text = "确定", Location = new Point(150, 46) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(233, 46), DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[] { txtName, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            if (name == "")
            {
                FrmMsg.ShowNormal("附件名称不能为空!");
                return;
            }
            try
            {
                mAtt.AttName = name;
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
