/*
 * Underlined label whose text colour follows the mouse buttons and whose cursor follows hovering.
 * Every colour change goes through ForeColor: MouseDown applies ColorMouseDown, while MouseUp and
 * the NormalForeColor setter apply NormalForeColor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// Link-style label: NormalForeColor text, ColorMouseDown while a mouse button is down, hand
    /// cursor while hovered when IsLink.
    /// </summary>
    public class TNLabel : Label
    {
        private IContainer components;
        private Color m_NormalForeColor = Color.Blue;
        private Color m_ColorMouseDown = Color.Red;
        private bool m_IsLink = true;

        public Color ColorMouseDown
        {
            get { return m_ColorMouseDown; }
            // A new press colour only shows at the next MouseDown, and a label already held down
            // keeps its old colour.
            set { m_ColorMouseDown = value; }
        }

        public bool IsLink
        {
            get { return m_IsLink; }
            set { m_IsLink = value; }
        }

        public Color NormalForeColor
        {
            get { return m_NormalForeColor; }
            set
            {
                m_NormalForeColor = value;
                // Writing ForeColor at once means that setting this while a button is held ends
                // the press colour early.
                ForeColor = value;
            }
        }

        public TNLabel()
        {
            InitializeComponent();
            AutoSize = true;
            Font = new Font("微软雅黑", 9.0f, FontStyle.Underline, GraphicsUnit.Point, ((Byte) (0x86)));
            // Set directly rather than through NormalForeColor, and it matches the blue default of
            // m_NormalForeColor.
            ForeColor = Color.Blue;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ForeColor = ColorMouseDown;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // MouseUp always restores NormalForeColor, wherever the button is released.
            ForeColor = NormalForeColor;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (IsLink)
            {
                Cursor = Cursors.Hand;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Runs even when IsLink is false, so a Cursor set from outside becomes Default after
            // the first hover.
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
