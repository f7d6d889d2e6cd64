/*
 * Serializes a workbook's property values as a standalone XML document through the supplied
 * XmlTextWriter. The constructor keeps both the package writer and that writer's workbook.
 * WriteDocumentProperties then reads a PropertyRegistry from the workbook's sheets and writes one
 * child element per value under a single root. Several numeric values are written only when they
 * are positive, and one text value is written only when the registry holds its key.
 */
using System;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal class DocumentPropertiesWriter
{
    private Workbook2 workbook;

    private PackageWriter5 packageWriter;

    internal DocumentPropertiesWriter(PackageWriter5 packageWriter)
    {
        this.workbook = packageWriter.Workbook;
        this.packageWriter = packageWriter;
    }

    internal void WriteDocumentProperties(XmlTextWriter writer)
    {
        // Every element and attribute name in this method is looked up through
        // RecordTableEnumerator.b with this same argument, so changing it changes all of them.
        int num = 1;
        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
        PropertyRegistry properties = this.workbook.Sheets().ria();
        writer.WriteElementString(RecordTableEnumerator.b("", num), properties.GetText11());
        // This first numeric value is always written, even when zero or negative, unlike the
        // conditional ones below.
        writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(properties.GetInt8()));
        writer.WriteElementString(RecordTableEnumerator.b("", num), properties.GetText14());
        writer.WriteElementString(RecordTableEnumerator.b("", num), properties.GetText10());
        writer.WriteElementString(RecordTableEnumerator.b("", num), properties.GetText6());
        // Each of these values is skipped when zero or negative, so the element is absent rather
        // than written as 0.
        if (properties.GetInt5() > 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(properties.GetInt5()));
        }
        if (properties.GetInt10() > 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(properties.GetInt10()));
        }
        if (properties.GetInt2() > 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(properties.GetInt2()));
        }
        if (properties.GetInt4() > 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(properties.GetInt4()));
        }
        if (properties.GetInt6() > 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(properties.GetInt6()));
        }
        if (properties.GetReal1() > 0.0)
        {
            // The real value is scaled by 60 and truncated toward zero by the int cast: 1.5 gives
            // 90, and 0.01 passes the check above yet is written as 0.
            writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString((int)(properties.GetReal1() * 60.0)));
        }
        if (properties.GetInt3() > 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), EnumTextConverter2.ToInvariantString(properties.GetInt3()));
        }
        // This text is written only if the registry contains the looked-up key and the value is
        // not the empty string.
        if (properties.Contains(RecordTableEnumerator.b("", num)) && properties.GetText7() != "")
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), properties.GetText7());
        }
        // Closing the root, ending the document and flushing in this order completes the output
        // before the caller reuses the stream.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
}
