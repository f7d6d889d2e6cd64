/// <summary>
/// Reads an unsigned 32-bit value at offset 4 of the record data when constructed and exposes it as
/// Length.
/// </summary>
internal class LengthPacket : DataRecord
{
	// Data members
	private uint length;

	// Constructors
	public LengthPacket( ExportSessionBase session, ushort recordCode, ushort recordLength, byte[] data ) : base( session, recordCode, recordLength, data )
	{
		length = BiffUtility.ReadUInt32( data, 4 );
	}

	// Accessors
	public uint Length
	{
		get
		{
			return length;
		}
	}
}
