/*
 * Confirms clearing the local cached data. Its clear button has a designer-set DialogResult, so
 * clicking it returns OK to the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 清空本地缓存数据前的确认，点“清空”返回 OK
    /// </summary>
    public partial class FrmClearData : Form
    {
        public FrmClearData()
        {
            InitializeComponent();
        }
    }
}
