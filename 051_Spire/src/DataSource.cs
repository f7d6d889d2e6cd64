/// <summary>
/// Adds nothing to BiffRecord; its constructor forwards session, code, length and data unchanged.
/// </summary>
internal class DataSource : BiffRecord
{
	public DataSource(DataSourceSession session, ushort code, ushort length, byte[] data)
		: base(session, code, length, data)
	{
	}
}
