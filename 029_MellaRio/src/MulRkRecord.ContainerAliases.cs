// Rest of MulRkRecord (src/MulRkRecord.cs): the container-record members of BiffRecord4 under the names the class gives
// them (the two settable column bounds and the read-only header size), in the interface's order.
internal partial class MulRkRecord
{
    int BiffRecord4.Offset
    {
        get => FirstRow;
        set => FirstRow = value;
    }

    int BiffRecord4.Size
    {
        get => LastRow;
        set => LastRow = value;
    }

    int BiffRecord4.MaximumSize => Row;

    // One RK record (GetHeaderSize: 14 bytes with its header, 4 more in the 2007 layout).
    int BiffRecord4.GetCellSize(MellaRio.ExcelVersion version) => GetHeaderSize(version);
}
