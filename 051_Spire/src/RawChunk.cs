/// <summary>
/// A bare BiffRecord subtype whose constructor only forwards its four arguments.
/// </summary>
internal class RawChunk : BiffRecord
{
    public RawChunk(DataSourceSession session, ushort type, ushort length, byte[] data)
        : base(session, type, length, data)
    {
    }
}
