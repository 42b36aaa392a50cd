// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// A button with an icon at the left and a caption.
    /// </summary>
    [Serializable]
    public class StandardButton : Button
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(StandardButton), "Buttons", "Standard Button", new Size(104, 28),
            fillOptions: new FillOptions { PrimaryColor = Color.White, SecondaryColor = Color.Gainsboro });

        public StandardButton()
        {
            ImageOptions = new ImageOptions();
        }

        public override ShapeAttributes Attributes => DefaultAttributes;
    }
}
