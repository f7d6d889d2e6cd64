/// <summary>
/// Calls CodecHelper.apia once per pass while the index stays below CodecTables.nii, which is
/// re-read on every pass.
/// </summary>
internal class LoopOperation : ItemRecord
{
	public LoopOperation(ExecutionContext context)
		: base(context)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int i = 0; i < CodecTables.nii(); i++)
		{
			CodecHelper.apia();
		}
	}
}
