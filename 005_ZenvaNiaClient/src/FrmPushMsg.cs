using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 右下角的消息提醒(getPushInfo 的结果)。同一时刻只有一个，新消息替换旧消息；
    /// 点“查看”时关闭并调用查看回调
    /// </summary>
    public class FrmPushMsg : Form
    {
        private static FrmPushMsg m_Frm;
        private EventHandler m_ISeeHandler;

        private Label lblMsg;
        private LinkLabel lnkSee;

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
            m_Frm.Location = new Point(area.Right - m_Frm.Width, area.Bottom - m_Frm.Height);
            m_Frm.Show();
        }

        private void lnkSee_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Close();
            if (m_ISeeHandler != null)
            {
                m_ISeeHandler(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            this.lblMsg = new Label();
            this.lnkSee = new LinkLabel();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Location = new Point(12, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(276, 100);
            // 
            // lnkSee
            // 
            this.lnkSee.AutoSize = true;
            this.lnkSee.Location = new Point(252, 118);
            this.lnkSee.Name = "lnkSee";
            this.lnkSee.TabIndex = 0;
            this.lnkSee.Text = "查看";
            this.lnkSee.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkSee_LinkClicked);
            // 
            // FrmPushMsg
            // 
            this.ClientSize = new Size(300, 144);
            this.Controls.AddRange(new Control[] { this.lblMsg, this.lnkSee });
            this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FrmPushMsg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "轻笔记消息提醒";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
