/// <summary>
/// Runs BitmapHelper.Process repeatedly, re-reading IterationLimits.MaxIterations as the loop bound
/// on every pass.
/// </summary>
internal class RepeatLoopOperation : ContextualOperationBase
{
	public RepeatLoopOperation(ExecutionContext context) : base(context)
	{
	}

	public override void Execute()
	{
		for (int i = 0; i < IterationLimits.MaxIterations(); i++)
		{
			BitmapHelper.Process();
		}
	}
}
