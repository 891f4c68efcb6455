/*
 * Clips a WinForms control to a rounded rectangle of the given width and height. It sets the
 * control's Region to a GraphicsPath made of four corner arcs, or of plain edges when the radius
 * is zero. A maximized form instead gets its Region cleared, so it keeps its full rectangular
 * shape. The size comes from the caller, not from the control.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZenvaNia.Common.Tools
{
    public class TNRoundTools
    {
        #region 属性
        // 圆角边长，改变此属性并调用Round方法可以改变控件的圆角效果
        private int m_Radius = 10;
        /// <summary>
        /// Negative values are clamped to 0, which selects the square-cornered branch in Round.
        /// </summary>
        public int RoundRadius { set { if (value < 0) m_Radius = 0; else m_Radius = value; }
            get { return m_Radius; } }
        #endregion

        #region 公共方法
        public void Round(Control control, int width, int height)
        {
            GraphicsPath graphicsPath = new GraphicsPath();

            int nX = 0;
            int nY = 0;
            int nWidth = width;
            int nHeight = height;

            int nRaduis = m_Radius;

            if (nRaduis > 0)
            {
                // Each arc's bounding box is nRaduis by nRaduis, so the visible corner radius is
                // half of RoundRadius. For example, width 100, height 50 and radius 10 place the
                // boxes at (0,0), (90,0), (90,40) and (0,40).
                graphicsPath.AddArc(nX, nY, nRaduis, nRaduis, 180, 90);
                graphicsPath.AddArc(nWidth - nRaduis, nY, nRaduis, nRaduis, 270, 90);

                graphicsPath.AddArc(nWidth - nRaduis, nHeight - nRaduis, nRaduis, nRaduis, 0, 90);
                graphicsPath.AddArc(nX, nHeight - nRaduis, nRaduis, nRaduis, 90, 90);
            }
            else //不需要圆角
            {
                // nRaduis is 0 here, so these four lines are simply the edges of the
                // width-by-height rectangle.
                graphicsPath.AddLine(nX + nRaduis, nY, nWidth - nRaduis, nY);
                graphicsPath.AddLine(nWidth, nY + nRaduis, nWidth, nHeight - nRaduis);
                graphicsPath.AddLine(nWidth - nRaduis, nHeight, nX + nRaduis, nHeight);
                graphicsPath.AddLine(nX, nY + nRaduis, nX, nHeight - nRaduis);
            }
            // Closing the figure joins each arc end to the next with a straight side.
            graphicsPath.CloseAllFigures();

            if (control is Form && (control as Form).WindowState == FormWindowState.Maximized)
            {
                control.Region = null;
            }
            else
            {
                control.Region = new Region(graphicsPath);
            }
        }
        #endregion
    }
}
