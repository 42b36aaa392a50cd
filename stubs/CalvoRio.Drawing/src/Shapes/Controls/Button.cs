// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// A small clickable button with a caption, a fill and a border; it shows hover and focus.
    /// </summary>
    [Serializable]
    public class Button : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(Button), "Buttons", "Button", new Size(24, 24),
            options: ShapeControlOptions.KeepAspect,
            fillOptions: new FillOptions { PrimaryColor = Color.White, SecondaryColor = Color.Gainsboro });

        public Button()
        {
            TextOptions = new TextOptions();
            BorderOptions = new BorderOptions { PrimaryColor = Color.Gray };
        }

        public override ShapeAttributes Attributes => DefaultAttributes;

        protected override bool IsInteractive => true;
    }
}
