/// <summary>
/// Passes session, record type, size and payload unchanged to the DataRecord base.
/// </summary>
internal class SpanRecord : DataRecord
{
	public SpanRecord(ExportSessionBase session, ushort type, ushort size, byte[] data)
		: base(session, type, size, data)
	{
	}
}
