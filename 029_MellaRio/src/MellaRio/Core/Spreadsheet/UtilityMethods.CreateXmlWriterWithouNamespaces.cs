// Written from its callers (WorksheetXmlReader.ReadBounds and .14, the drawing readers of the .xlsx load): the
// writer and reader of a picture's kept sub-nodes, and a shape id read back from its escaped form.
using System.IO;
using System.Text;
using System.Xml;

namespace MellaRio.Core.Spreadsheet
{
    internal static partial class UtilityMethods
    {
        // A writer for a node kept in memory, with no xml declaration, as ShapeParser.ReadNodeAsStream writes its
        // copy; the nodes keep the namespaces they carry, so the picture writer can put them back as they were read.
        internal static XmlWriter CreateXmlWriterWithouNamespaces(Stream stream, Encoding encoding)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = encoding;
            settings.OmitXmlDeclaration = true;
            return XmlWriter.Create(stream, settings);
        }

        // A reader on such a kept node from the stream's position (the caller reads to its first node and
        // tests local names only); the stream stays open.
        internal static XmlReader CreateXmlReaderWithoutNamespaces(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.CloseInput = false;
            return XmlReader.Create(stream, settings);
        }

        // An id attribute with its _xHHHH_ escapes decoded, as the shared string reader (WorksheetXmlReader.ReadNamedElement)
        // decodes its texts.
        internal static string DecodeShareString(string value)
        {
            return XmlConvert.DecodeName(value);
        }
    }
}
