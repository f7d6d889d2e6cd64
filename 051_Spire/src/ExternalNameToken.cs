/// <summary>
/// Passes session, code, size and data unchanged to DataRecord.
/// </summary>
internal class ExternalNameToken: DataRecord
{
	
	public ExternalNameToken(ExportSessionBase session, ushort code, ushort size, byte[] data)
	: base(session, code, size, data)
	{
	}
}
