/// <summary>
/// Passes session, record type, size and payload straight through to DataRecord.
/// </summary>
internal class RowRecord : DataRecord
{
	public RowRecord(ExportSessionBase session, ushort type, ushort size, byte[] data)
		: base(session, type, size, data)
	{
	}
}
