namespace ZenvaNia.Client
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using ZenvaNia.Sync;
    using ZenvaNia.Common.Entity;
    using ZenvaNia.Common.Tools;
    using ZenvaNia.Common.TNControl;

    
    public partial class FrmUserSettings : Form
    {
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageBase = new System.Windows.Forms.TabPage();
            this.label10 = new System.Windows.Forms.Label();
            this.numMsg = new System.Windows.Forms.NumericUpDown();
            this.chkMsg = new System.Windows.Forms.CheckBox();
            this.chkSyncOverExit = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.numAutoSave = new System.Windows.Forms.NumericUpDown();
            this.chkAutoSave = new System.Windows.Forms.CheckBox();
            this.chkPassword = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numAutoSync = new System.Windows.Forms.NumericUpDown();
            this.chkAutoSync = new System.Windows.Forms.CheckBox();
            this.chkAutoLogin = new System.Windows.Forms.CheckBox();
            this.gBox = new System.Windows.Forms.GroupBox();
            this.chkTip = new System.Windows.Forms.CheckBox();
            this.rBtnExit = new System.Windows.Forms.RadioButton();
            this.rBtnMin = new System.Windows.Forms.RadioButton();
            this.chkSelfStart = new System.Windows.Forms.CheckBox();
            this.tabPageEditor = new System.Windows.Forms.TabPage();
            this.label11 = new System.Windows.Forms.Label();
            this.combMargin = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.combFontSize = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.combFontName = new System.Windows.Forms.ComboBox();
            this.chkIsNeedLink = new System.Windows.Forms.CheckBox();
            this.tabPageSafe = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.chkAutoLoginAutoLock = new System.Windows.Forms.CheckBox();
            this.numAutoLock = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.chkAutoLock = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.gBoxSafe = new System.Windows.Forms.GroupBox();
            this.txtPwd2 = new ZenvaNia.Common.TNControl.TNTextBox();
            this.txtPwd = new ZenvaNia.Common.TNControl.TNTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPageMoreSync = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkProjectComment = new System.Windows.Forms.CheckBox();
            this.chkProjectAttachment = new System.Windows.Forms.CheckBox();
            this.chkProjectContent = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkComment = new System.Windows.Forms.CheckBox();
            this.chkAttachment = new System.Windows.Forms.CheckBox();
            this.chkContent = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tabPageBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMsg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoSync)).BeginInit();
            this.gBox.SuspendLayout();
            this.tabPageEditor.SuspendLayout();
            this.tabPageSafe.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoLock)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.gBoxSafe.SuspendLayout();
            this.tabPageMoreSync.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageBase);
            this.tabControl.Controls.Add(this.tabPageEditor);
            this.tabControl.Controls.Add(this.tabPageSafe);
            this.tabControl.Controls.Add(this.tabPageMoreSync);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(400, 299);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageBase
            // 
            this.tabPageBase.Controls.Add(this.label10);
            this.tabPageBase.Controls.Add(this.numMsg);
            this.tabPageBase.Controls.Add(this.chkMsg);
            this.tabPageBase.Controls.Add(this.chkSyncOverExit);
            this.tabPageBase.Controls.Add(this.label6);
            this.tabPageBase.Controls.Add(this.numAutoSave);
            this.tabPageBase.Controls.Add(this.chkAutoSave);
            this.tabPageBase.Controls.Add(this.chkPassword);
            this.tabPageBase.Controls.Add(this.label4);
            this.tabPageBase.Controls.Add(this.numAutoSync);
            this.tabPageBase.Controls.Add(this.chkAutoSync);
            this.tabPageBase.Controls.Add(this.chkAutoLogin);
            this.tabPageBase.Controls.Add(this.gBox);
            this.tabPageBase.Controls.Add(this.chkSelfStart);
            this.tabPageBase.Location = new System.Drawing.Point(4, 26);
            this.tabPageBase.Name = "tabPageBase";
            this.tabPageBase.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageBase.Size = new System.Drawing.Size(392, 269);
            this.tabPageBase.TabIndex = 0;
            this.tabPageBase.Text = "基本设置";
            this.tabPageBase.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(94, 113);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(172, 17);
            this.label10.TabIndex = 19;
            this.label10.Text = "消息提醒时间间隔(单位：分钟)";
            // 
            // numMsg
            // 
            this.numMsg.Increment = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numMsg.Location = new System.Drawing.Point(276, 110);
            this.numMsg.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numMsg.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numMsg.Name = "numMsg";
            this.numMsg.Size = new System.Drawing.Size(96, 23);
            this.numMsg.TabIndex = 18;
            this.numMsg.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numMsg.ValueChanged += new System.EventHandler(this.numMsg_ValueChanged);
            // 
            // chkMsg
            // 
            this.chkMsg.AutoSize = true;
            this.chkMsg.Location = new System.Drawing.Point(17, 112);
            this.chkMsg.Name = "chkMsg";
            this.chkMsg.Size = new System.Drawing.Size(75, 21);
            this.chkMsg.TabIndex = 17;
            this.chkMsg.Text = "消息提醒";
            this.chkMsg.UseVisualStyleBackColor = true;
            // 
            // chkSyncOverExit
            // 
            this.chkSyncOverExit.AutoSize = true;
            this.chkSyncOverExit.BackColor = System.Drawing.Color.Transparent;
            this.chkSyncOverExit.Location = new System.Drawing.Point(17, 139);
            this.chkSyncOverExit.Name = "chkSyncOverExit";
            this.chkSyncOverExit.Size = new System.Drawing.Size(87, 21);
            this.chkSyncOverExit.TabIndex = 7;
            this.chkSyncOverExit.Text = "退出前同步";
            this.chkSyncOverExit.UseVisualStyleBackColor = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(94, 88);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(160, 17);
            this.label6.TabIndex = 9;
            this.label6.Text = "自动保存时间间隔(单位：秒)";
            // 
            // numAutoSave
            // 
            this.numAutoSave.Increment = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numAutoSave.Location = new System.Drawing.Point(276, 85);
            this.numAutoSave.Maximum = new decimal(new int[] {
            1800,
            0,
            0,
            0});
            this.numAutoSave.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numAutoSave.Name = "numAutoSave";
            this.numAutoSave.Size = new System.Drawing.Size(96, 23);
            this.numAutoSave.TabIndex = 8;
            this.numAutoSave.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // chkAutoSave
            // 
            this.chkAutoSave.AutoSize = true;
            this.chkAutoSave.Location = new System.Drawing.Point(17, 86);
            this.chkAutoSave.Name = "chkAutoSave";
            this.chkAutoSave.Size = new System.Drawing.Size(75, 21);
            this.chkAutoSave.TabIndex = 7;
            this.chkAutoSave.Text = "自动保存";
            this.chkAutoSave.UseVisualStyleBackColor = true;
            // 
            // chkPassword
            // 
            this.chkPassword.AutoSize = true;
            this.chkPassword.Location = new System.Drawing.Point(17, 34);
            this.chkPassword.Name = "chkPassword";
            this.chkPassword.Size = new System.Drawing.Size(75, 21);
            this.chkPassword.TabIndex = 6;
            this.chkPassword.Text = "记住密码";
            this.chkPassword.UseVisualStyleBackColor = true;
            this.chkPassword.CheckedChanged += new System.EventHandler(this.chkPassword_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(94, 61);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(172, 17);
            this.label4.TabIndex = 5;
            this.label4.Text = "自动同步时间间隔(单位：分钟)";
            // 
            // numAutoSync
            // 
            this.numAutoSync.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numAutoSync.Location = new System.Drawing.Point(276, 58);
            this.numAutoSync.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numAutoSync.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numAutoSync.Name = "numAutoSync";
            this.numAutoSync.Size = new System.Drawing.Size(96, 23);
            this.numAutoSync.TabIndex = 3;
            this.numAutoSync.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // chkAutoSync
            // 
            this.chkAutoSync.AutoSize = true;
            this.chkAutoSync.Location = new System.Drawing.Point(17, 59);
            this.chkAutoSync.Name = "chkAutoSync";
            this.chkAutoSync.Size = new System.Drawing.Size(75, 21);
            this.chkAutoSync.TabIndex = 2;
            this.chkAutoSync.Text = "自动同步";
            this.chkAutoSync.UseVisualStyleBackColor = true;
            // 
            // chkAutoLogin
            // 
            this.chkAutoLogin.AutoSize = true;
            this.chkAutoLogin.Location = new System.Drawing.Point(99, 34);
            this.chkAutoLogin.Name = "chkAutoLogin";
            this.chkAutoLogin.Size = new System.Drawing.Size(75, 21);
            this.chkAutoLogin.TabIndex = 1;
            this.chkAutoLogin.Text = "自动登录";
            this.chkAutoLogin.UseVisualStyleBackColor = true;
            this.chkAutoLogin.CheckedChanged += new System.EventHandler(this.chkAutoLogin_CheckedChanged);
            // 
            // gBox
            // 
            this.gBox.Controls.Add(this.chkTip);
            this.gBox.Controls.Add(this.rBtnExit);
            this.gBox.Controls.Add(this.rBtnMin);
            this.gBox.Location = new System.Drawing.Point(17, 166);
            this.gBox.Name = "gBox";
            this.gBox.Size = new System.Drawing.Size(353, 86);
            this.gBox.TabIndex = 1;
            this.gBox.TabStop = false;
            this.gBox.Text = "点击主界面关闭按钮时";
            // 
            // chkTip
            // 
            this.chkTip.AutoSize = true;
            this.chkTip.BackColor = System.Drawing.Color.Transparent;
            this.chkTip.Location = new System.Drawing.Point(20, 62);
            this.chkTip.Name = "chkTip";
            this.chkTip.Size = new System.Drawing.Size(75, 21);
            this.chkTip.TabIndex = 6;
            this.chkTip.Text = "不再提醒";
            this.chkTip.UseVisualStyleBackColor = false;
            // 
            // rBtnExit
            // 
            this.rBtnExit.AutoSize = true;
            this.rBtnExit.BackColor = System.Drawing.Color.Transparent;
            this.rBtnExit.Location = new System.Drawing.Point(20, 41);
            this.rBtnExit.Name = "rBtnExit";
            this.rBtnExit.Size = new System.Drawing.Size(74, 21);
            this.rBtnExit.TabIndex = 5;
            this.rBtnExit.Text = "退出程序";
            this.rBtnExit.UseVisualStyleBackColor = false;
            // 
            // rBtnMin
            // 
            this.rBtnMin.AutoSize = true;
            this.rBtnMin.BackColor = System.Drawing.Color.Transparent;
            this.rBtnMin.Checked = true;
            this.rBtnMin.Location = new System.Drawing.Point(20, 22);
            this.rBtnMin.Name = "rBtnMin";
            this.rBtnMin.Size = new System.Drawing.Size(194, 21);
            this.rBtnMin.TabIndex = 4;
            this.rBtnMin.TabStop = true;
            this.rBtnMin.Text = "最小化到系统托盘，不退出程序";
            this.rBtnMin.UseVisualStyleBackColor = false;
            // 
            // chkSelfStart
            // 
            this.chkSelfStart.AutoSize = true;
            this.chkSelfStart.Location = new System.Drawing.Point(17, 10);
            this.chkSelfStart.Name = "chkSelfStart";
            this.chkSelfStart.Size = new System.Drawing.Size(176, 21);
            this.chkSelfStart.TabIndex = 0;
            this.chkSelfStart.Text = "启动Windows时启动轻笔记";
            this.chkSelfStart.UseVisualStyleBackColor = true;
            // 
            // tabPageEditor
            // 
            this.tabPageEditor.Controls.Add(this.label11);
            this.tabPageEditor.Controls.Add(this.combMargin);
            this.tabPageEditor.Controls.Add(this.label8);
            this.tabPageEditor.Controls.Add(this.combFontSize);
            this.tabPageEditor.Controls.Add(this.label7);
            this.tabPageEditor.Controls.Add(this.combFontName);
            this.tabPageEditor.Controls.Add(this.chkIsNeedLink);
            this.tabPageEditor.Location = new System.Drawing.Point(4, 26);
            this.tabPageEditor.Name = "tabPageEditor";
            this.tabPageEditor.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageEditor.Size = new System.Drawing.Size(392, 269);
            this.tabPageEditor.TabIndex = 4;
            this.tabPageEditor.Text = "编辑器设置";
            this.tabPageEditor.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(16, 52);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(68, 17);
            this.label11.TabIndex = 17;
            this.label11.Text = "默认行间距";
            // 
            // combMargin
            // 
            this.combMargin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combMargin.FormattingEnabled = true;
            this.combMargin.Items.AddRange(new object[] {
            "0",
            "3",
            "5",
            "8",
            "10",
            "12",
            "16",
            "24",
            "32"});
            this.combMargin.Location = new System.Drawing.Point(89, 49);
            this.combMargin.Name = "combMargin";
            this.combMargin.Size = new System.Drawing.Size(96, 25);
            this.combMargin.TabIndex = 16;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(201, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(56, 17);
            this.label8.TabIndex = 15;
            this.label8.Text = "默认字号";
            // 
            // combFontSize
            // 
            this.combFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combFontSize.FormattingEnabled = true;
            this.combFontSize.Items.AddRange(new object[] {
            "10",
            "12",
            "14",
            "16",
            "18",
            "20",
            "24",
            "36"});
            this.combFontSize.Location = new System.Drawing.Point(274, 13);
            this.combFontSize.Name = "combFontSize";
            this.combFontSize.Size = new System.Drawing.Size(96, 25);
            this.combFontSize.TabIndex = 14;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(56, 17);
            this.label7.TabIndex = 13;
            this.label7.Text = "默认字体";
            // 
            // combFontName
            // 
            this.combFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combFontName.FormattingEnabled = true;
            this.combFontName.Items.AddRange(new object[] {
            "黑体",
            "宋体",
            "微软雅黑",
            "楷体",
            "魏碑"});
            this.combFontName.Location = new System.Drawing.Point(89, 13);
            this.combFontName.Name = "combFontName";
            this.combFontName.Size = new System.Drawing.Size(96, 25);
            this.combFontName.TabIndex = 12;
            // 
            // chkIsNeedLink
            // 
            this.chkIsNeedLink.AutoSize = true;
            this.chkIsNeedLink.Location = new System.Drawing.Point(19, 88);
            this.chkIsNeedLink.Name = "chkIsNeedLink";
            this.chkIsNeedLink.Size = new System.Drawing.Size(207, 21);
            this.chkIsNeedLink.TabIndex = 11;
            this.chkIsNeedLink.Text = "从网页复制内容时，保存网页地址";
            this.chkIsNeedLink.UseVisualStyleBackColor = true;
            // 
            // tabPageSafe
            // 
            this.tabPageSafe.Controls.Add(this.groupBox4);
            this.tabPageSafe.Controls.Add(this.groupBox3);
            this.tabPageSafe.Controls.Add(this.gBoxSafe);
            this.tabPageSafe.Location = new System.Drawing.Point(4, 22);
            this.tabPageSafe.Name = "tabPageSafe";
            this.tabPageSafe.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSafe.Size = new System.Drawing.Size(392, 273);
            this.tabPageSafe.TabIndex = 3;
            this.tabPageSafe.Text = "安全设置";
            this.tabPageSafe.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.chkAutoLoginAutoLock);
            this.groupBox4.Controls.Add(this.numAutoLock);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.chkAutoLock);
            this.groupBox4.Location = new System.Drawing.Point(25, 109);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(334, 92);
            this.groupBox4.TabIndex = 16;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "自动锁定设置";
            // 
            // chkAutoLoginAutoLock
            // 
            this.chkAutoLoginAutoLock.AutoSize = true;
            this.chkAutoLoginAutoLock.Location = new System.Drawing.Point(21, 62);
            this.chkAutoLoginAutoLock.Name = "chkAutoLoginAutoLock";
            this.chkAutoLoginAutoLock.Size = new System.Drawing.Size(195, 21);
            this.chkAutoLoginAutoLock.TabIndex = 19;
            this.chkAutoLoginAutoLock.Text = "开启轻笔记自动登录后锁定功能";
            this.chkAutoLoginAutoLock.UseVisualStyleBackColor = true;
            // 
            // numAutoLock
            // 
            this.numAutoLock.Enabled = false;
            this.numAutoLock.Increment = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numAutoLock.Location = new System.Drawing.Point(127, 28);
            this.numAutoLock.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numAutoLock.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numAutoLock.Name = "numAutoLock";
            this.numAutoLock.Size = new System.Drawing.Size(50, 23);
            this.numAutoLock.TabIndex = 17;
            this.numAutoLock.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(179, 31);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(92, 17);
            this.label9.TabIndex = 18;
            this.label9.Text = "分钟后自动锁定";
            // 
            // chkAutoLock
            // 
            this.chkAutoLock.AutoSize = true;
            this.chkAutoLock.Location = new System.Drawing.Point(21, 29);
            this.chkAutoLock.Name = "chkAutoLock";
            this.chkAutoLock.Size = new System.Drawing.Size(111, 21);
            this.chkAutoLock.TabIndex = 16;
            this.chkAutoLock.Text = "鼠标键盘无动作";
            this.chkAutoLock.UseVisualStyleBackColor = true;
            this.chkAutoLock.CheckedChanged += new System.EventHandler(this.chkAutoLock_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Location = new System.Drawing.Point(25, 207);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(334, 56);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "密码锁快捷键";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(149, 17);
            this.label3.TabIndex = 15;
            this.label3.Text = "密码锁快捷键：Ctrl + F11";
            // 
            // gBoxSafe
            // 
            this.gBoxSafe.Controls.Add(this.txtPwd2);
            this.gBoxSafe.Controls.Add(this.txtPwd);
            this.gBoxSafe.Controls.Add(this.label2);
            this.gBoxSafe.Controls.Add(this.label1);
            this.gBoxSafe.Location = new System.Drawing.Point(25, 12);
            this.gBoxSafe.Name = "gBoxSafe";
            this.gBoxSafe.Size = new System.Drawing.Size(334, 94);
            this.gBoxSafe.TabIndex = 0;
            this.gBoxSafe.TabStop = false;
            this.gBoxSafe.Text = "密码锁（双密码保证您的资料更安全）";
            // 
            // txtPwd2
            // 
            this.txtPwd2.BackColor = System.Drawing.Color.White;
            this.txtPwd2.EmptyTip = "确认";
            this.txtPwd2.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.txtPwd2.GetHalf = true;
            this.txtPwd2.Location = new System.Drawing.Point(50, 55);
            this.txtPwd2.MaxLength = 20;
            this.txtPwd2.Name = "txtPwd2";
            this.txtPwd2.PasswordChar = '*';
            this.txtPwd2.Size = new System.Drawing.Size(244, 23);
            this.txtPwd2.TabIndex = 5;
            // 
            // txtPwd
            // 
            this.txtPwd.BackColor = System.Drawing.Color.White;
            this.txtPwd.EmptyTip = "密码";
            this.txtPwd.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.txtPwd.GetHalf = true;
            this.txtPwd.Location = new System.Drawing.Point(50, 24);
            this.txtPwd.MaxLength = 20;
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(244, 23);
            this.txtPwd.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 17);
            this.label2.TabIndex = 3;
            this.label2.Text = "确认:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "密码:";
            // 
            // tabPageMoreSync
            // 
            this.tabPageMoreSync.Controls.Add(this.groupBox2);
            this.tabPageMoreSync.Controls.Add(this.groupBox1);
            this.tabPageMoreSync.Location = new System.Drawing.Point(4, 22);
            this.tabPageMoreSync.Name = "tabPageMoreSync";
            this.tabPageMoreSync.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMoreSync.Size = new System.Drawing.Size(392, 273);
            this.tabPageMoreSync.TabIndex = 2;
            this.tabPageMoreSync.Text = "高级同步设置";
            this.tabPageMoreSync.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkProjectComment);
            this.groupBox2.Controls.Add(this.chkProjectAttachment);
            this.groupBox2.Controls.Add(this.chkProjectContent);
            this.groupBox2.Location = new System.Drawing.Point(20, 141);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(355, 120);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "群组数据的同步方式";
            // 
            // chkProjectComment
            // 
            this.chkProjectComment.AutoSize = true;
            this.chkProjectComment.Location = new System.Drawing.Point(26, 86);
            this.chkProjectComment.Name = "chkProjectComment";
            this.chkProjectComment.Size = new System.Drawing.Size(135, 21);
            this.chkProjectComment.TabIndex = 5;
            this.chkProjectComment.Text = "手动下载需要的评论";
            this.chkProjectComment.UseVisualStyleBackColor = true;
            this.chkProjectComment.Visible = false;
            // 
            // chkProjectAttachment
            // 
            this.chkProjectAttachment.AutoSize = true;
            this.chkProjectAttachment.Location = new System.Drawing.Point(26, 55);
            this.chkProjectAttachment.Name = "chkProjectAttachment";
            this.chkProjectAttachment.Size = new System.Drawing.Size(135, 21);
            this.chkProjectAttachment.TabIndex = 4;
            this.chkProjectAttachment.Text = "手动下载需要的附件";
            this.chkProjectAttachment.UseVisualStyleBackColor = true;
            // 
            // chkProjectContent
            // 
            this.chkProjectContent.AutoSize = true;
            this.chkProjectContent.Location = new System.Drawing.Point(26, 23);
            this.chkProjectContent.Name = "chkProjectContent";
            this.chkProjectContent.Size = new System.Drawing.Size(291, 21);
            this.chkProjectContent.TabIndex = 3;
            this.chkProjectContent.Text = "同步时不下载笔记内容（当浏览笔记时自动下载）";
            this.chkProjectContent.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkComment);
            this.groupBox1.Controls.Add(this.chkAttachment);
            this.groupBox1.Controls.Add(this.chkContent);
            this.groupBox1.Location = new System.Drawing.Point(20, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 120);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "个人数据的同步方式";
            // 
            // chkComment
            // 
            this.chkComment.AutoSize = true;
            this.chkComment.Location = new System.Drawing.Point(26, 86);
            this.chkComment.Name = "chkComment";
            this.chkComment.Size = new System.Drawing.Size(135, 21);
            this.chkComment.TabIndex = 2;
            this.chkComment.Text = "手动下载需要的评论";
            this.chkComment.UseVisualStyleBackColor = true;
            this.chkComment.Visible = false;
            // 
            // chkAttachment
            // 
            this.chkAttachment.AutoSize = true;
            this.chkAttachment.Location = new System.Drawing.Point(26, 55);
            this.chkAttachment.Name = "chkAttachment";
            this.chkAttachment.Size = new System.Drawing.Size(135, 21);
            this.chkAttachment.TabIndex = 1;
            this.chkAttachment.Text = "手动下载需要的附件";
            this.chkAttachment.UseVisualStyleBackColor = true;
            // 
            // chkContent
            // 
            this.chkContent.AutoSize = true;
            this.chkContent.Location = new System.Drawing.Point(26, 23);
            this.chkContent.Name = "chkContent";
            this.chkContent.Size = new System.Drawing.Size(291, 21);
            this.chkContent.TabIndex = 0;
            this.chkContent.Text = "同步时不下载笔记内容（当浏览笔记时自动下载）";
            this.chkContent.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(224, 319);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 27);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(322, 319);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FrmUserSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(430, 355);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.tabControl);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FrmUserSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设置";
            this.Load += new System.EventHandler(this.FrmUserSettings_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmUserSettings_KeyPress);
            this.tabControl.ResumeLayout(false);
            this.tabPageBase.ResumeLayout(false);
            this.tabPageBase.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMsg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoSync)).EndInit();
            this.gBox.ResumeLayout(false);
            this.gBox.PerformLayout();
            this.tabPageEditor.ResumeLayout(false);
            this.tabPageEditor.PerformLayout();
            this.tabPageSafe.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoLock)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.gBoxSafe.ResumeLayout(false);
            this.gBoxSafe.PerformLayout();
            this.tabPageMoreSync.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageBase;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkSelfStart;
        private System.Windows.Forms.GroupBox gBox;
        private System.Windows.Forms.CheckBox chkTip;
        private System.Windows.Forms.RadioButton rBtnExit;
        private System.Windows.Forms.RadioButton rBtnMin;
        private System.Windows.Forms.CheckBox chkAutoLogin;
        private System.Windows.Forms.GroupBox gBoxSafe;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private TNTextBox txtPwd;
        private TNTextBox txtPwd2;
        private System.Windows.Forms.CheckBox chkAutoSync;
        private System.Windows.Forms.NumericUpDown numAutoSync;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkPassword;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numAutoSave;
        private System.Windows.Forms.CheckBox chkAutoSave;
        private System.Windows.Forms.CheckBox chkSyncOverExit;
        private System.Windows.Forms.TabPage tabPageMoreSync;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkContent;
        private System.Windows.Forms.CheckBox chkComment;
        private System.Windows.Forms.CheckBox chkAttachment;
        private System.Windows.Forms.CheckBox chkProjectComment;
        private System.Windows.Forms.CheckBox chkProjectAttachment;
        private System.Windows.Forms.CheckBox chkProjectContent;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown numMsg;
        private System.Windows.Forms.CheckBox chkMsg;
        private System.Windows.Forms.TabPage tabPageSafe;
        private System.Windows.Forms.TabPage tabPageEditor;
        private System.Windows.Forms.CheckBox chkIsNeedLink;
        private System.Windows.Forms.ComboBox combFontName;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox combMargin;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox combFontSize;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown numAutoLock;
        private System.Windows.Forms.CheckBox chkAutoLock;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox chkAutoLoginAutoLock;
    }
}
