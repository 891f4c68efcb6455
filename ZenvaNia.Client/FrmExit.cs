/*
 * Asks what closing the main window should do and saves the answer to user settings.
 */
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
    public partial class FrmExit : Form
    {
        public FrmExit()
        {
            InitializeComponent();
            // The radio buttons start from the last saved choice. Minimize is selected whenever
            // exit was not.
            rBtnExit.Checked = TNAppParam.UserSetting.LastSelectedExit;
            rBtnMin.Checked = !rBtnExit.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            TNAppParam.UserSetting.LastSelectedExit = rBtnExit.Checked;
            // AppExitTip is stored as the inverse of the "don't remind" box, so ticking it turns
            // the prompt off. Cancel leaves both settings unchanged.
            TNAppParam.UserSetting.AppExitTip = !chkTip.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
