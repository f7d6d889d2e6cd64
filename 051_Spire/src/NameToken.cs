/// <summary>
/// Passes session, code, size and data unchanged to DataRecord.
/// </summary>
internal class NameToken: DataRecord
{
	
	public NameToken(ExportSessionBase session, ushort code, ushort size, byte[] data)
	: base(session, code, size, data)
	{
	}
}
