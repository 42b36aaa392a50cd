namespace CalvoRio.Core.Patterns
{
    /// <summary>
    /// An object that can be locked against changes.
    /// </summary>
    public interface IReadOnlyObject
    {
        bool IsReadOnly { get; }

        void MakeReadOnly();

        void CheckNotReadOnly(string exceptionMessage = null);
    }
}
