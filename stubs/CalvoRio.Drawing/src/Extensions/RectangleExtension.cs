// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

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
            return new Rectangle(
                Place(Horizontal(alignment), container.Left, container.Width, r.Width),
                Place(Vertical(alignment), container.Top, container.Height, r.Height),
                r.Width,
                r.Height);
        }

        /// <summary>
        /// The horizontal part of an alignment: Near for the left column, Far for the right one.
        /// </summary>
        internal static StringAlignment Horizontal(ContentAlignment alignment) =>
            Part(alignment, ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft,
                ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight);

        /// <summary>
        /// The vertical part of an alignment: Near for the top row, Far for the bottom one.
        /// </summary>
        internal static StringAlignment Vertical(ContentAlignment alignment) =>
            Part(alignment, ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight,
                ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight);

        private static StringAlignment Part(ContentAlignment alignment, ContentAlignment near, ContentAlignment far) =>
            (alignment & near) != 0 ? StringAlignment.Near : (alignment & far) != 0 ? StringAlignment.Far : StringAlignment.Center;

        private static int Place(StringAlignment part, int start, int room, int size) =>
            part == StringAlignment.Near ? start : part == StringAlignment.Far ? start + room - size : start + (room - size) / 2;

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
