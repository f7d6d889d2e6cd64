/// <summary>
/// Adds no members: passes session, id, length and data to IndexedBiffRecord.
/// </summary>
internal class ShapeRecord : IndexedBiffRecord
{
    public ShapeRecord(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }
}
