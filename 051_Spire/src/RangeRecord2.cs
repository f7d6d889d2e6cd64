/// <summary>
/// Another member-less BiffRecord subtype; its constructor just forwards session, code, length and
/// data.
/// </summary>
internal class RangeRecord2 : BiffRecord
{
    public RangeRecord2(DataSourceSession session, ushort code, ushort length, byte[] data) : base(session, code, length, data)
    {
    }
}
