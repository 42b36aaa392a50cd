// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// Unfilled text from the top left, wrapped to its width.
    /// </summary>
    [Serializable]
    public class InformationLabel : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(InformationLabel), "Labels", "Information Label", new Size(380, 40));

        public InformationLabel()
        {
            TextOptions = new TextOptions { Alignment = ContentAlignment.TopLeft };
        }

        public override ShapeAttributes Attributes => DefaultAttributes;
    }
}
