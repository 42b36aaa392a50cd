// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace CalvoRio.Drawing.Shapes.Controls
{
    /// <summary>
    /// Stands in for a shape whose type could not be loaded: it keeps the shape's rectangle and
    /// shows that the shape is missing. Loads from the data of any type, ignoring what it does
    /// not know.
    /// </summary>
    [Serializable]
    public class MissingLabel : Shape, ISerializable
    {
        private static readonly ShapeAttributes DefaultAttributes = new ShapeAttributes(typeof(MissingLabel), null, "Missing Shape", new Size(120, 24));

        public MissingLabel()
        {
            TextOptions = new TextOptions { Text = "Missing shape", PrimaryColor = Color.DarkRed };
            BorderOptions = new BorderOptions { PrimaryColor = Color.Red };
        }

        /// <summary>
        /// Takes the rectangle and visibility from whatever members the data has.
        /// </summary>
        protected MissingLabel(SerializationInfo info, StreamingContext context) : this()
        {
            foreach (var entry in info)
            {
                if (entry.Value is Rectangle rectangle && entry.Name.IndexOf("Rectangle", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Rectangle = rectangle;
                }
                else if (entry.Value is bool visible && entry.Name.IndexOf("Visible", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Visible = visible;
                }
            }
        }

        public override ShapeAttributes Attributes => DefaultAttributes;

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Rectangle", Rectangle);
            info.AddValue("Visible", Visible);
        }
    }
}
