/*
 * Adds to a user control an optional toggle button: a separate Panel that, once ButtonVisible is
 * turned on, is reparented onto the top-level control and placed over one corner of this control.
 * The button shows one of two skin images, fetched by key from TNSkin.S each time it is shown,
 * according to the Up/Down state. Clicking it flips the state, repaints, sets the tooltip and
 * raises UpDownChangedEvent. The image keys should be set before ButtonVisible is turned on, and
 * the control must already have a parent and a top-level control at that moment, since ShowButton
 * reads both.
 */
using System;



using System.Windows.Forms;

using ZenvaNia.Common.Framework;

using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZenvaNia.Common.TNControl
{
    public class TNPanelEx : UserControl
    {
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TNPanelEx
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TNPanelEx";
			this.Size = new System.Drawing.Size(369, 302);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Backing delegate for UpDownChangedEvent; the UpDown setter invokes it directly.
		/// </summary>
		EventHandler cb;
		public event EventHandler UpDownChangedEvent
		{
			add { cb += value; }
			remove { cb -= value; }
		}
		/// <summary>
		/// The tooltip object is static, so one instance is shared by every instance of this
		/// control.
		/// </summary>
		static ToolTip s_Tip = new ToolTip();

		String m_UpTip = "";//上按钮提示
		String m_DownTip = "";//下按钮提示
		String m_ImgDownkey = "";//下按钮图片
		String m_ImgUpKey = "";//上按钮图片
		/// <summary>
		/// Corner code: 1 top-left, 2 top-right, 3 bottom-left, 4 (the default set in Init)
		/// bottom-right.
		/// </summary>
		int m_Position;
		EUpDownType m_UpDown;
		Panel m_Button;
		bool m_ButtonVisible;
		Image m_ImgDown;
		Image m_ImgUp;
		#region 属性
		public bool ButtonVisible
		{
			get { return m_ButtonVisible; }
			set
			{
				// Only a real change acts, so setting true again after ShowButton returned early
				// for lack of a parent does not retry; set false and then true instead.
				if ( value == m_ButtonVisible )
					return;
				m_ButtonVisible = value;
				if ( value )
				{
					ShowButton();
				}
				else
				{
					CloseButton();
				}
			}
		}
		public string ImgDownkey
		{
			get { return m_ImgDownkey; }
			set { m_ImgDownkey = value; }
		}
		public string ImgUpKey
		{
			get { return m_ImgUpKey; }
			set { m_ImgUpKey = value; }
		}
		public string UpTip
		{
			get { return m_UpTip; }
			set
			{
				m_UpTip = value;
				if ( m_UpDown == EUpDownType.Up )
				{
					s_Tip.SetToolTip(this, value);
				}
			}
		}
		public string DownTip
		{
			get { return m_DownTip; }
			set
			{
				m_DownTip = value;
				if ( m_UpDown == EUpDownType.Down )
				{
					s_Tip.SetToolTip(this, value);
				}
			}
		}
		public EUpDownType UpDown
		{
			get { return m_UpDown; }
			set
			{
				// Every assignment, even of the same value, repaints the button, sets its tooltip
				// to the tip for the new state and raises the event.
				m_UpDown = value;
				m_Button.Invalidate();
				String tip = m_UpTip;
				if ( m_UpDown == EUpDownType.Down )
				{
					tip = m_DownTip;
				}
				s_Tip.SetToolTip( m_Button, tip);
				if (cb != null)
				{
					cb(this, EventArgs.Empty);
				}
			}
		}
		public int Position
		{
			get { return m_Position; }
			set
			{
				m_Position = value;
				// Only the anchor changes here; the location is recomputed in SetButtonLocation on
				// the next show or resize. Values outside 1 to 4 leave the anchor unchanged.
				switch ( value )
				{
					case 1:
						m_Button.Anchor = AnchorStyles.Left | AnchorStyles.Top;
						break;
					case 2:
						m_Button.Anchor = AnchorStyles.Right | AnchorStyles.Top;
						break;
					case 3:
						m_Button.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
						break;
					case 4:
						m_Button.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
						break;
				}
			}
		}
		public Size ButtonSize{
			get { return m_Button.Size;}
			set { m_Button.Size = value; }
		}
		#endregion
		#region 
		public TNPanelEx()
        {
			InitializeComponent();
			Init();
        }
		private void Init()
		{
			// The button is created hidden and without a parent; ShowButton attaches it to the
			// top-level control later.
			m_Button = new Panel();
			m_Button.Font = new Font( "微软雅黑", 10.5F);
			m_Button.BackColor = Color.FromArgb( 238, 243, 247 );
			m_Button.Size = new Size( 74, 23 );
			m_Button.Visible = false;
			m_Button.Cursor = Cursors.Hand;
			m_UpDown = EUpDownType.Down;
			m_Position = 4;
			m_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			//事件
			m_Button.Paint += new PaintEventHandler( m_Button_Paint );
			m_Button.Click += new EventHandler( m_Button_Click );

		}
		void m_Button_Click( object sender, EventArgs e )
		{
			if ( m_UpDown == EUpDownType.Down )
			{
				UpDown = EUpDownType.Up;
			}
			else
			{
				UpDown = EUpDownType.Down;
			}
		}

		void ShowButton()
		{
			// Without a parent chain the button cannot be positioned, so it stays hidden even
			// though ButtonVisible already reads true.
			if ( this.Parent == null || this.TopLevelControl == null )
				return;
			m_ImgDown = TNSkin.S[m_ImgDownkey];
			m_ImgUp = TNSkin.S[m_ImgUpKey];
			SetButtonLocation();
			m_Button.Visible = true;
			m_Button.Parent = this.TopLevelControl;
			m_Button.BringToFront();
			String tip = m_UpTip;
			if ( m_UpDown == EUpDownType.Down )
			{
				tip = m_DownTip;
			}
			s_Tip.SetToolTip( m_Button, tip );
		}
		void SetButtonLocation()
		{
			// Default, used for position 4 and any other value: bottom-right corner, 16 pixels in
			// from the right edge. With Right 400 and the default 74-pixel width, X is 400 - 74 -
			// 16 = 310.
			Point pt = new Point( Right - m_Button.Width -16, Bottom - m_Button.Height );
			switch ( m_Position )
			{
				case 1:
					pt = new Point( 0, 0 );
					break;
				case 2:
					pt = new Point( Right - m_Button.Width-16, 0 );
					break;
				case 3:
					pt = new Point( 0, Bottom - m_Button.Height );
					break;
			}
			// PointToScreen adds each control's client origin to the same point, so the difference
			// of the two results is the offset from the parent's client area to the top-level
			// client area. This turns pt from parent coordinates, where Right and Bottom are
			// measured, into coordinates of the button's new parent.
			Point offset = Parent.PointToScreen( Parent.Location );
			Point offset2 = TopLevelControl.PointToScreen( Parent.Location );
			pt.Offset( offset.X - offset2.X, offset.Y - offset2.Y );

			m_Button.Location = pt;
		}
		void CloseButton()
		{
			m_Button.Parent = null;
			m_Button.Visible = false;
		}
		void m_Button_Paint( object sender, PaintEventArgs e )
		{
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			// The image is drawn unscaled at the top-left; nothing is drawn for a state whose
			// image is null.
			switch ( m_UpDown )
			{
				case EUpDownType.Down:
					if ( m_ImgDown != null )
					{
						e.Graphics.DrawImage( m_ImgDown, new Point( 0, 0 ) );
					}
					break;
				case EUpDownType.Up:
					if ( m_ImgUp != null )
					{
						e.Graphics.DrawImage( m_ImgUp, new Point( 0, 0 ) );
					}
					break;
			}

		}
		#endregion

		protected override void OnSizeChanged( EventArgs e )
		{
			base.OnSizeChanged( e );
			// Keeps the button following this control while it is shown; a change to Position
			// alone does not move it.
			if ( this.Parent == null || !m_ButtonVisible || this.TopLevelControl == null )
				return;
			SetButtonLocation();
		}

	}
}
