/*
 * Extends SplitContainer with a grip mark. Each paint fills a band MarkWidth pixels long, centred
 * along the control, in m_MarkBackgroundColor, and draws two rows of 2-pixel black squares along
 * its edges. The minimum size is held at 50 by 50, and the splitter is 6 pixels wide.
 */
using System;



using System.Windows.Forms;

using System.ComponentModel;

using System.Drawing;

namespace ZenvaNia.Common.TNControl
{
    public class TNSplitContainer:SplitContainer
    {
		#region 标签属性
		int m_MarkWidth = 52;
		Rectangle m_Rect = new Rectangle();
		public int MarkWidth
		{
			get { return m_MarkWidth; }
			set {
				m_MarkWidth = value;
				// Values under 10 are raised to 10.
				if ( m_MarkWidth < 10 )
				{
					m_MarkWidth = 10;
				}
				else if ( m_MarkWidth > 100 )
				{
					m_MarkWidth = 40;
				}
			}
		}
		/// <summary>
		/// Public field read directly by OnPaint; changing it does not repaint by itself.
		/// </summary>
		public Color m_MarkBackgroundColor = Color.AliceBlue;
		#endregion
		
				
		public TNSplitContainer()
		{
			InitializeComponent();
			this.MinimumSize = new Size( 50, 50 );
			this.SplitterWidth = 6;
		}
		#region InitializeComponent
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
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
		#region Override
		public override Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
				var v = value;
				// Each dimension is raised separately, so 30 by 80 becomes 50 by 80.
				if ( v.Width < 50 )
				{
					v.Width = 50;
				}
				if ( v.Height < 50 )
				{
					v.Height = 50;
				}
				base.MinimumSize = v;
			}
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			const int MiniWidth = 8;
			const int height = 2;
			// Squares repeat every 10 pixels (8 gap plus 2 size), with half the array for each
			// edge of the band. With MarkWidth 52 the length is (52 / 10 + 1) * 2 = 12, six per
			// edge at offsets 0 to 50.
			Rectangle[] rect = new Rectangle[ ( m_MarkWidth / ( MiniWidth + height ) + 1 ) * 2 ];

			switch ( Orientation )
			{
				case Orientation.Vertical:	//绘制水平矩形
					// The band is centred along the control. For a control height of 400 and
					// MarkWidth 52 it starts at Y = (400-52)/2 = 174.
					m_Rect = new Rectangle( new Point( ClientRectangle.X, ( ClientRectangle.Height - m_MarkWidth ) / 2 ), new Size( ClientRectangle.Width, m_MarkWidth ) );
					for ( int i = 0; i < rect.Length / 2; i++ )
					{
						// Left and right squares share one Y; the second half of the array holds
						// the right edge.
						rect[ i ] = new Rectangle( m_Rect.Left, m_Rect.Y + i * ( MiniWidth + height ), height, height );
						rect[ i + rect.Length / 2 ] = new Rectangle( m_Rect.Right - height, m_Rect.Y + i * ( MiniWidth + height ), height, height );
					}
					break;
				case Orientation.Horizontal:
					// Here the band spans the full height and is centred horizontally: a width of
					// 300 with MarkWidth 52 puts it at X = 124, with the squares along its top and
					// bottom edges.
					m_Rect = new Rectangle( new Point( ( ClientRectangle.Width - m_MarkWidth ) / 2, ClientRectangle.Y ), new Size( m_MarkWidth, ClientRectangle.Height ) );
					for ( int i = 0; i < rect.Length / 2; i++ )
					{
						rect[ i ] = new Rectangle( m_Rect.Left + i * ( MiniWidth + height ), m_Rect.Top, height, height );
						rect[ i + rect.Length / 2 ] = new Rectangle( m_Rect.Left + i * ( MiniWidth + height ), m_Rect.Bottom - height, height, height );
					}
					break;
			}
			e.Graphics.FillRectangle( new SolidBrush( m_MarkBackgroundColor ), m_Rect );
			e.Graphics.FillRectangles( new SolidBrush( Color.Black ), rect );
		}

		protected override void OnMouseEnter( EventArgs e )
		{
			base.OnMouseEnter( e );
			// Repaint on hover and on resize so the band is recomputed from the current size.
			this.Invalidate();
		}
        #endregion
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.Invalidate();
		}
	}
}
