using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 粘贴文本文件时选择：作为附件，或把文件内容作为文本插入(记入用户设置 PasteType)
    /// </summary>
    public class FrmSelectPasteType : Form
    {
        private readonly Label lblFile = new Label();
        private readonly RadioButton rbtnAtt = new RadioButton();
        private readonly RadioButton rbtnText = new RadioButton();
        private string mFileName;

        public string FileName
        {
            get { return mFileName; }
            set
            {
                mFileName = value;
                lblFile.Text = string.Format("粘贴文件：{0}", value);
            }
        }

        public FrmSelectPasteType()
        {
            Text = "选择粘贴方式";
            ClientSize = new Size(300, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            lblFile.SetBounds(12, 10, 280, 20);
            rbtnAtt.Text = "作为附件插入";
            rbtnAtt.SetBounds(20, 36, 260, 22);
            rbtnText.Text = "作为文本插入";
            rbtnText.SetBounds(20, 60, 260, 22);
            rbtnText.Checked = TNAppParam.UserSetting.PasteType == EPasteType.WithText;
            rbtnAtt.Checked = !rbtnText.Checked;
            Button btnOk = new Button { Text = "确定", Location = new Point(130, 95) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(213, 95), DialogResult = DialogResult.Cancel };
            btnOk.Click += (s, e) =>
            {
                TNAppParam.UserSetting.PasteType = rbtnText.Checked ? EPasteType.WithText : EPasteType.Attachment;
                DialogResult = DialogResult.OK;
            };
            Controls.AddRange(new Control[] { lblFile, rbtnAtt, rbtnText, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }
}
