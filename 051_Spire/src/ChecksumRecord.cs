internal class ChecksumRecord : BiffRecord
{
    public ChecksumRecord(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }

    public ushort Checksum
    {
        get
        {
            return CellBinaryUtils.ReadUInt16(Data, 0);
        }
    }
}
