namespace CalvoRio.Core.IO
{
    /// <summary>
    /// Turns objects into text or files and back.
    /// </summary>
    public interface ISerializer
    {
        string ToString(object o);

        T FromString<T>(string s);

        void ToFile(object o, string fileName);

        T FromFile<T>(string fileName);
    }
}
