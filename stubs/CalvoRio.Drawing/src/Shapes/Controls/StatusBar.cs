// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// A filled bar with a caption at the left, drawn like a small label.
    /// </summary>
    [Serializable]
    public class StatusBar : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(StatusBar), "Labels", "Status Bar", new Size(400, 24),
            fillOptions: SmallLabel.DefaultAttributes.FillOptions);

        public StatusBar()
        {
            TextOptions = new TextOptions { Alignment = ContentAlignment.MiddleLeft };
            BorderOptions = new BorderOptions { PrimaryColor = Color.Silver };
        }

        public override ShapeAttributes Attributes => DefaultAttributes;
    }
}
