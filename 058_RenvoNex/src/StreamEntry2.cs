/// <summary>
/// An immutable record holding two ushort indexes, a uint size and a BlockReference. The
/// constructor sets them once without checking them, and getter methods expose them.
/// </summary>
internal class StreamEntry2
{
	private readonly ushort firstIndex;

	private readonly ushort secondIndex;

	private readonly uint size;

	private readonly BlockReference stream;

	public BlockReference Stream()
	{
		return stream;
	}

	public uint Size()
	{
		return size;
	}

	public ushort SecondIndex()
	{
		return secondIndex;
	}

	public ushort FirstIndex()
	{
		return firstIndex;
	}

	public StreamEntry2(ushort firstIndex, ushort secondIndex, uint size, BlockReference stream)
	{
		this.firstIndex = firstIndex;
		this.secondIndex = secondIndex;
		this.size = size;
		this.stream = stream;
	}
}
