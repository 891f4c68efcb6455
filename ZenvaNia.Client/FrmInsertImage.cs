/*
 * Lets the user pick a local file, decodes it to check that it is an image, and shows it in
 * picPreview. Once the dialog returns OK, the caller reads the file's raw bytes from Buffer and
 * its bare file name from StrFileName.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 插入图片：选择本地图片文件并预览，确定后给出文件内容与文件名
    /// </summary>
    public partial class FrmInsertImage : Form
    {
        /// <summary>
        /// Raw file bytes exactly as read from disk, not re-encoded from the preview image.
        /// </summary>
        public byte[] Buffer { get; private set; }

        /// <summary>
        /// File name without its directory, e.g. C:\pics\a.png gives a.png.
        /// </summary>
        public string StrFileName { get; private set; }

        public FrmInsertImage()
        {
            InitializeComponent();
            // Setting DialogResult on a modal form closes it, so OK ends ShowDialog with Buffer
            // and StrFileName already filled.
            btnOk.Click += (s, e) => DialogResult = DialogResult.OK;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog open = new OpenFileDialog())
            {
                open.Filter = "图片文件(*.jpg;*.jpeg;*.png;*.gif;*.bmp)|*.jpg;*.jpeg;*.png;*.gif;*.bmp|所有文件(*.*)|*.*";
                open.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                if (open.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    Buffer = File.ReadAllBytes(open.FileName);
                    using (MemoryStream ms = new MemoryStream(Buffer))
                    {
                        // The decoded image is copied into a new Bitmap because an image from
                        // Image.FromStream needs its stream kept open, and this stream is disposed
                        // when the using block ends.
                        picPreview.Image = new Bitmap(Image.FromStream(ms));
                    }
                    StrFileName = Path.GetFileName(open.FileName);
                    txtFile.Text = open.FileName;
                    // OK is enabled only after reading and decoding have both succeeded.
                    btnOk.Enabled = true;
                }
                catch (Exception ex)
                {
                    // Any read or decode failure ends here; nothing is rethrown and the user only
                    // sees a message.
                    Console.WriteLine(ex.Message);
                    FrmMsg.ShowNormal("不是有效的图片文件!");
                }
            }
        }
    }
}
