/// <summary>
/// Calls Tracer.aphj repeatedly, re-reading Counter.nhj before each pass as the loop bound.
/// </summary>
internal class LoopOperation : ImageSection
{
	public LoopOperation(DecodeContext A_0) : base(A_0)
	{
	}

	#region ImageSection Members

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int i = 0; i < Counter.nhj(); ++i)
		{
			Tracer.aphj();
		}
	}

	#endregion
}
