using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 公开笔记确认框的内容：可选设置访问密码（Password 仅在 Checked 时有值）
    /// </summary>
    public class TNShareNote : UserControl
    {
        private CheckBox chkPassword = new CheckBox();
        private TextBox txtPassword = new TextBox();

        public TNShareNote()
        {
            Size = new Size(456, 102);
            Label lblTip = new Label() { Text = "公开后其他人可以通过链接浏览此笔记，是否继续？", AutoSize = true, Location = new Point(10, 10) };
            chkPassword.Text = "设置访问密码";
            chkPassword.AutoSize = true;
            chkPassword.Location = new Point(10, 45);
            txtPassword.Location = new Point(130, 43);
            txtPassword.Width = 200;
            txtPassword.PasswordChar = '*';
            txtPassword.MaxLength = 32;
            txtPassword.Enabled = false;
            chkPassword.CheckedChanged += (sender, e) => txtPassword.Enabled = chkPassword.Checked;
            Controls.AddRange(new Control[] { lblTip, chkPassword, txtPassword });
        }

        public bool Checked
        {
            get { return chkPassword.Checked; }
        }

        public string Password
        {
            get { return chkPassword.Checked ? txtPassword.Text : ""; }
        }
    }
}
