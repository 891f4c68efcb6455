/*
 * Shows a grid picker for inserting a table: moving the pointer over the panel maps it to a cell
 * stored in mPoSelected, repaints the grid with every cell from the top-left corner through that
 * cell highlighted, and puts the rows x columns count in the title. A left click builds a TNTable
 * from the selection and the width controls, passes it to InsertTableEvent handlers, and closes
 * the form. The form also closes when it loses focus or when Escape is pressed, so it acts like a
 * dropdown. Set PoLocation before showing the form, because Load moves the form there.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenvaNia.HtmlEditor
{
    public partial class FrmSelectTable : Form
    {
        /// <summary>
        /// Cell edge and gap in pixels; with 10 by 8 cells the grid is 182 by 146 pixels, the same
        /// as the panel's size.
        /// </summary>
        private  int mSize = 16;
        private  int mSpaceSize = 2;
        private  int mXNums = 10;
        private  int mYNums = 8;
        Color mColNormal = Color.Black;
        Color mColSelected = Color.Tomato;
        /// <summary>
        /// (-1, -1) means no cell is selected; X is the zero-based column and Y is the zero-based
        /// row.
        /// </summary>
        Point mPoSelected = new Point(-1, -1);
        public Point PoLocation;

        #region 事件

        public event Action<TNTable> InsertTableEvent;

        #endregion

        /// <summary>
        /// 表格属性
        /// </summary>
        private TNTable Table
        {
            // A new table is built on each read; a selection of (2, 4) gives 5 rows and 3 columns.
            get
            {
                TNTable mTable = new TNTable(true);
                mTable.TableRows = mPoSelected.Y + 1;
                mTable.TableColumns = mPoSelected.X + 1;
                mTable.TableWidth = (int)numericTableWidth.Value;
                if (rbtnWidthPercent.Checked)
                {
                    mTable.TableWidthMeasurement = MeasurementOption.Percent;
                }
                else
                {
                    mTable.TableWidthMeasurement = MeasurementOption.Pixel;
                }
                return mTable;
            }
        }

        public FrmSelectTable()
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// 设置表格行列数
        /// </summary>
        void SetLblTableNum()
        {
            if (mPoSelected.X >= 0 && mPoSelected.Y >= 0)
            {
                this.Text = string.Format("单击：插入 {0} x {1} 表格", mPoSelected.Y + 1, mPoSelected.X + 1);
            }
            else
            {
                this.Text = "插入表格";
            }
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        private void pnlTables_MouseMove(object sender, MouseEventArgs e)
        {
            pnlTables.SuspendLayout();
            Point newPoint = new Point();
            // The pointer is still in the top or left margin, before the first cell, so nothing is
            // selected.
            if (e.X < mSpaceSize || e.Y < mSpaceSize)
            {
                newPoint = new Point(-1, -1);
            }
            else
            {
                // Each cell plus its gap is 18 pixels, so e.X = 40 gives (40 - 2) / 18 = 2, the
                // third column; because the panel matches the grid size, indices stay within 0..9
                // and 0..7.
                newPoint = new Point((e.X - mSpaceSize) / (mSize + mSpaceSize), (e.Y - mSpaceSize) / (mSize + mSpaceSize));
            }
            // The grid is repainted and the title changed only when the pointer enters a different
            // cell, not on every move.
            if (!newPoint.Equals(mPoSelected))
            {
                mPoSelected = newPoint;
                pnlTables.Invalidate();
                SetLblTableNum();
            }
            pnlTables.ResumeLayout();
        }

        /// <summary>
        /// 面板绘图事件
        /// </summary>
        private void pnlTables_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                // The grid is drawn on an off-screen bitmap and copied to the panel in one call.
                Bitmap bitmap = new Bitmap(mSize * mXNums + mSpaceSize * (mXNums + 1), mSize * mYNums + mSpaceSize * (mYNums + 1));
                using (Graphics g2 = Graphics.FromImage(bitmap))
                {
                    for (int i = 0; i < mXNums; i++)
                    {
                        for (int j = 0; j < mYNums; j++)
                        {
                            Point tPoint = new Point(mSpaceSize + (mSpaceSize + mSize) * i, mSpaceSize + (mSpaceSize + mSize) * j);
                            Color tColor = Color.Empty;
                            // While the selection is (-1, -1), no cell meets this test, so the
                            // whole grid is drawn in the normal color.
                            if (i >= 0 && i <= mPoSelected.X && j >= 0 && j <= mPoSelected.Y)
                            {
                                tColor = mColSelected;
                            }
                            else
                            {
                                tColor = mColNormal;
                            }
                            g2.DrawRectangle(new Pen(tColor), new Rectangle(tPoint, new Size(mSize, mSize)));
                        }
                    }
                }
                e.Graphics.DrawImage(bitmap, new Point(0, 0));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 创建表格
        /// </summary>
        private void pnlTables_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks in the margin, where no cell is selected, are ignored; the form closes even
            // if no handler is attached.
            if (e.Button == MouseButtons.Left && !mPoSelected.Equals(new Point(-1, -1)))
            {
                if (this.InsertTableEvent != null)
                {
                    this.InsertTableEvent(this.Table);
                }
                this.Close();
            }
        }

        /// <summary>
        /// 鼠标移开事件
        /// </summary>
        private void pnlTables_MouseLeave(object sender, EventArgs e)
        {
            // Clears the selection when the pointer leaves, so no cells stay highlighted and the
            // title returns to its default.
            if (!mPoSelected.Equals(new Point(-1, -1)))
            {
                mPoSelected = new Point(-1, -1);
                pnlTables.Invalidate();
                SetLblTableNum();
            }
        }

        /// <summary>
        /// 宽度单位改变事件
        /// </summary>
        private void rbtnWidthPixel_CheckedChanged(object sender, EventArgs e)
        {
            // Only the pixel button is wired to this handler, but since both buttons share a panel
            // it also runs when the percent button takes the check. Maximum is set before Value so
            // that the new value, such as 600, lies within the range.
            if (((RadioButton)sender).Checked)
            {
                numericTableWidth.Maximum = 2500;
                numericTableWidth.Value = 600;
            }
            else
            {
                numericTableWidth.Maximum = 100;
                numericTableWidth.Value = 100;
            }
        }

        private void FrmSelectTable_Deactivate(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmSelectTable_Load(object sender, EventArgs e)
        {
            this.Location = this.PoLocation;
        }

        private void FrmSelectTable_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character code 27 is Escape.
            if (e.KeyChar == (char)27)
            {
                this.Close();
            }
        }
    }
}
