// Stand-in for the outside library L2.CommonControls: BaseControl, a double-buffered control with border settings.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace L2.CommonControls
{
    /// <summary>A double-buffered control that holds its border settings; this program sets no border width, so none is painted.</summary>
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

        /// <summary>Creates the control with double buffering switched on.</summary>
        public BaseControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BorderColor = Color.Gray;
        }

        /// <summary>The colour of the borders.</summary>
        public Color BorderColor { get; set; }

        /// <summary>Which edges get a border.</summary>
        public EBorders BordersToPaint { get; set; }

        /// <summary>The border width in pixels.</summary>
        public uint BorderThickness { get; set; }
    }
}
