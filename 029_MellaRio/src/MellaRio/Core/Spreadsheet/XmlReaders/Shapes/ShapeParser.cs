// Class held by no folder: the base of the parsers of the shapes in a drawing part (PictureShapeParser,
// DispatchingShapeParser, XmlShapeParser, ...; WorksheetXmlReader keeps one per shape type), written from the
// members they override and the two static helpers the table reader and writer call to keep a node unparsed.
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

namespace MellaRio.Core.Spreadsheet.XmlReaders.Shapes
{
    internal abstract partial class ShapeParser
    {
        // Makes the shape the reader is on and adds it to the collection.
        public abstract XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase parentCollection);

        // Reads the shape's properties; false when the element was not one this parser reads.
        public abstract bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection relations, string sPath);

        // The current node with its content, as UTF-8 XML in a stream (the reader moves past the node).
        public static Stream ReadNodeAsStream(XmlReader reader)
        {
            return ReadNodeAsStream(reader, false);
        }

        // As above; defaultAttributes as XmlWriter.WriteNode takes it (the chart reader passes true for the kept dropLines).
        public static Stream ReadNodeAsStream(XmlReader reader, bool defaultAttributes)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteNode(reader, defaultAttributes);
            }
            stream.Position = 0;
            return stream;
        }

        // Writes a node kept by ReadNodeAsStream back into the writer.
        public static void WriteNodeFromStream(XmlWriter writer, Stream stream)
        {
            WriteNodeFromStream(writer, stream, false);
        }

        // As above; defaultAttributes as XmlWriter.WriteNode takes it (copy the default attributes a DTD or
        // schema gives; the styles writer passes true for the kept extLst).
        public static void WriteNodeFromStream(XmlWriter writer, Stream stream, bool defaultAttributes)
        {
            stream.Position = 0;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                reader.MoveToContent();
                while (!reader.EOF)
                {
                    writer.WriteNode(reader, defaultAttributes);
                }
            }
        }
    }
}
