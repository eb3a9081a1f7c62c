// Stand-in for the outside library L2.CommonControls: SectionControl, a gradient section header bar with a title.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace L2.CommonControls
{
    /// <summary>A section header bar: gradient top half, flat bottom half and a left-aligned title.</summary>
    public class SectionControl : BaseControl
    {
        /// <summary>The expand state of the section.</summary>
        [Flags]
        public enum State
        {
            NORMAL = 1,
            CONTRACTED = 2,
            EXPANDED = 4
        }

        /// <summary>Where the title image is drawn.</summary>
        public enum ETitleImagePlacement
        {
            EImageOnLeft,
            EImageOnRight
        }

        private const int Gap = 4;

        private Color _colourOfBottomHalf = Color.FromArgb(34, 34, 34);
        private Color _colourOfTopHalfTopGradient = Color.FromArgb(34, 34, 34);
        private Color _colourOfTopHalfBottomGradient = Color.FromArgb(78, 78, 78);
        private string _title = "";
        private Color _titleColour = Color.White;
        private Font _titleFont;

        /// <summary>Fill colour of the bottom half.</summary>
        public Color ColourOfBottomHalf
        {
            get { return _colourOfBottomHalf; }
            set { _colourOfBottomHalf = value; Invalidate(); }
        }

        /// <summary>Gradient colour at the bottom of the top half.</summary>
        public Color ColourOfTopHalfBottomGradient
        {
            get { return _colourOfTopHalfBottomGradient; }
            set { _colourOfTopHalfBottomGradient = value; Invalidate(); }
        }

        /// <summary>Gradient colour at the top of the top half.</summary>
        public Color ColourOfTopHalfTopGradient
        {
            get { return _colourOfTopHalfTopGradient; }
            set { _colourOfTopHalfTopGradient = value; Invalidate(); }
        }

        /// <summary>The expand state.</summary>
        public State ExpandState { get; set; }

        /// <summary>Whether the bar lightens while the mouse is over it.</summary>
        public bool HighlightEnabled { get; set; }

        /// <summary>Whether the expand arrow is drawn.</summary>
        public bool ShowArrow { get; set; }

        /// <summary>The left-aligned title text.</summary>
        public string Title
        {
            get { return _title; }
            set { _title = value ?? ""; Invalidate(); }
        }

        /// <summary>The centred title text.</summary>
        public string TitleCenter { get; set; }

        /// <summary>Colour of the centred title.</summary>
        public Color TitleCenterColor { get; set; }

        /// <summary>Colour of the left-aligned title.</summary>
        public Color TitleColour
        {
            get { return _titleColour; }
            set { _titleColour = value; Invalidate(); }
        }

        /// <summary>Font of the title; falls back to Font.</summary>
        public Font TitleFont
        {
            get { return _titleFont ?? Font; }
            set { _titleFont = value; Invalidate(); }
        }

        /// <summary>Image drawn beside the title.</summary>
        public Image TitleImage { get; set; }

        /// <summary>Which side the title image is drawn on.</summary>
        public ETitleImagePlacement TitleImagePlacement { get; set; }

        /// <summary>Paints the bar and the title.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            if (w > 0 && h > 0)
            {
                PaintBar(g, w, h);
                PaintTitle(g, w, h);
            }
            base.OnPaint(e);
        }

        private void PaintBar(Graphics g, int w, int h)
        {
            int top = h / 2;
            if (top > 0)
            {
                // The brush is one pixel taller on each side so GDI+ does not wrap colours at the edges.
                using (var brush = new LinearGradientBrush(new Rectangle(0, -1, w, top + 2),
                    _colourOfTopHalfTopGradient, _colourOfTopHalfBottomGradient, LinearGradientMode.Vertical))
                {
                    g.FillRectangle(brush, 0, 0, w, top);
                }
            }
            using (var brush = new SolidBrush(_colourOfBottomHalf))
            {
                g.FillRectangle(brush, 0, top, w, h - top);
            }
        }

        private void PaintTitle(Graphics g, int w, int h)
        {
            if (_title.Length == 0 || w <= 2 * Gap)
            {
                return;
            }
            using (var brush = new SolidBrush(_titleColour))
            using (var format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                g.DrawString(_title, TitleFont, brush, new RectangleF(Gap, 0, w - 2 * Gap, h), format);
            }
        }
    }
}
