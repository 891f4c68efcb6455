using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 关闭主窗体时的提示：选择最小化到托盘或退出，可勾选不再提醒。
    /// 确定时写入 LastSelectedExit 与 AppExitTip，由 FrmMain.CloseMethod 按其执行
    /// </summary>
    public class FrmExit : Form
    {
        private Label lblTip;
        private RadioButton rBtnMin;
        private RadioButton rBtnExit;
        private CheckBox chkTip;
        private Button btnOk;
        private Button btnCancel;

        public FrmExit()
        {
            InitializeComponent();
            rBtnExit.Checked = TNAppParam.UserSetting.LastSelectedExit;
            rBtnMin.Checked = !rBtnExit.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            TNAppParam.UserSetting.LastSelectedExit = rBtnExit.Checked;
            TNAppParam.UserSetting.AppExitTip = !chkTip.Checked;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblTip = new Label();
            this.rBtnMin = new RadioButton();
            this.rBtnExit = new RadioButton();
            this.chkTip = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new Point(20, 18);
            this.lblTip.Name = "lblTip";
            this.lblTip.Text = "关闭主窗口时：";
            // 
            // rBtnMin
            // 
            this.rBtnMin.AutoSize = true;
            this.rBtnMin.Location = new Point(36, 44);
            this.rBtnMin.Name = "rBtnMin";
            this.rBtnMin.TabIndex = 0;
            this.rBtnMin.Text = "最小化到系统托盘，不退出程序";
            // 
            // rBtnExit
            // 
            this.rBtnExit.AutoSize = true;
            this.rBtnExit.Location = new Point(36, 70);
            this.rBtnExit.Name = "rBtnExit";
            this.rBtnExit.TabIndex = 1;
            this.rBtnExit.Text = "退出轻笔记";
            // 
            // chkTip
            // 
            this.chkTip.AutoSize = true;
            this.chkTip.Location = new Point(23, 108);
            this.chkTip.Name = "chkTip";
            this.chkTip.TabIndex = 2;
            this.chkTip.Text = "不再提醒";
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(148, 104);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(70, 27);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(226, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(70, 27);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            // 
            // FrmExit
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(316, 146);
            this.Controls.AddRange(new Control[] { this.lblTip, this.rBtnMin, this.rBtnExit, this.chkTip, this.btnOk, this.btnCancel });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmExit";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "关闭提示";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
