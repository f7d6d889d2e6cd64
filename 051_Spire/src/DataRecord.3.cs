/// <summary>
/// A sprg1 subclass with no members of its own; construction passes every argument to the base.
/// </summary>
internal class DataRecord : sprg1
{
	public DataRecord(spraz parent, ushort type, ushort instance, byte[] data)
		: base(parent, type, instance, data)
	{
	}
}
