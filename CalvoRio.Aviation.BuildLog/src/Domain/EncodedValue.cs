/*
 * EncodedValue holds a text value as UTF-8 bytes. Subclasses override ValueEncoded to give those
 * bytes an XML attribute, so the serializer writes the bytes and ignores the string.
 */
using System.Text;
using System.Xml.Serialization;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.BuildLog.Domain
{
    public class EncodedValue
    {
        public EncodedValue() { }
        public EncodedValue(EncodedValue source)
        {
            CopyFrom(source);
        }

        protected void CopyFrom(EncodedValue source)
        {
            Value = source.Value;
        }

        [XmlIgnore]
        public string Value
        {
            // Null or zero-length bytes read back as null, never as an empty string.
            get => ValueEncoded?.Length > 0 ? Encoding.UTF8.GetString(ValueEncoded) : null;
            // Whenever CheckNotEmpty returns null for the value, no bytes are stored at all.
            set => ValueEncoded = value.CheckNotEmpty(true, false) != null ? Encoding.UTF8.GetBytes(value) : null;
        }

        [XmlIgnore]
        public virtual byte[] ValueEncoded { get; set; }
    }
}
