/// <summary>
/// Advances a step state by adding the increment value to the accumulator offset, keeping the
/// origin.
/// </summary>
internal class IncrementStep : StepOperation
{
	public override StepState Advance(StepState A_0)
	{
		StepAccumulator val = new StepAccumulator(A_0);
		val.SetOffset(val.GetOffset() + GetIncrement().GetValue());
		return new StepState(A_0.GetOrigin(), val.GetPosition());
	}

	protected override StepOperation Clone()
	{
		return new IncrementStep();
	}
}
