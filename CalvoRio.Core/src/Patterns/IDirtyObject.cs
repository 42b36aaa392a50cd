namespace CalvoRio.Core.Patterns
{
    /// <summary>
    /// An object that knows whether it has unsaved changes.
    /// </summary>
    public interface IDirtyObject
    {
        bool IsDirty { get; set; }
    }
}
