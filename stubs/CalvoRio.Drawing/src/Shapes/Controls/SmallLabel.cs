// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// A filled label with a plain caption.
    /// </summary>
    [Serializable]
    public class SmallLabel : Shape
    {
        public SmallLabel()
        {
            TextOptions = new TextOptions { Alignment = ContentAlignment.MiddleLeft };
        }

        /// <summary>
        /// The attributes of every small label; its fill is the label's background.
        /// </summary>
        public static ShapeAttributes DefaultAttributes { get; } = new ShapeAttributes(typeof(SmallLabel), "Labels", "Small Label", new Size(120, 20),
            fillOptions: new FillOptions { PrimaryColor = Color.FromArgb(238, 242, 248), SecondaryColor = Color.FromArgb(214, 222, 234) });

        public override ShapeAttributes Attributes => DefaultAttributes;
    }
}
