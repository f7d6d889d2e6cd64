/// <summary>
/// Adds no members: passes session, id, length and data to BiffRecord.
/// </summary>
internal class TableRecord : BiffRecord
{
    public TableRecord(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }
}
