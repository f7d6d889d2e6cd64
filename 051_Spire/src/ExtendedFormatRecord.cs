/// <summary>
/// Forwards session, code, length and data to BiffRecord without any further handling.
/// </summary>
internal class ExtendedFormatRecord : BiffRecord
{
	public ExtendedFormatRecord(DataSourceSession session, ushort code, ushort length, byte[] data)
		: base(session, code, length, data)
	{
	}
}
