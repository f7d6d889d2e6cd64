/*
 * Reads an XML stream from its start, moves to the root element, checks the root's name and passes
 * the reader, stepped inside the root, to ReadSettings with that name.
 */
using System;
using System.IO;
using System.Xml;

internal partial class ShapeXmlReader : IDisposable
{
    private void ReadXmlStream(Stream stream)
    {
        // Rewinds so parsing starts at the beginning even if the stream was read before.
        stream.Position = 0L;
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        if (reader == null)
        {
            throw new Exception("");
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        string rootName = reader.LocalName;
        if (reader.LocalName != "" && reader.LocalName != "")
        {
            throw new XmlException("" + reader.LocalName);
        }

        // An empty root has no children, so ReadSettings is not called.
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        this.ReadSettings(reader, rootName);
    }
}
