/*
 * Builds lists of FilePathInfo records for a package and writes each list as a standalone XML
 * document. WriteEntries and WriteRecords each assemble a list. Some records are added only when
 * the package has worksheets or the workbook holds extra entries. Both methods hand their list to
 * WriteRecordList, which writes the root and calls WriteRecord once per item in list order.
 * WriteRecord turns each record into one empty element whose attributes come from the record's
 * fields.
 */
using System.Collections;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal class RecordTableXmlWriter
{
    internal static void WriteEntries(PackageWriter5 package, XmlTextWriter writer)
    {
        int num = 0;
        ArrayList records = new ArrayList();
        // Ids are formed by appending nextId to a fixed prefix and then incrementing it, so the
        // three fixed records get 1, 2 and 3 and later records continue the sequence.
        int nextId = 1;
        FilePathInfo record = null;
        record = new FilePathInfo(RecordTableEnumerator.b("", num) + nextId++, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
        records.Add(record);
        record = new FilePathInfo(RecordTableEnumerator.b("", num) + nextId++, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
        records.Add(record);
        record = new FilePathInfo(RecordTableEnumerator.b("", num) + nextId++, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
        records.Add(record);
        // When present, the worksheet record takes id 4; otherwise the next counted record takes
        // 4.
        if (package.HasWorksheets())
        {
            record = new FilePathInfo(RecordTableEnumerator.b("", num) + nextId++, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
            records.Add(record);
        }
        // Each workbook entry is copied with its Share, Path and Scheme but gets a fresh id from
        // the counter; with worksheets present and two entries, they receive 5 and 6. A null adae
        // or an empty glv adds nothing.
        if (package.Workbook.adae != null && package.Workbook.adae.glv.Count > 0)
        {
            for (int j = 0; j < package.Workbook.adae.glv.Count; j++)
            {
                FilePathInfo entry = (FilePathInfo)package.Workbook.adae.glv[j];
                record = new FilePathInfo(RecordTableEnumerator.b("", num) + nextId++, entry.Share, entry.Path, entry.Scheme);
                records.Add(record);
            }
        }
        if (package.Workbook.Subject != null && package.Workbook.Subject.Length > 0)
        {
            // This record's id does not use the counter, so it stays the same however many records
            // come before it; it is added only for a non-empty Subject.
            record = new FilePathInfo(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
            records.Add(record);
        }
        RecordTableXmlWriter.WriteRecordList(writer, records);
    }

    internal static void WriteRecords(PackageWriter5 package, XmlTextWriter writer)
    {
        ArrayList records = new ArrayList();
        int num = 16;
        // WriteRecords builds a fixed list of three records, or four with worksheets, with the
        // worksheet record placed second; no ids are counted here.
        FilePathInfo record = new FilePathInfo(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
        records.Add(record);
        if (package.HasWorksheets())
        {
            record = new FilePathInfo(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
            records.Add(record);
        }
        record = new FilePathInfo(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
        records.Add(record);
        record = new FilePathInfo(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), null);
        records.Add(record);
        RecordTableXmlWriter.WriteRecordList(writer, records);
    }

    internal static void WriteRecordList(XmlTextWriter writer, ArrayList records)
    {
        int num = 9;
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(null, RecordTableEnumerator.b("", num), null, RecordTableEnumerator.b("", num));
        for (int i = 0; i < records.Count; i++)
        {
            FilePathInfo record = (FilePathInfo)records[i];
            // Records are written in list order, so the order built by the callers is the order in
            // the document.
            RecordTableXmlWriter.WriteRecord(writer, record);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flushing pushes the finished document to the underlying stream before returning.
        writer.Flush();
    }

    internal static void WriteRecord(XmlTextWriter writer, FilePathInfo record)
    {
        int num = 2;
        writer.WriteStartElement(RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), record.Drive);
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), record.Share);
        // The path goes through CellTokenMapper.EncodeName before it is written, while the other
        // attribute values are written as stored.
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), CellTokenMapper.EncodeName(record.Path));
        // The scheme attribute is left out when the scheme is null or empty, rather than being
        // written as an empty attribute.
        if (record.Scheme != null && record.Scheme.Length != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), record.Scheme);
        }
        writer.WriteEndElement();
    }
}
