/*
 * Copies an XML part from the package's source archive to an XmlTextWriter and adjusts the root
 * element's attributes from print options. WriteDocument finds the entry named by the options'
 * Caption and loads it into an XmlDocument. It then closes the stream, lets ApplyOptions edit the
 * root, and writes the resulting inner XML raw. The private helpers create nodes in that loaded
 * document, so they work only after loading.
 */
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class XmlReportWriter
{
    private PackageWriter5 package;

    private Workbook2 workbook;

    private XmlDocument document;

    private PrintOptions options;

    private string headerText;

    internal XmlReportWriter(PackageWriter5 writer, PrintOptions printOptions)
    {
        int key = 18;
        headerText = RecordTableEnumerator.b("", key);
        package = writer;
        workbook = writer.Workbook;
        options = printOptions;
    }

    /// <summary>
    /// This constructor sets neither package nor options, and WriteDocument and ApplyOptions read
    /// both of them.
    /// </summary>
    internal XmlReportWriter(Workbook2 book)
    {
        int key = 18;
        headerText = RecordTableEnumerator.b("", key);
        workbook = book;
    }

    internal void WriteDocument(XmlTextWriter writer)
    {
        RecordTable6 source = package.Source;
        ArchiveEntry entry = source.ffk(options.Caption);
        Stream stream = source.fer(entry);
        document = XmlHelper2.LoadXmlStream(stream);
        stream.Close();
        ApplyOptions();
        string s = XmlHelper2.GetInnerXml(document);
        // WriteRaw writes the text without escaping, so the document's markup passes through as it
        // is.
        writer.WriteRaw(s);
        writer.Flush();
    }

    private void ApplyOptions()
    {
        int key = 19;
        XmlElement documentElement = document.DocumentElement;
        // Two attributes are removed from the root before the flags are checked. A flag that is
        // true therefore leaves its attribute absent instead of keeping whatever the source had.
        XmlHelper2.RemoveAttributeByName(documentElement, RecordTableEnumerator.b("", key));
        XmlHelper2.RemoveAttributeByName(documentElement, RecordTableEnumerator.b("", key));
        if (!options.Selectable)
        {
            SetAttribute(documentElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }

        if (!options.Printable)
        {
            SetAttribute(documentElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
    }

    private void SetAttribute(XmlElement element, string name, string value)
    {
        // CreateAttribute only makes a node owned by the document; appending it to the element is
        // what puts it into the markup.
        XmlAttribute xmlAttribute = document.CreateAttribute(name);
        xmlAttribute.Value = value;
        element.Attributes.Append(xmlAttribute);
    }

    private void SetAttribute(XmlElement element, string prefix, string localName, string namespaceUri, string value)
    {
        XmlAttribute xmlAttribute = document.CreateAttribute(prefix, localName, namespaceUri);
        xmlAttribute.Value = value;
        element.Attributes.Append(xmlAttribute);
    }

    private XmlElement AppendElement(XmlElement parent, string prefix, string localName, string namespaceUri)
    {
        XmlElement xmlElement = document.CreateElement(prefix, localName, namespaceUri);
        parent.AppendChild(xmlElement);
        return xmlElement;
    }

    private XmlElement AppendElement(XmlElement parent, string name)
    {
        XmlElement xmlElement = document.CreateElement(name);
        parent.AppendChild(xmlElement);
        return xmlElement;
    }
}
