/*
 * Draws one entry in the left navigation pane: a highlight for hover and pressed, an optional
 * three-frame skin background, an icon, the name, and a badge on the right. Init stores the skin
 * keys and positions once, then UpdateProject sets the TNDataProject in Tag and repaints. The
 * badge shows the unread count when it is above zero. For a non-zero value that is not a count, it
 * shows the menu skin or a ▼ mark. Tooltip text, cursor and badge all read the project kept in
 * Tag.
 */
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 左侧导航按钮（文件夹、标签、群组等）：图标 + 名称 + 右侧未读数（或菜单图标，UnreadCount 为 -99）
    /// Tag 为对应的 TNDataProject；鼠标在数字区域时 Cursor 为 Hand
    /// </summary>
    public class TNProjectButton : TNPanel
    {
        private string m_IconKey = "";
        private string m_NumKey = "";
        private string m_BgKey = "";
        private Point m_IconLocation;
        private Point m_TextLocation;
        private Rectangle m_NumRect;
        private bool m_ShowTip;
        /// <summary>
        /// One tooltip per button; ShowTip and UpdateProject change its text rather than making a
        /// new one.
        /// </summary>
        private ToolTip m_ProjectTip = new ToolTip();

        /// <summary>
        /// 是否以悬浮提示显示群组名称
        /// </summary>
        public bool ShowTip
        {
            get { return m_ShowTip; }
            set
            {
                m_ShowTip = value;
                // An empty text removes the tooltip, which is what happens when ShowTip is off or
                // Tag holds no project.
                m_ProjectTip.SetToolTip(this, value && Tag is TNDataProject ? (Tag as TNDataProject).ProjectName : "");
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="iconKey">图标皮肤名</param>
        /// <param name="numKey">未读数背景（或菜单）皮肤名，空为不显示</param>
        /// <param name="bgKey">背景皮肤名（普通、鼠标进入、选中三帧），空为不可选中的标题按钮</param>
        /// <param name="numRect">未读数区域</param>
        public void Init(TNDataProject project, string iconKey, string numKey, string bgKey, Point iconLocation, Point textLocation, Rectangle numRect)
        {
            m_IconKey = iconKey;
            m_NumKey = numKey;
            m_BgKey = bgKey;
            m_IconLocation = iconLocation;
            m_TextLocation = textLocation;
            m_NumRect = numRect;
            // Without a background key the button cannot be selected, so it acts only as a
            // heading.
            CanSelected = !string.IsNullOrEmpty(bgKey);
            UpdateProject(project);
        }

        public void UpdateProject(TNDataProject project)
        {
            Tag = project;
            Text = project == null ? "" : project.ProjectName;
            // Setting the property again updates the tooltip to the new project's name.
            ShowTip = m_ShowTip;
            Invalidate();
        }

        private bool NumVisible
        {
            // The badge shows only when there is a badge key, a project, and an UnreadCount that
            // is not 0. The value can be negative, such as the -99 used for the menu.
            get { return !string.IsNullOrEmpty(m_NumKey) && Tag is TNDataProject && (Tag as TNDataProject).UnreadCount != 0; }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The hand cursor shows only over a visible badge, so an empty badge area keeps the
            // normal cursor.
            Cursor = NumVisible && m_NumRect.Contains(e.Location) ? Cursors.Hand : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Frame 0 is normal, 1 is mouse over and 2 is pressed. The number picks both the
            // highlight colour and the slice of the background image.
            int frame = State == EButtonState.Pressed ? 2 : (State == EButtonState.MouserEnter ? 1 : 0);
            // Heading buttons get no highlight, so hovering over them changes nothing.
            if (CanSelected && frame > 0)
            {
                using (Brush b = new SolidBrush(frame == 2 ? Color.FromArgb(204, 232, 255) : Color.FromArgb(229, 243, 255)))
                    g.FillRectangle(b, ClientRectangle);
            }
            Image bg = string.IsNullOrEmpty(m_BgKey) ? null : TNSkin.S[m_BgKey];
            if (bg != null)
                g.DrawImage(bg, ClientRectangle, new Rectangle(frame * (bg.Width / 3), 0, bg.Width / 3, bg.Height), GraphicsUnit.Pixel);
            Image icon = string.IsNullOrEmpty(m_IconKey) ? null : TNSkin.S[m_IconKey];
            if (icon != null)
                g.DrawImage(icon, new Rectangle(m_IconLocation, new Size(icon.Width, icon.Height)));
            using (Brush b = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                g.DrawString(Text, Font, b, m_TextLocation);
            if (NumVisible)
            {
                int count = (Tag as TNDataProject).UnreadCount;
                Image num = TNSkin.S[m_NumKey];
                if (num != null)
                    g.DrawImage(num, m_NumRect);
                else if (count > 0)
                    g.FillEllipse(Brushes.OrangeRed, m_NumRect);
                // A positive count shows its number. A negative value shows nothing over the menu
                // skin, or ▼ when there is no skin.
                string txt = count > 0 ? count.ToString() : (num == null ? "▼" : "");
                using (StringFormat sf = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(txt, Font, count > 0 ? Brushes.White : Brushes.DimGray, m_NumRect, sf);
            }
        }
    }
}
