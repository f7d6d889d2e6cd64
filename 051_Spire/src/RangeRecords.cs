/// <summary>
/// Four BIFF record types that add no behavior of their own. Each constructor passes the session,
/// the record code, the length and the raw data straight to BiffRecord, so the four classes differ
/// only by type.
/// </summary>
internal class FormulaRangeRecord : BiffRecord
{
    public FormulaRangeRecord(DataSourceSession session, ushort code, ushort length, byte[] data): base(session, code, length, data)
    {
    }
}

internal class SharedRangeRecord : BiffRecord
{
    public SharedRangeRecord(DataSourceSession session, ushort code, ushort length, byte[] data): base(session, code, length, data)
    {
    }
}

internal class ArrayRangeRecord : BiffRecord
{
    public ArrayRangeRecord(DataSourceSession session, ushort code, ushort length, byte[] data): base(session, code, length, data)
    {
    }
}

internal class TableRangeRecord : BiffRecord
{
    public TableRangeRecord(DataSourceSession session, ushort code, ushort length, byte[] data): base(session, code, length, data)
    {
    }
}
