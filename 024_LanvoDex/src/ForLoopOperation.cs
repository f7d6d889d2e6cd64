/// <summary>
/// Calls Stepper.aktq repeatedly, re-reading RuntimeHelper.mjv() before each pass as the iteration
/// bound.
/// </summary>
internal class ForLoopOperation : LoopOperationBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		int num = 0;
		while (num < RuntimeHelper.mjv())
		{
			Stepper.aktq();
			num++;
		}
	}

	public ForLoopOperation(ExecutionContext context) : base(context)
	{
	}
}
