/// <summary>
/// Pairs a BlockReference with a fixed file offset; the parameterless constructor gives an empty
/// reference at offset zero, and only the reference can be replaced.
/// </summary>
internal class BlockEntry
{
	private readonly long offset;

	private BlockReference block;

	public BlockEntry()
	{
		block = new BlockReference();
		offset = 0x0000000000000000;
	}

	public BlockEntry(ulong address, long offset, EncryptionMode mode)
	{
		block = new BlockReference(address, mode);
		this.offset = offset;
	}

	public BlockReference Block
	{
		get { return block; }
		set { block = value; }
	}

	public long Offset
	{
		get { return offset; }
	}
}
