using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Base.TNControl
{
    /// <summary>
    /// Link-style label: blue underlined text, red while a mouse button is down, hand cursor while
    /// hovered.
    /// </summary>
    public class TNLabel : Label
    {
        private IContainer components;

        public TNLabel()
        {
            InitializeComponent();
            AutoSize = true;
            Font = new Font("微软雅黑", 9.0f, FontStyle.Underline, GraphicsUnit.Point, ((Byte) (0x86)));
            ForeColor = Color.Blue;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ForeColor = Color.Red;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // MouseUp always restores blue, wherever the button is released.
            ForeColor = Color.Blue;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Cursor = Cursors.Default;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
