/*
 * Hashes either the trimmed text in the input box or a file chosen in a dialog through
 * TNDataConverter and writes the result into a read-only box. The copy button follows that box: it
 * is enabled only while the result is exactly 32 characters long.
 */
using System;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
namespace ZenvaNia.Client
{
    public partial class FrmCalculateMD5 : Form
    {
        public FrmCalculateMD5()
        {
            InitializeComponent();
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only results leave the clipboard untouched; otherwise the
            // trimmed result is copied.
            if (txtResult.Text.Trim() != "")
            {
                Clipboard.SetText(txtResult.Text.Trim());
            }
        }

        private void btnCalculateTxt_Click(object sender, EventArgs e)
        {
            // The input is trimmed before hashing, so leading or trailing spaces don't change the
            // result.
            txtResult.Text = TNDataConverter.GetMD5String(txt.Text.Trim());
        }

        private void btnCalculateFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog objSelectFile = new OpenFileDialog())
            {
                objSelectFile.CheckFileExists = true;
                objSelectFile.RestoreDirectory = true;
                objSelectFile.Multiselect = false;
                // Opens in the folder stored in the shared user settings from the last file
                // selection.
                objSelectFile.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                if (objSelectFile.ShowDialog() == DialogResult.OK)
                {
                    // Keeps the folder part of the chosen path so the next file dialog opens
                    // there.
                    TNAppParam.UserSetting.LastSelectedPath = System.IO.Path.GetDirectoryName(objSelectFile.FileName);
                    txtResult.Text = TNDataConverter.GetFileMD5String(objSelectFile.FileName);
                }
            }
        }

        private void FrmCalculateMD5_Load(object sender, EventArgs e)
        {
            // Starts disabled because the result box is empty on load. From then on the
            // TextChanged handler controls the button.
            btnCopy.Enabled = false;
        }

        private void txtResult_TextChanged(object sender, EventArgs e)
        {
            // Any length other than 32, including empty, disables copying.
            btnCopy.Enabled = (txtResult.Text.Length == 32);
        }
    }
}
