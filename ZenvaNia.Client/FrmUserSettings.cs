/*
 * Loads the stored user settings into the form's controls when it opens, keeps dependent controls
 * consistent while the user edits, and on OK validates the input and writes it back to
 * TNAppParam.UserSetting, TNAppParam.UserLogin and TNAppParam.UserLogins. SetUserSettings runs
 * from the Load handler, and Apply runs from btnOk_Click. mIsAutoStart links the two: it holds the
 * startup state read at load, so Apply can tell whether anything changed. WriteCss runs only after
 * a successful Apply, because it reads the font, size and spacing values that Apply has just
 * stored.
 */
using System;
using ZenvaNia.Common.Entity;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;
using System.Text;
using ZenvaNia.Sync;
using System.Reflection;

namespace ZenvaNia.Client
{
    using EditorParamChanged = Common.Tools.Action;

    public partial class FrmUserSettings : Form
    {
        #region 自定义的事件
        public EditorParamChanged EditorParamChangedEvent;
        #endregion

        #region 自定义的字段
        /// <summary>
        /// 是否设置了自动启动
        /// </summary>
        private bool mIsAutoStart;
        #endregion

        #region 自定义的构造
        public FrmUserSettings()
        {
            InitializeComponent();
        }
        #endregion

        #region 自定义的方法

        /// <summary>
        /// 设置错误的密码锁密码焦点
        /// </summary>
        public void SetLockPwd()
        {
            // Only switches the tab control to the security page; no field is given focus here.
            tabControl.SelectedTab = tabPageSafe;
        }

        /// <summary>
        /// 应用设置
        /// </summary>
        /// <returns></returns>
        private bool Apply()
        {
            //验证输入
            if (txtPwd.Text != "" || txtPwd2.Text != "")
            {
                // This check runs only when at least one box has text. Two empty boxes skip it, so
                // a stored LKM is kept. "abc" against "" fails.
                if (txtPwd.Text != txtPwd2.Text)
                {
                    FrmMsg.ShowNormal("密码锁密码输入不匹配");
                    return false;
                }
            }

            if (chkAutoLock.Checked || chkAutoLoginAutoLock.Checked)
            {
                // Either lock option needs a password, either typed now or already stored in LKM.
                if (txtPwd.Text == "" && string.IsNullOrEmpty(TNAppParam.UserSetting.LKM))
                {
                    tabControl.SelectedTab = tabPageSafe;
                    FrmMsg.ShowNormal("启用密码锁功能需要先设置密码锁密码!");
                    return false;
                }
            }

            //判断是否需要设置开机启动
            bool bl = chkSelfStart.Checked;

            // Out-parameter for the startup helper calls below.
            string e = "";

            // The startup helpers run only when the checkbox differs from the state read at load.
            // Checked but not registered adds startup; unchecked but registered removes it;
            // otherwise nothing is called.
            if (bl)
            {
                if (!mIsAutoStart)
                {
                    new TNUtils().SetSelfStart(ref e);
                }
            }
            else if (mIsAutoStart)
            {
                new TNUtils().RemoveSelfStart(ref e);
            }
            
            #region 记录数据

            // These checkboxes mean "do not download automatically", so each stored flag is the
            // negation. SetUserSettings negates them back.
            TNAppParam.UserSetting.AutoSyncNoteContent = !chkContent.Checked;
            TNAppParam.UserSetting.AutoSyncComment = !chkComment.Checked;
            TNAppParam.UserSetting.AutoSyncAttachment = !chkAttachment.Checked;
            TNAppParam.UserSetting.AutoSyncProNoteContent = !chkProjectContent.Checked;
            TNAppParam.UserSetting.AutoSyncProComment = !chkProjectComment.Checked;
            TNAppParam.UserSetting.AutoSyncProAttachment = !chkProjectAttachment.Checked;

            // chkTip means "don't remind again", so it is stored inverted as AppExitTip.
            TNAppParam.UserSetting.AppExitTip = !chkTip.Checked;
            TNAppParam.UserSetting.LastSelectedExit = rBtnExit.Checked;
            TNAppParam.UserSetting.LastSelectedSyncOverExit = chkSyncOverExit.Checked;

            TNAppParam.UserLogin.BoPassword = chkPassword.Checked;
            TNAppParam.UserLogins.AutoLogin = chkAutoLogin.Checked;

            TNAppParam.UserSetting.AutoSync = chkAutoSync.Checked;
            TNAppParam.UserSetting.SyncInterval = (int)numAutoSync.Value;

            TNAppParam.UserSetting.AutoSave = chkAutoSave.Checked;
            TNAppParam.UserSetting.AutoSaveInterval = (int)numAutoSave.Value;

            // The message settings are saved only when UserId is positive; otherwise the earlier
            // values stay.
            if (TNDataUser.S.UserId > 0)
            {
                TNAppParam.UserSetting.AutoMsg = chkMsg.Checked;
                TNAppParam.UserSetting.MsgInterval = (int)numMsg.Value;
            }


            // The sync timer follows the AutoSync checkbox only for a positive UserId with
            // NewDataPathFlag 0. In every other case it is switched off.
            if (TNDataUser.S.UserId > 0 && TNDataUser.S.NewDataPathFlag == 0)
            {
                TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
            }
            else
            {
                TNSyncCenter.S.SetTimerEnableToSync(false);
            }

            TNAppParam.UserSetting.IsAutoLock = chkAutoLock.Checked;
            TNAppParam.UserSetting.IsAutoLoginAutoLock = chkAutoLoginAutoLock.Checked;
            TNAppParam.UserSetting.AutoLockInterval = (int)numAutoLock.Value;

            // An empty box leaves the stored LKM unchanged, so clearing both boxes does not remove
            // the password.
            if (txtPwd.Text != "")
            {
                TNAppParam.UserSetting.LKM = txtPwd.Text;
            }

            // The lists are DropDownList, so SelectedItem is null only when the stored value was
            // not among the items at load. In that case a fixed default is written.
            if (combFontName.SelectedItem == null)
            {
                TNAppParam.UserSetting.DefaultFont = "微软雅黑";
            }
            else
            {
                TNAppParam.UserSetting.DefaultFont = combFontName.SelectedItem.ToString().Trim();
            } 
            
            if (combFontSize.SelectedItem == null)
            {
                TNAppParam.UserSetting.DefaultSize = 12;
            }
            else
            {
                // TryParse writes straight into the setting and stores 0 if parsing fails. The
                // list items are all numeric strings.
                int.TryParse(combFontSize.SelectedItem.ToString().Trim(), out TNAppParam.UserSetting.DefaultSize);
            } 
            

            if (combMargin.SelectedItem == null)
            {
                TNAppParam.UserSetting.DefaultMargin = 3;
            }
            else
            {
                int.TryParse(combMargin.SelectedItem.ToString().Trim(), out TNAppParam.UserSetting.DefaultMargin);
            }

            TNAppParam.UserSetting.IsNeedLink = chkIsNeedLink.Checked;

            #endregion

            return true;
        }

        /// <summary>
        /// 编辑器参数CSS写硬盘
        /// </summary>
        private void WriteCss()
        {
            // Builds a stylesheet that gives body, td and pre the chosen font and a point size,
            // caps image width at 800px, and sets equal top and bottom paragraph margins. For
            // example, size 12 and spacing 5 produce "font-size: 12pt;" and "margin-top: 5px;".
            StringBuilder sbCss = new StringBuilder();
            sbCss.AppendLine("body, td, pre {");
            sbCss.AppendFormat("font-family: {0};\r\n", TNAppParam.UserSetting.DefaultFont);
            sbCss.AppendFormat("font-size: {0}pt;\r\n", TNAppParam.UserSetting.DefaultSize);
            sbCss.AppendLine("}\r\n");
            sbCss.AppendLine("img{");
            sbCss.AppendLine("max-width: 800px;");
            sbCss.AppendLine("}\r\n");
            sbCss.AppendLine("p{");
            sbCss.AppendFormat("margin-top: {0}px;\r\n", TNAppParam.UserSetting.DefaultMargin);
            sbCss.AppendFormat("margin-bottom: {0}px;\r\n", TNAppParam.UserSetting.DefaultMargin);
            sbCss.AppendLine("}\r\n");
            // ContentCssFile is a format string whose {0} becomes the user's local id, so each
            // local user gets a separate CSS file.
            string c = string.Format(TNAppParam.ContentCssFile, TNDataUser.S.UserLocalId);
            byte[] cssBytes = Encoding.UTF8.GetBytes(sbCss.ToString());
            new TNFileTools().WriteFileCreate(c, cssBytes);
        }

        /// <summary>
        /// Assigning these controls fires their change handlers. For example, checking chkAutoLogin
        /// also checks chkPassword, and setting numMsg runs numMsg_ValueChanged. Each stored
        /// interval must lie inside its NumericUpDown range: 3–60, 10–120, 30–1800 and 1–120. A
        /// value outside its range makes the Value setter throw.
        /// </summary>
        private void SetUserSettings()
        {
            chkContent.Checked = !TNAppParam.UserSetting.AutoSyncNoteContent;
            chkComment.Checked = !TNAppParam.UserSetting.AutoSyncComment;
            chkAttachment.Checked = !TNAppParam.UserSetting.AutoSyncAttachment;
            chkProjectContent.Checked = !TNAppParam.UserSetting.AutoSyncProNoteContent;
            chkProjectComment.Checked = !TNAppParam.UserSetting.AutoSyncProComment;
            chkProjectAttachment.Checked = !TNAppParam.UserSetting.AutoSyncProAttachment;
            chkMsg.Checked = TNAppParam.UserSetting.AutoMsg;
            // With no projects, the stored interval is raised to at least 10 before it reaches
            // numMsg, so the warning in numMsg_ValueChanged does not appear at load. A stored 3
            // becomes 10 and stays 10 even if the dialog is cancelled.
            if (TNDataUser.S.UserProjectList.Count == 0)
            {
                if (TNAppParam.UserSetting.MsgInterval < 10)
                {
                    TNAppParam.UserSetting.MsgInterval = 10;
                }
            }
            numMsg.Value = TNAppParam.UserSetting.MsgInterval;

            string e = "";

            // Records the current startup state for the comparison in Apply.
            mIsAutoStart = chkSelfStart.Checked = new TNUtils().GetSelfStart(ref e);
            chkAutoSync.Checked = TNAppParam.UserSetting.AutoSync;
            numAutoSync.Value = TNAppParam.UserSetting.SyncInterval;
            chkAutoSave.Checked = TNAppParam.UserSetting.AutoSave;
            chkAutoLock.Checked = TNAppParam.UserSetting.IsAutoLock;
            numAutoLock.Value = TNAppParam.UserSetting.AutoLockInterval;
            numAutoSave.Value = TNAppParam.UserSetting.AutoSaveInterval;
            chkAutoLoginAutoLock.Checked = TNAppParam.UserSetting.IsAutoLoginAutoLock;
            // The stored LKM goes into both boxes, so the match check in Apply passes and writes
            // the same value back unless it is edited.
            if (!string.IsNullOrEmpty(TNAppParam.UserSetting.LKM))
            {
                txtPwd.Text = txtPwd2.Text = TNAppParam.UserSetting.LKM;
            }

            chkSyncOverExit.Checked = TNAppParam.UserSetting.LastSelectedSyncOverExit;
            chkTip.Checked = !TNAppParam.UserSetting.AppExitTip;
            if (TNAppParam.UserSetting.LastSelectedExit)
            {
                rBtnExit.Checked = true;
            }
            else
            {
                rBtnMin.Checked = true;
            }

            chkPassword.Checked = TNAppParam.UserLogin.BoPassword;
            chkAutoLogin.Checked = TNAppParam.UserLogins.AutoLogin;

            // When USER_TYPE is positive, remember-password and auto-login are forced on and
            // locked, overriding the values loaded just above.
            if (TNAppParam.UserLogin.USER_TYPE > 0)
            {
                chkPassword.Checked = chkAutoLogin.Checked = true;
                chkPassword.Enabled = chkAutoLogin.Enabled = false;
            }

            // A value that is not in the list leaves nothing selected, which sends Apply to its
            // fallback defaults.
            combFontName.SelectedItem = TNAppParam.UserSetting.DefaultFont;
            combFontSize.SelectedItem = TNAppParam.UserSetting.DefaultSize.ToString();
            combMargin.SelectedItem = TNAppParam.UserSetting.DefaultMargin.ToString();
            chkIsNeedLink.Checked = TNAppParam.UserSetting.IsNeedLink;

        }

        #endregion

        #region Load Events

        private void FrmUserSettings_Load(object sender, EventArgs e)
        {
            TNControlTools.SetIme(this);

            // The icon comes from an embedded resource in the entry assembly, named
            // ZenvaNia.Client.ConfigFile.logo_form.ico.
            Icon = new System.Drawing.Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(string.Format("ZenvaNia.Client.ConfigFile.{0}", "logo_form.ico")));

            SetUserSettings();   
        }
        
        #endregion

        #region Click Events

        private void btnOk_Click(object sender, EventArgs e)
        {
            // If validation fails, the form stays open with DialogResult unchanged. Setting
            // DialogResult to OK closes a modal dialog.
            if (Apply())
            {
                WriteCss();
                DialogResult = DialogResult.OK;
            }
        }

        #endregion

        private void FrmUserSettings_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview lets the form see Enter first. Enter moves from the password box to the
            // confirm box, then to OK.
            if (e.KeyChar == '\r')
            {
                if (ActiveControl == txtPwd)
                {
                    txtPwd2.Focus();
                }
                else if (ActiveControl == txtPwd2)
                {
                    btnOk.Focus();
                }

            }
        }

        private void chkPassword_CheckedChanged(object sender, EventArgs e)
        {
            // Together with chkAutoLogin_CheckedChanged this keeps the rule that auto-login
            // requires remember-password. CheckedChanged fires only on a real change, so the two
            // handlers cannot loop.
            if (!((CheckBox)sender).Checked)
            {
                chkAutoLogin.Checked = false;
            }
        }

        private void chkAutoLogin_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                chkPassword.Checked = true;
            }
        }

        private void chkAutoLock_CheckedChanged(object sender, EventArgs e)
        {
            // The interval can be edited only while auto-lock is checked; the control starts
            // disabled.
            numAutoLock.Enabled = ((CheckBox)sender).Checked;
        }

        private void numMsg_ValueChanged(object sender, EventArgs e)
        {
            if (TNDataUser.S.UserProjectList.Count == 0)
            {
                // Without projects the effective minimum is 10 instead of the control's 3. Setting
                // Value here raises this handler once more, this time with 10, which passes.
                if (numMsg.Value < 10)
                {
                    FrmMsg.ShowNormal("您还未加入任何群组，消息提醒时间间隔最小值可设置为10分钟!");
                    numMsg.Value = 10;
                }
            }
        }
    }
}
