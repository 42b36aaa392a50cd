// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System.Drawing;
using System.Windows.Forms;

namespace CalvoRio.Drawing.Extensions
{
    /// <summary>
    /// Text measuring with a font.
    /// </summary>
    public static class FontExtension
    {
        /// <summary>
        /// The size of a single line of text in this font, in pixels.
        /// </summary>
        public static Size Measure(this Font font, string text)
        {
            return TextRenderer.MeasureText(text, font);
        }
    }
}
