using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Res;
using System.Reflection;
using System.Threading;

namespace ZenvaNia.Client
{
    public partial class FrmLogin : FrmBase
    {
        RegisteredWaitHandle mHandle;

        #region 模式化登陆处理
        /// <summary>
        /// True only while the alternative panel is fully expanded. It flips only when an animation
        /// completes.
        /// </summary>
        private bool m_Mode = false;
        private Panel m_Pnl = null;
        private TNLoginPanel m_LoginPanel = null;
        private Point m_Location;
        private int m_PreChangeHeight;
        private int m_MaxHeight;
        #endregion

        public FrmLogin()
        {
            InitializeComponent();

            #region 定义登陆模式
            m_Pnl = new Panel();
            // The font is set here because the panel has no parent until it is attached in
            // btnMode_Click.
            m_Pnl.Font = this.Font;

            m_LoginPanel = new TNLoginPanel();
            m_LoginPanel.Size = new Size(373, 117);
            m_LoginPanel.Location = new Point(0, 0);
            m_LoginPanel.Dock = DockStyle.Top;
            m_LoginPanel.Parent = m_Pnl;
            m_LoginPanel.BringToFront();
            m_LoginPanel.Login += new EventHandler(m_LoginPanel_Login);
            m_LoginPanel.BackgroundImage = TNSkin.S["login_background"];
            m_LoginPanel.BackgroundImageLayout = ImageLayout.Zoom;
            #endregion

            #region 定义登陆模式参数
            // y = 120 is the title bar (25) plus picIcon (95), so the panel slides out just under
            // the banner. x = 1 and the width of base.Width - 2 keep it inside the form's 1 px
            // padding.
            m_Location = new Point(1, 120);
            m_PreChangeHeight = 15;
            // Final expanded height; it equals the height given to m_LoginPanel.
            m_MaxHeight = 117;
            #endregion
        }

        #region Login

        /// <summary>
        /// M_s the login panel_ login.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void m_LoginPanel_Login(object sender, EventArgs e)
        {
            // The Tag string of the control that raised Login is handed to FrmLogin360 as
            // LoginTag.
            LoginWith((sender as Control).Tag as string);            
        }

        /// <summary>
        /// Opens the web.
        /// </summary>
        private void OpenWeb()
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.notes.example");
            }
            catch (Exception ex)
            {
                // A failure to start the browser is only logged.
                Console.WriteLine(ex.Message);
            }
        }        

        /// <summary>
        /// Sets the username PWD.
        /// </summary>
        private void SetUsernamePwd()
        {
            // The username is set first because its TextChanged handler empties the password box.
            // The saved password is filled in afterwards.
            comboUsername.Text = TNAppParam.UserLogins.LastUsername;
            string[] arr = TNAppParam.UserLogins.GetUsernameArr();
            comboUsername.Items.Clear();
            if (arr != null)
            {
                comboUsername.Items.AddRange(arr);
            }
            TNUserLogin userLogin = TNAppParam.UserLogins.GetUserLogin(TNAppParam.UserLogins.LastUsername);
            if (userLogin != null)
            {
                if (userLogin.BoPassword)
                {
                    txtPassword.Text = "******";
                    // Tag must be set after Text, because txtPassword_TextChanged clears Tag on
                    // every text change. In the other order the stored hash would be lost and the
                    // placeholder itself would be hashed.
                    txtPassword.Tag = userLogin.Password;
                    this.chkPassword.Checked = true;
                }
                // Set after chkPassword, since checking auto-login also checks remember-password.
                this.chkAutoLogin.Checked = (userLogin.Username == TNAppParam.UserLogins.LastAutoLoginUsername);
            }
        }

        /// <summary>
        /// Logins the by up.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="strPwd">The STR_PWD.</param>
        private void LoginByUP(string username, string strPwd)
        {
            TNUserLogin userLogin = new TNUserLogin(username, strPwd, true, this.chkPassword.Checked, false);
            if (TNAppParam.UserLogins == null)
            {
                TNAppParam.UserLogins = new TNUserLogins();
            }
            // The auto-login choice is stored before TNLogin.Loading runs, whatever the login
            // result.
            TNAppParam.UserLogins.AutoLogin = this.chkAutoLogin.Checked;
            TNAppParam.UserLogins.ChangeTNUserLogin(true);

            string msg = "";
            // Result codes handled here: -4 means the client is too old and an update starts, 0
            // means success, 1 clears both fields, -3 means the network is unavailable. Anything
            // else shows TNLogin.Msg.
            int loginType = TNLogin.Loading(userLogin, "");
            msg = TNLogin.Msg;
            // Clearing the text also clears Tag, so a later attempt must use a remembered or
            // retyped password.
            this.txtPassword.Text = "";
            if (loginType == -4)
            {
                FrmMsg.ShowNormal(R.Word[6]);
                TNAutoUpdate update = new TNAutoUpdate(true);
                update.AsyncAutoUpdate();
                return;
            }
            else if (loginType == 0)
            {
                this.comboUsername.Text = "";
                // ShowInTaskbar first: on Mono, changing it re-shows a hidden form.
                ShowInTaskbar = false;
                this.Hide();
                // A failure to unregister is only logged, so it never stops the main window from
                // opening.
                try
                {
                    if (mHandle != null)
                    {
                        mHandle.Unregister(TNMain.Wait);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                new FrmMain().Show();
            }
            else if(loginType == 1)
            {
                this.comboUsername.Text = "";
                this.txtPassword.Text = "";
                this.comboUsername.Focus();
                TopMost = true;
            }
            else if (loginType == -3)
            {
                FrmMsg.ShowNormal("登录失败：当前网络已断开或网络环境不稳定\r\n请联网重试!");
                this.txtPassword.Focus();
                TopMost = true;
            }
            else
            {
                if (msg != null && msg.Trim() != "")
                {
                    // Removes leading '$' characters before the message is shown.
                    FrmMsg.ShowNormal(msg.TrimStart('$'));
                }
                this.txtPassword.Focus();
                TopMost = true;
            }
        }
        #endregion

        /// <summary>
        /// Logins the with special
        /// </summary>
        private void LoginWith(string tag)
        {
            // TopMost is dropped while a dialog is up, so a dialog that is not topmost is not
            // covered by this form. Failure paths set it back.
            TopMost = false;
            using (FrmLogin360 frm = new FrmLogin360())
            {
                frm.LoginTag = tag;
                DialogResult dr = frm.ShowDialog();
                if (dr != DialogResult.OK)
                {
                    Focus();
                    TopMost = true;
                }
                else
                {
                    // On OK this form only hides and stops the wait callback. It opens no main
                    // window itself.
                    Visible = false;
                    try
                    {
                        if (mHandle != null)
                        {
                            mHandle.Unregister(TNMain.Wait);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        #region 所有事件
        /// <summary>
        /// Loads the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FrmLogin_Load(object sender, EventArgs e)
        {
            // Mono raises Load again when ShowInTaskbar recreates the handle at login; a second
            // wait registration would outlive mHandle.Unregister and take the hand-over signals.
            if (mHandle != null)
            {
                return;
            }
            TNControlTools.SetIme(this);
            // Timeout -1 waits with no limit, and executeOnlyOnce false runs the callback every
            // time TNMain.Wait is signaled, until mHandle is unregistered.
            mHandle = ThreadPool.RegisterWaitForSingleObject(TNMain.Wait, WaitOrTimerCallBack, null, -1, false);
            this.Icon = new Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(string.Format("ZenvaNia.Client.ConfigFile.{0}", "logo_form.ico")));
            //检查数据库是否存在
            if (TNLogin.CheckDB(true) == -1)
            {
                FrmMsg.ShowNormal(R.Word[5]);
                return;
            }
            SetUsernamePwd();
            // A pending Logout flag is cleared and saved once the saved logins have been loaded
            // into the fields.
            if (TNAppParam.UserLogins != null && TNAppParam.UserLogins.Logout)
            {
                TNAppParam.UserLogins.Logout = false;
                TNAppParam.UserLogins.ChangeTNUserLogin(false);
            }
            this.comboUsername.TextChanged += new EventHandler(comboUsername_TextChanged);
            this.btnLogin.Init("button_state4", 4, 32, -1, false);
            this.btnSet.Init(@"button_state4", 4, 29, -1, false);
            this.btnMode.Init("btn_big_state3", 3, 119, -1, new Point(42, 3), false);
            base.SetCloseButton(btnClose, "sysmenu_close2");

            this.picIcon.BackgroundImage = TNSkin.S["login_title"];
            this.picIcon.BackgroundImageLayout = ImageLayout.Zoom;
            this.pnlTitle.BackColor = Color.FromArgb(0, 148, 243);
            this.pnlButtom.BackColor = Color.FromArgb(0, 148, 243);
            TNAppParam.UserSetting.AppLoginByPwd = true;
        }

        /// <summary>
        /// Handles the TextChanged event of the comboUsername control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void comboUsername_TextChanged(object sender, EventArgs e)
        {
            this.txtPassword.Text = "";
        }

        /// <summary>
        /// Waits the or timer call back.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="timeout">if set to <c>true</c> [timeout].</param>
        private void WaitOrTimerCallBack(Object state, bool timeout)
        {
            // The callback runs on a thread-pool thread, so it re-enters itself on the UI thread
            // before touching the form.
            if (this.InvokeRequired)
            {
                this.Invoke(new WaitOrTimerCallback(WaitOrTimerCallBack), state, timeout);
            }
            else
            {
                // Does nothing once the form is hidden after login. The timeout flag is never true
                // with an infinite wait.
                if (this.Visible)
                {
                    if (this.WindowState != FormWindowState.Normal)
                    {
                        WindowState = FormWindowState.Normal;
                    }
                    this.Activate();
                    this.Focus();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnLogin control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            TopMost = false;
            if (comboUsername.Text == "")
            {
                FrmMsg.ShowNormal(R.Word[9]);
                comboUsername.Focus();
                TopMost = true;
                return;
            }
            if (txtPassword.Text == "")
            {
                FrmMsg.ShowNormal(R.Word[10]);
                txtPassword.Focus();
                TopMost = true;
                return;
            }
            // The length limit is checked on the trimmed name, which is also the form sent,
            // lowercased, to LoginByUP.
            if (comboUsername.Text.Trim().Length > 50)
            {
                FrmMsg.ShowNormal(R.Word[11]);
                comboUsername.Focus();
                TopMost = true;
                return;
            }

            string strPwd = "";
            // A non-null Tag means the box still shows the masked placeholder for a remembered
            // login, so the saved hash is sent as is. Otherwise the typed text is hashed with MD5.
            if (txtPassword.Tag != null)
            {
                strPwd = txtPassword.Tag.ToString();
            }
            else
            {
                strPwd = TNDataConverter.GetMD5String(txtPassword.Text);
            }
            LoginByUP(comboUsername.Text.Trim().ToLower(), strPwd);
        }

        #region Key Event

        /// <summary>
        /// Handles the KeyPress event of the FrmLogin control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyPressEventArgs"/> instance containing the event data.</param>
        private void FrmLogin_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is on, so Enter reaches here from any control. Enter in the username
            // field moves to the password field, Enter in the password field submits, and
            // elsewhere it submits only when both fields are non-blank.
            if (e.KeyChar == (char)13)
            {
                if (this.ActiveControl.Equals(comboUsername))
                {
                    this.txtPassword.Focus();
                }
                else if (this.ActiveControl.Equals(txtPassword))
                {
                    this.btnLogin_Click(sender, e);
                }
                else
                {
                    if (comboUsername.Text.Trim() != "" && txtPassword.Text.Trim() != "")
                    {
                        btnLogin_Click(null, EventArgs.Empty);
                    }
                }
            }
        }
        #endregion

        #region CheckBox Event

        /// <summary>
        /// Handles the Click event of the btnSet control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnSet_Click(object sender, EventArgs e)
        {
            TopMost = false;
            using (FrmLoginSetting frm = new FrmLoginSetting())
            {
                frm.Server = TNDataSync.S.ServerInfo;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    TNDataSync.S.SetServer(frm.Server);
                }
                // Reloads the saved logins after the dialog closes, even when it was cancelled.
                this.SetUsernamePwd();
            }
        }

        /// <summary>
        /// Handles the MouseMove event of the pnlTitle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void pnlTitle_MouseMove(object sender, MouseEventArgs e)
        {
            base.MoveForm(e);
        }

        /// <summary>
        /// Handles the Click event of the picIcon control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picIcon_Click(object sender, EventArgs e)
        {
            TNUtils.RunProcess("http://www.notes.example/");
        }

        /// <summary>
        /// Handles the Click event of the btnMode control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnMode_Click(object sender, EventArgs e)
        {
            (sender as Control).Enabled = false;
            // The button stays disabled until timerMode_Tick finishes, so a second click cannot
            // start another animation midway. When already expanded, a click only starts the
            // timer, and the tick collapses the panel.
            if (!m_Mode)
            {
                m_Pnl.Visible = true;
                m_Pnl.Location = m_Location;
                m_Pnl.Size = new Size(base.Width - 2, m_PreChangeHeight);
                // Attached to the form only while shown; the collapse step sets Parent back to
                // null.
                m_Pnl.Parent = base.TopLevelControl;
                m_Pnl.BringToFront();
                btnLogin.Visible = false;
            }
            this.timerMode.Enabled = true;
        }

        /// <summary>
        /// Handles the Tick event of the timerMode control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void timerMode_Tick(object sender, EventArgs e)
        {
            if (m_Mode)
            {
                // Shrinks from 117 by 15 per tick: 102, 87, 72, 57, 42, 27, 12. At 12 <= 15 the
                // panel is hidden and detached, after 7 ticks.
                m_Pnl.Height -= m_PreChangeHeight;
                if (m_Pnl.Height <= m_PreChangeHeight)
                {
                    m_Pnl.Visible = false;
                    m_Pnl.Parent = null;
                    (sender as System.Windows.Forms.Timer).Enabled = false;
                    
                    // Restores the collapsed button look with the same arguments used in
                    // FrmLogin_Load.
                    btnMode.Init("btn_big_state3", 3, 119, -1, new Point(42, 3), false);

                    btnMode.Enabled = true;
                    m_Mode = false;
                    btnLogin.Visible = true;
                }
            }
            else
            {
                m_Pnl.Height += m_PreChangeHeight;
                // Grows 15 px per 50 ms tick from 15 and snaps to 117 once the next step would
                // reach it: 30, 45, 60, 75, 90, 105, then 105 + 15 >= 117 sets 117. That is 6
                // ticks, about 300 ms.
                if (m_Pnl.Height + m_PreChangeHeight >= m_MaxHeight)
                {
                    m_Pnl.Height = m_MaxHeight;
                    (sender as System.Windows.Forms.Timer).Enabled = false;

                    btnMode.Init("btn_big_state3", 3, 120, -1, new Point(63, 3), false);

                    btnMode.Enabled = true;
                    m_Mode = true;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the picLogo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picLogo_Click(object sender, EventArgs e)
        {
            TopMost = false;
            this.OpenWeb();
        }

        /// <summary>
        /// Handles the Activated event of the FrmLogin control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FrmLogin_Activated(object sender, EventArgs e)
        {

            if (comboUsername.Text.Trim() == "")
            {
                this.comboUsername.Focus();
                base.ActiveControl = comboUsername;
            }
            else
            {
                this.txtPassword.Focus();
                base.ActiveControl = this.txtPassword;
                // Puts the caret after any existing text, including the masked placeholder.
                txtPassword.SelectionStart = this.txtPassword.Text.Length;
            }          
        }
        #endregion

        /// <summary>
        /// Handles the CheckedChanged event of the chkPassword control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void chkPassword_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the rule that auto-login is never on while remember-password is off.
            if (!(sender as CheckBox).Checked)
            {
                chkAutoLogin.Checked = false;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtPassword control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            (sender as Control).Tag = null;
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboUsername control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboUsername_SelectedIndexChanged(object sender, EventArgs e)
        {
            TNUserLogin userLogin = TNAppParam.UserLogins.GetUserLogin((sender as Control).Text);
            if (userLogin != null)
            {
                if (userLogin.BoPassword)
                {
                    this.txtPassword.Text = "******";
                    // Text is set first because its TextChanged handler clears Tag. Only then is
                    // the stored hash put back.
                    txtPassword.Tag = userLogin.Password;
                    this.chkPassword.Checked = userLogin.BoPassword;
                }
                else
                {
                    this.txtPassword.Text = "";
                    txtPassword.Tag = null;
                    chkPassword.Checked = false;
                }
                this.chkAutoLogin.Checked = (userLogin.Username == TNAppParam.UserLogins.LastAutoLoginUsername);
                return;
            }

            // An unknown username resets the password and both checkboxes.
            this.txtPassword.Text = "";
            txtPassword.Tag = null;
            chkPassword.Checked = false;
            chkAutoLogin.Checked = false;
        }

        /// <summary>
        /// Handles the Leave event of the comboUsername control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboUsername_Leave(object sender, EventArgs e)
        {
            // Leaving the box after typing a known username fills in its saved password, the same
            // as picking it from the list.
            comboUsername_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Handles the CheckedChanged event of the chkAutoLogin control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void chkAutoLogin_CheckedChanged(object sender, EventArgs e)
        {
            // The other side of the same rule: turning auto-login on forces remember-password on.
            if ((sender as CheckBox).Checked)
            {
                chkPassword.Checked = true;
            }
        }

        /// <summary>
        /// lblNewUser的点击事件
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lblNewUser_Click(object sender, EventArgs e)
        {
            TopMost = false;
            FrmNewUser frm = new FrmNewUser();
            DialogResult result = frm.ShowDialog();
            if (result == DialogResult.OK)
            {
                TNAppParam.UserLogin = frm.UserConfig;
                if (TNAppParam.UserLogins == null)
                {
                    TNAppParam.UserLogins = new TNUserLogins();
                }
                // A newly registered account always gets auto-login turned on, whatever the
                // checkbox shows.
                TNAppParam.UserLogins.AutoLogin = true;
                TNAppParam.UserLogins.ChangeTNUserLogin(true);
                string msg = "";
                int loginType = TNLogin.Loading(TNAppParam.UserLogin, "");
                msg = TNLogin.Msg;
                if (loginType == -4)
                {
                    FrmMsg.ShowNormal("轻笔记版本过低，请先升级轻笔记!");
                    TNAutoUpdate update = new TNAutoUpdate(true);
                    update.AsyncAutoUpdate();
                    return;
                }
                else if (loginType == 0)
                {
                    ShowInTaskbar = false;
                    this.Hide();
                    try
                    {
                        if (mHandle != null)
                        {
                            mHandle.Unregister(TNMain.Wait);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    new FrmMain().Show();
                }
                else if (loginType == 1)
                {
                    this.comboUsername.Text = "";
                    this.txtPassword.Text = "";
                }
                else
                {
                    if (msg != null && msg != "")
                    {
                        // Strips only a single leading '$', unlike LoginByUP.
                        if (msg.IndexOf('$') == 0)
                        {
                            msg = msg.Substring(1);
                        }
                        FrmMsg.ShowNormal(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the lblForgetPwd control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lblForgetPwd_Click(object sender, EventArgs e)
        {
            TopMost = false;
            using (FrmForgetPwd frm = new FrmForgetPwd())
            {
                frm.ShowDialog();
            }
            TopMost = true;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Closing"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Application.Exit does not raise OnClosing on Windows; Mono raises the closing events
            // with ApplicationExitCall (and gives OnClosing no close reason), so that call passes here.
            if (e.CloseReason == CloseReason.ApplicationExitCall)
            {
                base.OnFormClosing(e);
                return;
            }
            // While the form is hidden after a login, close requests are always cancelled.
            if (!this.Visible)
            {
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
            TopMost = false;
            DialogResult dialogResultStr = FrmMsg.ShowYesNo("您是否退出轻笔记？");
            if (dialogResultStr == DialogResult.Yes)
            {
                if (TNAppParam.UserLogins == null)
                {
                    TNAppParam.UserLogins = new TNUserLogins();
                }
                // Yes exits the whole application, not just this form.
                System.Windows.Forms.Application.Exit();
            }
            else
            {
                // No resets the close button's look and cancels the close.
                this.btnClose.State = EButtonState.Normal;
                if (e is FormClosingEventArgs)
                {
                    ((FormClosingEventArgs)e).Cancel = true;
                }
            }
        }
        #endregion
    }
}
