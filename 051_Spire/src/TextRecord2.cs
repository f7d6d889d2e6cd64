/// <summary>
/// Adds no members: passes session, id, length and data to BiffRecord.
/// </summary>
internal class TextRecord2 : BiffRecord
{
    public TextRecord2(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }
}
