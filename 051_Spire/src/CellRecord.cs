/// <summary>
/// Passes session, record type, size and payload straight to the DataRecord base constructor.
/// </summary>
internal class CellRecord : DataRecord
{
	public CellRecord(ExportSessionBase session, ushort type, ushort size, byte[] data)
		: base(session, type, size, data)
	{
	}
}
