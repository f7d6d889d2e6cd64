/// <summary>
/// Passes session, record type, size and payload unchanged to the DataRecord base constructor.
/// </summary>
internal class ColumnRecord : DataRecord
{
	public ColumnRecord(ExportSessionBase session, ushort type, ushort size, byte[] data)
		: base(session, type, size, data)
	{
	}
}
