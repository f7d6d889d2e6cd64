internal partial class PartitionInfo : ParserBase
{
	/// <summary>
	/// Keeps the caller's array itself, so later changes to it show here.
	/// </summary>
	public PartitionInfo(ExecutionContext context, bool flag, int[] values, int count)
		: base(context)
	{
		pci = flag;
		pck = values;
		pcj = count;
	}
}
