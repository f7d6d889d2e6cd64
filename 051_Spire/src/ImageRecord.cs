/// <summary>
/// Adds no members: passes session, id, length and data to BiffRecord.
/// </summary>
internal class ImageRecord : BiffRecord
{
    public ImageRecord(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }
}
