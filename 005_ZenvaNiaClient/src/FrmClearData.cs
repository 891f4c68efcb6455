using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 清空本地缓存数据前的确认，点“清空”返回 OK
    /// </summary>
    public class FrmClearData : Form
    {
        private Label lblTip;
        private Button btnOk;
        private Button btnCancel;

        public FrmClearData()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblTip = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblTip
            // 
            this.lblTip.Location = new Point(20, 16);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new Size(330, 80);
            this.lblTip.Text = "清空本地缓存数据将删除本机保存的笔记、附件等数据，轻笔记将退出，下次登录时重新从服务器下载。\r\n\r\n尚未同步的笔记将会丢失，请在清空前先同步数据！";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(192, 106);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 27);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "清空";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(275, 106);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 27);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            // 
            // FrmClearData
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(370, 148);
            this.Controls.AddRange(new Control[] { this.lblTip, this.btnOk, this.btnCancel });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmClearData";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "清空本地缓存数据";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
