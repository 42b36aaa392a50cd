/*
 * XML helpers built on XmlSerializer and XmlDocument. They round-trip objects through files and
 * strings, read required or optional attributes and child elements (throwing XmlException when a
 * required one is absent), build a node path, and load a file's root element. Both serialize
 * methods write with the shared XmlWriterSettings and XmlNullNamespaces, so the output has no XML
 * declaration and no indentation.
 */
namespace CalvoRio.Core.Extensions
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    public static class XmlExtension
    {
        /// <summary>
        /// A set holding only the empty namespace; passed to Serialize it keeps the default xsi and
        /// xsd declarations off the root element.
        /// </summary>
        public static XmlSerializerNamespaces XmlNullNamespaces { get; } = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

        /// <summary>
        /// One shared instance backs both serialize methods, so changing a property on it changes
        /// all later output. With a StringBuilder target, the Encoding setting has no effect on the
        /// returned string.
        /// </summary>
        public static XmlWriterSettings XmlWriterSettings { get; } = new XmlWriterSettings
                                                                         {
                                                                             ConformanceLevel  = ConformanceLevel.Auto,
                                                                             Encoding          = Encoding.UTF8,
                                                                             Indent            = false,
                                                                             NewLineHandling   = NewLineHandling.None,
                                                                             OmitXmlDeclaration = true,
                                                                         };
        public static object DeserializeFromFile(this XmlSerializer serializer, string fileName)
        {
            // FileMode.Open makes a missing file throw FileNotFoundException. The stream is closed
            // after reading, whether or not deserialization succeeds.
            using (var fs = new FileStream(fileName, FileMode.Open))
            {
                return serializer.Deserialize(fs);
            }
        }

        public static T DeserializeFromFile<T>(this XmlSerializer serializer, string fileName)
        {
            return (T) DeserializeFromFile(serializer, fileName);
        }

        public static object DeserializeFromString(this XmlSerializer serializer, string s, Encoding encoding = null)
        {
            // Defaults to UTF-8 when no encoding is given. The bytes are wrapped in a MemoryStream
            // opened as not writable.
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }

            using (var ms = new MemoryStream(encoding.GetBytes(s), false))
            {
                return serializer.Deserialize(ms);
            }
        }

        public static T DeserializeFromString<T>(this XmlSerializer serializer, string s, Encoding encoding = null)
        {
            return (T) DeserializeFromString(serializer, s, encoding);
        }

        public static string GetAttributeValue(this XmlElement element, string attributeName, bool isRequired = true)
        {
            string result = null;

            if (element.HasAttributes)
            {
                var attribute = element.Attributes[attributeName];

                if (attribute != null)
                {
                    result = attribute.Value;
                    // A value that StringOrNull turns into null counts as missing, so when
                    // isRequired is true it throws just as an absent attribute would.
                    StringExtension.StringOrNull(ref result, true, false);
                }
            }

            if ((result == null) && isRequired)
            {
                throw new XmlException($"Parent element named '{element.Name}' is missing a required attribute named '{attributeName}'.");
            }

            return result;
        }

        public static string GetChildAttributeValue(this XmlElement element, string childElement, string attributeName = "Value", bool isRequired = true)
        {
            string result = null;

            // isRequired applies to both the child and its attribute. A missing child throws when
            // required; otherwise it yields null without reading any attribute.
            element = element.GetChildElement(childElement, isRequired);

            if (element != null)
            {
                result = element.GetAttributeValue(attributeName, isRequired);
            }

            return result;
        }

        public static XmlElement GetChildElement(this XmlNode node, string childName, bool isRequired = true)
        {
            // The indexer returns the first child element with exactly that name, or null.
            var result = node[childName];

            if ((result == null) && isRequired)
            {
                throw new XmlException($"Parent node named '{node.Name}' is missing a required child element named '{childName}'.");
            }

            return result;
        }

        public static string GetChildElementValue(this XmlNode node, string childName, bool isRequired = true)
        {
            string result = null;

            var child = node.GetChildElement(childName, isRequired);

            if (child != null)
            {
                // InnerText joins the text of all descendants, not only the direct text.
                result = child.InnerText;
                StringExtension.StringOrNull(ref result, true, false);
            }

            if ((result == null) && isRequired)
            {
                throw new XmlException($"A child node named '{childName}' of '{node.Name}' is missing the required value.");
            }

            return result;
        }

        public static string GetNodePath(this XmlNode node, string separator)
        {
            var path = new StringBuilder();

            while (node != null)
            {
                // The separator goes only between names, never before the first or after the last.
                if (!string.IsNullOrEmpty(separator) && (path.Length > 0))
                {
                    path.Insert(0, separator);
                }

                path.Insert(0, node.Name);
                node = node.ParentNode;

                // For example, with c inside b inside a and separator '/', the path grows as c,
                // b/c, a/b/c. The loop then stops before adding the XmlDocument itself, whose
                // ParentNode is null.
                if ((node != null) && (node.ParentNode == null))
                {
                    // Don't print out the document root
                    break;
                }
            }

            return path.ToString();
        }

        public static XmlElement LoadXml(string fileName)
        {
            // The file is checked first so that a missing file gives FileNotFoundException instead
            // of being wrapped below.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException($"The '{fileName}' file does not exist or cannot be accessed.");
            }

            XmlElement result = null;
            Exception  resultException = null;

            try
            {
                var doc = new XmlDocument();
                doc.Load(fileName);
                result = doc.DocumentElement;
            }
            catch (Exception e)
            {
                // Any load failure becomes the inner exception of the XmlException thrown below.
                resultException = e;
            }

            if (result == null)
            {
                throw new XmlException($"The '{fileName}' file does not contain valid XML.", resultException);
            }

            return result;
        }

        public static void SerializeToFile(this XmlSerializer serializer, object o, string fileName)
        {
            // FileMode.Create replaces any existing file with the same name.
            using (var fs = new FileStream(fileName, FileMode.Create))
            {
                using (var writer = XmlWriter.Create(fs, XmlWriterSettings))
                {
                    serializer.Serialize(writer, o, XmlNullNamespaces);
                }
            }
        }

        public static string SerializeToString(this XmlSerializer serializer, object o)
        {
            var sb = new StringBuilder();

            using (var writer = XmlWriter.Create(sb, XmlWriterSettings))
            {
                serializer.Serialize(writer, o, XmlNullNamespaces);
                return sb.ToString();
            }
        }
    }
}
