/*
 * Shows six login buttons in a three-by-two grid and reports a click on any of them through one
 * Login event. InitializeComponent creates and places the panels and routes every Click to the
 * same handler. The Load handler then gives each panel its image set through Init and a platform
 * string in Tag. Login handlers receive the clicked panel as sender, so its Tag is what tells them
 * which button was pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 登录控件.
    /// </summary>
    public class TNLoginPanel : UserControl
    {
        /// <summary>
        /// 设计器管理.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// 百度按钮.
        /// </summary>
        private TNPanel btnBaidu;

        /// <summary>
        /// 360按钮.
        /// </summary>
        private TNPanel btn360;

        /// <summary>
        /// 微博按钮.
        /// </summary>
        private TNPanel btnWeibo;

        /// <summary>
        /// QQ按钮.
        /// </summary>
        private TNPanel btnQQ;

        /// <summary>
        /// 人人按钮.
        /// </summary>
        private TNPanel btnRenren;

        /// <summary>
        /// 天翼账号.
        /// </summary>
        private TNPanel btn189;

        /// <summary>
        /// 登录事件.
        /// </summary>
        public event EventHandler Login;

        /// <summary>
        /// 释放资源.
        /// </summary>
        /// <param name="disposing">是否释放托管资源.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// 初始化组件.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn189 = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnRenren = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnQQ = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnWeibo = new ZenvaNia.Common.TNControl.TNPanel();
            this.btn360 = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnBaidu = (new ZenvaNia.Common.TNControl.TNPanel());
            this.SuspendLayout();
            // 
            // btn189
            // 
            this.btn189.CanSelected = false;
            this.btn189.Location = new System.Drawing.Point(258, 77);
            this.btn189.Name = "btn189";
            this.btn189.Size = new System.Drawing.Size(95, 23);
            this.btn189.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btn189.TabIndex = 5;
            this.btn189.Tag = "";
            this.btn189.Click += new System.EventHandler(this.btn360_Click);
            // 
            // btnRenren
            // 
            this.btnRenren.CanSelected = false;
            this.btnRenren.Location = new System.Drawing.Point(139, 77);
            this.btnRenren.Name = "btnRenren";
            this.btnRenren.Size = new System.Drawing.Size(95, 23);
            this.btnRenren.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnRenren.TabIndex = 4;
            this.btnRenren.Click += new System.EventHandler(this.btn360_Click);
            // 
            // btnQQ
            // 
            this.btnQQ.CanSelected = false;
            this.btnQQ.Location = new System.Drawing.Point(20, 77);
            this.btnQQ.Name = "btnQQ";
            this.btnQQ.Size = new System.Drawing.Size(95, 23);
            this.btnQQ.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnQQ.TabIndex = 3;
            this.btnQQ.Click += new System.EventHandler(this.btn360_Click);
            // 
            // btnWeibo
            // 
            this.btnWeibo.CanSelected = false;
            this.btnWeibo.Location = new System.Drawing.Point(258, 22);
            this.btnWeibo.Name = "btnWeibo";
            this.btnWeibo.Size = new System.Drawing.Size(95, 23);
            this.btnWeibo.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnWeibo.TabIndex = 2;
            this.btnWeibo.Click += new System.EventHandler(this.btn360_Click);
            // 
            // btn360
            // 
            this.btn360.CanSelected = false;
            this.btn360.Location = new System.Drawing.Point(139, 22);
            this.btn360.Name = "btn360";
            this.btn360.Size = new System.Drawing.Size(95, 23);
            this.btn360.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btn360.TabIndex = 1;
            this.btn360.Click += new System.EventHandler(this.btn360_Click);
            // 
            // btnBaidu
            // 
            this.btnBaidu.CanSelected = false;
            this.btnBaidu.Location = new System.Drawing.Point(20, 22);
            this.btnBaidu.Name = "btnBaidu";
            this.btnBaidu.Size = new System.Drawing.Size(95, 23);
            this.btnBaidu.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnBaidu.TabIndex = 0;
            this.btnBaidu.Click += new System.EventHandler(this.btn360_Click);
            // 
            // TNLoginPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btn189);
            this.Controls.Add(this.btnRenren);
            this.Controls.Add(this.btnQQ);
            this.Controls.Add(this.btnWeibo);
            this.Controls.Add(this.btn360);
            this.Controls.Add(this.btnBaidu);            
            this.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "TNLoginPanel";
            this.Size = new System.Drawing.Size(373, 115);
            this.Load += new System.EventHandler(this.TNLoginPanel_Load);
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// 构造函数.
        /// </summary>
        public TNLoginPanel()
        {
            // Only layout and event wiring happen here; until Load runs, btn189's Tag is an empty
            // string and the other Tags are not set.
            InitializeComponent();
        }

        /// <summary>
        /// 加载按钮背景图片.
        /// </summary>
        /// <param name="sender">事件对象.</param>
        /// <param name="e">事件参数.</param>
        private void TNLoginPanel_Load(object sender, EventArgs e)
        {
            // Handlers can only tell platforms apart by these Tag strings, so each must stay
            // unique.
            this.btnBaidu.Init("login_baidu", 3, 121);           
            this.btnBaidu.Tag = "baidu";
            this.btn360.Init("login_360", 3, 122);
            this.btn360.Tag = "360";
            this.btnWeibo.Init("login_weibo", 3, 123);
            this.btnWeibo.Tag = "weibo";
            this.btnQQ.Init("login_qq", 3, 124);
            this.btnQQ.Tag = "qq";
            this.btnRenren.Init("login_renren", 3, 125);
            this.btnRenren.Tag = "renren";
            this.btn189.Init("login_189",3,4000);
            this.btn189.Tag = "189";
        }

        /// <summary>
        /// 登录按钮.
        /// </summary>
        /// <param name="sender">事件对象.</param>
        /// <param name="e">事件参数.</param>
        private void btn360_Click(object sender, EventArgs e)
        {
            // With no subscriber attached, a click does nothing.
            if (this.Login != null)
            {
                // The sender passed on is the clicked TNPanel, not this control.
                this.Login(sender, e);
            }
        }
    }
}
