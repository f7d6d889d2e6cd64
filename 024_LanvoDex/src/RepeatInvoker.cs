/// <summary>
/// Calls ImageHelper.abez repeatedly, with ImageUtil.hvz re-evaluated as the loop bound before each
/// iteration.
/// </summary>
class RepeatInvoker : DecoderBase
{
	public RepeatInvoker(DocumentContext context) : base(context)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int i = 0; i < ImageUtil.hvz(); i++)
		{
			ImageHelper.abez();
		}
	}
}
