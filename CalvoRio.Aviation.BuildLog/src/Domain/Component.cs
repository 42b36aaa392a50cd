/*
 * Component pairs a UTF-8 encoded name with a numeric Id under short XML names. Components is a
 * list of them whose copy constructor deep-copies each item.
 */
using System.Xml.Serialization;

namespace CalvoRio.Aviation.BuildLog.Domain
{
    [XmlType("C")]
    public class Component : NameBase
    {
        public Component() { }
        public Component(Component source)
        {
            CopyFrom(source);
            // CopyFrom copies only the encoded name, so the Id has to be copied here as well.
            Id = source.Id;
        }

        [XmlAttribute("I")]
        public uint Id { get; set; }
    }

    public class Components : System.Collections.Generic.List<Component>
    {
        public Components() { }

        public Components(Components source)
        {
            foreach (var component in source)
            {
                Add(new Component(component));
            }
        }
    }
}
