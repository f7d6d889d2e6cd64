/// <summary>
/// Adds nothing to BiffRecord; the constructor passes every argument to the base.
/// </summary>
internal class IndexChunk : BiffRecord
{
    public IndexChunk(DataSourceSession session, ushort type, ushort length, byte[] data)
        : base(session, type, length, data)
    {
    }
}
