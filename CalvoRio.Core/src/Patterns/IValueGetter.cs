namespace CalvoRio.Core.Patterns
{
    /// <summary>
    /// Gives a held value without its type.
    /// </summary>
    public interface IValueGetter
    {
        object Value { get; }
    }
}
