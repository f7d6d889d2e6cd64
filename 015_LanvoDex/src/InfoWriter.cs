/*
 * Writes a metadata XML document through an XmlContentWriter in one fixed order: open the
 * document, write the version, encoding and standalone attributes, then the text values, the three
 * dates and the creator tool, and close it with EndDocument. The element names for the seven text
 * values come from PdfNamedAction.b calls.
 */
using System;

#pragma warning disable CS1591

internal class InfoWriter
{
    private InfoWriter() { }

    public static void WriteInfo(XmlContentWriter writer, string value1, string value2, string value3, string value4, string value5, string value6, string value7, DateTime createDate, DateTime modifyDate, DateTime metadataDate, string creatorTool)
    {
        writer.BeginDocument("a");
        writer.WriteAttribute("version", "1.0");
        writer.WriteAttribute("encoding", "iso-8859-1");
        writer.WriteAttribute("standalone", "yes");
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
        // The first six values are written only when not empty, whereas value7 is always written.
        writer.WriteElementIfNotEmpty(LanvoDex.Actions.PdfNamedAction.b("", 7), value1);
        writer.WriteElementIfNotEmpty(LanvoDex.Actions.PdfNamedAction.b("", 7), value2);
        writer.WriteElementIfNotEmpty(LanvoDex.Actions.PdfNamedAction.b("", 7), value3);
        writer.WriteElementIfNotEmpty(LanvoDex.Actions.PdfNamedAction.b("", 7), value4);
        writer.WriteElementIfNotEmpty(LanvoDex.Actions.PdfNamedAction.b("", 7), value5);
        writer.WriteElementIfNotEmpty(LanvoDex.Actions.PdfNamedAction.b("", 7), value6);
        writer.WriteElement(LanvoDex.Actions.PdfNamedAction.b("", 7), value7);
        // CreateDate is always written; the modify and metadata dates go through WriteDate and may
        // be left out.
        writer.WriteElementDate("xap:CreateDate", createDate);
        InfoWriter.WriteDate(writer, "ModifyDate", modifyDate);
        InfoWriter.WriteDate(writer, "MetadataDate", metadataDate);
        writer.WriteElementIfNotEmpty("xap:CreatorTool", creatorTool);
        writer.EndDocument();
    }

    private static void WriteDate(XmlContentWriter writer, string name, DateTime date)
    {
        // default(DateTime) falls in year 1, so an unset date writes no element; any later year
        // writes a Resource-typed element holding the date formatted invariantly.
        if (date.Year > 1L)
        {
            writer.StartElement("xap:" + name);
            writer.WriteAttribute("parseType", "Resource");
            writer.WriteString(InvariantConvert.FormatDateInvariant(date));
            writer.EndElement();
        }
    }
}
