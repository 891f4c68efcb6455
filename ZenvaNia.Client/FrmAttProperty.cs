/*
 * A dialog listing one attachment's name, type, size, times and digest. Its download button passes
 * the digest to whatever handler the caller assigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 附件属性
    /// </summary>
    public partial class FrmAttProperty : Form
    {
        /// <summary>
        /// 下载(另存)附件，参数为附件md5
        /// </summary>
        public Action<string> DownLoadAttByMd5Handler;

        public FrmAttProperty(TNDataAttachment att)
        {
            InitializeComponent();
            // Size is divided by 1024.0 so the KB value keeps its fraction: 1536 bytes gives 1.5,
            // which the N format then prints with grouping.
            lblInfo.Text = string.Format("名称：{0}\r\n类型：{1}\r\n大小：{2} KB\r\n创建时间：{3:yyyy-MM-dd HH:mm}\r\n最后访问：{4:yyyy-MM-dd HH:mm}\r\nMD5：{5}",
                att.AttName, att.Extension, (att.Size / 1024.0).ToString("N"), att.CreateTime, att.LastAccess, att.Digest);
            btnDownload.Click += (s, e) =>
            {
                // When no handler is assigned, the button does nothing.
                if (DownLoadAttByMd5Handler != null)
                {
                    DownLoadAttByMd5Handler(att.Digest);
                }
            };
        }
    }
}
