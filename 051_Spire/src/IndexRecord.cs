/// <summary>
/// Record holding a single 16-bit value.
/// </summary>
internal class IndexRecord : BiffRecord
{
    public IndexRecord(DataSourceSession session, ushort id, ushort size, byte[] data)
        : base(session, id, size, data)
    {
    }

    public ushort ReadValue()
    {
        // The value sits at byte offset 2 of the data.
        return CellBinaryUtils.ReadUInt16(Data, 2);
    }
}
