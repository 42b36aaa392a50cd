// Stand-in for the maker's drawing library, written from its callers in 001 and 004.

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
