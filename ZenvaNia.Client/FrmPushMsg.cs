/*
 * Shows one top-most message window at the bottom-right of the primary screen's working area. The
 * static m_Frm is reused unless it is null or disposed, and each call replaces its text and its
 * "查看" callback, so only the latest handler runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 右下角的消息提醒(getPushInfo 的结果)。同一时刻只有一个，新消息替换旧消息；
    /// 点“查看”时关闭并调用查看回调
    /// </summary>
    public partial class FrmPushMsg : Form
    {
        /// <summary>
        /// Shared across calls; it is recreated once a closed modeless form has been disposed.
        /// </summary>
        private static FrmPushMsg m_Frm;
        private EventHandler m_ISeeHandler;

        public FrmPushMsg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示消息，iSeeHandler 在用户点“查看”时调用
        /// </summary>
        public static void ShowPushMsg(string msg, EventHandler iSeeHandler)
        {
            if (m_Frm == null || m_Frm.IsDisposed)
            {
                m_Frm = new FrmPushMsg();
            }
            m_Frm.m_ISeeHandler = iSeeHandler;
            m_Frm.lblMsg.Text = msg;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // For example, a working area with Right 1920 and Bottom 1040 and a 306×170 form gives
            // (1614, 870).
            m_Frm.Location = new Point(area.Right - m_Frm.Width, area.Bottom - m_Frm.Height);
            m_Frm.Show();
        }

        private void lnkSee_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Close();
            if (m_ISeeHandler != null)
            {
                // The sender is this form, which is already closed.
                m_ISeeHandler(this, EventArgs.Empty);
            }
        }
    }
}
