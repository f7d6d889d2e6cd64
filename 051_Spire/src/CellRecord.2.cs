/// <summary>
/// Adds nothing to BiffRecord; the constructor passes session, code, length and data unchanged.
/// </summary>
internal class CellRecord : BiffRecord
{
    public CellRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : base(session, code, length, data)
    {
    }
}
