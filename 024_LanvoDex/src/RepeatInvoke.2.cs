/// <summary>
/// Calls Processor.alco once per loop pass, re-reading Counter.mmb() as the bound before each pass.
/// </summary>
internal class RepeatInvoke : DataHandle
{
	public RepeatInvoke(CodeOptions A_0) : base(A_0)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int _0 = 0; _0 < Counter.mmb(); _0++)
		{
			Processor.alco();
		}
	}
}
