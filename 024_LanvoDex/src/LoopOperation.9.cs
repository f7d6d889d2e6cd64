/// <summary>
/// Calls ActionRunner.akwd repeatedly, re-reading CountSource.mla before every iteration as the
/// bound.
/// </summary>
internal class LoopOperation : Block
{
	public LoopOperation(ExecutionContext A_0) : base(A_0)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		int i = 0;
		while (i < CountSource.mla())
		{
			ActionRunner.akwd();
			i++;
		}
	}
}
