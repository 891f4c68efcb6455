/*
 * Shows a hint for a user with no groups, with two links. Join brings forward a join window that
 * is already open and not being disposed, or opens a new one. Create opens the group-creation web
 * page.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 用户还没有群组时在群组页左侧显示：提示并提供加入、创建群组的入口
    /// </summary>
    public partial class GroupNavigate : Panel
    {
        public GroupNavigate()
        {
            InitializeComponent();
            lnkJoin.LinkClicked += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Forms that are disposing or disposed can still be listed, so they are
                    // skipped.
                    if (!form.Disposing && !form.IsDisposed && form is FrmJoinProject)
                    {
                        form.Activate();
                        return;
                    }
                }
                new FrmJoinProject().Show();
            };
            lnkCreate.LinkClicked += (sender, e) => ValdeRixUtils.LoginWeb("creategroup");
        }
    }
}
