/// <summary>
/// Adds no state or behavior; every argument is handed unchanged to the DataRecord constructor.
/// </summary>
internal class ExtendedTokenThree : DataRecord
{
	public ExtendedTokenThree(ExportSessionBase session, ushort code, ushort length, byte[] data) : base(session, code, length, data)
	{
	}
}
