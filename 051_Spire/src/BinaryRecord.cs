internal class BinaryRecord : BiffRecord
{
    public BinaryRecord(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }
}
