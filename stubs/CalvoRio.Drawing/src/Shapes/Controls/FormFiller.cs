// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// The background of a form: fills every pixel of its rectangle.
    /// </summary>
    [Serializable]
    public class FormFiller : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(FormFiller), null, "Form Background", new Size(300, 300),
            fillOptions: new FillOptions { PrimaryColor = Color.FromArgb(246, 248, 252), SecondaryColor = Color.FromArgb(214, 222, 236) });

        public override ShapeAttributes Attributes => DefaultAttributes;

        protected override void Draw(Graphics g, GraphicsPath outline)
        {
            // Without a fill the form still gets a plain background.
            if (FillOptions == null)
            {
                g.FillRectangle(SystemBrushes.Control, Rectangle);
            }

            base.Draw(g, outline);
        }
    }
}
