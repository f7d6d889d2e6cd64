/// <summary>
/// Record type that adds nothing to its base; the constructor forwards owner, code, size and data
/// unchanged.
/// </summary>
internal class sprg3 : sprg1
{
	public sprg3(spraz owner, ushort code, ushort size, byte[] data) : base(owner, code, size, data)
	{
	}
}
