// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.ComponentModel;
using System.Drawing;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// Base of the option sets that carry a colour.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class ShapeOptions
    {
        public Color PrimaryColor { get; set; } = Color.Black;

        internal T Clone<T>() where T : ShapeOptions
        {
            return (T)MemberwiseClone();
        }
    }

    /// <summary>
    /// The outline of a shape, drawn inside its rectangle.
    /// </summary>
    [Serializable]
    public class BorderOptions : ShapeOptions
    {
        /// <summary>
        /// Pen width in pixels; 0 draws no border.
        /// </summary>
        public int Width { get; set; } = 1;

        /// <summary>
        /// Creates a solid pen of PrimaryColor and Width, hands it to the callback and disposes it.
        /// </summary>
        public void UseSolidPen(Action<Pen> callback)
        {
            using (var pen = new Pen(PrimaryColor, Width))
            {
                callback(pen);
            }
        }
    }

    /// <summary>
    /// The background of a shape, a blend from PrimaryColor to SecondaryColor.
    /// </summary>
    [Serializable]
    public class FillOptions : ShapeOptions
    {
        public FillOptions()
        {
            PrimaryColor = Color.White;
        }

        public FillTypes FillType { get; set; }

        public Color SecondaryColor { get; set; } = Color.LightGray;
    }
}
