/*
 * Asks how a pasted file is inserted and keeps the choice in TNAppParam.UserSetting.PasteType. The
 * dialog preselects from that setting, and any value other than WithText selects attachment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 粘贴文本文件时选择：作为附件，或把文件内容作为文本插入(记入用户设置 PasteType)
    /// </summary>
    public partial class FrmSelectPasteType : Form
    {
        private string mFileName;

        public string FileName
        {
            get { return mFileName; }
            set
            {
                mFileName = value;
                // Setting FileName also updates the label.
                lblFile.Text = string.Format("粘贴文件：{0}", value);
            }
        }

        public FrmSelectPasteType()
        {
            InitializeComponent();
            rbtnText.Checked = TNAppParam.UserSetting.PasteType == EPasteType.WithText;
            rbtnAtt.Checked = !rbtnText.Checked;
            btnOk.Click += (s, e) =>
            {
                TNAppParam.UserSetting.PasteType = rbtnText.Checked ? EPasteType.WithText : EPasteType.Attachment;
                // btnOk has no designer DialogResult, so it is set here after the setting is
                // saved.
                DialogResult = DialogResult.OK;
            };
        }
    }
}
