/*
 * Serialises the workbook's EntryTable2 as one XML document. The root element carries attributes
 * from EnumTextConverter2 and the table's TotalRefCount and Count, followed by one child element
 * per slot. Empty slots and plain keys become a single text element. Record entries with a payload
 * become one run element per parsed segment, each optionally carrying a font element. WriteXml
 * flushes the caller's writer but does not close it.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
internal class SheetXmlWriter12
{
    private Workbook2 workbook;
    private PackageWriter5 package;
    internal SheetXmlWriter12(PackageWriter5 writer)
    {
        // The workbook is captured once here, so later changes to writer.Workbook are not seen.
        workbook=writer.Workbook;
        package=writer;
    }
    internal void WriteXml(XmlTextWriter writer)
    {
        int key=2;
        // Passing true marks the XML declaration as standalone.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("",key));
        if(EnumTextConverter2.IsFirstRun)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",key),EnumTextConverter2.akpl);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",key),EnumTextConverter2.ResolvedSuffix);
        }
        EntryTable2 table=workbook.Sheets().rdt;
        writer.WriteAttributeString(RecordTableEnumerator.b("",key),EnumTextConverter2.ToInvariantString(table.TotalRefCount));
        writer.WriteAttributeString(RecordTableEnumerator.b("",key),EnumTextConverter2.ToInvariantString(table.Count));
        int count=table.Count;
        // Slots are written from 0 to Count-1, so element order matches the table's slot order.
        for(int i=0;i <count;i ++)
        {
            RecordKey entry=table.slots[i];
            writer.WriteStartElement(RecordTableEnumerator.b("",key));
            if(entry ==null)
            {
                WriteText(writer,RecordTableEnumerator.b("",key));
            }
            else if(entry.IsRecord())
            {
                WritePayload(writer,(PayloadResource)entry);
            }
            else
            {
                WriteKey(writer,entry);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    private void WriteKey(XmlTextWriter writer,RecordKey entry)
    {
        WriteText(writer,entry.Name);
    }
    private void WriteText(XmlTextWriter writer,string text)
    {
        int key=5;
        string value=CellTokenMapper.EncodeName(text);
        writer.WriteStartElement(RecordTableEnumerator.b("",key));
        // The extra attribute is written only when EnumTextConverter2.IsBlankLine accepts the
        // encoded value, and it comes before the text itself.
        if(EnumTextConverter2.IsBlankLine(value))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",key),null,RecordTableEnumerator.b("",key));
        }
        writer.WriteString(value);
        writer.WriteEndElement();
    }
    private void WritePayload(XmlTextWriter writer,PayloadResource resource)
    {
        int key=14;
        // An empty payload falls back to the plain name, as for a key entry.
        if(resource.GetPayload().Length ==0)
        {
            WriteText(writer,resource.Name);
            return;
        }
        ArrayList segments=Segment2.ParseSegments(resource,null,workbook);
        for(int i=0;i <segments.Count;i ++)
        {
            Segment2 segment=(Segment2)segments[i];
            writer.WriteStartElement(RecordTableEnumerator.b("",key));
            // Segments without a token get no font element, only their text.
            if(segment.Token !=null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("",key));
                WorksheetXmlWriter2.WriteFont(segment.Token,writer,RecordTableEnumerator.b("",key));
                writer.WriteEndElement();
            }
            WriteText(writer,segment.Text);
            writer.WriteEndElement();
        }
    }
}
