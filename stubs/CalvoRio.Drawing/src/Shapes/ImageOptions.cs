// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.ComponentModel;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// The icon of a shape: a standard icon, or Image when StandardImage is None.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ImageOptions
    {
        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleLeft;

        /// <summary>
        /// Moves the icon right by this many pixels.
        /// </summary>
        public int OffsetX { get; set; }

        /// <summary>
        /// A built-in icon, sized to the shape; None shows Image instead.
        /// </summary>
        public StandardBitmaps StandardImage { get; set; }

        /// <summary>
        /// Drawn at its own size when StandardImage is None.
        /// </summary>
        public Image Image { get; set; }
    }
}
