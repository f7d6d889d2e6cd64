/// <summary>
/// Wraps a raw record's bytes as a DataRecord and adds no behaviour.
/// </summary>
internal class ErrorPacket : DataRecord
{
	// Constructors
	public ErrorPacket( ExportSessionBase session, ushort recordCode, ushort length, byte[] data ) : base( session, recordCode, length, data )
	{
	}
}
