using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlWriter5
{
    // Writes back a part of the workbook element kept as read XML (none for a new workbook).
    private void SerializeStream(XmlWriter writer, Stream stream)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (stream == null || stream.Length == 0)
            return;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }

    // Writes a sheet's conditionalFormatting elements, kept by SerializeStandards under one wrapper element
    // (StreamList, one stream per sheet; null for a sheet without conditional formats).
    private void WriteConditionalFormatting(XmlWriter writer, Stream stream)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (stream == null || stream.Length == 0)
            return;
        stream.Position = 0;
        using (XmlReader reader = XmlReader.Create(stream))
        {
            reader.MoveToContent();
            if (reader.IsEmptyElement)
                return;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                    writer.WriteNode(reader, false);
                else
                    reader.Read();
            }
        }
    }
}
