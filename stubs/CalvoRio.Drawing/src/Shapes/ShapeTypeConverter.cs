// Stand-in for the maker's drawing library, written from its callers in 001 and 004.

using System.ComponentModel;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// Lets a property grid expand a shape into its properties.
    /// </summary>
    public class ShapeTypeConverter : ExpandableObjectConverter
    {
    }
}
