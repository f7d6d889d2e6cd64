// The property list this DXF writer builds (flags, reserved, count, XF properties) read by the .xls
// DXF record (RecordEncoder2.EncodeRecords), which carries the same properties.
internal partial class SheetRecordWriter4
{
    internal byte[] Body()
    {
        return this.data;
    }
}
