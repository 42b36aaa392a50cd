/*
 * NameBase exposes the encoded value as Name. The XML serializer writes its bytes as attribute N,
 * base64-encoded.
 */
using System.Xml.Serialization;

namespace CalvoRio.Aviation.BuildLog.Domain
{
    public class NameBase : EncodedValue
    {
        [XmlIgnore]
        public string Name { get => Value; set => Value = value; }

        [XmlAttribute("N")]
        public override byte[] ValueEncoded { get => base.ValueEncoded; set => base.ValueEncoded = value; }
    }
}
