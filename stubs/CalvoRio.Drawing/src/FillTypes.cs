// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

namespace CalvoRio.Drawing
{
    /// <summary>
    /// How a fill blends its primary colour into its secondary colour.
    /// </summary>
    public enum FillTypes
    {
        /// <summary>Top to bottom.</summary>
        Gradient,

        /// <summary>Left to right.</summary>
        Linear,
    }
}
