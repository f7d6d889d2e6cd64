using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Reads an attribute holding a value in half-points and returns it in points.
    /// Returns float.MaxValue when the attribute is missing or empty.
    /// </summary>
    private float ReadHalfPointAttribute(XmlReader reader, String localName, String namespaceUri)
    {
        if (localName == null || localName.Length == 0)
        {
            throw new ArgumentException("");
        }

        String value;
        if (namespaceUri != null)
        {
            value = reader.GetAttribute(localName, namespaceUri);
        }
        else
        {
            value = reader.GetAttribute(localName);
        }

        if (String.IsNullOrEmpty(value))
        {
            return float.MaxValue;
        }

        return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
    }

    /// <summary>
    /// Writes the current node of the reader into a new memory stream.
    /// </summary>
    internal MemoryStream CaptureNodeToStream(XmlReader reader)
    {
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = XmlReaderFactory.CreateWriter(stream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        return stream;
    }

    /// <summary>
    /// Advances the reader past whitespace nodes unless it already stands on an element.
    /// </summary>
    private void SkipWhitespace(XmlReader reader)
    {
        if (reader.NodeType == XmlNodeType.Element)
        {
            return;
        }

        while (reader.NodeType == XmlNodeType.Whitespace)
        {
            reader.Read();
        }
    }
}
