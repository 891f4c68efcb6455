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
    public class FrmInsertImage : Form
    {
        private readonly TextBox txtFile = new TextBox();
        private readonly PictureBox picPreview = new PictureBox();
        private readonly Button btnOk = new Button();

        public byte[] Buffer { get; private set; }

        public string StrFileName { get; private set; }

        public FrmInsertImage()
        {
            Text = "插入图片";
            ClientSize = new Size(400, 330);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            txtFile.SetBounds(12, 12, 290, 23);
            txtFile.ReadOnly = true;
            Button btnBrowse = new Button { Text = "浏览...", Location = new Point(312, 11) };
            picPreview.SetBounds(12, 44, 376, 240);
            picPreview.BorderStyle = BorderStyle.FixedSingle;
            picPreview.SizeMode = PictureBoxSizeMode.Zoom;
            btnOk.Text = "确定";
            btnOk.Location = new Point(230, 295);
            btnOk.Enabled = false;
            Button btnCancel = new Button { Text = "取消", Location = new Point(313, 295), DialogResult = DialogResult.Cancel };
            btnBrowse.Click += btnBrowse_Click;
            btnOk.Click += (s, e) => DialogResult = DialogResult.OK;
            Controls.AddRange(new Control[] { txtFile, btnBrowse, picPreview, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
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
                        picPreview.Image = new Bitmap(Image.FromStream(ms));
                    }
                    StrFileName = Path.GetFileName(open.FileName);
                    txtFile.Text = open.FileName;
                    btnOk.Enabled = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    FrmMsg.ShowNormal("不是有效的图片文件!");
                }
            }
        }
    }
}
