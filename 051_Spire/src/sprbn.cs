/// <summary>
/// Record type that adds nothing to its base; the constructor forwards owner, code, size and data
/// unchanged.
/// </summary>
internal class sprbn : sprg1
{
	public sprbn(spraz owner, ushort code, ushort size, byte[] data) : base(owner, code, size, data)
	{
	}
}
