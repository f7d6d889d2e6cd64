/// <summary>
/// Calls StepRunner.alwm once per count from LengthProvider.mqg, which is read again before every
/// step.
/// </summary>
internal class LoopOperation : BaseDecoder
{
	public LoopOperation(ByteSource source)
		: base(source)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int i = 0; i < LengthProvider.mqg(); i++)
		{
			StepRunner.alwm();
		}
	}
}
