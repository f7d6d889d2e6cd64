/// <summary>
/// Record that reads a 16-bit value at offset 2 of its data buffer; the constructor passes all
/// arguments to the base.
/// </summary>
internal class sprdb : sprg1
{
	public ushort a()
	{
		return sprhx.b(ai(), 2);
	}

	public sprdb(spraz owner, ushort code, ushort size, byte[] data) : base(owner, code, size, data)
	{
	}
}
