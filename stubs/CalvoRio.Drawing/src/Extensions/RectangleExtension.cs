// Stand-in for the maker's drawing library, written from its callers in 001 and 004.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Extensions
{
    /// <summary>
    /// Placing, fitting and checking rectangles.
    /// </summary>
    public static class RectangleExtension
    {
        /// <summary>
        /// The size of r placed in container at the alignment; a larger r gets a position left of or
        /// above the container.
        /// </summary>
        public static Rectangle Align(this Rectangle container, Rectangle r, ContentAlignment alignment)
        {
            int x;
            int y;

            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    x = container.Left;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    x = container.Right - r.Width;
                    break;
                default:
                    x = container.Left + (container.Width - r.Width) / 2;
                    break;
            }

            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    y = container.Top;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = container.Bottom - r.Height;
                    break;
                default:
                    y = container.Top + (container.Height - r.Height) / 2;
                    break;
            }

            return new Rectangle(x, y, r.Width, r.Height);
        }

        /// <summary>
        /// The point in the middle of the rectangle.
        /// </summary>
        public static Point Center(this Rectangle r)
        {
            return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        /// <summary>
        /// True when the rectangle has a positive width and height.
        /// </summary>
        public static bool IsValid(this Rectangle r)
        {
            return r.Width > 0 && r.Height > 0;
        }

        /// <summary>
        /// The same area with a non-negative width and height, for a rectangle drawn up or left.
        /// </summary>
        public static Rectangle Normalize(this Rectangle r)
        {
            return Rectangle.FromLTRB(Math.Min(r.Left, r.Right), Math.Min(r.Top, r.Bottom), Math.Max(r.Left, r.Right), Math.Max(r.Top, r.Bottom));
        }

        /// <summary>
        /// r at its location, resized to fit into fitInto keeping its aspect ratio.
        /// </summary>
        public static Rectangle Scale(this Rectangle r, Size fitInto)
        {
            if (!r.IsValid())
            {
                return new Rectangle(r.Location, Size.Empty);
            }

            var factor = Math.Min((double)fitInto.Width / r.Width, (double)fitInto.Height / r.Height);
            return new Rectangle(r.Location, new Size((int)(r.Width * factor), (int)(r.Height * factor)));
        }
    }
}
