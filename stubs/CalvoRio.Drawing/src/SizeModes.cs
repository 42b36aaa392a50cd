// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;

namespace CalvoRio.Drawing
{
    /// <summary>
    /// The edges a resize moves; corners combine two of them. Up and Down are the same values as
    /// Top and Bottom.
    /// </summary>
    [Flags]
    public enum SizeModes : int
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        Up = Top,
        Down = Bottom,
    }
}
