// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// A filled label with a bold caption, used for headers.
    /// </summary>
    [Serializable]
    public class LargeLabel : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(LargeLabel), "Labels", "Large Label", new Size(190, 24),
            fillOptions: new FillOptions { PrimaryColor = Color.FromArgb(226, 234, 246), SecondaryColor = Color.FromArgb(186, 202, 226) });

        private static readonly Font BoldFont = new Font(ShapeAttributes.Font, FontStyle.Bold);

        public LargeLabel()
        {
            TextOptions = new TextOptions { Font = BoldFont, Alignment = ContentAlignment.MiddleLeft };
        }

        public override ShapeAttributes Attributes => DefaultAttributes;
    }
}
