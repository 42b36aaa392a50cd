// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// The caption of a shape, drawn in PrimaryColor.
    /// </summary>
    [Serializable]
    public class TextOptions : ShapeOptions
    {
        private Font _font = ShapeAttributes.Font;

        /// <summary>
        /// The caption; null or empty draws nothing. Read at every render.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Never null; null assigns the standard font.
        /// </summary>
        public Font Font
        {
            get => _font;
            set => _font = value ?? ShapeAttributes.Font;
        }

        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;

        /// <summary>
        /// Shows an ampersand as an underline under the next letter, as menus do.
        /// </summary>
        public bool AllowHotKeys { get; set; }

        /// <summary>
        /// Moves the caption right by this many pixels.
        /// </summary>
        public int OffsetX { get; set; }

        /// <summary>
        /// The size text takes in the font on g, rounded up to whole pixels.
        /// </summary>
        public static Size Measure(string text, Font font, Graphics g, StringFormat format)
        {
            using (var defaultFormat = new StringFormat())
            {
                return Size.Ceiling(g.MeasureString(text, font ?? ShapeAttributes.Font, PointF.Empty, format ?? defaultFormat));
            }
        }
    }
}
