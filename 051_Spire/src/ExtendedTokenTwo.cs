/// <summary>
/// Adds no state or behavior; every argument is handed unchanged to the DataRecord constructor.
/// </summary>
internal class ExtendedTokenTwo : DataRecord
{
	public ExtendedTokenTwo(ExportSessionBase session, ushort code, ushort length, byte[] data) : base(session, code, length, data)
	{
	}
}
