using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 用户还没有群组时在群组页左侧显示：提示并提供加入、创建群组的入口
    /// </summary>
    public class GroupNavigate : Panel
    {
        public GroupNavigate()
        {
            Label lblTip = new Label() { Text = "您还没有加入任何群组", AutoSize = true, Location = new Point(16, 20) };
            LinkLabel lnkJoin = new LinkLabel() { Text = "加入群组", AutoSize = true, Location = new Point(16, 50) };
            LinkLabel lnkCreate = new LinkLabel() { Text = "创建群组", AutoSize = true, Location = new Point(96, 50) };
            lnkJoin.LinkClicked += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!form.Disposing && !form.IsDisposed && form is FrmJoinProject)
                    {
                        form.Activate();
                        return;
                    }
                }
                new FrmJoinProject().Show();
            };
            lnkCreate.LinkClicked += (sender, e) => ValdeRixUtils.LoginWeb("creategroup");
            Controls.AddRange(new Control[] { lblTip, lnkJoin, lnkCreate });
        }
    }
}
