/// <summary>
/// DataArchive.Read keeps the last one read among unhandled types as its source chunk.
/// </summary>
internal class TextChunk : BiffRecord
{
    public TextChunk(DataSourceSession session, ushort type, ushort length, byte[] data)
        : base(session, type, length, data)
    {
    }
}
