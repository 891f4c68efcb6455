/*
 * Builds a clickable breadcrumb label for a category, search text, tag or project, and keeps that
 * data with its line type in the control's Tag as a TNHistory. Callers get new items only through
 * CreateItem, because the constructor is private, and they refresh existing items with
 * UpdateLineItem. Both routes go through SetData, which picks the text, measures it with the
 * control's font, shortens long text and adds a tooltip, and sets the width from the measured
 * text. OnPaint draws Text itself, so the colour changes on mouse down and up and the underline on
 * hover are what show the pressed and hover states.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 路线图Item
    /// </summary>
    public partial class TNLineItem : UserControl
    {
        private const int MAXWIDTH = 220;   //Label显示最长长度

        private const int MAXLEN = 15;   //超过15个字以工程名字显示

        private const int MINLEN = 10;  //显示缩略名称的最长名字
        
        private const int W = 3;//每一项离右边的距离

        /// <summary>
        /// Private so that every item is built by CreateItem and always has its Tag and text set.
        /// </summary>
        private TNLineItem()
        {
            InitializeComponent();

            // This blue is the normal colour, and OnMouseUp sets the same value back after the red
            // pressed state.
            ForeColor = Color.FromArgb(0, 153, 224);
        }

        /// <summary>
        /// 生成路线
        /// </summary>
        /// <param name="data">当前工作信息(分类，搜索，标签，工程){string, Entity.TNDataCategory, Entity.TNDataTag, Entity.TNDataProject}</param>
        /// <param name="type">路线类型</param>
        /// <returns>路线控件</returns>
        public static TNLineItem CreateItem(object data, ELineType type, Entity.TNDataProject project = null) {
            TNLineItem item = new TNLineItem();
            SetData(data, type, project, item);
            return item;
        }

        /// <summary>
        /// 更新路线数据
        /// </summary>
        public void UpdateLineItem(object data, ELineType type, Entity.TNDataProject project = null) {
            // SetData measures the text again and resizes this control, so it also updates the
            // width.
            SetData(data, type, project, this);
            Invalidate(); //会重绘控件
        }

        /// <summary>
        /// 绘制路径
        /// </summary>
        /// <param name="data">要绑定的数据</param>
        /// <param name="type">路径类型</param>
        /// <param name="item">路径控件</param>
        private static void SetData(object data, ELineType type, Entity.TNDataProject project, TNLineItem item) {
            if (data == null) {//参数判断
              throw new ArgumentNullException("data is null");    
            }
         
            // The height is fixed at 27, and the width set here is replaced at the end of this
            // method by the measured text width.
            item.Size = new Size(160, 27);
            item.Tag = new Entity.TNHistory(data, type, project);//路径的数据
            // If data is none of the types below, the text stays empty and only ">" may be added.
            item.Text = "";
            if (data is TNDataCategory) {
                item.Text = (data as TNDataCategory).CatName;
            } else if (data is string) {
                item.Text = data as string;
            }else if (data is Entity.TNDataTag) {
                item.Text = (data as Entity.TNDataTag).TagName;
            } else if (data is Entity.TNDataProject) {
                item.Text = (data as Entity.TNDataProject).ProjectName;
            }

            if(type==ELineType.Search){
                // For example, a search for "abc" shows as 搜索"abc"的结果 before any shortening.
                item.Text = string.Format("搜索\"{0}\"的结果", item.Text);
            }

            //计算label长度
            using (Graphics grap = item.CreateGraphics()) {
                SizeF sizeF = grap.MeasureString(item.Text, item.Font);
                // Text is shortened only when it is wider than 220 px in the current font.
                if (sizeF.Width > MAXWIDTH) {
                    string temp = item.Text;
                    // For example, a 20-character name keeps its first 15 characters plus "...>",
                    // and the tooltip shows the full text.
                    if (item.Text.Length > MAXLEN) {
                        item.Text = item.Text.Substring(0, MAXLEN);
                        item.Text += "...>";
                        sizeF = grap.MeasureString(item.Text, item.Font);
                        new ToolTip().SetToolTip(item, temp);
                    } else if (sizeF.Width > MAXWIDTH && item.Text.Length > MINLEN) {
                        item.Text = item.Text.Substring(0, MINLEN);
                        item.Text += "...>";
                        sizeF = grap.MeasureString(item.Text, item.Font);
                        new ToolTip().SetToolTip(item, temp);
                    } else {
                        // Wide text of 10 or fewer characters is kept whole, and the width is set
                        // to a fixed 223 px instead of being measured.
                        item.Text += ">";
                        sizeF =new System.Drawing.SizeF(223.0f, 17.0f);
                    }

                } else {
                    // Back items get no trailing ">", and the width is measured after the arrow is
                    // added.
                    if ((item.Tag as Entity.TNHistory).LineType != Entity.ELineType.Back) {
                        item.Text += ">";
                    }
                    sizeF = grap.MeasureString(item.Text, item.Font);
                }
                // The measured float width is cut down to a whole pixel width.
                item.Width = (int)sizeF.Width;

            }

        }

        /// <summary>
        /// 绘制路径
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            Graphics grap = e.Graphics;
            grap.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            using (SolidBrush brush = new SolidBrush(this.ForeColor)) {
                // Draws at the top-left corner in the current ForeColor, so the red pressed colour
                // shows on the next repaint.
                grap.DrawString(Text, this.Font, brush, new PointF(0, 0));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            ForeColor = Color.Red;
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            ForeColor = Color.FromArgb(0, 153, 224);
        }

        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            // Underlining on hover makes the item look like a link; the width measured in SetData
            // is kept.
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9, FontStyle.Underline);
            Cursor = Cursors.Hand;      
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9, FontStyle.Regular);
            Cursor = Cursors.Default;        
        }


    }

    
}
