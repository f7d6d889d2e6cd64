internal partial class BlockDescriptor : CacheBase
{
	/// <summary>
	/// Stores the arguments as given; qdv holds the caller's own array, so later changes to it by
	/// the caller show through here.
	/// </summary>
	public BlockDescriptor(ExecutionContext context, bool flag, int[] values, int count) : base(context)
	{
		qdt = flag;
		qdv = values;
		qdu = count;
	}
}
