/// <summary>
/// Passes the session, code, length and raw data unchanged to the BiffRecord base constructor.
/// </summary>
internal class CurrentTarget : BiffRecord
{
	public CurrentTarget(DataSourceSession session, ushort code, ushort length, byte[] data)
		: base(session, code, length, data)
	{
	}
}
