/*
 * Writes a standalone XML document with one root element, which carries an attribute, and one
 * child element per relation entry of the package writer. Each entry goes through one of two
 * writer methods, chosen by whether it is external.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

class PropertiesWriter
{
    Workbook2 workbook;
    PackageWriter5 packageWriter;

    internal PropertiesWriter(PackageWriter5 writer)
    {
        this.workbook = writer.Workbook;
        this.packageWriter = writer;
    }

    internal void WriteDocument(XmlTextWriter writer)
    {
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));

        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        // Every entry is cast to LinkInfo, so any other object in RelationEntries throws
        // InvalidCastException. External links write their target and text; the others write their
        // id and text.
        for (int i = 0; i < packageWriter.RelationEntries.Count; i++)
        {
            LinkInfo link = (LinkInfo)packageWriter.RelationEntries[i];
            if (link.IsExternal)
            {
                WriteProperty(writer, link.Target, link.Text);
            }
            else
            {
                WriteRelation(writer, link.Id, link.Text);
            }
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        // The writer is flushed but not closed, so whoever supplied it still has to close it.
        writer.Flush();

    }

    void WriteProperty(XmlTextWriter writer, string name, string value)
    {
        const int length = 1;

        // One element with two attributes, written in call order; XmlTextWriter escapes their
        // values.
        writer.WriteStartElement(RecordTableEnumerator.b("", length));

        writer.WriteAttributeString(RecordTableEnumerator.b("", length), name);
        writer.WriteAttributeString(RecordTableEnumerator.b("", length), value);

        writer.WriteEndElement();
    }

    void WriteRelation(XmlTextWriter writer, string id, string value)
    {
        const int length = 12;

        writer.WriteStartElement(RecordTableEnumerator.b("", length));

        writer.WriteAttributeString(RecordTableEnumerator.b("", length), id);
        writer.WriteAttributeString(RecordTableEnumerator.b("", length), value);

        writer.WriteEndElement();
    }
}
