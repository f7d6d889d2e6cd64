/// <summary>
/// Adds no members: passes session, id, length and data to BiffCell.
/// </summary>
internal class FooterRecord : BiffCell
{
    public FooterRecord(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }
}
