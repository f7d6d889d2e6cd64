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
}
