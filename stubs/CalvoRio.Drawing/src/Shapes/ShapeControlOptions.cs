// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// How a shape type behaves in a designer.
    /// </summary>
    [Flags]
    public enum ShapeControlOptions : int
    {
        None = 0,

        /// <summary>Resizing by one edge keeps the aspect ratio.</summary>
        KeepAspect = 1,
    }
}
