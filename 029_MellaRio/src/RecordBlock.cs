/// <summary>
/// Reads a block from a BlockSource: a count, a kind, count+1 offsets, then data fetched using the
/// last offset minus one. Each read needs the values read before it.
/// </summary>
internal class RecordBlock
{
	private readonly int[] offsets;

	private readonly byte[] data;

	private readonly int count;

	private readonly BlockSource source;

	private readonly short kind;

	internal RecordBlock(BlockSource blockSource)
	{
		source = blockSource;
		count = source.aqxp();
		kind = source.aqxq();
		offsets = source.aqxr(kind, count + 1);
		data = source.aqxr().ahuy(offsets[count] - 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] Data()
	{
		return data;
	}
}
