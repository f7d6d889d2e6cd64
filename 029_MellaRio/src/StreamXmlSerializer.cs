// Written from its callers (ShapeSerializerMap, the fallback writer for a shape type it has no writer for;
// XmlShapeCollectionParser.Static CreateUnknownObject, which keeps the v:shapetype node of a VML object type it
// does not know and registers it in the worksheet writer's shape writers, WorksheetXmlWriter5.GetWriters()) for
// A VML shape writer that writes back the XML it was given. Deserialize (the shape type) writes the kept
// node; Serialize writes the shape's own kept node (XlsShape.XmlDataStream). A null stream writes nothing.
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal class StreamXmlSerializer : ShapeXmlWriter3
{
    private Stream m_stream;

    public StreamXmlSerializer(Stream stream)
    {
        m_stream = stream;
    }

    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter partWriter, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (shape.XmlDataStream != null)
            ShapeParser.WriteNodeFromStream(writer, shape.XmlDataStream);
    }

    public override void Deserialize(XmlWriter writer, Type type)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (m_stream != null)
            ShapeParser.WriteNodeFromStream(writer, m_stream);
    }
}
