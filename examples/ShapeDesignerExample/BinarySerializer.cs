using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CalvoRio.Core.IO;
using CalvoRio.Core.Patterns;
using CoreBinder = CalvoRio.Core.Collections.SerializationBinder;

namespace ShapeDesignerExample
{
    /// <summary>
    /// ISerializer with BinaryFormatter: text is Base64 of the binary data. Types are bound through
    /// Core's SerializationBinder, so unknown shape types load as the fallback ShapeDesigner
    /// registers.
    /// </summary>
    public class BinarySerializer : ISerializer
    {
        private static BinaryFormatter CreateFormatter() => new BinaryFormatter { Binder = new Binder() };

        public string ToString(object o)
        {
            using (var stream = new MemoryStream())
            {
                CreateFormatter().Serialize(stream, o);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public T FromString<T>(string s)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(s)))
            {
                return (T)CreateFormatter().Deserialize(stream);
            }
        }

        public void ToFile(object o, string fileName)
        {
            using (var stream = File.Create(fileName))
            {
                CreateFormatter().Serialize(stream, o);
            }
        }

        public T FromFile<T>(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return (T)CreateFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// Types that load are used as they are; only the others go to Core's binder, whose
        /// BindType handlers supply a stand-in (ShapeDesigner's answers MissingLabel for any type).
        /// </summary>
        private class Binder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName) =>
                Type.GetType($"{typeName}, {assemblyName}", false) ?? Singleton<CoreBinder>.Instance.BindToType(assemblyName, typeName);

            public override void BindToName(Type serializedType, out string assemblyName, out string typeName) =>
                Singleton<CoreBinder>.Instance.BindToName(serializedType, out assemblyName, out typeName);
        }
    }
}
