// Stand-in for the outside library L2.CommonControls: BaseControl, a double-buffered control that paints optional borders.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace L2.CommonControls
{
    /// <summary>A double-buffered control that can paint borders on any of its four edges.</summary>
    public class BaseControl : Control
    {
        /// <summary>The edges on which a border is painted.</summary>
        [Flags]
        public enum EBorders
        {
            EBorderNone = 0,
            EBorderLeft = 1,
            EBorderTop = 2,
            EBorderRight = 4,
            EBorderBottom = 8
        }

        private Color _borderColor = Color.Gray;
        private EBorders _bordersToPaint = EBorders.EBorderNone;
        private uint _borderThickness;

        /// <summary>Creates the control with double buffering switched on.</summary>
        public BaseControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>The colour of the borders.</summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        /// <summary>Which edges get a border.</summary>
        public EBorders BordersToPaint
        {
            get { return _bordersToPaint; }
            set { _bordersToPaint = value; Invalidate(); }
        }

        /// <summary>The border width in pixels; 0 draws nothing.</summary>
        public uint BorderThickness
        {
            get { return _borderThickness; }
            set { _borderThickness = value; Invalidate(); }
        }

        /// <summary>Paints the borders, then raises Paint.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            PaintBorders(e.Graphics);
            base.OnPaint(e);
        }

        private void PaintBorders(Graphics g)
        {
            int t = (int)Math.Min(_borderThickness, 10000u);
            if (t == 0 || _bordersToPaint == EBorders.EBorderNone)
            {
                return;
            }

            Rectangle r = ClientRectangle;
            using (var brush = new SolidBrush(_borderColor))
            {
                if ((_bordersToPaint & EBorders.EBorderLeft) != 0)
                {
                    g.FillRectangle(brush, r.Left, r.Top, t, r.Height);
                }
                if ((_bordersToPaint & EBorders.EBorderTop) != 0)
                {
                    g.FillRectangle(brush, r.Left, r.Top, r.Width, t);
                }
                if ((_bordersToPaint & EBorders.EBorderRight) != 0)
                {
                    g.FillRectangle(brush, r.Right - t, r.Top, t, r.Height);
                }
                if ((_bordersToPaint & EBorders.EBorderBottom) != 0)
                {
                    g.FillRectangle(brush, r.Left, r.Bottom - t, r.Width, t);
                }
            }
        }
    }
}
