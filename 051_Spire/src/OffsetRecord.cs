/// <summary>
/// BiffRecord subtype whose constructor hands all four arguments straight to the base.
/// </summary>
internal class OffsetRecord : BiffRecord
{
    public OffsetRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : base(session, code, length, data)
    {
    }
}
