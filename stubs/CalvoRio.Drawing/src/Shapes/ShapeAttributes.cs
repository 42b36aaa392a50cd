// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// What a shape type declares about itself: its names, sizes and designer behaviour.
    /// </summary>
    public class ShapeAttributes
    {
        /// <param name="shapeType">The shape type these attributes describe.</param>
        /// <param name="groupName">The menu group a designer lists the type under; null keeps it out of the list.</param>
        /// <param name="shortName">The display name.</param>
        /// <param name="size">The size of a new shape.</param>
        public ShapeAttributes(Type shapeType, string groupName, string shortName, Size size, bool canSize = true, ShapeControlOptions options = ShapeControlOptions.None, FillOptions fillOptions = null)
        {
            ShapeType = shapeType;
            GroupName = groupName;
            ShortName = shortName;
            Size = size;
            CanSize = canSize;
            Options = options;
            FillOptions = fillOptions;
        }

        /// <summary>
        /// The standard font of shapes and forms.
        /// </summary>
        public static Font Font { get; } = new Font(FontFamily.GenericSansSerif, 9f);

        internal Type ShapeType { get; }

        internal string GroupName { get; }

        public string ShortName { get; }

        public Size Size { get; }

        public Size MinimumSize { get; } = new Size(12, 12);

        public Size MaximumSize { get; } = new Size(short.MaxValue, short.MaxValue);

        public bool CanSize { get; }

        public ShapeControlOptions Options { get; }

        /// <summary>
        /// The fill a new shape starts with (a copy); null for none.
        /// </summary>
        public FillOptions FillOptions { get; }

        /// <summary>
        /// A new shape of the type at (0, 0) with the default size.
        /// </summary>
        public Shape CreateShape()
        {
            var shape = (Shape)Activator.CreateInstance(ShapeType);
            shape.Rectangle = new Rectangle(Point.Empty, Size);
            return shape;
        }
    }
}
