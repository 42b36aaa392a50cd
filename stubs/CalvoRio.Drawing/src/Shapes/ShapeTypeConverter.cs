// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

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
