/*
 * One-way read-only flag: MakeReadOnly sets it, and CheckNotReadOnly then throws
 * InvalidOperationException with the given message or a default one.
 */
namespace CalvoRio.Core.Patterns
{
    public class ReadOnlyObject : IReadOnlyObject
    {
        public void CheckNotReadOnly(string exceptionMessage = null)
        {
            if (IsReadOnly)
            {
                throw new System.InvalidOperationException(exceptionMessage ?? "Cannot modify a read-only object.");
            }
        }

        public bool IsReadOnly { get; protected set; }

        public void MakeReadOnly()
        {
            IsReadOnly = true;
        }
    }
}
