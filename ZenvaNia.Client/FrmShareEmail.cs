/*
 * Collects recipients, a subject and an additional message for e-mailing a note, then queues a
 * SHARE_BY_EMAIL task. The constructor fills the subject with the note's title. Sending disables
 * the button until Success closes the form or Failed re-enables it for another try.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;
using ZenvaNia.Sync;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 通过邮件分享笔记：提交 SHARE_BY_EMAIL 任务，结果由主窗体回调 Success / Failed
    /// </summary>
    public partial class FrmShareEmail : Form
    {
        private long m_NoteLocalId;

        public FrmShareEmail(long noteLocalId)
        {
            InitializeComponent();
            m_NoteLocalId = noteLocalId;
            btnCancel.Click += (sender, e) => Close();
            TNDataNote note = new TNFactory().GetINote().GetCompleteNote(noteLocalId);
            if (note != null)
            {
                txtSubject.Text = note.Title;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            List<string> lsTo = new List<string>(txtTo.Text.Split(new char[] { ',', ';', '，', '；', ' ' }, StringSplitOptions.RemoveEmptyEntries));
            if (lsTo.Count == 0)
            {
                FrmMsg.ShowNormal("请输入收件人邮箱!");
                return;
            }
            // The note is reloaded at send time. If it is missing, the project id becomes 0 and
            // the note id -1.
            TNDataNote note = new TNFactory().GetINote().GetCompleteNote(m_NoteLocalId);
            TNCmd_SHARE_BY_EMAIL cmd = new TNCmd_SHARE_BY_EMAIL();
            cmd.FROM = TNDataUser.S.UserEmail;
            cmd.SUBJECT = txtSubject.Text.Trim();
            cmd.ADDITION = txtAddition.Text;
            cmd.NOTE_LOCAL_ID = m_NoteLocalId;
            cmd.PROJECT_LOCAL_ID = note == null ? 0 : note.ProjectLocalId;
            // A note that belongs to a project (PROJECT_LOCAL_ID > 0) is sent as Project data, and
            // otherwise as Note.
            cmd.DataType = cmd.PROJECT_LOCAL_ID > 0 ? ETNDataType.Project : ETNDataType.Note;
            // 每个收件人为 [名称, 邮箱]
            lsTo.ForEach(to => cmd.TO.Add(new List<string> { to.Split('@')[0], to }));
            // Disabling the button keeps a second click from queuing a duplicate task while this
            // one is pending.
            btnSend.Enabled = false;
            btnSend.Text = "正在发送";
            TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.ShareByEmail, ECmdType.ShareByEmail, cmd.DataType, m_NoteLocalId, note == null ? -1 : note.NoteId, null, cmd));
        }

        /// <summary>
        /// 发送成功
        /// </summary>
        public void Success()
        {
            FrmMsg.ShowNormal("邮件分享成功!");
            Close();
        }

        /// <summary>
        /// 发送失败，可以重新发送
        /// </summary>
        public void Failed(string msg)
        {
            // The form stays open with its inputs intact, so the user can send again.
            btnSend.Enabled = true;
            btnSend.Text = "发送";
            FrmMsg.ShowNormal(string.Format("邮件分享失败\r\n{0}", msg));
        }
    }
}
