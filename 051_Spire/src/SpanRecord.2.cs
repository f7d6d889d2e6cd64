/// <summary>
/// BiffRecord subtype with no members beyond a constructor that forwards all four arguments.
/// </summary>
internal class SpanRecord : BiffRecord
{
    public SpanRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : base(session, code, length, data)
    {
    }
}
