// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// A caption with nothing else, made by Shape.CreateForText.
    /// </summary>
    [Serializable]
    internal sealed class TextShape : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(TextShape), null, "Text", new Size(100, 20));

        public override ShapeAttributes Attributes => DefaultAttributes;
    }
}
