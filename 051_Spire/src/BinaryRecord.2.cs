/// <summary>
/// Adds nothing to sprg1; the constructor forwards parent, type, instance and data unchanged.
/// </summary>
internal class BinaryRecord : sprg1
{
	public BinaryRecord(spraz parent, ushort type, ushort instance, byte[] data)
		: base(parent, type, instance, data)
	{
	}
}
