// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

namespace CalvoRio.Drawing
{
    /// <summary>
    /// Names the built-in icons; StandardObjects hands them out and ImageOptions.StandardImage shows
    /// them. None (0) shows nothing.
    /// </summary>
    public enum StandardBitmaps
    {
        None = 0,
        ActionCancel,
        Add,
        ArrowDown,
        ArrowUp,
        AviationInfoPNG16,
        BringToFront,
        Copy,
        CurrencySymbol,
        Cut,
        Delete,
        Edit,
        Exit,
        ExportPNG16,
        ImageCheck,
        ImageDown,
        Invisible,
        LetterI,
        New,
        Open,
        Paste,
        Save,
        SaveAs,
        SendToBack,
        SoftwareUpdates,
        Visible,
    }
}
