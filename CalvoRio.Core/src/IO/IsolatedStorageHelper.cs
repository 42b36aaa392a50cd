/*
 * Reads and writes one object to a named isolated-storage stream with a shared binary formatter,
 * and reads typed values out of a SerializationInfo. Open and Save use the same stream name, which
 * is the application title plus ".config" unless the constructor is given a name. Open falls back
 * to a new instance when the stream can't be read. GetValue needs Info to be set first.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.IO.IsolatedStorage;

namespace CalvoRio.Core.IO
{
    public class IsolatedStorageHelper
    {
        public IsolatedStorageHelper(string streamName = null)
        {
            if (streamName != null)
            {
                StreamName = streamName;
            }
        }

        public SerializationInfo Info { get; set; }

        public T GetValue<T>(string name, T defaultValue = default)
        {
            if (Info == null)
            {
                throw new InvalidOperationException($"The {nameof(Info)} property must be set before calling this method.");
            }
            T result = defaultValue;
            // Utility.Try hands back any exception instead of throwing, so a missing entry or a
            // failed cast leaves result at defaultValue.
            Utility.Try(() => 
            {
                result = (T)Info.GetValue(name, typeof(T));
            });
            return result;
        }

        /// <summary>
        /// Any failure, such as a missing stream or stored data of another type, yields a new T,
        /// which callers can't tell apart from a stored default object.
        /// </summary>
        public T Open<T>() where T : new()
        {
            T result;
            try
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(StreamName, FileMode.Open, FileAccess.Read,
           FileShare.None))
                {
                    result = (T)Formatter.Deserialize(stream);
                }
            }
            catch
            {
                result = new T();
            }
            return result;
        }

        public void Save<T>(T obj)
        {
            // FileMode.Create truncates earlier content, so each save replaces the whole stored
            // object.
            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(StreamName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Formatter.Serialize(stream, obj);
            }
        }
        private string StreamName { get; } = Constants.AppTitle + ".config";

        private static IFormatter Formatter { get; } = new BinaryFormatter();
    }
}
