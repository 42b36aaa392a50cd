/*
 * NotesBase exposes the encoded value as Notes. The XML serializer writes its bytes as attribute
 * N, base64-encoded.
 */
using System.Xml.Serialization;

namespace CalvoRio.Aviation.BuildLog.Domain
{
    public class NotesBase : EncodedValue
    {
        [XmlIgnore]
        public string Notes { get => Value; set => Value = value; }

        [XmlAttribute("N")]
        public override byte[] ValueEncoded { get => base.ValueEncoded; set => base.ValueEncoded = value; }
    }
}
