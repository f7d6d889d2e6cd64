/// <summary>
/// Record type that adds nothing to its base; the constructor forwards owner, code, size and data
/// unchanged.
/// </summary>
internal class sprcn : sprg1
{
	public sprcn(spraz owner, ushort code, ushort size, byte[] data) : base(owner, code, size, data)
	{
	}
}
