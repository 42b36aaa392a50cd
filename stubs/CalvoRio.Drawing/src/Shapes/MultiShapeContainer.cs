// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// A design: a background holding a flat list of shapes in the same coordinates, drawn in list
    /// order (later on top). A shape's children are the later shapes lying inside its rectangle.
    /// </summary>
    [Serializable]
    public class MultiShapeContainer : Shape
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(MultiShapeContainer), null, "Design", new Size(800, 480),
            fillOptions: new FillOptions { PrimaryColor = Color.White, SecondaryColor = Color.White });

        public override ShapeAttributes Attributes => DefaultAttributes;

        /// <summary>
        /// The shapes, in render order.
        /// </summary>
        [Browsable(false)]
        public List<Shape> Shapes { get; set; } = new List<Shape>();

        public void Clear()
        {
            Shapes.Clear();
        }

        /// <summary>
        /// Calls back with every shape, hidden ones included, until the callback returns false.
        /// </summary>
        public void EnumChildren(Func<Shape, bool> callback)
        {
            foreach (var shape in Shapes.ToArray())
            {
                if (!callback(shape))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Calls back with the children of parent until the callback returns false. The callback
        /// may remove shapes from the list.
        /// </summary>
        public void EnumChildren(Shape parent, Func<Shape, bool> callback, bool includeInvisible = true)
        {
            var index = Shapes.IndexOf(parent);
            if (index < 0)
            {
                return;
            }

            var later = Shapes.GetRange(index + 1, Shapes.Count - index - 1);
            foreach (var shape in later)
            {
                if ((includeInvisible || shape.Visible) && parent.Rectangle.Contains(shape.Rectangle))
                {
                    if (!callback(shape))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The topmost visible shape at the point, or null.
        /// </summary>
        public Shape FindChildAt(Point point)
        {
            for (var i = Shapes.Count - 1; i >= 0; i--)
            {
                var shape = Shapes[i];
                if (shape.Visible && shape.Rectangle.Contains(point))
                {
                    return shape;
                }
            }

            return null;
        }

        /// <summary>
        /// The visible shapes lying inside the rectangle, in list order; null when there are none.
        /// </summary>
        public Shape[] FindChildrenIn(Rectangle rectangle)
        {
            var result = Shapes.FindAll(shape => shape.Visible && rectangle.Contains(shape.Rectangle));
            return result.Count > 0 ? result.ToArray() : null;
        }

        /// <summary>
        /// Draws the background, then every visible shape in list order.
        /// </summary>
        protected override void Draw(Graphics g, GraphicsPath outline)
        {
            base.Draw(g, outline);

            foreach (var shape in Shapes.ToArray())
            {
                if (shape.Visible)
                {
                    shape.Render(g);
                }
            }
        }
    }
}
