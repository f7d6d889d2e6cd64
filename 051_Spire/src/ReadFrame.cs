/// <summary>
/// Wraps a BiffRecord, forwarding session, code, length and data to the base constructor.
/// </summary>
internal class ReadFrame : BiffRecord
{
	public ReadFrame(DataSourceSession session, ushort code, ushort length, byte[] data)
		: base(session, code, length, data)
	{
	}
}
