using System;

// Written from its caller: SheetSerializer.WriteExtendedFormats writes one DXF record (0x88D) for each
// format after the XF records. The record is the future-record header its siblings write (InfoPacket, 0x890: the record
// id in the first two of twelve bytes) and then the XF property list the .xlsb DXF writer SheetRecordWriter4 builds from
// the same format, with the two reserved bytes the .xls property block puts before the property count.
internal partial class RecordEncoder2
{
    internal void EncodeRecords(CellFormat7 format, bool headerFlag, Workbook2 workbook)
    {
        SheetRecordWriter4 properties = new SheetRecordWriter4();
        properties.Build(format, headerFlag, workbook);
        byte[] body = properties.Body();

        Tag(0x88D);
        data = new byte[12 + body.Length + 2];
        data[0] = 0x8D;
        data[1] = 8;
        // flags and reserved word, then two reserved bytes, then the property count and the properties.
        Array.Copy(body, 0, data, 12, 4);
        Array.Copy(body, 4, data, 18, body.Length - 4);
        Size((short)data.Length);
    }
}
