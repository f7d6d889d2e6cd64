/// <summary>
/// Serializes the workbook's document properties as a standalone XML document: WriteEntries opens a
/// root element with two attributes and one container element, then passes each property from
/// workbook.DocumentProperties() to WriteEntry in index order. WriteEntry turns one property into
/// an element named by its Title, with its Key as an attribute and its encoded Value as content.
/// The workbook is read from the owner once, in the constructor.
/// </summary>
internal class EntryXmlWriter
{
    private Workbook2 workbook;
    private PackageWriter5 packageWriter;
    internal EntryXmlWriter(PackageWriter5 owner)
    {
        workbook = owner.Workbook;
        packageWriter = owner;
    }
    internal void WriteEntries(System.Xml.XmlTextWriter writer)
    {
        NamedValueCollection properties;
        int index;
        writer.WriteStartDocument(true);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        properties = workbook.DocumentProperties();
        index = 0;
        while (index < properties.Count)
        {
            RecordCursor2 entry;
            entry = properties[index];
            WriteEntry(writer, entry);
            index++;
        }
        // The two end calls close the container and then the root, in the reverse of their opening
        // order.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flushes without closing, so the caller keeps ownership of the writer and its stream.
        writer.Flush();
    }
    private void WriteEntry(System.Xml.XmlTextWriter writer, RecordCursor2 entry)
    {
        string name, value;
        name = entry.Title;
        value = entry.Value;
        writer.WriteStartElement(name);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), null, entry.Key);
        // WriteRaw skips the writer's own escaping, so EncodeName's result goes into the element
        // text exactly as returned.
        writer.WriteRaw(CellTokenMapper.EncodeName(value));
        writer.WriteEndElement();
    }
}
