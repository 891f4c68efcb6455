/*
 * Validates the group number the user typed, pauses background sync, and sends a join request to
 * the server. It then restores sync and shows the server's answer. On success it queues a
 * background upload sync of project data so the new group can appear. The early return for a
 * running sync and the normal path both put CanSync and the sync timer back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Sync;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 加入群组：输入群组号和验证信息，发送 JOIN_PROJECT
    /// </summary>
    public partial class FrmJoinProject : Form
    {
        public FrmJoinProject()
        {
            InitializeComponent();
            btnCancel.Click += (sender, e) => Close();
        }

        private void btnJoin_Click(object sender, EventArgs e)
        {
            long projectId;
            // The trimmed text must parse as a long of at least 1; e.g. " 42 " passes, while "0"
            // or "abc" shows the error.
            if (!long.TryParse(txtProjectId.Text.Trim(), out projectId) || projectId < 1)
            {
                FrmMsg.ShowNormal("请输入正确的群组号!");
                return;
            }
            // 与后台同步互斥，做法同验证邮箱
            TNDataSync.S.CanSync = false;
            // CanSync and the timer are switched off before IsSyncing is checked, so no new
            // background sync can start between the check and the request.
            TNSyncCenter.S.SetTimerEnableToSync(false);
            if (TNDataSync.S.IsSyncing)
            {
                // If a sync is already running, the request is dropped; the timer goes back to the
                // user's AutoSync setting rather than simply being switched on.
                TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                TNDataSync.S.CanSync = true;
                FrmMsg.ShowNormal(R.Word[59]);
                return;
            }
            TNTaskInfo task = new TNTaskInfo(ECmdType.CMDTYPE_USER_JOIN_PROJECT, ECmdType.None, new TNCmd_JOIN_PROJECT(projectId, txtMsg.Text.Trim()));
            TNAction action = TNAction.RunAction(ECmdType.CMDTYPE_USER_JOIN_PROJECT, task);
            TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
            TNDataSync.S.CanSync = true;
            // result starts at -1, so a missing or null first output counts as failure; only 0
            // means success.
            int result = -1;
            string msg = "";
            if (action.Outputs.Count > 0 && action.Outputs[0] != null)
            {
                int.TryParse(action.Outputs[0].ToString().Trim(), out result);
            }
            if (action.Outputs.Count > 1)
            {
                msg = action.Outputs[1] as string;
            }
            if (result != 0)
            {
                // Server messages may start with '$' characters, which are stripped before
                // display, e.g. "$$full" shows as "full".
                FrmMsg.ShowNormal(string.IsNullOrEmpty(msg) ? "加入群组失败!" : msg.TrimStart('$'));
                return;
            }
            FrmMsg.ShowNormal("加入群组的申请已提交!");
            // 同步群组数据，新群组出现在群组页
            TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncUploadAll, ECmdType.SyncUploadAll, ETNDataType.Project, -1, -1, null, null));
            Close();
        }
    }
}
