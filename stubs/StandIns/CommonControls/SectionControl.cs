// Stand-in for the outside library L2.CommonControls: SectionControl, a gradient section header bar with a title.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace L2.CommonControls
{
    /// <summary>A section header bar: gradient top half, flat bottom half, title, optional image and arrow.</summary>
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
        private const int ArrowSize = 8;

        private Color _colourOfBottomHalf = Color.FromArgb(34, 34, 34);
        private Color _colourOfTopHalfTopGradient = Color.FromArgb(34, 34, 34);
        private Color _colourOfTopHalfBottomGradient = Color.FromArgb(78, 78, 78);
        private State _expandState = State.CONTRACTED | State.NORMAL;
        private bool _highlightEnabled;
        private bool _showArrow;
        private string _title = "";
        private string _titleCenter = "";
        private Color _titleCenterColor = Color.White;
        private Color _titleColour = Color.White;
        private Font _titleFont;
        private Image _titleImage;
        private ETitleImagePlacement _titleImagePlacement = ETitleImagePlacement.EImageOnLeft;
        private bool _mouseOver;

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

        /// <summary>The expand state; EXPANDED turns the arrow downwards.</summary>
        public State ExpandState
        {
            get { return _expandState; }
            set { _expandState = value; Invalidate(); }
        }

        /// <summary>Whether the bar lightens while the mouse is over it.</summary>
        public bool HighlightEnabled
        {
            get { return _highlightEnabled; }
            set { _highlightEnabled = value; Invalidate(); }
        }

        /// <summary>Whether the expand arrow is drawn at the right edge.</summary>
        public bool ShowArrow
        {
            get { return _showArrow; }
            set { _showArrow = value; Invalidate(); }
        }

        /// <summary>The left-aligned title text.</summary>
        public string Title
        {
            get { return _title; }
            set { _title = value ?? ""; Invalidate(); }
        }

        /// <summary>The centred title text.</summary>
        public string TitleCenter
        {
            get { return _titleCenter; }
            set { _titleCenter = value ?? ""; Invalidate(); }
        }

        /// <summary>Colour of the centred title.</summary>
        public Color TitleCenterColor
        {
            get { return _titleCenterColor; }
            set { _titleCenterColor = value; Invalidate(); }
        }

        /// <summary>Colour of the left-aligned title.</summary>
        public Color TitleColour
        {
            get { return _titleColour; }
            set { _titleColour = value; Invalidate(); }
        }

        /// <summary>Font of both titles; falls back to Font.</summary>
        public Font TitleFont
        {
            get { return _titleFont ?? Font; }
            set { _titleFont = value; Invalidate(); }
        }

        /// <summary>Optional image drawn beside the title.</summary>
        public Image TitleImage
        {
            get { return _titleImage; }
            set { _titleImage = value; Invalidate(); }
        }

        /// <summary>Which side the title image is drawn on.</summary>
        public ETitleImagePlacement TitleImagePlacement
        {
            get { return _titleImagePlacement; }
            set { _titleImagePlacement = value; Invalidate(); }
        }

        /// <summary>Tracks the mouse for highlighting.</summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            _mouseOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        /// <summary>Tracks the mouse for highlighting.</summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            _mouseOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>Paints the bar, image, titles and arrow, then the borders.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            if (w > 0 && h > 0)
            {
                PaintBar(g, w, h);
                PaintContent(g, w, h);
            }
            base.OnPaint(e);
        }

        private void PaintBar(Graphics g, int w, int h)
        {
            bool lit = _highlightEnabled && _mouseOver;
            int top = h / 2;
            if (top > 0)
            {
                Color c1 = lit ? Lighten(_colourOfTopHalfTopGradient) : _colourOfTopHalfTopGradient;
                Color c2 = lit ? Lighten(_colourOfTopHalfBottomGradient) : _colourOfTopHalfBottomGradient;
                // The brush is one pixel taller on each side so GDI+ does not wrap colours at the edges.
                using (var brush = new LinearGradientBrush(new Rectangle(0, -1, w, top + 2), c1, c2, LinearGradientMode.Vertical))
                {
                    g.FillRectangle(brush, 0, 0, w, top);
                }
            }
            using (var brush = new SolidBrush(_colourOfBottomHalf))
            {
                g.FillRectangle(brush, 0, top, w, h - top);
            }
        }

        private void PaintContent(Graphics g, int w, int h)
        {
            int left = Gap;
            int right = w - Gap;
            if (_showArrow)
            {
                PaintArrow(g, right - ArrowSize, h / 2);
                right -= ArrowSize + Gap;
            }
            if (_titleImage != null)
            {
                Size size = _titleImage.Size;
                int maxHeight = Math.Max(1, h - 2);
                if (size.Height > maxHeight)
                {
                    size = new Size(Math.Max(1, size.Width * maxHeight / size.Height), maxHeight);
                }
                bool onLeft = _titleImagePlacement == ETitleImagePlacement.EImageOnLeft;
                int x = onLeft ? left : right - size.Width;
                g.DrawImage(_titleImage, new Rectangle(x, (h - size.Height) / 2, size.Width, size.Height));
                if (onLeft)
                {
                    left += size.Width + Gap;
                }
                else
                {
                    right -= size.Width + Gap;
                }
            }

            using (var format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                if (_title.Length > 0 && right > left)
                {
                    format.Alignment = StringAlignment.Near;
                    using (var brush = new SolidBrush(_titleColour))
                    {
                        g.DrawString(_title, TitleFont, brush, new RectangleF(left, 0, right - left, h), format);
                    }
                }
                if (_titleCenter.Length > 0)
                {
                    format.Alignment = StringAlignment.Center;
                    using (var brush = new SolidBrush(_titleCenterColor))
                    {
                        g.DrawString(_titleCenter, TitleFont, brush, new RectangleF(0, 0, w, h), format);
                    }
                }
            }
        }

        private void PaintArrow(Graphics g, int x, int cy)
        {
            Point[] points;
            if ((_expandState & State.EXPANDED) != 0)
            {
                points = new[] { new Point(x, cy - 2), new Point(x + ArrowSize, cy - 2), new Point(x + ArrowSize / 2, cy + 2) };
            }
            else
            {
                points = new[] { new Point(x + 2, cy - 4), new Point(x + 2, cy + 4), new Point(x + 6, cy) };
            }
            using (var brush = new SolidBrush(ForeColor))
            {
                g.FillPolygon(brush, points);
            }
        }

        private static Color Lighten(Color c)
        {
            const double amount = 0.15;
            return Color.FromArgb(c.A,
                c.R + (int)((255 - c.R) * amount),
                c.G + (int)((255 - c.G) * amount),
                c.B + (int)((255 - c.B) * amount));
        }
    }
}
