// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// A filled, bordered background for other controls; its text is kept but not drawn.
    /// </summary>
    [Serializable]
    public class Panel : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(Panel), "Panels", "Panel", new Size(320, 192),
            fillOptions: new FillOptions { PrimaryColor = Color.White, SecondaryColor = Color.FromArgb(222, 230, 242) });

        public Panel()
        {
            TextOptions = new TextOptions();
            BorderOptions = new BorderOptions { PrimaryColor = Color.Gray };
        }

        public override ShapeAttributes Attributes => DefaultAttributes;

        protected override bool DrawsText => false;
    }
}
